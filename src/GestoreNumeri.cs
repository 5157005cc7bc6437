/*
 * Runs a balance-scale number comparison exercise. Each round, Run draws two numbers onto the
 * scale's weights, shows the three symbols and restarts the timers that Update advances. LoadRun
 * takes the chosen symbol, scores it against the two numbers, plays feedback, resets the scene and
 * calls Run again, so rounds chain until the count read in Awake runs out. AttivaSuggerimento is a
 * hint that tilts the scale toward the larger number. Per-round flags indexed by corretti +
 * errati, plus the timing lists, feed the summary text, and they also feed the JSON that PostTE
 * and then PostDE send, with a retry popup on failure.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreNumeri : MonoBehaviour
{
    /// <summary>
    /// quantità is the number of rounds still to play and Run counts it down. corretti + errati is
    /// the number of rounds answered, and it doubles as the current round's index in the per-round
    /// arrays.
    /// </summary>
    int quantità, corretti, errati;

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so minimoRange 1 and massimoRange 10
    /// give numbers 1 to 9.
    /// </summary>
    int minimoRange, massimoRange;

    public Scurisci scurisci;
    public Transform simboliMatematici;

    public TextMesh[] numeroPesetti;
    public GameObject maincamera, gestore, popUpRiprova, caricamento, astaBilancia;

    /// <summary>
    /// This class resets and starts this timer each round but never stops it or adds to listaOnset.
    /// </summary>
    public float onset;
    /// <summary>
    /// Seconds from the start of the round until the chosen symbol settles in LoadRun.
    /// </summary>
    float treazione;
    public bool onsetattivo;
    bool treazioneattivo;

    bool prompt;
    public Animation animazioneSuggerimento;

    /// <summary>
    /// Each timer grows only while its flag is set, so it holds the time since Run zeroed it.
    /// </summary>
    private void Update()
    {
        if (onsetattivo) onset += Time.deltaTime;
        if (treazioneattivo) treazione += Time.deltaTime;
    }

    void Awake()
    {
        // A width-to-height ratio below 1.4, such as 4:3 at 1.33, gets orthographic size 6 and
        // field of view 63.
        if ((float)Screen.width / (float)Screen.height < 1.4f) Camera.main.orthographicSize = 6;
        if ((float)Screen.width / (float)Screen.height < 1.4f) Camera.main.fieldOfView = 63;

        // Settings come as JSON text on another scene object; a missing key or a non-numeric value
        // throws in the parsing below.
        var impostazioni = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

        // This popup button ends the session without sending anything: it writes the same summary
        // as the end of Run.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
            GestoreNumeriParametri.risultati="Esercizi corretti: "+corretti.ToString()+"/"+(corretti+errati).ToString()+"\nOnset medio: "+(listaOnset.Sum()/listaOnset.Count).ToString()+"ms\nTempo di reazione medio: "+(listaTreazione.Sum()/listaTreazione.Count).ToString()+"ms";
            SceneManager.LoadScene("NumeriParametri");
        });

        animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(AttivaSuggerimento()));

        prompt = impostazioni["prompt"].ToString() == "1";
        quantità = int.Parse(impostazioni["quantità"].ToString());
        minimoRange = int.Parse(impostazioni["minimoRange"].ToString());
        massimoRange = int.Parse(impostazioni["massimoRange"].ToString());
        // Sized from the starting quantità before Run counts it down, giving one slot per round.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];
        StartCoroutine(Run());
    }

    /// <summary>
    /// Hides the hint button by playing its clip backwards from the end, and flags the current
    /// round as hinted. It tilts the scale while the symbol colliders are off, and turns them back
    /// on at the end.
    /// </summary>
    IEnumerator AttivaSuggerimento()
    {
        for (int i = 0; i < 3; i++) simboliMatematici.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        // With 2 rounds already answered this marks slot 2; LoadRun marks correctness in the same
        // slot.
        suggerimentoUsatoBody[corretti + errati] = true;
        
        int numeroSx = int.Parse(numeroPesetti[0].text), numeroDx = int.Parse(numeroPesetti[1].text);
        yield return new WaitForSeconds(0.5f);

        Animation animazioneBilanciere = astaBilancia.transform.parent.GetComponent<Animation>();

        // The scale tips toward the larger weight: PromptDx when the right number is bigger,
        // PromptSx when the left one is.
        if (numeroSx < numeroDx) 
        {
            animazioneBilanciere["AnimazioneBilanciaPromptDx"].time = 0;
            animazioneBilanciere["AnimazioneBilanciaPromptDx"].speed = 1;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptDx");
            yield return new WaitForSeconds(1);
        }
        else if (numeroSx > numeroDx)
        {
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].time = 0;
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].speed = 1;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptSx");
            yield return new WaitForSeconds(1);
        }
        else if (numeroSx == numeroDx)
        {
            // Equal numbers sway the arm left, back, right and back at double speed. At speed ±2 a
            // clip plays in half its length, hence the length / 2 wait.
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].time = 0;
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].speed = 2;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptSx");
            yield return new WaitForSeconds(0.5f);

            animazioneBilanciere["AnimazioneBilanciaPromptSx"].time = animazioneBilanciere["AnimazioneBilanciaPromptSx"].length;
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].speed = -2;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptSx");
            yield return new WaitForSeconds(animazioneBilanciere["AnimazioneBilanciaPromptSx"].length / 2f);

            animazioneBilanciere["AnimazioneBilanciaPromptDx"].time = 0;
            animazioneBilanciere["AnimazioneBilanciaPromptDx"].speed = 2;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptDx");
            yield return new WaitForSeconds(0.5f);

            animazioneBilanciere["AnimazioneBilanciaPromptDx"].time = animazioneBilanciere["AnimazioneBilanciaPromptDx"].length;
            animazioneBilanciere["AnimazioneBilanciaPromptDx"].speed = -2;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptDx");
            yield return new WaitForSeconds(0.5f);
        }

        for (int i = 0; i < 3; i++) simboliMatematici.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
    }

    IEnumerator Run()
    {
        if (quantità > 0)
        {
            // Both numbers lie in minimoRange to massimoRange - 1 and may be equal, which makes =
            // the right answer.
            int numeroSx = Random.Range(minimoRange, massimoRange), numeroDx = Random.Range(minimoRange, massimoRange);
            numeroPesetti[0].text = numeroSx.ToString();
            numeroPesetti[1].text = numeroDx.ToString();
            yield return new WaitForSeconds(1);

            for (int i = 0; i < 3; i++) simboliMatematici.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
            simboliMatematici.gameObject.SetActive(true);

            astaBilancia.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            astaBilancia.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            quantità--;
            //onset
            treazione = 0;
            // Both timers restart at the same moment, once the symbols become selectable.
            treazioneattivo = true;
            onset = 0;
            onsetattivo = true;

            // Plays the hint button's appearance forward; LoadRun and AttivaSuggerimento hide it
            // by playing the clip in reverse.
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }

        }
        else
        {
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            // Averages use integer division, so onsets totalling 2500 ms over 3 rounds report
            // 833ms.
            GestoreNumeriParametri.risultati = "Esercizi corretti: "+corretti.ToString()+"/"+(corretti+errati).ToString()+"\nOnset medio: "+(listaOnset.Sum()/listaOnset.Count).ToString()+"ms\nTempo di reazione medio: "+(listaTreazione.Sum()/listaTreazione.Count).ToString()+"ms";
            SceneManager.LoadScene("NumeriParametri");
        }
    }

    /// <summary>
    /// Reaction times in whole milliseconds, one per answered round in round order, as PostDE
    /// indexes them.
    /// </summary>
    List<int> listaTreazione = new List<int>();
    public List<int> listaOnset = new List<int>();

    /// <summary>
    /// Creates the exercise record. The body holds the student id, the number of rounds answered, a
    /// fixed distrattori of 2 and the hint setting, which C# writes as True or False.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.exercise-server.example/ted/edu/snowman/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        var bodycrea = "{\n    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato+"\",\n    \"quantita\": \""+(corretti+errati)+"\",\n    \"distrattori\": \""+2+"\",\n    \"suggerimentiConcessi\": \""+prompt+"\"\n}";
        Debug.Log(bodycrea);
        request.AddParameter("application/json", bodycrea, ParameterType.RequestBody);
        RestResponse response=null;
        // The request runs on a thread-pool task while WaitUntil polls IsCompleted each frame, so
        // the main thread is not blocked; response is read only after the task finishes.
        var t=Task.Run (async delegate
            {
                response = await client.ExecuteAsync(request);
            });


        yield return new WaitUntil(() => t.IsCompleted);
        
        Debug.Log(response.Content);
        // On success the returned id goes into the PostDE URL. On failure a fresh PostTE
        // enumerator goes to the retry popup, so the request restarts from scratch.
        if (response.IsSuccessful) StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        else {caricamento.SetActive(false);StartCoroutine(ApriPopupRiprova(PostTE()));}
    }

    /// <summary>
    /// Removing old listeners first means one retry click starts only the latest request, not one
    /// for every earlier failure.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }
    /// <summary>
    /// One flag per round, indexed from zero; slots of rounds that used no hint or were answered
    /// wrongly stay false.
    /// </summary>
    bool[] suggerimentoUsatoBody, correttoUsatoBody;
    /// <summary>
    /// Sends one JSON object per answered round under the id from PostTE. listaOnset and
    /// listaTreazione must each hold at least corretti + errati entries, or the indexing throws.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.exercise-server.example/ted/edu/snowman/dati/"+idTE+"/new");
        Debug.Log("https://apps.exercise-server.example/ted/edu/snowman/dati/"+idTE+"/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse response=null;
        string body="  [\n";
        for (int i = 0; i < corretti+errati; i++)
        {
            // Every value is quoted as a string, and a comma follows every object except the last.
            // With two rounds, numEsercizio 1 and 2 are separated by one comma.
            body+="    {\n    \"numEsercizio\": \""+(i+1)+"\",\n    \"suggerimentoUsato\": \""+suggerimentoUsatoBody[i]+"\",\n    \"corretto\": \""+correttoUsatoBody[i]+"\",\n    \"onset\": \""+listaOnset[i]+"\",\n    \"tr\": \""+listaTreazione[i]+"\"\n    }"+(i!=corretti+errati-1 ? "," : "")+"\n";
        }
        
        body+="  ]";
        Debug.Log(body);
        request.AddParameter("application/json",body, ParameterType.RequestBody);
        var t=Task.Run(async ()=>{
            response=await client.ExecuteAsync(request);
        });
         
        yield return new WaitUntil(()=>t.IsCompleted);
        
        Debug.Log(response.Content);
        // Retrying reuses idTE, so a failure here resends only the round data and not the exercise
        // record.
        if (response.IsSuccessful) 
        {
            GestoreNumeriParametri.risultati="Esercizi corretti: "+corretti.ToString()+"/"+(corretti+errati).ToString()+"\nOnset medio: "+(listaOnset.Sum()/listaOnset.Count).ToString()+"ms\nTempo di reazione medio: "+(listaTreazione.Sum()/listaTreazione.Count).ToString()+"ms";
            SceneManager.LoadScene("NumeriParametri");
        }
        else {caricamento.SetActive(false);StartCoroutine(ApriPopupRiprova(PostDE(idTE)));}
    }
    /// <summary>
    /// Scores the chosen symbol by its name, &lt;, &gt; or =, against the two weights. It then
    /// resets the scene and starts the next Run, so each answer moves the exercise on by one round.
    /// </summary>
    public IEnumerator LoadRun(GameObject oggetto)
    {
        for (int i = 0; i < 3; i++) simboliMatematici.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
        // The speed check skips hiding the hint button when AttivaSuggerimento already reversed
        // it.
        if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }
        gestore = oggetto;

        // Moves at 10 units per second in steps every 0.01 s until within 0.1 units, then snaps
        // onto the target.
        while (Vector2.Distance(oggetto.transform.position, new Vector2(-2.03f, 0.74f)) > 0.1f)
        {
            oggetto.transform.position = Vector2.MoveTowards(oggetto.transform.position, new Vector2(-2.03f, 0.74f), Time.deltaTime * 10);
            yield return new WaitForSeconds(0.01f);
        }

        //tempo di reazione
        oggetto.transform.position = new Vector2(-2.03f, 0.74f);
        treazioneattivo = false;
        // Stored truncated to milliseconds: 1.2347 s becomes 1234.
        listaTreazione.Add((int)(treazione * 1000));

        int numeroSx = int.Parse(numeroPesetti[0].text), numeroDx = int.Parse(numeroPesetti[1].text);
        if((numeroSx < numeroDx && oggetto.name == "<") || (numeroSx > numeroDx && oggetto.name == ">")||(numeroSx == numeroDx && oggetto.name == "="))
        {
            // The slot is marked before corretti grows, while corretti + errati still points at
            // this round.
            correttoUsatoBody[corretti+errati]=true;
            corretti ++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(45, 182, 45, 255);
        }
        else
        {
            errati ++;
            oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(215, 60, 60, 255);
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            // A wrong answer animates child 1 when the left number is smaller, child 0 when it is
            // larger and child 2 when they are equal.
            if (numeroSx < numeroDx)
            {
                simboliMatematici.GetChild(1).GetComponent<Animation>().Play();
            }
            else if (numeroSx > numeroDx)
            {
                simboliMatematici.GetChild(0).GetComponent<Animation>().Play();
            }
            else
            {
                simboliMatematici.GetChild(2).GetComponent<Animation>().Play();
            }
        }
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(2);

        Animation animazioneBilanciere = astaBilancia.transform.parent.GetComponent<Animation>();

        oggetto.SetActive(false);
        simboliMatematici.GetComponent<Animation>()["ApparizioneSimboliMatematici"].time = simboliMatematici.GetComponent<Animation>()["ApparizioneSimboliMatematici"].length;
        simboliMatematici.GetComponent<Animation>()["ApparizioneSimboliMatematici"].speed = -2;
        simboliMatematici.GetComponent<Animation>().Play("ApparizioneSimboliMatematici");

        // The sign of the arm's rotation z shows which way a hint tilted it, and the matching clip
        // rewinds it to level; a level arm plays nothing.
        if (astaBilancia.transform.localRotation.z > 0)
        {
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].time = animazioneBilanciere["AnimazioneBilanciaPromptSx"].length;
            animazioneBilanciere["AnimazioneBilanciaPromptSx"].speed = -1;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptSx");
        }
        else if (astaBilancia.transform.localRotation.z < 0)
        {
            animazioneBilanciere["AnimazioneBilanciaPromptDx"].time = animazioneBilanciere["AnimazioneBilanciaPromptDx"].length;
            animazioneBilanciere["AnimazioneBilanciaPromptDx"].speed = -1;
            animazioneBilanciere.Play("AnimazioneBilanciaPromptDx");
        }

        yield return new WaitForSeconds(1);
        // The symbols' appearance clip is reset to play forward from the start, ready for the next
        // round.
        simboliMatematici.gameObject.SetActive(false);
        simboliMatematici.GetComponent<Animation>()["ApparizioneSimboliMatematici"].time = 0;
        simboliMatematici.GetComponent<Animation>()["ApparizioneSimboliMatematici"].speed = 1;

        oggetto.SetActive(true);
        astaBilancia.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        astaBilancia.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
        oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 253, 233, 255);

        yield return new WaitForSeconds(2);

        // All three symbols return to x = 11 at their stored starting height, including the chosen
        // one.
        for (int i = 0; i < 3; i++) simboliMatematici.GetChild(i).transform.position = new Vector2(11, simboliMatematici.GetChild(i).GetComponent<SimboloMatematico>().posizioneiniziale.y);

        // Run starts the next round, or ends the session once quantità reaches zero.
        StartCoroutine(Run());
    }


}
