/*
 * Runs a Unity sentence-correction exercise, from building a list of sentences through playing it
 * to sending the results for the selected student. Awake wires every UI listener, loads the
 * sentence rows and fetches the student's saved lists. The filter scene then picks random rows
 * whose words fit the chosen content, error type and error count, and shows them in a preview
 * where single sentences can be swapped or removed and the requested count changed. The game shows
 * each sentence as word slots: a slot whose word differs from the original row is an error the
 * student can tap, reveal or retype. Timers and per-error records are filled until the last
 * sentence, then two server posts are sent and averages are shown. Index alignment is the shared
 * rule: listaModificata, listaFiltrata, listaDaMostrare and the per-sentence arrays must pair the
 * same sentence at the same index.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

public partial class GestoreSentenceCorrector : MonoBehaviour
{
    // Scene
    public Animation Toast;

    /// <summary>
    /// Name of the saved list picked in the list scene; cleared when the list is deselected or
    /// deleted.
    /// </summary>
    public Text titoloListaSelezionata;
    /// <summary>
    /// Text of the picked list's "elenco" field, shown as a preview, one sentence a line.
    /// </summary>
    public Text anteprimaListaSelezionata;
    /// <summary>
    /// Word being typed on the on-screen keyboard; GestioneTastiera and GestioneCancTastiera edit
    /// it, and it is compared with the tapped word on confirm.
    /// </summary>
    public Text parolaDaScrivereText;

    /// <summary>
    /// Button of the saved list picked in the list scene, or null when none is picked; its
    /// GameObject name is the list's server id, which EliminaLista puts in the delete request.
    /// </summary>
    [SerializeField] Transform listaSelezionata;
    /// <summary>
    /// Instantiated once per saved list, both by CaricaListe and after a successful SalvaLista;
    /// child 1/0 holds the list name and child 2 the selection marker image.
    /// </summary>
    public GameObject PrefabLista;
    public GameObject PopUp;
    public GameObject PopUpSalvaLista;
    public GameObject popUpGesture;
    public GameObject PopUpEliminaLista;
    public GameObject PopUpStrutturaSillabicaDoppie;
    public GameObject popUpRiprova;
    public GameObject ScenaListePaziente;
    public GameObject ScenaFiltri;
    public GameObject ScenaImpostazioni;
    public GameObject ScenaGioco;
    public GameObject ButtonSalva;
    public GameObject ButtonAvanti;
    public GameObject AnteprimaImpostazioni;
    public GameObject Indietro;
    /// <summary>
    /// Loading overlay, turned on while a server request is pending and off when it returns,
    /// whether or not it succeeded.
    /// </summary>
    public GameObject caricamento;
    public GameObject messaggioNessunaLista;
    public GameObject Tastiera;
    /// <summary>
    /// Children are rows and each row's children are word slots; a slot named "/" is not an error,
    /// any other slot name is the word's index in the sentence, and the slot's child 0 is named
    /// after the original word.
    /// </summary>
    public GameObject ScenaMostraFrase;
    /// <summary>
    /// Word slot the student chose last, or null; it is drawn orange with white text while chosen
    /// and reset to the default colours when the choice is cancelled or the game is left.
    /// </summary>
    public GameObject ParolaSelezionataGameObject;

    // Elementi UI Filtri
    public Dropdown DropdownShuffle;
    /// <summary>
    /// Value 0, 1 or 2 selects which set of error types AdattaContenutoDellaLista loads into
    /// DropdownTipoErrore; FiltraFrase and the display code branch on the pair of the two values.
    /// </summary>
    public Dropdown DropdownContenuto;
    public Dropdown DropdownTipoErrore;
    public Dropdown DropdownCompito;
    /// <summary>
    /// Its value plus one is the number of errors per sentence: FiltraFrase needs more than value
    /// qualifying words, and the per-sentence result arrays and the stars get value + 1 slots.
    /// </summary>
    public Dropdown DropdownNumeroDiErrori;
    /// <summary>
    /// 0 gives the large layout, 1 the small one, any other value the third size; MostraFrase reads
    /// it for notebook lines, row heights and font sizes.
    /// </summary>
    public Dropdown DropdownDimensione;
    /// <summary>
    /// 0 shows words as written, any other value shows them in upper case; the keyboard labels
    /// follow the same switch.
    /// </summary>
    public Dropdown DropdownGrafia;
    /// <summary>
    /// The plus and minus buttons share CambiaNumeroDiFrasi, which tells them apart by the
    /// GameObject names "Più" and "Meno" of the selected object.
    /// </summary>
    public Button numeroDiFrasiMeno;
    public Button numeroDiFrasiPiù;
    public Button buttonEliminaLista;
    public Button buttonUsaQuestaLista;
    public Button buttonInfoGesture;
    public Button buttonConfermaFrase;
    public Button buttonAnnullaParolaDaScrivere;
    public Button buttonConfermaParolaDaScrivere;
    public Button buttonRipristinaFrase;
    public Button infoButton;
    /// <summary>
    /// Its child 1/1 holds the InputField with the requested sentence count, kept between 1 and 99;
    /// the parent's children 2 and 3 are the extra panels for letter pairs and for doubles.
    /// </summary>
    public Transform numeroDiFrasi;
    /// <summary>
    /// Preview slots for the filtered sentences; the code hides slots up to index 98, so it needs
    /// at least 99 children. In each slot child 0 is the text and child 1 holds the change button
    /// (0) and the delete button (1).
    /// </summary>
    public Transform contenitoreParole;
    public Transform contenitoreListe;
    /// <summary>
    /// Child 0 is the header "content (shown/requested)"; the parent's child 2 is the button that
    /// regenerates the list at random.
    /// </summary>
    public Transform listaDiParole;
    /// <summary>
    /// Child 0 and child 2 are the InputFields of a letter pair; in substitution mode FiltraFrase
    /// looks for child 0's text inside the upper-cased word, so only upper-case entries can match.
    /// </summary>
    public Transform campoCoppie;
    /// <summary>
    /// Child 1 is the button whose label is the chosen double letter or "Qualsiasi"; FiltraFrase
    /// and PostTE read that label.
    /// </summary>
    public Transform campoLettera;
    /// <summary>
    /// Ruled notebook lines behind the sentence; MostraFrase turns on 11, 13 or 9 of them and sets
    /// their height by the chosen size.
    /// </summary>
    public Transform QuadernoTransform;
    /// <summary>
    /// One star per error slot; GestioneConfermaFrase colours the first ones orange for errors
    /// fixed and turns them off again after two seconds.
    /// </summary>
    public Transform StelleTransform;

    // Misc
    private EventSystem eventi; 
    /// <summary>
    /// Count of taps on slots that are not errors, one entry per shown sentence, indexed by
    /// corretti + errati, which equals the current sentence index because each confirm raises
    /// exactly one of the two.
    /// </summary>
    private List<int> listaNumTocchiErrati;
    /// <summary>
    /// Rows holding the original sentences; the same index in listaModificata, and after
    /// AvviaMostraLista in listaDaMostrare, holds the shown version of that row, so every move on
    /// one list is repeated on the other.
    /// </summary>
    private List<Frasi.Riga> listaFiltrata;
    /// <summary>
    /// Sentences as they are shown in the preview, with their errors; MostraFrase compares them
    /// word by word with listaFiltrata to find the error words.
    /// </summary>
    private List<string> listaModificata;
    /// <summary>
    /// Sentences played in the current session, rebuilt by AvviaMostraLista; indiceFraseMostrata
    /// walks through it.
    /// </summary>
    private List<string> listaDaMostrare;
    /// <summary>
    /// Per sentence, one slot per expected error holding the original word of each error, filled in
    /// the order the errors appear in the sentence.
    /// </summary>
    private string[][] listaParolaTarget;
    /// <summary>
    /// Per sentence and error slot, what the student produced: "individuata" for a word found in
    /// tick mode, the original word when revealed, the typed word, or null when the error was never
    /// touched.
    /// </summary>
    private string[][] listaParolaProdotta;

    // Liste subset
    private List<string> listaUsoHContains = new List<string>() { "ci", "ce", "gi", "ge" };
    /// <summary>
    /// Whole words, compared in lower case, that count for "H in eccesso" when they contain no h;
    /// no length limit applies to them.
    /// </summary>
    private List<string> listaUsoHEquals = new List<string>() { "a", "anno", "ai", "o" };
    /// <summary>
    /// Substrings counted for "Scambio grafema omofono" in words longer than three characters; a
    /// word counts once however many entries it holds.
    /// </summary>
    private List<string> listaScambioGrafemaOmofono = new List<string>() { "cu", "qu", "cqu" };
    /// <summary>
    /// Lower-case accented vowels only, so a word with an upper-case accented letter does not count
    /// for "Accento".
    /// </summary>
    private List<string> listaAccento = new List<string>() { "à", "è", "é", "ì", "ò", "ù"};
    /// <summary>
    /// Substrings for "Digrammi", matched case-sensitively; a word counts once even if it holds
    /// several of them.
    /// </summary>
    private List<string> digrammi = new List<string>()
    {
        "gli", "gn", "sce", "sci", "ch", "gh", "cia", "cio", "ciu", "gia", "gio", "giu"
    };
    /// <summary>
    /// Substrings for "Trigrammi", matched case-sensitively and counted once per word like the
    /// digraphs.
    /// </summary>
    private List<string> trigrammi = new List<string>()
    {
        "glia", "glie", "glio", "scia", "scie", "scio", "sciu", "ghia", "ghie", "ghio", "ghiu", "chia", "chie", "chio", "chiu"
    };

    // Dati statistici
    private int errati;
    /// <summary>
    /// Sentences confirmed with every error fixed; errati counts the rest, and their sum is both
    /// the sentence index and the denominator of the results popup.
    /// </summary>
    private int corretti;
    /// <summary>
    /// Requested sentence count as last parsed from the count field by AdattaNumeroDiParole; used
    /// in the preview header.
    /// </summary>
    private int numeroElementi;
    /// <summary>
    /// Index into listaDaMostrare, listaFiltrata and the per-sentence arrays of the sentence on
    /// screen.
    /// </summary>
    private int indiceFraseMostrata;
    /// <summary>
    /// Holds the whole sentence after rewrites, empty until the first rewrite of the current
    /// sentence; a new sentence empties it again.
    /// </summary>
    private string fraseMostrataSupporto; // gestisce il cambiamento di grafia

    // Testsuite
    public AudioSource bottoni;
    /// <summary>
    /// Milliseconds from showing each sentence to confirming it, one entry per sentence;
    /// MostraRisultati averages it and PostDE sends it.
    /// </summary>
    private List<int> listaTreazione = new List<int>();
    /// <summary>
    /// Milliseconds from showing each sentence to the first tap, or to the confirm if no word was
    /// tapped, one entry per sentence.
    /// </summary>
    private List<int> listaOnset = new List<int>();
    /// <summary>
    /// Seconds since the sentence appeared, grown by Update while onsetattivo holds; stored in
    /// milliseconds and truncated, e.g. 1.2345 s becomes 1234.
    /// </summary>
    private float onset;
    private float treazione;
    private bool  onsetattivo;
    private bool  treazioneattivo;
    /// <summary>
    /// "Crea" when the list comes from the filters, "Carica" when it comes from a saved list; it
    /// decides the scene shown on leaving the game or going back, and which fields PostTE sends.
    /// </summary>
    private string modalità = "Crea";

    // Scenaiera
    private bool swipe;
    /// <summary>
    /// True while the hidden exit overlay is open after the corner-to-corner swipe; esci does
    /// nothing unless it is set.
    /// </summary>
    private bool attiva; 
    /// <summary>
    /// Counts from 0 to 5, one step every 0.02 s while the overlay is open, and is set back to 0
    /// whenever the overlay closes.
    /// </summary>
    private int indiceComandoNascosto;
    private float timer = 0.02f;
    /// <summary>
    /// JSON of the saved list last picked; its "contenuto", "tipoErrore" and "elenco" fields are
    /// read by UsaQuestaLista and PostTE.
    /// </summary>
    private JObject listaCaricata;
    /// <summary>
    /// Horizontal pointer position seen on the previous frame of the swipe, or -1 before the first
    /// frame, so the first leftward check always passes.
    /// </summary>
    private float vecchiaposizione = -1;
    public Scurisci ScurisciSfondo;

    private List<char> listaConsonanti = new List<char>()
    {
        'b', 'c', 'd', 'f', 'g', 'l', 'm', 'n', 'p', 'q', 'r', 's', 't', 'v', 'z'
    };
    private List<char> listaVocali = new List<char>() { 'a', 'e', 'i', 'o', 'u' };

    /// <summary>
    /// Listeners are added in code rather than in the scene, so every binding is here; CaricaListe
    /// is async void, so Awake returns before the saved lists arrive.
    /// </summary>
    private void Awake()
    {
        // Caps rendering at 60 frames per second; the per-frame timers in Update still use
        // Time.deltaTime, so they do not depend on it.
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;

        // The component's own full-screen Button is the hidden exit overlay; esci acts only while
        // attiva is set, so taps on it are ignored until the swipe in Update opens the overlay.
        GetComponent<Button>().onClick.AddListener(delegate { esci(); });
        numeroDiFrasiMeno.onClick.AddListener(delegate { CambiaNumeroDiFrasi(); });
        numeroDiFrasiPiù.onClick.AddListener(delegate { CambiaNumeroDiFrasi(); });
        DropdownNumeroDiErrori.onValueChanged.AddListener(delegate { GeneraLista(); });
        // Leaving either letter-pair field regenerates the list, because FiltraFrase reads these
        // fields in substitution mode.
        campoCoppie.GetChild(0).GetComponent<InputField>().onEndEdit.AddListener(delegate { GeneraLista(); });
        campoCoppie.GetChild(2).GetComponent<InputField>().onEndEdit.AddListener(delegate { GeneraLista(); });
        // Leaving the count field redraws the preview with the new clamped count.
        numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().onEndEdit.AddListener(delegate { AggiornaNumeroDaInputField(); });
        buttonInfoGesture.onClick.AddListener(delegate { StartCoroutine("ApriPopUpGesture"); });
        DropdownTipoErrore.onValueChanged.AddListener(delegate
        {
            // The letter-pair panel is shown only for content 0 with error type 1, the only pair
            // of values in which FiltraFrase reads those fields.
            numeroDiFrasi.parent.GetChild(2).gameObject.SetActive(DropdownContenuto.value == 0 && DropdownTipoErrore.value == 1);

            // Specifico gli errori con le doppie
            numeroDiFrasi.parent.GetChild(3).gameObject.SetActive(DropdownContenuto.value == 2 && DropdownTipoErrore.value == 1);

            // Any change of error type rebuilds the list from all rows, since each type counts
            // different words.
            GeneraLista();

        });
        // Changing content reloads the error-type options before the list is regenerated.
        DropdownContenuto.onValueChanged.AddListener(delegate { AdattaContenutoDellaLista(); });
        numeroDiFrasi.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("AggiornaNumeroDaInputField"); });
        // Regenerating picks a new random order of all rows, so the preview shows different
        // sentences.
        listaDiParole.parent.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { GeneraLista(); }); // bottone randomizza
        ButtonSalva.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopUpSalvaLista"); });
        // Child 4 of the save popup confirms the save; child 2 closes it without saving.
        PopUpSalvaLista.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("SalvaLista"); });
        PopUpEliminaLista.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        // Opens the confirm popup, which binds its own button to EliminaLista each time it opens.
        buttonEliminaLista.onClick.AddListener(delegate { StartCoroutine(ApriPopupEliminaLista()); });
        campoLettera.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(ApriPopupStrutturaSillabicaDoppia()); });
        buttonUsaQuestaLista.onClick.AddListener(delegate { UsaQuestaLista(); });
        infoButton.onClick.AddListener(delegate { StartCoroutine(ApriPopupInfo()); });

        // Pop Up SCENAIERA
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUpSalvaLista.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUpStrutturaSillabicaDoppie.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });

        // SCENAIERA TESTSUITE
        buttonAnnullaParolaDaScrivere.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(GestioneAnnullaParolaDaScrivere()); });
        buttonConfermaParolaDaScrivere.GetComponent<Button>().onClick.AddListener(delegate { GestioneConfermaParolaDaScrivere(); });
        // Redraws the shown sentence as it came, undoing rewrites and reveals; passing true keeps
        // the onset and reaction timers running.
        buttonRipristinaFrase.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(MostraFrase(true)); });
        buttonConfermaFrase.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(GestioneConfermaFrase()); });

        // This button of the retry popup gives up on sending and goes straight to the results; the
        // other button is bound by ApriPopupRiprova.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(MostraRisultati());
        });

        // The rows must be loaded before the lists, so the filter preview is ready while the
        // server request is still pending.
        CaricaDatabase();
        CaricaListe();
    }

    private void CaricaDatabase()
    {
        // GeneraLista, called right after, reloads and filters the rows again, so this value is
        // replaced at once.
        listaFiltrata = GestoreInterfaccia.frasi.GetRowList();

        // Per risolvere lo strano bug visivo dello scrollbar
        ScenaFiltri.SetActive(true);
        // The filter scene must be active while GeneraLista fills its slots; the two toggles after
        // it go with the scrollbar note above.
        GeneraLista();
        ScenaFiltri.SetActive(false);
        ScenaFiltri.SetActive(true);
    }

    /// <summary>
    /// Advances the two timers, detects the hidden swipe that opens the exit overlay during the
    /// game, and handles the Android back key.
    /// </summary>
    private void Update()
    {
        // Timers add real frame time in seconds; they are converted to whole milliseconds only
        // when stopped.
        if (onsetattivo)
        {
            onset += Time.deltaTime;
        }

        if (treazioneattivo)
        {
            treazione += Time.deltaTime;
        }


        if (ScenaGioco.activeSelf) // SCENAIERA TEST SUITE
        {
            // Arms the swipe when a press starts in the top-left corner: x under a sixth of the
            // width and y above 80% of the height, e.g. x < 320 and y > 864 on a 1920x1080 screen.
            if (Input.GetMouseButtonDown(0) &&
                Input.mousePosition.x < Screen.width / 6 &&
                Input.mousePosition.y > Screen.height / 1.25f)
            {
                swipe = true;
            }

            // Checked every frame even without a press, so leaving the top band at any time
            // disarms the swipe.
            if (Input.mousePosition.y < Screen.height / 1.25f)
            {
                swipe = false;
            }

            if (Input.GetMouseButton(0) && swipe)
            {
                // Moving left cancels the swipe, so x must never go back between frames while the
                // pointer is held.
                if (Input.mousePosition.x < vecchiaposizione)
                {
                    swipe = false;
                }
                vecchiaposizione = Input.mousePosition.x;
            }

            // Al rilascio del tasto compie l'azione relativa al mouse che è stato lasciato
            if (Input.GetMouseButtonUp(0) &&
                Input.mousePosition.x > Screen.width - Screen.width / 6 &&
                Input.mousePosition.y > Screen.height / 1.25f)
            {
                // A release in the top-right corner (x above five sixths of the width, y above
                // 80%) with the swipe still armed opens the overlay: the background dims and the
                // overlay starts taking taps, which reach esci.
                vecchiaposizione = -1;
                if (swipe)
                {
                    swipe = false;
                    attiva = true;
                    ScurisciSfondo.Attiva(true);
                    GetComponent<Image>().raycastTarget = true;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A release anywhere else disarms the swipe and closes the overlay if it was open,
                // so it stays open only until the next release outside the corner.
                if (Input.mousePosition.x < Screen.width - Screen.width / 6 ||
                    Input.mousePosition.y < Screen.height / 1.25f)
                {
                    // Ripulisco il campo di testo e disattivo lo swipe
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

            if (attiva)
            {
                // Attivazione comandi nascosti
                if (GetComponent<Image>().color.a < 1)
                {
                    // Fades the overlay in at two alpha units a second, so it goes from clear to
                    // opaque in half a second; the branch below fades it out at the same rate.
                    GetComponent<Image>().color += new Color(0, 0, 0, Time.deltaTime * 2);
                }

                if (indiceComandoNascosto < 5)
                {
                    // One step of indiceComandoNascosto every 0.02 s, so the count reaches 5 about
                    // 0.1 s after opening.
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

        if (Input.GetKeyDown(KeyCode.Escape)) // Android - Premo Back
        {
            // The back key acts only while the back button or a popup is shown; an open popup is
            // closed first, and only with no popup open does it go back one scene.
            if (Indietro.activeSelf ||
                PopUp.activeSelf ||
                PopUpSalvaLista.activeSelf ||
                PopUpEliminaLista.activeSelf)
            {
                if (PopUpStrutturaSillabicaDoppie.activeSelf ||
                    PopUp.activeSelf ||
                    PopUpSalvaLista.activeSelf ||
                    PopUpEliminaLista.activeSelf)
                {
                    StartCoroutine("WaitChiudi");
                }
                else
                {
                    CambiaScenaIndietro();
                }
            }
        }
    }

    /// <summary>
    /// Leaves the game only while the overlay is open: screens are hidden, the chosen word is
    /// reset, timers stop and every coroutine of this component is stopped, so a pending display or
    /// confirm step cannot resume. No result is sent.
    /// </summary>
    public void esci()
    {
        if (attiva)
        {
            ScenaGioco.SetActive(false);
            ScenaMostraFrase.SetActive(false);
            Tastiera.SetActive(false);
            buttonConfermaFrase.transform.parent.gameObject.SetActive(false);

            if (ParolaSelezionataGameObject != null)
            {
                ParolaSelezionataGameObject.GetComponent<Image>().color = new Color32(1, 1, 1, 0);
                ParolaSelezionataGameObject.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
                ParolaSelezionataGameObject = null;
            }

            attiva = false;
            onsetattivo = false;
            treazioneattivo = false;
            indiceComandoNascosto = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            // Coroutines are stopped before the new scene coroutine starts, so the one started
            // below is not stopped with them.
            StopAllCoroutines();

            if (modalità == "Crea")
            {
                StartCoroutine("ApriScenaFiltri");
            }
            else if (modalità == "Carica")
            {
                StartCoroutine(ApriScenaMenu());
            }
            return;
        }
    }

    /// <summary>
    /// Reloads every row, shuffles it, keeps the rows that FiltraFrase accepts, then calls
    /// ApplicaFiltri and redraws the preview with the current count.
    /// </summary>
    private void GeneraLista()
    {
        // Reloading each time makes every call start from the full set, not from the subset of the
        // last call.
        listaFiltrata = GestoreInterfaccia.frasi.GetRowList(); // Ricarico la lista per ottenere frasi diverse
        Frasi.RandomizzaRighe(listaFiltrata); 
        listaFiltrata = listaFiltrata.FindAll(x => FiltraFrase(x.frase));
        ApplicaFiltri();
        AggiornaNumeroDaInputField();

        // With a single sentence there is nothing to swap it with and nothing to randomize, so the
        // last slot's change and delete buttons and the random button are turned off.
        if (listaFiltrata.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false; // disattivo bottone casuale
        }
    }

    /// <summary>
    /// Counts, for the content and error type chosen, the words that could carry an error, and
    /// accepts the sentence once the count exceeds DropdownNumeroDiErrori.value, that is one word
    /// for each error. A pair of values without a branch returns false, so no sentence is kept.
    /// </summary>
    private bool FiltraFrase(string frase)
    {
        bool aggiungiFrase = false;
        int numeroErroriFrase = 0;

        if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 0) // PAROLE E OMISSIONE
        {
            // Joining the pieces split at , ! ? : deletes those marks while full stops stay. E.g.
            // with value 1, "Il gatto mangia, la torta" has "gatto" (count 1) and "mangia" (count
            // 2 > 1), so the loop stops and the sentence is kept.
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':'})).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                // Words of four or more characters count, except those holding the typographic
                // apostrophe ’.
                if (arraySupp[i].Length > 3 && !arraySupp[i].Contains("’"))
                {   
                    numeroErroriFrase++;
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 1) // PAROLE E SOSTITUZIONE
        {
            // è difficile da generare quindi ci proviamo 
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Length > 3 && !arraySupp[i].Contains("’"))
                {
                    // When both pair fields are filled, only words holding the first field's text
                    // count; the word is upper-cased first, so "R" matches "carta". With either
                    // field empty, every long word counts.
                    if (!string.IsNullOrEmpty(campoCoppie.GetChild(0).GetComponent<InputField>().text) &&
                        !string.IsNullOrEmpty(campoCoppie.GetChild(2).GetComponent<InputField>().text))
                    {
                        if (arraySupp[i].ToUpper().Contains(campoCoppie.GetChild(0).GetComponent<InputField>().text))
                        {
                            numeroErroriFrase++;
                        }
                    }
                    else // Se non ci sono lettere scelte
                    {
                        numeroErroriFrase++;
                    }
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 2) // PAROLE E TRASPOSIZIONE
        {
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Length > 3 && !arraySupp[i].Contains("’"))
                {
                    numeroErroriFrase++;
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 3) // PAROLE E AGGIUNZIONE
        {
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Length > 3 && !arraySupp[i].Contains("’"))
                {
                    numeroErroriFrase++;
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 4) // PAROLE E INVERSIONE
        {
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Length > 3 && !arraySupp[i].Contains("’"))
                {
                    numeroErroriFrase++;
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 5) // PAROLE E DIGRAMMI
        {
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                // A long word counts once if it holds any digraph; the inner break stops at the
                // first match.
                if (arraySupp[i].Length > 3)
                {
                    foreach (string digramma in digrammi)
                    {
                        if (arraySupp[i].Contains(digramma))
                        {
                            numeroErroriFrase++;
                            break;
                        }
                    }
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 6) // PAROLE E TRIGRAMMI
        {
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Length > 3)
                {
                    foreach (string trigramma in trigrammi)
                    {
                        if (arraySupp[i].Contains(trigramma))
                        {
                            numeroErroriFrase++;
                            break;
                        }
                    }
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1) // PHONE E APOSTROFO
        {
            // "’ " is joined to the next word first, so an elided article and its noun form one
            // token, e.g. "l’ albero" becomes "l’albero"; any token holding ’ counts, whatever its
            // length.
            string[] arraySupp = string.Join("", frase.Replace("’ ", "’").Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Contains("’"))
                {
                    numeroErroriFrase++;
                }
                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 0) // PHONE E SGO
        {
            // è difficile da generare quindi ci proviamo 
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                if (arraySupp[i].Length > 3)
                {
                    foreach (string scambioGrafemaOmofono in listaScambioGrafemaOmofono)
                    {
                        if (arraySupp[i].Contains(scambioGrafemaOmofono))
                        {
                            numeroErroriFrase++;
                            break;
                        }
                    }
                }

                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 2) // PHONE E H IN ECCESSO
        {
            // è difficile da generare quindi ci proviamo 
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                // Only words without any h are checked; each may count through the contains list
                // or the equals list, and short words such as "o" count since no length limit
                // applies.
                if (!arraySupp[i].ToLower().Contains("h"))
                {
                    foreach (string scambioGrafemaOmofono in listaUsoHContains)
                    {
                        if (arraySupp[i].ToLower().Contains(scambioGrafemaOmofono))
                        {
                            numeroErroriFrase++;
                            break;
                        }
                    }

                    foreach (string scambioGrafemaOmofono in listaUsoHEquals)
                    {
                        if (arraySupp[i].ToLower() == scambioGrafemaOmofono)
                        {
                            numeroErroriFrase++;
                            break;
                        }
                    }
                }

                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 3) // PHONE E H MANCANTI
        {
            // è difficile da generare quindi ci proviamo 
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                // Every word holding an h counts, whatever its length.
                if (arraySupp[i].ToLower().Contains("h"))
                {
                    numeroErroriFrase++;
                }

                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 2 && DropdownTipoErrore.value == 0) // LETTERA E ACCENTO
        {
            // è difficile da generare quindi ci proviamo 
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                // A long word counts once if it holds one of the lower-case accented vowels.
                if (arraySupp[i].Length > 3)
                {
                    foreach (string scambioGrafemaOmofono in listaAccento)
                    {
                        if (arraySupp[i].Contains(scambioGrafemaOmofono))
                        {
                            numeroErroriFrase++;
                            break;
                        }
                    }
                }

                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }
        else if (DropdownContenuto.value == 2 && DropdownTipoErrore.value == 1) // LETTERA E STRUTTURA SILLABICA
        {
            string[] arraySupp = string.Join("", frase.Split(new char[] { ',', '!', '?', ':' })).Split(" ");
            for (int i = 0; i < arraySupp.Length; i++)
            {
                // Length is measured without apostrophes. With a letter chosen, the upper-cased
                // word without its first character must hold that letter twice in a row: "palla"
                // gives "ALLA", which holds "LL". With "Qualsiasi", any two equal adjacent
                // characters match, first character and case included.
                if (arraySupp[i].Replace("’", "").Length > 3)
                {
                    if (campoLettera.GetChild(1).GetComponentInChildren<Text>().text != "Qualsiasi")
                    {
                        if (arraySupp[i].Substring(1).ToUpper().Contains(campoLettera.GetChild(1).GetComponentInChildren<Text>().text +
                            campoLettera.GetChild(1).GetComponentInChildren<Text>().text) && !arraySupp[i].Contains("’"))
                        {
                            numeroErroriFrase++;
                        }
                    }
                    else
                    {
                        if (Regex.IsMatch(arraySupp[i], @"(.)\1") && !arraySupp[i].Contains("’"))
                        {
                            numeroErroriFrase++;
                        }
                    } 
                }

                if (numeroErroriFrase > DropdownNumeroDiErrori.value)
                {
                    aggiungiFrase = true;
                    break;
                }
            }
        }

        return aggiungiFrase;
    }

    /// <summary>
    /// True when the character at every given index equals the letter, ignoring case; an empty list
    /// of indices gives true, and an index past the word's end throws.
    /// </summary>
    private bool CheckParolaCandidata(string parola, char lettera, List<int> indici)
    {
        bool corretta = true;

        foreach (int indice in indici)
        {
            if (char.ToLower(parola[indice]) != char.ToLower(lettera))
            {
                corretta = false;
                break;
            }
        }

        return corretta;
    }

    /// <summary>
    /// Takes the sentence at this position out of the preview: both lists move it to their end, so
    /// it stays available as a spare for CambiaElemento or a higher count, and the slot is hidden
    /// and moved last.
    /// </summary>
    private void EliminaElemento(int posizione)
    {
        bottoni.Play();
        // Removing and re-adding in both lists keeps them aligned: the sentences after the
        // position shift down by one in each.
        string t = listaModificata[posizione];
        listaModificata.RemoveAt(posizione);
        listaModificata.Add(t);

        Frasi.Riga q = listaFiltrata[posizione];
        listaFiltrata.RemoveAt(posizione);
        listaFiltrata.Add(q);

        // Counts the slots shown before the removal; e.g. two shown slots give 2 - 1 = 1, so only
        // one sentence would remain.
        int q1 = 0;
        foreach (Transform r in contenitoreParole)
        {
            if (r.gameObject.activeSelf)
            {
                q1++;
            }
        }

        // When at most one slot would remain, the count becomes 1 and the minus button and the
        // first slot's delete button are turned off, so the last sentence can't be removed.
        if (q1 - 1 <= 1)
        {
            numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
            numeroDiFrasiMeno.GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(posizione).gameObject.SetActive(false);
            // Moving the hidden slot last keeps sibling index equal to list index, which the slot
            // listeners read at click time.
            contenitoreParole.GetChild(posizione).SetAsLastSibling();
            contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;

            // With fewer than two sentences in all there is no spare to swap in, so the first
            // slot's change button is turned off too.
            if (listaModificata.Count < 2)
            {
                contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            // While more sentences exist than requested, the request drops by one so the removed
            // sentence is not replaced by a spare.
            if (listaModificata.Count > int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
            }
            else
            {
                // Otherwise every sentence was already shown, and the count becomes the number
                // still shown, listaFiltrata.Count - 1, since the removed one is still at the end
                // of the list.
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (listaFiltrata.Count - 1).ToString();
                for (int i = 0; i < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + 1; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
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

            contenitoreParole.GetChild(posizione).gameObject.SetActive(false);
            contenitoreParole.GetChild(posizione).SetAsLastSibling();
        }

        if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
        {
            numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
        }
        // Rewrites the header so it shows the new count.
        AdattaNumeroDiParole();
    }

    /// <summary>
    /// Rebuilds the filter scene for a new content: scroll reset, header and count field written,
    /// extra panels hidden, the matching error types loaded, then the list regenerated.
    /// </summary>
    private void AdattaContenutoDellaLista()
    {
        // Evito problemi di visualizzazione
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        // Adatto e aggiorno l'UI 
        listaDiParole.GetChild(0).GetComponent<Text>().text = 
            DropdownContenuto.options[DropdownContenuto.value].text + " (" + (listaFiltrata.Count < numeroElementi ? listaFiltrata.Count : numeroElementi).ToString()+ "/"+numeroElementi.ToString()+")";
        // The header just written uses listaFiltrata from before regeneration; GeneraLista
        // rewrites it afterwards through AggiornaNumeroDaInputField and AdattaNumeroDiParole.
        numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
        DropdownTipoErrore.ClearOptions();
        // Both extra panels start hidden; the error-type listener shows the right one again when
        // its pair of values is chosen.
        numeroDiFrasi.parent.GetChild(2).gameObject.SetActive(false);
        numeroDiFrasi.parent.GetChild(3).gameObject.SetActive(false);

        if (DropdownContenuto.value == 0)
        {
            DropdownTipoErrore.AddOptions(new List<string> { "Omissione", "Sostituzione", "Trasposizione", "Aggiunta", "Inversione", "Digrammi", "Trigrammi" });
        }
        else if (DropdownContenuto.value == 1)
        {
            DropdownTipoErrore.AddOptions(new List<string> { "Scambio grafema omofono", "Apostrofo", "H in eccesso", "H mancanti" });
        }
        else if (DropdownContenuto.value == 2)
        {
            DropdownTipoErrore.AddOptions(new List<string> { "Accento", "Doppie"});
        }

        GeneraLista();
    }

    /// <summary>
    /// Bound to the letter buttons of the doubles popup: the clicked GameObject's name becomes the
    /// label, so each button must be named with the upper-case letter, or "Qualsiasi", that
    /// FiltraFrase expects.
    /// </summary>
    public void GestioneCampoLetteraDoppia()
    {
        campoLettera.GetChild(1).GetComponentInChildren<Text>().text = eventi.currentSelectedGameObject.name; // imposto il nome del campo
        StartCoroutine(WaitChiudi());
        GeneraLista();
    }

    /// <summary>
    /// Reads the requested count from the field and writes the header as "content
    /// (shown/requested)", where shown is the smaller of the list size and the request: 5 sentences
    /// with 8 requested give "(5/8)", 12 with 8 give "(8/8)".
    /// </summary>
    public void AdattaNumeroDiParole()
    {
        bool partito = ButtonSalva.activeSelf;
        numeroElementi = int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);

        if (listaModificata.Count > 0)
        {
            listaDiParole.GetChild(0).GetComponent<Text>().text =
                DropdownContenuto.options[DropdownContenuto.value].text + " (" + (listaModificata.Count < numeroElementi ? listaModificata.Count : numeroElementi).ToString() +"/"+ numeroElementi.ToString()+")";

        }
        else
        {
            listaDiParole.GetChild(0).GetComponent<Text>().text =
                DropdownContenuto.options[DropdownContenuto.value].text + " (0/" + numeroElementi.ToString() + ")";
        }
        // Forces the slot container's layout now, so slot sizes follow the new texts in the same
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreParole.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Clamps the count field to 1..99 and fills the preview: the first min(list size, count)
    /// sentences are shown and the other slots up to 98 are hidden. Change buttons are on only when
    /// spare sentences exist beyond those shown, since CambiaElemento takes its swaps from that
    /// tail.
    /// </summary>
    private void AggiornaNumeroDaInputField()
    {
        // Se il campo di testo è vuoto, metti corrisposto 1
        if (string.IsNullOrEmpty(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
        {
            // An empty field counts as 1, so the int.Parse calls below get a number.
            numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
        }

        // At 99 or more the field is set to 99 and the plus button turned off; e.g. 150 typed
        // becomes 99.
        if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
        {
            numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "99";
            numeroDiFrasiPiù.GetComponent<Button>().interactable = false;
            if (!numeroDiFrasiMeno.GetComponent<Button>().interactable)
            {
                numeroDiFrasiMeno.GetComponent<Button>().interactable = true;
            }

            // Number of slots to fill: the smaller of list size and request.
            int r = listaModificata.Count < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaModificata.Count : int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);

            for (int i = 0; i < r; i++) // Mostro secondo quello che c'è scritto
            {
                MostraPrefabParola(listaModificata[i], contenitoreParole.GetChild(i));
            }
            for (int i = r; i < 99; i++) // Nascondo il resto
            {
                contenitoreParole.GetChild(i).gameObject.SetActive(false);
            }

            // When the request covers the whole list no spare is left, so the random button and
            // every change button are turned off.
            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaModificata.Count)
            {
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                for (int i = 0; i < r; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                for (int i = 0; i < r; i++)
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

            if (listaModificata.Count > 0)
            {
                MostraPrefabParola(listaModificata[0], contenitoreParole.GetChild(0));
                for (int i = 1; i < 99; i++) // Nascondo il resto
                {
                    contenitoreParole.GetChild(i).gameObject.SetActive(false);
                }

                if (listaModificata.Count > 1)
                {
                    if (!contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                    }
                }

                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            }
            else
            {
                foreach (Transform referenzaParola in contenitoreParole)
                {
                    referenzaParola.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (!numeroDiFrasiMeno.GetComponent<Button>().interactable)
            {
                numeroDiFrasiMeno.GetComponent<Button>().interactable = true;
            }
            if (!numeroDiFrasiPiù.GetComponent<Button>().interactable)
            {
                numeroDiFrasiPiù.GetComponent<Button>().interactable = true;
            }

            // E.g. 12 sentences and 5 requested: slots 0-4 are filled with change buttons on,
            // slots 5 and up hidden, and the random button on. With 20 requested the else branch
            // shows all 12 and turns change off.
            if (listaModificata.Count > int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                for (int i = 0; i < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    MostraPrefabParola(listaModificata[i], contenitoreParole.GetChild(i));
                }
                for (int i = int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i < 99; i++) // Nascondo il resto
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
                for (int i = 0; i < listaModificata.Count; i++) // Mostro secondo la struttura
                {
                    MostraPrefabParola(listaModificata[i], contenitoreParole.GetChild(i));
                }
                for (int i = listaModificata.Count; i < 99; i++) // Nascondo il resto
                {
                    contenitoreParole.GetChild(i).gameObject.SetActive(false);
                }

                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                for (int i = 0; i < listaModificata.Count; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                }

            }
        }
        AdattaNumeroDiParole();
        // Final pass on the first slot: a single sentence can't be changed or deleted; with more
        // sentences all shown, its delete button is turned on.
        if (listaModificata.Count == 1)
        {
            contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false; // disattivo bottone casuale
        }
        else if (listaModificata.Count > 1)
        {
            if (listaModificata.Count <= int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Swaps the sentence at this position with a random spare from the tail of the list, in both
    /// lists so they stay aligned, then writes the slot's new text.
    /// </summary>
    private void CambiaElemento(int posizione)
    {
        bottoni.Play();
        string t = listaModificata[posizione];
        Frasi.Riga q = listaFiltrata[posizione];

        // Random.Range on ints excludes its maximum, so d lies in [min(list size, request), list
        // size): e.g. 10 sentences and 4 requested give 4..9. The change buttons are turned off
        // when no spare exists, since the range would then be empty.
        int d = UnityEngine.Random.Range(listaModificata.Count < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaModificata.Count : int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text), 
            listaModificata.Count);

        listaModificata[posizione] = listaModificata[d];
        listaFiltrata[posizione] = listaFiltrata[d];

        listaModificata[d] = t;
        listaFiltrata[d] = q;

        contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = listaModificata[posizione];
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreParole.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Raises or lowers the requested count by one according to the clicked button's name, showing
    /// or hiding the slot at the edge and updating which buttons can act.
    /// </summary>
    private void CambiaNumeroDiFrasi()
    {
        bottoni.Play();
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Aumento di uno il valore attuale
            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + 1 >= 99)
            {
                // Reaching 99 stops there and turns the plus button off.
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

            // A new slot is filled only while the list still has a sentence for it; e.g. count 4
            // with 5 sentences shows listaModificata[3] in slot 3.
            if (listaModificata.Count >= int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                MostraPrefabParola(listaModificata[int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1], contenitoreParole.GetChild(int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1));
                // When the count equals the list size no spare is left, so the random button and
                // every change button are turned off.
                if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == listaModificata.Count)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < listaModificata.Count; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                    }
                }
                else if (!contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                }

                if (!contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = true;
                }
            }
            
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Diminuisco di uno il valore attuale
            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1 <= 1)
            {
                // Going down to 1 turns the minus button off and hides slot 1; the slots after it
                // were already hidden.
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";

                contenitoreParole.GetChild(1).gameObject.SetActive(false);
                contenitoreParole.GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;

                // With more than one sentence, the one shown has spares again, so its change
                // button and the random button come back.
                if (listaModificata.Count > 1)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();

                // Hides the slot at the new count, and since spares now exist, turns the change
                // buttons of the shown slots on.
                if (listaModificata.Count > int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    contenitoreParole.GetChild(int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)).gameObject.SetActive(false);
                    // Confermo esclusivamente se ci sono almeno 2 frasi attive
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
        else // non ho cliccato nè più nè meno
        {
            // A call from any other object only clamps the field and resets the two buttons,
            // without touching the slots.
            if (string.IsNullOrEmpty(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
            }

            if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "99";
                if (numeroDiFrasiPiù.interactable)
                {
                    numeroDiFrasiPiù.interactable = false;
                }
                if (!numeroDiFrasiMeno.interactable)
                {
                    numeroDiFrasiMeno.interactable = true;
                }
            }
            else if (int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = "1";
                if (numeroDiFrasiMeno.interactable)
                {
                    numeroDiFrasiMeno.interactable = false;
                }
                if (!numeroDiFrasiPiù.interactable)
                {
                    numeroDiFrasiPiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiFrasiMeno.interactable)
                {
                    numeroDiFrasiMeno.interactable = true;
                }
                if (!numeroDiFrasiPiù.interactable)
                {
                    numeroDiFrasiPiù.interactable = true;
                }
            }
        }

        AdattaNumeroDiParole();
        // With a single sentence the last slot's buttons and the random button are turned off, as
        // in GeneraLista.
        if (listaModificata.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetChild(1).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false; // disattivo bottone casuale
        }
    }

    /// <summary>
    /// Writes a sentence into a preview slot and rebinds its two buttons. Old listeners are removed
    /// first so a reused slot doesn't call twice; the position is read by GetSiblingIndex at click
    /// time, so it stays right after slots are moved.
    /// </summary>
    private void MostraPrefabParola(string parola, Transform bottone_Parola)
    {
        bottone_Parola.GetChild(0).GetComponent<Text>().text = parola;
        bottone_Parola.GetChild(1).GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.GetChild(1).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(delegate { CambiaElemento(bottone_Parola.GetSiblingIndex()); });
        bottone_Parola.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { EliminaElemento(bottone_Parola.GetSiblingIndex()); });
        bottone_Parola.gameObject.SetActive(true);
    }

    #region SCENAIERA

    /// <summary>
    /// The request is awaited, so frames keep running until the server answers. Each list in
    /// "data" becomes a button named with its id. The preview shows "elenco", which holds one
    /// sentence a line.
    /// </summary>
    private async void CaricaListe()
    {
        // The student id selected elsewhere goes in the path, and the token saved in PlayerPrefs
        // under "token" goes in the Bearer header.
        var client = new RestClient("https://apps.example/ted-mobile/liste/"+GestoreInterfaccia.idStudenteSelezionato);
        var request = new RestRequest("", Method.Get);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", "Bearer "+PlayerPrefs.GetString("token"));
        RestResponse response = await client.ExecuteAsync(request);

        if (response.IsSuccessful)
        {
            // Throws if the answer has no "data" array; each element must have "id", "nome" and
            // "elenco".
            foreach (var lista in JObject.Parse(response.Content)["data"].Children())
            {
                GameObject nuovaLista = Instantiate(PrefabLista);
                // The button's name is the list id; EliminaLista later reads it from the selected
                // button.
                nuovaLista.name = lista["id"].ToString();
                nuovaLista.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = lista["nome"].ToString();
                nuovaLista.transform.SetParent(contenitoreListe); 

                // Each iteration captures its own lista and nuovaLista, so each button previews
                // its own list; the JObject is parsed again from text, giving the handler its own
                // copy.
                nuovaLista.GetComponent<Button>().onClick.AddListener(() => MostraAnteprimaListaScelta(lista["nome"].ToString(), lista["elenco"].ToString(), JObject.Parse(lista.ToString()), nuovaLista));

                // SetParent keeps the world scale by default, so the local scale is set back to 1
                // after the move.
                nuovaLista.transform.localScale = Vector3.one;
            }
        }
        else
        {
            string messaggio = "Caricamento liste fallito";
            // An Unauthorized status gives the message that MostraToast reacts to by logging out.
            if(response.StatusCode.ToString() == "Unauthorized")
            {
                messaggio = "Sessione scaduta, Logout.";
            }
            MostraToast(messaggio);
        }
        // The loader is hidden on both outcomes.
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Moves one step forward from the scene that is active: saved lists to filters, filters to
    /// settings if the list has sentences, settings to the game.
    /// </summary>
    public void CambiaScenaAvanti()
    {
        if (ScenaListePaziente.activeSelf)
        {
            StartCoroutine("ApriScenaFiltri");
        }
        else if (ScenaFiltri.activeSelf)
        {
            if (listaModificata.Count > 0) // se non ci sono frasi non cambio scena
            {
                StartCoroutine("ApriScenaImpostazioni");
            }
            else
            {
                StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
            }
        }
        else if (ScenaImpostazioni.activeSelf)
        {
            AvviaMostraLista();
        }
    }

    private void UsaQuestaLista()
    {
        // Set before the filters change, so the whole session, the way back and the upload follow
        // the saved-list path; ApriScenaFiltri sets "Crea" again.
        modalità = "Carica";
        // The list's error type is set on the filters as if chosen there, then its own sentences
        // take the place of the filters' ones and get their errors as in "Crea" mode.
        DropdownContenuto.value = DropdownContenuto.options.FindIndex(x => x.text == listaCaricata["contenuto"].ToString());
        // Content is set first because its change handler reloads the error-type options this line
        // searches; each set fires its listener, and the error-type listener regenerates the list
        // from the database.
        DropdownTipoErrore.value = DropdownTipoErrore.options.FindIndex(x => x.text == listaCaricata["tipoErrore"].ToString());
        // Replacing listaFiltrata after both dropdowns are set keeps those regenerations from
        // overwriting the saved sentences; "elenco" holds one sentence a line, as SalvaLista
        // writes it.
        listaFiltrata = listaCaricata["elenco"].ToString().Split('\n').Select(x => new Frasi.Riga { frase = x }).ToList();
        ApplicaFiltri();
        StartCoroutine("ApriScenaImpostazioni");
    }

    /// <summary>
    /// From the lists or the filters the back step leaves the exercise scene; from settings it
    /// returns to the filters or the lists by mode.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        if (ScenaListePaziente.activeSelf)
        {
            StartCoroutine("Esci");
        }
        else if (ScenaFiltri.activeSelf)
        {
            StartCoroutine("Esci");
        }
        else if (ScenaImpostazioni.activeSelf)
        {
            if (modalità == "Crea")
            {
                StartCoroutine("ApriScenaFiltri");
            }
            else if (modalità == "Carica")
            {
                StartCoroutine(ApriScenaMenu());
            }
        }
    }

    /// <summary>
    /// Turns input off for 0.05 s, then shows the settings with "Inizia" on the forward button.
    /// </summary>
    public IEnumerator ApriScenaImpostazioni()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        ButtonAvanti.GetComponentInChildren<Text>().text = "Inizia";
        if (!ButtonAvanti.activeSelf) { ButtonAvanti.SetActive(true); }
        if (!Indietro.activeSelf) { Indietro.SetActive(true); }

        ScenaListePaziente.SetActive(false);
        ScenaFiltri.SetActive(false);
        // The task dropdown is hidden for content 1 with error type 1, since
        // GestisciParolaSelezionata ignores the task there.
        DropdownCompito.transform.parent.gameObject.SetActive(!(DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1));
        ScenaImpostazioni.SetActive(true);
    }

    /// <summary>
    /// Starts the game: builds listaDaMostrare, sets the keyboard labels, resets counters and
    /// result arrays and shows the first sentence. While the "istruzioni" pref is 0 it only opens
    /// the gesture popup, which sets the pref, so the next tap starts the game.
    /// </summary>
    public void AvviaMostraLista()
    {
        // Imposto visivamente la scena
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            StartCoroutine(ApriPopUpGesture());
        }
        else
        {
            Indietro.SetActive(false);
            ScenaFiltri.SetActive(false);
            ScenaImpostazioni.SetActive(false);
            ButtonAvanti.SetActive(false);
            ScenaGioco.SetActive(true);

            // Inizio mostra lista
            listaDaMostrare = new List<string>();
            errati = 0;
            corretti = 0;

            // Adatto lista ai params
            int numeroCiclo = listaModificata.Count < int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaModificata.Count 
                : int.Parse(numeroDiFrasi.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if (modalità == "Crea")
            {
                for (int i = 0; i < numeroCiclo; i++)
                {
                    listaDaMostrare.Add(listaModificata[i]);
                }

                // Shuffle value 1 reorders the played sentences and their original rows together.
                if (DropdownShuffle.value == 1)
                {
                    ApplicaMischia();
                }
            }
            else if (modalità == "Carica")
            {
                // In "Carica" mode every sentence of the chosen list is shown, with the errors that
                // UsaQuestaLista made. The original sentences are read from listaFiltrata by the
                // same index.
                listaDaMostrare = listaModificata.ToList();
            }

            // Adatto grafia
            string[] simboliHDD = new string[8] { "a", "b", "c", "d", "e", "f", "g", "h" };
            // Three keyboard rows of 8, 10 and 9 keys, so each row under Tastiera's child 0 needs
            // at least that many children. Value 0 gives lower-case labels, the third row
            // included; any other value gives upper case.
            string[] simboliIDM = new string[10] { "i", "l", "m", "n", "o", "p", "q", "r", "s", "t" };
            string[] simboliNRX = new string[9] { "u", "v", "Z", "À", "È", "É", "Ì", "Ò", "Ù" };

            if (DropdownGrafia.value == 0) // Maiuscola
            {
                for (int i = 0; i < 8; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(0).GetChild(i).GetComponentInChildren<Text>().text = simboliHDD[i];
                }
                for (int i = 0; i < 10; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(1).GetChild(i).GetComponentInChildren<Text>().text = simboliIDM[i];
                }

                for (int i = 0; i < 9; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(2).GetChild(i).GetComponentInChildren<Text>().text = simboliNRX[i].ToLower();
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(0).GetChild(i).GetComponentInChildren<Text>().text = simboliHDD[i].ToUpper();
                }
                for (int i = 0; i < 10; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(1).GetChild(i).GetComponentInChildren<Text>().text = simboliIDM[i].ToUpper();
                }

                for (int i = 0; i < 9; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(2).GetChild(i).GetComponentInChildren<Text>().text = simboliNRX[i].ToUpper();
                }
            }

            // Preparo la prima frase
            indiceFraseMostrata = 0;

            // One zero per played sentence.
            listaNumTocchiErrati = new List<int>(new int[listaDaMostrare.Count]).ConvertAll(x => x = 0);
            // Speed 1 with time 0 makes the next Play run the keyboard's show animation forward
            // from the start.
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1;
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0;
            listaOnset.Clear();
            listaTreazione.Clear();

            listaParolaTarget = new string[listaDaMostrare.Count][];
            for (int i = 0; i < listaDaMostrare.Count; i++)
            {
                // One slot per expected error; MostraFrase fills them in the order the error words
                // appear.
                listaParolaTarget[i] = new string[DropdownNumeroDiErrori.value + 1];
            }

            listaParolaProdotta = new string[listaDaMostrare.Count][];
            for (int i = 0; i < listaDaMostrare.Count; i++)
            {
                listaParolaProdotta[i] = new string[DropdownNumeroDiErrori.value + 1];
            }
            // false starts the timers from zero for the first sentence.
            StartCoroutine(MostraFrase(false));
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle of the played sentences that repeats every swap on listaFiltrata, so
    /// index i still pairs a shown sentence with its original row. With 3 items, i = 2 swaps with r
    /// in 0..2, then i = 1 with r in 0..1.
    /// </summary>
    private void ApplicaMischia()
    {
        System.Random casuale = new System.Random();

        for (int i = listaDaMostrare.Count - 1; i > 0; i--)
        {
            int r = casuale.Next(i + 1);

            string s = listaDaMostrare[r];
            listaDaMostrare[r] = listaDaMostrare[i];
            listaDaMostrare[i] = s;

            Frasi.Riga t = listaFiltrata[r];
            listaFiltrata[r] = listaFiltrata[i];
            listaFiltrata[i] = t;
        }
    }

    /// <summary>
    /// Lays out the current sentence: the scene is hidden, notebook and rows are sized, every slot
    /// is cleared, then each word goes into the next slot and wraps to a new row when it runs past
    /// the right edge. Words that differ from the original at the same index become tappable
    /// errors.
    /// </summary>
    private IEnumerator MostraFrase(bool ripristinaFrase)
    {
        eventi.enabled = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 0;

        // Adatto quaderno
        for (int i = 0; i < QuadernoTransform.childCount; i++)
        {
            // Large uses 11 lines of 50 px, small 13 of 40 px, the third size 9 of 60 px; lines
            // past the count are hidden.
            if (DropdownDimensione.value == 0) // Grande
            {
                if (i < 11)
                {
                    QuadernoTransform.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(QuadernoTransform.GetChild(i).GetComponent<RectTransform>().sizeDelta.x, 50);
                    QuadernoTransform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    QuadernoTransform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else if (DropdownDimensione.value == 1) // Piccola
            {
                if (i < 13)
                {
                    QuadernoTransform.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(QuadernoTransform.GetChild(i).GetComponent<RectTransform>().sizeDelta.x, 40);
                    QuadernoTransform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    QuadernoTransform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else  // Duchenne
            {
                if (i < 9)
                {
                    QuadernoTransform.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(QuadernoTransform.GetChild(i).GetComponent<RectTransform>().sizeDelta.x, 60);
                    QuadernoTransform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    QuadernoTransform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        // Resetto grafia visiva frase
        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            // Row heights and font sizes follow the same size choice: 50/44, 40/35 and 60/53.
            if (DropdownDimensione.value == 0) // Grande
            {
                riga.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 50);
            }
            else if (DropdownDimensione.value == 1) // Piccola
            {
                riga.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 40);
            }
            else // Duchenne
            {
                riga.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 60);
            }

            foreach (Transform parola in riga)
            {
                if (DropdownDimensione.value == 0) // Grande
                {
                    parola.GetComponentInChildren<Text>().fontSize = 44;
                }
                else if (DropdownDimensione.value == 1) // Piccola
                {
                    parola.GetComponentInChildren<Text>().fontSize = 35;
                }
                else // Duchenne
                {
                    parola.GetComponentInChildren<Text>().fontSize = 53;
                }

                if (parola.gameObject.activeSelf)
                {
                    // Any slot left highlighted from the last sentence gets the default colours
                    // back.
                    if (parola.GetComponentInChildren<Text>().color != new Color32(18, 53, 91, 255))
                    {
                        parola.GetComponent<Image>().color = new Color32(1, 1, 1, 0);
                        parola.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
                    }
                    // "/" marks a slot as not an error; GestisciParolaSelezionata counts a tap on
                    // such a slot as a wrong tap.
                    parola.name = "/";
                    parola.gameObject.SetActive(false);
                }
            }
        }


        // Mostro la nuova frase e la divido su più righe se necessario
        int indiceRiga = 0;
        // Shown and original sentences are split on single spaces and compared index by index, so
        // both must have the same number of words.
        int indiceInParola = 0;
        int numeroDiErroriAssegnati = 0;
        fraseMostrataSupporto = "";
        ScenaMostraFrase.SetActive(true);

        // Array di parole target
        string[] arraySupp = listaDaMostrare[indiceFraseMostrata].Split(" ");
        string[] arraySupp2;
        // In apostrophe mode the original gets the same "’ " joining as in FiltraFrase, so its
        // words line up with the shown ones.
        if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1) // Gestione casi laterali
        {
            arraySupp2 = listaFiltrata[indiceFraseMostrata].frase.Replace("’ ", "’").Split(" ");
        }
        else
        {
            arraySupp2 = listaFiltrata[indiceFraseMostrata].frase.Split(" ");
        }


        for (int i = 0; i < arraySupp.Length; i++)
        {
            ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
            ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
            if (DropdownGrafia.value == 0)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
            }
            else
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
            }
            if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1 && ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text.Contains("’"))
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text =
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text;
            }
            // The slot and its row are rebuilt now so their size reflects the new word before the
            // position check.
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
            // Waiting a frame lets the row's layout place the slot before its anchoredPosition is
            // read.
            yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
            // A slot starting past x = 1016 does not fit: it is blanked and hidden, and the word
            // is written again in the first slot of the next row.
            if (ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>().anchoredPosition.x > 1016f)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = "/";
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(false);

                indiceRiga++;
                indiceInParola = 0;

                ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
                if (DropdownGrafia.value == 0)
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
                }
                else
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
                }
                if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1 && ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text.Contains("’"))
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text =
                        ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text;
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
                yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
            }

            // Assegnazione errori
            if (arraySupp[i] == arraySupp2[i])
            {
                // Same word as the original: the slot stays a plain word.
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = "/";
            }
            else
            {
                // E.g. shown "Il gato corre" against original "Il gatto corre": word 1 differs, so
                // "gatto" goes into error slot 0, the slot is named "1" and its child 0 is named
                // "gatto".
                listaParolaTarget[indiceFraseMostrata][numeroDiErroriAssegnati] = arraySupp2[i]; // Assegno la parola target
                numeroDiErroriAssegnati++;
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = i.ToString(); // Assegno indice nella frase
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).name = arraySupp2[i]; // Assegno contenuto parola riferito
            }

            // Incremento riga e parola
            if (indiceInParola < 17)
            {
                // A row holds at most 18 slots (indices 0 to 17); after the 18th the next word
                // starts a new row even if it would fit.
                indiceInParola++;
            }
            else
            {
                indiceInParola = 0;
                indiceRiga++;
            }
        }

        // Preparo la scena per la prossima frase
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = 1;
        // Speed 1 from time 0 plays the confirm button's show animation forward.
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = 0;
        buttonConfermaFrase.transform.parent.gameObject.SetActive(true);
        // Restore is off until the sentence is changed by a rewrite or a reveal.
        buttonRipristinaFrase.GetComponent<Button>().interactable = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = true;
        if (!ripristinaFrase)
        {
            treazione = 0;
            onset = 0;
        }
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 1;
        eventi.enabled = true;
        // Both timers count from the moment the sentence first becomes visible; restoring it keeps
        // them, so the sentence keeps its one onset. Update adds Time.deltaTime while the flags
        // are true.
        if (!ripristinaFrase)
            onsetattivo = true;
        // The reaction timer runs from the sentence's appearance until GestioneConfermaFrase.
        treazioneattivo = true;

    }

    /// <summary>
    /// Bound to the word slots. The first tap on a sentence records its onset. A tap on a plain
    /// word counts as a wrong tap with a short sound; a tap on an error word is handled by mode:
    /// apostrophe mode and the show task reveal it, the tick task highlights it and opens the
    /// keyboard.
    /// </summary>
    public void GestisciParolaSelezionata()
    {
        if (onsetattivo)
        {
            onsetattivo = false;
            // Onset is stored in whole milliseconds, and only once per sentence because the flag
            // is cleared here.
            listaOnset.Add((int)(onset * 1000));
        }

        if (eventi.currentSelectedGameObject.name != "/")
        {
            bottoni.Play();
            if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1) // serve per fare la test suite
            {
                ParolaSelezionataGameObject = eventi.currentSelectedGameObject;
                // The result slot is found by the slot's child 0 name, which MostraFrase set to
                // the original word, and receives that word as produced.
                listaParolaProdotta[indiceFraseMostrata][listaParolaTarget[indiceFraseMostrata].ToList().FindIndex(x => x == ParolaSelezionataGameObject.transform.GetChild(0).name)] =
                    ParolaSelezionataGameObject.transform.GetChild(0).name;
                StartCoroutine(MostraFraseModalitàTrova());
            }
            else
            {
                // DropdownCompito value 0 is the tick task; any other value reveals the word
                // straight away.
                if (DropdownCompito.value == 0) // Spunta
                {
                    // Only one word is highlighted at a time, so the previous one gets its colours
                    // back.
                    if (ParolaSelezionataGameObject != null)
                    {
                        ParolaSelezionataGameObject.GetComponent<Image>().color = new Color32(1, 1, 1, 0);
                        ParolaSelezionataGameObject.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
                    }

                    ParolaSelezionataGameObject = eventi.currentSelectedGameObject;
                    ParolaSelezionataGameObject.GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                    ParolaSelezionataGameObject.GetComponentInChildren<Text>().color = Color.white;

                    // "individuata" marks a word found but not yet rewritten;
                    // GestioneConfermaParolaDaScrivere overwrites it once a word is confirmed.
                    listaParolaProdotta[indiceFraseMostrata][listaParolaTarget[indiceFraseMostrata].ToList().FindIndex(x => x == ParolaSelezionataGameObject.transform.GetChild(0).name)] = "individuata";
                    StartCoroutine(AnimazioneAperturaTastiera());
                }
                else // Mostra frase
                {
                    ParolaSelezionataGameObject = eventi.currentSelectedGameObject;
                    listaParolaProdotta[indiceFraseMostrata][listaParolaTarget[indiceFraseMostrata].ToList().FindIndex(x => x == ParolaSelezionataGameObject.transform.GetChild(0).name)] =
                        ParolaSelezionataGameObject.transform.GetChild(0).name;
                    StartCoroutine(MostraFraseModalitàTrova());
                }
            }

        }
        else // Avviso l'utente col boing che non può cliccare lo spazio
        {
            // corretti + errati is the index of the sentence on screen.
            listaNumTocchiErrati[corretti + errati]++;
            ScenaMostraFrase.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/ErratoCorto");
            ScenaMostraFrase.GetComponent<AudioSource>().Play();
        }
    }

    private IEnumerator AnimazioneAperturaTastiera()
    {
        // The keyboard field starts from the tapped word cut at the first apostrophe, comma, full
        // stop, exclamation mark, question mark or colon. The student edits only the letters before
        // that mark.
        parolaDaScrivereText.text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text.Split('’', ',', '.', '!', '?', ':')[0];
        // The text field's layout is rebuilt over two frames, as AdattaParolaDaScrivere needs.
        StartCoroutine(AdattaParolaDaScrivere());

        // The confirm button is animated away and the keyboard shown only if the keyboard is
        // hidden; tapping another word while it is open only changes the text.
        if (!Tastiera.activeSelf)
        {
            // Se non è attiva la test suite chiudo la possibilità di interagire con la scena di suggerimenti
            eventi.enabled = false;

            // Negative speed with time set to the clip length plays the show animation backwards,
            // so the button slides out.
            buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = -1;
            buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].length;
            buttonConfermaFrase.transform.parent.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].length);
            buttonConfermaFrase.transform.parent.gameObject.SetActive(false);

            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1;
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0;
            Tastiera.SetActive(true);
            StartCoroutine(AdattaParolaDaScrivere());
            // Input comes back only after the keyboard's show animation has run its full length.
            yield return new WaitForSeconds(Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length);
            eventi.enabled = true;
        }

        // Runs in both cases: after the confirm button's clip length the button is hidden again
        // and the layout refreshed.
        yield return new WaitForSeconds(buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].length);
        buttonConfermaFrase.transform.parent.gameObject.SetActive(false);
        StartCoroutine(AdattaParolaDaScrivere());
        eventi.enabled = true;
    }

    /// <summary>
    /// Appends the clicked key's label; the check before appending caps the word at 18
    /// single-letter keys.
    /// </summary>
    public void GestioneTastiera()
    {
        if (parolaDaScrivereText.text.Length < 18)
        {
            parolaDaScrivereText.text += eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
            StartCoroutine(AdattaParolaDaScrivere());
        }
    }

    /// <summary>
    /// Removes the last character; an empty field is left unchanged.
    /// </summary>
    public void GestioneCancTastiera()
    {
        if (parolaDaScrivereText.text.Length > 0)
        {
            parolaDaScrivereText.text = parolaDaScrivereText.text.Substring(0, parolaDaScrivereText.text.Length - 1);
            StartCoroutine(AdattaParolaDaScrivere());
        }
    }

    /// <summary>
    /// Closes the keyboard without a change: the chosen word's colours are reset, the show
    /// animation plays backwards at triple speed, and after a third of its length the keyboard is
    /// hidden, emptied, and the confirm button shown. ParolaSelezionataGameObject must be set when
    /// this runs.
    /// </summary>
    private IEnumerator GestioneAnnullaParolaDaScrivere()
    {
        eventi.enabled = false;
        ParolaSelezionataGameObject.GetComponent<Image>().color = new Color32(1, 1, 1, 0);
        ParolaSelezionataGameObject.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255);
        ParolaSelezionataGameObject = null;
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = -3;
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length;
        Tastiera.GetComponent<Animation>().Play();
        // At speed -3 the clip takes a third of its length, e.g. 0.6 s becomes 0.2 s.
        yield return new WaitForSeconds(Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length / 3);
        Tastiera.SetActive(false);
        parolaDaScrivereText.text = "";

        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = 1;
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = 0;
        buttonConfermaFrase.transform.parent.gameObject.SetActive(true);
        eventi.enabled = true;
    }

    /// <summary>
    /// Applies the typed word: an empty field does nothing; a word equal to the shown one before
    /// its first mark only records the shown word and closes the keyboard; anything else is
    /// rewritten into the sentence.
    /// </summary>
    private void GestioneConfermaParolaDaScrivere()
    {
        if (!string.IsNullOrEmpty(parolaDaScrivereText.text))
        {
            if (parolaDaScrivereText.text != ParolaSelezionataGameObject.GetComponentInChildren<Text>().text.Split('’', ',', '.', '!', '?', ':')[0])
            {
                string nuovoContenuto = parolaDaScrivereText.text;
                // The shown word's capital is kept: typing "gatto" over "Gato" gives "Gatto".
                if (char.IsUpper(ParolaSelezionataGameObject.GetComponentInChildren<Text>().text[0]))
                {
                    nuovoContenuto = nuovoContenuto[0].ToString().ToUpper() + nuovoContenuto.Substring(1);
                }

                string[] contenutiSpeciali = new string[10] { "’", ",", ".", "«", "»", "!", "?", ":", "“", "”"};
                // If the shown word holds any listed mark, its last character is appended, so
                // "Gato," retyped as "gatto" becomes "gatto,"; only that one last character is
                // carried over.
                if (contenutiSpeciali.Any(ParolaSelezionataGameObject.GetComponentInChildren<Text>().text.Contains))
                {
                    nuovoContenuto += ParolaSelezionataGameObject.GetComponentInChildren<Text>().text[ParolaSelezionataGameObject.GetComponentInChildren<Text>().text.Length - 1].ToString();
                }

                // The slot name is the word's index in the sentence, set when the sentence was
                // laid out.
                int indice = int.Parse(ParolaSelezionataGameObject.name);
                string[] arraySupp;
                // The first rewrite starts from the played sentence; later ones start from the
                // sentence with earlier rewrites, so each rewrite keeps the previous ones.
                if (string.IsNullOrEmpty(fraseMostrataSupporto))
                {
                    arraySupp = listaDaMostrare[indiceFraseMostrata].Split(" ");
                }
                else
                {
                    arraySupp = fraseMostrataSupporto.Split(" ");
                }

                fraseMostrataSupporto = "";

                // The sentence is rebuilt word by word with single spaces, replacing only the word
                // at the slot's index.
                for (int i = 0; i < arraySupp.Length; i++)
                {
                    if (i != indice)
                    {
                        fraseMostrataSupporto += arraySupp[i];
                    }
                    else
                    {
                        fraseMostrataSupporto += nuovoContenuto;
                    }


                    if (i < arraySupp.Length - 1)
                    {
                        fraseMostrataSupporto += " ";
                    }

                }

                // The rewritten word becomes the produced word for that error.
                listaParolaProdotta[indiceFraseMostrata][listaParolaTarget[indiceFraseMostrata].ToList().FindIndex(x => x == ParolaSelezionataGameObject.transform.GetChild(0).name)] = nuovoContenuto;
                StartCoroutine(MostraFraseModificata());
            }
            else
            {
                listaParolaProdotta[indiceFraseMostrata][listaParolaTarget[indiceFraseMostrata].ToList().FindIndex(x => x == ParolaSelezionataGameObject.transform.GetChild(0).name)] = ParolaSelezionataGameObject.GetComponentInChildren<Text>().text;
                StartCoroutine(GestioneAnnullaParolaDaScrivere());
            }
        }
    }

    /// <summary>
    /// Redraws the sentence from fraseMostrataSupporto after a rewrite. The indices of the error
    /// slots still tappable are collected while every slot is cleared, then reapplied by word
    /// index, so the rewritten word stays tappable; afterwards restore is enabled and the keyboard
    /// closed.
    /// </summary>
    private IEnumerator MostraFraseModificata()
    {
        eventi.enabled = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 0;

        List<int> indici = new List<int>();
        eventi.enabled = false;

        // Mi segno le posizioni delle parole con errore e le cancello
        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            // Rows are filled from slot 0 onwards, so the first hidden slot ends the row and the
            // rest need no clearing.
            foreach (Transform parola in riga.transform)
            {
                if (parola.gameObject.activeSelf && parola.gameObject.name != "/")
                {
                    indici.Add(int.Parse(parola.gameObject.name));
                }
                if (!parola.gameObject.activeSelf)
                {
                    break;
                }
                parola.name = "/";
                parola.gameObject.SetActive(false);
            }
        }


        // Mostro la nuova frase e la divido su più righe se necessario
        int indiceRiga = 0;
        int indiceInParola = 0;

        ScenaMostraFrase.SetActive(true);

        // Array di parole target
        string[] arraySupp = fraseMostrataSupporto.Split(" ");

        for (int i = 0; i < arraySupp.Length; i++)
        {
            ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
            ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
            if (DropdownGrafia.value == 0)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
            }
            else
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
            yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
            if (ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>().anchoredPosition.x > 1016f)
            {
                // The overflowing slot is blanked and hidden, and the word moves to the first slot
                // of the next row, as in MostraFrase.
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = "null";
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(false);

                indiceRiga++;
                indiceInParola = 0;

                ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
                if (DropdownGrafia.value == 0)
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
                }
                else
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
                yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
            }

            // Assegnazione errori
            if (indici.Contains(i))
            {
                // Find returns i itself here, so the slot is named with its word index again.
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = indici.Find(x => x == i).ToString(); // Assegno indice nella frase

            }
            else
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = "/";
            }

            // Incremento riga e parola
            if (indiceInParola < 17)
            {
                indiceInParola++;
            }
            else
            {
                indiceInParola = 0;
                indiceRiga++;
            }
        }

        buttonRipristinaFrase.GetComponent<Button>().interactable = true;
        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = true;
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 1;
        // Closing the keyboard also resets the chosen word's highlight.
        StartCoroutine(GestioneAnnullaParolaDaScrivere());
    }

    /// <summary>
    /// Reveals the original word in the tapped slot: the slot gets the original row's word at its
    /// index, then the sentence is rebuilt from the texts now on screen, keeping that slot orange
    /// and no longer tappable while the other error slots keep their indices.
    /// </summary>
    private IEnumerator MostraFraseModalitàTrova()
    {
        eventi.enabled = false;
        if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1) // Suggerimenti risolti frase con le quotation e tutto il resto
        {
            if (DropdownGrafia.value == 0)
            {
                // In apostrophe mode the original is joined at "’ " first, so the index taken from
                // the slot name lines up with the shown words.
                ParolaSelezionataGameObject.GetComponentInChildren<Text>().text = listaFiltrata[indiceFraseMostrata].frase.Replace("’ ", "’").Split(" ")[int.Parse(ParolaSelezionataGameObject.name)];
            }
            else
            {
                ParolaSelezionataGameObject.GetComponentInChildren<Text>().text = listaFiltrata[indiceFraseMostrata].frase.Replace("’ ", "’").Split(" ")[int.Parse(ParolaSelezionataGameObject.name)].ToUpper();
            }
        }
        else
        {
            if (DropdownGrafia.value == 0)
            {
                // Aggiorno la frase di supporto nel caso venga trovata parola in qualsiasi posizione, anche diversa dalla frase originale
                ParolaSelezionataGameObject.GetComponentInChildren<Text>().text = listaFiltrata[indiceFraseMostrata].frase.Split(" ")[int.Parse(ParolaSelezionataGameObject.name)];
            }
            else
            {
                // Aggiorno la frase di supporto nel caso venga trovata parola in qualsiasi posizione, anche diversa dalla frase originale
                ParolaSelezionataGameObject.GetComponentInChildren<Text>().text = listaFiltrata[indiceFraseMostrata].frase.Split(" ")[int.Parse(ParolaSelezionataGameObject.name)].ToUpper();
            }
            
        }



        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = false;
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 0;

        List<int> indici = new List<int>();
        int indiceScelto = -1;
        string contenutoFrase = "";

        // Mi segno le posizioni delle parole con errore e le cancello
        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            foreach (Transform parola in riga.transform)
            {
                if (parola.gameObject.activeSelf && parola.gameObject.name != "/")
                {
                    if (parola.gameObject.name == ParolaSelezionataGameObject.name)
                    {
                        indiceScelto = int.Parse(ParolaSelezionataGameObject.name);
                        // Renaming the chosen slot "/" keeps it out of indici and makes a second
                        // tap on it count as a wrong tap.
                        ParolaSelezionataGameObject.name = "/";
                    }
                    else
                    {
                        indici.Add(int.Parse(parola.gameObject.name));
                    }
                }
                if (!parola.gameObject.activeSelf)
                {
                    break;
                }

                // Words are collected in screen order from the slot texts, so earlier rewrites and
                // reveals are kept in the rebuilt sentence.
                contenutoFrase += parola.GetComponentInChildren<Text>().text + " ";
                parola.name = "/";
                parola.gameObject.SetActive(false);
            }
        }


        // Mostro la nuova frase e la divido su più righe se necessario
        int indiceRiga = 0;
        int indiceInParola = 0;

        ScenaMostraFrase.SetActive(true);
        // Drops the space added after the last word.
        contenutoFrase = contenutoFrase.Substring(0, contenutoFrase.Length - 1); // Tolgo spazio finale


        // Array di parole target
        string[] arraySupp = contenutoFrase.Split(" ");

        for (int i = 0; i < arraySupp.Length; i++)
        {
            ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
            ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
            if (DropdownGrafia.value == 0)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
            }
            else
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
            yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
            if (ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>().anchoredPosition.x > 1016f)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = "null";
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(false);

                indiceRiga++;
                indiceInParola = 0;

                ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
                if (DropdownGrafia.value == 0)
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
                }
                else
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
                yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
            }

            // Aggiorno evidenziazione elemento scelto
            if (i == indiceScelto)
            {
                // The revealed word is drawn highlighted; its slot keeps the "/" name it got while
                // the slots were cleared.
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                // Assegnazione errori
                if (indici.Contains(i))
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = indici.Find(x => x == i).ToString(); // Assegno indice nella frase
                }
                else
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = "/";
                }
            }

            // Incremento riga e parola
            if (indiceInParola < 17)
            {
                indiceInParola++;
            }
            else
            {
                indiceInParola = 0;
                indiceRiga++;
            }
        }

        buttonRipristinaFrase.GetComponent<Button>().interactable = true;
        ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = true;
        ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 1;
        eventi.enabled = true;
    }

    /// <summary>
    /// Refreshes the typed word's layout in two passes, the text first and, one frame later, its
    /// container two levels up; it is started as a coroutine after each edit.
    /// </summary>
    private IEnumerator AdattaParolaDaScrivere()
    {
        //ATTENTION: This must be called from within a coroutine
        LayoutRebuilder.ForceRebuildLayoutImmediate(parolaDaScrivereText.GetComponent<RectTransform>());

        //ATTENTION: waiting for the end of frame is mandatory
        yield return new WaitForEndOfFrame();

        //ATTENTION: the second rebuild is mandatory
        LayoutRebuilder.ForceRebuildLayoutImmediate(parolaDaScrivereText.transform.parent.parent.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Scores the sentence on confirm, plays the matching sound, shows the stars, then after the
    /// animations moves to the next sentence or, after the last one, ends the session and starts
    /// the upload.
    /// </summary>
    private IEnumerator GestioneConfermaFrase()
    {
        eventi.enabled = false;
        // If no word was tapped, the onset is recorded now, so each sentence adds exactly one
        // onset and one reaction time.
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

        // Confronto la frase modificata e aggiorno statistiche
        string contenutoFrase = "";
        int parole = 0;
        int parolescelte = 0;

        foreach (Transform riga in ScenaMostraFrase.transform)
        {
            foreach (Transform parola in riga.transform)
            {
                if (!parola.gameObject.activeSelf)
                {
                    break;
                }
                // A slot not in the default text colour was highlighted; its colours are reset,
                // and in apostrophe mode it counts as a revealed word.
                if (parola.GetComponentInChildren<Text>().color != new Color32(18, 53, 91, 255))
                {
                    parola.GetComponent<Image>().color = new Color32(1, 1, 1, 0);
                    parola.GetComponentInChildren<Text>().color = new Color32(18, 53, 91, 255); // Ripristino grafia visiva delle parole in tutti i casi

                    if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1)
                    {
                        parolescelte++;
                    }
                }

                contenutoFrase += parola.GetComponentInChildren<Text>().text + " ";
            }
        }

        contenutoFrase = contenutoFrase.Substring(0, contenutoFrase.Length - 1); // Tolgo spazio finale

        if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1)
        {
            // In apostrophe mode the unfixed errors are the expected errors minus the revealed
            // words: two errors with one revealed give 1.
            parole = DropdownNumeroDiErrori.value + 1 - parolescelte;
        }
        else
        {
            // Elsewhere each shown word is compared with the original word at the same index in
            // lower case, so upper-case display and a restored capital still match.
            for (int i = 0; i < contenutoFrase.Split(" ").Count(); i++)
            {
                if (contenutoFrase.Split(" ")[i].ToLower() != listaFiltrata[indiceFraseMostrata].frase.Split(" ")[i].ToLower())
                {
                    parole++;
                }
            }
        }

        // Gestione visiva dei risultati
        for (int i = 0; i < DropdownNumeroDiErrori.value + 1; i++)
        {
            // The first n - parole stars are orange, where n = DropdownNumeroDiErrori.value + 1;
            // e.g. 2 errors with 1 unfixed give one orange star and one white.
            if (i < (DropdownNumeroDiErrori.value + 1) - parole)
            {
                StelleTransform.GetChild(i).GetComponentInChildren<Image>().color = new Color32(255, 146, 3, 255);
            }
            else
            {
                StelleTransform.GetChild(i).GetComponentInChildren<Image>().color = Color.white;
            }
            StelleTransform.GetChild(i).gameObject.SetActive(true);
        }

        // No error fixed counts as a wrong sentence with the error sound; all fixed counts as
        // correct.
        if ((DropdownNumeroDiErrori.value + 1) - parole == 0)
        {
            errati++;

            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            ScenaGioco.GetComponent<AudioSource>().pitch = 1;
            ScenaGioco.GetComponent<AudioSource>().Play();
        }
        else if (parole == 0)
        {
            corretti++;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            ScenaGioco.GetComponent<AudioSource>().pitch = 1;
            ScenaGioco.GetComponent<AudioSource>().Play();
        }
        else
        {
            errati++;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/AbilitàStrumentali/Scrittura/SentenceCorrector/Stella");
            // With some errors fixed the sentence also counts as wrong, but the star sound rises
            // 0.1 in pitch per fixed error: one fixed of two gives 0.8 + 0.1 = 0.9.
            ScenaGioco.GetComponent<AudioSource>().pitch = 0.8f;

            for (int i = 0; i < (DropdownNumeroDiErrori.value + 1) - parole; i++)
            {
                ScenaGioco.GetComponent<AudioSource>().pitch += 0.1f;
            }

            ScenaGioco.GetComponent<AudioSource>().Play();
        }

        // Confermo la frase e la cambio
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = -1;
        buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].length;
        buttonConfermaFrase.transform.parent.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].length);
        buttonConfermaFrase.transform.parent.gameObject.SetActive(false);

        // Attendo un po'e disattivo le stelle
        yield return new WaitForSeconds(2);

        // Stars are shown for the two seconds above, then hidden before the next sentence.
        foreach (Transform stella in StelleTransform)
        {
            stella.gameObject.SetActive(false);
        }

        // Avvio visualizzazione nuova frase 
        indiceFraseMostrata++;
        // Lays out the next sentence the same way as MostraFrase, without resizing the notebook or
        // rows, then plays the next-sentence sound and restarts both timers from zero.
        if (indiceFraseMostrata < listaDaMostrare.Count)
        {
            ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = false;
            ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 0;

            // Resetto la frase Mostrata
            foreach (Transform riga in ScenaMostraFrase.transform)
            {
                foreach (Transform parola in riga.transform)
                {
                    if (!parola.gameObject.activeSelf)
                    {
                        break;
                    }
                    parola.name = "/";
                    parola.gameObject.SetActive(false);
                }
            }

            // Mostro la nuova frase e la divido su più righe se necessario
            int indiceRiga = 0;
            int indiceInParola = 0;
            int numeroDiErroriAssegnati = 0;
            // A new sentence starts with no rewrites, so the first rewrite starts from
            // listaDaMostrare again.
            fraseMostrataSupporto = "";
            ScenaMostraFrase.SetActive(true);

            // Array di parole target
            string[] arraySupp = listaDaMostrare[indiceFraseMostrata].Split(" ");
            string[] arraySupp2;
            if (DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1) // Gestione casi laterali
            {
                arraySupp2 = listaFiltrata[indiceFraseMostrata].frase.Replace("’ ", "’").Split(" ");
            }
            else
            {
                arraySupp2 = listaFiltrata[indiceFraseMostrata].frase.Split(" ");
            }

            for (int i = 0; i < arraySupp.Length; i++)
            {
                ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
                ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
                if (DropdownGrafia.value == 0)
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
                }
                else
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
                yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
                if (ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>().anchoredPosition.x > 1016f)
                {
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = "/";
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(false);

                    indiceRiga++;
                    indiceInParola = 0;

                    ScenaMostraFrase.transform.GetChild(indiceRiga).gameObject.SetActive(true);
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).gameObject.SetActive(true);
                    if (DropdownGrafia.value == 0)
                    {
                        ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i];
                    }
                    else
                    {
                        ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).GetComponent<Text>().text = arraySupp[i].ToUpper();
                    }

                    LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraFrase.transform.GetChild(indiceRiga).GetComponent<RectTransform>());
                    yield return new WaitForEndOfFrame(); // Lo devo far stare un attimo
                }

                // Assegnazione errori
                if (arraySupp[i] == arraySupp2[i])
                {
                    // As in MostraFrase: a word equal to the original is plain, and a different
                    // one is numbered and gets its original word in the result arrays.
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = "/";
                }
                else
                {
                    listaParolaTarget[indiceFraseMostrata][numeroDiErroriAssegnati] = arraySupp2[i]; // Assegno la parola target
                    numeroDiErroriAssegnati++;
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).name = i.ToString(); // Assegno indice nella frase
                    ScenaMostraFrase.transform.GetChild(indiceRiga).transform.GetChild(indiceInParola).GetChild(0).name = arraySupp2[i]; // Assegno contenuto parola riferito
                }

                // Incremento riga e parola
                if (indiceInParola < 17)
                {
                    indiceInParola++;
                }
                else
                {
                    indiceInParola = 0;
                    indiceRiga++;
                }
            }

            // Preparo la scena per la prossima frase
            buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].speed = 1;
            buttonConfermaFrase.transform.parent.GetComponent<Animation>()["ApparizioneConfermaFrase"].time = 0;
            buttonConfermaFrase.transform.parent.gameObject.SetActive(true);

            ScenaMostraFrase.GetComponent<CanvasGroup>().interactable = true;
            buttonRipristinaFrase.GetComponent<Button>().interactable = false;
            ScenaMostraFrase.GetComponent<CanvasGroup>().alpha = 1;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/AbilitàStrumentali/Scrittura/SentenceCorrector/ProssimaFrase");
            ScenaGioco.GetComponent<AudioSource>().Play();
            eventi.enabled = true;
            onset = 0;
            treazione = 0;
            onsetattivo = true;
            treazioneattivo = true;
        }
        else
        {

            // After the last sentence the game screens close, ApriPopupFine starts the upload, and
            // the scene goes back by mode.
            ScenaGioco.SetActive(false);
            ScenaMostraFrase.SetActive(false);
            Tastiera.SetActive(false);

            attiva = false;
            indiceComandoNascosto = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            GetComponent<Image>().color = new Color(1, 1, 1, 0);

            StartCoroutine(ApriPopupFine());
            if (modalità == "Crea")
            {
                StartCoroutine("ApriScenaFiltri");
            }
            else if (modalità == "Carica")
            {
                StartCoroutine(ApriScenaMenu());
            }
            
        }
    }

    /// <summary>
    /// Shuffles the array in place with Fisher-Yates and returns the same array; the seed is the
    /// millisecond part of the current time, a value from 0 to 999.
    /// </summary>
    private int[] RandomizzaArray(
        int[] arraySupporto)
    {
        System.Random casuale = new System.Random(DateTime.Now.Millisecond);

        for (int i = arraySupporto.Length - 1; i > 0; i--)
        {
            int r = casuale.Next(i + 1);

            int s = arraySupporto[r];
            arraySupporto[r] = arraySupporto[i];
            arraySupporto[i] = s;
        }

        return arraySupporto;
    }

    /// <summary>
    /// Input is ignored for 0.05 s, then every other scene is hidden and the saved-list scene
    /// shown.
    /// </summary>
    public IEnumerator ApriScenaMenu()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        eventi.enabled = true;

        ButtonAvanti.SetActive(false);
        ScenaGioco.SetActive(false);
        ScenaImpostazioni.SetActive(false);
        ScenaFiltri.SetActive(false);
        ScenaListePaziente.SetActive(true);
    }

    /// <summary>
    /// Always switches to "Crea" mode; a picked saved list is deselected on the way and both filter
    /// scroll views go back to the top.
    /// </summary>
    public IEnumerator ApriScenaFiltri()
    {
        modalità = "Crea";
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        eventi.enabled = true;
        ButtonAvanti.GetComponentInChildren<Text>().text = "Avanti";
        ButtonAvanti.SetActive(true);
        Indietro.SetActive(true);

        ScenaGioco.SetActive(false);
        if (ScenaListePaziente.activeSelf && listaSelezionata != null)
        {
            DeselezionaLista();
        }
        ScenaListePaziente.SetActive(false);
        ScenaImpostazioni.SetActive(false);

        bool partito = ButtonSalva.activeSelf;
        ScenaFiltri.transform.GetChild(0).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.SetActive(true);
    }

    /// <summary>
    /// Leaves after the 0.05 s input pause by loading the scene "AbilitàStrumentali".
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("AbilitàStrumentali");
    }

    /// <summary>
    /// The confirm button is rebound each time the popup opens, so one tap starts one EliminaLista.
    /// </summary>
    IEnumerator ApriPopupEliminaLista()
    {
        PopUpEliminaLista.GetComponentInChildren<Text>().text = "Sei sicuro di voler\neliminare questa lista?";
        PopUpEliminaLista.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpEliminaLista.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(EliminaLista()); });
        yield return new WaitForSeconds(.05f);

        ScurisciSfondo.Attiva(true);
        PopUpEliminaLista.SetActive(true);
    }

    IEnumerator ApriPopupStrutturaSillabicaDoppia()
    {
        yield return new WaitForSeconds(.05f);

        ScurisciSfondo.Attiva(true);
        PopUpStrutturaSillabicaDoppie.SetActive(true);
    }

    /// <summary>
    /// Fills the shared popup with the informational letter pairs, centred; ApriPopup sets the
    /// alignment back to left for other messages.
    /// </summary>
    IEnumerator ApriPopupInfo()
    {
        yield return new WaitForSeconds(.05f);
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Informazioni";
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = 
            "(b/d)" +
            "  (b/g)" +
            "  (b/p)" +
            "  (b/v)" +
            "  (k/g)" +
            "  (k/t)" +
            "  (d/t)" +
            "  (f/p)" +
            "  (f/s)" +
            "  (f/v)" +
            "  (l/n)" +
            "  (l/r)" +
            "  (m/n)" +
            "  (n/l)" +
            "  (p/k)" +
            "  (p/t)" +
            "  (r/l)" +
            "  (s/t)" +
            "  (t/k)" +
            "  (t/d)" +
            "  (t/p)" +
            " ";
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }



    /// <summary>
    /// Shows the shared popup with a title and left-aligned text over the dimmed background.
    /// </summary>
    private IEnumerator ApriPopup(string titolo, string frase, bool esito)
    {
        yield return new WaitForSeconds(.05f);
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = frase;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    /// <summary>
    /// Sets the "istruzioni" pref to 1, so AvviaMostraLista starts the game on the next tap instead
    /// of showing this popup again.
    /// </summary>
    private IEnumerator ApriPopUpGesture()
    {
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            PlayerPrefs.SetInt("istruzioni", 1);
        }
        yield return new WaitForSeconds(.05f);

        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }

    /// <summary>
    /// Closes the game and overlay but keeps the background dimmed while the session is sent by
    /// PostTE.
    /// </summary>
    public IEnumerator ApriPopupFine()
    {
        yield return new WaitForSeconds(.05f);

        ScenaGioco.SetActive(false);
        attiva = false;
        indiceComandoNascosto = 0;
        ScurisciSfondo.Attiva(true);
        GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().color = new Color(1, 1, 1, 0);

        StartCoroutine(PostTE());
    }

    /// <summary>
    /// Sends the session summary: student, content and error type (from the filters in "Crea" mode,
    /// from the saved list in "Carica" mode), the extra pair or letter when used, task, number of
    /// sentences, errors per sentence and script. On success the returned id goes to PostDE; on
    /// failure a retry popup appears.
    /// </summary>
    private IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.example/ted/edu/sentence/esercizio"); 
        var request = new RestRequest("", Method.Post);

        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        string jsonBody = "{" + "\n";
        jsonBody += "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\"," + "\n";
        if (modalità == "Crea")
        {
            jsonBody += "    \"contenuto\": \"" + DropdownContenuto.options[DropdownContenuto.value].text + "\"," + "\n" +
                        "    \"tipoErrore\": \"" + DropdownTipoErrore.options[DropdownTipoErrore.value].text + "\"," + "\n";
            // The letter pair is sent as "first/second", and the double letter label as it stands.
            if (DropdownContenuto.value == 0 && DropdownTipoErrore.value == 1)
            {
                jsonBody += "    \"stringaStruttura\": \"" + campoCoppie.GetChild(0).GetComponent<InputField>().text + "/" + campoCoppie.GetChild(2).GetComponent<InputField>().text + "\"," + "\n";
            }
            else if (DropdownContenuto.value == 2 && DropdownTipoErrore.value == 1)
            {
                jsonBody += "    \"stringaStruttura\": \"" + campoLettera.GetChild(1).GetComponentInChildren<Text>().text + "\"," + "\n";
            }
        }
        else if (modalità == "Carica")
        {
            jsonBody += "    \"contenuto\": \"" + listaCaricata["contenuto"].ToString() + "\"," + "\n" +
                        "    \"tipoErrore\": \"" + listaCaricata["tipoErrore"].ToString() + "\"," + "\n";
        }
      
        jsonBody += "    \"compito\": \"" + DropdownCompito.options[DropdownCompito.value].text + "\"," + "\n" +
                    "    \"quantita\": \"" + listaDaMostrare.Count.ToString() + "\"," + "\n" +
                    "    \"numErrori\": \"" + DropdownNumeroDiErrori.options[DropdownNumeroDiErrori.value].text + "\"," + "\n" +
                    "    \"grafia\": \"" + DropdownGrafia.options[DropdownGrafia.value].text + "\"" + "\n" +
                    "}";
        Debug.Log(jsonBody);
        request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);


        RestResponse response = null;
        // The request runs on a worker task while the coroutine polls it each frame, so the game
        // keeps rendering; response is read only after the task has finished.
        Task t = Task.Run(async () => {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);

        Debug.Log(response.Content);

        if (response.IsSuccessful)
        {
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // A new PostTE iterator is passed each time, since an iterator that has run can't be
            // started again.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    /// <summary>
    /// Shows the retry popup; its child 2 button is rebound to start the given coroutine, so only
    /// the latest failed request is retried.
    /// </summary>
    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(.05f);

        ScurisciSfondo.Attiva(true);
        popUpRiprova.SetActive(true);
    }

    /// <summary>
    /// Sends one record per played sentence per error slot, e.g. 3 sentences with 2 errors each
    /// give 6 objects. Each holds the original word, whether something was produced, the produced
    /// word, whether it matches the original ignoring case, and the sentence's wrong taps, onset
    /// and reaction time, repeated for each of its errors.
    /// </summary>
    private IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.example/ted/edu/sentence/dati/"+idTE+"/new");
        var request = new RestRequest("", Method.Post);

        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        

        RestResponse response = null;

        string jsonBody = "  [" + "\n";

        for (int i = 0; i < listaDaMostrare.Count; i++)
        {
            for (int j = 0; j < DropdownNumeroDiErrori.value + 1; j++)
            { // ArrayList errori

                // A never-touched error has null here and is sent as an empty string, which also
                // gives "False" for individuazioneParola.
                string listaParolaProdottaSupporto = (String.IsNullOrEmpty(listaParolaProdotta[i][j]) ? "" : listaParolaProdotta[i][j].ToLower());

                // "individuata" means found but not rewritten, so it is sent as found with an
                // empty produced word and does not match the target.
                jsonBody += "    {" + "\n" +

                "    \"parolaTarget\": \"" + listaParolaTarget[i][j] + "\"," + "\n" +
                "    \"individuazioneParola\": \"" + (!String.IsNullOrEmpty(listaParolaProdottaSupporto)).ToString() + "\"," + "\n" +
                "    \"parolaProdotta\": \"" + (listaParolaProdottaSupporto == "individuata" ? "" : listaParolaProdottaSupporto) + "\"," + "\n" +
                "    \"accuratezza\": \"" + ((listaParolaTarget[i][j].ToLower() == listaParolaProdottaSupporto).ToString()) + "\"," + "\n" +
                "    \"numTocchiErrati\": \"" + listaNumTocchiErrati[i].ToString() + "\"," + "\n" +
                "    \"onset\": \"" + listaOnset[i].ToString() + "\"," + "\n" +
                "    \"tr\": \"" + listaTreazione[i].ToString() + "\"" + "\n" +

                "    }," + "\n";
            }
        }
        //rimozione virgola
        jsonBody = jsonBody.Substring(0, jsonBody.Length - 2);
        //chiusura coda
        jsonBody += "\n" + "  ]";

        Debug.Log(jsonBody);
        // The body ends with the last "},\n" cut to "}" and "]" added, so the array has no
        // trailing comma.
        request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

        Task t = Task.Run(async () => {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);

        Debug.Log(response.Content);

        // On success the retry popup and loader close and the results appear; on failure a new
        // PostDE with the same id can be retried.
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

    /// <summary>
    /// Returns to the scene for the mode and shows correct sentences over total and the mean onset
    /// and reaction time; integer division truncates, e.g. onsets 1200 and 901 give 1050 ms.
    /// </summary>
    private IEnumerator MostraRisultati()
    {
        if (modalità == "Crea")
        {
            StartCoroutine("ApriScenaFiltri");
        }
        else if (modalità == "Carica")
        {
            StartCoroutine(ApriScenaMenu());
        }

        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Risultati";
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Frasi corrette: "+corretti.ToString()+"/"+(corretti+errati).ToString()+"\nOnset medio: "+
            (listaOnset.Sum() / listaOnset.Count).ToString()+ "ms"+"\nTempo di reazione medio: "+ (listaTreazione.Sum() / listaTreazione.Count).ToString() + "ms";
        yield return new WaitForSeconds(0.2f);
        PopUp.SetActive(true);
    }

    /// <summary>
    /// The name field is emptied each time the save popup opens.
    /// </summary>
    public IEnumerator ApriPopUpSalvaLista()
    {
        yield return new WaitForSeconds(.05f);
        ScurisciSfondo.Attiva(true);
        PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text = "";
        PopUpSalvaLista.SetActive(true);
    }

    /// <summary>
    /// After the 0.05 s input pause, closes only the first open popup in this order: doubles,
    /// shared, save, delete, gesture; the background is undimmed in every case.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        eventi.enabled = true;
        if (PopUpStrutturaSillabicaDoppie.activeSelf)
        {
            PopUpStrutturaSillabicaDoppie.SetActive(false);
        }
        else if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (PopUpSalvaLista.activeSelf)
        {
            PopUpSalvaLista.SetActive(false);
        }
        else if (PopUpEliminaLista.activeSelf)
        {
            PopUpEliminaLista.SetActive(false);
        }
        else if (popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }

        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// The logout request is sent synchronously, so the frame waits for the answer; then every
    /// PlayerPrefs key is deleted, "token" and "istruzioni" included, the selected student cleared
    /// and the login scene "Accesso" loaded.
    /// </summary>
    public void LogOut()
    {
        var client = new RestClient("https://apps.example/ted/session/logout");
        var request = new RestRequest("", Method.Post);

        request.AddHeader("Content-Type", "application/json");
        request.AddParameter("application/json", "{\n    \"token\": \"" + PlayerPrefs.GetString("token") + "\"\n}", ParameterType.RequestBody);

        client.Execute(request);

        PlayerPrefs.DeleteAll();
        GestoreInterfaccia.idStudenteSelezionato = null;
        SceneManager.LoadScene("Accesso");
    }

    /// <summary>
    /// Marks a saved list as picked: the previous button is enabled again and its marker hidden,
    /// the new one disabled and marked, so tapping it again does nothing; name and sentences are
    /// shown and its JSON kept for UsaQuestaLista and PostTE.
    /// </summary>
    private void MostraAnteprimaListaScelta(string titolo, string testo, JObject lista, GameObject gameObjectListaScelta)
    {
        bottoni.Play();
        if (listaSelezionata != null)
        {
            listaSelezionata.GetComponent<Button>().enabled = true;
            listaSelezionata.GetChild(2).GetComponent<Image>().enabled = false;
        }

        gameObjectListaScelta.GetComponent<Button>().enabled = false;
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;

        titoloListaSelezionata.text = titolo;
        anteprimaListaSelezionata.text = testo;
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaListaSelezionata.GetComponent<RectTransform>());

        listaSelezionata = gameObjectListaScelta.transform;

        // The first pick shows the delete/use panel and hides the no-list message.
        if (!buttonEliminaLista.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaLista.transform.parent.gameObject.SetActive(true);
            messaggioNessunaLista.SetActive(false);
        }

        listaCaricata = lista;
    }

    /// <summary>
    /// Checks the connection, then deletes the picked list by its id; on success its button is
    /// destroyed and the preview cleared; on failure a toast explains, and Unauthorized logs out.
    /// </summary>
    private IEnumerator EliminaLista()
    {
        bool connected = false;
        // The callback runs inside VerificaConnessioneInternet, which this line waits for, so
        // connected is set before it is read.
        yield return StartCoroutine(VerificaConnessioneInternet((isConnected) =>
        {
            if (isConnected)
            {
                connected = true;
            }
        }));

        if (!connected)
        {
            MostraToast("Errore di rete");
        }
        else
        {
            caricamento.SetActive(true);
            var client = new RestClient("https://apps.example/ted-mobile/lista/"+ listaSelezionata.name);
            var request = new RestRequest("", Method.Delete);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("x-app-ted", "");
            request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));
            request.AddParameter("lista_id", listaSelezionata.name);

            RestResponse response = null;
            Task t = Task.Run(async () => {
                response = await client.ExecuteAsync(request);
            });

            yield return new WaitUntil(() => t.IsCompleted);

            if (response.IsSuccessful)
            {
                Destroy(listaSelezionata.gameObject);
                // Waiting a frame lets Destroy take effect before the list container is used
                // again.
                yield return new WaitForEndOfFrame();

                titoloListaSelezionata.text = "";
                anteprimaListaSelezionata.text = "";
                listaSelezionata = null;
                buttonEliminaLista.transform.parent.gameObject.SetActive(false);
                messaggioNessunaLista.SetActive(true);
                
                StartCoroutine(WaitChiudi());
            }
            else
            {
                string messaggio = "Eliminazione lista fallita";
                if(response.StatusCode.ToString() == "Unauthorized")
                {
                    messaggio = "Sessione scaduta, Logout.";
                }
                MostraToast(messaggio);
            }
            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// Saves the preview as a new list after checks in order: name filled, at least three
    /// characters, connection, list not empty, name not already used. The forward button's canvas
    /// raycaster is off during the request so the scene can't change meanwhile.
    /// </summary>
    private IEnumerator SalvaLista()
    {
        yield return new WaitForSeconds(.05f);

        if (string.IsNullOrEmpty(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text))
        {
            MostraToast("Compila il campo nome");
        }
        else
        {
            if(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text.Length < 3)
            {
                MostraToast("Il nome deve essere lungo almeno tre caratteri");
            }
            else
            {
                bool connected = false;
                yield return StartCoroutine(VerificaConnessioneInternet((isConnected) =>
                {
                    if (isConnected)
                    {
                        connected = true;
                    }
                }));

                if (!connected)
                {
                    MostraToast("Errore di rete");
                }
                else
                {
                    if (listaModificata.Count > 0)
                    {
                        ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
                        string data = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
                        List<string> listaDaSalvare = new List<string>();
                        // One sentence is collected per slot on screen; the shown slots come
                        // first and match listaFiltrata by index.
                        for (int i = 0; i < contenitoreParole.childCount && contenitoreParole.GetChild(i).gameObject.activeSelf; i++)
                        {
                            listaDaSalvare.Add(listaFiltrata[i].frase);
                        }

                        // Checked after the sentences are collected; a duplicate name only shows a
                        // toast, the popup stays open.
                        if (NomeListaGiàEsistente())
                        {
                            MostraToast("Hai già salvato una lista con questo nome");
                        }
                        else
                        {
                            caricamento.SetActive(true);

                            var client = new RestClient("https://apps.example/ted-mobile/paziente/" + GestoreInterfaccia.idStudenteSelezionato + "/lista");
                            var request = new RestRequest("", Method.Post);

                            request.AddHeader("Content-Type", "application/json");
                            request.AddHeader("x-app-ted", "");
                            request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));

                            // "elenco" keeps the sentences apart, one a line.
                            string body = "{" +
                                "\n" +
                                "    \"nome\": \"" + PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text + "\",\n" +
                                "    \"contenuto\": \"" + DropdownContenuto.options[DropdownContenuto.value].text + "\",\n" +
                                "    \"tipoErrore\": \"" + DropdownTipoErrore.options[DropdownTipoErrore.value].text + "\",\n" +
                                "    \"elenco\": \"" + string.Join("\\n", listaDaSalvare) + "\",\n" +
                                "    \"paziente_id\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\"\n" +
                                "}";
                            // "\\n" puts a backslash-n escape into the JSON text, so the server
                            // and JObject.Parse read a real newline between sentences, which
                            // UsaQuestaLista splits on.
                            request.AddParameter("application/json", body, ParameterType.RequestBody);

                            RestResponse response = null;
                            Task t = Task.Run(async () =>
                            {
                                response = await client.ExecuteAsync(request);
                            });
                           
                                yield return new WaitUntil(() => t.IsCompleted);
                            

                            if (response.IsSuccessful)
                            {
                                JObject resp = JObject.Parse(response.Content);
                                caricamento.SetActive(false);
                                PopUpSalvaLista.SetActive(false);
                                ButtonSalva.SetActive(false);
                                StartCoroutine(ApriPopup("Operazione completata", "La tua lista è stata salvata correttamente con il nome <color=#FF9203>" + PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text + "</color>.", true));

                                // Carico lista su foglia di gestione
                                GameObject nuovaLista = Instantiate(PrefabLista);
                                // The new button is named with the id from the answer's "Lista"
                                // object, as CaricaListe does, so it can be deleted later.
                                nuovaLista.name = resp["Lista"]["id"].ToString();
                                nuovaLista.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text;
                                nuovaLista.GetComponent<Button>().onClick.AddListener(delegate
                                {
                                    // Parsing the posted body gives a JSON with the same fields as
                                    // a list from the server, so UsaQuestaLista works on a list
                                    // just saved.
                                    MostraAnteprimaListaScelta(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text, String.Join("\n", listaDaSalvare), JObject.Parse(body), nuovaLista);
                                });
                                nuovaLista.transform.SetParent(contenitoreListe); // Devo stare sul risultato della POST

                                nuovaLista.transform.localScale = Vector3.one;
                            }
                            else
                            {
                                caricamento.SetActive(false);
                                string messaggio = "Salvataggio lista fallita";
                                if(response.StatusCode.ToString() == "Unauthorized")
                                {
                                    messaggio = "Sessione scaduta, Logout.";
                                }
                                MostraToast(messaggio);
                            }
                        }
                        // The raycaster is turned back on after success, failure or a duplicate
                        // name.
                        ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
                    }
                    else
                    {
                        PopUpSalvaLista.SetActive(false);
                        StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
                    }
                }
            }

        }
    }

    /// <summary>
    /// True when any list button's label equals the typed name exactly, case and spaces included.
    /// </summary>
    private bool NomeListaGiàEsistente()
    {
        string nomeInserito = PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text;
        foreach (Transform liste in contenitoreListe)
        {
            string nomeLista = liste.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text;
            if (nomeLista == nomeInserito)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// listaSelezionata must be set when this runs; ApriScenaFiltri checks it before calling.
    /// </summary>
    private void DeselezionaLista()
    {
        listaSelezionata.GetComponent<Button>().enabled = true;
        listaSelezionata.GetChild(2).GetComponent<Image>().enabled = false;
        titoloListaSelezionata.text = "";
        anteprimaListaSelezionata.text = "";
        listaSelezionata = null;
        buttonEliminaLista.transform.parent.gameObject.SetActive(false);
        messaggioNessunaLista.SetActive(true);
    }

    #endregion

    /// <summary>
    /// Reports through the callback, exactly once per run: false when the device has no network,
    /// otherwise the result of a request to a fixed address, true when it finished without an
    /// error.
    /// </summary>
    private IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }
        else
        {
            UnityWebRequest request = new UnityWebRequest("https://edu.example");
            yield return request.SendWebRequest();

            if (request.error != null)
            {
                action(false);
            }
            else
            {
                action(true);
            }
        }
    }

    /// <summary>
    /// Shows the message from the start of the toast animation; the session-expired text, given by
    /// the Unauthorized branches, also logs out.
    /// </summary>
    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();

        if(messaggio == "Sessione scaduta, Logout.")
        {
            LogOut();
        }
    }
}
