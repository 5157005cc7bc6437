/*
 * Runs a sequence-recall exercise. A plane flies past once for each color in a random sequence,
 * and a balloon shows a position number. The player must click the house whose color was at that
 * position. Awake reads the settings from JSON text and starts Run; Update times and checks the
 * click; LoadRun records the result and restarts Run until no trials remain. Per-trial arrays and
 * listaTreazione are indexed by corretti + errati, the number of finished trials. PostTE and then
 * PostDE upload the results, with a retry popup on failure, before the summary scene loads.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using RestSharp;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using TMPro;
using System.Collections;

public class GestorePlane : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the plane that shows the sequence and indexes 1 to 8 are the houses, so the array
    /// needs at least nine entries because several loops touch bottoni[8].
    /// </summary>
    public GameObject[] bottoni;
    /// <summary>
    /// Trials still to play. Run decrements it once per trial and switches to the upload when it is
    /// no longer above zero, while the per-trial arrays keep its starting size.
    /// </summary>
    private int quantità;
    /// <summary>
    /// Index into step, read from the parameters; values 0 to 3 select the four sequence lengths.
    /// </summary>
    private int difficolta;
    private int corretti;
    private int errati;
    public Scurisci scurisci;
    public int numeroScelto;
    public GameObject maincamera;
    public GameObject mongolfiera;
    public GameObject popUpRiprova;
    public GameObject caricamento;

    /// <summary>
    /// Reaction time in seconds, added up by Update only while treazioneattivo is true, from the
    /// end of Run until a house is clicked.
    /// </summary>
    private float treazione;
    private bool treazioneattivo;

    /// <summary>
    /// Palette of eight colors; a color code c from 1 to 8 maps to colori[c - 1].
    /// </summary>
    Color[] colori = { new Color32(156,204,101,255),new Color32(0,0,0,255),new Color32(239,83,80,255),new Color32(255,238,88,255),
        new Color32(126,87,194,255),new Color32(255,183,77,255),new Color32(41,182,246,255),new Color32(240,98,146,255)};

    /// <summary>
    /// Color code for each sequence slot, with 100 marking a slot unused at the current difficulty;
    /// Run fills the first step[difficolta] slots with distinct codes.
    /// </summary>
    int[] scelta = { 100,100,100,100,100,100,100,100};
    /// <summary>
    /// Sequence length per difficulty, so difficolta 1 shows five plane passes and five houses.
    /// </summary>
    int[] step = { 3, 5, 6, 8 };

    /// <summary>
    /// Target the balloon eases toward in Update: (0, 7) parks it high and (0, 3) lowers it while a
    /// choice is open.
    /// </summary>
    Vector2 posizione = new Vector2(0, 7);

    private void Awake()
    {
        // Screens narrower than an aspect of 1.4, such as 4:3 at about 1.33, get a larger
        // orthographic size, which shows more of the world horizontally.
        if ((float)Screen.width / Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6f;
        }

        // Settings arrive as JSON text in a Text component on a spawned object; the keys read
        // below are difficoltà, prompt and quantità.
        JObject parametri = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

        // This popup button leaves without uploading. It writes the same summary PostDE writes on
        // success and loads the results scene, and the average uses integer division of the
        // millisecond sum by the count.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            GestoreFunzioneEsecutiva.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString() + "\n" +
            "Tempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count).ToString() + "ms";
            SceneManager.LoadScene("FunzioneEsecutiva");
        });

        difficolta = int.Parse(parametri["difficoltà"].ToString());
        // Hints are on only when the prompt value is the string "1".
        prompt = parametri["prompt"].ToString() == "1";
        quantità = int.Parse(parametri["quantità"].ToString());

        // One slot per trial, written at index corretti + errati by AttivaSuggerimento and
        // LoadRun.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];

        StartCoroutine(Run());
    }

    public Animation animazioneSuggerimento;
    bool[] suggerimentoUsatoBody;
    bool[] correttoUsatoBody;
    bool prompt;

    /// <summary>
    /// Hint handler that records the hint for the current trial and deactivates half the wrong
    /// houses, rounded down. With step 5 the candidates are 1..5 and there are two rounds. Each
    /// round removes numeroScelto (a no-op after the first), picks a random remaining house j,
    /// hides bottoni[j] and removes j, so two of the four wrong houses disappear.
    /// </summary>
    public void AttivaSuggerimento()
    {
        // Playing the clip backwards from its end hides the hint, and the speed of -1 also keeps
        // LoadRun from reversing it a second time.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();

        suggerimentoUsatoBody[corretti + errati] = true;

        List<int> arraySupporto = new List<int>();

        for (int i = 0; i < step[difficolta]; i++)
        {
            arraySupporto.Add(i + 1);
        }

        for (int i = 0; i < step[difficolta] / 2; i++)
        {
            arraySupporto.Remove(numeroScelto);
            int j = arraySupporto[Random.Range(0, arraySupporto.Count)];
            bottoni[j].SetActive(false);
            arraySupporto.Remove(j);
        }
    }

    /// <summary>
    /// Places the active houses at fixed slots in random order. Each randN is redrawn until it
    /// differs from all earlier draws, so together they form a random permutation of house indexes
    /// 1..step[difficolta].
    /// </summary>
    void InitPosizioni()
    {
        if (difficolta == 0)
        {
            if (step[difficolta] == 3)
            {
                // Integer Random.Range excludes its upper bound, so these draws are 1 to 3.
                int rand1 = Random.Range(1, 4);
                int rand2; do rand2 = Random.Range(1, 4); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 4); while (rand3 == rand1 || rand3 == rand2);

                bottoni[rand1].transform.position = new Vector2(-4, -2);
                bottoni[rand2].transform.position = new Vector2(0, -1.8f);
                bottoni[rand3].transform.position = new Vector2(4, -1);
            }

            else
            {
                int rand1 = Random.Range(1, 3);
                int rand2; do rand2 = Random.Range(1, 3); while (rand2 == rand1);
                bottoni[rand1].transform.position = new Vector2(-4, -2);
                bottoni[rand2].transform.position = new Vector2(0, -1.8f);
            }
        }

        else if (difficolta == 1)
        {
            if (step[difficolta] == 5)
            {
                int rand1 = Random.Range(1, 6);
                int rand2; do rand2 = Random.Range(1, 6); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 6); while (rand3 == rand1 || rand3 == rand2);
                int rand4; do rand4 = Random.Range(1, 6); while (rand4 == rand1 || rand4 == rand2 || rand4 == rand3);
                int rand5; do rand5 = Random.Range(1, 6); while (rand5 == rand1 || rand5 == rand2 || rand5 == rand3 || rand5 == rand4);

                bottoni[rand1].transform.position = new Vector2(-6, -4);
                bottoni[rand2].transform.position = new Vector2(-2, -4);
                bottoni[rand3].transform.position = new Vector2(2, -3.8f);
                bottoni[rand4].transform.position = new Vector2(-4, -2);
                bottoni[rand5].transform.position = new Vector2(0, -1.8f);
            }

            else
            {
                int rand1 = Random.Range(1, 4);
                int rand2; do rand2 = Random.Range(1, 4); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 4); while (rand3 == rand1 || rand3 == rand2);
                bottoni[rand1].transform.position = new Vector2(-4, -2);
                bottoni[rand2].transform.position = new Vector2(0, -1.8f);
                bottoni[rand3].transform.position = new Vector2(4, -1);
            }
        }
        else if (difficolta == 2)
        {
            if (step[difficolta] == 6)
            {
                int rand1 = Random.Range(1, 7);
                int rand2; do rand2 = Random.Range(1, 7); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 7); while (rand3 == rand1 || rand3 == rand2);
                int rand4; do rand4 = Random.Range(1, 7); while (rand4 == rand1 || rand4 == rand2 || rand4 == rand3);
                int rand5; do rand5 = Random.Range(1, 7); while (rand5 == rand1 || rand5 == rand2 || rand5 == rand3 || rand5 == rand4);
                int rand6; do rand6 = Random.Range(1, 7); while (rand6 == rand1 || rand6 == rand2 || rand6 == rand3 || rand6 == rand4 || rand6 == rand5);

                bottoni[rand1].transform.position = new Vector2(-6, -4);
                bottoni[rand2].transform.position = new Vector2(-2, -4);
                bottoni[rand3].transform.position = new Vector2(2, -3.8f);
                bottoni[rand4].transform.position = new Vector2(-4, -2);
                bottoni[rand5].transform.position = new Vector2(0, -1.8f);
                bottoni[rand6].transform.position = new Vector2(4, -1);
            }

            else
            {
                int rand1 = Random.Range(1, 5);
                int rand2; do rand2 = Random.Range(1, 5); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 5); while (rand3 == rand1 || rand3 == rand2);
                int rand4; do rand4 = Random.Range(1, 5); while (rand4 == rand1 || rand4 == rand2 || rand4 == rand3);

                bottoni[rand1].transform.position = new Vector2(-4, -2);
                bottoni[rand2].transform.position = new Vector2(0, -1.8f);
                bottoni[rand2].transform.position = new Vector2(-2, -4);
                bottoni[rand3].transform.position = new Vector2(2, -3.8f);
            }
        }

        else if (difficolta == 3)
        {
            if (step[difficolta] == 8)
            {
                // Eight houses use a lower row near y = -4 and an upper row between y = -2 and -1,
                // plus two outer slots at x = 5.5 and x = -7.5.
                int rand1 = Random.Range(1, 9);
                int rand2; do rand2 = Random.Range(1, 9); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 9); while (rand3 == rand1 || rand3 == rand2);
                int rand4; do rand4 = Random.Range(1, 9); while (rand4 == rand1 || rand4 == rand2 || rand4 == rand3);
                int rand5; do rand5 = Random.Range(1, 9); while (rand5 == rand1 || rand5 == rand2 || rand5 == rand3 || rand5 == rand4);
                int rand6; do rand6 = Random.Range(1, 9); while (rand6 == rand1 || rand6 == rand2 || rand6 == rand3 || rand6 == rand4 || rand6 == rand5);
                int rand7; do rand7 = Random.Range(1, 9); while (rand7 == rand1 || rand7 == rand2 || rand7 == rand3 || rand7 == rand4 || rand7 == rand5 || rand7 == rand6);
                int rand8; do rand8 = Random.Range(1, 9); while (rand8 == rand1 || rand8 == rand2 || rand8 == rand3 || rand8 == rand4 || rand8 == rand5 || rand8 == rand6 || rand8 == rand7);
                bottoni[rand1].transform.position = new Vector2(-6, -4);
                bottoni[rand2].transform.position = new Vector2(-2, -4);
                bottoni[rand3].transform.position = new Vector2(2, -3.8f);
                bottoni[rand7].transform.position = new Vector2(5.5f, -3.3f);
                bottoni[rand8].transform.position = new Vector2(-7.5f, -1.5f);
                bottoni[rand4].transform.position = new Vector2(-4, -2);
                bottoni[rand5].transform.position = new Vector2(0, -1.8f);
                bottoni[rand6].transform.position = new Vector2(4, -1);
            }

            else
            {
                int rand1 = Random.Range(1, 6);
                int rand2; do rand2 = Random.Range(1, 6); while (rand2 == rand1);
                int rand3; do rand3 = Random.Range(1, 6); while (rand3 == rand1 || rand3 == rand2);
                int rand4; do rand4 = Random.Range(1, 6); while (rand4 == rand1 || rand4 == rand2 || rand4 == rand3);
                int rand5; do rand5 = Random.Range(1, 6); while (rand5 == rand1 || rand5 == rand2 || rand5 == rand3 || rand5 == rand4);

                bottoni[rand1].transform.position = new Vector2(-6, -4);
                bottoni[rand2].transform.position = new Vector2(-2, -4);
                bottoni[rand3].transform.position = new Vector2(2, -3.8f);
                bottoni[rand4].transform.position = new Vector2(-4, -2);
                bottoni[rand5].transform.position = new Vector2(0, -1.8f);
            }
        }
    }

    /// <summary>
    /// One trial: draws the sequence, plays it with the plane, shows the houses and then opens
    /// input. When no trials remain, it darkens the screen and starts the upload instead.
    /// </summary>
    IEnumerator Run() 
    {
        if (quantità > 0) 
        {
            InitPosizioni();
            for (int i = 0; i < scelta.Length; i++)
            {
                // Resetting every slot to the sentinel keeps codes from an earlier trial out of
                // slots the current difficulty does not use.
                scelta[i] = 100;
            }

            if (difficolta >= 0)
            {
                // Each difficulty adds slots on top of the lower ones, giving 3, 5, 6 or 8
                // distinct codes from 1 to 8 to match step. Every draw repeats until its code
                // differs from each earlier slot.
                scelta[0] = Random.Range(1, 9);
                do scelta[1] = Random.Range(1, 9);
                while (scelta[1] == scelta[0]);
                do scelta[2] = Random.Range(1, 9);
                while (scelta[2] == scelta[1] || scelta[2] == scelta[0]);
            }
            if (difficolta >= 1)
            {
                do scelta[3] = Random.Range(1, 9);
                while (scelta[3] == scelta[1] || scelta[3] == scelta[0] || scelta[3] == scelta[2]);
                do scelta[4] = Random.Range(1, 9);
                while (scelta[4] == scelta[1] || scelta[4] == scelta[0] || scelta[4] == scelta[2] || scelta[4] == scelta[3]);
            }
            if (difficolta >= 2)
            {
                do scelta[5] = Random.Range(1, 9);
                while (scelta[5] == scelta[1] || scelta[5] == scelta[0] || scelta[5] == scelta[2] || scelta[5] == scelta[3] || scelta[5] == scelta[4]);
            }
            if (difficolta >= 3)
            {
                do scelta[6] = Random.Range(1, 9);
                while (scelta[6] == scelta[1] || scelta[6] == scelta[0] || scelta[6] == scelta[2] || scelta[6] == scelta[3] || scelta[6] == scelta[4] || scelta[6] == scelta[5]);
                do scelta[7] = Random.Range(1, 9);
                while (scelta[7] == scelta[1] || scelta[7] == scelta[0] || scelta[7] == scelta[2] || scelta[7] == scelta[3] || scelta[7] == scelta[4] || scelta[7] == scelta[5] || scelta[7] == scelta[6]);
            }
            // Compacts the used codes to the front; used slots are already contiguous from 0, so
            // the order equals scelta's.
            List<int> arraySupporto = new List<int>(){ 100, 100, 100, 100, 100, 100, 100, 100 };

            int index = 0;
            for (int i = 0; i < 8; i++)
            {
                if (scelta[i] != 100)
                {
                    arraySupporto[index] = scelta[i];
                    index++;
                }
            }

            // Position asked this trial, counted from 1: with step 5 it is 1 to 5. The correct
            // color is the code at scelta[numeroScelto - 1].
            numeroScelto = Random.Range(0, step[difficolta]) + 1;
            mongolfiera.transform.GetChild(0).GetComponent<TextMeshPro>().text = numeroScelto.ToString();

            posizione = new Vector2(0, 7);

            yield return new WaitForSeconds(1.5f);

            bottoni[0].SetActive(true);

            // Plays the sequence in order, with one tinted plane pass and its sound every five
            // seconds, skipping sentinels.
            for (int i = 0; i < arraySupporto.Count; i++)
            {
                if (arraySupporto[i] != 100)
                {
                    bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = colori[arraySupporto[i] - 1];
                    bottoni[0].transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    bottoni[0].GetComponent<AudioSource>().Play();
                    bottoni[0].GetComponent<Animation>().Play("Aereo");
                    yield return new WaitForSeconds(5);
                }
            }

            // Fisher–Yates shuffle of all eight entries, sentinels included. With n = 8, a random
            // index 0..7 swaps into slot 7, then 0..6 into slot 6, and so on. The % n changes
            // nothing because Next already returns a value below n.
            int n = arraySupporto.Count;
            System.Random rng = new System.Random();
            while (n > 1)
            {
                int k = (rng.Next(0, n) % n);
                --n;
                int value = arraySupporto[k];
                arraySupporto[k] = arraySupporto[n];
                arraySupporto[n] = value;
            }

            // House i + 1 takes the color of sequence slot i, so bottoni[numeroScelto] is the
            // correct house, while InitPosizioni has already scattered the houses on screen.
            for (int i = 0; i < step[difficolta]; i++)
            {
                bottoni[i + 1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = colori[scelta[i] - 1];
            }

            for (int i = 0; i < 8; i++)
            {
                bottoni[i + 1].transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
            }

            posizione = new Vector2(0, 7);

            yield return new WaitForSeconds(0.5f);

            // Counted once the sequence has played, so the trial now underway no longer counts as
            // remaining.
            quantità--;

            bottoni[0].SetActive(false);

            for (int i = 1; i < step[difficolta] + 1; i++)
            {
                // Forward speed undoes the reversal LoadRun left, so the house plays in and
                // LoadRun's speed != -1 check treats it as shown.
                bottoni[i].GetComponent<Animation>()["ApparizioneCasa"].speed = 1;
                bottoni[i].SetActive(true);
            }

            yield return new WaitForSeconds(1f);

            posizione = new Vector2(0, 3);

            yield return new WaitForSeconds(0.5f);

            // All eight colliders are enabled, and Update tests each one against the click.
            for (int i = 1; i < 9; i++)
            {
                bottoni[i].GetComponent<BoxCollider2D>().enabled = true;
            }  

            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }

            // The reaction timer starts only once the houses are clickable.
            treazione = 0;
            treazioneattivo = true;
        }

        else 
        {
            // Out of trials, so the screen is darkened with its first child hidden and the upload
            // starts.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            StartCoroutine(PostTE());
        }
    }

    /// <summary>
    /// Creates the session record with trial count, sequence length and hint flag, then passes the
    /// returned id to PostDE. The body is built by hand: every value is a quoted string, and
    /// prompt.ToString() gives True or False.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);

        RestClient client = new RestClient("https://apps.service.example/ted/edu/plane/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        string body = "{\n" +
        "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n" +
        "    \"quantita\": \"" + (corretti + errati).ToString() + "\",\n" +
        "    \"lunghezzaSequenza\": \"" + (step[difficolta]).ToString() + "\",\n" +
        "    \"suggerimentiConcessi\": \"" + prompt.ToString() + "\"\n" +
        "}";

        Debug.Log(body);

        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse response = null;

        // The request runs on a thread-pool task while the coroutine checks for completion each
        // frame, so rendering continues and response is read only after the task ends.
        Task t = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);

        if (response.IsSuccessful)
        {
            string idTE = JObject.Parse(response.Content)["id"].ToString();
            StartCoroutine(PostDE(idTE));
        }

        else
        {
            caricamento.SetActive(false);
            // The retry receives a new, unstarted PostTE enumerator, which the popup button
            // starts.
            IEnumerator cor = PostTE();
            StartCoroutine(ApriPopupRiprova(cor));
        }
    }

    /// <summary>
    /// Binds the popup's child(2) button to the given coroutine. RemoveAllListeners runs first so
    /// an earlier failure's coroutine is not started as well.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });

        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }


    /// <summary>
    /// Uploads one record per finished trial under the session id as a JSON array. Commas separate
    /// the items, so with three trials items 1 and 2 end with a comma and item 3 does not. onset
    /// and tr both carry the same millisecond time.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);

        RestClient client = new RestClient("https://apps.service.example/ted/edu/plane/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        string body = "" +
        "  [\n";

        for (int i = 0; i < corretti + errati; i++)
        {
            body +=
                "    {\n" +
                "    \"numEsercizio\": \"" + (i + 1).ToString() + "\",\n" +
                "    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i].ToString() + "\",\n" +
                "    \"corretto\": \"" + correttoUsatoBody[i].ToString() + "\",\n" +
                "    \"onset\": \"" + listaTreazione[i].ToString() + "\",\n" +
                "    \"tr\": \"" + listaTreazione[i].ToString() + "\"\n" +
                "    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        }

        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);

        // The summary is stored in GestoreFunzioneEsecutiva.risultati before the scene switch; 7
        // correct of 10 with times summing to 12345 ms reports 7/10 and 1234ms.
        if (response.IsSuccessful)
        {
            GestoreFunzioneEsecutiva.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString() + "\n" +
                "Tempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count).ToString() + "ms";
            SceneManager.LoadScene("FunzioneEsecutiva");
        }

        else
        {
            caricamento.SetActive(false);
            // A retry rebuilds the whole body from the same counters and reuses the session id.
            IEnumerator cor = PostDE(idTE);
            StartCoroutine(ApriPopupRiprova(cor));
        }
    }
    /// <summary>
    /// Each frame eases the balloon toward posizione, advances the reaction timer and handles a
    /// click on a house.
    /// </summary>
    private void Update()
    {
        // Lerp by 5 * deltaTime closes about 8% of the remaining gap per frame at 60 fps (5/60),
        // which gives an ease-out rather than a fixed speed.
        mongolfiera.transform.position = Vector2.Lerp(mongolfiera.transform.position, posizione, 5f * Time.deltaTime);

        if (treazioneattivo)
        {
            treazione += Time.deltaTime;
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            for (int i = 1; i < 9; i++)
            {
                // The mouse position is converted to world space with the assigned camera and
                // tested against each house's collider.
                if (bottoni[i].GetComponent<BoxCollider2D>().OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    bottoni[i].GetComponent<Animation>().Play("ClickCasa");

                    for (int j = 1; j < 9; j++)
                    {
                        // Disabling every collider blocks further answers until Run enables them
                        // again for the next trial.
                        bottoni[j].GetComponent<BoxCollider2D>().enabled = false;
                    }

                    // A click is correct when the house's color equals the palette entry for the
                    // code at the asked position; codes are distinct, so only one house can match.
                    if (bottoni[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color == colori[scelta[numeroScelto - 1] - 1])
                    {
                        // Started by name, with the bool passed as its argument.
                        StartCoroutine("LoadRun", true);
                    }

                    else
                    {
                        StartCoroutine("LoadRun", false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reaction times in whole milliseconds, one per finished trial in order, read by both
    /// summaries and by PostDE.
    /// </summary>
    List<int> listaTreazione = new List<int>();

    /// <summary>
    /// Closes a trial: stops the timer, records time and outcome, hides the hint and houses, then
    /// starts the next Run.
    /// </summary>
    IEnumerator LoadRun(bool ColoreScelto)
    {
        treazioneattivo = false;

        // The cast truncates, so 1.2345 s is stored as 1234 ms.
        listaTreazione.Add((int)(treazione * 1000));

        posizione = new Vector2(0, 7);
        if (ColoreScelto)
        {
            // Written before corretti++ so the index is this trial's, equal to the number of
            // trials finished before it.
            correttoUsatoBody[corretti + errati] = true;
            corretti++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
        }
        else
        {
            errati++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
        }

        if (prompt)
        {
            // Skips the reversal when AttivaSuggerimento has already hidden the hint, which would
            // otherwise replay the hide.
            if (animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                animazioneSuggerimento.Play();
            }
        }

        GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(2);

        for (int i = 1; i < step[difficolta] + 1; i++)
        {
            // Houses whose clip is already reversed are only deactivated without waiting. The
            // others reverse one after another, each waiting for its clip length.
            if (bottoni[i].GetComponent<Animation>()["ApparizioneCasa"].speed != -1)
            {
                bottoni[i].GetComponent<Animation>()["ApparizioneCasa"].speed = -1f;
                bottoni[i].GetComponent<Animation>()["ApparizioneCasa"].time = bottoni[i].GetComponent<Animation>()["ApparizioneCasa"].length;
                bottoni[i].GetComponent<Animation>().Play();
                yield return new WaitForSeconds(bottoni[i].GetComponent<Animation>()["ApparizioneCasa"].length);
            }

            bottoni[i].SetActive(false);
        }
        // Started by name; Run either plays the next trial or begins the upload.
        StartCoroutine("Run");
    }
}
