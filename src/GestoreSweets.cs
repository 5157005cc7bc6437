/*
 * Runs a timed search exercise. The player taps every item that matches the sprite shown on
 * `bambino`, and each finished exercise adds to the score. Settings are read from a JSON text
 * object in `Awake`. `Run` builds each exercise, and `ProssimaRun` judges each tap and starts
 * `Run` again. When no exercises remain, `PostTE` posts a session summary and passes the returned
 * id to `PostDE`, which posts one record per exercise. If either request fails, the player gets a
 * retry popup. Counters and per-exercise arrays are shared by index: `corretti + errati` is always
 * the index of the exercise in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RestSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreSweets : MonoBehaviour
{
    /// <summary>
    /// One grid of items per difficulty level, indexed by `difficolta`; only `step[difficolta]` is
    /// used.
    /// </summary>
    public GameObject[] step;

    private int corretti;

    private int errati;

    /// <summary>
    /// Number of exercises still to start; `Run` decrements it and posts results once it reaches
    /// zero.
    /// </summary>
    private int quantità;

    public int difficolta;

    public int count;

    private int trovati;

    public Scurisci scurisci;

    public Sprite[] caramelle;

    public GameObject bambino;

    /// <summary>
    /// How many matching items are placed per difficulty, e.g. difficulty 0 places 7 and difficulty
    /// 3 places 2.
    /// </summary>
    public int[] target = { 7, 5, 3, 2 };

    public GameObject blur;

    private List<int> listaTreazione = new List<int>();

    public List<int> listaOnset = new List<int>();

    public GameObject popUpRiprova;

    public GameObject caricamento;

    public float onset;

    /// <summary>
    /// Reaction time in seconds, accumulated in `Update` while `treazioneattivo` is set and stored
    /// as milliseconds when the exercise ends.
    /// </summary>
    private float treazione;

    private bool treazioneattivo;

    private bool prompt;

    public bool onsetattivo;

    public Animation animazioneSuggerimento;

    /// <summary>
    /// Per-exercise flags indexed by `corretti + errati`, sized to the initial exercise count in
    /// `Awake`.
    /// </summary>
    private bool[] suggerimentoUsatoBody;

    private bool[] correttoUsatoBody;

    private void Awake()
    {
        // On screens narrower than 1.4:1 (for example 4:3, about 1.33), a larger orthographic size
        // fits the grid on screen.
        if (Screen.width / (float)Screen.height < 1.4f)
            Camera.main.orthographicSize = 6.0f;
        JObject jsonParameters = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // This popup button leaves without posting: it builds the same result summary as a
        // successful `PostDE` and loads the menu scene.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick
            .AddListener(delegate
            {
                GestoreFunzioneEsecutiva.risultati =
                    "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\n" + "Onset medio: " +
                    listaOnset.Sum() / listaOnset.Count + "ms\n" + "Tempo di reazione medio: " +
                    listaTreazione.Sum() / listaTreazione.Count + "ms";
                SceneManager.LoadScene("FunzioneEsecutiva");
            });
        // The parameter object must provide "difficoltà", "prompt" and "quantità"; `int.Parse`
        // throws on a non-numeric value.
        difficolta = int.Parse(jsonParameters["difficoltà"].ToString());
        // SetBlur runs after difficolta is parsed, so it sees the session's value here.
        SetBlur();
        prompt = jsonParameters["prompt"].ToString() == "1";
        quantità = int.Parse(jsonParameters["quantità"].ToString());
        // Both arrays must be allocated before `Run` starts, since answers and hints are written
        // into them by exercise index.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];
        StartCoroutine(Run());
    }

    // Update is called once per frame
    private void Update()
    {
        if (onsetattivo) onset += Time.deltaTime;

        if (treazioneattivo) treazione += Time.deltaTime;
    }

    /// <summary>
    /// Hides the hint panel by playing its appear animation backwards from the end, then marks the
    /// current exercise as hinted. It collects every visible item whose sprite name differs from
    /// the target's and deactivates half the grid's child count of them at random, e.g. 20 children
    /// hides 10 distractors and leaves all target items in place.
    /// </summary>
    public void AttivaSuggerimento()
    {
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time =
            animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        suggerimentoUsatoBody[corretti + errati] = true;
        var caramelleNonCorrette = new List<GameObject>();
        for (var i = 0; i < step[difficolta].transform.childCount; i++)
            if (step[difficolta].transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().sprite != null &&
                bambino.transform.GetChild(0).transform.GetComponent<SpriteRenderer>().sprite.name !=
                step[difficolta].transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().sprite.name)
                caramelleNonCorrette.Add(step[difficolta].transform.GetChild(i).gameObject);

        for (var i = 0; i < step[difficolta].transform.childCount / 2; i++)
        {
            var temp = caramelleNonCorrette[Random.Range(0, caramelleNonCorrette.Count)];
            temp.SetActive(false);
            caramelleNonCorrette.Remove(temp);
        }
    }

    /// <summary>
    /// Positions and scales the blur overlay for difficulty 0 to 3; any other value leaves the
    /// transform as it is but still activates the overlay.
    /// </summary>
    private void SetBlur()
    {
        if (difficolta == 0)
        {
            blur.transform.localPosition = new Vector2(-0.06f, 0.0f);
            blur.transform.localScale = new Vector2(0.9f, 0.9f);
        }
        else if (difficolta == 1)
        {
            blur.transform.localPosition = new Vector2(-0.35f, 0.0f);
            blur.transform.localScale = new Vector2(1f, 0.8f);
        }
        else if (difficolta == 2)
        {
            blur.transform.localPosition = new Vector2(-0.64f, 0.0f);
            blur.transform.localScale = new Vector2(1.05f, 1);
        }
        else if (difficolta == 3)
        {
            blur.transform.localPosition = new Vector2(-0.48f, 0.0f);
            blur.transform.localScale = new Vector2(1f, 1.05f);
        }

        blur.SetActive(true);
    }


    /// <summary>
    /// Clears the grid, then either sets up the next exercise or, when `quantità` is zero, dims the
    /// screen and starts the upload.
    /// </summary>
    private IEnumerator Run()
    {
        //Reset tutte le caramelle
        for (var i = 0; i < step[difficolta].transform.childCount; i++)
        {
            // Clearing sprites to null is what lets the later fill pass tell empty slots from
            // target slots.
            step[difficolta].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = null;
            step[difficolta].transform.GetChild(i).gameObject.SetActive(false);
            step[difficolta].transform.GetChild(i).localScale = new Vector2(0.8f, 0.8f);
        }

        trovati = 0;
        if (quantità > 0)
        {
            // The cloud animation plays for two seconds before the new items appear.
            bambino.transform.GetChild(1).gameObject.SetActive(true);
            bambino.transform.GetChild(1).GetComponent<Animator>().Play("Nuvola", 0, 0);
            yield return new WaitForSeconds(2f);
            // Inizializzo un nuovo esercizio
            //randomizzo le caramelle
            var n = caramelle.Length;
            var rng = new System.Random();
            // Fisher–Yates shuffle: it swaps a random element from the unshuffled front into the
            // last unshuffled slot. Index 0 afterwards holds this exercise's target sprite.
            while (n > 1)
            {
                var k = rng.Next(0, n) % n;
                n--;
                var value = caramelle[k];
                caramelle[k] = caramelle[n];
                caramelle[n] = value;
            }

            step[difficolta].SetActive(false);
            step[difficolta].SetActive(true);
            // Da qualche  parte cominica ad apparire il biscotti caramella e il bambino da vedere 
            bambino.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = caramelle[0];
            bambino.transform.GetChild(0).gameObject.SetActive(true);
            //arruoliamo i soldati per i volontari 
            var temp = target[difficolta];
            // The loop only counts a child that does not already hold the target, so exactly
            // `target[difficolta]` distinct children receive it. The grid must have at least that
            // many children or the loop cannot finish.
            while (temp > 0)
            {
                var tocca = Random.Range(0, step[difficolta].transform.childCount);
                if (step[difficolta].transform.GetChild(tocca).GetComponent<SpriteRenderer>().sprite != caramelle[0])
                {
                    step[difficolta].transform.GetChild(tocca).GetComponent<SpriteRenderer>().sprite = caramelle[0];
                    temp--;
                }
            }

            //spariamo fuori le caramelle
            for (var i = 0; i < step[difficolta].transform.childCount; i++)
            {
                // Colliders may have been disabled by a wrong tap in the previous exercise, so
                // they are turned back on here.
                if (!step[difficolta].transform.GetChild(i).GetComponent<CircleCollider2D>().enabled)
                    step[difficolta].transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
                step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].time = 0;
                step[difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].speed = 1;
                step[difficolta].transform.GetChild(i).GetComponent<Animation>().Play("Apparizione");
                // Se il background è trasparente lo faccio diventare random
                if (step[difficolta].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite == null)
                    step[difficolta].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite =
                        caramelle[Random.Range(1, 13)];
                if (!step[difficolta].transform.GetChild(i).gameObject.activeSelf)
                    step[difficolta].transform.GetChild(i).gameObject.SetActive(true);
            }

            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
                animazioneSuggerimento.GetComponent<Button>().interactable = true;
            }

            // Timers start only once the grid is visible, so the recorded times exclude the
            // two-second cloud wait.
            quantità--;
            treazione = 0;
            treazioneattivo = true;
            onset = 0;
            onsetattivo = true;
        }
        else
        {
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            StartCoroutine(PostTE());
        }
    }

    /// <summary>
    /// Sends the session summary: student id, number of exercises played, grid size and whether
    /// hints were enabled (written as "True" or "False"). All values are sent as JSON strings. The
    /// request runs on a thread-pool task while the coroutine waits each frame for it, so the game
    /// loop keeps running.
    /// </summary>
    private IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.service.example/ted/edu/sweets/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        var body = "{\n" +
                   "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n" +
                   "    \"quantita\": \"" + (corretti + errati) + "\",\n" +
                   "    \"stimoli\": \"" + step[difficolta].transform.childCount + "\",\n" +
                   "    \"suggerimentiConcessi\": \"" + prompt + "\"\n" +
                   "}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse response = null;
        var t = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            // The summary's returned "id" becomes part of the URL that `PostDE` posts the
            // per-exercise records to, so the records are always sent second.
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // On failure a fresh `PostTE` enumerator is handed to the retry popup, so retrying
            // resends the whole summary.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    /// <summary>
    /// Wires the popup's retry button to start the given coroutine, then shows the popup after a
    /// short delay.
    /// </summary>
    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Earlier listeners are removed so one tap restarts only the latest failed request and not
        // every earlier one.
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
    /// Posts one JSON object per played exercise. Each object reads position `i` of the hint flags,
    /// correctness flags, onset list and reaction-time list, so these must all hold one entry per
    /// exercise.
    /// </summary>
    private IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        var client =
            new RestClient("https://apps.service.example/ted/edu/sweets/dati/" + idTE + "/new");
        Debug.Log("https://apps.service.example/ted/edu/sweets/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse response = null;
        var body = "" +
                   "  [\n";
        for (var i = 0; i < corretti + errati; i++)
        {
            body += "    {\n" +
                    "    \"numEsercizio\": \"" + (i + 1) + "\",\n" +
                    "    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i] + "\",\n" +
                    "    \"corretto\": \"" + correttoUsatoBody[i] + "\",\n" +
                    "    \"onset\": \"" + listaOnset[i] + "\",\n" +
                    "    \"tr\": \"" + listaTreazione[i] + "\"\n" +
                    "    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        }

        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        var t = Task.Run(async () => { response = await client.ExecuteAsync(request); });

        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            // Averages use integer division of integer milliseconds, e.g. reaction times 1200 and
            // 1500 give 1350.
            GestoreFunzioneEsecutiva.risultati =
                "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\n" +
                "Onset medio: " + listaOnset.Sum() / listaOnset.Count + "ms\n" +
                "Tempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
            SceneManager.LoadScene("FunzioneEsecutiva");
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    /// <summary>
    /// Judges one tapped item. A match counts toward `trovati`, and the exercise succeeds once all
    /// targets are found. Any non-matching tap ends the exercise as wrong.
    /// </summary>
    public IEnumerator ProssimaRun(GameObject oggetto)
    {
        if (oggetto.GetComponent<SpriteRenderer>().sprite.name ==
            bambino.transform.GetChild(0).transform.GetComponent<SpriteRenderer>().sprite.name)
        {
            // The sprite is cleared after a match so the same item cannot count twice toward
            // `trovati`.
            oggetto.GetComponent<SpriteRenderer>().sprite = null;
            trovati++;
            bambino.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/Attenzione/Sweets/Cuore");
            // Stopping and rewinding before `Play` restarts the feedback animation even if it is
            // still running from the previous tap.
            bambino.transform.GetChild(2).GetComponent<Animation>().Stop("Reazione");
            bambino.transform.GetChild(2).GetComponent<Animation>()["Reazione"].time = 0;
            bambino.transform.GetChild(2).GetComponent<Animation>().Play("Reazione");
            if (trovati == target[difficolta])
            {
                // A speed other than -1 means the hint panel has not already been reversed, so it
                // is hidden only once.
                if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
                {
                    animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                    animazioneSuggerimento["ApparizioneSuggerimento"].time =
                        animazioneSuggerimento["ApparizioneSuggerimento"].length;
                    animazioneSuggerimento.Play();
                }

                treazioneattivo = false;
                listaTreazione.Add((int)(treazione * 1000));
                // The flag is written before `corretti` increments because `corretti + errati`
                // must still index the current exercise.
                correttoUsatoBody[corretti + errati] = true;
                corretti++;
                gameObject.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
                gameObject.GetComponent<AudioSource>().Play();
                yield return new WaitForSeconds(2f);
                // The two-second pause leaves the success feedback and sound visible before `Run`
                // clears the grid.
                StartCoroutine("Run");
            }
            else
            {
                // After a correct but partial find, the hint button is enabled again.
                animazioneSuggerimento.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time =
                    animazioneSuggerimento["ApparizioneSuggerimento"].length;
                animazioneSuggerimento.Play();
            }

            // A wrong tap also records a reaction time, so `listaTreazione` gains exactly one
            // entry per exercise whether it ends right or wrong.
            treazioneattivo = false;
            listaTreazione.Add((int)(treazione * 1000));
            bambino.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/Attenzione/Sweets/Croce");
            bambino.transform.GetChild(2).GetComponent<Animation>().Stop("Reazione");
            bambino.transform.GetChild(2).GetComponent<Animation>()["Reazione"].time = 0;
            bambino.transform.GetChild(2).GetComponent<Animation>().Play("Reazione");
            // All colliders are disabled so no further taps are judged during the one-second
            // pause; `Run` turns them back on.
            for (var i = 0; i < step[difficolta].transform.childCount; i++)
                step[difficolta].transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
            oggetto.GetComponent<SpriteRenderer>().sprite = null;
            // `correttoUsatoBody` is left at its default false for this exercise.
            errati++;
            gameObject.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            gameObject.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(1f);
            StartCoroutine("Run");
        }
    }
}
