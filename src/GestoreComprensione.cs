/*
 * Drives a reading-comprehension exercise screen in Unity. It lists built-in passages and lets the
 * user preview one and choose presentation settings. The user then reads the passage or hears it
 * by text-to-speech, answers five randomly drawn multiple-choice questions, and gets correct and
 * wrong counts with a syllables-per-second reading speed. It also hosts an editor where a new
 * passage is typed or loaded from a text file and its questions are written into a fixed pool of
 * list slots. Screens are sibling GameObjects toggled with SetActive, and shared fields carry the
 * selection, quiz counters and reading timer between the handlers wired in Awake, most of which
 * are coroutines that wait 0.05 s before acting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Text;
using System.Linq;
using RestSharp;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using TextSpeech;
using TMPro;

public class GestoreComprensione : MonoBehaviour
{
    /// <summary>
    /// Toast banner whose first grandchild holds the message text and whose clip named
    /// AnimazioneToast is rewound and replayed by MostraToast.
    /// </summary>
    public Animation Toast;
    public Text anteprimaBranoSelezionato, testoAnteprimaImpostazioni, testoBranoDaMostrare;
    public Text testoDomanda, testoAnteprimaNuovoBrano;
    public Text titoloScenaCreaModificaDomanda;
    public Text[] testoAlternativeDomande;
    public TextMeshProUGUI titoloBranoSelezionato, titoloBranoDaMostrare;
    public Image sfondoAnteprimaImpostazioni, sfondoBranoDaMostrare;
    /// <summary>
    /// List entry of the passage currently highlighted; null when nothing is selected, so callers
    /// of DeselezionaBrano check it before calling.
    /// </summary>
    private Transform branoSelezionatoTransform;
    /// <summary>
    /// Index 0 is shown in the settings preview and index 1 on the reading screen when the
    /// audio-only mode is chosen.
    /// </summary>
    public GameObject[] imageSoloUditivo;
    public GameObject PrefabBrano;
    public GameObject PopUp, PopUpNuovoBrano, PopUpAnnullaConferma;
    public GameObject ScenaListaBrani, ScenaNuovoBrano, ScenaAggiungiDomande, ScenaImpostazioni, ScenaMostraBrano, ScenaMostraDomande, caricamento, messaggioNessunBrano;
    public GameObject titoloComprensione;

    public GameObject ScenaCreaModificaDomanda;
    public InputField testoNuovoBrano, campoTestoDomanda, campoRispostaCorretta, campoAlternativa1, campoAlternativa2, campoAlternativa3;
    public Dropdown DropdownModalitàDiPresentazione, DropdownGrafia, DropdownDimensione, DropdownColoreTesto, DropdownColoreSfondo;
    public Button indietroButton, buttonEliminaBrano, buttonUsaQuestoBrano, nuovoBranoButton, iniziaButton, playButton, stopButton, vaiAlleDomandeButton, avantiDomandaButton, sfogliaButton, aggiungiDomandeButton, eliminaDomandaDaAggiungereButton, nuovaDomandaButton, selezionaDomandaDaAggiungere, confermaCreaModificaDomandaButton, salvaNuovoBranoButton;
    public Transform contentListaBrani, contentDomandeDaAggiungere;
    private EventSystem eventi;
    /// <summary>
    /// bottoni plays the click sound; voce is stopped whenever the settings or reading screens
    /// close, alongside the text-to-speech engine.
    /// </summary>
    public AudioSource bottoni, voce;
    /// <summary>
    /// Passage picked in the list; its testo feeds text-to-speech and the syllable count, and its
    /// listaDomande feeds the quiz.
    /// </summary>
    private BraniComprensione.Brano branoSelezionato;
    /// <summary>
    /// Question being edited in the new-passage editor; null means the create/edit form adds a new
    /// question instead of changing one.
    /// </summary>
    private BraniComprensione.Brano.Domanda domandaSelezionata;
    /// <summary>
    /// listaDomandeScelte holds the five quiz questions drawn for the current run;
    /// listaDomandeDaAggiungere collects each question created for a new passage, looked up by id
    /// when one is edited.
    /// </summary>
    private List<BraniComprensione.Brano.Domanda> listaDomandeScelte = new List<BraniComprensione.Brano.Domanda>(), listaDomandeDaAggiungere = new List<BraniComprensione.Brano.Domanda>();
    /// <summary>
    /// Background dimmer switched on with Attiva(true) when a popup opens and off again in
    /// WaitChiudi.
    /// </summary>
    public Scurisci ScurisciSfondo;
    /// <summary>
    /// nDomandaAttuale is the zero-based index of the shown quiz question, 0 to 4; the two counters
    /// add up to the number of questions already answered.
    /// </summary>
    private int nDomandaAttuale, domandeCorrette, domandeErrate;
    /// <summary>
    /// Seconds spent on the reading screen, accumulated by Update only while tempoLetturaAttivo is
    /// true.
    /// </summary>
    private float tempoLettura;
    private bool tempoLetturaAttivo;

    /// <summary>
    /// Wires the buttons, dropdowns and popup controls to their handlers and builds the passage
    /// list; the GetChild indices assume a fixed child order in the popup and scene hierarchies, so
    /// reordering children in the editor changes which control gets each listener.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;
        indietroButton.onClick.AddListener(() => CambiaScenaIndietro());
        nuovoBranoButton.onClick.AddListener(() => StartCoroutine(ApriPopUpNuovoBrano()));
        // Starting a new question clears all fields and drops any selection, so
        // ConfermaCreaModificaDomanda finds domandaSelezionata null and takes the create path.
        nuovaDomandaButton.onClick.AddListener(() => {
            campoTestoDomanda.text = "";
            campoRispostaCorretta.text = "";
            campoAlternativa1.text = "";
            campoAlternativa2.text = "";
            campoAlternativa3.text = "";
            DeselezionaDomandaDaAggiungere();
            titoloScenaCreaModificaDomanda.text = "Nuova domanda";
            StartCoroutine(ApriScenaCreaModificaDomanda());
        });
        buttonUsaQuestoBrano.onClick.AddListener(() => StartCoroutine(ApriScenaImpostazioni()));
        iniziaButton.onClick.AddListener(() => StartCoroutine(ApriScenaMostraBrano()));
        vaiAlleDomandeButton.onClick.AddListener(() => StartCoroutine(ApriScenaMostraDomande()));
        avantiDomandaButton.onClick.AddListener(() => ProssimaDomanda());
        playButton.onClick.AddListener(() => PlayVoce());
        stopButton.onClick.AddListener(() => StopVoce());
        sfogliaButton.onClick.AddListener(() => SfogliaButtonClick());
        salvaNuovoBranoButton.onClick.AddListener(() => StartCoroutine(SalvaNuovoBranoButtonClick()));
        confermaCreaModificaDomandaButton.onClick.AddListener(() => StartCoroutine(ConfermaCreaModificaDomanda()));
        eliminaDomandaDaAggiungereButton.onClick.AddListener(() => StartCoroutine(ApriPopupEliminaDomandaNuovoBrano()));
        aggiungiDomandeButton.onClick.AddListener(() => StartCoroutine(ApriScenaAggiungiDomande()));
        // Child 4 of the new-passage popup is its confirm button; child 3 is the title field that
        // ApriScenaNuovoBrano reads, and child 2 closes the popup.
        PopUpNuovoBrano.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => {
            StartCoroutine(ApriScenaNuovoBrano());
        });
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        PopUpNuovoBrano.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        PopUpAnnullaConferma.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        // Each answer button passes its own GameObject, whose first child text SelezionaDomanda
        // compares with the correct answer.
        testoAlternativeDomande[0].transform.parent.GetComponent<Button>().onClick.AddListener(() => SelezionaDomanda(testoAlternativeDomande[0].transform.parent.gameObject));
        testoAlternativeDomande[1].transform.parent.GetComponent<Button>().onClick.AddListener(() => SelezionaDomanda(testoAlternativeDomande[1].transform.parent.gameObject));
        testoAlternativeDomande[2].transform.parent.GetComponent<Button>().onClick.AddListener(() => SelezionaDomanda(testoAlternativeDomande[2].transform.parent.gameObject));
        testoAlternativeDomande[3].transform.parent.GetComponent<Button>().onClick.AddListener(() => SelezionaDomanda(testoAlternativeDomande[3].transform.parent.gameObject));
        // The int argument is ignored; each handler rereads its own dropdown's value.
        DropdownModalitàDiPresentazione.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>((int a) => GestioneDropdownModalitàDiPresentazione()));
        DropdownGrafia.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>((int a) => GestioneDropdownGrafia()));
        DropdownDimensione.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>((int a) => GestioneDropdownDimensione()));
        DropdownColoreTesto.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>((int a) => GestioneDropdownColoreTesto()));
        DropdownColoreSfondo.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>((int a) => GestioneDropdownColoreSfondo()));
        // Rebuilding the layout after editing lets the surrounding container resize to the typed
        // text.
        testoNuovoBrano.onEndEdit.AddListener(new UnityEngine.Events.UnityAction<string>((string a) => LayoutRebuilder.ForceRebuildLayoutImmediate(testoNuovoBrano.GetComponent<RectTransform>())));
        CaricaBraniDefault();
        CaricaBraniPersonali();
    }

    void Update()
    {
        // ApriScenaMostraBrano resets and starts this timer, and ApriScenaMostraDomande stops it
        // before ProssimaDomanda uses the value for the reading speed.
        if (tempoLetturaAttivo) tempoLettura += Time.deltaTime;
        // Escape closes the open popup through WaitChiudi; with no popup open it does nothing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PopUp.activeSelf || PopUpNuovoBrano.activeSelf || PopUpAnnullaConferma.activeSelf)
            {
                if (PopUp.activeSelf || PopUpNuovoBrano.activeSelf || PopUpAnnullaConferma.activeSelf) StartCoroutine(WaitChiudi());
            }
        }
    }

    //carica la lista default dei brani
    void CaricaBraniDefault()
    {
        // Creates one list entry per built-in passage and names each one Default, which
        // ApriScenaImpostazioni checks to offer the presentation-mode choice. The click lambda
        // captures the loop variable current, which C# scopes per iteration, so each entry opens
        // its own passage.
        foreach (BraniComprensione.Brano current in GestoreInterfaccia.braniComprensione.GetBranoList())
        {
            GameObject nuovoBrano = Instantiate(PrefabBrano);
            nuovoBrano.name = "Default";
            // Child 1, grandchild 0 of the prefab holds the title label; child 2 is the selection
            // marker image toggled on selection.
            nuovoBrano.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = current.titolo;
            nuovoBrano.transform.SetParent(contentListaBrani);
            nuovoBrano.GetComponent<Button>().onClick.AddListener(() => {
                // Built-in entries hide the delete button before their preview is shown.
                buttonEliminaBrano.gameObject.SetActive(false);
                MostraAnteprimaBranoScelto(current, nuovoBrano);
            });
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // to undo any scale taken from the parent.
            nuovoBrano.transform.localScale = Vector3.one;
        }
    }

    void CaricaBraniPersonali()
    {
    }

    /// <summary>
    /// Handles the back button by acting only on the first active screen found, in this order.
    /// ScenaCreaModificaDomanda is tested before ScenaAggiungiDomande because opening the question
    /// form hides only child 1 of ScenaAggiungiDomande and leaves that screen active.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        if (ScenaListaBrani.activeSelf)
        {
            StartCoroutine(Esci());
        }
        else if (ScenaCreaModificaDomanda.activeSelf)
        {
            ScenaCreaModificaDomanda.SetActive(false);
            ScenaAggiungiDomande.transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (ScenaNuovoBrano.activeSelf)
        {
            // Unsaved passage text asks for confirmation; an empty or whitespace-only field closes
            // the editor at once.
            if (!string.IsNullOrEmpty(testoNuovoBrano.text.Trim()))
            {
                StartCoroutine(ApriPopupAnnullaConferma());
            }
            else ChiudiScenaNuovoBrano();
        }
        else if (ScenaAggiungiDomande.activeSelf)
        {
            // The question list counts as empty when no child other than the add-question button
            // is active, since filled slots are the active ones.
            bool vuoto = true;
            foreach (Transform t in contentDomandeDaAggiungere)
            {
                if (t.gameObject.activeSelf && t.gameObject != nuovaDomandaButton.gameObject)
                {
                    vuoto = false;
                    break;
                }
            }
            if (!vuoto) StartCoroutine(ApriPopupAnnullaConferma());
            else ChiudiScenaAggiungiDomande();
        }
        else if (ScenaImpostazioni.activeSelf)
        {
            if (voce != null && voce.isPlaying) voce.Stop();
            ScenaImpostazioni.SetActive(false);
            ScenaListaBrani.SetActive(true);
            // Value 1 puts Unity's default bottom-to-top vertical scrollbar at the top, so the
            // preview reopens scrolled to its start; the other scrollbar resets in this class work
            // the same way.
            anteprimaBranoSelezionato.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
        }
        else if (ScenaMostraBrano.activeSelf)
        {
            if (voce != null && voce.isPlaying) voce.Stop();
            // Stops both voice sources, then StopAllCoroutines cancels an ApriScenaMostraBrano
            // still in its one-second wait, so speech does not start after leaving the reading
            // screen.
            TextToSpeech.Instance.StopSpeak();
            StopAllCoroutines();
            titoloComprensione.SetActive(true);
            ScenaMostraBrano.SetActive(false);
            ScenaImpostazioni.SetActive(true);
            testoAnteprimaImpostazioni.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
        }
    }

    /// <summary>
    /// Reverses MostraAnteprimaBranoScelto: re-enables the entry's button, hides its marker, clears
    /// the preview and both selection fields, and swaps the preview panel for the no-selection
    /// message. branoSelezionatoTransform must be non-null on entry.
    /// </summary>
    void DeselezionaBrano()
    {
        branoSelezionatoTransform.GetComponent<Button>().enabled = true;
        branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        titoloBranoSelezionato.text = "";
        anteprimaBranoSelezionato.text = "";
        branoSelezionatoTransform = null;
        branoSelezionato = null;
        buttonEliminaBrano.transform.parent.gameObject.SetActive(false);
        messaggioNessunBrano.SetActive(true);
    }

    /// <summary>
    /// Scores one answer click. All four answer buttons are disabled first, so each question counts
    /// at most one answer, which ProssimaDomanda relies on when it compares the counters with
    /// nDomandaAttuale. A correct pick turns orange; a wrong pick shows the circle marker in its
    /// grandchild, and the button whose text equals the correct answer turns orange instead.
    /// </summary>
    void SelezionaDomanda(GameObject domandaSelezionataGameobject)
    {
        foreach (Text domanda in testoAlternativeDomande)
        { //disabilito tutti i pulsanti domanda
            domanda.transform.parent.GetComponent<Button>().enabled = false;
        }
        // The match is by exact text equality with the question's corretta field.
        if (domandaSelezionataGameobject.transform.GetChild(0).GetComponent<Text>().text == listaDomandeScelte[nDomandaAttuale].corretta)
        {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(255, 146, 3, 255); //arancio
            domandeCorrette++;
        }
        else
        {
            domandaSelezionataGameobject.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true; //evidenzio il cerchio
            domandeErrate++;
            foreach (Text domanda in testoAlternativeDomande)
            {   //evidenzio in arancio la domanda corretta
                if (domanda.text == listaDomandeScelte[nDomandaAttuale].corretta)
                {
                    domanda.transform.parent.GetComponent<Image>().color = new Color32(255, 146, 3, 255); //arancio
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opens the native file picker filtered to text MIME types; a null path means the user
    /// cancelled and only shows a toast, otherwise the whole file replaces the passage field.
    /// </summary>
    private void SfogliaButtonClick()
    {
        NativeFilePicker.PickFile((path) =>
        {
            if (path == null)
            {
                MostraToast("Caricamento file annullato");
                return;
            }
            testoNuovoBrano.text = File.ReadAllText(path);
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoNuovoBrano.GetComponent<RectTransform>());
        }, new string[] { "text/*" });
    }

    /// <summary>
    /// Highlights the clicked entry and shows its title and text in the preview. The previous
    /// entry, if any, gets its button back and its marker hidden; the new entry's button is
    /// disabled, so clicking it again has no effect. The delete button's panel replaces the
    /// no-selection message on the first selection.
    /// </summary>
    void MostraAnteprimaBranoScelto(BraniComprensione.Brano brano, GameObject gameObjectListaScelta)
    {
        bottoni.Play();
        if (branoSelezionatoTransform != null)
        {
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }
        gameObjectListaScelta.GetComponent<Button>().enabled = false;
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;
        titoloBranoSelezionato.text = brano.titolo;
        anteprimaBranoSelezionato.text = brano.testo;
        branoSelezionatoTransform = gameObjectListaScelta.transform;
        branoSelezionato = brano;
        if (!buttonEliminaBrano.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaBrano.transform.parent.gameObject.SetActive(true);
            messaggioNessunBrano.SetActive(false);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaBranoSelezionato.GetComponent<RectTransform>());
        anteprimaBranoSelezionato.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Confirms the new-passage popup. A blank title only shows a toast and leaves the popup open;
    /// otherwise any list selection is cleared, the popup closes and the editor opens with the
    /// typed title as its heading.
    /// </summary>
    private IEnumerator ApriScenaNuovoBrano()
    {
        yield return new WaitForSeconds(0.05f);
        if (string.IsNullOrEmpty(PopUpNuovoBrano.transform.GetChild(3).GetComponent<InputField>().text.Trim()))
        {
            MostraToast("Compila il campo titolo");
        }
        else
        {
            if (branoSelezionatoTransform != null) DeselezionaBrano();
            StartCoroutine(WaitChiudi());
            ScenaNuovoBrano.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = PopUpNuovoBrano.transform.GetChild(3).GetComponent<InputField>().text;
            titoloComprensione.SetActive(false);
            ScenaListaBrani.SetActive(false);
            ScenaNuovoBrano.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the settings screen for the selected passage. Setting each dropdown to 0 fires its
    /// handler only when the value changes, which brings the preview back to mode 0, normal case,
    /// size 25, black text and white background. The presentation-mode row appears only for entries
    /// named Default; other passages keep it hidden at 0, the visual-only mode.
    /// </summary>
    private IEnumerator ApriScenaImpostazioni()
    {
        yield return new WaitForSeconds(0.05f);
        DropdownModalitàDiPresentazione.value = 0;
        DropdownGrafia.value = 0;
        DropdownDimensione.value = 0;
        DropdownColoreTesto.value = 0;
        DropdownColoreSfondo.value = 0;
        if (branoSelezionatoTransform.name == "Default") DropdownModalitàDiPresentazione.transform.parent.gameObject.SetActive(true);
        else DropdownModalitàDiPresentazione.transform.parent.gameObject.SetActive(false);
        ScenaListaBrani.SetActive(false);
        ScenaImpostazioni.SetActive(true);
        testoAnteprimaImpostazioni.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Value 1 is audio only: the style dropdowns and the preview text are hidden and the
    /// audio-only image is shown; any other value restores them.
    /// </summary>
    void GestioneDropdownModalitàDiPresentazione()
    {
        if (DropdownModalitàDiPresentazione.value == 1) //se seleziona solo uditivo
        {
            DropdownGrafia.transform.parent.gameObject.SetActive(false);
            DropdownDimensione.transform.parent.gameObject.SetActive(false);
            DropdownColoreTesto.transform.parent.gameObject.SetActive(false);
            DropdownColoreSfondo.transform.parent.gameObject.SetActive(false);
            testoAnteprimaImpostazioni.enabled = false;
            imageSoloUditivo[0].SetActive(true);
        }
        else //casocontrario//setto attivi tutti i dropdown
        {
            imageSoloUditivo[0].SetActive(false);
            DropdownGrafia.transform.parent.gameObject.SetActive(true);
            DropdownDimensione.transform.parent.gameObject.SetActive(true);
            DropdownColoreTesto.transform.parent.gameObject.SetActive(true);
            DropdownColoreSfondo.transform.parent.gameObject.SetActive(true);
            if (!testoAnteprimaImpostazioni.enabled) testoAnteprimaImpostazioni.enabled = true;
        }
    }

    /// <summary>
    /// Refreshes the preview with a fixed sample passage, in normal case for 0 or upper case for 1;
    /// ApriScenaMostraBrano applies the same casing to the real passage.
    /// </summary>
    void GestioneDropdownGrafia()
    {
        string testoAnteprima = "Un re indiano ordinò che si radunassero tutti i ciechi; e quando i ciechi furono arrivati alla reggia," +
            " fece mostrare a loro i suoi elefanti. " +
            "Uno tastò le zampe, un altro la punta della coda, un terzo la radice della coda, un quarto il ventre, un quinto il groppone, un sesto le orecchie, un settimo le zanne," +
            " un ottavo la proboscide. Poi il re chiamò a sé quei ciechi, e domandò: \"Come sono fatti i miei elefanti?\" Uno dei ciechi disse: \"I tuoi elefanti somigliano a colonne!\" " +
            "Era il cieco che aveva tastato le zampe. Un altro cieco disse: \"Somigliano a scopette!\" Era quello che aveva tastato la punta della coda. Un terzo disse: \"Somigliano a rami!\" Era quello che aveva tastato la radice della coda. " +
            "Quello che aveva tastato il ventre, disse: \"Gli elefanti somigliano a un mucchio di terra!\"" +
            " Quello che aveva tastato i fianchi, disse: \"Somigliano a un muraglione!\"" +
            " Quello che aveva tastato il groppone disse:" +
            " \"Somigliano a una montagna!\"" +
            " Quello che aveva tastato le orecchie, disse: \"Somigliano a fazzoletti!\" Quello che aveva tastato la testa, disse: \"Somigliano a un gran mortaio!\" Quello che aveva tastato le zanne, disse: \"Somigliano a corna!\" Quello che aveva tastato la proboscide, disse:" +
            " \"Somigliano a una grossa fune!\" E tutti quei ciechi si misero a discutere\u00A0e\u00A0a\u00A0litigare.";
        if (DropdownGrafia.value == 0) //grafia normale
        {
            testoAnteprimaImpostazioni.text = testoAnteprima;
        }
        else if (DropdownGrafia.value == 1) //tutto maiuscolo
        {
            testoAnteprimaImpostazioni.text = testoAnteprima.ToUpper();
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAnteprimaImpostazioni.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Maps the size choice to the preview font size: 0 gives 25, 1 gives 15 and 2 gives 35.
    /// ApriScenaMostraBrano copies this fontSize to the reading text, so the preview is where the
    /// size is chosen.
    /// </summary>
    void GestioneDropdownDimensione()
    {
        if (DropdownDimensione.value == 0)
        {
            testoAnteprimaImpostazioni.fontSize = 25;
        }
        else if (DropdownDimensione.value == 1)
        {
            testoAnteprimaImpostazioni.fontSize = 15;
        }
        else if (DropdownDimensione.value == 2)
        {
            testoAnteprimaImpostazioni.fontSize = 35;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAnteprimaImpostazioni.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Colours only the preview text, and ApriScenaMostraBrano copies the result to the reading
    /// text. Option 0 is black here while the background's option 0 is white, so both dropdowns at
    /// 0 give dark text on a light page.
    /// </summary>
    void GestioneDropdownColoreTesto()
    {
        if (DropdownColoreTesto.value == 0) //nero
        {
            testoAnteprimaImpostazioni.color = Color.black;
        }
        else if (DropdownColoreTesto.value == 1) //bianco
        {
            testoAnteprimaImpostazioni.color = Color.white;
        }
        else if (DropdownColoreTesto.value == 2) //grigio
        {
            testoAnteprimaImpostazioni.color = Color.grey;
        }
        else if (DropdownColoreTesto.value == 3) //rosso
        {
            testoAnteprimaImpostazioni.color = new Color32(0xEF, 0x53, 0x50, 0xFF);
        }
        else if (DropdownColoreTesto.value == 4) //verde
        {
            testoAnteprimaImpostazioni.color = new Color32(114, 169, 143, 255);
        }
        else if (DropdownColoreTesto.value == 5) //blu
        {
            testoAnteprimaImpostazioni.color = new Color32(83, 134, 228, 255);
        }
    }

    /// <summary>
    /// Same palette as the text colours with black and white swapped in the first two options; the
    /// colour is later copied to the reading screen's background image.
    /// </summary>
    void GestioneDropdownColoreSfondo()
    {
        if (DropdownColoreSfondo.value == 0) //bianco
        {
            sfondoAnteprimaImpostazioni.color = Color.white;
        }
        else if (DropdownColoreSfondo.value == 1) //nero
        {
            sfondoAnteprimaImpostazioni.color = Color.black;
        }
        else if (DropdownColoreSfondo.value == 2) //grigio
        {
            sfondoAnteprimaImpostazioni.color = Color.grey;
        }
        else if (DropdownColoreSfondo.value == 3) //rosso
        {
            sfondoAnteprimaImpostazioni.color = new Color32(239, 83, 80, 255);
        }
        else if (DropdownColoreSfondo.value == 4) //verde
        {
            sfondoAnteprimaImpostazioni.color = new Color32(114, 169, 143, 255);
        }
        else if (DropdownColoreSfondo.value == 5) //blu
        {
            sfondoAnteprimaImpostazioni.color = new Color32(83, 134, 228, 255);
        }
    }

    /// <summary>
    /// Starts speech of the whole passage text and flips the control buttons so only stop is
    /// usable; StopVoce reverses both.
    /// </summary>
    private void PlayVoce()
    {
        TextToSpeech.Instance.StartSpeak(branoSelezionato.testo);
        playButton.interactable = false;
        stopButton.interactable = true;
    }

    private void StopVoce()
    {
        TextToSpeech.Instance.StopSpeak();
        playButton.interactable = true;
        stopButton.interactable = false;
    }

    /// <summary>
    /// Opens the reading screen with the chosen settings. In any mode but 1 the passage text,
    /// casing, font size, colours and title are copied in; in mode 1 the text stays empty and the
    /// audio-only image shows. Mode 0 hides the voice controls, while modes 1 and 2 show them
    /// disabled, wait one second, then enable stop and start speaking. The reading timer starts
    /// only after that wait, so the second is not counted.
    /// </summary>
    private IEnumerator ApriScenaMostraBrano()
    {
        if (voce != null) voce.Stop();
        yield return new WaitForSeconds(0.05f);
        titoloComprensione.SetActive(false);
        string anteprima = "";
        if (DropdownModalitàDiPresentazione.value != 1) //se non seleziona solo uditivo setto anche la grafica in anteprima
        {
            imageSoloUditivo[1].SetActive(false);
            // anteprimaBranoSelezionato holds the passage's full text, set by
            // MostraAnteprimaBranoScelto, not the sample shown in the settings preview.
            anteprima = anteprimaBranoSelezionato.text;
            if (DropdownGrafia.value == 1) anteprima = anteprima.ToUpper();
            testoBranoDaMostrare.fontSize = testoAnteprimaImpostazioni.fontSize;
            testoBranoDaMostrare.color = testoAnteprimaImpostazioni.color;
            sfondoBranoDaMostrare.color = sfondoAnteprimaImpostazioni.color;
            titoloBranoDaMostrare.text = titoloBranoSelezionato.text;
        }
        else imageSoloUditivo[1].SetActive(true);
        testoBranoDaMostrare.text = anteprima;
        ScenaImpostazioni.SetActive(false);
        ScenaMostraBrano.SetActive(true);
        if (DropdownModalitàDiPresentazione.value == 0) //caso soloVisivo non mostro pulsanti di controllo voce
        {
            playButton.transform.parent.gameObject.SetActive(false);
        }
        else //per il caso visivoUditivo e soloUditivo attivo i pulsanti per controllare la voce
        {
            playButton.interactable = false;
            stopButton.interactable = false;
            playButton.transform.parent.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            stopButton.interactable = true;
            TextToSpeech.Instance.StartSpeak(branoSelezionato.testo);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoBranoDaMostrare.GetComponent<RectTransform>());
        testoBranoDaMostrare.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
        tempoLettura = 0;
        tempoLetturaAttivo = true;
    }

    /// <summary>
    /// Ends reading and starts the quiz: it freezes the reading timer, silences voice output, draws
    /// five distinct questions, resets the counters and shows the first question with its four
    /// answers in random order. The back button's panel stays hidden for the whole quiz until
    /// ProssimaDomanda shows it again at the end.
    /// </summary>
    private IEnumerator ApriScenaMostraDomande()
    {
        tempoLetturaAttivo = false;
        yield return new WaitForSeconds(0.05f);
        if (voce != null && voce.isPlaying) voce.Stop();
        TextToSpeech.Instance.StopSpeak();
        // Cancels other coroutines of this component, such as an ApriScenaMostraBrano still
        // waiting to start speech; nothing after this line yields, so the rest of this method
        // still runs.
        StopAllCoroutines();
        //scelgo 5 domande a caso
        System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);
        listaDomandeScelte.Clear();
        // Draws until five different questions are held, so the passage needs at least five
        // questions in listaDomande; a question already chosen is redrawn.
        for (int i = 0; i < 5; i++)
        {
            BraniComprensione.Brano.Domanda domandaScelta = branoSelezionato.listaDomande[rnd.Next(0, branoSelezionato.listaDomande.Count)];
            while (listaDomandeScelte.Contains(domandaScelta)) //se la domanda scelta è gia presente ne scelgo un'altra
                domandaScelta = branoSelezionato.listaDomande[rnd.Next(0, branoSelezionato.listaDomande.Count)];
            listaDomandeScelte.Add(domandaScelta);
        }
        nDomandaAttuale = 0;
        domandeCorrette = 0;
        domandeErrate = 0;
        indietroButton.transform.parent.gameObject.SetActive(false);
        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1) + "/5";
        testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
        //creo una lista di quattro stringhe con la domanda corretta e le tre sbagliate
        List<string> listaRisposte = new List<string>();
        listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].a);
        listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].b);
        listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].c);
        listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].d);
        //mescolo le risposte
        for (int i = listaRisposte.Count - 1; i > 0; i--)
        {
            int rndIndex = rnd.Next(i + 1);
            string nomeDomanda = listaRisposte[rndIndex] as string;
            listaRisposte[rndIndex] = listaRisposte[i];
            listaRisposte[i] = nomeDomanda;
        }
        //attribuisco alle domande ripescate dalla lista di quattro stringhe
        for (int i = 0; i < 4; i++)
        {
            testoAlternativeDomande[i].text = listaRisposte[i];
        }
        // Resets the label that ProssimaDomanda changes to Termina on the last question.
        avantiDomandaButton.GetComponentInChildren<Text>().text = "Avanti";
        ScenaMostraBrano.SetActive(false);
        ScenaMostraDomande.SetActive(true);
        // Rebuilding each text and then the question's parent makes the layout fit the new texts
        // before the scroll view is moved to the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[3].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
        testoDomanda.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Moves from the passage editor to the question list once the passage has non-blank text; a
    /// blank passage shows a toast and the field is cleared. The trimmed text and the heading
    /// chosen in the popup are copied to the question screen's preview.
    /// </summary>
    private IEnumerator ApriScenaAggiungiDomande()
    {
        yield return new WaitForSeconds(0.05f);
        if (string.IsNullOrEmpty(testoNuovoBrano.text.Trim()))
        {
            MostraToast("Inserisci il testo del brano");
            testoNuovoBrano.text = "";
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoNuovoBrano.GetComponent<RectTransform>());
        }
        else
        {
            testoAnteprimaNuovoBrano.text = testoNuovoBrano.text.Trim();
            ScenaAggiungiDomande.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ScenaNuovoBrano.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text;
            ScenaNuovoBrano.SetActive(false);
            ScenaAggiungiDomande.SetActive(true);
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAnteprimaNuovoBrano.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Fills the generic popup's title and body, dims the background and shows the popup;
    /// WaitChiudi later hides it and removes the dimming.
    /// </summary>
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    /// <summary>
    /// One confirmation popup serves several actions: the confirm button's listeners are cleared
    /// each time, and a single action is bound for whichever editor screen is active, closing the
    /// passage editor or the question list.
    /// </summary>
    private IEnumerator ApriPopupAnnullaConferma()
    {
        yield return new WaitForSeconds(0.05f);
        PopUpAnnullaConferma.GetComponentInChildren<Text>().text = "Sei sicuro di voler perdere\ntutti i tuoi progressi?";
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        if (ScenaNuovoBrano.activeSelf) PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
            ChiudiScenaNuovoBrano();
        });
        else if (ScenaAggiungiDomande.activeSelf)
        {
            PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
                ChiudiScenaAggiungiDomande();
            });
        }
        ScurisciSfondo.Attiva(true);
        PopUpAnnullaConferma.SetActive(true);
    }

    /// <summary>
    /// Returns from the passage editor to the list and restores the exercise title; the typed text
    /// stays in the field until ApriPopUpNuovoBrano clears it. WaitChiudi closes the confirmation
    /// popup if it is open and removes the dimming.
    /// </summary>
    void ChiudiScenaNuovoBrano()
    {
        titoloComprensione.SetActive(true);
        ScenaNuovoBrano.SetActive(false);
        ScenaListaBrani.SetActive(true);
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Goes back to the passage editor and hides every filled question slot, which makes those
    /// slots free again for ConfermaCreaModificaDomanda, since it takes the first inactive child.
    /// </summary>
    void ChiudiScenaAggiungiDomande()
    {
        ScenaAggiungiDomande.SetActive(false);
        ScenaNuovoBrano.SetActive(true);
        foreach (Transform t in contentDomandeDaAggiungere) //resetto la lista di domande
        {
            if (t.gameObject.activeSelf && t.gameObject != nuovaDomandaButton.gameObject)
            {
                t.gameObject.SetActive(false);
            }
        }
        DeselezionaDomandaDaAggiungere();
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Binds the shared confirmation popup's confirm button to RimuoviDomandaDaAggiungere, which
    /// acts on the question currently selected.
    /// </summary>
    private IEnumerator ApriPopupEliminaDomandaNuovoBrano()
    {
        yield return new WaitForSeconds(0.05f);
        PopUpAnnullaConferma.GetComponentInChildren<Text>().text = "Sei sicuro di voler\neliminare questa domanda?";
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
            RimuoviDomandaDaAggiungere();
        });
        ScurisciSfondo.Attiva(true);
        PopUpAnnullaConferma.SetActive(true);
    }

    /// <summary>
    /// Clears both the title field and the passage text before showing the popup, so each new
    /// passage starts from empty fields.
    /// </summary>
    public IEnumerator ApriPopUpNuovoBrano()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        PopUpNuovoBrano.transform.GetChild(3).GetComponent<InputField>().text = "";
        testoNuovoBrano.text = "";
        PopUpNuovoBrano.SetActive(true);
    }

    /// <summary>
    /// Hides child 1 of the question-list screen while keeping the screen itself active, then shows
    /// the create/edit form scrolled to the top; CambiaScenaIndietro undoes exactly this.
    /// </summary>
    private IEnumerator ApriScenaCreaModificaDomanda()
    {
        bottoni.Play();
        yield return new WaitForSeconds(0.05f);
        ScenaAggiungiDomande.transform.GetChild(1).gameObject.SetActive(false);
        ScenaCreaModificaDomanda.SetActive(true);
        ScenaCreaModificaDomanda.transform.GetChild(1).GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Saves the form once all five fields are non-blank. With no selected question it fills a free
    /// slot under contentDomandeDaAggiungere with a new question; otherwise it updates the selected
    /// question and its slot, unless no field changed. Both paths end with CambiaScenaIndietro,
    /// which closes the form because it is the first active screen that method checks.
    /// </summary>
    private IEnumerator ConfermaCreaModificaDomanda()
    {
        yield return new WaitForSeconds(0.05f);
        if (string.IsNullOrEmpty(campoTestoDomanda.text.Trim()) ||
            string.IsNullOrEmpty(campoRispostaCorretta.text.Trim()) ||
            string.IsNullOrEmpty(campoAlternativa1.text.Trim()) ||
            string.IsNullOrEmpty(campoAlternativa2.text.Trim()) ||
            string.IsNullOrEmpty(campoAlternativa3.text.Trim()))
        {
            MostraToast("Per confermare è necessario compilare tutti i campi");
        }
        else
        {
            if (domandaSelezionata == null)
            {
                // Slots are pre-built children, and the first inactive one is the next free slot;
                // the add-question button is active here because it opened the form.
                GameObject domandaDaAggiungere = null;
                foreach (Transform t in contentDomandeDaAggiungere)
                {
                    if (!t.gameObject.activeSelf)
                    {
                        domandaDaAggiungere = t.gameObject;
                        break;
                    }
                }
                BraniComprensione.Brano.Domanda nuovaDomanda = new BraniComprensione.Brano.Domanda();
                nuovaDomanda.testo = campoTestoDomanda.text;
                // The correct answer is stored both as corretta and as option a; SelezionaDomanda
                // matches on corretta, and the list text marks option a in orange.
                nuovaDomanda.corretta = campoRispostaCorretta.text;
                nuovaDomanda.a = campoRispostaCorretta.text;
                nuovaDomanda.b = campoAlternativa1.text;
                nuovaDomanda.c = campoAlternativa2.text;
                nuovaDomanda.d = campoAlternativa3.text;
                listaDomandeDaAggiungere.Add(nuovaDomanda);
                // Naming the slot after the question's id lets Find locate it later for selection,
                // editing and removal.
                domandaDaAggiungere.name = nuovaDomanda.id;
                domandaDaAggiungere.GetComponent<Button>().onClick.RemoveAllListeners();
                domandaDaAggiungere.GetComponent<Button>().onClick.AddListener(() => SelezionaDomandaDaAggiungere(nuovaDomanda));
                domandaDaAggiungere.transform.GetChild(0).GetComponent<Text>().text = "<b>" + nuovaDomanda.testo + "</b>\n" +
                    "<color=#FF9203> •</color> " + nuovaDomanda.a + "\n" +
                    " • " + nuovaDomanda.b + "\n" +
                    " • " + nuovaDomanda.c + "\n" +
                    " • " + nuovaDomanda.d;
                domandaDaAggiungere.SetActive(true);
                // Filling the slot at sibling index 14 hides the add-question button, so no more
                // questions can be added until RimuoviDomandaDaAggiungere frees a slot.
                if (domandaDaAggiungere.transform.GetSiblingIndex() == 14)
                {
                    nuovaDomandaButton.gameObject.SetActive(false);
                }
                CambiaScenaIndietro();
            }
            else
            {
                // Edit path: compares field by field with the stored question; option a is
                // compared with the correct-answer field because both hold the same text.
                if (campoTestoDomanda.text == domandaSelezionata.testo &&
                    campoRispostaCorretta.text == domandaSelezionata.a &&
                    campoAlternativa1.text == domandaSelezionata.b &&
                    campoAlternativa2.text == domandaSelezionata.c &&
                    campoAlternativa3.text == domandaSelezionata.d)
                {
                    MostraToast("Nessun campo è stato cambiato");
                }
                else
                {
                    Transform domandaSelezionataTransform = contentDomandeDaAggiungere.Find(domandaSelezionata.id);
                    string testoDomanda = campoTestoDomanda.text;
                    // The list entry is found by id and changed in place, and the slot's listener
                    // is rebound to it, so a later edit loads the new values.
                    BraniComprensione.Brano.Domanda domandaModificata = listaDomandeDaAggiungere.Find(x => x.id == domandaSelezionata.id);
                    domandaModificata.testo = testoDomanda;
                    domandaModificata.corretta = campoRispostaCorretta.text;
                    domandaModificata.a = campoRispostaCorretta.text;
                    domandaModificata.b = campoAlternativa1.text;
                    domandaModificata.c = campoAlternativa2.text;
                    domandaModificata.d = campoAlternativa3.text;
                    domandaSelezionataTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                    domandaSelezionataTransform.GetComponent<Button>().onClick.AddListener(() => SelezionaDomandaDaAggiungere(domandaModificata));
                    domandaSelezionataTransform.GetChild(0).GetComponent<Text>().text = "<b>" + domandaModificata.testo + "</b>\n" +
                        "<color=#FF9203> •</color> " + domandaModificata.a + "\n" +
                        " • " + domandaModificata.b + "\n" +
                        " • " + domandaModificata.c + "\n" +
                        " • " + domandaModificata.d;
                    DeselezionaDomandaDaAggiungere();
                    CambiaScenaIndietro();
                }
            }
        }
    }

    /// <summary>
    /// Selects a question in the editor list. It clears the previous selection, then marks the
    /// chosen slot by disabling its button and showing the marker image in its grandchild. It then
    /// rebinds the edit button so it loads this question into the form and shows the delete
    /// button's panel.
    /// </summary>
    private void SelezionaDomandaDaAggiungere(BraniComprensione.Brano.Domanda domandaScelta)
    {
        bottoni.Play();
        if (domandaSelezionata != null && domandaSelezionata != domandaScelta)
        {
            Transform domandaChePassaADeselezionato = contentDomandeDaAggiungere.Find(domandaScelta.id);
            domandaChePassaADeselezionato.GetComponent<Button>().enabled = true;
            domandaChePassaADeselezionato.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
        }
        DeselezionaDomandaDaAggiungere();
        domandaSelezionata = domandaScelta;
        GameObject gOb = contentDomandeDaAggiungere.Find(domandaScelta.id).gameObject;
        gOb.GetComponent<Button>().enabled = false;
        gOb.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
        // Clearing the listeners first keeps a single edit action bound, for the latest selection.
        selezionaDomandaDaAggiungere.onClick.RemoveAllListeners();
        selezionaDomandaDaAggiungere.onClick.AddListener(() =>
        {
            campoTestoDomanda.text = domandaScelta.testo;
            // The correct-answer field is filled from corretta and b to d go to the three
            // alternatives, the reverse of what ConfermaCreaModificaDomanda writes.
            campoRispostaCorretta.text = domandaScelta.corretta;
            campoAlternativa1.text = domandaScelta.b;
            campoAlternativa2.text = domandaScelta.c;
            campoAlternativa3.text = domandaScelta.d;
            titoloScenaCreaModificaDomanda.text = "Modifica domanda";
            StartCoroutine(ApriScenaCreaModificaDomanda());
        });
        if (!eliminaDomandaDaAggiungereButton.transform.parent.gameObject.activeSelf) eliminaDomandaDaAggiungereButton.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the selection marks from the slot of domandaSelezionata, sets it to null and hides
    /// the delete panel; with nothing selected it does nothing.
    /// </summary>
    private void DeselezionaDomandaDaAggiungere()
    {
        if (domandaSelezionata != null)
        {
            Transform domandaPrecedentementeSelezionata = contentDomandeDaAggiungere.Find(domandaSelezionata.id);
            domandaPrecedentementeSelezionata.GetComponent<Button>().enabled = true;
            domandaPrecedentementeSelezionata.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
            domandaSelezionata = null;
            eliminaDomandaDaAggiungereButton.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Frees the selected question's slot by deactivating it, clears the selection, shows the
    /// add-question button again now that a slot is free, and closes the confirmation popup.
    /// </summary>
    void RimuoviDomandaDaAggiungere()
    {
        contentDomandeDaAggiungere.Find(domandaSelezionata.id).gameObject.SetActive(false);
        DeselezionaDomandaDaAggiungere();
        if (!nuovaDomandaButton.gameObject.activeSelf) nuovaDomandaButton.gameObject.SetActive(true);
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Counts active question slots, skipping the add-question button and stopping at five; with
    /// fewer than five a warning popup is shown.
    /// </summary>
    private IEnumerator SalvaNuovoBranoButtonClick()
    {
        yield return new WaitForSeconds(0.05f);
        bool meno5 = true;
        int count = 0;
        foreach (Transform t in contentDomandeDaAggiungere)
        {
            if (t.gameObject.activeSelf && t.gameObject != nuovaDomandaButton.gameObject)
            {
                count++;
                if (count >= 5)
                {
                    meno5 = false;
                    break;
                }
            }
        }
        if (meno5) StartCoroutine(ApriPopup("Attenzione", "Per salvare il brano bisogna creare almeno 5 domande."));
        else Debug.Log("Crea Nuovo brano");
    }

    /// <summary>
    /// Advances the quiz. The current question counts as answered when the counters total more than
    /// nDomandaAttuale: on index 2 with two answers so far, 2 &lt;= 2 blocks with a toast, and one
    /// more answer lets it continue. The answer buttons are then re-enabled, given the base colour
    /// again and cleared of the wrong-answer circle.
    /// </summary>
    private void ProssimaDomanda()
    {
        if (domandeCorrette + domandeErrate <= nDomandaAttuale)
        {
            MostraToast("Per proseguire è necessario rispondere alla domanda");
            return;
        }
        else
        {
            //resetto i pulsanti risposta
            foreach (Text domanda in testoAlternativeDomande)
            { //riabilito tutti i pulsanti domanda
                domanda.transform.parent.GetComponent<Button>().enabled = true;
                domanda.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                domanda.transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
        }
        // Index 4 is the fifth and last question: the run ends, the list selection is cleared and
        // the results popup reports the counts and the reading speed.
        if (nDomandaAttuale > 3)
        {
            // Syllables in the passage divided by the seconds spent on the reading screen,
            // truncated to an integer: 600 syllables read in 240 s give 2.5, shown as 2, which
            // matches the syllables-per-second label.
            int wpm = (int)(dividiBranoInSillabe(branoSelezionato.testo).Count / tempoLettura);
            DeselezionaBrano();
            ScenaMostraDomande.SetActive(false);
            titoloComprensione.SetActive(true);
            indietroButton.transform.parent.gameObject.SetActive(true);
            ScenaListaBrani.SetActive(true);
            StartCoroutine(ApriPopup("Risultati", "Domande corrette: " + domandeCorrette + "\nDomande errate: " + domandeErrate + "\nSillabe al secondo: " + wpm));
        }
        else
        {
            nDomandaAttuale++;
            // After the move to index 4 the button reads Termina, so its next press ends the quiz.
            if (nDomandaAttuale > 3) avantiDomandaButton.GetComponentInChildren<Text>().text = "Termina";
            ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1) + "/5";
            testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
            //creo una lista di quattro stringhe con la domanda corretta e le tre sbagliate
            List<string> listaRisposte = new List<string>();
            listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].a);
            listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].b);
            listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].c);
            listaRisposte.Add(listaDomandeScelte[nDomandaAttuale].d);
            //mescolo le risposte
            System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);

            for (int i = listaRisposte.Count - 1; i > 0; i--)
            {
                int rndIndex = rnd.Next(i + 1);
                string nomeDomanda = listaRisposte[rndIndex] as string;
                listaRisposte[rndIndex] = listaRisposte[i];
                listaRisposte[i] = nomeDomanda;
            }
            //attribuisco alle domande ripescate dalla lista di quattro stringhe
            for (int i = 0; i < 4; i++)
            {
                testoAlternativeDomande[i].text = listaRisposte[i];
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[3].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
            testoDomanda.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
        }
    }

    /// <summary>
    /// Blocks UI input through the EventSystem for 0.05 s, then loads the AbilitàStrumentali scene,
    /// leaving this screen.
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("AbilitàStrumentali");
    }

    /// <summary>
    /// Blocks input for 0.05 s, then hides only the first open popup in the order PopUp,
    /// PopUpNuovoBrano, PopUpAnnullaConferma, and always removes the background dimming.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        if (PopUp.activeSelf) PopUp.SetActive(false);
        else if (PopUpNuovoBrano.activeSelf) PopUpNuovoBrano.SetActive(false);
        else if (PopUpAnnullaConferma.activeSelf) PopUpAnnullaConferma.SetActive(false);
        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// Splits one word into syllables by testing letters of an upper-cased copy while appending
    /// characters from the original word, so the case is kept. Consonants join the open syllable;
    /// at a vowel, the letters that follow decide whether the syllable closes after the vowel or
    /// after the next consonant. Adding an empty string opens the next syllable. For example casa
    /// gives ca and sa, tetto gives tet and to, pasta gives pa and sta, libro gives li and bro, and
    /// campo gives cam and po.
    /// </summary>
    private List<string> dividiParolaInSillabe(string word)
    {
        string stringa = word.ToUpper();
        List<string> output = new List<string>();
        for (int k = 0; k < stringa.Length;)
        {
            if (!isVocale(stringa[k]))
            {
                // Consonant: appended to the open syllable, or starts the first one.
                if (output.Count < 1) output.Add("" + word[k]);
                else output[output.Count - 1] = output[output.Count - 1] + word[k];
                k++;
            }
            else
            {
                // Vowel followed by a consonant: the letter after that consonant decides the
                // split.
                if (k + 1 < stringa.Length && !isVocale(stringa[k + 1]))
                {
                    // The consonant ends the word, so vowel and consonant close the syllable
                    // together, as in per.
                    if (k + 2 >= stringa.Length)
                    {
                        if (output.Count < 1) output.Add(word.Substring(k, 2));
                        else output[output.Count - 1] += word.Substring(k, 2);
                        output.Add("");
                        k += 2;
                    }
                    else if (isVocale(stringa[k + 2]))
                    {
                        if (output.Count < 1) output.Add("" + word[k]);
                        else output[output.Count - 1] = output[output.Count - 1] + word[k];
                        output.Add("");
                        k++;
                    }
                    else if (stringa[k + 1] == stringa[k + 2] || (stringa[k + 1] == 'R' && stringa[k + 2] == 'L'))
                    {
                        if (output.Count < 1) output.Add(word.Substring(k, 2));
                        else output[output.Count - 1] += word.Substring(k, 2);
                        output.Add("");
                        k += 2;
                    }
                    else if ("SG".IndexOf(stringa[k + 1]) != -1)
                    {
                        if (output.Count < 1) output.Add("" + word[k]);
                        else output[output.Count - 1] = output[output.Count - 1] + word[k];
                        output.Add("");
                        k++;
                    }
                    else if ("RLH".IndexOf(stringa[k + 2]) != -1)
                    {
                        if (output.Count < 1) output.Add("" + word[k]);
                        else output[output.Count - 1] = output[output.Count - 1] + word[k];
                        output.Add("");
                        k++;
                    }
                    else
                    {
                        if (output.Count < 1) output.Add(word.Substring(k, 2));
                        else output[output.Count - 1] += word.Substring(k, 2);
                        output.Add("");
                        k += 2;
                    }
                }
                else if (k + 1 < stringa.Length && "IÍÌ".IndexOf(stringa[k + 1]) != -1)
                {
                    if (k + 2 < stringa.Length &&
                        k > 1 && stringa.Substring(k - 1, 2) == "QU" && isVocale(stringa[k + 2]))
                    {
                        if (output.Count < 1) output.Add(word.Substring(k, 2));
                        else output[output.Count - 1] += word.Substring(k, 2);
                        k += 2;
                    }
                    else if (k + 2 >= stringa.Length || (k + 2 < stringa.Length && isVocale(stringa[k + 2])))
                    {
                        if (output.Count < 1) output.Add("" + word[k]);
                        else output[output.Count - 1] = output[output.Count - 1] + word[k];
                        output.Add("");
                        k++;
                    }
                    else
                    {
                        if (output.Count < 1) output.Add("" + word[k]);
                        else output[output.Count - 1] = output[output.Count - 1] + word[k];
                        k++;
                    }
                }
                else if ("IÍÌUÚÙ".IndexOf(stringa[k]) != -1)
                {
                    if (output.Count < 1) output.Add("" + word[k]);
                    else output[output.Count - 1] = output[output.Count - 1] + word[k];
                    k++;
                }
                else
                {
                    if (output.Count < 1) output.Add("" + word[k]);
                    else output[output.Count - 1] = output[output.Count - 1] + word[k];
                    output.Add("");
                    k++;
                }
            }
        }
        // Drops the empty syllable opened after the last closed one; an empty word returns an
        // empty list.
        if (output.Count > 0 && output[output.Count - 1] == "") output.RemoveAt(output.Count - 1);
        return output;
    }


    /// <summary>
    /// Splits a whole text into syllables word by word. Each pass takes the leading run of letters,
    /// meaning a to z plus the listed accented vowels in any case, and splits it with
    /// dividiParolaInSillabe. It then skips the run of other characters that follows, so
    /// apostrophes and letters outside the class act as separators. A null text returns null; for
    /// example Il re. yields Il and re.
    /// </summary>
    private List<string> dividiBranoInSillabe(string s)
    {
        if (s == null)
            return null;

        List<string> sillabe = new List<string>();

        while (s.Length > 0)
        {
            // Matching the first non-letter or the end of the string gives the word's length; it
            // is zero when the text starts with a separator, and an empty word adds no syllables.
            String parola = s.Substring(0, Regex.Match(s, "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index);
            foreach (string sillaba in dividiParolaInSillabe(parola))
                sillabe.Add(sillaba);
            s = s.Substring(parola.Length);

            // The opposite class skips spaces and punctuation up to the next letter, so the loop
            // ends once the whole text is consumed.
            String noSillabe = s.Substring(0, Regex.Match(s, "[a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index);
            s = s.Substring(noSillabe.Length);
        }

        return sillabe;
    }

    /// <summary>
    /// Upper-cases the character and looks it up among the plain and accented vowels, so the check
    /// ignores case and Y counts as a consonant.
    /// </summary>
    bool isVocale(char c)
    {
        return "AEIOUÁÉÍÓÚÀÈÌÒÙ".IndexOf(c.ToString().ToUpper()) != -1;
    }

    private IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }
        else
        {
            UnityWebRequest request = new UnityWebRequest("https://scuola.example");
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
    /// Sets the message text, rewinds the AnimazioneToast clip so a toast already showing starts
    /// over, and plays it. The exact message Sessione scaduta, Logout. also logs the user out.
    /// </summary>
    void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
        if (messaggio == "Sessione scaduta, Logout.") LogOut();
    }

    /// <summary>
    /// Sends the token stored in PlayerPrefs to the logout endpoint as a JSON body through a
    /// blocking RestSharp call. It then deletes all PlayerPrefs, clears the selected student id and
    /// loads the Accesso scene, whatever the response.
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
}
