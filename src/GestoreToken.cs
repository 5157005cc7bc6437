/*
 * Runs a series of counting exercises: the player adds tokens to a left grid until it matches the
 * number of tokens on a right grid, and the results are then sent to a remote service. Awake reads
 * the parameters from a JSON text object and starts Run, which builds one exercise. Update times
 * the taps and adds tokens, Verifica scores the answer, and LoadRun clears the grids and calls Run
 * again until no exercises remain. Per-exercise data is stored at index corretti + errati, so both
 * counters grow only inside Verifica. At the end, PostTE and then PostDE send the session and its
 * details, with a retry popup on failure.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RestSharp;
using TextSpeech;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreToken : MonoBehaviour
{
    public GameObject maincamera, popUpRiprova, caricamento;
    public Animation sportello;
    public CircleCollider2D[] Pulsante;
    public Scurisci scurisci;
    public Transform grigliaSx, grigliaDx;
    /// <summary>
    /// pedineAttive counts the tokens shown on the left grid. numeroRandomPartenza is that grid's
    /// starting count, and numeroRandom is the target count shown on the right grid.
    /// </summary>
    private int quantità, corretti, errati, numeroRandomPartenza, numeroRandom, pedineAttive;
    private int[] numeroStimoliPartenza, numeroStimoli;
    /// <summary>
    /// numeri holds the cell indices that can be filled next. After Run, it keeps the left grid's
    /// state so that taps continue the same fill order. listaOnset and listaTreazione get one
    /// millisecond entry per exercise.
    /// </summary>
    private List<int> numeri, listaTreazione = new List<int>(), listaOnset = new List<int>();
    /// <summary>
    /// Times in seconds, advanced in Update while the matching flag is true.
    /// </summary>
    private float onset, treazione;
    private bool onsetattivo, treazioneattivo, prompt;

    public Animation animazioneSuggerimento;

    /// <summary>
    /// Indexed by exercise number and sized to quantità in Awake. These arrays become the rows sent
    /// by PostDE.
    /// </summary>
    private bool[] suggerimentoUsatoBody, correttoUsatoBody;
    private int[] numeroStimoliPartenzaBody, numeroStimoliTotBody;

    void Awake()
    {
        // Narrower screens, such as 4:3 (about 1.33), get a larger orthographic size so the grids
        // stay in view.
        if ((float)Screen.width / Screen.height < 1.4f)
            Camera.main.orthographicSize = 6;

        #region chiusura popup riprova
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Leaves the scene without sending anything. The averages use integer division, and
            // they assume at least one exercise was recorded.
            GestoreCounting.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati)
                                        + "\nOnset medio: " + listaOnset.Sum() / listaOnset.Count + "ms" +
            "\nTempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
            SceneManager.LoadScene("Counting");
        });
        #endregion

        #region Recupero JSON
        JObject json = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // A range arrives as text such as "2|4" and becomes { 2, 4 }, the inclusive minimum and
        // maximum.
        numeroStimoliPartenza = json["numeroStimoliPartenza"].ToString().Split("|").Select(s => int.Parse(s)).ToArray();
        numeroStimoli = json["numeroStimoli"].ToString().Split("|").Select(s => int.Parse(s)).ToArray();
        prompt = json["prompt"].ToString() == "1";
        quantità = int.Parse(json["quantità"].ToString());
        #endregion
        // Allocated before Run decrements quantità, so there is one slot per exercise.
        suggerimentoUsatoBody = new bool[quantità];
        numeroStimoliPartenzaBody = new int[quantità];
        numeroStimoliTotBody = new int[quantità];
        correttoUsatoBody = new bool[quantità];
        StartCoroutine(Run());
    }
    private IEnumerator Run()
    {
        yield return new WaitForSeconds(1f);
        if (quantità>0)
        {
            // Rewinds the door animation so it plays forward (opening) later in this run.
            sportello["MovimentoSportello"].speed = 1; sportello["MovimentoSportello"].time = 0;
            treazione = 0; onset = 0; pedineAttive = 0;
            #region Creazione pedine
            // The int overload of Random.Range excludes its maximum, hence the +1: with { 2, 4 }
            // the result is 2, 3 or 4.
            numeroRandomPartenza = Random.Range(numeroStimoliPartenza[0], numeroStimoliPartenza[1] + 1);
            numeroRandom = Random.Range(numeroStimoli[0], numeroStimoli[1] + 1);
            // corretti + errati equals the number of finished exercises, which is this exercise's
            // slot.
            numeroStimoliPartenzaBody[corretti + errati] = numeroRandomPartenza; numeroStimoliTotBody[corretti + errati] = numeroRandom;
            //creazione pedine a dx
            numeri = new List<int> { 0, 1, 2, 3, 4 };
            for (int i = 0; i < numeroRandom; i++)
            {
                // The list starts with the first five cells. Taking a cell below 20 makes the cell
                // five places later selectable, so cells fill in rows of five; for example, taking
                // 2 unlocks 7. Indices never exceed 24.
                int indiceScelto = numeri[Random.Range(0, numeri.Count)];
                numeri.Remove(indiceScelto);
                if (indiceScelto < 20)
                    numeri.Add(indiceScelto + 5);
                yield return new WaitForSeconds(0.1f);
                grigliaDx.GetChild(indiceScelto).gameObject.SetActive(true);
            }

            //creazione pedine a sx
            numeri = new List<int> { 0, 1, 2, 3, 4 };
            for (int i = 0; i < numeroRandomPartenza; i++)
            {
                int indiceScelto = numeri[Random.Range(0, numeri.Count)];
                numeri.Remove(indiceScelto);
                if (indiceScelto < 20)
                    numeri.Add(indiceScelto + 5);
                yield return new WaitForSeconds(0.1f);
                grigliaSx.GetChild(indiceScelto).gameObject.SetActive(true);
                pedineAttive++;
            }
            #endregion

            // Decremented after the exercise is built, so the run that finds zero ends the
            // session.
            quantità--;
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f; animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
            yield return new WaitForSeconds(1f);
            sportello.Play();
            yield return new WaitForSeconds(sportello["MovimentoSportello"].length);
            // Timing starts only once the door has fully opened.
            onsetattivo = true;
            treazioneattivo = true;
        }
        else
        {
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            StartCoroutine(PostTE());
        }
    }
    private IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.example/ted/edu/token/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        // Built by concatenation: prompt becomes "True" or "False", and every value is sent as a
        // quoted string.
        var body = @"{
    ""userId"": """ + GestoreInterfaccia.idStudenteSelezionato + @""",
    ""quantita"": """ + (corretti + errati) + @""",
    ""suggerimentiConcessi"": """ + prompt + @"""
}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse response = null;
        // The request runs on the thread pool while the coroutine checks t.IsCompleted each frame,
        // so the main thread keeps rendering. response is read only after completion.
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        // On success, the returned "id" names the session in PostDE's URL. On failure, a fresh
        // PostTE enumerator is passed, because one that has already run cannot be restarted.
        if (response.IsSuccessful)
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }
    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Clearing the listeners first stops repeated failures from stacking handlers and starting
        // several retries at once.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }
    private IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.example/ted/edu/token/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse response = null;
        // Builds the JSON array by hand, with a comma after every item except the last. It indexes
        // listaOnset and listaTreazione per exercise; each exercise adds one entry to each list,
        // onset on the first tap and reaction time in Verifica.
        var body = "  [\n";
        for (int i = 0; i < corretti + errati; i++)
            body += @"    {
    ""numEsercizio"": """ + i + @""",
    ""suggerimentoUsato"": """ + suggerimentoUsatoBody[i] + @""",
    ""stimoliPartenza"": """ + numeroStimoliPartenzaBody[i] + @""",
    ""totStimoli"": """ + numeroStimoliTotBody[i] + @""",
    ""corretto"": """ + correttoUsatoBody[i] + @""",
    ""onset"": """ + listaOnset[i] + @""",
    ""tr"": """ + listaTreazione[i] + @"""
    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            // Averages use integer division: onsets of 1500, 2000 and 2600 ms give 6100 / 3 = 2033
            // ms.
            GestoreCounting.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati)
                                        + "\nOnset medio: " + listaOnset.Sum() / listaOnset.Count + "ms" +
            "\nTempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
            SceneManager.LoadScene("Counting");
        }
        else
        {
            caricamento.SetActive(false);
            // The retry resends only the details, reusing the same idTE.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }
    private IEnumerator Verifica(bool esito)
    {
        // Plays the door animation backward from its end to close it.
        sportello["MovimentoSportello"].speed = -1; sportello["MovimentoSportello"].time = sportello["MovimentoSportello"].length;
        sportello.Play();
        // StartCoroutine runs this method synchronously up to its first yield, so the flag is
        // already false before the tap loop in Update reaches the second button. A single tap
        // therefore cannot start a second Verifica.
        treazioneattivo = false;
        listaTreazione.Add((int)(treazione * 1000));
        // A speed of -1 means AttivaSuggerimento has already hidden the hint.
        if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1; animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }
        yield return new WaitForSeconds(Pulsante[0].GetComponent<Animation>()["ClickPulsante"].length);
        if (esito)
        {
            // The slot is written before the counters grow, so it matches the index Run used.
            correttoUsatoBody[corretti + errati] = true;
            corretti++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
        }
        else
        {
            errati++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
        }
        GetComponent<AudioSource>().Play();
        StartCoroutine(LoadRun());
    }
    private IEnumerator LoadRun()
    {
        yield return new WaitForSeconds(2f);
        // Hides every token in both grids before the next exercise is built.
        foreach (Transform g in grigliaSx)
            g.gameObject.SetActive(false);
        foreach (Transform g in grigliaDx)
            g.gameObject.SetActive(false);
        StartCoroutine(Run());
    }

    void Update()
    {
        if (onsetattivo)
            onset += Time.deltaTime;
        if (treazioneattivo)
            treazione += Time.deltaTime;

        // Only taps that land on one of the two button colliders, while an exercise waits for its
        // answer, count.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // Button 0 adds a token, and button 1 submits the answer.
            for (int i = 0; i < 2; i++)
            {
                if (treazioneattivo && Pulsante[i].GetComponent<CircleCollider2D>().OverlapPoint((Vector2)maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    // Only the first tap of an exercise records the onset.
                    if (onsetattivo)
                    {
                        onsetattivo = false;
                        listaOnset.Add((int)(onset * 1000));
                    }
                    Pulsante[i].GetComponent<Animation>()["ClickPulsante"].time = 0;
                    Pulsante[i].GetComponent<Animation>().Play();
                    if (i == 0)
                    {
                        pedineAttive++;
                        // Continues the left grid's fill order from the list Run left in numeri.
                        int indiceScelto = numeri[Random.Range(0, numeri.Count)];
                        numeri.Remove(indiceScelto);
                        if (indiceScelto < 20)
                            numeri.Add(indiceScelto + 5);
                        grigliaSx.GetChild(indiceScelto).gameObject.SetActive(true);
                    }
                    // With a start of 3 and a target of 5, two taps on button 0 and then button 1
                    // score correct. A third tap on button 0 gives 6 > 5, which submits at once as
                    // wrong.
                    if (i == 1 || pedineAttive > numeroRandom)
                        StartCoroutine(Verifica(pedineAttive == numeroRandom));
                }
            }
        }
    }
    public void AttivaSuggerimento()
    {
        // Plays the hint backward to hide it. The -1 speed also tells Verifica not to hide it
        // again.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f; animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        // Marks the hint as used for the current exercise, then reads the target number aloud.
        suggerimentoUsatoBody[corretti + errati] = true;
        TextToSpeech.Instance.StartSpeak(numeroRandom.ToString());
    }
}
