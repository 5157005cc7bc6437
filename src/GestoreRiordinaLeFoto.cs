/*
 * Runs one session of a photo-ordering exercise, in which the player drags scrambled photos into
 * frames in time order. Awake reads the session settings from a persistent JSON text object, lays
 * out the frames and starts Run. Run deals out one round at a time, and LoadRun grades that round
 * and then calls Run again, so the two alternate until the round count in quantità reaches zero.
 * Per-round results are kept in parallel lists and arrays indexed by corretti + errati. PostTE and
 * PostDE upload a summary and then the per-round detail, and both return to the parameter scene.
 */
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreRiordinaLeFoto : MonoBehaviour
{
    public GameObject[] Cornice;
    public GameObject[] Foto;
    public SpriteRenderer bambina;

    /// <summary>
    /// Rounds still to play. Run decrements it once per round and ends the session when it reaches
    /// zero.
    /// </summary>
    private int quantità;
    private int corretti;
    private int errati;
    public Scurisci scurisci;

    public int numeroDiFoto;
    public int posizionate;
    public GameObject maincamera;
    public GameObject gestore;
    public GameObject popUpRiprova;
    public GameObject caricamento;

    /// <summary>
    /// Reaction time of each graded round, in whole milliseconds, appended by LoadRun.
    /// </summary>
    private List<int> listaTreazione = new List<int>();
    public List<int> listaOnset = new List<int>();
    public float onset;
    private float treazione;
    public bool onsetattivo;
    private bool treazioneattivo;
    private bool prompt;

    public Animation animazioneSuggerimento;

    /// <summary>
    /// Per-round flags, sized to the starting quantità and indexed by corretti + errati (the index
    /// of the round in progress). PostDE reads them when it builds the upload.
    /// </summary>
    private bool[] suggerimentoUsatoBody;
    private bool[] correttoUsatoBody;

    /// <summary>
    /// Reset to zeros by Run each round and read by IsSorted. Any slot still at zero makes the
    /// round count as wrong.
    /// </summary>
    public int[] ordine;

    /// <summary>
    /// Sequence offset of the previous round, so Run never deals the same photo set twice in a row.
    /// </summary>
    private int vecchiaSequenza;
    /// <summary>
    /// Both timers add real seconds each frame while their flag is set. They are converted to
    /// milliseconds only when recorded.
    /// </summary>
    private void Update()
    {
        if (onsetattivo)
            onset += Time.deltaTime;
        if (treazioneattivo)
            treazione += Time.deltaTime;
    }
    private void Awake()
    {

        // An aspect ratio under 1.4 (for example 4:3 = 1.33) enlarges the view so all frames fit
        // on narrower screens.
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6f;
        }
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.fieldOfView = 63f;
        }
        // The parameter scene leaves this object behind, and Instantiate gives it the "(Clone)"
        // suffix.
        JObject json = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

        // The retry popup's other button abandons the upload, stores the summary and goes back.
        // The averages use integer division.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            GestoreRiordinaLeFotoParametri.risultati = $"Esercizi corretti: {corretti}/{corretti + errati}\n" +
                $"Onset medio: {listaOnset.Sum()/listaOnset.Count}ms\n" +
                $"Tempo di reazione medio: {listaTreazione.Sum()/listaTreazione.Count}ms";
            SceneManager.LoadScene("RiordinaLeFotoParametri");
        });

        // The setting holds a dropdown index, so 0, 1 and 2 become 2, 3 and 4 photos.
        numeroDiFoto = int.Parse(json["numeroDiFoto"].ToString())+2;
        quantità = int.Parse(json["quantità"].ToString());
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];

        prompt = json["prompt"].ToString() == "1";

        // Any count other than 2 or 3 uses the four-frame layout. Each photo is then placed below
        // its frame at y = -2.
        if (numeroDiFoto == 2)
        {
            Cornice[0].transform.position = new Vector2(-4f, 2.5f);
            Cornice[1].transform.position = new Vector2(0f, 2.5f);
        }
        else if (numeroDiFoto == 3)
        {
            Cornice[0].transform.position = new Vector2(-5.5f, 2.5f);
            Cornice[1].transform.position = new Vector2(-2f, 2.5f);
            Cornice[2].transform.position = new Vector2(1.5f, 2.5f);
        }
        else
        {
            Cornice[0].transform.position = new Vector2(-6.25f, 2.5f);
            Cornice[1].transform.position = new Vector2(-3.5f, 2.5f);
            Cornice[2].transform.position = new Vector2(-0.75f, 2.5f);
            Cornice[3].transform.position = new Vector2(2f, 2.5f);
        }
        for (int i = 0; i < numeroDiFoto; i++)
        {
            Foto[i].transform.position = new Vector2(Cornice[i].transform.position.x, -2f);
            Foto[i].SetActive(true);
            Cornice[i].SetActive(true);
        }
        StartCoroutine(Run());
    }

    /// <summary>
    /// Plays the hint appearance animation in reverse to hide the hint button, and marks the
    /// current round as hinted. It then shakes the photo whose name equals the index of the first
    /// frame still named "true". Run sets every frame to that name at the start of each round.
    /// </summary>
    public void AttivaSuggerimento()
    {
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length; ;
        animazioneSuggerimento.Play();
        suggerimentoUsatoBody[corretti+errati] = true;
        for (int i = 0; i < numeroDiFoto; i++)
            if (bool.Parse(Cornice[i].name))
            {
                GameObject.Find(i.ToString()).GetComponent<Animation>().Play("AnimazioneSuggerimento");
                break;
            }

    }
    IEnumerator Run()
    {

        bambina.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Storia/RiordinaLeFoto/Bambina0");



        // Each round picks a set offset of 10 to 290 in steps of 10. It then takes numeroDiFoto
        // consecutive values modulo 4, starting at a random value from 0 to 3. For example, with a
        // start of 3 and three photos, the values are [3,0,1], which sort to [0,1,3].
        if (quantità > 0)
        {
            ordine = new int[numeroDiFoto];
            yield return new WaitForSeconds(1f);
            int sequenza;
            do
            {
                sequenza = UnityEngine.Random.Range(1, 30) * 10;
            } while (vecchiaSequenza == sequenza);

            vecchiaSequenza = sequenza;
            List<int> elementi = new List<int>();
            int num = UnityEngine.Random.Range(0, 4);
            for (int i = 0; i < numeroDiFoto; i++)
            {

                elementi.Add((num + i) % 4);
            }
            List<int> elementi2 = elementi.OrderBy(i => i).ToList();
            for (int i = 0; i < numeroDiFoto; i++)
            {
                // Each photo takes one remaining value at random. Its name becomes that value's
                // rank in the sorted list, so names run from 0 to numeroDiFoto-1 in the correct
                // order. The sprite file is the value plus the offset, for example 3 + 120 loads
                // "123".
                int casuale = elementi[UnityEngine.Random.Range(0, elementi.Count)];
                Foto[i].name = elementi2.IndexOf(casuale).ToString();
                elementi.Remove(casuale);
                casuale += sequenza;


                Foto[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Storia/RiordinaLeFoto/Alternative/" + casuale.ToString());
                Cornice[i].name = "true";
                Foto[i].GetComponent<Animation>()["Apparizione"].time = 0;
                Foto[i].GetComponent<Animation>()["Apparizione"].speed = 1;
                Foto[i].GetComponent<Animation>().Play("Apparizione");
                Foto[i].GetComponent<BoxCollider2D>().enabled = true;
            }

            // Both timers restart from zero and the placement counter resets once the photos are
            // dealt.
            quantità--;
            treazione = 0;
            treazioneattivo = true;
            onset = 0;
            onsetattivo = true;
            posizionate = 0;
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }

        }
        else
        {
            // With no rounds left, the session ends here with the summary. No upload is made on
            // this path.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            GestoreRiordinaLeFotoParametri.risultati = $"Esercizi corretti: {corretti}/{corretti + errati}\n" +
                $"Onset medio: {listaOnset.Sum() / listaOnset.Count}ms\n" +
                $"Tempo di reazione medio: {listaTreazione.Sum() / listaTreazione.Count}ms";
            SceneManager.LoadScene("RiordinaLeFotoParametri");
        }
    }
    /// <summary>
    /// Uploads the session summary. The request runs on a worker task, and the coroutine polls it
    /// each frame, so the game loop is not blocked. On success, the id in the response chains into
    /// PostDE. On failure, the user is offered a retry that runs a fresh PostTE.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        RestClient client = new RestClient($"https://apps.scuolaonline.example/ted/edu/snowman/esercizio");
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", TEDAppData.CallKey);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        string data =
            "{\n    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n" +
            "    \"quantita\": \"" + (corretti + errati).ToString() + "\",\n" +
            "    \"suggerimentiConcessi\": \"" + prompt + "\"\n" +
            "}";
        
        Debug.Log(data);
        request.AddParameter("application/json", data, ParameterType.RequestBody);
        RestResponse response = null;
        Task task = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => task.IsCompleted);
        if (response.IsSuccessful)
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
    /// Replaces any earlier handler on the retry button, so one click starts exactly one new upload
    /// attempt. It also delays the popup briefly before showing it.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }
    /// <summary>
    /// Sends one JSON object per completed round. A comma goes after every object except the last.
    /// This needs listaOnset and listaTreazione to hold at least corretti + errati entries.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        RestClient client = new RestClient($"https://apps.scuolaonline.example/ted/edu/snowman/dati/{idTE}/new");
        Debug.Log($"https://apps.scuolaonline.example/ted/edu/snowman/dati/{idTE}/new");
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", TEDAppData.CallKey);
        RestResponse response = null;
        string data = "  [\n";
        for (int i = 0; i < corretti + errati; i++)
        {

            data += "    {\n" +
            "    \"numEsercizio\": \"" + (i + 1) + "\",\n" +
            "    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i] + "\",\n" +
            "    \"corretto\": \"" + correttoUsatoBody[i] + "\",\n" +
            "    \"onset\": \"" + listaOnset[i] + "\",\n" +
            "    \"tr\": \"" + this.listaTreazione[i] + "\"\n" +
            "    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        }
        data += "  ]";
        Debug.Log(data);
        request.AddParameter("application/json", data, ParameterType.RequestBody);
        Task task = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => task.IsCompleted);
        Debug.Log(response.Content);

        if (response.IsSuccessful)
        {
            GestoreRiordinaLeFotoParametri.risultati = $"Esercizi corretti: {corretti}/{corretti + errati}\n" +
                $"Onset medio: {listaOnset.Sum() / listaOnset.Count}ms\n" +
                $"Tempo di reazione medio: {listaTreazione.Sum() / listaTreazione.Count}ms";
            SceneManager.LoadScene("RiordinaLeFotoParametri");
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    /// <summary>
    /// Grades the round just finished. It disables dragging, hides the hint button if it is
    /// showing, and records the reaction time.
    /// </summary>
    public IEnumerator LoadRun()
    {

        for (int i = 0; i < numeroDiFoto; i++)
        {
            Foto[i].GetComponent<BoxCollider2D>().enabled = false;
        }
        if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }

        treazioneattivo = false;
        listaTreazione.Add((int)(treazione * 1000));
        // The result is written into correttoUsatoBody before corretti is incremented, so the
        // index still points at this round.
        if (IsSorted(ordine))
        {
            correttoUsatoBody[corretti + errati] = true;
            corretti++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            bambina.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Storia/RiordinaLeFoto/BambinaCorretta");
            GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(1f);
        }
        else
        {
            errati++;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            bambina.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Storia/RiordinaLeFoto/BambinaErrata");
            GetComponent<AudioSource>().Play();
            bambina.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(bambina.GetComponent<Animation>()["AnimazioneErrore"].length);
            bambina.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Storia/RiordinaLeFoto/Bambina0");

            // After a wrong answer, each photo shows its correct position as its rank + 1 followed
            // by "°", for 2 seconds.
            for (int i = 0; i < numeroDiFoto; i++)
            {
                Foto[i].transform.GetChild(0).GetComponent<TextMesh>().text = (int.Parse(Foto[i].name) + 1).ToString() + "°";
                Foto[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(2f);
        }
        for (int i = 0; i < numeroDiFoto; i++)
        {
            Foto[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        for (int i = 0; i < numeroDiFoto; i++)
        {
            // Plays the appearance animation in reverse from its end. The wait reads Foto[0]'s
            // clip time just after Play, which is about the clip length.
            Foto[i].GetComponent<Animation>()["Apparizione"].time = Foto[i].GetComponent<Animation>()["Apparizione"].length;
            Foto[i].GetComponent<Animation>()["Apparizione"].speed = -1;
            Foto[i].GetComponent<Animation>().Play("Apparizione");
        }
        yield return new WaitForSeconds(Foto[0].GetComponent<Animation>()["Apparizione"].time);
        for (int i = 0; i < numeroDiFoto; i++)
        {
            // Photos return to their starting spots and lose their placed state before Run deals
            // the next round.
            Foto[i].transform.position = Foto[i].GetComponent<Foto>().posizioneiniziale;
            Foto[i].GetComponent<Foto>().posizionato = false;
        }


        StartCoroutine(Run());
    }

    /// <summary>
    /// Fails if any slot is still zero. Otherwise it checks that the first numeroDiFoto entries
    /// never decrease, for example [1,2,3] passes and [2,1,3] fails.
    /// </summary>
    private bool IsSorted(int[] arr)
    {
        if (arr.Contains(0)) return false;
        for (int i = 1; i < numeroDiFoto; i++)
        {
            if (arr[i - 1] > arr[i])
            {
                return false;
            }
        }
        return true;
    }
}
