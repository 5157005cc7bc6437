/*
 * Runs a backward-recall memory exercise: a ninja jumps across a shuffled subset of ten rocks, and
 * the player must then tap the same rocks in reverse order. Awake reads the parameters and starts
 * Run. Each round goes Run → Simulazione → player taps handled in Update → Ninja calls back into
 * Verifica on landing → LoadRun → Run, until quantità reaches zero. The per-round lists and arrays
 * are then posted by PostTE and PostDE, and the scene changes. The round state lives in shared
 * fields (sequenza, verifica, the timers), so these coroutines depend on running in this order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using RestSharp;

public class GestoreNinja : MonoBehaviour
{
    //Array di oggetti
    public GameObject[] rocce;
    /// <summary>
    /// rocce needs at least twelve entries. Indices 0–9 are the selectable rocks, rocce[10] is the
    /// starting rock with the AnimazioneRocciaPartenza clip, and rocce[11] is where the ninja waits
    /// after the demonstration.
    /// </summary>
    public GameObject maincamera, ninja, ramen, rocciaSupporto, animazioneRocce, scenaGioco;

    //Popup
    public GameObject popUpRiprova;

    //Etichette testuali
    public GameObject caricamento;

    //Componenti
    public Scurisci scurisci;
    
    //Variabili parametri json
    private int quantità, difficolta;
    
    //Liste parametri di analisi
    private List<int> listaTreazione = new List<int>();
    private List<int> listaOnset = new List<int>();

    //Liste caselle numeriche
    private int[] step = {2, 3, 4, 6};
    /// <summary>
    /// Shuffled each round. Its first step[difficolta] entries are the rock indices the ninja
    /// visits, in order. For example, difficolta 2 uses step 4, so ordine[0..3].
    /// </summary>
    private int[] ordine = {0, 1, 2, 3, 4, 5, 6, 7, 8, 9};
    /// <summary>
    /// Five 2s and five 1s, shuffled, so each round shows a random mix of "Risorsa 1" and "Risorsa
    /// 2" sprites.
    /// </summary>
    private int[] dimensione = {2, 2, 2, 2, 2, 1, 1, 1, 1, 1};

    //Stile di gioco
    private int corretti, errati, sequenza;
    /// <summary>
    /// Seconds accumulated in Update while the matching flag is on. They are stored as whole
    /// milliseconds, so 1.2345 s becomes 1234.
    /// </summary>
    private float onset, treazione;
    private bool onsetattivo, treazioneattivo, prompt;
    /// <summary>
    /// verifica holds whether the last tap matched. While simulazioneAttiva is true, Ninja landings
    /// do not trigger Verifica.
    /// </summary>
    public bool verifica, simulazioneAttiva;

    //Suggerimento
    public Animation animazioneSuggerimento;

    //Esito esercizio
    private bool[] suggerimentoUsatoBody = new bool[0];
    /// <summary>
    /// One slot per exercise, indexed by corretti + errati, which equals the current exercise
    /// number before it is counted.
    /// </summary>
    private bool[] correttoUsatoBody = new bool[0];

    /// <summary>
    /// Screens narrower than 1.4:1 get orthographic size 6. For example, 4:3 gives 1.333. The
    /// early-exit button on the retry popup stores averages computed with integer division, e.g.
    /// onsets 500, 700 and 800 give 2000/3 = 666 ms.
    /// </summary>
    void Awake()
    {
        //Zoom camera in base al formato dello schermo
        if(((float)Screen.width/(float)Screen.height) < 1.4f)
            Camera.main.orthographicSize = 6;

        //Inizializzazione valori
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
        {
            //Salva risultato esercizio
            GestoreFunzioneEsecutiva.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\nOnset medio: " + (listaOnset.Sum()/listaOnset.Count) + "ms" + "\nTempo di reazione medio: " + (listaTreazione.Sum()/listaTreazione.Count) + "ms";

            //Apri scena finale
            SceneManager.LoadScene("FunzioneEsecutiva");
        });

        // Parameters come as JSON text in a Text component on an object named
        // "JsonParametri(Clone)". All three values must parse as integers, and prompt is on only
        // when it equals "1".
        JObject parametri = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        difficolta =  int.Parse(((parametri["difficoltà"]).ToString()));
        prompt = ((parametri["prompt"]).ToString()) == "1";
        quantità =  int.Parse(((parametri["quantità"]).ToString()));
        // Both result arrays are sized to the total exercise count before quantità starts being
        // decremented in Simulazione.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];

        StartCoroutine(Run());
    }
    /// <summary>
    /// Prepares one round while exercises remain; otherwise it starts the upload chain.
    /// </summary>
    IEnumerator Run()
    {
        if(quantità > 0)
        {
            yield return new WaitForSeconds(1);
            
            for(int i = 0; i < 10; i++)
                rocce[i].SetActive(true);
            // Set so the ninja's move to rocce[10] below does not start Verifica on landing.
            simulazioneAttiva = true;

            ninja.GetComponent<Ninja>().SetDestination(rocce[10]);
            ramen.SetActive(true);

            
            int n = dimensione.Length;
            System.Random random = new System.Random();
            // Fisher–Yates shuffle. random.Next(0, n) already lies in [0, n), so the % n changes
            // nothing. With n = 10, index 9 swaps with a random k in 0..9, then n = 9, and so on.
            while (n > 1) {
                int k = (random.Next(0, n) % n);
                n--;
                int value = dimensione[k];
                dimensione[k] = dimensione[n];
                dimensione[n] = value;
            }
            for(int i = 0; i < 10; i++)
                rocce[i].GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/MemoriaDiLavoro/Ninja/Risorsa " + dimensione[i]));

            n = ordine.Length;
            random = new System.Random();
            while (n > 1) {
                int k = (random.Next(0, n) % n);
                n--;
                int value = ordine[k];
                ordine[k] = ordine[n];
                ordine[n] = value;
            }

            // Each rock independently has a 50% chance of being mirrored around Y.
            for(int i = 0; i < 10; i++)
                if(UnityEngine.Random.Range(0, 2) == 0)
                    rocce[i].transform.rotation = Quaternion.Euler(0, 0, 0);
                else
                    rocce[i].transform.rotation = Quaternion.Euler(0, 180, 0);

            animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].speed = 0.8f;
            animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].time = 0;
            animazioneRocce.GetComponent<Animation>().Play("ComparsaRocce");

            // Waits for the appearance animation before the demonstration starts. Simulazione is
            // started by name, the same way LoadRun is.
            yield return new WaitForSeconds(2);
            StartCoroutine("Simulazione");
        }
        else
        {
            // No exercises remain: hides the first child of scurisci, calls Attiva(true), and
            // uploads the session.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            StartCoroutine(PostTE());
        }
    }

    /// <summary>
    /// Posts the session summary. On success, the "id" field of the JSON response is passed to
    /// PostDE. On failure, the retry popup is given a fresh PostTE enumerator.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        RestClient client = new RestClient("https://apps.telridor.example/ted/edu/ninja/esercizio");
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", Application.systemLanguage.ToString());
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        // The JSON is built by hand, and every value is sent as a string. The quantity is corretti
        // + errati, the sequence length is step[difficolta], and prompt.ToString() yields "True"
        // or "False".
        string body = "{\n    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n    \"quantita\": \"" + (corretti + errati).ToString() + "\",\n    \"lunghezzaSequenza\": \"" + step[difficolta].ToString() + "\",\n    \"suggerimentiConcessi\": \"" + prompt.ToString() + "\"\n}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse? response = null;
        // ExecuteAsync runs on a worker task, while the coroutine polls task.IsCompleted each
        // frame so Unity's main thread keeps rendering.
        var task = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => task.IsCompleted);
        Debug.Log(response.Content);
        if(response.IsSuccessful)
        {
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    /// <summary>
    /// Wires the popup's retry button to restart the given coroutine, then shows the popup after
    /// 0.05 s.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Clears earlier listeners so a retry resumes only the latest failed request.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate 
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }

    /// <summary>
    /// Posts one record per exercise under the id from PostTE. On success it stores the summary
    /// text and loads the final scene.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        RestClient client = new RestClient("https://apps.telridor.example/ted/edu/ninja/dati/" + idTE + "/new");
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", Application.systemLanguage.ToString());
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        
        RestResponse? response = null;
        string body = "  [\n";
        // Expects listaOnset and listaTreazione to hold one entry per exercise, in exercise order.
        // A comma separates every object except the last.
        for(int i = 0; i < corretti + errati; i++)
        {
            body += "    {\n    \"numEsercizio\": \"" + (i + 1).ToString() + "\",\n    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i].ToString() + "\",\n    \"corretto\": \"" + correttoUsatoBody[i].ToString() + "\",\n    \"onset\": \"" + listaOnset[i].ToString() + "\",\n    \"tr\": \"" + listaTreazione[i].ToString() + "\"\n    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        }
        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        var task = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => task.IsCompleted);
        Debug.Log(response.Content);
        if(response.IsSuccessful)
        {
            GestoreFunzioneEsecutiva.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\nOnset medio: " + (listaOnset.Sum()/listaOnset.Count) + "ms" + "\nTempo di reazione medio: " + (listaTreazione.Sum()/listaTreazione.Count) + "ms";
            SceneManager.LoadScene("FunzioneEsecutiva");
        }
        else
        {
            caricamento.SetActive(false);
            // A retry repeats PostDE with the same id and does not repeat PostTE.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }
    /// <summary>
    /// Demonstrates the sequence, then hands control to the player.
    /// </summary>
    IEnumerator Simulazione()
    {
        yield return new WaitForSeconds(1);
        simulazioneAttiva = true;
        // The ninja faces the next rock by comparing x positions and gets 2 s per jump.
        for(int i = 0; i < step[difficolta]; i++)
        {
            if(rocce[ordine[i]].transform.position.x < ninja.transform.position.x)
                ninja.transform.rotation = Quaternion.Euler(0, 180, 0);
            else
                ninja.transform.rotation = Quaternion.Euler(0, 0, 0);
            ninja.GetComponent<Ninja>().SetDestination(rocce[ordine[i]]);
            yield return new WaitForSeconds(2);
        }

        // Plays the starting rock's animation forward, moves the ninja to rocce[11], then hides
        // rocce[10].
        rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].speed = 1;
        rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].time = 0;
        rocce[10].GetComponent<Animation>().Play("AnimazioneRocciaPartenza");

        ninja.transform.rotation = Quaternion.Euler(0, 0, 0);
        ninja.GetComponent<Ninja>().SetDestination(rocce[11]);
        yield return new WaitForSeconds(2);


        rocce[10].SetActive(false);
        ninja.transform.rotation = Quaternion.Euler(0, 180, 0);
        ninja.GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/MemoriaDiLavoro/Ninja/3"));
        // sequenza points to the last rock shown, because Update expects taps in reverse:
        // ordine[step-1] first, down to ordine[0].
        sequenza = step[difficolta] - 1;
        verifica = true;
        simulazioneAttiva = false;
        for(int i = 0; i < 10; i++)
            rocce[i].GetComponent<CircleCollider2D>().enabled = true;
        
        // Both timers restart together. onset stops at the first tap, and treazione pauses during
        // each jump.
        treazione = 0;
        treazioneattivo = true;
        onset = 0;
        onsetattivo = true;

        // This round is counted here, so Run exits to the upload once the last demonstration has
        // run.
        quantità--;
        
        // Shows the hint animation only when prompt is enabled.
        if(prompt)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
            animazioneSuggerimento.Play();
        }
    }
    /// <summary>
    /// Started by Ninja when it lands after a player tap. It uses verifica as set by the latest tap
    /// in Update.
    /// </summary>
    IEnumerator Verifica(GameObject target)
    {
        if(verifica)
        {
            // Re-enables every rock except the one landed on, allowing the next tap.
            for(int i = 0; i < 10; i++)
                if(rocce[i].gameObject.name != target.gameObject.name)
                    rocce[i].GetComponent<CircleCollider2D>().enabled = true;

            // All rocks were matched, so the round counts as correct and only the reaction time is
            // kept, since Update already recorded onset.
            if(sequenza == -1)
            {
                treazioneattivo = false;
                listaTreazione.Add((int)(treazione*1000));
                // Runs before corretti++, so the index is this exercise's slot.
                correttoUsatoBody[corretti + errati] = true;
                corretti++;
                
                for(int i = 0; i < 10; i++)
                    rocce[i].GetComponent<CircleCollider2D>().enabled = false;

                rocce[10].SetActive(true);
                rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].speed = -1;
                rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].time = rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].length;
                rocce[10].GetComponent<Animation>().Play("AnimazioneRocciaPartenza");

                yield return new WaitForSeconds(1);
                
                // Takes sequenza to -2, which keeps Update from checking taps until Simulazione
                // resets it.
                sequenza --;
                simulazioneAttiva = true;
                
                ninja.transform.rotation = Quaternion.Euler(0, 180, 0);
                ninja.GetComponent<Ninja>().SetDestination(rocce[10]);

                yield return new WaitForSeconds(1);

                ninja.GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/MemoriaDiLavoro/Ninja/w"));
                GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
                GetComponent<AudioSource>().Play();

                yield return new WaitForSeconds(0.5f);
                ninja.GetComponent<Ninja>().SetDestination(rocciaSupporto);

                yield return new WaitForSeconds(1);

                animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].speed = -1f;
                animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].time = animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].length;
                animazioneRocce.GetComponent<Animation>().Play("ComparsaRocce");
                
                // After the rocks disappear, LoadRun restores the starting rock and begins the
                // next round.
                StartCoroutine("LoadRun");
            }
            else
                treazioneattivo = true;
        }
        else
        {
            // A wrong tap ends the round immediately. treazione includes only the waiting time
            // before each tap.
            treazioneattivo = false;
            listaTreazione.Add((int)(treazione*1000));
            
            errati++;
            // Parenting the ninja to the wrong rock makes it follow that rock's transform while
            // the rock animation plays backward at half speed.
            ninja.gameObject.transform.SetParent(target.transform);

            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            GetComponent<AudioSource>().Play();

            ninja.GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/MemoriaDiLavoro/Ninja/2"));
            
            animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].speed = -0.5f;
            animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].time = animazioneRocce.GetComponent<Animation>()["ComparsaRocce"].length;
            animazioneRocce.GetComponent<Animation>().Play("ComparsaRocce");

            // The trail is off during the 4 s wait and the jump back to rocciaSupporto, so the
            // teleport leaves no streak.
            ninja.transform.GetChild(0).GetComponent<TrailRenderer>().enabled = false;

            yield return new WaitForSeconds(4);

            ninja.transform.position = rocciaSupporto.transform.position;
            ninja.transform.GetChild(0).GetComponent<TrailRenderer>().enabled = true;

            ninja.gameObject.transform.SetParent(scenaGioco.transform);

            StartCoroutine("LoadRun");
        }
    }
    /// <summary>
    /// Brings back rocce[10] if a correct round has not already restored it, waits 1 s, faces the
    /// ninja right and calls Run again.
    /// </summary>
    IEnumerator LoadRun()
    {
        if(!rocce[10].activeSelf)
        {
            rocce[10].SetActive(true);
            rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].speed = -1;
            rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].time = rocce[10].GetComponent<Animation>()["AnimazioneRocciaPartenza"].length;
            rocce[10].GetComponent<Animation>().Play("AnimazioneRocciaPartenza");
        }
        yield return new WaitForSeconds(1);
        ninja.transform.rotation = Quaternion.Euler(0, 0, 0);
        StartCoroutine(Run());
    }
    /// <summary>
    /// Advances the active timers and handles taps. A hit disables all colliders until Verifica
    /// re-enables them, so each jump gets a single tap.
    /// </summary>
    void Update()
    {
        if(onsetattivo)
            onset += Time.deltaTime;
        if(treazioneattivo)
            treazione += Time.deltaTime;

        if(Input.GetKeyDown(KeyCode.Mouse0))
        {
            for(int i = 0; i < 10; i++)
            {
                // Converts the mouse position to world space through maincamera and tests each
                // selectable rock's collider.
                if(rocce[i].GetComponent<CircleCollider2D>().OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    // Only the first tap of a round records onset.
                    if(onsetattivo)
                    {
                        onsetattivo = false;
                        listaOnset.Add((int)(onset*1000));
                    }    
                    treazioneattivo = false;
                    for(int j = 0; j < 10; j++)
                        rocce[j].GetComponent<CircleCollider2D>().enabled = false;

                    //Orientamento ninja
                    if(rocce[i].transform.position.x <= ninja.transform.position.x)
                        ninja.transform.rotation = Quaternion.Euler(0, 180, 0);
                    else
                        ninja.transform.rotation = Quaternion.Euler(0, 0, 0);
                        
                    //Verifica se è stata selezionata la roccia corretta
                    if(sequenza >= 0)
                    {
                        // Checks taps from the end of the shown sequence. For example, with ordine
                        // starting 7, 2, 5 and step 3, the correct taps are rock 5, then 2, then
                        // 7.
                        if(ordine[sequenza] == i)
                        {
                            verifica = true;
                            
                            // The hint is hidden at the final correct tap or at any wrong tap. A
                            // speed of -1 marks it as already reversing, so it is not replayed.
                            if(sequenza == 0 )
                                if(prompt)
                                    if(animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
                                    {
                                        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                                        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                                        animazioneSuggerimento.Play(); 
                                    }
                        }
                        else
                        {
                            verifica = false;
                            if(prompt)
                                if(animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
                                {
                                    animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                                    animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                                    animazioneSuggerimento.Play(); 
                                }
                        }
                        // Decremented on both right and wrong taps. Verifica reads sequenza == -1
                        // only after a correct final tap.
                        sequenza--;
                    }
                    
                    ninja.GetComponent<Ninja>().SetDestination(rocce[i]);
                }
            }
        }
    }
    /// <summary>
    /// Hides the hint, marks the current exercise as hinted, and deactivates the rocks not in this
    /// round's sequence.
    /// </summary>
    public void AttivaSuggerimento()
    {
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        suggerimentoUsatoBody[corretti + errati] = true;
        // ordine entries from step[difficolta] to 9 are exactly the rocks the ninja did not visit.
        for(int i = step[difficolta]; i < 10; i++)
        {
            rocce[ordine[i]].SetActive(false);
        }
    }
}
