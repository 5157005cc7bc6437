/*
 * Runs a figure-recognition exercise in rounds. Awake reads the session settings from JSON held in
 * a Text component, activates the difficulty level object, labels and lays out up to three target
 * boxes, and builds the pool of distractor figures for the chosen class. In each round Run deals a
 * shuffled mix of target and distractor sprites onto the level's children. verifica is called from
 * outside with whether a tap was right, counts hits and misses, and restarts Run. When quantita
 * reaches zero, Run writes the score into GestoreRiconosciLeFigureParametri.risultati and loads
 * that scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreRiconosciLeFigure : MonoBehaviour
{
    //Parametri di gioco
    public Animation animazioneSuggerimento;
    public AudioSource corretto, errato;
    public GameObject popUpRiprova;
    
    //Parametri visualizzati prima dell'esercizio
    float treazione;
    bool treazioneattivo;
    bool prompt;

    //Progressi esercizio
    int corretti, errati;
    /// <summary>
    /// quantita is the number of rounds still to play, decremented once per round in Run;
    /// Ndistrattori is how many distractor entries each round adds; eliminati counts correct taps
    /// in the current round and is reset when a round is dealt.
    /// </summary>
    int quantita, Ndistrattori, eliminati;
    /// <summary>
    /// Index of the difficulty level: it selects the object in livelli and sets the round's target
    /// count, (item + 1) * 6.
    /// </summary>
    public int item;
    string classe;

    //Livelli di difficolta
    public GameObject[] livelli;
    /// <summary>
    /// classe holds one of these strings, picked by the numeric class index in the config, and it
    /// decides which figure list supplies distractors.
    /// </summary>
    private string[] classi = {"I","II","III"};

    //Figure disponibili
    private List<string> figurePiane = new List<string>() { "Cerchio", "Esagono", "Pentagono", "Quadrato", "Rettangolo" };
    private List<string> figureSolide = new List<string>() { "Cilindro", "Cono", "Cubo", "Piramide", "Prisma" };
    private List<string> figure = new List<string>() { "Cerchio", "Esagono", "Pentagono", "Quadrato", "Rettangolo", "Cilindro", "Cono", "Cubo", "Piramide", "Prisma" };
    /// <summary>
    /// Sprites are looked up by name, so each must be named with the lower-case form of a figure
    /// string, for example cubo.
    /// </summary>
    public Sprite[] TutteLeFigure;

    //Testi esercizi
    public TextMesh Cassino1, Cassino2, Cassino3;

    private List<string> figureScelte = new List<string>() ;
    private List<string> possibiliDistrattori = new List<string>();

    private void Awake()
    {
        // Screens narrower than 1.4 width to height, such as 4:3 (about 1.33), get a different
        // camera size.
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6;
        }
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.fieldOfView = 63;
        }

        // Settings arrive as JSON text stored in a Text component on a spawned object, and every
        // later setup step reads from this parsed config.
        JObject config = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // The pop-up's retry button saves the current score and returns to the parameters scene,
        // the same exit Run takes after the last round.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { GestoreRiconosciLeFigureParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati); SceneManager.LoadScene("RiconosciLeFigureParametri"); });
        animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(delegate { AttivaSuggerimento(); });

        //Lettura valori in arrivo da Unity
        prompt = config["prompt"].ToString() == "1";
        quantita = int.Parse(config["quantità"].ToString());
        item = int.Parse(config["item"].ToString());
        classe = classi[int.Parse(config["classe"].ToString())];
        // Target figures arrive as one string separated by a comma and a space, such as "Cubo,
        // Cono"; only the first three get a label box.
        figureScelte = config["figure"].ToString().Split(", ").ToList();

        //Setup
        livelli[item].SetActive(true);

        Cassino1.text = figureScelte[0].ToUpper();
        if (figureScelte.Count > 1)
            Cassino2.text = figureScelte[1].ToUpper();
        if (figureScelte.Count > 2)
            Cassino3.text = figureScelte[2].ToUpper();

        // Distractors per round: 3, 4 or 7 for level 0, level 1 and any higher level.
        if (item == 0)
            Ndistrattori = 3;
        else if (item == 1)
            Ndistrattori = 4;
        else
            Ndistrattori = 7;

        // With one target the other two boxes are hidden and the first is centred at x = 0; with
        // two, the second box moves to where the third sat and the third is hidden.
        if (figureScelte.Count == 1)
        {
            Cassino2.transform.parent.parent.gameObject.SetActive(false);
            Cassino3.transform.parent.parent.gameObject.SetActive(false);
            Cassino1.transform.parent.parent.position = new Vector3(0, Cassino1.transform.position.y, Cassino1.transform.position.z);
        }
        else if (figureScelte.Count == 2)
        {
            Cassino2.transform.parent.parent.transform.position = Cassino3.transform.parent.parent.transform.position;
            Cassino3.transform.parent.parent.gameObject.SetActive(false);
        }

        // Distractors come from plane figures for class I, solid figures for class II and all
        // figures otherwise, always excluding the chosen targets, so a distractor never matches a
        // correct answer.
        if (classe == classi[0])
            possibiliDistrattori = figurePiane.Except(figureScelte).ToList();
        else if (classe == classi[1])
            possibiliDistrattori = figureSolide.Except(figureScelte).ToList();
        else
            possibiliDistrattori = figure.Except(figureScelte).ToList();

        StartCoroutine(Run());

    }

    IEnumerator Run()
    {
        if (quantita > 0)   // Regula il ciclo, parte dal primo ed esce quando finiscono i cicli
        {
            // verifica starts the reversed exit animations just before calling Run, so this wait
            // gives them 0.3 seconds to play before the figures are reset and replayed forward.
            yield return new WaitForSeconds(0.3f);

            //Tutto e' pronto, visualizza
            foreach (Transform f in livelli[item].transform)
            {
                f.GetComponent<SpriteRenderer>().color = Color.white;
            }

            eliminati = 0;

            // Immagini is the round's deck: Ndistrattori random distractors, where repeats are
            // allowed, plus (item + 1) * 6 targets cycled through figureScelte. For level 1 with
            // two targets that is 4 + 12 = 16 entries, six of each target.
            List<string> Immagini = new List<string>();

            for (int a = 0; a < Ndistrattori; a++)
            {
                Immagini.Add(possibiliDistrattori[Random.Range(0, possibiliDistrattori.Count)]);
            }

            for (int b = 0; b < (item + 1) * 6; b++)
            {
                Immagini.Add(figureScelte[b%figureScelte.Count]);
            }

            for (int b = 0; b < livelli[item].transform.childCount; b++)
            {
                //Avvia il movimento d'ingresso delle immagini
                livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].speed = 1;
                livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].time = 0;
                livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>().Play();

                livelli[item].transform.GetChild(b).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);

                livelli[item].transform.GetChild(b).gameObject.SetActive(true);

                // Each child draws one entry at random and that entry is removed, so the deck is
                // dealt without replacement; the level must have no more children than the deck
                // has entries.
                int random = Random.Range(0, Immagini.Count);
                // The sprite is matched by the lower-cased figure name.
                livelli[item].transform.GetChild(b).GetComponent<SpriteRenderer>().sprite = TutteLeFigure.FirstOrDefault(s => s.name == Immagini[random].ToLower());

                Immagini.RemoveAt(random);
            }

            // With prompt enabled, the hint button animates in at the start of every round.
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }

            quantita--;
        }
        else
        {
            // With no rounds left, after a one-second pause the score string, for example Esercizi
            // corretti: 3/5, is handed to the parameters scene.
            yield return new WaitForSeconds(1);
            GestoreRiconosciLeFigureParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati);
            SceneManager.LoadScene("RiconosciLeFigureParametri");
        }
    }

    /// <summary>
    /// Tints every figure of the active level with a colour chosen by its sprite name, so matching
    /// shapes share a colour. cono keeps plain white, and any name not listed gets the last colour.
    /// The hint animation is then played backwards from its end to hide the button.
    /// </summary>
    void AttivaSuggerimento()
    {
        for (int c = 0; c < livelli[item].transform.childCount; c++)
        {
            if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "cerchio")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(100, 100, 255, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "esagono")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 100, 100, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "pentagono")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(100, 255, 100, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "quadrato")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 150, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "rettangolo")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 200, 100, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "cilindro")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 220, 230, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "cono")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "cubo")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(180, 100, 180, 255);
            else if (livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().sprite.name == "piramide")
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(100, 255, 255, 255);
            else
                livelli[item].transform.GetChild(c).gameObject.GetComponent<SpriteRenderer>().color = new Color32(255, 215, 100, 255);
        }
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
    }

    /// <summary>
    /// Called with the outcome of one tap. A correct tap adds to eliminati, and the round is won
    /// only when that count reaches (item + 1) * 6, the number of targets Run dealt; on level 2
    /// that is 18. A single wrong tap ends the round at once as a failure. Either ending plays the
    /// entry animation in reverse and restarts Run, which deals the next round or ends the session
    /// when quantita is zero.
    /// </summary>
    public void verifica(bool esito)
    {
        if (esito)
        {
            eliminati++;
            if (eliminati == (item + 1) * 6)
            {
                corretti++;
                corretto.Play();
                for (int b = 0; b < livelli[item].transform.childCount; b++)
                {
                    //Avvia l'uscita delle immagini
                    livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].speed = -1;
                    // Setting speed to -1 and time to the clip length plays the entry animation
                    // backwards as the exit.
                    livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].time = livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].length;
                    livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>().Play();
                }
                StartCoroutine(Run());
            }
        }
        else
        {
            errati++;
            errato.Play();
            for (int b = 0; b < livelli[item].transform.childCount; b++)
            {
                //Avvia l'uscita delle immagini
                livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].speed = -1;
                livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].time = livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>()["Figura"].length;
                livelli[item].transform.GetChild(b).gameObject.GetComponent<Animation>().Play();
            }
            StartCoroutine(Run());
        }
    }
}
