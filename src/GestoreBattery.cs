/*
 * Runs a timed set of rounds in which the player taps whichever of two groups of stimuli holds
 * more items. Parameters come from JSON text in a scene object. Run fills both groups and starts
 * the reaction timer. Update ends a round on a tap or on timeout, and Verifica scores it. LoadRun
 * clears the groups and calls Run again until quantità reaches zero. The per-round arrays and
 * listaTreazione are indexed by corretti + errati, the number of rounds answered so far. At the
 * end PostTE sends a summary, PostDE sends per-round data under the returned id, and a failed
 * request reopens a retry popup.
 */
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Method = RestSharp.Method;

public class GestoreBattery : MonoBehaviour
{
    public GameObject maincamera, mascotteBatteria, popUpRiprova, caricamento;
    public Scurisci scurisci;
    public BoxCollider2D[] Batteria;
    /// <summary>
    /// Rounds still to play: Run decrements it once per round, and Run's end branch fires when it
    /// reaches zero.
    /// </summary>
    private int quantità;
    private int differenza;
    private int corretti;
    private int errati;
    private int minNumeroStimoli;
    private int maxNumeroStimoli;

    /// <summary>
    /// Elapsed seconds for the current round, compared against tempoMax, which is also in seconds.
    /// </summary>
    float treazione;
    float tempoMax;
    bool treazioneattivo;
    bool prompt;
    bool dimensioneStimoliDiversa;
    public Animation animazioneSuggerimento;
    public Animation animazioneDroni;
    /// <summary>
    /// Reaction times in milliseconds, one per answered round, in round order, so entry i pairs
    /// with the arrays' slot i in PostDE.
    /// </summary>
    List<int> listaTreazione = new List<int>();

    private bool[] suggerimentoUsatoBody;
    private bool[] correttoUsatoBody;
    private int[] numeroStimoliTargetBody;

    private void Awake()
    {
        // A 4:3 screen gives 1.33, so narrower displays get orthographic size 6, which shows more
        // of the world vertically.
        if ((float)Screen.width / Screen.height < 1.4f)
            Camera.main.orthographicSize = 6f;

        // Configura popUpRiprova
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate {
            // This button skips posting and returns to Preverbale with the summary. The average
            // uses integer division: 900, 1100 and 1000 ms sum to 3000, and 3000 / 3 gives 1000.
            GestorePreverbale.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) +
            "\nTempo di reazione medio: " + listaTreazione.Sum()/ listaTreazione.Count + "ms";
            SceneManager.LoadScene("Preverbale");
        });

        // Configura parametri
        JObject json = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // Every value is parsed from its string form; the two flags are true only when the field
        // reads exactly "1".
        differenza = int.Parse(json["differenza"].ToString());
        minNumeroStimoli = int.Parse(json["minNumeroStimoli"].ToString());
        maxNumeroStimoli = int.Parse(json["maxNumeroStimoli"].ToString());
        prompt = json["prompt"].ToString() == "1";
        dimensioneStimoliDiversa = json["dimensioneStimoli"].ToString() == "1";
        quantità = int.Parse(json["quantità"].ToString());
        // The JSON time is in milliseconds: 5000 becomes 5 s here, and PostTE multiplies it back.
        tempoMax = float.Parse(json["tempo"].ToString()) / 1000f;

        // Configura strutture per dataEsercizio in Run()
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];
        numeroStimoliTargetBody = new int[quantità];

        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        if (quantità > 0)
        {
            yield return new WaitForSeconds(1f);

            // The int overload of Random.Range excludes its maximum, so the +1 makes
            // maxNumeroStimoli reachable: min 3 and max 7 give 3 to 7.
            int numeroStimoliTarget = Random.Range(minNumeroStimoli, maxNumeroStimoli + 1);
            numeroStimoliTargetBody[corretti + errati] = numeroStimoliTarget;
            // The other group gets differenza fewer items: with a target of 7 and differenza 2 it
            // shows 5.
            int numeroStimoliVariabile = numeroStimoliTarget - differenza;
            // The target group is picked at random as 0 or 1, and the variable group is always the
            // other one.
            int batteriaCasuale = Random.Range(0, 2);
            int batteriaVariabile;
            if (batteriaCasuale == 0)
                batteriaVariabile = 1;
            else
                batteriaVariabile = 0;

            // Indices are drawn without replacement so no child is activated twice, which keeps
            // each group's visible count exact.
            List<int> indici = new List<int>() {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}; // 10 = Batteria.transform.childCount

            for (int i = 0; i < numeroStimoliTarget; i++)
            {
                int n = indici[Random.Range(0, indici.Count)];
                indici.Remove(n);
                Batteria[batteriaCasuale].transform.GetChild(n).gameObject.SetActive(true);
            }

            indici = new List<int>() {0, 1, 2, 3, 4, 5, 6, 7, 8, 9};
            for (int i = 0; i < numeroStimoliVariabile; i++)
            {
                int n = indici[Random.Range(0, indici.Count)];
                indici.Remove(n);
                Batteria[batteriaVariabile].transform.GetChild(n).gameObject.SetActive(true);
            }

            // Half of each group's active items, rounded down, shrink to 0.8 scale: 5 active gives
            // 2 small and 3 full-size.
            if (dimensioneStimoliDiversa)
            {
                indici.Clear();
                foreach (Transform t in Batteria[batteriaCasuale].transform)
                {
                    if (t.gameObject.activeSelf)
                        indici.Add(t.GetSiblingIndex());
                }

                for (int i = 0; i < numeroStimoliTarget / 2; i++)
                {
                    int n = indici[Random.Range(0, indici.Count)];
                    indici.Remove(n);
                    Batteria[batteriaCasuale].transform.GetChild(n).transform.localScale = new Vector2(0.8f, 0.8f);
                }

                indici.Clear();
                foreach (Transform t in Batteria[batteriaVariabile].transform)
                {
                    if (t.gameObject.activeSelf)
                        indici.Add(t.GetSiblingIndex());
                }

                for (int i = 0; i < numeroStimoliVariabile / 2; i++)
                {
                    int n = indici[Random.Range(0, indici.Count)];
                    indici.Remove(n);
                    Batteria[batteriaVariabile].transform.GetChild(n).transform.localScale = new Vector2(0.8f, 0.8f);
                }
            }

            // The name of child 0 is the only record of which group is larger; Update and
            // AttivaSuggerimento read it back. It is renamed even when that child is inactive.
            Batteria[batteriaCasuale].transform.GetChild(0).name = "Maggiore";
            Batteria[batteriaVariabile].transform.GetChild(0).name = "Minore";

            // Both resets happen before the intro animation. The timer does not run yet because
            // treazioneattivo is still false.
            treazione = 0;
            quantità--;

            animazioneDroni["AnimazioneDroni"].speed = 1f;
            animazioneDroni["AnimazioneDroni"].time = 0f;
            animazioneDroni.Play();
            // Waits for the full length of the forward animation before the round becomes
            // answerable.
            yield return new WaitForSeconds(animazioneDroni["AnimazioneDroni"].length);

            mascotteBatteria.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Calcolo/Preverbale/Battery/Battery2");
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0f;
                animazioneSuggerimento.Play();
            }

            // The reaction timer starts only after the intro animation, so that wait is not
            // counted. The groups' colliders, disabled by the last answer, take taps again.
            Batteria[0].enabled = true;
            Batteria[1].enabled = true;
            treazioneattivo = true;
        }
        else // Fine del set di esercizi
        {
            scurisci.transform.GetChild(0).gameObject.SetActive(false);  // Disabilita il comando nascosto che riscurisce lo schermo
            scurisci.Attiva(true);
            // Results are posted only once every round has been played.
            StartCoroutine(PostTE());
        }
    }

    private void Verifica(bool esito)
    {
        if (esito)
        {
            // The slot is written before corretti++, so it lands on the current round; swapping
            // the order would mark the next round.
            correttoUsatoBody[corretti + errati] = true;

            corretti++;

            mascotteBatteria.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Calcolo/Preverbale/Battery/Corretto");
            mascotteBatteria.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Calcolo/Preverbale/Battery/Battery3");

            gameObject.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
        }
        else
        {
            errati++;

            mascotteBatteria.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Calcolo/Preverbale/Battery/Errato");
            mascotteBatteria.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Calcolo/Preverbale/Battery/Battery4");

            gameObject.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
        }

        mascotteBatteria.transform.GetChild(1).GetComponent<Animation>()["AnimazioneCaricaBatteria"].speed = 1f;
        mascotteBatteria.transform.GetChild(1).GetComponent<Animation>()["AnimazioneCaricaBatteria"].time = 0f;
        mascotteBatteria.transform.GetChild(1).GetComponent<Animation>().Play();

        gameObject.GetComponent<AudioSource>().Play();

        // Every answer, whether correct, wrong or timed out, goes on to the next round through
        // LoadRun.
        StartCoroutine(LoadRun());
    }

    private IEnumerator LoadRun()
    {
        // The intro animation is played backwards, from its end at speed -1, and fully awaited
        // before the groups are cleared.
        animazioneDroni["AnimazioneDroni"].speed = -1f;
        animazioneDroni["AnimazioneDroni"].time = animazioneDroni["AnimazioneDroni"].length;
        animazioneDroni.Play();
        yield return new WaitForSeconds(animazioneDroni["AnimazioneDroni"].length);

        mascotteBatteria.transform.GetChild(1).GetComponent<Animation>()["AnimazioneCaricaBatteria"].speed = -1f;
        mascotteBatteria.transform.GetChild(1).GetComponent<Animation>()["AnimazioneCaricaBatteria"].time = mascotteBatteria.transform.GetChild(1).GetComponent<Animation>()["AnimazioneCaricaBatteria"].length;
        mascotteBatteria.transform.GetChild(1).GetComponent<Animation>().Play();
        
        mascotteBatteria.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Calcolo/Preverbale/Battery/Battery1");

        // All 10 children of both groups are hidden, and scales are reset when sizes vary, so the
        // next Run starts from empty groups.
        for (int i = 0; i < 10; i++)
        {
            Batteria[0].transform.GetChild(i).gameObject.SetActive(false);
            Batteria[1].transform.GetChild(i).gameObject.SetActive(false);

            if (dimensioneStimoliDiversa)
            {
                Batteria[0].transform.GetChild(i).transform.localScale = new Vector2(1f, 1f);
                Batteria[1].transform.GetChild(i).transform.localScale = new Vector2(1f, 1f);
            }
        }

        StartCoroutine(Run());
    }

    void Update()
    {
        if (treazioneattivo)
        {
            treazione += Time.deltaTime;
        }
        // On timeout the time is clamped to the limit: a 5 s limit records 5000 ms. The round then
        // counts as wrong.
        if (treazione >= tempoMax && treazioneattivo)
        {
            Batteria[0].enabled = false;
            Batteria[1].enabled = false;

            treazione = tempoMax;
            treazioneattivo = false;

            listaTreazione.Add((int)(treazione * 1000));

            // A speed of -1 means the hint is already hidden, for example after
            // AttivaSuggerimento, so it is not reversed a second time.
            if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                animazioneSuggerimento.Play();
            }

            Verifica(false);
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // Both groups are tested. Once the first hit clears treazioneattivo, the second test
            // cannot match, so one tap scores at most once.
            for (int i = 0; i < 2; i++)
            {
                if (treazioneattivo && Batteria[i].OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    Batteria[0].enabled = false;
                    Batteria[1].enabled = false;

                    treazioneattivo = false;

                    listaTreazione.Add((int)(treazione * 1000));

                    Batteria[i].GetComponent<Animation>().Play();

                    if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
                    {
                        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
                        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                        animazioneSuggerimento.Play();
                    }

                    // The answer is correct only when the tapped group's child 0 carries the name
                    // Run gave the larger group.
                    Verifica(Batteria[i].transform.GetChild(0).name == "Maggiore");
                }
            }
        }
    }

    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        // Sends the session summary: the round count is corretti + errati, and the auth token
        // comes from PlayerPrefs.
        var client = new RestClient(GestoreInterfaccia.baseURL + "ted/edu/battery/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        // The JSON is built by concatenation with every value quoted as a string; C# writes the
        // bools as "True" or "False".
        string body = "{\n"
            + "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n"
            + "    \"quantita\": \"" + (corretti + errati) + "\",\n"
            + "    \"differenza\": \"" + differenza + "\",\n"
            + "    \"tempo\": \"" + (tempoMax * 1000f) + "\",\n"
            + "    \"dimensioneStimoliUguale\": \"" + !dimensioneStimoliDiversa + "\",\n"
            + "    \"suggerimentiConcessi\": \"" + prompt + "\"\n"
            + "}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse response = null;

        // The request runs on a pool thread while the coroutine checks IsCompleted every frame, so
        // the frame loop keeps running.
        Task t = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => { return t.IsCompleted; });

        Debug.Log(response.Content);
        // On success the "id" from the response keys the detail upload. On failure a fresh PostTE
        // enumerator is handed to the retry popup.
        if (response.IsSuccessful)
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Old listeners are removed so the retry button starts only the latest coroutine, never a
        // stale one as well.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });

        // The popup is shown after a 0.05 s delay.
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }

    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        var client = new RestClient(GestoreInterfaccia.baseURL + "ted/edu/battery/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse response = null;

        // One object per answered round, joined by commas, with none after the last: three rounds
        // give commas after the first and second.
        string body = "  [\n";
        for (int i = 0; i < corretti + errati; i++)
        {
            body += "    {\n" +
                "    \"numEsercizio\": \"" + (i + 1) + "\",\n" +
                "    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i] + "\",\n" +
                "    \"numStimoliTarget\": \"" + numeroStimoliTargetBody[i] + "\",\n" +
                "    \"corretto\": \"" + correttoUsatoBody[i] + "\",\n" +
                "    \"tr\": \"" + listaTreazione[i] + "\"\n" +
                "    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        }
        body += "  ]";

        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);

        Task t = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => { return t.IsCompleted; });

        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            // This is the same summary string as the popup's exit button, set only after both
            // posts succeed.
            GestorePreverbale.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) +
            "\nTempo di reazione medio: " + listaTreazione.Sum()/ listaTreazione.Count + "ms";
            SceneManager.LoadScene("Preverbale");
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    /// <summary>
    /// Hides the hint, records its use for the current round, and removes half the smaller group's
    /// active items, rounded down, plus the same number from the larger group. The gap stays the
    /// same: 7 versus 5 loses 2 from each and becomes 5 versus 3.
    /// </summary>
    public void AttivaSuggerimento()
    {
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();

        suggerimentoUsatoBody[corretti + errati] = true;

        int batteriaVariabile;
        // Which group is larger is read from the child-0 name set in Run, since no index is
        // stored.
        if (Batteria[0].transform.GetChild(0).name == "Maggiore")
            batteriaVariabile = 1;
        else
            batteriaVariabile = 0;
        int batteriaAttiva = 1 - batteriaVariabile;

        List<int> indici = new List<int>();
        foreach (Transform t in Batteria[batteriaVariabile].transform)
        {
            if (t.gameObject.activeSelf)
                indici.Add(t.GetSiblingIndex());
        }
        int numeroDisabilitare = indici.Count / 2;
        for (int i = 0; i < numeroDisabilitare; i++)
        {
            int n = indici[Random.Range(0, indici.Count)];
            indici.Remove(n);
            Batteria[batteriaVariabile].transform.GetChild(n).gameObject.SetActive(false);
        }

        indici.Clear();
        foreach (Transform t in Batteria[batteriaAttiva].transform)
        {
            if (t.gameObject.activeSelf)
                indici.Add(t.GetSiblingIndex());
        }
        // The count removed from the larger group is the same numeroDisabilitare taken from the
        // smaller group, which keeps the difference unchanged.
        for (int i = 0; i < numeroDisabilitare; i++)
        {
            int n = indici[Random.Range(0, indici.Count)];
            indici.Remove(n);
            Batteria[batteriaAttiva].transform.GetChild(n).gameObject.SetActive(false);
        }
        
        animazioneSuggerimento.GetComponent<AudioSource>().Play();
    }
}
