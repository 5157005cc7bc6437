using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreValutazioneStileApprendimento : MonoBehaviour
{
    public Animation Toast;
    public Text testoDomanda;
    public Text[] testoAlternativeDomande;
    public GameObject PopUpAnnullaConferma;
    public GameObject ScenaMostraDomande;

    public GameObject caricamento;
    GameObject alternativaSelezionata;
    
    public Button indietroButton;
    public Button avantiDomandaButton;
    EventSystem eventi;
    
    Studente studenteSelezionato;

    public Dropdown dropdownMateria;
    public Dropdown dropdownDifficolta;
    public InputField inputfieldArgomento;
    public Text testoNessunQuestionario;
    public Text testoPercentualiValutazione;
    public Text testoCompilaICampi;
    public Text testoMaterialeDidattico;

    public GameObject contentPercentualiValutazioni;
    public GameObject contentMaterialeDidattico;

    public GameObject scenaValutazione;
    public GameObject scenaQuestionario;
    public GameObject scenaGeneraMaterialeDidattico;

    
    public GameObject PopUpPin;

    public GameObject PopUpRiprova;

    public Button svolgiQuestionario;
    public Button generaMaterialeDidattico;
    public Button generaRichiestaChatGPTButton;
    public Button indietroTopBarButton;


    public TextMeshProUGUI titoloValutazione;

    const string QuestionarioUrl = "https://apps.scuola.example/ted/eduard/questionario";
    /// <summary>
    /// Stili, CampiStili and DomandePerStile are parallel arrays: index i refers to the same style
    /// in all three, and their order also defines the areas in DimensioniAree.
    /// </summary>
    static readonly string[] Stili =
    {
        "visivo verbale",
        "visivo non verbale",
        "uditivo",
        "cinestetico",
        "analitico",
        "globale",
        "individuale",
        "di gruppo"
    };

    static readonly string[] CampiStili =
    {
        "stile_visivo_verbale",
        "stile_visivo_non_verbale",
        "stile_uditivo",
        "stile_cinestetico",
        "stile_analitico",
        "stile_globale",
        "stile_individuale",
        "stile_di_gruppo"
    };

    // Numeri delle domande, dall'1 al 40.
    static readonly int[][] DomandePerStile =
    {
        new[] { 5, 8, 15, 34, 40 },
        new[] { 4, 12, 21, 26, 29 },
        new[] { 10, 14, 32, 36, 39 },
        new[] { 1, 7, 17, 22, 31 },
        new[] { 6, 13, 20, 24, 28 },
        new[] { 2, 9, 27, 35, 38 },
        new[] { 3, 16, 18, 25, 37 },
        new[] { 11, 19, 23, 30, 33 }
    };

    /// <summary>
    /// Consecutive group sizes over Stili: area A holds styles 0 to 3, B holds 4 and 5, C holds 6
    /// and 7. They must sum to Stili.Length. The DescriviPreferenze calls in ConfermaPopUpPin
    /// repeat these same offsets.
    /// </summary>
    static readonly int[] DimensioniAree = { 4, 2, 2 };
    static readonly string[] CampiAree = { "area_a", "area_b", "area_c" };
    string id_questionario = "";
    Func<IEnumerator> operazioneDaRiprovare;
    InputField campoPin;
    bool salvataggioInCorso;
    bool generazioneInCorso;
    /// <summary>
    /// Set after a failed create so the next attempt first asks the server whether the record was
    /// stored anyway. This avoids posting a second record.
    /// </summary>
    bool verificaPrimaDiCreare;

    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Scores in hundredths of a percent (6000 means 60.00%). The field stays null until a result
    /// is loaded or saved, and material generation is blocked while it is null.
    /// </summary>
    int[] percentualiInCentesimi;

    //Scena Mostra Domande
    int nDomandaAttuale = 0; //domanda attuale
    string[] listaDomande = {  "Quando studio, se sottolineo o evidenzio parole e frasi mi concentro di più.",
                                    "Mi piace lavorare senza pianificare tutto all'inizio, ma 'aggiustando il tiro' man mano che procedo.",
                                    "Preferisco che l'insegnante ci assegni lavori che ognuno di noi possa poi svolgere come preferisce.",
                                    "Mi risulta difficile capire un termine o un concetto se non mi vengono dati degli esempi.",
                                    "Mi confondono grafici e diagrammi che non sono accompagnati da spiegazioni scritte.",
                                    "Preferisco i lavori da svolgere passo per passo, completando un compito prima di iniziare il successivo.",
                                    "Ricordo meglio un argomento se posso fare un'esperienza diretta, per esempio facendo un esperimento di laboratorio, costruendo un modello, facendo una ricerca, ecc.",
                                    "Preferisco imparare leggendo un libro piuttosto che ascoltando una lezione.",
                                    "Sono soddisfatto se di un argomento capisco le idee generali, senza considerare i particolari.",
                                    "Capisco meglio un argomento parlandone o discutendone con qualcuno piuttosto che soltanto leggendo un testo.",
                                    "Mi piace lavorare in gruppo.",
                                    "Quando studio su un libro imparo di più guardando figure, grafici e mappe piuttosto che leggendo il testo scritto.",
                                    "Se devo raccontare o riferire qualcosa mi soffermo molto sui dettagli.",
                                    "Riesco facilmente a seguire qualcuno che parla anche se non lo guardo in faccia.",
                                    "Capisco meglio le istruzioni di un compito se mi sono presentate per iscritto.",
                                    "Se si deve lavorare a gruppi, preferisco che sia l'insegnante a decidere come formare i gruppi.",
                                    "Durante una lezione o una discussione scrivere o disegnare qualcosa mi aiuta a concentrarmi.",
                                    "Imparo e ricordo di più quando studio da solo.",
                                    "In un lavoro di gruppo preferisco che l'insegnante ci lasci liberi di distribuirci i compiti all'interno del gruppo.",
                                    "Organizzo il mio tempo, sia nello studio che nelle altre attività.",
                                    "Quando leggo un testo mi creo mentalmente delle immagini sulla storia, i personaggi o le idee.",
                                    "Quando studio ho bisogno di pause frequenti e di movimento fisico.",
                                    "Alla fine di un lavoro di gruppo mi sento di avere imparato di più che se avessi lavorato da solo.",
                                    "Preferisco gli esercizi con una sola soluzione o risposta piuttosto che gli esercizi più aperti e creativi.",
                                    "Quando in classe lavoro con un compagno o in gruppo ho la sensazione di perdere tempo.",
                                    "Mi risulta più facile ricordare figure e illustrazioni in un libro se sono stampate a colori vivaci.",
                                    "Imparo meglio se parto da una visione generale dell'insieme piuttosto che da dettagli e aspetti specifici.",
                                    "Preferisco che una regola o una teoria mi venga chiaramente spiegata prima di applicarla in esempi ed esercizi.",
                                    "Per capire un testo che sto studiando mi aiuto facendo disegni e diagrammi.",
                                    "Imparo di più durante le lezioni in classe che studiando a casa.",
                                    "Non mi piace leggere o ascoltare le istruzioni per un compito; preferirei cominciare subito a lavorarci.",
                                    "Capisco meglio le istruzioni di un compito se mi vengono spiegate a voce e non soltanto fornite per iscritto.",
                                    "Se un compito deve essere svolto a gruppi, preferisco che siano gli studenti stessi a decidere come formare i gruppi.",
                                    "Prendo appunti durante le spiegazioni dell'insegnante e le discussioni in classe e li rileggo poi per conto mio.",
                                    "Mi risulta abbastanza facile sintetizzare ciò che è stato detto in una discussione.",
                                    "Quando studio mi concentro di più se leggo o ripeto a voce alta.",
                                    "Imparo di più a casa che in classe.",
                                    "Se devo decidere se qualcosa è giusto o corretto, mi baso più sull'istinto che sulla logica.",
                                    "Preferisco imparare vedendo un video o ascoltando una cassetta piuttosto che leggendo un libro.",
                                    "Quando studio su un libro prendo appunti o faccio riassunti." };
    /// <summary>
    /// -1 marks an unanswered question; otherwise the value is the index 0 to 3 of the chosen
    /// alternative.
    /// </summary>
    int[] listaRisposte = Enumerable.Repeat(-1, 40).ToArray();

    void Awake()
    {
        // 60 fps is the frame-rate target for the whole app, not only for this scene.
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;

        // Each listener wraps a method call so the handler is resolved when clicked; the four
        // answer buttons below differ only in the index they pass.
        indietroButton.onClick.AddListener(() =>
        {
            CambiaScenaIndietroQuestionario();
        });

        avantiDomandaButton.onClick.AddListener(() =>
        {
            ProssimaDomanda();
        });

        // Child 1 of the confirm popup only closes it, while child 2 also leaves the questionnaire
        // and returns to the evaluation view.
        PopUpAnnullaConferma.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
       {
           StartCoroutine(WaitChiudi());
       });

        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
            StartCoroutine(ApriScenaValutazione());
        });

        testoAlternativeDomande[0].transform.parent.GetComponent<Button>().onClick.AddListener(() =>
       {
           SelezionaDomanda(testoAlternativeDomande[0].transform.parent.gameObject);
       });

        testoAlternativeDomande[1].transform.parent.GetComponent<Button>().onClick.AddListener(() =>
       {
           SelezionaDomanda(testoAlternativeDomande[1].transform.parent.gameObject);
       });

        testoAlternativeDomande[2].transform.parent.GetComponent<Button>().onClick.AddListener(() =>
       {
           SelezionaDomanda(testoAlternativeDomande[2].transform.parent.gameObject);
       });

        testoAlternativeDomande[3].transform.parent.GetComponent<Button>().onClick.AddListener(() =>
       {
           SelezionaDomanda(testoAlternativeDomande[3].transform.parent.gameObject);
       });
        
       // Closing the retry popup drops the pending operation, so a later Riprova call does
       // nothing.
       PopUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
       {
           operazioneDaRiprovare = null;
           StartCoroutine(WaitChiudi());
       });

       PopUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
       {
           StartCoroutine(Riprova());
       });

       // Child 1 of the PIN popup must be an InputField; its content type is forced to Password
       // here, so the prefab setting does not matter.
       campoPin = PopUpPin.transform.GetChild(1).GetComponent<InputField>();
       campoPin.contentType = InputField.ContentType.Password;

       PopUpPin.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
       {
            chiudPopUpPin();
       });

       PopUpPin.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
       {
           ConfermaPopUpPin();
       });

       // Find returns null when no student matches, and the greeting text below then throws; a
       // student must be selected before this scene loads.
       studenteSelezionato = GestoreInterfaccia.listaStudenti.Find(x => x.Id == GestoreInterfaccia.idStudenteSelezionato);
        svolgiQuestionario.onClick.AddListener(() =>
       {
           StartCoroutine(ApriScenaQuestionario());
       });

       generaMaterialeDidattico.onClick.AddListener(() =>
       {
            StartCoroutine(ApriScenaGeneraMaterialeDidattico());
       });

        indietroTopBarButton.onClick.AddListener(() =>
       {
           IndietroButtonClick();
       });

       generaRichiestaChatGPTButton.onClick.AddListener(() => 
       { 
           StartCoroutine(GeneraRichiestaChatGPTButtonClick()); 
       });

       testoNessunQuestionario.text = studenteSelezionato.Nome + " " + studenteSelezionato.Cognome + "\nnon ha ancora svolto\nil questionario";
       // The saved result is downloaded once, on Awake; the "take questionnaire" button stays
       // disabled until the download succeeds.
       StartCoroutine(ScaricaQuestionario());
    }

    void Start()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(svolgiQuestionario.transform.parent.GetChild(0).GetComponent<RectTransform>());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PopUpAnnullaConferma.activeSelf == true)
            {
                StartCoroutine(WaitChiudi());
            }
        }
    }

    /// <summary>
    /// Only one alternative is highlighted at a time: the previous one is returned to the base
    /// colour before the new one takes the highlight colour.
    /// </summary>
    void SelezionaDomanda(GameObject domandaSelezionataGameobject)
    {
        if (alternativaSelezionata != null)
        {
            alternativaSelezionata.GetComponent<Image>().color = new Color32(18,53,91,255);
        }
        domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(255,146,3,255);
        alternativaSelezionata = domandaSelezionataGameobject;
    }

    IEnumerator ApriPopupAnnullaConferma()
    {
        yield return new WaitForSeconds(0.05f);

        PopUpAnnullaConferma.GetComponentInChildren<Text>().text = "Sei sicuro di voler perdere\ntutti i tuoi progressi?";
        ScurisciSfondo.Attiva(true);
        PopUpAnnullaConferma.SetActive(true);
    }

    void CambiaScenaIndietroQuestionario(){
        if (salvataggioInCorso)
        {
            return;
        }
        // Nothing to lose on the first question with no saved answer, so the view goes back
        // without asking.
        if(nDomandaAttuale == 0 && listaRisposte[0] == -1)
        {
            StartCoroutine(ApriScenaValutazione());        
        }else
        {
            if(nDomandaAttuale == 0)
            {
                //Aprire popup annulla conferma
                StartCoroutine(ApriPopupAnnullaConferma());
            }else
            {
                PrecedenteDomanda();
            }
        }
    }

    void ProssimaDomanda()
    {
        if (salvataggioInCorso)
        {
            return;
        }
        if(alternativaSelezionata == null)
        {
            MostraToast("Per proseguire è necessario scegliere una tra le alternative proposte");
            return;
        }
        // The alternative GameObjects are named "0" to "3"; the name is their answer index and
        // must match the order of testoAlternativeDomande.
        listaRisposte[nDomandaAttuale] = int.Parse(alternativaSelezionata.name);

        // The answer to question 40 is stored before saving, so the save check sees all 40 answers
        // filled.
        if(nDomandaAttuale >= 39)
        {
            StartCoroutine(SalvaQuestionario());
            return;
        }

        alternativaSelezionata.GetComponent<Image>().color = new Color32(18,53,91,255);
        alternativaSelezionata = null;
        
        nDomandaAttuale++;

        // A stored answer means the student came back here with Indietro, so the earlier choice is
        // restored.
        if (listaRisposte[nDomandaAttuale] != -1)
        {
            alternativaSelezionata = testoAlternativeDomande[listaRisposte[nDomandaAttuale]].transform.parent.gameObject;
            alternativaSelezionata.GetComponent<Image>().color = new Color32(255,146,3,255);
        }

        if(nDomandaAttuale >= 39)
        {
            avantiDomandaButton.GetComponentInChildren<Text>().text = "Termina";
        }

        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda "+(nDomandaAttuale+1).ToString()+"/40";
        testoDomanda.text = listaDomande[nDomandaAttuale];
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
        // A value of 1 scrolls the vertical scrollbar to the top, so each new question starts from
        // its first line.
        testoDomanda.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    void PrecedenteDomanda()
    {
        if(alternativaSelezionata != null)
        {
            listaRisposte[nDomandaAttuale] = int.Parse(alternativaSelezionata.name);
        }
        if (alternativaSelezionata != null)
        {
            alternativaSelezionata.GetComponent<Image>().color = new Color32(18,53,91,255);
            alternativaSelezionata = null;
        }

        nDomandaAttuale--;

        // The previous question was answered, because moving forward requires a choice, so its
        // value is never -1 here.
        alternativaSelezionata = testoAlternativeDomande[listaRisposte[nDomandaAttuale]].transform.parent.gameObject;
        alternativaSelezionata.GetComponent<Image>().color = new Color32(255,146,3,255);

        // Stepping back from question 40 (index 39) to 39 restores the "Avanti" label that
        // ProssimaDomanda replaced with "Termina".
        if(nDomandaAttuale == 38)
        {
            avantiDomandaButton.GetComponentInChildren<Text>().text = "Avanti";
        }

        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda "+(nDomandaAttuale+1).ToString()+"/40";
        testoDomanda.text = listaDomande[nDomandaAttuale];
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
        testoDomanda.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }


    /// <summary>
    /// The EventSystem is disabled for 0.05 s so the tap that closed the popup cannot also reach
    /// the controls behind it.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        //Disabilita input esterni temporaneamente
        eventi.enabled = false;

        yield return new WaitForSeconds(0.05f);

        //Riabilita input
        eventi.enabled = true;

        // Only one popup is closed per call, and the retry popup is checked first.
        if (PopUpRiprova.activeSelf)
        {
            PopUpRiprova.SetActive(false);
        }
        else if(PopUpAnnullaConferma.activeSelf)
        {
            PopUpAnnullaConferma.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

    void IndietroButtonClick()
    {
        // Leaving during generation is blocked, so the async result cannot write into a view that
        // has already been reset.
        if (generazioneInCorso)
        {
            return;
        }
        if(scenaValutazione.activeSelf == true)
        {
            SceneManager.LoadScene("Interfaccia");
        } else if (scenaGeneraMaterialeDidattico.activeSelf == true){
            scenaGeneraMaterialeDidattico.SetActive(false);

            if(contentMaterialeDidattico.activeSelf == true)
            {
                contentMaterialeDidattico.SetActive(false);
                testoMaterialeDidattico.text = "";
                testoCompilaICampi.gameObject.SetActive(true);
            }

            inputfieldArgomento.text = "";
            dropdownDifficolta.value = 0;
            dropdownMateria.value = 0;

            scenaValutazione.SetActive(true);
        }
    }

    IEnumerator ScaricaQuestionario()
    {
        caricamento.SetActive(true);
        svolgiQuestionario.interactable = false;

        string url = QuestionarioUrl + "/" + Uri.EscapeDataString(studenteSelezionato.Id);
        Task<RestResponse> operazione = EseguiRichiestaQuestionario(url, Method.Get);
        yield return new WaitUntil(() => operazione.IsCompleted);

        caricamento.SetActive(false);

        // Failure covers a network error, an HTTP error, or a malformed body. An empty list counts
        // as success with null percentages: no questionnaire yet.
        if (!ProvaLeggereQuestionario(operazione, out string id, out int[] percentuali))
        {
            MostraToast("Impossibile caricare il questionario");
            ApriPopupRiprova(ScaricaQuestionario);
            yield break;
        }
        if (percentuali != null)
        {
            MostraValutazione(id, percentuali);
        }

        svolgiQuestionario.interactable = true;
    }

    /// <summary>
    /// Each call creates and disposes its own client. The Authorization header holds the raw token
    /// from PlayerPrefs, and the body, if any, is sent as compact JSON.
    /// </summary>
    static async Task<RestResponse> EseguiRichiestaQuestionario(
        string url,
        Method metodo,
        JObject body = null)
    {
        using var client = new RestClient(url);
        var richiesta = new RestRequest("", metodo);

        richiesta.AddHeader("Authorization", PlayerPrefs.GetString("token"));
        richiesta.AddHeader("x-app-ted", "");
        if (body is not null)
        {
            richiesta.AddParameter(
                "application/json",
                body.ToString(Formatting.None),
                ParameterType.RequestBody);
        }

        return await client.ExecuteAsync(richiesta);
    }

    /// <summary>
    /// Returns null for a faulted, cancelled or non-2xx request; callers treat null as failure.
    /// </summary>
    static RestResponse RispostaRiuscita(Task<RestResponse> operazione)
    {
        if (operazione.IsFaulted)
        {
            Debug.LogWarning(
                "Impossibile completare la richiesta del questionario: " +
                operazione.Exception.GetBaseException().GetType().Name);
            return null;
        }

        return operazione.Status == TaskStatus.RanToCompletion &&
            operazione.Result?.IsSuccessful == true
                ? operazione.Result
                : null;
    }

    /// <summary>
    /// Returns true with null outputs when the server list is empty. The first element wins, and
    /// every style field must be a whole number of hundredths between 0 and 10000.
    /// </summary>
    static bool ProvaLeggereQuestionario(
        Task<RestResponse> operazione,
        out string id,
        out int[] percentuali)
    {
        id = null;
        percentuali = null;

        RestResponse risposta = RispostaRiuscita(operazione);

        if (string.IsNullOrWhiteSpace(risposta?.Content))
        {
            return false;
        }

        try
        {
            JArray elenco = JArray.Parse(risposta.Content);
            if (elenco.Count == 0)
            {
                return true;
            }
            if (elenco[0] is not JObject valutazione)
            {
                return false;
            }

            id = (string)valutazione["id"];
            if (string.IsNullOrWhiteSpace(id))
            {
                return false;
            }

            int[] valori = new int[Stili.Length];
            for (int indice = 0; indice < valori.Length; indice++)
            {
                if (!decimal.TryParse(
                        (string)valutazione[CampiStili[indice]],
                        NumberStyles.Float,
                        CultureInfo.InvariantCulture,
                        out decimal percentuale) ||
                    percentuale < 0 ||
                    percentuale > 10000 ||
                    percentuale != decimal.Truncate(percentuale))
                {
                    return false;
                }

                valori[indice] = (int)percentuale;
            }

            percentuali = valori;
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    void MostraValutazione(string id, int[] percentuali)
    {
        id_questionario = id;
        percentualiInCentesimi = percentuali;
        titoloValutazione.text = "Valutazione " + studenteSelezionato.Nome + " " + studenteSelezionato.Cognome;

        StringBuilder testo = new();
        int indiceStile = 0;
        for (int area = 0; area < DimensioniAree.Length; area++)
        {
            if (area > 0)
            {
                testo.Append("\n\n");
            }
            testo.Append("<i>Area ").Append((char)('A' + area)).Append(":</i>");

            for (int indiceInArea = 0; indiceInArea < DimensioniAree[area]; indiceInArea++)
            {
                string stile = Stili[indiceStile];
                testo.Append('\n');
                // Capitalises only the first letter for display; Stili itself stays lower case
                // because it is also used in the prompt.
                testo.Append(char.ToUpperInvariant(stile[0])).Append(stile.Substring(1));
                testo.Append(": ")
                    .Append(((decimal)percentuali[indiceStile] / 100m).ToString("F2", CultureInfo.CurrentCulture))
                    .Append('%');
                indiceStile++;
            }
        }

        testoPercentualiValutazione.text = testo.ToString();
        testoNessunQuestionario.gameObject.SetActive(false);
        contentPercentualiValutazioni.SetActive(true);
        svolgiQuestionario.GetComponentInChildren<Text>().text = "Ripeti questionario";
    }

    IEnumerator ApriScenaQuestionario()
    {
        yield return new WaitForSeconds(0.05f);

        if(alternativaSelezionata != null)
        {
            alternativaSelezionata.GetComponent<Image>().color = new Color32(18,53,91,255);
            alternativaSelezionata = null;
        }

        // Each run starts from a blank sheet, including "Ripeti questionario".
        listaRisposte = Enumerable.Repeat(-1,40).ToArray();
        nDomandaAttuale = 0;
        avantiDomandaButton.GetComponentInChildren<Text>().text = "Avanti";

        scenaValutazione.SetActive(false);
        indietroTopBarButton.transform.parent.gameObject.SetActive(false);
        scenaQuestionario.SetActive(true);

        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda 1/40";
        testoDomanda.text = listaDomande[nDomandaAttuale];
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
        testoDomanda.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    IEnumerator ApriScenaValutazione()
    {
        yield return new WaitForSeconds(0.05f);

        scenaQuestionario.SetActive(false);
        scenaValutazione.SetActive(true);
        indietroTopBarButton.transform.parent.gameObject.SetActive(true);
    }

    IEnumerator ApriScenaGeneraMaterialeDidattico()
    {
        yield return new WaitForSeconds(0.05f);

        scenaValutazione.SetActive(false);
        scenaGeneraMaterialeDidattico.SetActive(true);
    }

    IEnumerator GeneraRichiestaChatGPTButtonClick()
    {
        yield return new WaitForSeconds(0.05f);

        if (generazioneInCorso || percentualiInCentesimi == null)
        {
            yield break;
        }
        if (string.IsNullOrWhiteSpace(inputfieldArgomento.text))
        {
            MostraToast("Inserisci l'argomento per generare il materiale didattico");
            yield break;
        }

        campoPin.text = "";
        PopUpPin.SetActive(true);
        // The property is set here instead of calling Attiva; chiudPopUpPin reverses it the same
        // way.
        ScurisciSfondo.attiva = true;
    }

    void chiudPopUpPin()
    {
        if (generazioneInCorso)
        {
            return;
        }
        campoPin.text = "";
        ScurisciSfondo.attiva = false;
        PopUpPin.SetActive(false);
    }

    async void ConfermaPopUpPin()
    {
        // activeSelf guards against a confirm arriving after the popup was closed.
        if (generazioneInCorso || !PopUpPin.activeSelf)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(campoPin.text))
        {
            MostraToast("Inserisci il PIN");
            return;
        }
        // The PIN is read and the field is emptied before the request, so it does not stay on
        // screen while waiting.
        string pin = campoPin.text.Trim();
        campoPin.text = "";

        string materia = dropdownMateria.options[dropdownMateria.value].text;
        string difficolta = dropdownDifficolta.options[dropdownDifficolta.value].text;
        string argomento = inputfieldArgomento.text.Trim();
        // A copy of the reference is taken so the prompt uses the scores as they were when
        // confirmed.
        int[] percentuali = percentualiInCentesimi;

        string prompt =
            "Scrivi un testo didattico in italiano di " + materia +
            " sull'argomento «" + argomento + "», con difficoltà " + difficolta + ". " +
            "Considera queste preferenze del questionario: area A, " +
            DescriviPreferenze(percentuali, 0, 4) + "; area B, " +
            DescriviPreferenze(percentuali, 4, 2) + "; area C, " +
            DescriviPreferenze(percentuali, 6, 2) + ". " +
            "Tratta le parità come preferenze equivalenti. Introduci brevemente l'argomento, " +
            "spiega i punti principali con esempi pertinenti e suggerisci una strategia di studio.";

        generazioneInCorso = true;
        caricamento.SetActive(true);
        bool materialeGenerato = false;
        try
        {
            var (testo, errore) =
                await AIProxyClient.GeneraMaterialeAsync(prompt, pin);
            // After an await the scene may have been unloaded; Unity's overloaded == reports a
            // destroyed component as null, and touching its fields would then throw.
            if (this == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(testo))
            {
                // On failure the popup stays open so the teacher can enter the PIN again.
                MostraToast(errore);
                return;
            }

            testoCompilaICampi.gameObject.SetActive(false);
            testoMaterialeDidattico.text = testo.Trim();
            contentMaterialeDidattico.SetActive(true);
            materialeGenerato = true;
        }
        finally
        {
            // The busy flag is cleared before chiudPopUpPin, which returns early while generation
            // is in progress.
            if (this != null)
            {
                generazioneInCorso = false;
                caricamento.SetActive(false);
                if (materialeGenerato)
                {
                    chiudPopUpPin();
                }
            }
        }
    }

    /// <summary>
    /// Lists every style in the slice that shares the highest score. Example: area B with 5000 and
    /// 5000 gives "analitico, globale (pari merito)". An empty slice makes Max throw.
    /// </summary>
    internal static string DescriviPreferenze(int[] percentuali, int inizio, int numeroStili)
    {
        int massimo = percentuali.Skip(inizio).Take(numeroStili).Max();
        string[] preferiti = Stili
            .Skip(inizio)
            .Take(numeroStili)
            .Where((_, indice) => percentuali[inizio + indice] == massimo)
            .ToArray();

        string descrizione = string.Join(", ", preferiti);
        return preferiti.Length <= 1
            ? descrizione
            : descrizione + " (pari merito)";
    }

    /// <summary>
    /// Each answer 0 to 3 counts 1 to 4 points, so a style scores 5 to 20 and an area total is
    /// never zero. Percentages are per area in hundredths, rounded half up. Example: area B with
    /// scores 12 and 8, total 20, gives (120000+10)/20 = 6000 and 4000. Rounded values in an area
    /// may not add up to exactly 10000.
    /// </summary>
    internal static int[] CalcolaPercentuali(int[] risposte, out int[] totaliPerArea)
    {
        int[] punteggi = DomandePerStile
            .Select(domande => domande.Sum(domanda => risposte[domanda - 1] + 1))
            .ToArray();
        int[] percentuali = new int[punteggi.Length];
        totaliPerArea = new int[DimensioniAree.Length];

        int indice = 0;
        for (int area = 0; area < DimensioniAree.Length; area++)
        {
            int dimensione = DimensioniAree[area];
            int totaleArea = punteggi
                .Skip(indice)
                .Take(dimensione)
                .Sum();
            totaliPerArea[area] = totaleArea;

            for (int offset = 0; offset < dimensione; offset++)
            {
                percentuali[indice + offset] =
                    (10000 * punteggi[indice + offset] + totaleArea / 2) /
                    totaleArea;
            }
            indice += dimensione;
        }

        return percentuali;
    }

    IEnumerator SalvaQuestionario()
    {
        if (salvataggioInCorso)
        {
            yield break;
        }
        // This also protects CalcolaPercentuali, which indexes by answer value and needs every
        // answer in 0 to 3.
        if (listaRisposte.Length != listaDomande.Length ||
            listaRisposte.Any(risposta => risposta < 0 || risposta > 3))
        {
            MostraToast("Completa tutte le domande prima di salvare");
            yield break;
        }

        salvataggioInCorso = true;
        caricamento.SetActive(true);
        string idStudente = studenteSelezionato.Id;

        int[] percentuali = CalcolaPercentuali(listaRisposte, out int[] totaliPerArea);

        // After a failed create the record may already exist on the server; reading it first turns
        // a repeated POST into a PATCH of the found id.
        if (string.IsNullOrEmpty(id_questionario) && verificaPrimaDiCreare)
        {
            Task<RestResponse> verifica = EseguiRichiestaQuestionario(
                QuestionarioUrl + "/" + Uri.EscapeDataString(idStudente),
                Method.Get);
            yield return new WaitUntil(() => verifica.IsCompleted);

            if (!ProvaLeggereQuestionario(verifica, out string idEsistente, out int[] esistenti))
            {
                MostraErroreSalvataggio();
                yield break;
            }
            if (esistenti is not null)
            {
                id_questionario = idEsistente;
                // If the server already holds the same scores, nothing is written and the found
                // result is shown.
                if (percentuali.SequenceEqual(esistenti))
                {
                    yield return ConcludiSalvataggio(idEsistente, esistenti);
                    yield break;
                }
            }
        }

        JObject body = new()
        {
            ["user_id"] = idStudente
        };

        for (int indice = 0; indice < percentuali.Length; indice++)
        {
            // Values are sent as invariant-culture strings, the same format
            // ProvaLeggereQuestionario parses back.
            body[CampiStili[indice]] = percentuali[indice].ToString(CultureInfo.InvariantCulture);
        }

        for (int area = 0; area < totaliPerArea.Length; area++)
        {
            body[CampiAree[area]] = totaliPerArea[area].ToString(CultureInfo.InvariantCulture);
        }

        // With no known id a new record is POSTed to the collection; otherwise the existing one is
        // PATCHed.
        bool creazione = string.IsNullOrEmpty(id_questionario);
        string url = creazione
            ? QuestionarioUrl
            : QuestionarioUrl + "/" + Uri.EscapeDataString(id_questionario);
        Method metodo = creazione ? Method.Post : Method.Patch;

        Task<RestResponse> operazione = EseguiRichiestaQuestionario(url, metodo, body);

        yield return new WaitUntil(() => operazione.IsCompleted);

        RestResponse risposta = RispostaRiuscita(operazione);

        // A create counts as done only if the response carries the new id; otherwise the id is
        // unknown and verification is turned on for the retry.
        string idSalvato = creazione ? LeggiIdCreazione(risposta?.Content) : id_questionario;

        if (risposta is not null && !string.IsNullOrWhiteSpace(idSalvato))
        {
            yield return ConcludiSalvataggio(idSalvato, percentuali);
        }
        else
        {
            // An update failure leaves verification off, because the id is already known.
            verificaPrimaDiCreare = creazione;
            MostraErroreSalvataggio();
        }
    }

    static string LeggiIdCreazione(string contenuto)
    {
        if (string.IsNullOrWhiteSpace(contenuto))
        {
            return null;
        }

        try
        {
            return (string)JObject.Parse(contenuto)["id"];
        }
        catch (JsonException)
        {
            return null;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    /// <summary>
    /// The busy flag is cleared only after the view has switched, so input during the 0.05 s
    /// transition is still ignored.
    /// </summary>
    IEnumerator ConcludiSalvataggio(string id, int[] percentuali)
    {
        verificaPrimaDiCreare = false;
        MostraValutazione(id, percentuali);
        yield return ApriScenaValutazione();
        salvataggioInCorso = false;
        caricamento.SetActive(false);
    }

    void MostraErroreSalvataggio()
    {
        salvataggioInCorso = false;
        caricamento.SetActive(false);
        MostraToast("Impossibile salvare il questionario");
        ApriPopupRiprova(SalvaQuestionario);
    }

    /// <summary>
    /// Only one pending retry is kept; a new failure replaces the previous one.
    /// </summary>
    void ApriPopupRiprova(Func<IEnumerator> operazione)
    {
        operazioneDaRiprovare = operazione;
        ScurisciSfondo.Attiva(true);
        PopUpRiprova.SetActive(true);
    }

    IEnumerator Riprova()
    {
        // The pending operation is taken and cleared before running, so a second tap on Riprova
        // does nothing.
        Func<IEnumerator> operazione = operazioneDaRiprovare;
        operazioneDaRiprovare = null;
        if (operazione is null)
        {
            yield break;
        }

        yield return WaitChiudi();
        yield return operazione();
    }

    void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        // Resetting the clip time restarts the toast even while it is still playing.
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
    }
}
