/*
 * Runs a visual attention exercise: a toy is hidden among the children of the step that matches
 * the difficulty, and the player drags a Robot object onto a lid. Awake reads difficulty, prompt
 * and exercise count from a JSON text object, loads ten toy sprites and starts Run. Run shows a
 * new layout and starts the onset and reaction timers that Update advances. The Robot calls
 * LoadRun on a drop, which scores the answer, records the reaction time and starts Run again. When
 * no exercises remain, PostTE posts a summary and chains PostDE with the returned id to post one
 * record per exercise, with a retry popup when either request fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;

public class GestoreSnowman : MonoBehaviour
{
    //array toy
    List<Sprite> toys = new List<Sprite>();
    /// <summary>
    /// Pool of sprites not yet drawn in the current cycle; refilled from toys once it is empty.
    /// </summary>
    List<Sprite> toysCopia = new List<Sprite>();
    /// <summary>
    /// Kept equal to the size of toysCopia so the random index stays within the pool.
    /// </summary>
    int k = 10;
    List<int> listaTreazione = new List<int>();
    public List<int> listaOnset = new List<int>();
    
    /// <summary>
    /// One layout per difficulty level, indexed by difficolta; each child is a toy slot.
    /// </summary>
    public GameObject[] step;

    /// <summary>
    /// quantità counts the exercises still to be shown; corretti + errati is the index of the
    /// current exercise in the per-exercise arrays.
    /// </summary>
    int quantità, corretti, errati;

    /// <summary>
    /// Child index of the slot that holds the chosen toy in the current exercise.
    /// </summary>
    int posizioneCasuale;

    public Scurisci scurisci;
    public int difficolta;
    public GameObject maincamera;
    public GameObject coperchio;
    public GameObject gestore;

    public GameObject popUpRiprova;
    public GameObject caricamento;

    public float onset;
    float treazione;

    public bool onsetattivo;
    bool treazioneattivo;

    bool prompt;
    public Animation animazioneSuggerimento;

    /// <summary>
    /// One entry per exercise, sized to the requested count in Awake and sent in PostDE.
    /// </summary>
    bool[] suggerimentoUsatoBody;
    bool[] correttoUsatoBody;

    void Update()
    {
        // Both timers are started in Run; the onset timer is stopped by the first press in Robot,
        // and the reaction timer is stopped in LoadRun.
        if(onsetattivo == true)
        {
            onset += Time.deltaTime;
        }

        if(treazioneattivo == true)
        {
            treazione += Time.deltaTime;
        }
    }

    void Awake() {

        //Impostazioni fotocamera (rapporto 16:9)
        if (((float)Screen.width / (float)Screen.height) < 1.4f) {
            Camera.main.orthographicSize = 6;
        }

        //PARAMETRI JSON
        JObject parametriJson = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        
        // This button stores the summary and leaves the scene without sending anything; averages
        // use integer division, so onsets of 500 and 700 ms give 600ms.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate {
            GestoreFunzioneEsecutiva.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString() + "\nOnset medio: " + ((int)(listaOnset.Sum() / listaOnset.Count)).ToString() + "ms" + "\nTempo di reazione medio: " + ((int)(listaTreazione.Sum() / listaTreazione.Count)).ToString() + "ms";
            SceneManager.LoadScene("FunzioneEsecutiva");
        });
        difficolta = int.Parse(parametriJson["difficoltà"].ToString());
        prompt = parametriJson["prompt"].ToString() == "1";
        quantità = int.Parse(parametriJson["quantità"].ToString());


        //Carico i toys

        for(int i = 0; i < 10; i++) {
            // Loads the sprites Toys1 to Toys10; Toys0 is loaded separately in LoadRun as the
            // non-target sprite.
            toys.Add(Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/Attenzione/Snowman/Toys/Toys" + (i+1)));
        }

        for(int i = 0; i < toys.Count; i++) {
            toysCopia.Add(toys[i]);
        }

        // Sized to the number of exercises before quantità is decremented in Run.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];

        StartCoroutine(Run());
    }

    public void AttivaSuggerimento() {
        // Plays the hint animation backwards from its end to hide the hint.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();

        // Marks the current exercise as one where the hint was used.
        suggerimentoUsatoBody[corretti + errati] = true;

        List<int> positions = new List<int>();
        for(int i = 0; i < step[difficolta].transform.childCount; i++) {
            positions.Add(i);
        }

        // Hides half of the slots, rounded down, and never the one holding the toy; with 5 slots,
        // 2 random non-target slots become transparent and stop taking clicks.
        for(int i = 0; i < step[difficolta].transform.childCount/2; i++) {
            positions.Remove(posizioneCasuale);
            int positionDelete = positions[UnityEngine.Random.Range(0, positions.Count)];

            step[difficolta].transform.GetChild(positionDelete).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            step[difficolta].transform.GetChild(positionDelete).GetComponent<BoxCollider2D>().enabled = false;

            positions.Remove(positionDelete);
        }
    }

    /// <summary>
    /// Prepares a new exercise, or finishes the session when quantità has reached 0.
    /// </summary>
    IEnumerator Run()
    {
        //reimposto tutti i toys invisibili
        for(int i = 0; i < step[difficolta].transform.childCount; i++) {
            // Rewinds Apparizione to its start, playing forwards, for every slot.
            step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].speed = 1;
            step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].time = 0;
        }

        // Draws before the refill check; each of the ten toys is used once before the pool is
        // refilled and k is reset to 10.
        int indexToy = UnityEngine.Random.Range(0, k);

        if(toysCopia.Count == 0) {
            k = toys.Count;
            for(int i = 0; i < toys.Count; i++) {
                toysCopia.Add(toys[i]);
            }
        }

        Sprite toyscelto = toysCopia[indexToy];
        // Removing the drawn sprite and decrementing k keeps draws from repeating within a cycle.
        toysCopia.Remove(toysCopia[indexToy]);

        k--;

        //cambio il toy
        posizioneCasuale = UnityEngine.Random.Range(0, step[difficolta].transform.childCount);
        step[difficolta].transform.GetChild(posizioneCasuale).GetComponent<SpriteRenderer>().sprite = toyscelto;

        if(quantità > 0)
        {
            // One second passes between setting up the layout and showing it.
            yield return new WaitForSeconds(1);
            
            step[difficolta].SetActive(false);
            step[difficolta].SetActive(true);

            for(int i = 0; i < step[difficolta].transform.childCount; i++) {
                step[difficolta].transform.GetChild(i).GetComponent<Animation>().Play("Apparizione");
                //Riattiviamo collider della casella
                step[difficolta].transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
            }

            //quantità-
            quantità--;

            //tempo di reazione
            treazione = 0;
            treazioneattivo = true;

            //onset
            onset = 0;
            // Both timers restart from zero as the layout appears.
            onsetattivo = true;

            if(prompt == true)
            {
                //riavvolgo l'animazione per il prompt
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                // When prompts are allowed, the hint animation plays forwards from its start on
                // every exercise.
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
        }
        else
        {
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            // The child of scurisci is hidden, scurisci is activated and the summary is posted.
            StartCoroutine(PostTE());
        }
    }

    IEnumerator PostTE()
    {
        caricamento.SetActive(true);

        RestClient client = new RestClient("https://apps.service.example/ted/edu/snowman/esercizio");

        // Sends the session summary; every value is written as a JSON string, and prompt becomes
        // "True" or "False".
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        string body = 
            "{" + "\n" +
            "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\"," + "\n" +
            "    \"quantita\": \"" + (corretti + errati).ToString() + "\"," + "\n" +
            "    \"distrattori\": \"" + (step[difficolta].transform.childCount-1).ToString() + "\"," + "\n" +
            "    \"suggerimentiConcessi\": \"" + prompt.ToString() + "\"" + "\n" +
            "}";

        Debug.Log(body);

        request.AddParameter("application/json", body, ParameterType.RequestBody);

        RestResponse response = null;

        // The request runs on a worker task while the coroutine polls each frame until it
        // finishes, so the frame loop keeps running during the request.
        Task takentask = Task.Run(async () => response = await client.ExecuteAsync(request));

        yield return new WaitUntil(() => takentask.IsCompleted);

        Debug.Log(response.Content);

        if(response.IsSuccessful)
        {
            JObject jsonIdTE = JObject.Parse(response.Content);

            // The id of the created summary becomes part of the address that PostDE posts to.
            StartCoroutine(PostDE(jsonIdTE["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);

            // A fresh PostTE enumerator is handed to the popup, so the retry sends the request
            // again from the start.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }  
    }

    /// <summary>
    /// Wires the retry button to start the given coroutine and then shows the popup.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Clearing the old listeners keeps earlier failures from starting additional retries on
        // one click.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();

        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });

        yield return new WaitForSeconds(0.05f);

        popUpRiprova.SetActive(true);
    }
    
    /// <summary>
    /// Posts one record per completed exercise, under the id from PostTE.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);

        RestClient client = new RestClient("https://apps.service.example/ted/edu/snowman/dati/" + idTE + "/new");
        Debug.Log("https://apps.service.example/ted/edu/snowman/dati/" + idTE + "/new");

        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        string body = "  [\n";

        // Builds a JSON array by hand; a comma follows every object except the last, so two
        // exercises give "}," and then "}".
        for(int i = 0; i < corretti + errati; i++) {
            body += (
                "    {\n"                                                                                     +
                    "    \"numEsercizio\": \"" + (i+1).ToString()       + "\"," + "\n" +
                    "    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i].ToString()       + "\"," + "\n" +
                    "    \"corretto\": \"" + correttoUsatoBody[i].ToString()       + "\"," + "\n" +
                    "    \"onset\": \"" + listaOnset[i].ToString()       + "\"," + "\n" +
                    "    \"tr\": \"" + listaTreazione[i].ToString()       + "\"" + "\n" +
                "    }" + (i != corretti+errati-1 ? "," : "") + "\n"
            );
        }
        
        body += "  ]";
        
        Debug.Log(body);

        request.AddParameter("application/json", body, ParameterType.RequestBody);

        Task takentask = Task.Run(async () => response = await client.ExecuteAsync(request));

        yield return new WaitUntil(() => takentask.IsCompleted);

        Debug.Log(response.Content);

        if(response.IsSuccessful)
        {
            // Same summary as the popup button, stored only after the detail records are accepted.
            GestoreFunzioneEsecutiva.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString() + "\nOnset medio: " + ((int)(listaOnset.Sum() / listaOnset.Count)).ToString() + "ms" + "\nTempo di reazione medio: " + ((int)(listaTreazione.Sum() / listaTreazione.Count)).ToString() + "ms";
            SceneManager.LoadScene("FunzioneEsecutiva");
        }
        else
        {
            caricamento.SetActive(false);

            // A retry posts the same id again through a fresh PostDE.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    /// <summary>
    /// Started by name from Robot when the dragged object reaches the lid; oggetto is the dragged
    /// object.
    /// </summary>
    public IEnumerator LoadRun(GameObject oggetto)
    {
        if(prompt == true)
        {
            //mando fuori campo l'ombra
            if(animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                animazioneSuggerimento.Play();
            }
        }

        // The gestore field now holds the dragged object, and its Robot start position is read
        // from it further down.
        gestore = oggetto;

        //Vai in posizione
        while(Vector2.Distance(oggetto.transform.position, new Vector2(7.08f, -1.9f)) > 0.1f)
        {
            oggetto.transform.position = Vector2.MoveTowards(oggetto.transform.position, new Vector2(7.08f, -1.9f), Time.deltaTime * 5);
            yield return new WaitForSeconds(0.01f);
        }
        
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = 2;

        oggetto.GetComponent<Animation>().Play("AnimazioneConContenitore");

        yield return new WaitForSeconds(0.5f);

        oggetto.GetComponent<Animation>().Stop();

        //riappare ombre
        for(int i = 0; i < step[difficolta].transform.childCount; i++) {
            // Sets every slot's Apparizione to play backwards from its end, ready for the replay
            // below.
            step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].speed = -1;
            step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].time = step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].length;
        }

        //riappare toys non presi
        for(int i = 0; i < step[difficolta].transform.childCount; i++) {
            // Replays the animation only on slots that aren't the dragged object and weren't made
            // transparent by the hint.
            if(step[difficolta].transform.GetChild(i).name != oggetto.name && step[difficolta].transform.GetChild(i).GetComponent<SpriteRenderer>().color.a != 0)
            {
                step[difficolta].transform.GetChild(i).GetComponent<Animation>().Play("Apparizione");
            }
        }

        //Ferma tempo di reazione
        treazioneattivo = false;
        // Stores the reaction time in milliseconds; for example, 1.25 s becomes 1250.
        listaTreazione.Add((int)(treazione * 1000));

        // Any sprite name other than Toys0 counts as a correct answer.
        if(oggetto.GetComponent<SpriteRenderer>().sprite.name != "Toys0")
        {
            // Index corretti + errati is read before the increment, so it points at the current
            // exercise.
            correttoUsatoBody[corretti+errati] = true;

            corretti++;

            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            GetComponent<AudioSource>().Play();
        }
        else
        {
            //colpo SbagliatoRaccolto
            errati++;

            oggetto.GetComponent<Animation>().Play("AnimazioneErrore");

            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            GetComponent<AudioSource>().Play();

            yield return new WaitForSeconds(0.5f);

            oggetto.GetComponent<Animation>().Stop();

            //reimposta rotazione
            oggetto.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // Undoes the rotation and scale left by the error animation.
            oggetto.transform.localScale = new Vector2(0.8f, 0.8f);
        }

        //Spegni collider
        coperchio.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

        //Torna in posizione
        oggetto.transform.position = gestore.GetComponent<Robot>().posizioneiniziale;

        //Riptilino toy corretto
        step[difficolta].transform.GetChild(posizioneCasuale).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/Attenzione/Snowman/Toys/Toys0");

        yield return new WaitForSeconds(1f);

        //refresh
        StartCoroutine(Run());
    }
}
