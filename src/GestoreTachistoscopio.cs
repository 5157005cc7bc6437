/*
 * Builds word lists for a timed word-presentation screen and runs their on-screen presentation.
 * Awake wires the scene's buttons, dropdowns and input fields to coroutines, then loads the
 * database and fills ten random default words. Update runs the per-frame work: the show-list bar
 * animation, repeated steps while a +/- button is held, counting taps during automatic
 * presentation, left/right navigation in manual mode, and a top-edge swipe that opens a dimmed
 * exit overlay. esci closes that overlay, stops the presentation coroutines and goes back to the
 * filters or the menu. The flags flagMostraLista, flagMostraListaManuale and attiva decide which
 * input branch in Update applies.
 */
using SimpleFileBrowser;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    public Text titoloListaSelezionata;
    public Text anteprimaListaSelezionata;
    Transform listaSelezionata;

    //scene gameobject
    public GameObject PrefabParola;
    public GameObject PrefabLista;
    public GameObject PopUpStrutturaSillabicaDoppie;
    public GameObject PopUp;
    public GameObject PopUpNSillaba;
    public GameObject PopUpSillaba;
    public GameObject PopUpNonParole;
    public GameObject PopUpSalvaLista;
    public GameObject popUpGesture;
    public GameObject PopUpEliminaLista;
    public GameObject ScenaListePaziente;
    public GameObject ScenaFiltri;
    public GameObject ScenaImpostazioni;
    public GameObject ScenaStile;
    public GameObject MostraLista;
    public GameObject ButtonSalva;
    public GameObject ButtonAvanti;
    public GameObject AnteprimaImpostazioni;
    public GameObject AnteprimaStile;
    public GameObject Indietro;
    public GameObject caricamento;
    public GameObject messaggioNessunaLista;
    public GameObject popUpRiprova;

    //Dropdown appartenenti alla scena impostazioni
    public Dropdown DropdownPrestimolo;
    public Dropdown DropdownShuffle;
    public Dropdown DropdownModalitàPresentazione;
    public Dropdown DropdownMetronomo;
    public Dropdown DropdownTempoManuale;

    public Dropdown campoDoppieFonemi;

    //Animation
    public Animation TouchSx;
    public Animation TouchDx;
    public Animation Toast;

    //Button appartenenti alla scena impostazioni
    public Button valoreDaPiù;
    public Button valoreDaMeno;
    public Button valoreAPiù;
    public Button valoreAMeno;

    public Button numeroDiParoleMeno;
    public Button numeroDiParolePiù;
    public Button numeroDiCoppieMinimeMeno;
    public Button numeroDiCoppieMinimePiù;
    public Button numeroDiSillabeMeno;
    public Button numeroDiSillabePiù;
    public Button numeroDiNonParoleMeno;
    public Button numeroDiNonParolePiù;

    public Button tempoMeno;
    public Button tempoPiù;
    public Button intertempoMeno;
    public Button intertempoPiù;
    public Button tempoManualeMeno;
    public Button tempoManualePiù;

    public Button buttonEliminaLista;
    public Button buttonUsaQuestaLista;
    public Button buttonInfoGesture;

    //Transform appartenenti alla scena impostazioni
    public Transform numeroDiParole;
    public Transform numeroDiCoppieMinime;
    public Transform numeroDiSillabe;
    public Transform numeroDiNonParole;
    public Transform contenutoDellaLista;
    public Transform contenitoreParole;
    public Transform contenitoreListe;
    public Transform listaDiParole;
    public Transform campoClasseGrammaticale;
    public Transform campoFrequenza;
    public Transform campoSillabaAccentata;
    public Transform campoInizialeDelleParole;
    public Transform campoStrutturaOrtografica;
    public Transform strutturaOrtograficaSillaba;
    public Transform strutturaOrtograficaNonParole;
    public Transform campoModalitàVerifica;
    public Transform campoTempo;
    public Transform campoIntertempo;
    public Transform campoGrafia;
    public Transform campoDimensione;
    public Transform campoColoreTesto;
    public Transform campoColoreSfondo;
    public Transform campoTempoManuale;
    public Transform contentListePaziente;

    private EventSystem eventi;

    /// <summary>
    /// Rows from the word table, shuffled in place by CaricaDatabase so the first ten rows form the
    /// random default list.
    /// </summary>
    private List<Tabella.Riga> lista;
    private List<Sillabe.Riga> listaSillabe;
    private List<String> listaNonParole;
    private List<string> listaDaMostrare;
    /// <summary>
    /// Minimal pairs that CaricaDoppie copies into a new list, so adding or removing entries here
    /// leaves listaDoppie unchanged.
    /// </summary>
    private List<Tabella.Coppia> listaCoppia;

    //Key
    private bool tocco, raggiunto, toccoCoppia, toccoSillaba, toccoNonParole, toccoTempo, toccoIntertempo, toccoTempoManuale;
    private float timertocco;
    //Controllo per mostrare lista
    private bool flagMostraLista = false, flagMostraListaManuale = false, mostraStimoloManuale = false, utilizzoModalitàManuale = false;
    private float tempo, intertempo, tempoManuale;
    /// <summary>
    /// errati goes up by one for every tap made while flagMostraLista is true.
    /// </summary>
    private int valoreNumeroDiParole, errati, numeroElementi;

    private int ritmoMetronomo;

    public AudioSource bottoni;
    public AudioSource metronomo;

    //Varibili swipe menù
    private bool swipe, attiva;
    /// <summary>
    /// i counts the overlay animation ticks, from 0 to 5, and is reset when the overlay closes.
    /// posizioneStimoloModalitàManuale is the index of the current stimulus in manual mode.
    /// </summary>
    private int i = 0, posizioneStimoloModalitàManuale = 0,indiceParolaMostrata;
    /// <summary>
    /// Seconds that have passed since manual mode started running, added up in Update while
    /// utilizzoModalitàManuale is true.
    /// </summary>
    private float tempoModalitàManuale;

    private JObject listaCaricata;
    public Scurisci ScurisciSfondo;

    private void Awake()
    {
        Application.targetFrameRate = 60; //metto a 60 invece che 30 perchè la maggior parte dei dispositivi hanno un refresh rate di almeno 60
        eventi = EventSystem.current;

        // Update turns this Image's raycastTarget on only while the exit overlay is open. So this
        // button only takes clicks then, and esci also returns at once unless attiva is set.
        gameObject.GetComponent<Button>().onClick.AddListener(() => { esci(); });
        // Many coroutines here are started by their string name, and StopCoroutine("name") only
        // stops coroutines started that way. If a method is renamed, the call fails at runtime,
        // not at compile time.
        campoDoppieFonemi.onValueChanged.AddListener((int a) => { StartCoroutine("GeneraLista"); });
        buttonInfoGesture.onClick.AddListener(() => { StartCoroutine("ApriPopUpGesture"); });
        campoFrequenza.GetComponent<Dropdown>().onValueChanged.AddListener((int a) => { StartCoroutine("GeneraLista"); });
        campoClasseGrammaticale.GetComponent<Dropdown>().onValueChanged.AddListener((int a) => { StartCoroutine("GeneraLista"); });
        campoSillabaAccentata.GetComponent<Dropdown>().onValueChanged.AddListener((int a) => { StartCoroutine("GeneraLista"); });
        campoInizialeDelleParole.GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("GeneraLista"); });
        

        #region Callback dropdown menu
        DropdownModalitàPresentazione.onValueChanged.AddListener((int a) => { CambiaModalitàPresentazione(); });
        // GetChild paths like this one depend on the exact order of children in the scene
        // hierarchy. Moving or inserting a child in the prefab rewires the listener to a different
        // object or throws.
        DropdownModalitàPresentazione.transform.parent.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(ApriPopupModalitàPresentazione()); });
        DropdownMetronomo.onValueChanged.AddListener((int a) => { CambiaVisualizzazioneMetronomo(); });
        DropdownPrestimolo.onValueChanged.AddListener((int a) => { CambiaVisualizzazioneMetronomo(); });
        #endregion

        #region CallBack InputField
        // The four number fields all start the same coroutine and don't pass which field changed.
        numeroDiParole.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("AggiornaNumeroDaInputField"); });
        numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("AggiornaNumeroDaInputField"); });
        numeroDiSillabe.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("AggiornaNumeroDaInputField"); });
        numeroDiNonParole.GetChild(1).GetChild(1).GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("AggiornaNumeroDaInputField"); });
        campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("GeneraLista"); });
        campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().onEndEdit.AddListener((string a) => { StartCoroutine("GeneraLista"); });
        #endregion

        campoDoppieFonemi.transform.parent.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupStrutturaSillabicaDoppia"); });
        campoDoppieFonemi.transform.parent.GetChild(3).GetChild(3).GetComponentInChildren<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupStrutturaSillabicaFonemi"); });

        listaDiParole.parent.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("CambiaListaDiParole"); });

        campoStrutturaOrtografica.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupStrutturaOrtografica"); });
        strutturaOrtograficaNonParole.GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupStrutturaOrtografica"); });
        strutturaOrtograficaSillaba.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupSillaba"); });

        PopUpSalvaLista.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("SalvaLista"); });
        PopUpEliminaLista.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        buttonEliminaLista.onClick.AddListener(() => { StartCoroutine(ApriPopupEliminaLista()); });
        buttonUsaQuestaLista.onClick.AddListener(() => { UsaQuestaLista(); });
        
        // The loop starts at index 2 because child 1's button already opens
        // ApriPopupStrutturaOrtografica. Every later child opens the N-syllable popup, and the
        // lambda does not capture the loop variable.
        for (int i = 2; i < campoStrutturaOrtografica.childCount; i++)
        {
            campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupNSillaba"); });
        }

        for (int i = 2; i < strutturaOrtograficaNonParole.childCount; i++)
        {
            strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().onClick.AddListener(() => { StartCoroutine("ApriPopupNonParole"); });
        }

        PopUpStrutturaSillabicaDoppie.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        PopUpNSillaba.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        PopUpSillaba.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        PopUpNonParole.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });

        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        PopUpSalvaLista.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });

        // The retry button hides its own popup first and then runs MostraRisultati again.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { popUpRiprova.SetActive(false); StartCoroutine(MostraRisultati()); });

        // The database is loaded before the saved lists.
        CaricaDatabase();
        CaricaListe();
    }

    #region Carica database - Carica doppie
    private void CaricaDatabase()
    {
        caricamento.SetActive(true);
        
        lista = GestoreInterfaccia.tabella.GetRowList();
        listaSillabe = GestoreInterfaccia.sillaba.GetRowList();
        
        // The table must hold at least ten rows. Otherwise the loop below indexes past the end of
        // the list.
        Tabella.RandomizzaRighe(lista);

        for (int i = 0; i < 10; i++)
        {
            //Genero le 10 parole random rì di default
            CreaBottoneParola(lista[i].parola,i,"Parola");
        }
        // Runs after the ten word buttons exist, so it sees the list filled in above.
        AdattaNumeroDiParole();
        caricamento.SetActive(false);
    }

    private void CaricaDoppie()
    {
        //Vado a prendere lista di coppie minime
        listaDoppie = GestoreInterfaccia.tabella.CoppieMinimeDoppieTutte(GestoreInterfaccia.tabella.GetRowList());
        listaCoppia = new List<Tabella.Coppia>(listaDoppie);
    }
    #endregion

    private void Update()
    {
        // Each frame closes 10·deltaTime of the remaining gap to the target scale. At 60 fps that
        // is about one sixth of the gap per frame. LerpUnclamped overshoots if a frame lasts
        // longer than 0.1 s.
        MostraLista.transform.GetChild(1).localScale = Vector2.LerpUnclamped(MostraLista.transform.GetChild(1).localScale, posizioneBarraMostraLista, 10*Time.deltaTime);

        #region AUMENTO DECREMENTO (+ parole e + durata)
        // Long press: after 0.5 s of holding, the word count grows by 10, and again every further
        // 0.5 s. For example, holding for 1.6 s gives three steps, +30 in all.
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
                // Non-words change through a coroutine, unlike the other counts, which are changed
                // directly.
                StartCoroutine(CambiaNumeroDiNonParole(10));
            }
        }
        if (toccoTempo)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                // Held time buttons step by 500 per half second, unlike the counts, which step by
                // 10.
                CambiaTempo(500);
            }
        }
        if (toccoIntertempo)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                CambiaIntertempo(500);
            }
        }
        if (toccoTempoManuale)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0;
                CambiaTempoManuale(500);
            }
        }

        if (utilizzoModalitàManuale)
        {
            tempoModalitàManuale += Time.deltaTime;
        }

        // On touch devices Unity reports a tap as Mouse0 by default. When the verification
        // dropdown is at option 1, the word shown at that moment is also marked as not accurate.
        if (Input.GetKeyDown(KeyCode.Mouse0) && flagMostraLista)
        {
            errati++; //imposto a errato una parola sbagliata se è in visualizzazione e viene toccato lo schermo
            if(campoModalitàVerifica.GetComponent<Dropdown>().value == 1)
                listaAccuratezza[indiceParolaMostrata] = false;
        }
        // A tap on the left half goes back and a tap on the right half goes forward. The running
        // instance is stopped first so that only one stimulus sequence is active.
        if (Input.GetKeyDown(KeyCode.Mouse0) && flagMostraListaManuale)
        {
            if(Input.mousePosition.x < Screen.width/2)
            {
                StopCoroutine("MostraListaManuale");

                // If the screen is blank between stimuli, the left tap shows the same position
                // again. If a stimulus is showing, it steps back one. For example, at position 3 a
                // tap on a shown stimulus gives 2, and a tap on a blank screen gives 3.
                if (!mostraStimoloManuale)
                    StartCoroutine("MostraListaManuale", posizioneStimoloModalitàManuale);
                else
                    StartCoroutine("MostraListaManuale", --posizioneStimoloModalitàManuale);
            }
            else
            {
                StopCoroutine("MostraListaManuale");
                StartCoroutine("MostraListaManuale", ++posizioneStimoloModalitàManuale);
            }
        }
        #endregion

        // The exit gesture must start in the top-left sixth of the width, within the top 20% of
        // the height. It must stay in that band and never move left, and it must be released in
        // the top-right sixth. On a 1080×1920 screen that means starting at x < 180 and y > 1536,
        // and releasing at x > 900.
        if (flagMostraLista || flagMostraListaManuale)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.x < Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
                {
                    swipe = true;
                }
            }
            // This check runs every frame, even when no button is pressed, so leaving the top band
            // at any moment cancels the gesture.
            if (Input.mousePosition.y < Screen.height / 1.25f)
            {
                swipe = false;
            }
            if (Input.GetMouseButton(0))
            {
                if (swipe)
                {
                    // Any movement to the left cancels the swipe, so the drag must run steadily to
                    // the right.
                    if (Input.mousePosition.x < vecchiaposizione)
                    {
                        swipe = false;
                    }
                    vecchiaposizione = Input.mousePosition.x;
                }
            }
            if (Input.GetMouseButtonUp(0) && Input.mousePosition.x > Screen.width - Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
            {
                // Setting -1 means the first comparison in the next gesture can never read as a
                // move to the left.
                vecchiaposizione = -1;
                if (swipe)
                {
                    swipe = false;
                    attiva = true;
                    ScurisciSfondo.Attiva(true);
                    GetComponent<Image>().raycastTarget = true;
                    // While the overlay is open, manual mode is switched off, so left/right taps
                    // no longer navigate.
                    if (flagMostraListaManuale)
                    {
                        flagMostraLista = true;
                        flagMostraListaManuale = false;
                    }

                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Releasing anywhere outside the top-right corner closes an open overlay. If the
                // presentation dropdown is on the manual option (1), the manual flag is restored.
                if (Input.mousePosition.x < Screen.width - Screen.width / 6 || Input.mousePosition.y < Screen.height / 1.25f)
                {
                    vecchiaposizione = -1;
                    swipe = false;
                    i = 0;
                    if (attiva)
                    {
                        if(DropdownModalitàPresentazione.value == 1)
                        {
                            flagMostraListaManuale = true;
                            flagMostraLista = false;
                        }
                        ScurisciSfondo.Attiva(false);
                        GetComponent<Image>().raycastTarget = false;
                        attiva = false;
                    }
                }

            }
            if (attiva)
            {
                // The overlay alpha rises by 2 per second, so it goes from 0 to opaque in 0.5 s,
                // and it fades out at the same rate.
                if (GetComponent<Image>().color.a < 1)
                {
                    GetComponent<Image>().color += new Color(0, 0, 0, Time.deltaTime * 2);
                }

                // i advances one step every 0.02 s, so it reaches 5 about 0.1 s after the overlay
                // opens.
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
            else if (GetComponent<Image>().color.a > 0)
            {
                GetComponent<Image>().color -= new Color(0, 0, 0, Time.deltaTime * 2);
            }

        }

        // Escape closes an open popup through WaitChiudi. If no popup is open but the back button
        // is visible, it goes back one scene. Otherwise it does nothing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Indietro.activeSelf || PopUpStrutturaSillabicaDoppie.activeSelf || PopUp.activeSelf || PopUpNSillaba.activeSelf ||
                PopUpSillaba.activeSelf || PopUpNonParole.activeSelf || PopUpSalvaLista.activeSelf || PopUpEliminaLista.activeSelf)
            {
                if (PopUpStrutturaSillabicaDoppie.activeSelf || PopUp.activeSelf || PopUpNSillaba.activeSelf ||
                PopUpSillaba.activeSelf || PopUpNonParole.activeSelf || PopUpSalvaLista.activeSelf || PopUpEliminaLista.activeSelf)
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

    public void esci()
    {
        // Nothing happens unless the exit overlay is open, so stray clicks on this object are
        // ignored.
        if (attiva)
        {
            if (utilizzoModalitàManuale)
            {
                utilizzoModalitàManuale = false;
            }

            flagMostraLista = false;

            if (mostraStimoloManuale)
            {
                mostraStimoloManuale = false;
            }

            attiva = false;
            i = 0;

            ScurisciSfondo.Attiva(false);

            GetComponent<Image>().raycastTarget = false;
            // Alpha is set to zero at once, without the gradual fade used in Update.
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            // Both coroutines were started by name, so they can only be stopped by name.
            StopCoroutine("AvviaMostraLista");
            StopCoroutine("MostraListaManuale");
            // The value of modalità picks where to return: "Crea" goes to the filters scene and
            // "Carica" to the menu. Any other value leaves the current scene open.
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
