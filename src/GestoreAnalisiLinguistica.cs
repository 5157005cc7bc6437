/*
 * Runs a sentence-analysis exercise with two screens on one scene: a filter screen where the user
 * picks class, analysis type and target element and curates a list of sentences, and a game screen
 * where each sentence is split into word boxes and the user taps those matching a spoken
 * instruction. Filter changes flow through GeneraLista and AggiornaNumeroDaInputField, which keep
 * listaFrasiFiltrate, the count field and the pooled rows in step. AvviaMostraLista fixes the
 * sentences to play, then MostraFrase and GestioneConfermaFrase alternate, one sentence per pass,
 * timing and scoring until MostraRisultati reports averages. A hidden swipe in Update unlocks
 * esci, which aborts a game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using TextSpeech;
using RestSharp;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Needs a Button and an Image on the same GameObject: Awake binds the Button to esci, and Update
/// fades the Image and toggles its raycastTarget.
/// </summary>
public class GestoreAnalisiLinguistica : MonoBehaviour
{

    public Animation Toast;
    public Text testoConsegna;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public GameObject popUpRiprova;
    public GameObject ScenaFiltri;
    public GameObject ScenaGioco;
    public GameObject ButtonAvanti;
    public GameObject Indietro;
    public GameObject caricamento;
    public GameObject ScenaMostraFrase;
    public GameObject FeedbackCorretto;
    public GameObject FeedbackErrato;
    public Dropdown DropdownTipoAnalisi;
    public Dropdown DropdownClasse;
    public Dropdown DropdownElementoTestuale;
    public Button numeroDiFrasiMeno;
    public Button numeroDiFrasiPiù;
    public Button buttonInfoGesture;
    public Button buttonConfermaFrase;
    public Button buttonIndietro;
    public Button buttonAscoltaConsegna;
    /// <summary>
    /// Its GetChild(1).GetChild(1) holds the InputField whose text is the requested sentence count,
    /// kept between 1 and 99; almost every method re-reads and parses that text instead of caching
    /// it.
    /// </summary>
    public Transform numeroDiFrasi;
    /// <summary>
    /// Pool of row objects, at least 99 since loops hide children up to index 98. Each row has a
    /// Text at child 0 and, under child 1, a change button at index 0 and a delete button at index
    /// 1; a visible row's sibling index equals its sentence's position in listaFrasiFiltrate.
    /// </summary>
    public Transform contenitoreParole;
    /// <summary>
    /// Child 0 is the header Text written by AdattaNumeroDiParole; the parent's child 2 is the
    /// button that rebuilds the list through GeneraLista.
    /// </summary>
    public Transform listaDiParole;
    EventSystem eventi;
    /// <summary>
    /// Sentences passing the current filter, in GeneraLista's order; the first min(Count, requested
    /// count) are shown, and the rest form the pool CambiaElemento swaps from.
    /// </summary>
    private List<string> listaFrasiFiltrate = new List<string>();
    private List<FrasiAnalisiGrammaticaleLogica.FraseAnalisiGrammaticaleLogica> listaFrasiAnalisiGrammaticaleLogica;
    private List<FrasiAnalisiPeriodo.FraseAnalisiPeriodo> listaFraseAnalisiPeriodo;
    /// <summary>
    /// Index i of each code array matches option i of the corresponding DropdownElementoTestuale
    /// list and entry i of the matching fraseConsegna row. Index 0 is the empty string, so for the
    /// "Tutti" option string.Contains("") is true and every sentence passes.
    /// </summary>
    string[] codificaSupportoGrammaticale = new string[] { "", "ag", "ar", "av", "cg", "no", "pp", "pr", "ve" };
    string[] codificaSupportoLogica = new string[] { "", "cc", "cu", "cf", "cl", "cz", "cm", "cs", "cq", "ct", "co", "pe", "so" };
    string[] codificaSupportoPeriodo = new string[] { "", "pp", "sc", "sn", "sz", "so", "sr", "ss", "st" };
    /// <summary>
    /// Suffixes appended to "Seleziona tutt" in MostraFrase, one row per analysis type; for type 0
    /// and element 1 the instruction reads "Seleziona tutti gli aggettivi".
    /// </summary>
    string[][] fraseConsegna = { new string[] { "", "i gli aggettivi", "i gli articoli", "i gli avverbi", "e le congiunzioni", "i i nomi", "e le preposizioni", "i i pronomi", "i i verbi" },
        new string[] { "", "i i complementi di causa", "i i complementi di compagnia/unione", "i i complementi di fine", "i i complementi di luogo", "i i complementi di mezzo", "i i complementi di modo", "i i complementi di specificazione", "i i complementi di tempo", "i i complementi di termine", "i i complementi oggetto", "i i predicati", "i i soggetti" },
        new string[] { "", "e le proposizioni principali", "e le subordinate causali", "e le subordinate concessive", "e le subordinate condizionali", "e le subordinate oggettive", "e le subordinate relative", "e le subordinate soggettive", "e le subordinate temporali" }};
    /// <summary>
    /// Sentences of the current game, fixed by AvviaMostraLista; indiceFraseMostrata walks it one
    /// sentence per MostraFrase pass.
    /// </summary>
    private List<string> listaDaMostrare;
    /// <summary>
    /// Per-sentence times in whole milliseconds: listaTreazione from sentence display to
    /// confirmation, listaOnset from display to the first tap, or to confirmation when no box was
    /// tapped.
    /// </summary>
    private List<int> listaTreazione = new List<int>();
    private List<int> listaOnset = new List<int>();
    private int errati;
    private int corretti;
    private int numeroElementi;
    private int indiceFraseMostrata;
    public AudioSource bottoni;
    /// <summary>
    /// Seconds accumulated by Update while the matching flag is set; MostraFrase zeroes both and
    /// raises the flags once the sentence is visible.
    /// </summary>
    private float onset;
    private float treazione;
    private bool onsetattivo;
    private bool treazioneattivo;
    /// <summary>
    /// swipe marks a hidden gesture in progress, attiva a completed one; vecchiaposizione holds the
    /// last pointer x seen during the drag and is -1 when idle.
    /// </summary>
    private bool swipe;
    private bool attiva;
    /// <summary>
    /// Counts up to 5, one step every timer seconds, while attiva is set; reset whenever the
    /// gesture is cancelled or a game ends.
    /// </summary>
    private int indiceComandoNascosto;
    /// <summary>
    /// Darkening overlay switched with Attiva when a popup opens or the hidden gesture completes.
    /// </summary>
    public Scurisci ScurisciSfondo;
    private float timer = 0.02f;
    private float vecchiaposizione = -1;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;
        // This Button only receives clicks after Update turns on raycastTarget for the Image,
        // which happens once the hidden swipe completes; esci also does nothing unless attiva is
        // set.
        GetComponent<Button>().onClick.AddListener(delegate { esci(); });
        // Both arrows share one handler; CambiaNumeroDiFrasi tells them apart by the name of the
        // currently selected GameObject.
        numeroDiFrasiMeno.onClick.AddListener(delegate { CambiaNumeroDiFrasi(); });
        numeroDiFrasiPiù.onClick.AddListener(delegate { CambiaNumeroDiFrasi(); });
        // A class change rebuilds the analysis-type options first, because
        // AdattaListaElementiTestuali reads DropdownTipoAnalisi.value to pick the element options
        // and then regenerates the list.
        DropdownClasse.onValueChanged.AddListener(delegate (int a)
        {
            AdattaTipoDiAnalisi();
            AdattaListaElementiTestuali();
        });
        DropdownTipoAnalisi.onValueChanged.AddListener(delegate (int a)
        {
            AdattaListaElementiTestuali();
        });
        DropdownElementoTestuale.onValueChanged.AddListener(delegate (int a)
        {
            GeneraLista();
        });
        // Text typed into the count field is clamped and applied only when editing ends.
        numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().onEndEdit.AddListener(delegate (string a)
        {
            AggiornaNumeroDaInputField();
        });
        buttonInfoGesture.onClick.AddListener(delegate { StartCoroutine("ApriPopUpGesture"); });
        // The regenerate button draws a fresh filtered list with the current filters.
        listaDiParole.parent.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { GeneraLista(); });
        // The close buttons of both the general popup and the gesture popup run WaitChiudi, which
        // closes whichever one is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        buttonConfermaFrase.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(GestioneConfermaFrase()); });
        buttonIndietro.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(Esci()); });
        ButtonAvanti.GetComponent<Button>().onClick.AddListener(delegate { CambiaScenaAvanti(); });
        buttonAscoltaConsegna.onClick.AddListener(delegate { TextToSpeech.Instance.StartSpeak(testoConsegna.text); });
        // This button of the retry popup stops retrying and goes straight to the results; the
        // button at child 2 is rebound separately by ApriPopupRiprova.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate {
            popUpRiprova.SetActive(false);
            StartCoroutine(MostraRisultati());
        });
        // The lists returned here are reordered and swapped in place by GeneraLista,
        // EliminaElemento and CambiaElemento.
        listaFrasiAnalisiGrammaticaleLogica = GestoreInterfaccia.frasiAnalisiGrammaticaleLogica.GetRowList();
        listaFraseAnalisiPeriodo = GestoreInterfaccia.frasiAnalisiPeriodo.GetRowList();
        // Builds the first list from the dropdowns' starting values.
        GeneraLista();
    }

    private void Update()
    {
        // The timers advance whenever their flags are set, whichever screen is showing.
        if (onsetattivo) onset += Time.deltaTime;
        if (treazioneattivo) treazione += Time.deltaTime;
        // The hidden exit gesture is tracked only during a game. It must start with x below a
        // sixth of the width and y in the top fifth, stay in the top fifth, move only rightwards,
        // and end in the top-right sixth. On a 1200x800 screen: press at x<200, y>640, release at
        // x>1000, y>640.
        if (ScenaGioco.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.x < Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
                {
                    swipe = true;
                }
            }

            // Being below the top band in any frame, button held or not, cancels a pending
            // gesture.
            if (Input.mousePosition.y < Screen.height / 1.25f)
            {
                swipe = false;
            }

            if (Input.GetMouseButton(0))
            {
                if (swipe)
                {
                    // Any leftward move cancels; because vecchiaposizione starts at -1, the first
                    // frame of a drag never does.
                    if(Input.mousePosition.x < vecchiaposizione)
                        swipe = false;
                    vecchiaposizione = Input.mousePosition.x;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A release in the top-right cell completes the gesture: the background darkens
                // and the Image becomes a raycast target, so this object's Button can now be
                // tapped to run esci.
                if(Input.mousePosition.x > (Screen.width - Screen.width / 6) && Input.mousePosition.y > Screen.height / 1.25f)
                {
                    vecchiaposizione = -1;
                    if (swipe)
                    {
                        swipe = false;
                        attiva = true;
                        ScurisciSfondo.Attiva(true);
                        GetComponent<Image>().raycastTarget = true;
                    }
                }
                else if (Input.mousePosition.x < Screen.width - Screen.width / 6 || Input.mousePosition.y < Screen.height / 1.25f)
                {
                    vecchiaposizione = -1;
                    swipe = false;
                    indiceComandoNascosto = 0;
                    if (attiva)
                    {
                        ScurisciSfondo.Attiva(false);
                        GetComponent<Image>().raycastTarget = false;
                        attiva = false;
                    }
                }
            }

            // The Image alpha changes by 2 units per second, so a full fade in or out takes half a
            // second.
            if (attiva)
            {
                if (GetComponent<Image>().color.a < 1)
                {
                    GetComponent<Image>().color += new Color(0, 0, 0, Time.deltaTime * 2);
                }
                // Steps the counter every 0.02 seconds until it reaches 5, about a tenth of a
                // second after completion.
                if (indiceComandoNascosto < 5)
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        indiceComandoNascosto++;
                        timer = 0.02f;
                    }
                }
            }
            else
            {
                if (GetComponent<Image>().color.a > 0)
                {
                    GetComponent<Image>().color -= new Color(0, 0, 0, Time.deltaTime * 2);
                }
            }
        }

        // Back key: closes the general popup when it is open; otherwise it leaves the scene only
        // while the back button is showing. The gesture popup is not checked here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Indietro.activeSelf || PopUp.activeSelf)
            {
                if (PopUp.activeSelf)
                {
                    StartCoroutine("WaitChiudi");
                }
                else CambiaScenaIndietro();
            }
        }
    }

    public void esci()
    {
        // Aborts a running game only after the hidden gesture: hides the game views and confirm
        // panel, stops the reaction timers, clears the gesture state and returns to the filter
        // screen; results collected so far are not shown.
        if (attiva)
        {
            ScenaGioco.SetActive(false);
            ScenaMostraFrase.SetActive(false);
            buttonConfermaFrase.transform.parent.gameObject.SetActive(false);
            attiva = false;
            onsetattivo = false;
            treazioneattivo = false;
            indiceComandoNascosto = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            // Stops every coroutine on this component, including any MostraFrase or
            // GestioneConfermaFrase in flight; ApriScenaFiltri is started afterwards so it is not
            // stopped too.
            StopAllCoroutines();
            StartCoroutine("ApriScenaFiltri");
        }
    }

    /// <summary>
    /// Genera la lista del criterio selezionato e viene poi memorizzata in una scrollview con i rispettivi bottoni codificata
    /// in "listaFrasiFiltrate".
    /// </summary>
    private void GeneraLista()
    {
        // Both source tables are reordered first; the filtered list keeps their order, so each
        // call yields a new sequence.
        FrasiAnalisiGrammaticaleLogica.RandomizzaRighe(listaFrasiAnalisiGrammaticaleLogica);
        FrasiAnalisiPeriodo.RandomizzaRighe(listaFraseAnalisiPeriodo);
        listaFrasiFiltrate.Clear();

        // Types 0 and 1 filter the same table on its grammatical or logical structure string; type
        // 2 uses the period table. Any other value leaves the list empty.
        if (DropdownTipoAnalisi.value == 0)
        {
            listaFrasiFiltrate.AddRange(listaFrasiAnalisiGrammaticaleLogica.FindAll(x => FiltraFraseGrammaticale(x.frase)).Select(x => x.frase));
        }
        else if (DropdownTipoAnalisi.value == 1)
        {
            listaFrasiFiltrate.AddRange(listaFrasiAnalisiGrammaticaleLogica.FindAll(x => FiltraFraseLogica(x.frase)).Select(x => x.frase));
        }
        else if (DropdownTipoAnalisi.value == 2)
        {
            listaFrasiFiltrate.AddRange(listaFraseAnalisiPeriodo.FindAll(x => FiltraFrasePeriodo(x.frase)).Select(x => x.frase));
        }

        // Redraws rows, buttons and header for the new list with the current count.
        AggiornaNumeroDaInputField();

        // With a single match there is nothing to swap or delete, so the change and delete buttons
        // of the last pooled row and the regenerate button are disabled.
        if (listaFrasiFiltrate.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }
    
    private bool FiltraFraseGrammaticale(string frase)
    {
        // Looks the sentence up again by its text, taking the first row with equal text, and tests
        // whether its structure string contains the code chosen in DropdownElementoTestuale.
        return listaFrasiAnalisiGrammaticaleLogica.Find(x => x.frase == frase).strutturaAnalisiGrammaticale.Contains(codificaSupportoGrammaticale[DropdownElementoTestuale.value]);
    }

    private bool FiltraFraseLogica(string frase)
    {
        return listaFrasiAnalisiGrammaticaleLogica.Find(x => x.frase == frase).strutturaAnalisiLogica.Contains(codificaSupportoLogica[DropdownElementoTestuale.value]);
    }

    private bool FiltraFrasePeriodo(string frase)
    {
        return listaFraseAnalisiPeriodo.Find(x => x.frase == frase).struttura.Contains(codificaSupportoPeriodo[DropdownElementoTestuale.value]);
    }

    /// <summary>
    /// Elimina l'elemento della lista alla posizione indicata e lo pone verso la fine della lista dopo di che aggiorna le scroll view.
    /// </summary>
    /// <param name="posizione">
    /// Posizione nella lista dell'elemento selezionato.
    /// </param>
    private void EliminaElemento(int posizione)
    {
        // The removed sentence goes to the end instead of being discarded, so it leaves the shown
        // range but stays in the swap pool. Example: five sentences with three shown, delete at 1:
        // the list becomes s0, s2, s3, s4, s1, the count drops to 2, and rows 0 and 1 show s0 and
        // s2.
        bottoni.Play();
        string temp = listaFrasiFiltrate[posizione];
        listaFrasiFiltrate.RemoveAt(posizione);
        listaFrasiFiltrate.Add(temp);

        // The entry at the same index of the source table for the current analysis type is moved
        // to that table's end as well.
        if (DropdownTipoAnalisi.value == 2)
        {
            FrasiAnalisiPeriodo.FraseAnalisiPeriodo tempF = listaFraseAnalisiPeriodo[posizione];
            listaFraseAnalisiPeriodo.RemoveAt(posizione);
            listaFraseAnalisiPeriodo.Add(tempF);
        }
        else
        {
            FrasiAnalisiGrammaticaleLogica.FraseAnalisiGrammaticaleLogica tempF = listaFrasiAnalisiGrammaticaleLogica[posizione];
            listaFrasiAnalisiGrammaticaleLogica.RemoveAt(posizione);
            listaFrasiAnalisiGrammaticaleLogica.Add(tempF);
        }

        // Counts visible rows before the deleted one is hidden, so elementiAttivi - 1 is how many
        // will remain.
        int elementiAttivi = 0;

        foreach (Transform element in contenitoreParole)
        {
            if (element.gameObject.activeSelf)
            {
                elementiAttivi++;
            }
        }

        // One row or none will remain: the count is forced to 1 and the delete button on row 0 is
        // disabled; row 0's change button is disabled too when fewer than two sentences exist.
        if (elementiAttivi - 1 <= 1)
        {
            numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
            numeroDiFrasiMeno.GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(posizione).gameObject.SetActive(false);
            contenitoreParole.GetChild(posizione).SetAsLastSibling();
            contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;

            if (listaFrasiFiltrate.Count < 2)
            {
                contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            // More sentences than shown: the count just drops by one and nothing new is revealed.
            // Otherwise every match was on screen, so the count becomes Count - 1; the deleted
            // sentence now sits beyond the shown range, so change buttons, plus and regenerate
            // become usable again.
            if (listaFrasiFiltrate.Count > int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
            }
            else
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (listaFrasiFiltrate.Count - 1).ToString();

                for (int j = 0; j < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + 1; j++)
                {
                    contenitoreParole.GetChild(j).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                }

                if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
                {
                    numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
                }
                if (!listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                }
            }

            // Hiding the row and moving it last keeps each visible row's sibling index equal to
            // its sentence's position in listaFrasiFiltrate, which the listeners set in
            // MostraPrefabParola rely on.
            contenitoreParole.GetChild(posizione).gameObject.SetActive(false);
            contenitoreParole.GetChild(posizione).SetAsLastSibling();
        }

        // After a deletion the count is always below 99, so plus is always re-enabled.
        if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
        {
            numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
        }

        AdattaNumeroDiParole();
    }

    private void AdattaTipoDiAnalisi()
    {
        // Options grow with the class: class 0 offers only grammatical analysis, class 1 adds
        // logical, class 2 adds period analysis. The option index is used as the analysis type (0,
        // 1, 2) everywhere else.
        DropdownTipoAnalisi.ClearOptions();

        if (DropdownClasse.value == 0)
        {
            DropdownTipoAnalisi.AddOptions(new List<string>() { "Analisi grammaticale" });
        }
        else if (DropdownClasse.value == 1)
        {
            DropdownTipoAnalisi.AddOptions(new List<string>() { "Analisi grammaticale", "Analisi logica" });
        }
        else if (DropdownClasse.value == 2)
        {
            DropdownTipoAnalisi.AddOptions(new List<string>() { "Analisi grammaticale", "Analisi logica", "Analisi del periodo" });
        }
    }

    private void AdattaListaElementiTestuali()
    {
        // Each option list must keep the length and order of the matching code array, since
        // DropdownElementoTestuale.value indexes codificaSupporto* and fraseConsegna directly: 9,
        // 13 and 9 entries, each starting with "Tutti".
        DropdownElementoTestuale.ClearOptions();

        if(DropdownTipoAnalisi.value == 0)
        {
            DropdownElementoTestuale.AddOptions(new List<string>() { "Tutti", "Aggettivi", "Articoli", "Avverbi", "Congiunzioni", "Nomi", "Preposizioni", "Pronomi", "Verbi" });
        }
        else if(DropdownTipoAnalisi.value == 1)
        {
            DropdownElementoTestuale.AddOptions(new List<string>() { "Tutti", "Compl. di causa", "Compl. di compagnia/unione", "Compl. di fine", "Compl. di luogo", "Compl. di mezzo", "Compl. di modo", "Compl. di specificazione", "Compl. di tempo", "Compl. di termine", "Compl. oggetto", "Predicato", "Soggetto" });
        }
        else if(DropdownTipoAnalisi.value == 2)
        {
            DropdownElementoTestuale.AddOptions(new List<string>() { "Tutti", "Proposizione principale", "Subordinata causale", "Subordinata concessiva", "Subordinata condizionale", "Subordinata oggettiva", "Subordinata relativa", "Subordinata soggettiva", "Subordinata temporale" });
        }

        // Regenerates the list so it matches the new options.
        GeneraLista();
    }

    /// <summary>
    /// In base al valore del numeratore posto nell'intestazione della scroll view, modifica il contenuto di quest'ultima 
    /// in modo che in ogni caso ne venga mostrato il numero ricercato dall'analista.
    /// </summary>
    public void AdattaNumeroDiParole()
    {
        // The header shows sentences actually available out of the requested count: 4 matches with
        // 10 requested gives "Frasi (4/10)", no matches gives "Frasi (0/10)". The layout is
        // rebuilt at once so the scroll view resizes in the same frame.
        numeroElementi = int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);

        if (listaFrasiFiltrate.Count > 0)
            listaDiParole.GetChild(0).GetComponent<Text>().text = "Frasi (" + (listaFrasiFiltrate.Count < numeroElementi ? listaFrasiFiltrate.Count : numeroElementi).ToString() + "/" + numeroElementi.ToString() + ")";
        else listaDiParole.GetChild(0).GetComponent<Text>().text = "Frasi (0/" + numeroElementi.ToString() + ")";
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreParole.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Fa si che i valori minimo e massimo di frasi della lista siano compresi tra 1 e 99 e che per ogni valore inserito nell'input field,
    /// modificato a mano dall'utente quindi, aggiorni la grafica e la possibilità delle frecce di modifica.
    /// </summary>
    private void AggiornaNumeroDaInputField()
    {
        // An emptied field counts as 1.
        if (string.IsNullOrEmpty(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)) numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";

        // Top clamp: 99 or more becomes 99, plus is disabled and minus enabled, and the first
        // min(Count, 99) rows are filled from the start of listaFrasiFiltrate while the rest are
        // hidden.
        if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
        {
            numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "99";
            numeroDiFrasiPiù.GetComponent<Button>().interactable = false;

            if (!numeroDiFrasiMeno.GetComponent<Button>().interactable)
            {
                numeroDiFrasiMeno.GetComponent<Button>().interactable = true;
            }

            int numeroBottoni = listaFrasiFiltrate.Count < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaFrasiFiltrate.Count : int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);

            for (int i = 0; i < numeroBottoni; i++)
            {
                MostraPrefabParola(listaFrasiFiltrate[i], contenitoreParole.GetChild(i));
            }

            for (int i = numeroBottoni; i < 99; i++)
            {
                contenitoreParole.GetChild(i).gameObject.SetActive(false);
            }

            // When every match is already on screen nothing is left to swap in, so regenerate and
            // the change buttons are disabled; otherwise they are enabled together with deletion
            // on row 0.
            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaFrasiFiltrate.Count)
            {
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                for (int i = 0; i < numeroBottoni; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                for (int i = 0; i < numeroBottoni; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                }
                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = true;
            }
        }
        else if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
        {
            numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
            numeroDiFrasiMeno.GetComponent<Button>().interactable = false;

            if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
            {
                numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
            }

            if (listaFrasiFiltrate.Count > 0)
            {
                MostraPrefabParola(listaFrasiFiltrate[0], contenitoreParole.GetChild(0));

                for (int i = 1; i < 99; i++)
                {
                    contenitoreParole.GetChild(i).gameObject.SetActive(false);
                }

                if (listaFrasiFiltrate.Count > 1)
                    if (!contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable)
                        contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;

                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            }
            else
            {
                // With no matches every row is hidden.
                foreach (Transform parola in contenitoreParole)
                    parola.gameObject.SetActive(false);
            }
        }
        else
        {
            // Between 2 and 98 both arrows are usable and min(Count, n) rows are shown. Example:
            // 10 matches with n = 4 fill rows 0-3 with change enabled; 3 matches with n = 4 fill
            // rows 0-2 with change and regenerate disabled.
            if (!numeroDiFrasiMeno.GetComponent<Button>().interactable)
            {
                numeroDiFrasiMeno.GetComponent<Button>().interactable = true;
            }
            if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
            {
                numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
            }

            if (listaFrasiFiltrate.Count > int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                for (int i = 0; i < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    MostraPrefabParola(listaFrasiFiltrate[i], contenitoreParole.GetChild(i));
                }

                for (int i = int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i < 99; i++)
                {
                    contenitoreParole.GetChild(i).gameObject.SetActive(false);
                }

                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                for (int i = 0; i < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                }
                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = true;
            }
            else
            {
                for (int i = 0; i < listaFrasiFiltrate.Count; i++)
                {
                    MostraPrefabParola(listaFrasiFiltrate[i], contenitoreParole.GetChild(i));
                }

                for (int i = listaFrasiFiltrate.Count; i < 99; i++)
                {
                    contenitoreParole.GetChild(i).gameObject.SetActive(false);
                }

                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                for (int i = 0; i < listaFrasiFiltrate.Count; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                }
            }
        }

        AdattaNumeroDiParole();

        // Final overrides: a single match disables swapping and deleting on row 0 and
        // regenerating; two or more matches that all fit on screen re-enable deletion on row 0.
        if (listaFrasiFiltrate.Count == 1)
        {
            contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else if (listaFrasiFiltrate.Count > 1 && listaFrasiFiltrate.Count <= int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
        {
            contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Cambia l'elemento in posizione indicata con uno scelto a caso dalla lista dei filtri già precedentemente attivi.
    /// </summary>
    /// <param name="posizione">
    /// Posizione nelle liste dell'elemento da cambiare.
    /// </param>
    private void CambiaElemento(int posizione)
    {
        // Swaps the sentence at posizione with a random one from the hidden part of the list.
        // Random.Range with int arguments excludes the maximum, so with 8 matches and 3 shown the
        // index is drawn from 3 to 7. The buttons calling this are disabled by the methods above
        // whenever no sentence is hidden.
        bottoni.Play();
        string temp = listaFrasiFiltrate[posizione];
        int indiceScelto = Random.Range(listaFrasiFiltrate.Count < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaFrasiFiltrate.Count : int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text), listaFrasiFiltrate.Count);
        listaFrasiFiltrate[posizione] = listaFrasiFiltrate[indiceScelto];
        listaFrasiFiltrate[indiceScelto] = temp;

        // The same swap is applied at the same indices in the source table for the current
        // analysis type.
        if (DropdownTipoAnalisi.value == 2)
        {
            FrasiAnalisiPeriodo.FraseAnalisiPeriodo tempF = listaFraseAnalisiPeriodo[posizione];
            listaFraseAnalisiPeriodo[posizione] = listaFraseAnalisiPeriodo[indiceScelto];
            listaFraseAnalisiPeriodo[indiceScelto] = tempF;
        }
        else
        {
            FrasiAnalisiGrammaticaleLogica.FraseAnalisiGrammaticaleLogica tempF = listaFrasiAnalisiGrammaticaleLogica[posizione];
            listaFrasiAnalisiGrammaticaleLogica[posizione] = listaFrasiAnalisiGrammaticaleLogica[indiceScelto];
            listaFrasiAnalisiGrammaticaleLogica[indiceScelto] = tempF;
        }

        // Only the changed row's text is updated; its listeners already refer to its sibling
        // index.
        contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = listaFrasiFiltrate[posizione];
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreParole.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Aggiunge o sottrae un elemento in base alla funzione precedentemente assegnata al bottone e aggiorna le scroll view.
    /// </summary>
    private void CambiaNumeroDiFrasi()
    {
        bottoni.Play();

        // Plus: raises the count by one, capped at 99 where the button disables itself. If a
        // sentence exists for the new last slot (index n-1), that row is filled and shown; once n
        // equals the number of matches nothing stays hidden, so regenerate and all change buttons
        // are disabled.
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + 1 >= 99)
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + 1).ToString();
            }

            if (!numeroDiFrasiMeno.interactable)
            {
                numeroDiFrasiMeno.interactable = true;
            }

            if (listaFrasiFiltrate.Count >= int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                MostraPrefabParola(listaFrasiFiltrate[int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1], contenitoreParole.GetChild(int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1));

                if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == listaFrasiFiltrate.Count)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < listaFrasiFiltrate.Count; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                    }
                }
                else if (!contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable) contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;

                if (!contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable) contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1 <= 1)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
                contenitoreParole.GetChild(1).gameObject.SetActive(false);
                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;

                if (listaFrasiFiltrate.Count > 1)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();

                if (listaFrasiFiltrate.Count > int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    contenitoreParole.GetChild(int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)).gameObject.SetActive(false);
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    for (int i = 0; i < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                    }
                }
            }

            if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
            {
                numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)) numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";

            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "99";
                if (numeroDiFrasiPiù.interactable) numeroDiFrasiPiù.interactable = false;
                if (!numeroDiFrasiMeno.interactable) numeroDiFrasiMeno.interactable = true;
            }
            else if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
                if (numeroDiFrasiMeno.interactable) numeroDiFrasiMeno.interactable = false;
                if (!numeroDiFrasiPiù.interactable) numeroDiFrasiPiù.interactable = true;
            }
            else
            {
                if (!numeroDiFrasiMeno.interactable) numeroDiFrasiMeno.interactable = true;
                if (!numeroDiFrasiPiù.interactable) numeroDiFrasiPiù.interactable = true;
            }
        }
        AdattaNumeroDiParole();
        // Same single-match lock as in GeneraLista.
        if (listaFrasiFiltrate.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Prepara il prefab della lista degli elementi dalla scenaFiltri in modo che rispecchi quello della stessa posizione ma nella scenaMostraElementi.
    /// </summary>
    /// <param name="parola">
    /// La stringa che mostra l'elemento.
    /// </param>
    /// <param name="bottone_Parola">
    /// Dove memorizzare l'elemento con le funzioni correlate.
    /// </param>
    private void MostraPrefabParola(string parola, Transform bottone_Parola)
    {
        // Fills a pooled row and rebinds its buttons, clearing old listeners first so repeated
        // calls do not stack handlers. The listeners read GetSiblingIndex at click time, so they
        // follow the row when it is moved later.
        bottone_Parola.GetChild(0).GetComponent<Text>().text = parola;
        bottone_Parola.GetChild(1).GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.GetChild(1).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(delegate { CambiaElemento(bottone_Parola.GetSiblingIndex()); });
        bottone_Parola.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { EliminaElemento(bottone_Parola.GetSiblingIndex()); });
        bottone_Parola.gameObject.SetActive(true);
    }

    /// <summary>
    /// Verifica se ci sono parole nella lista. Se è vero cambiano i parametri per consentire di continuare, se è falso apre un popUp informativo.
    /// </summary>
    public void CambiaScenaAvanti()
    {
        // Starts the game only when at least one sentence passed the filter; otherwise a warning
        // popup opens.
        if (listaFrasiFiltrate.Count > 0)
        {
            AvviaMostraLista();
        }
        else
        {
            StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
        }
    }

    /// <summary>
    /// Torna alla scena precedente se è attiva la scenaFiltri.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        // Leaving the scene through the back key works only from the filter screen.
        if (ScenaFiltri.activeSelf) StartCoroutine("Esci");
        else return;
    }

    public void AvviaMostraLista()
    {
        // On first use, with the istruzioni preference still 0, the gesture instructions open
        // instead; ApriPopUpGesture stores 1, so the next press starts the game.
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            StartCoroutine(ApriPopUpGesture());
            return;
        }

        Indietro.SetActive(false);
        ScenaFiltri.SetActive(false);
        ButtonAvanti.SetActive(false);
        ScenaGioco.SetActive(true);

        // Resets scores; the game plays the first min(Count, n) filtered sentences in their
        // current order.
        listaDaMostrare = new List<string>();
        errati = 0;
        corretti = 0;

        for (int i = 0, maxLoop = listaFrasiFiltrate.Count < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaFrasiFiltrate.Count : int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i < maxLoop; i++)
        {
            listaDaMostrare.Add(listaFrasiFiltrate[i]);
        }

        indiceFraseMostrata = 0;

        listaOnset.Clear();
        listaTreazione.Clear();
        StartCoroutine(MostraFrase());
    }

    IEnumerator MostraFrase()
    {
        // Input stays off and the panel transparent until the boxes are laid out; both are
        // restored at the end of this coroutine.
        eventi.enabled = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 0;

        // Clears boxes left from the previous sentence: highlighted colors go back to the default
        // text color that marks an unselected box, names become "/" so they match no code, and
        // boxes are hidden.
        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            foreach (Transform box in riga)
            {
                if (box.gameObject.activeSelf)
                {
                    if (box.GetComponentInChildren<Text>().color != new Color32(18, 53, 91, 255))
                    {
                        box.GetComponent<Image>().color = new Color32(1, 1, 1, 0);
                        box.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
                    }
                    box.name = "/";
                    box.gameObject.SetActive(false);
                }
            }
        }

        int indiceRiga = 0;
        int indiceInParola = 0;

        // operazioni is the structure string of the current sentence for the chosen analysis type:
        // consecutive 3-character groups, each a 2-character code followed by one digit giving how
        // many words that group covers.
        string operazioni = "";
        if (DropdownTipoAnalisi.value == 0)
            operazioni = listaFrasiAnalisiGrammaticaleLogica.Find(x => x.frase == listaDaMostrare[indiceFraseMostrata]).strutturaAnalisiGrammaticale;
        else if (DropdownTipoAnalisi.value == 1)
            operazioni = listaFrasiAnalisiGrammaticaleLogica.Find(x => x.frase == listaDaMostrare[indiceFraseMostrata]).strutturaAnalisiLogica;
        else if (DropdownTipoAnalisi.value == 2)
            operazioni = listaFraseAnalisiPeriodo.Find(x => x.frase == listaDaMostrare[indiceFraseMostrata]).struttura;

        string operazioneDaCercare = "";
        int indiceTestoConsegna = 0;

        // With "Tutti" the target is the code of one group drawn at random, so a code appearing in
        // more groups is likelier; otherwise the dropdown index is used. Example: "aa1bb2" has 2
        // groups, and drawing 1 takes Substring(3, 2) = "bb".
        if (DropdownElementoTestuale.value == 0)
        {
            int indiceRandomConsegna = Random.Range(0, operazioni.Length / 3);

            operazioneDaCercare = operazioni.Substring(indiceRandomConsegna * 3, 2);

            if (DropdownTipoAnalisi.value == 0)
                indiceTestoConsegna = System.Array.IndexOf(codificaSupportoGrammaticale, operazioneDaCercare);
            else if (DropdownTipoAnalisi.value == 1)
                indiceTestoConsegna = System.Array.IndexOf(codificaSupportoLogica, operazioneDaCercare);
            else if (DropdownTipoAnalisi.value == 2)
                indiceTestoConsegna = System.Array.IndexOf(codificaSupportoPeriodo, operazioneDaCercare);
        }
        else
        {
            indiceTestoConsegna = DropdownElementoTestuale.value;
        }

        // The target code is stored as the Text's name so GestioneConfermaFrase can compare it
        // with each box's name.
        testoConsegna.text = "Seleziona tutt" + fraseConsegna[DropdownTipoAnalisi.value][indiceTestoConsegna];
        if (DropdownTipoAnalisi.value == 0)
            testoConsegna.name = codificaSupportoGrammaticale[indiceTestoConsegna];
        else if (DropdownTipoAnalisi.value == 1)
            testoConsegna.name = codificaSupportoLogica[indiceTestoConsegna];
        else if (DropdownTipoAnalisi.value == 2)
            testoConsegna.name = codificaSupportoPeriodo[indiceTestoConsegna];
        
        ScenaMostraFrase.SetActive(true);

        List<KeyValuePair<string, string>> arraySupp = new List<KeyValuePair<string, string>>();

        int indiceCampi = 0;
        // Splits the sentence on single spaces and cuts it by the group digits: with "aa1bb2" and
        // "Il gatto dorme", indices 2 and 5 read 1 and 2, giving ("Il", "aa") and ("gatto dorme",
        // "bb"). A group that would run past the last word is skipped, and one digit allows at
        // most 9 words per group.
        for (int i = 2; i < operazioni.Length; i += 3)
        {
            int numeroLettere = int.Parse(operazioni[i].ToString());
            string[] temp = listaDaMostrare[indiceFraseMostrata].Split(' ');
            if (indiceCampi + numeroLettere <= temp.Length)
            {
                arraySupp.Add(new KeyValuePair<string, string>(string.Join(" ", temp, indiceCampi, numeroLettere), operazioni.Substring(i - 2, 2)));
            }
            indiceCampi += numeroLettere;
        }

        // Boxes fill pooled rows left to right. Each box is laid out and a frame is awaited so its
        // anchoredPosition is final; if it starts beyond x = 1016 it is hidden and the same word
        // group goes into box 0 of the next row.
        for (int j = 0; j < arraySupp.Count; j++)
        {
            ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
            ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
            ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[j].Key;
            ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = arraySupp[j].Value;
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
            yield return new WaitForEndOfFrame();

            if (ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>().anchoredPosition.x > 1016)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(false);
                indiceRiga++;
                indiceInParola = 0;
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = arraySupp[j].Value;
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[j].Key;
                ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
                yield return new WaitForEndOfFrame();
            }

            // After box index 17, 18 boxes in a row, the next box starts a new row.
            if (indiceInParola < 17) indiceInParola++;
            else
            {
                indiceInParola = 0;
                indiceRiga++;
            }
        }

        // Plays the confirm panel's appearance animation forward from its start;
        // GestioneConfermaFrase later plays it backward.
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = 1;
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = 0;
        buttonConfermaFrase.transform.parent.gameObject.SetActive(true);

        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = true;
        // Timers restart only here, once the sentence is fully built, just before it becomes
        // visible and is read aloud.
        treazione = 0;
        onset = 0;

        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 1;
        TextToSpeech.Instance.StartSpeak(testoConsegna.text);
        eventi.enabled = true;

        onsetattivo = true;
        treazioneattivo = true;
    }
    public void GestisciParolaSelezionata()
    {
        // Handles a tapped word box, the currently selected GameObject. The first tap of a
        // sentence stores the onset in milliseconds, e.g. 1.2345 s gives 1234. Each tap toggles
        // between orange background with white text and transparent background with the default
        // text color.
        bottoni.Play();
        if (onsetattivo)
        {
            onsetattivo = false;
            listaOnset.Add((int)(onset * 1000));
        }

        if (eventi.currentSelectedGameObject.GetComponent<Image>().color == new Color32(255, 146, 3, 255))
        {
            eventi.currentSelectedGameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            eventi.currentSelectedGameObject.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
        }
        else
        {
            eventi.currentSelectedGameObject.GetComponent<Image>().color = new Color32(255, 146, 3, 255);
            eventi.currentSelectedGameObject.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    IEnumerator GestioneConfermaFrase()
    {
        // Waits for the frame to end, then blocks input for the whole evaluation and feedback.
        yield return new WaitForEndOfFrame();
        eventi.enabled = false;

        // With no tap recorded, the onset equals the full time to confirmation.
        if (onsetattivo)
        {
            onsetattivo = false;
            listaOnset.Add((int)(onset * 1000));
        }
        if (treazioneattivo)
        {
            treazioneattivo = false;
            listaTreazione.Add((int)(treazione * 1000));
        }

        // Scoring per box: selected and matching the target code turns green and is counted
        // correct; selected but not matching turns red and is an error; unselected but matching is
        // drawn green without fill and is also an error. The sentence counts as correct only with
        // zero errors.
        int parolaCorretta = 0;
        int elementiErratiNellaFrase = 0;

        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            foreach (Transform ElementoSelezionato in riga)
            {
                // A row's scan stops at its first inactive box, which relies on MostraFrase
                // activating boxes contiguously from index 0.
                if (!ElementoSelezionato.gameObject.activeSelf) break;

                // Any text color other than the default marks the box as selected by
                // GestisciParolaSelezionata.
                if (ElementoSelezionato.GetComponentInChildren<Text>().color != new Color32(18, 53, 91, 255))
                {
                    if (ElementoSelezionato.name == testoConsegna.name)
                    {
                        ElementoSelezionato.GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                        parolaCorretta++;
                    }
                    else
                    {
                        ElementoSelezionato.GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                        elementiErratiNellaFrase++;
                    }
                }
                else if (ElementoSelezionato.name == testoConsegna.name)
                {
                    ElementoSelezionato.GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                    ElementoSelezionato.GetComponent<Image>().fillCenter = false;
                    elementiErratiNellaFrase++;
                }
            }
        }

        // Plays the confirm panel's animation backward from its end.
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = -1;
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].length;
        buttonConfermaFrase.transform.parent.GetComponent<Animation>().Play();

        // The colored verdict stays visible for two seconds, then every box returns to the
        // unselected look.
        yield return new WaitForSeconds(2);
        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            foreach (Transform ElementoSelezionato in riga)
            {
                if (!ElementoSelezionato.gameObject.activeSelf) break;

                ElementoSelezionato.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                ElementoSelezionato.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
                ElementoSelezionato.GetComponent<Image>().fillCenter = true;
            }
        }

        // Updates the score and plays the matching sound and feedback view for two more seconds.
        if (elementiErratiNellaFrase > 0)
        {
            errati++;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            FeedbackErrato.SetActive(true);
        }
        else
        {
            corretti++;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            FeedbackCorretto.SetActive(true);
        }
        ScenaGioco.GetComponent<AudioSource>().Play();
        buttonConfermaFrase.transform.parent.gameObject.SetActive(false);
        yield return new WaitForSeconds(2);

        FeedbackCorretto.SetActive(false);
        FeedbackErrato.SetActive(false);

        // Moves to the next sentence, clearing boxes first, or ends the game: hides the game
        // views, shows results through ApriPopupFine and returns to the filter screen.
        indiceFraseMostrata++;
        if (indiceFraseMostrata < listaDaMostrare.Count)
        {
            ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = false;
            ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 0;
            foreach (Transform riga in ScenaMostraFrase.transform)
            {
                foreach (Transform ElementoSelezionato in riga)
                {
                    if (!ElementoSelezionato.gameObject.activeSelf) break;

                    ElementoSelezionato.name = "/";
                    ElementoSelezionato.gameObject.SetActive(false);
                }
            }
            StartCoroutine(MostraFrase());
        }
        else
        {
            ScenaGioco.SetActive(false);
            ScenaMostraFrase.SetActive(false);
            attiva = false;
            indiceComandoNascosto = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            StartCoroutine(ApriPopupFine());
            StartCoroutine("ApriScenaFiltri");
        }
    }

    public IEnumerator ApriScenaFiltri()
    {
        // Blocks input for 0.05 s, then restores the filter screen with both scroll views scrolled
        // to the top.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        ButtonAvanti.GetComponentInChildren<Text>().text = "Avanti";

        ButtonAvanti.SetActive(true);
        Indietro.SetActive(true);

        ScenaGioco.SetActive(false);
        ScenaFiltri.transform.GetChild(0).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        ScenaFiltri.SetActive(true);
    }

    public IEnumerator Esci()
    {
        // Loads the DisciplineScolastiche scene after a 0.05 s pause with input disabled.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("DisciplineScolastiche");
    }

    /// <summary>
    /// Apre un PopUp con le informazioni criptate nelle stringhe passati come input come:
    /// Titolo del popUp e il corpo con le informazioni contenute.
    /// </summary>
    /// <param name="titolo">
    /// La stringa per il titolo del popUp.
    /// </param>
    /// <param name="frase">
    /// La stringa per il corpo informativo del popUp.
    /// </param>
    private IEnumerator ApriPopup(string titolo, string frase, bool esito)
    {
        // Fills the general popup's title and left-aligned body after 0.05 s, then darkens the
        // background and shows it.
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = frase;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    private IEnumerator ApriPopUpGesture()
    {
        // Marks the instructions as seen before showing them, which is what lets AvviaMostraLista
        // proceed on the next attempt.
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            PlayerPrefs.SetInt("istruzioni", 1);
        }
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }

    public IEnumerator ApriPopupFine()
    {
        // Clears the gesture state and Image, darkens the background and chains into
        // MostraRisultati.
        yield return new WaitForSeconds(0.05f);
        ScenaGioco.SetActive(false);
        attiva = false;
        indiceComandoNascosto = 0;
        ScurisciSfondo.Attiva(true);
        GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        StartCoroutine(MostraRisultati());
    }

    private IEnumerator PostTE()
    {
        // Posts a record with the student id from GestoreInterfaccia, the number of sentences
        // played and the token saved in PlayerPrefs as authorization; the loading view shows
        // meanwhile.
        caricamento.SetActive(true);

        var client = new RestClient("https://apps.telridor.example/ted/edu/sentence/esercizio");
        var request = new RestRequest("", Method.Post);

        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        string parametersBody = "{\n";
        parametersBody += "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n";
        parametersBody += "    \"quantita\": \"" + listaDaMostrare.Count.ToString() + "\",\n" +
        "}";

        request.AddParameter("application/json", parametersBody, ParameterType.RequestBody);

        RestResponse response = null;

        // The request runs on a thread-pool task and the coroutine polls it with WaitUntil, so the
        // main thread keeps rendering while waiting.
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);

        // On success the id field of the JSON reply is passed to PostDE; on failure a retry popup
        // is offered with a newly created PostTE coroutine.
        if (response.IsSuccessful)
        {
            StartCoroutine(PostDE(((JObject)JObject.Parse(response.Content))["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Clears earlier listeners so one tap starts the given coroutine only once; an IEnumerator
        // can run only once, which is why callers pass a newly created one.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpRiprova.SetActive(true);
    }

    private IEnumerator PostDE(string idTE)
    {
        // Posts to a path built from the id returned by PostTE; success closes the retry and
        // loading views and shows results, failure offers a retry with the same id.
        caricamento.SetActive(true);

        var client = new RestClient("https://apps.telridor.example/ted/edu/sentence/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        string parametersBody = "  [\n";
        parametersBody = parametersBody.Substring(0, parametersBody.Length - 2) + "\n  ]";

        request.AddParameter("application/json", parametersBody, ParameterType.RequestBody);

        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);

        if (response.IsSuccessful)
        {
            popUpRiprova.SetActive(false);
            caricamento.SetActive(false);
            StartCoroutine(MostraRisultati());
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    private IEnumerator MostraRisultati()
    {
        // Returns to the filter screen and fills the general popup with the score and averages
        // from integer division: onsets 800 and 1300 give 2100 / 2 = 1050 ms. The popup appears
        // after 0.2 s.
        StartCoroutine("ApriScenaFiltri");
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Risultati";
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Frasi corrette: " + corretti.ToString() + "/" + (corretti + errati).ToString() +
                                                                            "\nOnset medio: " + (listaOnset.Sum() / listaOnset.Count).ToString() + "ms" +
                                                                            "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count).ToString() + "ms";
        yield return new WaitForSeconds(0.2f);
        PopUp.SetActive(true);
    }

    private IEnumerator WaitChiudi()
    {
        // Closes the general popup if it is open, otherwise the gesture popup, and always lifts
        // the darkening.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }
}
