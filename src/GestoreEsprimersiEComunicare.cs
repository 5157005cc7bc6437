using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GestoreEsprimersiEComunicare : MonoBehaviour
{
    private List<int> listaTreazione = new List<int>();
    private List<int> listaOnset = new List<int>();
    private List<int> arrayRange = new List<int>();
    //array di bottoni
    public GameObject[] bottoni;
    //lista di strighe dei possibili tipi di linea e di colore
    private string[,] tipoLinee = new string[,]
    {{"Linea Orizzontale","Linea Verticale"},
    {"Linea Curva","Linea Spezzata"},
    {"Linea Continua","Linea Interrotta"},
    {"Linea Chiusa","Linea Aperta"},
    {"Colore Primario","Colore Secondario"},};
    //cubi di risultato
    public GameObject[] quadratiVuoti;
    //elementi dell'interfaccia
    public GameObject[] etichettePrompt;
    public GameObject maincamera; public GameObject popUpRiprova;
    public GameObject caricamento; public Transform Catenaccio;
    public TextMeshPro display; public Scurisci scurisci;
    //quantità = numero esercizi, corretti ed errati sono i contatori per i risultati
    private int quantità, corretti, errati;
    //classe la classe scelta, categoria la categoria scelta
    private int classe, categoria;
    //due timer
    private float onset, treazione;
    //due bool circa l'attivazione del relativo timer
    private bool onsetattivo, treazioneattivo;
    //boool che indica se il suggerimento è attivo o meno
    private bool prompt;
    //animazione incaricata di "animare" i motivi del suggerimento
    public Animation animazioneSuggerimento;
    //listabool[n] == true se l'utente ha usato il suggerimento nei suoi n tentativi
    private bool[] suggerimentoUsatoBody;
    //lista speculare usatoBody[n] == true se l'utente ha risposto correttamente alla n richiesta
    private bool[] correttoUsatoBody;
    //al risveglio dell'applicazione prendo i dati dai parametri e lancio il metodo centrale 
    void Awake()
    {
        // Example: 1080x1920 gives 0.5625, under 1.4, so both camera sizes are reset for a narrow
        // or rotated screen.
        if (((Screen.width / Convert.ToDecimal(Screen.height))) < 1.4m)
            //QUESTO serve per resettare le dimensioni della camera se per sbaglio si attiva la rotazione dello schermo
            Camera.main.orthographicSize = 6;
        if (((Screen.width / Convert.ToDecimal(Screen.height))) < 1.4m)
            Camera.main.fieldOfView = 63;
        // This popup button ends the exercise and shows the results collected so far, without
        // sending them.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // The averages use integer division on milliseconds, so fractions are dropped; for
            // example 2500 / 2 gives 1250 and 2501 / 2 gives 1250.
            GestoreEsprimersiEComunicareParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) +
              "\nOnset medio: " + (listaOnset.Sum() / listaOnset.Count) + "ms" +
              "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms";
            SceneManager.LoadScene("EsprimersiEComunicareParametri");
        });
        // The parameters come as JSON text from a Text component on the object named
        // "JsonParametri(Clone)". The keys categoria, classe, prompt and quantità must all be
        // present.
        var jsonParametri = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        categoria = int.Parse(jsonParametri["categoria"].ToString());
        classe = int.Parse(jsonParametri["classe"].ToString());
        // Only the string "1" turns hints on; any other value leaves them off.
        prompt = jsonParametri["prompt"].ToString() == "1";
        quantità = int.Parse(jsonParametri["quantità"].ToString());
        // One slot per round, so both arrays have length quantità.
        suggerimentoUsatoBody = new bool[quantità]; correttoUsatoBody = new bool[quantità];
        StartCoroutine(Run());
    }
    //nascondo il pulsante del suggerimento, mostro le etichette e segno il suggerimento come usato
    public void AttivaSuggerimento()
    {
        // Starting from the end with speed -1 plays the appearance backwards, which hides the hint
        // button.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1; animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        for (int i = 0; i < 2; i++)
        {
            etichettePrompt[i].SetActive(false);
            etichettePrompt[i].GetComponent<Animation>()["AnimazionePrompt"].speed = 1;
            etichettePrompt[i].GetComponent<Animation>()["AnimazionePrompt"].time = 0;
            etichettePrompt[i].SetActive(true);
        }
        // corretti + errati is the index of the round in progress. It stays below quantità because
        // Run stops starting rounds once quantità reaches zero.
        suggerimentoUsatoBody[corretti + errati] = true;
    }


    IEnumerator Run()
    {
        if (quantità > 0)
        {
            yield return new WaitForSeconds(1f);
            //verifico in che categoria ci troviamo
            if (categoria == 0)
            {
                //se dobbiamo fare tutte le categorie verifichiamo la classe
                if (classe == 0)
                    //in caso di primaria aggiungiamo come quinta voce una delle prime quattro categorie scelta a caso
                    arrayRange = new List<int> { 0, 1, 2, 3, UnityEngine.Random.Range(0, 4) };
                //in caso di secondaria usiamo tutte e cinque le categorie, colori compresi
                else
                    arrayRange = new List<int> { 0, 1, 2, 3, 4 };
            }
            //altrimenti mettiamo il numero dell'unica categoria cinque volte dentro l'array così generiamo solo quella
            else
                arrayRange = new List<int> { categoria - 1, categoria - 1, categoria - 1, categoria - 1, categoria - 1 };
            //prendiamo l'indice tra quelli disponibili nell'array che contiene tutti gli indici di posizione disponibili
            int numeroRandom = arrayRange[UnityEngine.Random.Range(0, arrayRange.Count)];
            //numero random in cui scegliamo la prima frase o la seconda frase contenuta ne tipoLinee in riferimento alla posizione indexttenuta prima in modo da avere il selezionamento finale casuale
            display.text = tipoLinee[numeroRandom, UnityEngine.Random.Range(0, 2)];
            TextSpeech.TextToSpeech.Instance.StartSpeak(display.text);
            //decidiamo se mettere nel bottone 0 la prima o la seconda voce del tipo Linea ColorePrimario e viceversa a seconda di un numero randomico
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                //assegniamo al bottone 0 la prima voce del tipo Linea Colore Xx 
                bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 0]);
                //assegniamo al bottone 1 la seconda voce
                bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 1]);
            }
            //altrimenti scambiamo le due voci tra i bottoni
            else
            {
                //assegniamo al bottone 0 la seconda voce per casualità
                bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 1]);
                //assegniamo di conseguenza al bottone 1 la prima voce 
                bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 0]);
            }
            //solo nel caso di colori primari o secondari da fare responsività se il colore richiesto è primario lo coloriamo del giallo o del viola a seconda del vero colore primario e viceversa
            if (display.text == "Colore Primario" || display.text == "Colore Secondario")
                if (bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == "Colore Primario")
                {
                    bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 219, 162, 255);
                    bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(138, 43, 226, 255);
                }
                else
                {
                    bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(138, 43, 226, 255);
                    bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 219, 162, 255);
                }
            else
            {
                //diversamente mettiamo i due colori in blu
                bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(16, 16, 68, 255);
                bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(16, 16, 68, 255);
            }
            if (prompt)
            {
                // The label drops its prefix, for example "Linea Curva" becomes "Curva" and
                // "Colore Primario" becomes "Primario".
                etichettePrompt[0].transform.GetChild(0).GetComponent<TextMesh>().text = bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Replace("Linea ", "").Replace("Colore ", "");
                etichettePrompt[1].transform.GetChild(0).GetComponent<TextMesh>().text = bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Replace("Linea ", "").Replace("Colore ", "");
            }
            //tolgo l'esercizio appena fatto dalla lista delle cose eseguibili, io sono numerate e uso la posizione i dentro la lista di stringhe
            arrayRange.Remove(numeroRandom);
            //azzero il timepreso precedente fa sì che siano possibili più valori che solo quello del primo giro
            treazione = 0;
            onset = 0;
            //attivo i bottoni e faccio partire l'applicazione
            for (int i = 0; i < 2; i++)
            {
                // Deactivating and reactivating the object, with time 0 and speed 1, restarts the
                // entrance clip from the beginning.
                bottoni[i].SetActive(false);
                bottoni[i].GetComponent<Animation>()["ApparizioneButton"].speed = 1;
                bottoni[i].GetComponent<Animation>()["ApparizioneButton"].time = 0;
                bottoni[i].SetActive(true);
            }
            for (int i = 0; i < 5; i++)
            {
                quadratiVuoti[i].SetActive(false);
                quadratiVuoti[i].GetComponent<Animation>()["ApparizioneQuadrato"].speed = 1;
                quadratiVuoti[i].GetComponent<Animation>()["ApparizioneQuadrato"].time = 0;
                quadratiVuoti[i].SetActive(true);
            }
            //un'attesa per il caricamento poiché i bottoni devono apparire dall'alto al basso
            yield return new WaitForSeconds(bottoni[1].GetComponent<Animation>()["ApparizioneButton"].length);
            for (int i = 0; i < 2; i++)
            {
                bottoni[i].GetComponent<Animation>().Play("LoopButton");
                // Verifica turned the colliders off for the previous answer; the new item takes taps again.
                bottoni[i].GetComponent<BoxCollider2D>().enabled = true;
            }
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
            treazioneattivo = true; onsetattivo = true;
            //al termine dell'esercizio il numero di esercizi è sceso di 1
            quantità--;
        }
        else
        {
            yield return new WaitForSeconds(1f);
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            // The results text is stored in a static field before the scene changes, so it stays
            // available in the next scene.
            GestoreEsprimersiEComunicareParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) +
                "\nOnset medio: " + (listaOnset.Sum() / listaOnset.Count) + "ms" +
                "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms";
            SceneManager.LoadScene("EsprimersiEComunicareParametri");
        }
    }

    //metodo che fa la post del test di ingresso
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://service.example/ted/edu//esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        // The JSON is built by concatenation, with every value quoted as a string. The bool
        // becomes "True" or "False" as C# prints it.
        var body = @"{
    ""userId"": """ + GestoreInterfaccia.idStudenteSelezionato + @""",
    ""quantita"": """ + (corretti + errati) + @""",
    ""suggerimentiConcessi"": """ + prompt + @"""
}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse risposta = null;
        // The request runs on a worker task while the coroutine polls WaitUntil, so the main
        // thread is not blocked. risposta is read only after the task has completed.
        var task = Task.Run(async () =>
        {
            risposta = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => task.IsCompleted);
        Debug.Log(risposta.Content);
        if (risposta.IsSuccessful)
            StartCoroutine(PostDE(JObject.Parse(risposta.Content)["id"].ToString()));
        else
        {
            caricamento.SetActive(false);
            // A new PostTE enumerator is created for the retry, because an enumerator that has
            // already run cannot be restarted.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }

    }


    //apre il popup che permette di ripetere la chiamata fallita
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Old listeners are removed so one press starts only the latest retry and not earlier
        // failed calls as well.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        // The short delay shows the popup after the loading indicator has been hidden.
        yield return new WaitForSeconds(0.05f); popUpRiprova.SetActive(true);
    }

    //metodo che fa la chiamata di post del secondo tipo che inserisce tutti i dati dei singoli esercizi eseguiti dall'utente
    IEnumerator PostDE(string idTE)
    {

        caricamento.SetActive(true);
        var client = new RestClient("https://service.example/ted/edu//dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse risposta = null;
        var body = "  [\n";
        // One object per finished round. It reads listaOnset[i] and listaTreazione[i], so each
        // finished round must have added exactly one value to each list.
        for (int i = 0; i < corretti + errati; i++)
        {
            body += @"    {
    ""numEsercizio"": """ + (i + 1) + @""",
    ""suggerimentoUsato"": """ + suggerimentoUsatoBody[i] + @""",
    ""corretto"": """ + correttoUsatoBody[i] + @""",
    ""onset"": """ + listaOnset[i] + @""",
    ""tr"": """ + listaTreazione[i] + @"""
    }" + (i != corretti + errati - 1 ? "," : "") + @"
";
        }
        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        var task = Task.Run(async () =>
        {
            risposta = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => task.IsCompleted);
        Debug.Log(risposta.Content);
        if (risposta.IsSuccessful)
        {
            GestoreEsprimersiEComunicareParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) +
              "\nOnset medio: " + (listaOnset.Sum() / listaOnset.Count) + "ms" +
              "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms";
            SceneManager.LoadScene("EsprimersiEComunicareParametri");
        }
        else
        {
            caricamento.SetActive(false);
            // The retry reuses the same idTE, so the first post is not sent again.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }

    }
    //due timer si attivano se va a true una delle due bool relative e la variabile tempo viene incrementata di velocità canonica come il tempo scorso
    void Update()
    {
        if (onsetattivo)
            onset += Time.deltaTime;
        if (treazioneattivo)
            treazione += Time.deltaTime;

        //al click 
        if (Input.GetKeyDown(UnityEngine.KeyCode.Mouse0))
            //controlla che sia stato colpito uno dei background
            for (int i = 0; i < 2; i++)
            {
                if (bottoni[i].GetComponent<BoxCollider2D>().OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    // Onset is the time to the first touch of the round, so it is recorded once
                    // and later touches leave it unchanged. Example: onset 1.2345 s is stored as
                    // 1234 ms, with truncation, not rounding.
                    if (onsetattivo)
                    {
                        onsetattivo = false;
                        listaOnset.Add((int)(onset * 1000));
                    }
                    //se il colore premuto è quello corretto avvisto anche treazione per lo stop e salvo
                    if (bottoni[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == display.text)
                    {
                        // A correct pick stops the reaction timer only on the last item of the
                        // round (arrayRange empty). On earlier items it keeps running, so the
                        // recorded time covers the whole sequence of five.
                        if (arrayRange.Count == 0 && treazioneattivo)
                        {
                            treazioneattivo = false;
                            listaTreazione.Add((int)(treazione * 1000));
                        }
                    }
                    else if (treazioneattivo)
                    {
                        treazioneattivo = false;
                        listaTreazione.Add((int)(treazione * 1000));
                    }
                    //se il pulsante del suggerimento è ancora visibile lo nascondo
                    if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
                    {
                        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                        animazioneSuggerimento.Play();
                    }
                    //altrimenti nascondo le etichette del suggerimento usato
                    else if (prompt && suggerimentoUsatoBody[corretti + errati])
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            etichettePrompt[j].GetComponent<Animation>()["AnimazionePrompt"].speed = -1;
                            etichettePrompt[j].GetComponent<Animation>()["AnimazionePrompt"].time = etichettePrompt[j].GetComponent<Animation>()["AnimazionePrompt"].length;
                            etichettePrompt[j].GetComponent<Animation>().Play();
                        }
                    }
                    StartCoroutine(Verifica(i));
                }
            }
    }
    //mètodo di verifica del colore scelto nel caso di scelta corretta o scelta errata
    IEnumerator Verifica(int indiceBottoneScelto)
    {
        // arrayRange starts each round with five entries and loses one per item shown, so this
        // maps the item just answered to its result square: 4 entries left gives square 0, 0 left
        // gives square 4.
        int indiceAttuale = 4 - arrayRange.Count;
        bottoni[0].GetComponent<Animation>().Stop();
        bottoni[1].GetComponent<Animation>().Stop();
        // The colliders are turned off so that further clicks during the click and exit animations
        // do not start a second Verifica.
        bottoni[0].GetComponent<BoxCollider2D>().enabled = false;
        bottoni[1].GetComponent<BoxCollider2D>().enabled = false;
        //stoppo la loop animation per permettere di riprodurre l'animazione di click
        bottoni[indiceBottoneScelto].GetComponent<Animation>().Play("ClickButton");
        //copio il colore e lo sprite del bottone premuto sul quadrato
        quadratiVuoti[indiceAttuale].transform.GetChild(0).GetComponent<SpriteRenderer>().color = bottoni[indiceBottoneScelto].transform.GetChild(0).GetComponent<SpriteRenderer>().color;
        quadratiVuoti[indiceAttuale].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = bottoni[indiceBottoneScelto].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        //attivo l'animazione di click in uscita dal bottone alla griglia
        quadratiVuoti[indiceAttuale].GetComponent<Animation>().Play("ClickQuadrato");
        yield return new WaitForSeconds(bottoni[indiceBottoneScelto].GetComponent<Animation>()["ClickButton"].length);
        //faccio sparire i bottoni riproducendo all'indietro e al doppio della velocità la loro apparizione
        for (int i = 0; i < 2; i++)
        {
            // Playing from the end at speed -2 runs the entrance backwards at twice the speed.
            // That is why the wait below is half the clip length.
            bottoni[i].GetComponent<Animation>()["ApparizioneButton"].speed = -2;
            bottoni[i].GetComponent<Animation>()["ApparizioneButton"].time = bottoni[i].GetComponent<Animation>()["ApparizioneButton"].length;
            bottoni[i].GetComponent<Animation>().Play("ApparizioneButton");
        }
        //attendo la fine della loro scomparsa
        yield return new WaitForSeconds(bottoni[indiceBottoneScelto].GetComponent<Animation>()["ApparizioneButton"].length / 2);
        //guardo se siamo in caso corretto
        if (quadratiVuoti[indiceAttuale].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == display.text)
        {
            //se le categorie sono tutte terminate apri pop up di risultati
            if (arrayRange.Count == 0)
                StartCoroutine(LoadRun(true));
            //altirmenti cambiamo la categoria con un banner di fondo
            else
                StartCoroutine(ProssimaCategoria());
        }
        //diversamente apriamo la loadrun così da ricaricare il campo di gioco
        else
            StartCoroutine(LoadRun(false));
    }


    //se la categoria è terminata ma ne abbiamo una nuova va fatto lo stesso procedimento di preload
    IEnumerator ProssimaCategoria()
    {
        //togliamo l'etichetta di target così da poter scrivere roba random
        display.text = "";
        //aggiorniamo il catenaccio in base all'avanzamento delle categoria
        Catenaccio.GetChild(1).transform.localScale = new Vector2((arrayRange.Count / (float)10), 0.1f);
        //aspettiamo a ricaricare il tutto per dare tempo di attesa al centro
        yield return new WaitForSeconds(2f);
        //prendiamo l'indice tra quelli disponibili nell'array che contiene tutti gli opzioni disponibili
        int numeroRandom = arrayRange[UnityEngine.Random.Range(0, arrayRange.Count)];
        //numero random in cui scegliamo la prima frase o la seconda frase contenuta ne tipoLinee in riferimento alla posizione indexttenuta prima in modo da avere il selezionamento finale casuale
        display.text = tipoLinee[numeroRandom, UnityEngine.Random.Range(0, 2)];
        TextSpeech.TextToSpeech.Instance.StartSpeak(display.text);
        //decidiamo se mettere nel bottone 0 la prima o la seconda voce del tipo Linea ColorePrimario e viceversa a seconda di un numero randomico
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            //assegniamo al bottone 0 la prima voce del tipo Linea Colore Xx 
            bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 0]);
            //assegniamo al bottone 1 la seconda voce
            bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 1]);
        }
        //altrimenti scambiamo le due voci tra i bottoni
        else
        {
            //assegniamo al bottone 0 la seconda voce per casualità
            bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 1]);
            //assegniamo di conseguenza al bottone 1 la prima voce 
            bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Arte/EsprimersiEComunicare/Linea/" + tipoLinee[numeroRandom, 0]);
        }
        //solo nel caso di colori primari o secondari da fare responsività se il colore richiesto è primario lo coloriamo del giallo o del viola a seconda del vero colore primario e viceversa
        if (display.text == "Colore Primario" || display.text == "Colore Secondario")
            if (bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == "Colore Primario")
            {
                bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 219, 162, 255);
                bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(138, 43, 226, 255);
            }
            else
            {
                bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(138, 43, 226, 255);
                bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 219, 162, 255);
            }
        else
        {
            //diversamente mettiamo i due colori in blu
            bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(16, 16, 68, 255);
            bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(16, 16, 68, 255);
        }

        if (prompt)
        {
            etichettePrompt[0].transform.GetChild(0).GetComponent<TextMesh>().text = bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Replace("Linea ", "").Replace("Colore ", "");
            etichettePrompt[1].transform.GetChild(0).GetComponent<TextMesh>().text = bottoni[1].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Replace("Linea ", "").Replace("Colore ", "");
        }

        // The hint flag is per round, so once the labels were opened they are shown again on each
        // following item of the same round without another request.
        if (suggerimentoUsatoBody[corretti + errati])
            for (int i = 0; i < 2; i++)
            {
                etichettePrompt[i].SetActive(false);
                etichettePrompt[i].GetComponent<Animation>()["AnimazionePrompt"].speed = 1;
                etichettePrompt[i].GetComponent<Animation>()["AnimazionePrompt"].time = 0;
                etichettePrompt[i].SetActive(true);
            }
        //tolgo l'esercizio appena fatto dalla lista delle cose eseguibili, io sono numerate e uso la posizione i dentro la lista di stringhe
        arrayRange.Remove(numeroRandom);
        //attivo i bottoni e faccio partire l'applicazione
        for (int i = 0; i < 2; i++)
        {
            bottoni[i].SetActive(false);
            bottoni[i].GetComponent<Animation>()["ApparizioneButton"].speed = 1;
            bottoni[i].GetComponent<Animation>()["ApparizioneButton"].time = 0;
            bottoni[i].SetActive(true);
        }
        //un'attesa per il caricamento poiché i bottoni devono apparire dall'alto al basso
        yield return new WaitForSeconds(bottoni[1].GetComponent<Animation>()["ApparizioneButton"].length);
        for (int i = 0; i < 2; i++)
        {
            bottoni[i].GetComponent<Animation>().Play("LoopButton");
            bottoni[i].GetComponent<BoxCollider2D>().enabled = true;
        }
        // The hint button comes back only if the hint has not been used yet in this round.
        if (prompt && !suggerimentoUsatoBody[corretti + errati])
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
            animazioneSuggerimento.Play();
        }
    }

    //metodo di ricaricamento del banner nel caso della scelta corretta o incorretta nella categoria dove è avvenuta l'ultima interazione 
    IEnumerator LoadRun(bool Corretto)
    {
        display.text = "";
        //facciamo sparire i quadrati in modo che si modifichi senza problemi dietro la scenografia
        for (int i = 0; i < 5; i++)
        {
            quadratiVuoti[i].GetComponent<Animation>()["ApparizioneQuadrato"].speed = -2;
            quadratiVuoti[i].GetComponent<Animation>()["ApparizioneQuadrato"].time = quadratiVuoti[i].GetComponent<Animation>()["ApparizioneQuadrato"].length;
            quadratiVuoti[i].GetComponent<Animation>().Play("ApparizioneQuadrato");
        }
        // The squares leave at double speed, so half the clip length is the time they take to
        // disappear.
        yield return new WaitForSeconds(quadratiVuoti[0].GetComponent<Animation>()["ApparizioneQuadrato"].length / 2);
        if (Corretto)
        {
            correttoUsatoBody[corretti + errati] = true;
            corretti++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            Catenaccio.GetComponent<Animation>().Play("AnimazioneCorrettaCatenaccio");
        }
        else
        {
            errati++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            Catenaccio.GetComponent<Animation>().Play("AnimazioneErrataCatenaccio");
        }
            // The outcome clip is set just above, so the matching sound plays here.
            GetComponent<AudioSource>().Play();
            // Both outcomes restart Run, which rebuilds arrayRange with all five entries. After a
            // wrong pick the next round therefore starts again from the first square.
            StartCoroutine(Run());
    }
}
