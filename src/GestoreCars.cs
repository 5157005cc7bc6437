/*
 * Runs a series of route-choice exercises. Each one draws a random path of one to four left/right
 * forks, and the player must press the matching button for every fork in order. Run prepares each
 * exercise. Update reads the presses and times both the first press (onset) and the deciding press
 * (reaction time). Viaggia drives macchina along a path answered without error, and LoadRun clears
 * the screen and calls Run again after a finished path or an error. The sum corretti+errati
 * indexes the current exercise throughout. With no exercises left, PostTE then PostDE upload the
 * results before the Pianificazione scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RestSharp;
using UnityEngine.UI;
using Unity.Mathematics;

public class GestoreCars : MonoBehaviour
{
    /// <summary>
    /// The two answer buttons. Index 0 is the left one and index 1 the right one, since a correct
    /// "TastoSx" press animates bottoni[0]. Update tells them apart by GameObject name, so the
    /// names must stay exactly "TastoSx" and "TastoDx".
    /// </summary>
    public GameObject[] bottoni;
    /// <summary>
    /// One route hierarchy per difficulty, indexed by difficolta. In each, GetChild(0) is the root:
    /// its children 0 and 1 are the left and right branches, and it keeps its own turning platform
    /// at child 2. A branch that forks again has its own 0/1 sub-branches, its highlight sprite at
    /// child 2 and its platform at child 3. A branch on the last level keeps its sprite at child 0.
    /// </summary>
    public GameObject[] Step;
    /// <summary>
    /// One arrow box per fork, so it needs as many entries as the largest value in step. Child 0 of
    /// each box is the arrow that is flipped and turned green or red by Update.
    /// </summary>
    public GameObject[] boxFreccia;
    /// <summary>
    /// Only its Camera is used, to turn the mouse position into world space for the button hit
    /// test.
    /// </summary>
    public GameObject maincamera;
    /// <summary>
    /// Moved and turned every frame by Update toward posizione and targetRotation. Its AudioSource
    /// pitch follows the remaining distance, and its child 0 holds the ParticleSystem trail that
    /// Viaggia adjusts.
    /// </summary>
    public GameObject macchina;
    /// <summary>
    /// Reparented to the final branch of the drawn path at every Run, so it marks where the path
    /// ends.
    /// </summary>
    public GameObject carburante;
    /// <summary>
    /// Set by Viaggia at each fork to the platform that is turned together with macchina.
    /// </summary>
    public GameObject piattaformaDaRuotare;
    /// <summary>
    /// Popup whose child 2 button retries a failed upload (bound in ApriPopupRiprova). The button
    /// at child 0/child 1 ends the session early with a summary (bound in Awake).
    /// </summary>
    public GameObject popUpRiprova;
    /// <summary>
    /// Shown while an upload request is in flight, and hidden again before the retry popup appears.
    /// </summary>
    public GameObject caricamento;
    public Scurisci scurisci;
    /// <summary>
    /// Forks per difficulty: difficolta 0 gives 1 fork and difficolta 3 gives 4. Because difficolta
    /// also indexes Step, step and percorso, it must lie between 0 and 3. The last fork's index
    /// therefore always equals difficolta, which Update uses to detect the final press.
    /// </summary>
    private int[] step = { 1, 2, 3, 4 };
    /// <summary>
    /// Drawn path, 0 for left and 1 for right. Only the first step[difficolta] slots are redrawn
    /// each Run. Deeper slots keep older values, which every reader ignores through its difficolta
    /// checks.
    /// </summary>
    private int[] percorso = new int[4];
    /// <summary>
    /// Exercises still to start. It is read in Awake, where it also sizes the per-exercise arrays,
    /// and is decremented as each exercise opens.
    /// </summary>
    private int quantità;
    private int difficolta;
    /// <summary>
    /// corretti and errati both count finished exercises. Their sum is the 0-based index of the
    /// exercise in progress, used for correttoUsatoBody and suggerimentoUsatoBody.
    /// </summary>
    private int corretti;
    private int errati;
    /// <summary>
    /// Index of the next fork to answer. After the last handled press it equals the number of forks
    /// answered, and LoadRun relies on that value.
    /// </summary>
    private int indice;
    /// <summary>
    /// onset and treazione hold elapsed seconds while their flags are on. They are stored in
    /// milliseconds when a press stops them.
    /// </summary>
    private float onset;
    private float treazione;
    public bool detect;
    /// <summary>
    /// Target position that Update damps macchina toward. The Vector2 initializer converts to a
    /// Vector3 with z 0, and Awake replaces the value with the route root's position.
    /// </summary>
    public Vector3 posizione = new Vector2(0f, -7f);
    public Quaternion targetRotation = Quaternion.identity;
    /// <summary>
    /// Milliseconds, one entry per exercise in exercise order. PostDE reads them by the same index
    /// as the bool arrays, so every exercise must add exactly one reaction time and one onset.
    /// </summary>
    private List<int> listaTreazione = new List<int>();
    private List<int> listaOnset = new List<int>();
    private bool onsetattivo = false;
    private bool treazioneattivo = false;
    /// <summary>
    /// SmoothDamp's running velocity. It has to persist between frames, or the damping restarts
    /// from rest every frame.
    /// </summary>
    private Vector2 velocity = Vector2.zero;
    private bool prompt;
    /// <summary>
    /// The "ApparizioneSuggerimento" clip played forward shows the hint, and played backward from
    /// its end hides it. A speed of -1 is also how Update recognises an already hidden hint.
    /// </summary>
    public Animation animazioneSuggerimento;
    /// <summary>
    /// Per-exercise flags sized to the requested quantity in Awake and indexed by corretti+errati.
    /// </summary>
    private bool[] suggerimentoUsatoBody;
    private bool[] correttoUsatoBody;

    void Awake()
    {
        // A width/height ratio under 1.4 (for example 4:3, about 1.33) switches to orthographic
        // size 6, so a narrower screen shows a taller view of the route.
        if(Screen.width/(float)Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6f;
        }

        // Early-exit button: it skips the uploads and goes straight to the Pianificazione scene
        // with a summary of the exercises done so far.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {

            // Averages use integer division. For example, onsets of 850, 1200 and 975 ms give
            // 3025/3 = 1008 ms. The lists are read when the button is clicked, not when the
            // listener is added.
            GestorePianificazione.risultati = "Esercizi corretti: " + corretti + "/" + (corretti+errati).ToString() + "\n" + "Onset medio: " + listaOnset.Sum()/listaOnset.Count + "ms" + "\n" + "Tempo di reazione medio: " + listaTreazione.Sum()/listaTreazione.Count + "ms";
            SceneManager.LoadScene("Pianificazione");          
        });

        // legge parametri inseriti in precedenza
        var jsonParametri = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // The parameters come as JSON held in the Text component of the object named
        // "JsonParametri(Clone)". int.Parse throws if "difficoltà" or "quantità" is not an
        // integer.
        difficolta = int.Parse(jsonParametri["difficoltà"].ToString());
        // Hints are on only when the "prompt" value's text is exactly "1".
        prompt = jsonParametri["prompt"].ToString() == "1" ? true : false;
        quantità = int.Parse(jsonParametri["quantità"].ToString());

        // Only the route for the chosen difficulty is switched on, and every later Step lookup
        // uses this same index.
        Step[difficolta].SetActive(true);
        // The first target is the route root, so Update moves macchina there from wherever it
        // starts.
        posizione = new Vector2(Step[difficolta].transform.GetChild(0).position.x, Step[difficolta].transform.GetChild(0).position.y);
        // Both arrays get the full requested length before Run starts decrementing quantità.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];

        // Starts the first exercise. Later exercises are started by LoadRun.
        StartCoroutine(Run());
    }

    /// <summary>
    /// Hint action. It hides the hint, marks the current exercise as helped, and tints the sprite
    /// of every branch on the correct path with color (254, 193, 6), walking percorso one level per
    /// fork. Example for difficolta 1 and percorso {1,0}: root.GetChild(1).GetChild(2) first,
    /// because level 0 is not the last, then root.GetChild(1).GetChild(0).GetChild(0), because
    /// level 1 is the last. The tint stays until LoadRun whitens the same sprites, which it does
    /// only when prompt is on.
    /// </summary>
    public void AttivaSuggerimento()
    {
        // Setting time to the clip length and speed to -1 plays the clip backwards from its end.
        // Update reads speed -1 to avoid hiding the hint a second time.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        // The index stays within the array only while an exercise is in progress, since the sum
        // reaches the array length once the last exercise is counted.
        suggerimentoUsatoBody[corretti+errati] = true;
        
        // First fork, left side: the chosen branch is root child 0.
        if(percorso[0] == 0 && difficolta >= 0) // TastoSx
        {
            // At difficolta 0 this branch is on the last level, so its sprite is child 0; at
            // higher difficulties it forks again and its sprite is child 2.
            if(difficolta == 0)
            {
                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
            }
            else
            {
                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255); 
            }
            
            // Second fork, one level inside the branch chosen at the first fork. The same child 0
            // versus child 2 rule applies, with difficolta 1 as the last level.
            if(percorso[1] == 0 && difficolta >= 1)
            {
                if(difficolta == 1)
                {
                    Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                }
                else
                {
                    Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);                    
                }

                // Third fork, two levels down, with difficolta 2 as the last level.
                if(percorso[2] == 0 && difficolta >= 2)
                {
                    if(difficolta == 2)
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                    else
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                    // The fourth fork exists only at difficolta 3 and is always the last level, so
                    // the sprite is child 0 of the chosen branch.
                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                }
                else if(percorso[2] == 1 && difficolta >= 2)
                {
                    if(difficolta == 2)
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                    else
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                }
            }
            else if(percorso[1] == 1 && difficolta >= 1)
            {
                if(difficolta == 1)
                {
                    Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                }
                else
                {
                    Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                }

                if(percorso[2] == 0 && difficolta >= 2)
                {
                    if(difficolta == 2)
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                    else
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);                    
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                }
                else if(percorso[2] == 1 && difficolta >= 2)
                {
                    if(difficolta == 2)
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                    else
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                }
            }
        }
        else if(percorso[0] == 1 && difficolta >= 0) // TastoDx
        {

            // Right side: the same walk starting from root child 1 instead of child 0.
            if(difficolta == 0) {
                Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
            } else {
                Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255); 
            } 

            if(percorso[1] == 0 && difficolta >= 1)
            {
                if(difficolta == 1) {
                    Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                } else {
                    Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255); 
                }

                if(percorso[2] == 0 && difficolta >= 2)
                {
                    if(difficolta == 2) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                }
                else if(percorso[2] == 1 && difficolta >= 2)
                {
                    if(difficolta == 2) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                }
            }
            else if(percorso[1] == 1 && difficolta >= 1)
            {
                if(difficolta == 1) {
                    Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                } else {
                    Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                }

                if(percorso[2] == 0 && difficolta >= 2)
                {
                    if(difficolta == 2) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255); 
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                }
                else if(percorso[2] == 1 && difficolta >= 2)
                {
                    if(difficolta == 2) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }

                    if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    } else if(percorso[3] == 1 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(254, 193, 6, 255);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepares one exercise per call rather than looping; LoadRun calls it again after each
    /// exercise. The order is: reset state, draw the path, wait 0.2 s, send macchina to the root,
    /// show the boxes and the fuel, wait 1.5 s, show the buttons, wait for their clip, then open
    /// input.
    /// </summary>
    IEnumerator Run()
    {
        if(quantità > 0) // Ripete il ciclo del gioco fino a quando non è stata raggiunta la quantità di esercizi stabilita dallo studente
        {
            // Also reset in LoadRun, so each exercise starts answering at fork 0.
            indice = 0;                                                                                                                   
            // The engine sound is started only while macchina is within 0.2 units of (0, -7).
            if (Vector2.Distance((Vector2)macchina.transform.position, new Vector2(0f, -7f)) < 0.2f)
            {
                macchina.GetComponent<AudioSource>().Play();    
            }

            // Si fanno apparire i bottoni lentamente
            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
            // Rewinding to time 0 with speed 1 clears the reversed state (speed -2) left by the
            // previous exercise, so the next Play runs the clips forward.
            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].time = 0; 
            bottoni[0].GetComponent<Animation>()["AnimazioneTasto"].speed = 1;
            bottoni[0].GetComponent<Animation>()["AnimazioneTasto"].time = 0;

            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].time = 0;
            bottoni[1].GetComponent<Animation>()["AnimazioneTasto"].speed = 1;
            bottoni[1].GetComponent<Animation>()["AnimazioneTasto"].time = 0;

            // Si fa apparire la macchina
            macchina.transform.GetChild(0).gameObject.SetActive(true);
            
            // Genera il percorso random in base alla difficoltà, Ogni cifra (0 o 1) rappresenta un passaggio, 0 significa sinistra mentre 1 significa destra
            for(int i=0; i<step[difficolta]; i++)
            {             
                // The integer Range excludes its maximum, so each fork gets 0 or 1. For example,
                // difficolta 2 draws three values such as {1,0,1} and leaves percorso[3] as it
                // was.
                percorso[i] = UnityEngine.Random.Range(0, 2);
                // Alpha 0 hides the box until its appear clip fades it in.
                boxFreccia[i].transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f); // colorazione box freccetta su schermo
                boxFreccia[i].GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
                boxFreccia[i].GetComponent<Animation>()["ApparizioneTasto"].time = 0;

                // Undoes the 180° Y flip that a left answer gives the arrow in Update.
                boxFreccia[i].transform.GetChild(0).transform.rotation = Quaternion.Euler(0, 0, 0); // reset rotazione freccette
            }

            yield return new WaitForSeconds(0.2f); 
            // After the short pause macchina is sent back to the route root, and Update damps it
            // there over the following frames.
            posizione = new Vector2(Step[difficolta].transform.GetChild(0).position.x, Step[difficolta].transform.GetChild(0).position.y); //posizione macchina
            
            for(int i=0; i<step[difficolta]; i++)
            {
                boxFreccia[i].GetComponent<Animation>().Play("ApparizioneTasto");
            }

            // Piazza il carburante alla fine del percorso
            if (difficolta == 0)
            {
                // The fuel is parented to the last branch of the path and centred there with
                // localPosition zero. For example, difficolta 1 with percorso {1,0} places it on
                // root.GetChild(1).GetChild(0).
                carburante.transform.SetParent(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).transform);
                carburante.transform.localPosition = new Vector2(0, 0);

            } else if (difficolta == 1)
            {
                carburante.transform.SetParent(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).transform);
                carburante.transform.localPosition = new Vector2(0, 0);

            } else if (difficolta == 2)
            {
                carburante.transform.SetParent(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).transform);
                carburante.transform.localPosition = new Vector2(0, 0);

            } else if (difficolta == 3)
            {
                carburante.transform.SetParent(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).GetChild(percorso[3]).transform);
                carburante.transform.localPosition = new Vector2(0, 0);
            }

            // Shown only after it has been placed, then a 1.5 s pause before the buttons appear.
            carburante.SetActive(true);
            yield return new WaitForSeconds(1.5f); 
            
            bottoni[0].GetComponent<Animation>().Play("ApparizioneTasto");
            bottoni[1].GetComponent<Animation>().Play("ApparizioneTasto");

            // Aspetta che i bottoni compaiano tutti e due
            treazione = 0;
            // Both timers are zeroed here but only start counting once their flags are set below,
            // so timing begins when the buttons become pressable.
            onset = 0;
            // Waits for the length of the second button's appear clip before accepting input.
            yield return new WaitForSeconds(bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].length);

            // suggerimenti solo testo
            if(prompt)
            {
                // With hints on, the hint is shown forward from the start for each exercise.
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }

            // The colliders are enabled only here and disabled again by Update when the exercise
            // ends, which bounds the window in which presses are counted.
            bottoni[0].GetComponent<CircleCollider2D>().enabled = true;
            bottoni[1].GetComponent<CircleCollider2D>().enabled = true;
            treazioneattivo = true;
            onsetattivo = true;
            // Decremented as the exercise opens, so the call made after the last exercise takes
            // the else branch.
            quantità--;
        }
        // RIPETIZIONE FINITA
        else
        {
            // All exercises done: switch off the first child of scurisci, call its Attiva(true),
            // then start the upload chain.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            StartCoroutine(PostTE());
        }
    }

    /// <summary>
    /// First upload: the session record. On success it passes the returned id to PostDE, and on
    /// failure it offers a retry through the popup.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.example/ted/edu/cars/esercizio");
        var request = new RestRequest("", Method.Post);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("x-app-ted", "");
            // The authorization header carries the token stored in PlayerPrefs under "token".
            request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        // Hand-built JSON in which every value is a string, for example {"userId": "…",
        // "quantita": "5", "lunghezzaSequenza": "3", "suggerimentiConcessi": "True"}.
        // bool.ToString gives "True" or "False", and quantita is the number of exercises actually
        // played.
        var body = @"{
    " + "\"userId\": \"" + (GestoreInterfaccia.idStudenteSelezionato) + "\"," + @"
    " + "\"quantita\": \"" + (corretti+errati).ToString() + "\"," + @"
    " + "\"lunghezzaSequenza\": \"" + (step[difficolta]).ToString() + "\"," + @"
    " + "\"suggerimentiConcessi\": \"" + (prompt).ToString() + "\"" + @"
}";
        Debug.Log(body);
        request.AddParameter("application/json", body,  ParameterType.RequestBody);
        RestResponse response = null;
        // The request runs on a worker task while the coroutine checks IsCompleted each frame, so
        // Unity's main thread keeps rendering. response is read only after the task has completed.
        var t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);

        if(response.IsSuccessful)
        {
            // N.B l'oggetto di tipo RestResponse non ha metodi/tipi int, dict ecctera
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // A fresh PostTE() enumerator is passed because an enumerator runs only once, so a
            // retry rebuilds and resends the whole request.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    /// <summary>
    /// Binds the popup's retry button to the given coroutine, then shows the popup.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Clearing the old listeners keeps handlers from earlier failures from also starting their
        // coroutines on the next click.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });

        // A brief 0.05 s pause before the popup is shown.
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }

    /// <summary>
    /// Second upload: one entry per exercise under the session id. On success it writes the summary
    /// and loads the Pianificazione scene.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.example/ted/edu/cars/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
            request.AddHeader("authorization", PlayerPrefs.GetString("token"));
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("x-app-ted", "");
        
        RestResponse response = null;
        // The body is a JSON array built by string concatenation, one object per exercise, each
        // field as a string.
        var body = "  [\n";
        for(int i=0; i<corretti+errati; i++) // gli esercizi sono corretti + quelli errati, il numero di esercizio è 1 based (indice + 1)
        {
            // Index i reads the same exercise from all four collections. The comma is added after
            // every object except the last, so two exercises give "{…},\n" followed by "{…}\n".
            body += "    {\n" + 
    "    \"numEsercizio\": \"" + (i+1).ToString() + "\"," + @"
    " + "\"suggerimentoUsato\": \"" + (suggerimentoUsatoBody[i]).ToString() + "\"," + @"
    " + "\"corretto\": \"" + (correttoUsatoBody[i].ToString()) + "\"," + @"
    " + "\"onset\": \"" + (listaOnset[i].ToString()) + "\"," + @"
    " + "\"tr\": \"" + (listaTreazione[i].ToString()) + "\"" + @"
    }" + (i != corretti+errati-1 ? "," : "")  + "\n";
        }

        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body,  ParameterType.RequestBody);

        var t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);
        
        Debug.Log(response.Content);
    
        if(response.IsSuccessful)
        {
            // Same summary as the early-exit button: correct over total, then integer-averaged
            // onset and reaction time in milliseconds.
            GestorePianificazione.risultati = "Esercizi corretti: " + corretti + "/" + (corretti+errati).ToString() + "\n" + "Onset medio: " + listaOnset.Sum()/listaOnset.Count + "ms" + "\n" + "Tempo di reazione medio: " + listaTreazione.Sum()/listaTreazione.Count + "ms";
            SceneManager.LoadScene("Pianificazione");
        }
        else
        {
            caricamento.SetActive(false);
            // Retries only this step and reuses idTE, so the session record from PostTE is not
            // sent again.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    private void Update() // Lerpa la rotazione e la posizione della macchina e aggiorna i timer di rt e onset.
    {      
        // While macchina is still moving, the pitch eases toward distance + 0.5, for example 3.5
        // at 3 units away. Once it has arrived, the pitch eases back to 0.5. The Lerp factor
        // Time.deltaTime covers that fraction of the gap each frame.
        if(macchina.transform.position != posizione){
            macchina.transform.GetComponent<AudioSource>().pitch = Mathf.Lerp(macchina.transform.GetComponent<AudioSource>().pitch, Vector2.Distance(macchina.transform.position, posizione) + 0.5f , Time.deltaTime);
        } else {
            macchina.transform.GetComponent<AudioSource>().pitch = Mathf.Lerp(macchina.transform.GetComponent<AudioSource>().pitch, 0.5f, Time.deltaTime);
        }
        // Damps toward posizione with a 0.5 s smoothing time. Viaggia and Run only change
        // posizione, and this line does the actual movement.
        macchina.transform.position = Vector2.SmoothDamp(macchina.transform.position, posizione, ref velocity, 0.5f);
        // Turns at 100° per second, so a 65° turn takes about 0.65 s. Viaggia waits on this.
        macchina.transform.rotation = Quaternion.RotateTowards(macchina.transform.rotation, targetRotation, Time.deltaTime*100f);

        if(onsetattivo) {
            // Both timers advance in seconds only while their flag is on.
            onset += Time.deltaTime * 1f;
        }

        if(treazioneattivo)
        {
            treazione += Time.deltaTime * 1f;
        }
        
        // PRENDE INPUT DAI BOTTONI
        if(Input.GetKeyDown(KeyCode.Mouse0))
        {
            // Checks both buttons against the click point in world space.
            for(int i=0; i<2; i++)
            {
                // controlla quale pulsante è stato premuto
                if(bottoni[i].GetComponent<CircleCollider2D>().OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    // Onset is recorded once per exercise, at the first press, whether that press
                    // is right or wrong.
                    if(indice == 0) // alla prima iterazione del for dei percorsi
                    {
                        onsetattivo = false;
                        // Truncated to whole milliseconds, for example 1.2349 s gives 1234.
                        listaOnset.Add((int)(onset*1000));
                    }

                    // TastoSx && percorso a 0 = sx, percorso = 1 = dx
                    if (bottoni[i].name == "TastoSx" && percorso[indice] == 0 && bottoni[i].name == "TastoSx")
                    {
                        bottoni[0].GetComponent<AudioSource>().Play();
                        bottoni[0].GetComponent<Animation>().Play("AnimazioneTasto");
                        // The left answer mirrors the arrow around Y; Run resets this rotation for
                        // the next exercise.
                        boxFreccia[indice].transform.GetChild(0).transform.rotation = Quaternion.Euler(0, 180f, 0);
                        
                        boxFreccia[indice].transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.green;
                        boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
                        boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].time = 0;
                        boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>().Play();
                        
                        // Forks run from 0 to difficolta, so this press completes the path.
                        if(indice == difficolta)
                        {
                            // Hides the hint unless it is already hidden (speed -1), whether by
                            // AttivaSuggerimento or an earlier path.
                            if(prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
                            {
                                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                                animazioneSuggerimento.Play();
                            }

                            treazioneattivo = false;
                            // The reaction time spans from the opening of input to the press that
                            // completes the path.
                            listaTreazione.Add((int)(treazione*1000));
                            // Set before corretti is incremented, so the index is still that of
                            // the current exercise.
                            correttoUsatoBody[corretti+errati] = true;
                            corretti++;         

                            // se è stato premuto lo step corretto fa scomparire i bottoni, avvia la macchina
                            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
                            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].time = bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].length;
                            bottoni[1].GetComponent<Animation>().Play("ApparizioneTasto");
                            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
                            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].time = bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].length;
                            bottoni[0].GetComponent<Animation>().Play("ApparizioneTasto");
                            // Disabling the colliders stops further presses from counting while
                            // Viaggia drives macchina.
                            bottoni[0].GetComponent<CircleCollider2D>().enabled = false;
                            bottoni[1].GetComponent<CircleCollider2D>().enabled = false;
                            // Started by name, so it can also be stopped by name.
                            StartCoroutine("Viaggia");
                        }
                    }

                    // DESTRA

                    else if(bottoni[i].name == "TastoDx" && percorso[indice] == 1)
                    {
                        // Correct right press: the arrow keeps the unflipped rotation that Run
                        // gave it.
                        bottoni[1].GetComponent<AudioSource>().Play();
                        bottoni[1].GetComponent<Animation>().Play("AnimazioneTasto");
                        
                        boxFreccia[indice].transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.green;
                        boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
                        boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].time = 0;
                        boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>().Play();
                        
                        if(indice == difficolta)
                        {
                            if(prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
                            {
                                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                                animazioneSuggerimento.Play();
                            }

                            treazioneattivo = false;
                            listaTreazione.Add((int)(treazione*1000));
                            correttoUsatoBody[corretti+errati] = true;
                            corretti++;

                            bottoni[0].GetComponent<CircleCollider2D>().enabled = false;
                            bottoni[1].GetComponent<CircleCollider2D>().enabled = false;
                            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
                            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].time = bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].length;
                            bottoni[0].GetComponent<Animation>().Play("ApparizioneTasto");
                            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
                            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].time = bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].length;
                            bottoni[1].GetComponent<Animation>().Play("ApparizioneTasto");
                            StartCoroutine("Viaggia");
                        }
                    }
                    else if(bottoni[i].name == "TastoDx" && percorso[indice] == 0 || bottoni[i].name == "TastoSx" && percorso[indice] == 1)
                    {
                        // A wrong press: the && pairs bind before ||, so this is a right press on
                        // a left fork or a left press on a right fork.
                        if(prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
                                {
                                    animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                                    animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                                    animazioneSuggerimento.Play();
                                }

                        // The exercise ends at the first wrong press. Its reaction time is
                        // recorded and its correttoUsatoBody entry stays false.
                        treazioneattivo = false;
                        listaTreazione.Add((int)(treazione*1000));
                        errati++;

                        bottoni[0].GetComponent<CircleCollider2D>().enabled = false;
                        bottoni[1].GetComponent<CircleCollider2D>().enabled = false;
                        // A wrong left press still mirrors its arrow, so the red arrow points the
                        // way that was pressed.
                        if(bottoni[i].name == "TastoSx" && percorso[indice] == 1)
                        {
                            // The error sound is loaded from Resources at "Audio/Errato" onto this
                            // object's own AudioSource.
                            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
                            GetComponent<AudioSource>().Play();
                            bottoni[0].GetComponent<Animation>().Play("AnimazioneTasto");
                            boxFreccia[indice].transform.GetChild(0).transform.rotation = Quaternion.Euler(0, 180f, 0);
                            
                            boxFreccia[indice].transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.red;
                            boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
                            boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].time = 0;
                            boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>().Play();
                        }
                        else
                        {
                            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
                            GetComponent<AudioSource>().Play();
                            bottoni[1].GetComponent<Animation>().Play("AnimazioneTasto");
                            boxFreccia[indice].transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.red;
                            boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].speed = 1;
                            boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].time = 0;
                            boxFreccia[indice].transform.GetChild(0).GetComponent<Animation>().Play();
                        }
                        // After an error, LoadRun starts straight away; after a completed path,
                        // Viaggia starts LoadRun when the drive is done.
                        StartCoroutine("LoadRun");  // questa run fa scomparire le freccette e resetta i colori dei suggerimenti

                    }           
                    // Advanced after every handled press, including a wrong one. For example, an
                    // error at fork 1 leaves indice at 2, which LoadRun uses.
                    indice ++;
                }
            }
        }
    }

    IEnumerator LoadRun() // gestisce l'animazione per passaggio tra esercizi
    {
        // The 2 s pause keeps the green or red feedback visible.
        yield return new WaitForSeconds(2);

        // Hides only the arrows that were answered, which are the first indice boxes.
        for (int i = 0; i < indice; i++)
        {
            boxFreccia[i].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
            boxFreccia[i].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].time = boxFreccia[i].transform.GetChild(0).GetComponent<Animation>()["ApparizioneTasto"].length;
            boxFreccia[i].transform.GetChild(0).GetComponent<Animation>().Play("ApparizioneTasto");
        }

        // Hides every box used in this exercise, answered or not.
        for(int i=0; i<step[difficolta]; i++)
        {
            boxFreccia[i].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
            boxFreccia[i].GetComponent<Animation>()["ApparizioneTasto"].time = boxFreccia[i].GetComponent<Animation>()["ApparizioneTasto"].length;
            boxFreccia[i].GetComponent<Animation>().Play("ApparizioneTasto");
        }

        // A red last arrow means the exercise ended in an error, where the buttons were not hidden
        // yet. After a completed path Update has already hidden them.
        if(boxFreccia[indice-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color == Color.red)
        {
            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
            bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].time = bottoni[0].GetComponent<Animation>()["ApparizioneTasto"].length;
            bottoni[0].GetComponent<Animation>().Play("ApparizioneTasto");
            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].speed = -2;
            bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].time = bottoni[1].GetComponent<Animation>()["ApparizioneTasto"].length;
            bottoni[1].GetComponent<Animation>().Play("ApparizioneTasto");
        }
        indice = 0; // indica quanti step sono andati (inizializzato a 0 perchè verrà ricalcolato sui click dell'utente)

        if(prompt) // resetta i colori dei suggerimenti testuali sui giusti steps
        {
            // With hints on, whitens the same sprites that AttivaSuggerimento tints, by the same
            // walk along percorso.
            if(percorso[0] == 0 && difficolta >= 0) // TastoSx
            {
                if(difficolta == 0)
                {
                    Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                }
                else
                {
                    Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white; 
                }
                
                if(percorso[1] == 0 && difficolta >= 1)
                {
                    if(difficolta == 1)
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    else
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;                    
                    }

                    if(percorso[2] == 0 && difficolta >= 2)
                        {
                            if(difficolta == 2)
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                            else
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                            }

                            if(percorso[3] == 0 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            } else if(percorso[3] == 1 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                        }
                    else if(percorso[2] == 1 && difficolta >= 2)
                        {
                            if(difficolta == 2)
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                            else
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                            }

                            if(percorso[3] == 0 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            } else if(percorso[3] == 1 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                        }
                }
                else if(percorso[1] == 1 && difficolta >= 1)
                {
                    if(difficolta == 1)
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    else
                    {
                        Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                    }

                    if(percorso[2] == 0 && difficolta >= 2)
                        {
                            if(difficolta == 2)
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                            else
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;                    
                            }

                            if(percorso[3] == 0 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            } else if(percorso[3] == 1 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                        }
                    else if(percorso[2] == 1 && difficolta >= 2)
                        {
                            if(difficolta == 2)
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                            else
                            {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                            }

                            if(percorso[3] == 0 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            } else if(percorso[3] == 1 && difficolta >= 3) {
                                Step[difficolta].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                            }
                        }
                }
            }
            else if(percorso[0] == 1 && difficolta >= 0) // TastoDx
            {
                if(difficolta == 0) {
                    Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                } else {
                    Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white; 
                }

                if(percorso[1] == 0 && difficolta >= 1)
                {
                    if(difficolta == 1) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                    } else {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white; 
                    }

                    
                    if(percorso[2] == 0 && difficolta >= 2)
                    {
                        if(difficolta == 2) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                        }

                        if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else if(percorso[3] == 1 && difficolta >= 3) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        }

                    }
                    else if(percorso[2] == 1 && difficolta >= 2)
                    {      
                        if(difficolta == 2) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                        }

                        if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else if(percorso[3] == 1 && difficolta >= 3) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        }
                    }
                }
                else if(percorso[1] == 1 && difficolta >= 1)
                {
                    if(difficolta == 1) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                    } else {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                    }

                    if(percorso[2] == 0 && difficolta >= 2)
                    {
                        if(difficolta == 2) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white; 
                        }

                        if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else if(percorso[3] == 1 && difficolta >= 3) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        }

                    }
                    else if(percorso[2] == 1 && difficolta >= 2)
                    {
                        if(difficolta == 2) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white; 
                        } else {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white; 
                        }

                        if(percorso[3] == 0 && difficolta >= 3) {
                        Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        } else if(percorso[3] == 1 && difficolta >= 3) {
                            Step[difficolta].transform.GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
                        }
                    }
                }
            }
        }

        // A further 1 s pause, then the next exercise is prepared, or the uploads start if none
        // remain.
        yield return new WaitForSeconds(1);
        StartCoroutine("Run");
    }

    // Attiva le particelle, fa ruotare il/i pezzo/i di strada da ruotare, muove la macchina lentamente nella nuova direzione, ci mette il tempo di rotazione del pezzo per arrivarci prima.
    IEnumerator Viaggia()
    {
        // MainModule is a struct handle, so setting startLifetime on it changes the live particle
        // system.
        var scia = macchina.transform.GetChild(0).GetComponent<ParticleSystem>();      
        var main = scia.main;
        detect = true;
        // One pass per fork: pick that fork's platform, highlight its arrow box, turn macchina
        // with the platform, then drive to the chosen branch.
        for(int i=0; i<step[difficolta]; i++) // rappresenta il numero di pezzi di strada da ruotare
        {
            if (i == 0)
            {
                // The first platform is the root's child 2; later platforms are child 3 of the
                // branch reached so far, following percorso.
                piattaformaDaRuotare = Step[difficolta].transform.GetChild(0).GetChild(2).gameObject;

            } else if (i == 1)
            {
                piattaformaDaRuotare = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(3).gameObject;

            } else if (i == 2)
            {
                piattaformaDaRuotare = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(3).gameObject;

            }  else if (i == 3)
            {
                piattaformaDaRuotare = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).GetChild(3).gameObject;

            }  else if (i == 4)
            {
                piattaformaDaRuotare = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).GetChild(percorso[3]).GetChild(3).gameObject;
            }

            if(i == 0)
            {
                // The current fork's box is enlarged to 1.4 and the previous one is restored to 1.
                boxFreccia[i].transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            } else {
                boxFreccia[i-1].transform.localScale = new Vector3(1f, 1f, 1f);
                boxFreccia[i].transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            }

            if (i == 0) // se primo giro/step la piattaforma è la freccia in sopra la macchina, negli altri sono le frecce degli altri step
            {
                // The platform first takes macchina's rotation and is then parented to macchina,
                // so it turns along with it.
                piattaformaDaRuotare.transform.rotation = macchina.transform.rotation;
                piattaformaDaRuotare.transform.parent = macchina.transform;
                
                if(percorso[i] == 0) // sx
                {
                    // Left is 65° and right is 295° (360 − 65). Later forks use 55/305, 35/325 and
                    // 15/345, so each turn is shallower than the last.
                    targetRotation = Quaternion.Euler(0, 0, 65f);
                    main.startLifetime = 0.4f;
                    // Each pass yields one frame so that Update can rotate macchina. The loop
                    // leaves once the Euler angles are within 0.1 of the target, snapping them
                    // exactly.
                    while(macchina.transform.rotation.z != 65f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 65f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 65f);
                                break;
                            }
                    }
                }
                else // dx
                {
                    targetRotation = Quaternion.Euler(0, 0, 295f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 295f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 295f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 295f);
                                break;
                            }
                    }
                }

                // Reparenting keeps the world pose, so the platform stays turned under its own
                // node.
                piattaformaDaRuotare.transform.parent = Step[difficolta].transform.GetChild(0);
                // Drives to the branch chosen at this fork. Update moves macchina, and this
                // coroutine only waits.
                posizione = new Vector2(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).position.x, Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).position.y);
                // Lifetime 0.4 while turning, 0.2 while driving.
                main.startLifetime = 0.2f;
                // Waits until macchina is within 0.01 units of the target, then snaps it there
                // exactly.
                while(macchina.transform.position != posizione){
                    yield return null;
                        if(Vector3.Distance(macchina.transform.position, posizione) < 1e-2){
                                macchina.transform.position = posizione;
                                break;
                        }
                }
            }
            else if (i == 1) // secondo giro
            {
                // Unlike the first fork, the platform is attached without first copying macchina's
                // rotation.
                piattaformaDaRuotare.transform.parent = macchina.transform;
                
                if(percorso[i] == 0) // sx
                {
                    targetRotation = Quaternion.Euler(0, 0, 55f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 55f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 55f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 55f);
                                break;
                            }
                    }
                }
                else // dx
                {
                    targetRotation = Quaternion.Euler(0, 0, 305f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 305f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 305f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 305f);
                                break;
                            }
                    }
                }
                
                // Returned to the branch chosen at the first fork, where this platform belongs.
                piattaformaDaRuotare.transform.parent = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]);
                posizione = new Vector2(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).position.x, Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).position.y);
                main.startLifetime = 0.2f;
                while(macchina.transform.position != posizione){
                    yield return null;
                        if(Vector3.Distance(macchina.transform.position, posizione) < 1e-2){
                                macchina.transform.position = posizione;
                                break;
                        }
                }
            }
            else if (i == 2) // terzo giro
            {
                piattaformaDaRuotare.transform.parent = macchina.transform; 
                
                if(percorso[i] == 0) // sx
                {
                    // Third fork: 35° left or 325° right.
                    targetRotation = Quaternion.Euler(0, 0, 35f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 35f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 35f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 35f);
                                break;
                            }
                    }
                }
                else // dx
                {
                    targetRotation = Quaternion.Euler(0, 0, 325f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 325f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 325f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 325f);
                                break;
                            }
                    }
                }

                // Returned to the branch reached after two forks.
                piattaformaDaRuotare.transform.parent = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]);
                posizione = new Vector2(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).position.x, Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).position.y);
                main.startLifetime = 0.2f;
                while(macchina.transform.position != posizione){
                    yield return null;
                        if(Vector3.Distance(macchina.transform.position, posizione) < 1e-2){
                                macchina.transform.position = posizione;
                                break;
                        }
                }
            }
            else if (i == 3) // quarto giro
            {
                piattaformaDaRuotare.transform.parent = macchina.transform;

                if(percorso[i] == 0) // sx
                {
                    // Fourth fork, only at difficolta 3: 15° left or 345° right.
                    targetRotation = Quaternion.Euler(0, 0, 15f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 15f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 15f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 15f);
                                break;
                            }
                    }
                }
                else // dx
                {
                    targetRotation = Quaternion.Euler(0, 0, 345f);
                    main.startLifetime = 0.4f;
                    while(macchina.transform.rotation.z != 345f){
                        yield return null;
                            if(Vector3.Distance(macchina.transform.eulerAngles, new Vector3(0, 0, 345f)) < 1e-1){
                                macchina.transform.eulerAngles = new Vector3(0, 0, 345f);
                                break;
                            }
                    }
                }

                // Returned to the branch reached after three forks, before the final drive to the
                // last branch.
                piattaformaDaRuotare.transform.parent = Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]);
                posizione = new Vector2(Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).GetChild(percorso[3]).position.x, Step[difficolta].transform.GetChild(0).GetChild(percorso[0]).GetChild(percorso[1]).GetChild(percorso[2]).GetChild(percorso[3]).position.y);
                main.startLifetime = 0.2f;
                while(macchina.transform.position != posizione){
                    yield return null;
                        if(Vector3.Distance(macchina.transform.position, posizione) < 1e-2){
                                macchina.transform.position = posizione;
                                break;
                        }
                }
            }
        }
        // With the path driven, LoadRun clears the screen and starts the next exercise.
        StartCoroutine("LoadRun");
    }
}
