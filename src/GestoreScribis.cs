/*
 * Drives a Unity screen that builds word lists from filter controls, saves and loads them, and
 * runs a practice session with timing. Awake wires the buttons, dropdowns and input fields to
 * coroutines, then loads the row lists from GestoreInterfaccia's shared tables and generates the
 * first list. Update advances per-frame timers: onset and reaction time while their flags are set,
 * and hold-to-repeat stepping of the four count fields. In the game scene, Update also watches for
 * a left-to-right drag across the top strip, which darkens the background and arms the exit
 * button. Escape closes an open popup or else goes back one screen, and esci stops all coroutines
 * and returns to filters or menu according to modalità.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PraxilabsTTS;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class GestoreScribis : MonoBehaviour
{
    public Animation Toast;
    public Text titoloListaSelezionata, anteprimaListaSelezionata;
    Transform listaSelezionata;

    public GameObject PrefabParola, PrefabLista, PopUpStrutturaSillabicaDoppie, PopUp, PopUpNSillaba, PopUpSillaba, PopUpNonParole, PopUpSalvaLista, popUpGesture, popUpRiprova, PopUpEliminaLista;
    public GameObject ScenaListePaziente, ScenaFiltri, ScenaImpostazioni, ScenaGioco;
    public GameObject ButtonSalva, ButtonAvanti, AnteprimaImpostazioni, Indietro, caricamento, messaggioNessunaLista, Tastiera, Topbar;
    public Dropdown DropdownShuffle, DropdownCompito, campoDoppieFonemi;
    public Button valoreDaPiù, valoreDaMeno, valoreAPiù, valoreAMeno, numeroDiParoleMeno, numeroDiParolePiù, numeroDiCoppieMinimeMeno, numeroDiCoppieMinimePiù, numeroDiSillabeMeno, numeroDiSillabePiù, numeroDiNonParoleMeno, numeroDiNonParolePiù, buttonEliminaLista, buttonUsaQuestaLista, buttonInfoGesture;
    public Transform Treno, numeroDiParole, numeroDiCoppieMinime, numeroDiSillabe, numeroDiNonParole, contenutoDellaLista, contenitoreParole, contenitoreListe, listaDiParole, campoClasseGrammaticale, campoAccento, campoInizialeDelleParole, campoStrutturaOrtografica, strutturaOrtograficaSillaba, strutturaOrtograficaNonParole, campoGrafia, campoDimensione;
    private EventSystem eventi;
    public VideoPlayer video;

    /// <summary>
    /// Rows from GestoreInterfaccia.tabella and .sillaba, filled in CaricaDatabase before
    /// GeneraLista reads them.
    /// </summary>
    List<Tabella.Riga> lista;
    List<Sillabe.Riga> listaSillabe;
    List<string> listaNonParole, listaDaMostrare, listaParolaProdotta;
    List<Tabella.Coppia> listaCoppia = new List<Tabella.Coppia>();
    /// <summary>
    /// The tocco flags are set while a plus or minus button is held. All four advance the single
    /// shared timertocco, so two held at once would each add to it.
    /// </summary>
    bool tocco, raggiunto, toccoCoppia, toccoSillaba, toccoNonParole;
    float timertocco;
    /// <summary>
    /// focusLettera is the index of the child under Treno's first child whose highlight esci hides.
    /// </summary>
    int valoreNumeroDiParole, corretti, errati, numeroElementi, indiceParolaMostrata, focusLettera;


    public AudioSource bottoni;
    /// <summary>
    /// Seconds accumulated from Time.deltaTime while onsetattivo or treazioneattivo is true.
    /// </summary>
    float onset, treazione;
    /// <summary>
    /// swipe stays true only while a drag that began in the top-left corner remains valid. attiva
    /// becomes true when that drag completes, and only then does esci act.
    /// </summary>
    bool onsetattivo, treazioneattivo, swipe, attiva;
    /// <summary>
    /// Counts up to 5 in 0.02 s steps while attiva. It is reset to 0 on a stray release and in
    /// esci.
    /// </summary>
    int i;
    JObject listaCaricata;
    public Scurisci ScurisciSfondo;

    bool[] accuratezzaBody;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;
        // The Button on this object calls esci, which does nothing unless attiva. Its Image
        // raycastTarget is switched on only after a completed swipe, so it catches clicks only
        // then.
        GetComponent<Button>().onClick.AddListener(delegate () { esci(); });
        // StartCoroutine with a string finds the method by name at runtime, so renaming
        // GeneraLista or the other coroutines requires updating these strings.
        campoDoppieFonemi.onValueChanged.AddListener(a => StartCoroutine("GeneraLista"));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine("ApriPopUpGesture"));
        campoClasseGrammaticale.GetComponent<Dropdown>().onValueChanged.AddListener(a => StartCoroutine("GeneraLista"));
        campoAccento.GetComponent<Dropdown>().onValueChanged.AddListener(a => StartCoroutine("GeneraLista"));
        campoInizialeDelleParole.GetComponent<InputField>().onEndEdit.AddListener(a => StartCoroutine("GeneraLista"));
        DropdownCompito.onValueChanged.AddListener(a => GestioneCompito());
        // Retry popup's second button: it hides the popup, navigates according to modalità, then
        // fills the results PopUp. For example, corretti 7 and errati 3 show "7/10", followed by
        // averages computed as Sum divided by Count of the onset and reaction lists.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            popUpRiprova.SetActive(false);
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
            PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Parole corrette: " + corretti + "/" + (corretti + errati) + "\nOnset medio: " + (listaOnset.Sum() / listaOnset.Count) + "ms\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms";
            PopUp.SetActive(true);
        });
        // All four count fields share AggiornaNumeroDaInputField, which has to work out on its own
        // which field changed.
        numeroDiParole.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("AggiornaNumeroDaInputField"); });
        numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("AggiornaNumeroDaInputField"); });
        numeroDiSillabe.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("AggiornaNumeroDaInputField"); });
        numeroDiNonParole.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("AggiornaNumeroDaInputField"); });
        // These controls are reached by child index under campoDoppieFonemi's parent, so
        // reordering that hierarchy in the editor changes which element gets which listener.
        campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("GeneraLista"); });
        campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().onEndEdit.AddListener(delegate { StartCoroutine("GeneraLista"); });
        campoDoppieFonemi.transform.parent.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupStrutturaSillabicaDoppia"); });
        campoDoppieFonemi.transform.parent.GetChild(3).GetChild(3).GetComponentInChildren<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupStrutturaSillabicaFonemi"); });
        listaDiParole.parent.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("CambiaListaDiParole"); });
        campoStrutturaOrtografica.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupStrutturaOrtografica"); });
        strutturaOrtograficaNonParole.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupStrutturaOrtografica"); });
        strutturaOrtograficaSillaba.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupSillaba"); });
        ButtonSalva.GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopUpSalvaLista"); });
        PopUpSalvaLista.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("SalvaLista"); });
        PopUpEliminaLista.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        buttonEliminaLista.onClick.AddListener(delegate { StartCoroutine(ApriPopupEliminaLista()); });
        buttonUsaQuestaLista.onClick.AddListener(delegate { UsaQuestaLista(); });
        // The loops start at child 2 because child 1 holds the button wired separately above. Each
        // later child opens the per-syllable popup.
        for (int i = 2; i < campoStrutturaOrtografica.childCount; i++)
        {
            campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupNSillaba"); });
        }
        for (int i = 2; i < strutturaOrtograficaNonParole.childCount; i++)
        {
            strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().onClick.AddListener(delegate { StartCoroutine("ApriPopupNonParole"); });
        }
        // Close buttons of these popups all go through WaitChiudi, the same path Escape uses.
        PopUpStrutturaSillabicaDoppie.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUpNSillaba.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUpSillaba.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUpNonParole.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        PopUpSalvaLista.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine("WaitChiudi"); });
        // The tenth child under this keyboard path triggers FineButtonClick.
        Tastiera.transform.GetChild(0).GetChild(2).GetChild(9).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(FineButtonClick()); });

        // Listeners are registered first, then the tables and the saved lists are loaded.
        CaricaDatabase();
        CaricaListe();
    }

    private void CaricaDatabase()
    {
        // GeneraLista runs synchronously only up to its first yield, so AdattaNumeroDiParole sees
        // just what GeneraLista did before yielding, and caricamento is hidden again in the same
        // call.
        caricamento.SetActive(true);
        lista = GestoreInterfaccia.tabella.GetRowList();
        listaSillabe = GestoreInterfaccia.sillaba.GetRowList();
        StartCoroutine(GeneraLista());
        AdattaNumeroDiParole();
        caricamento.SetActive(false);
    }

    private void CaricaDoppie()
    {
        // Minimal pairs are built from the full row list. listaCoppia is a separate List, so
        // filtering it leaves listaDoppie intact.
        listaDoppie = GestoreInterfaccia.tabella.CoppieMinimeDoppieTutte(GestoreInterfaccia.tabella.GetRowList());
        listaCoppia = new List<Tabella.Coppia>(listaDoppie);
    }

    private void Update()
    {
        if (onsetattivo)
        {
            onset += Time.deltaTime;
        }
        if (treazioneattivo)
        {
            treazione += Time.deltaTime;
        }
        // Hold-to-repeat: once held past 0.5 s the count steps by 10 and the timer restarts, so
        // each further 0.5 s adds another 10. raggiunto records that a repeat fired.
        if (tocco)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                CambiaNumeroDiParole(10);
            }
        }
        if (toccoCoppia)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                CambiaNumeroDiCoppieMinime(10);
            }
        }
        if (toccoSillaba)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                CambiaNumeroDiParoleSillabe(10);
            }
        }
        if (toccoNonParole)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                // The non-words counter is a coroutine, unlike the other three.
                StartCoroutine(CambiaNumeroDiNonParole(10));
            }
        }


        if (ScenaGioco.activeSelf)
        {
            // The gesture starts with a press in the leftmost sixth of the screen and above 80% of
            // its height. On a 1080x1920 screen that means x < 180 and y > 1536.
            if (Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
            {
                swipe = true;
            }
            // Leaving the top band at any point cancels the gesture.
            if (Input.mousePosition.y < Screen.height / 1.25f)
            {
                swipe = false;
            }
            if (Input.GetMouseButton(0) && swipe)
            {
                // vecchiaposizione holds the previous x, so any leftward movement cancels and the
                // drag must keep moving right.
                if (Input.mousePosition.x < vecchiaposizione)
                {
                    swipe = false;
                }
                vecchiaposizione = Input.mousePosition.x;
            }
            // Releasing in the rightmost sixth of the top band with swipe still valid completes
            // the gesture, arms esci and darkens the background.
            if (Input.GetMouseButtonUp(0) && Input.mousePosition.x > Screen.width - Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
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
            else if (Input.GetMouseButtonUp(0))
            {
                if (Input.mousePosition.x < Screen.width - Screen.width / 6 || Input.mousePosition.y < Screen.height / 1.25f)
                {
                    vecchiaposizione = -1;
                    swipe = false;
                    i = 0;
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
                // Alpha rises by 2 per second, reaching full opacity in about half a second. The
                // else branch fades it out at the same rate.
                if (GetComponent<Image>().color.a < 1)
                {
                    GetComponent<Image>().color += new Color(0, 0, 0, Time.deltaTime * 2);
                }
                // After arming, i steps once per 0.02 s until it reaches 5.
                if (i < 5)
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        i++;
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

        // Escape acts only when the back button or one of the listed popups is visible. Popups
        // take priority over back navigation.
        if (Input.GetKeyDown(KeyCode.Escape) && (Indietro.activeSelf || PopUpStrutturaSillabicaDoppie.activeSelf || PopUp.activeSelf || PopUpNSillaba.activeSelf || PopUpSillaba.activeSelf || PopUpNonParole.activeSelf || PopUpSalvaLista.activeSelf || PopUpEliminaLista.activeSelf))
        {
            if (PopUpStrutturaSillabicaDoppie.activeSelf || PopUp.activeSelf || PopUpNSillaba.activeSelf || PopUpSillaba.activeSelf || PopUpNonParole.activeSelf || PopUpSalvaLista.activeSelf || PopUpEliminaLista.activeSelf)
            {
                StartCoroutine("WaitChiudi");
            }
            else { CambiaScenaIndietro(); }
        }
    }

    /// <summary>
    /// Permette di terminare l'attività.
    /// </summary>
    public void esci()
    {
        // Does nothing unless the swipe gesture has armed it.
        if (attiva)
        {
            ScenaGioco.SetActive(false);
            // Hides the highlight under the focused letter before leaving the game scene.
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(false);
            Topbar.SetActive(false);
            Tastiera.SetActive(false);
            attiva = false;
            onsetattivo = false;
            treazioneattivo = false;
            i = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            // Alpha is set straight to 0 here instead of fading, since the game scene is being
            // closed.
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            // This stops every coroutine on this behaviour, including running list generation. It
            // must come before the navigation StartCoroutine below, or that coroutine would be
            // stopped too.
            StopAllCoroutines();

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
}
