/*
 * Runs the main menu screen: three side panels (students, tools, challenges), the forms that
 * create or edit a student or a class, and the team builder that starts a challenge scene.
 * Students and classes are cached as JSON in PlayerPrefs and rebuilt into UI cards in Start. Every
 * create, edit or delete checks connectivity, calls the REST service with the stored token, and
 * only on success updates the in-memory lists, the cards and the cached JSON. Cards are named with
 * the record Id so that later code finds them with Transform.Find. The exercise text databases are
 * parsed once into static stores, which outlive scene changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

/// <summary>
/// Must sit on a GameObject that also has an AudioSource: several click handlers call
/// GetComponent&lt;AudioSource&gt;().Play(), which is a separate source from the bottoni field used
/// for navigation sounds.
/// </summary>
public class GestoreInterfaccia : MonoBehaviour
{

    /// <summary>
    /// Shared, static list of the operator's students. Start replaces it with the PlayerPrefs
    /// "listaStudenti" JSON, and each successful create, edit or delete writes that key again, so
    /// the cache matches what the service accepted. Because it is static, other scripts can read it
    /// and it remains filled after a scene load.
    /// </summary>
    public static List<Studente> listaStudenti = new();

    // The exercise service's URL prefix, and the x-app-ted header's value, empty as in every other call.
    public static string baseURL = "https://apps.example/";
    public static string keyServer = "";

    /// <summary>
    /// Loading animation that plays only on the visit where the Loading flag is 1, while
    /// CaricaDatabase fills the static stores.
    /// </summary>
    public Animation caricamentoEDUard;
    /// <summary>
    /// Toast banner. MostraToast writes the message into its text and replays the AnimazioneToast
    /// clip from the start.
    /// </summary>
    public Animation Toast;

    /// <summary>
    /// Click sound for panel and form navigation. Sounds inside the card and toggle listeners use
    /// the AudioSource on this GameObject instead.
    /// </summary>
    public AudioSource bottoni;

    /// <summary>
    /// Scene buttons wired in Awake. The three pannello buttons double as state: a panel counts as
    /// open while its button is not interactable.
    /// </summary>
    public Button codiciQRButton, mappeConcettualiButton, pannelloStudentiButton, pannelloToolsButton, pannelloSfideButton, indietroButton, ordinaButton,
        nuovoStudenteButton, nuovaClasseButton, confermaCreaModificaStudenteButton, eliminaStudenteButton, eliminaClasseButton, iniziaSfidaButton,
        modificaStudenteButton, assegnazioneCasualeButton, confermaSquadreButton, modificaClasseButton, confermaClasseButton, valutaStileDiApprendimentoButton;

    public Dropdown campoSesso, campoOrdinamento, campoAnno;

    /// <summary>
    /// Card prefabs. PrefabStudente and PrefabClasse keep their texts and avatar under child 1 and
    /// the selection highlight image at child 2. PrefabStudenteSquadra has a name text at child 0
    /// and the red and azure Toggles at children 1 and 2.
    /// </summary>
    public GameObject caricamento, scenaStudenti, scenaTools, scenaSfide, scenaCreaModificaStudente, scenaCreaClasse, scenaCreaSquadre, popUpEliminazioneRimozione,
        popUpStudenteSelezionato, popUpClasseSelezionata, popUpProfilo, popUpOrdina, PrefabStudente, PrefabStudenteSquadra, PrefabClasse;

    /// <summary>
    /// campoDataDiNascita holds a dd/mm/yyyy string that GestisciInserimentoDataDiNascita formats
    /// while the user types. The same text is stored unchanged as Studente.Data_n.
    /// </summary>
    public InputField campoDataDiNascita, campoNome, campoCognome, campoScuola, campoSezione;

    /// <summary>
    /// Dark overlay behind pop-ups, switched on when a pop-up opens and off by WaitChiudi.
    /// </summary>
    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Id of the highlighted student card, or null when none. ConfermaCreaModificaStudente creates
    /// a new student when it is empty and edits this one otherwise. It is static, so LogOut resets
    /// it by hand before the scene changes.
    /// </summary>
    public static string idStudenteSelezionato;
    /// <summary>
    /// Id of the highlighted class, or null. CreaClasse sends a POST when it is empty and a PATCH
    /// for this class otherwise. ApriScenaCreaSquadre uses it to pick which students form the
    /// teams.
    /// </summary>
    public string idClasseSelezionata;

    /// <summary>
    /// Ids of the students ticked in the class editor. CreaClasse sends them as the class members
    /// and stores this very list object in the Classe, which is why IndietroButtonClick and
    /// SelezionaClasse assign new lists instead of clearing this one.
    /// </summary>
    public List<string> listaStudentiNuovaClasse = new();
    /// <summary>
    /// Members the class had when the editor opened. CreaClasse clears IdClasse for each id here
    /// that is no longer in listaStudentiNuovaClasse.
    /// </summary>
    public List<string> listaStudentiVecchiaClasse = new();

    /// <summary>
    /// Form titles, set to the new or edit wording by whichever handler opens the form.
    /// </summary>
    public Text titoloScenaCreaModificaStudente, titoloScenaCreaModificaClasse;

    /// <summary>
    /// Team rosters built in the team builder, and confermaSquadre requires both to be non-empty.
    /// Because they are static, they can still be read after the challenge scene loads.
    /// </summary>
    public static List<Studente> listaStudentiSquadraRossa = new();
    public static List<Studente> listaStudentiSquadraAzzurra = new();

    /// <summary>
    /// contentStudenti and contentClassi are the grid parents of the cards that Transform.Find
    /// searches by Id. primariaButton and secondariaButton are the level filters, shown only while
    /// the challenges panel is open.
    /// </summary>
    public Transform contentStudenti, contentClassi, contentStudentiNuovaClasse, infoProfilo, primariaButton, secondariaButton;

    /// <summary>
    /// Classes loaded from the PlayerPrefs "listaClassi" JSON. Each Classe keeps its member ids in
    /// ListaIdUtenti, which drives the member count on the card and the search for the class of a
    /// deleted student.
    /// </summary>
    public List<Classe> listaClassi = new();

    /// <summary>
    /// Length of the date field after the previous change. GestisciInserimentoDataDiNascita
    /// compares against it to tell typing from deleting.
    /// </summary>
    private int prevLength;

    /// <summary>
    /// Whether primary and secondary classes are shown. Both start true. ApplicaFiltro flips one of
    /// them and filtraClassi hides or shows the cards to match.
    /// </summary>
    private bool primaria = true, secondaria = true;

    /// <summary>
    /// Text assets assigned in the scene. CaricaDatabase parses each into the static store of
    /// matching name below, and testo feeds tabella.
    /// </summary>
    public TextAsset testo, databaseSillabe, databaseLineaDelTempo, databaseFrasi, databaseBraniComprensione, databaseBraniReader,
                      databaseBraniCantastorieIElementare, databaseBraniCantastorieIIElementare, databaseBraniCantastorieIIIElementare, databaseBraniCantastorieIVElementare,
                      databaseBraniCantastorieVElementare, databaseBraniEpicaIMedia, databaseBraniEpicaIIMedia, databaseBraniEpicaIIIMedia, databaseBraniLetteraturaI, databaseBraniLetteraturaII,
                      databaseBraniLetteraturaIII, databaseQuesitiSchedeDidattichePrimaria, databaseQuesitiSchedeDidatticheSecondaria, databaseFrasiAnalisiGrammaticaleLogica, databaseFrasiAnalisiDelPeriodo;

    /// <summary>
    /// Static stores for the exercise content. They outlive scene loads, so CaricaDatabase fills
    /// them only when the Loading flag is 1, and later visits reuse what is already loaded.
    /// </summary>
    public static Tabella tabella = new();
    public static Quesiti quesitiSchedeDidattichePrimaria = new();
    public static Quesiti quesitiSchedeDidatticheSecondaria = new();
    public static Sillabe sillaba = new();
    public static Frasi frasi = new();
    public static BraniComprensione braniComprensione = new();
    public static BraniCantastorie BraniCantastorieIElementare = new();
    public static BraniCantastorie BraniCantastorieIiElementare = new();
    public static BraniCantastorie BraniCantastorieIiiElementare = new();
    public static BraniCantastorie BraniCantastorieIvElementare = new();
    public static BraniCantastorie BraniCantastorieVElementare = new();
    public static BraniCantastorie braniEpicaIMedia = new();
    public static BraniCantastorie braniEpicaIIMedia = new();
    public static BraniCantastorie braniEpicaIIIMedia = new();
    public static BraniCantastorie braniLetteraturaI = new();
    public static BraniCantastorie braniLetteraturaII = new();
    public static BraniCantastorie braniLetteraturaIII = new();
    public static BraniReader braniReader = new();
    public static EventiLaLineaDelTempo eventiLineaDelTempo = new();
    public static FrasiAnalisiGrammaticaleLogica frasiAnalisiGrammaticaleLogica = new();
    public static FrasiAnalisiPeriodo frasiAnalisiPeriodo = new();

    /// <summary>
    /// Logo image, not read or changed by the methods here.
    /// </summary>
    public Image logoEduard;

    /// <summary>
    /// Wires every button to its handler and writes the operator's initials, full name and email
    /// from PlayerPrefs into the profile box. Handlers that open panels, pop-ups or scenes start
    /// coroutines, so the short waits and animations inside them span several frames instead of
    /// blocking this call.
    /// </summary>
    private void Awake()
    {
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;
        // Each side panel button runs a coroutine that first closes any open panel, then animates
        // itself open.
        pannelloStudentiButton.onClick.AddListener(() => StartCoroutine(ApriScenaStudenti()));
        pannelloToolsButton.onClick.AddListener(() => StartCoroutine(ApriScenaTools()));
        pannelloSfideButton.onClick.AddListener(() => StartCoroutine(ApriScenaSfide()));

        // The class editor is opened through a check that some student is still without a class.
        nuovaClasseButton.onClick.AddListener(() => GestioneNuovaClasse());

        confermaClasseButton.onClick.AddListener(() => StartCoroutine(CreaClasse()));

        // The team builder's confirm and random buttons act on the static team lists.
        confermaSquadreButton.onClick.AddListener(() => confermaSquadre());

        assegnazioneCasualeButton.onClick.AddListener(() => AssegnazioneCasuale());

        nuovoStudenteButton.onClick.AddListener(() =>
        {
            // NBambini is the licence limit stored as text. "-1" means no limit; otherwise a new
            // student is allowed only while the list is shorter than that number. With a limit of
            // 30 and 30 students, the toast is shown instead of the form.
            if (PlayerPrefs.GetString("NBambini") == "-1" || listaStudenti.Count < int.Parse(PlayerPrefs.GetString("NBambini")))
            {
                // Clearing the fields and the selection puts the form in create mode, because
                // ConfermaCreaModificaStudente edits only when idStudenteSelezionato is set.
                campoNome.text = campoCognome.text = campoDataDiNascita.text = "";
                campoSesso.value = 0;
                DeselezionaStudente();
                titoloScenaCreaModificaStudente.text = "Nuovo studente";
                StartCoroutine(ApriScenaCreaModificaProfiloStudente());
            }
            else
            {
                MostraToast("Hai raggiunto il numero massimo di bambini consentiti per la tua licenza");
            }
        });

        // Every change to the date field reformats it. The handler removes and re-adds this
        // listener while it rewrites the text.
        campoDataDiNascita.onValueChanged.AddListener(a => GestisciInserimentoDataDiNascita(campoDataDiNascita.text));

        indietroButton.onClick.AddListener(() => IndietroButtonClick());

        // Confirm runs as a coroutine because saving waits on the connectivity check and the
        // network call.
        confermaCreaModificaStudenteButton.onClick.AddListener(() => StartCoroutine(ConfermaCreaModificaStudente()));

        // The delete button first decides whether the student's class must go too.
        eliminaStudenteButton.onClick.AddListener(() => GestioneEliminazioneStudente());

        eliminaClasseButton.onClick.AddListener(() => StartCoroutine(ApriPopupEliminaClasse()));

        iniziaSfidaButton.onClick.AddListener(() => StartCoroutine(ApriScenaCreaSquadre()));

        valutaStileDiApprendimentoButton.onClick.AddListener(() => StartCoroutine(ApriScena("ValutazioneStileApprendimento")));

        // Child 1 of the delete pop-up is the cancel button: it closes the pop-up and drops both
        // selections.
        popUpEliminazioneRimozione.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
            DeselezionaStudente();
            DeselezionaClasse();
        });

        // Scene buttons load a whole scene through ApriScena, which adds a short delay and the
        // loading overlay.
        mappeConcettualiButton.onClick.AddListener(() => StartCoroutine(ApriScena("MappeConcettuali")));
        codiciQRButton.onClick.AddListener(() => StartCoroutine(ApriScena("CodiciQR")));

        // Children 2 and 3 of the student pop-up open the two exercise scenes. The chosen student
        // stays in the static idStudenteSelezionato across the load.
        popUpStudenteSelezionato.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(ApriScena("DisciplineScolastiche")));
        popUpStudenteSelezionato.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(ApriScena("AbilitàStrumentali")));

        // The six sort buttons map to OrdinaStudenti: children 0 and 1 sort by first name
        // ascending and descending, 2 and 3 by surname, 4 by birth date descending and 5
        // ascending.
        popUpOrdina.transform.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() => OrdinaStudenti(0, true));
        popUpOrdina.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(() => OrdinaStudenti(0, false));
        popUpOrdina.transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(() => OrdinaStudenti(1, true));
        popUpOrdina.transform.GetChild(1).GetChild(3).GetComponent<Button>().onClick.AddListener(() => OrdinaStudenti(1, false));
        popUpOrdina.transform.GetChild(1).GetChild(4).GetComponent<Button>().onClick.AddListener(() => OrdinaStudenti(2, false));
        popUpOrdina.transform.GetChild(1).GetChild(5).GetComponent<Button>().onClick.AddListener(() => OrdinaStudenti(2, true));

        // Child 1 of each selection pop-up closes it and clears the highlighted card.
        popUpStudenteSelezionato.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            DeselezionaStudente();
            StartCoroutine(WaitChiudi());
        });

        popUpClasseSelezionata.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            DeselezionaClasse();
            StartCoroutine(WaitChiudi());
        });

        // The sort button shows the sort pop-up, whose options depend on the open grid.
        ordinaButton.onClick.AddListener(() => StartCoroutine(ApriPopupOrdina()));

        // The avatar text is the first letter of the stored first name followed by the first
        // letter of the surname.
        infoProfilo.GetChild(0).GetChild(0).GetComponentInChildren<Text>().text = PlayerPrefs.GetString("nomeUtente")[0].ToString() + PlayerPrefs.GetString("cognomeUtente")[0].ToString();
        infoProfilo.GetChild(0).GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetString("nomeUtente") + " " + PlayerPrefs.GetString("cognomeUtente");
        infoProfilo.GetChild(0).GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetString("emailUtente");

        // The close buttons of the profile and sort pop-ups use the same delayed close as every
        // other pop-up.
        popUpProfilo.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));

        popUpOrdina.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));

        // Profile pop-up children 1 and 2 open the mail client and log out.
        popUpProfilo.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(Contattaci()));
        popUpProfilo.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(LogOut()));
        // Clicking the profile box opens its pop-up over the dark overlay.
        infoProfilo.GetComponent<Button>().onClick.AddListener(() => ApriPopUpProfilo());
    }

    //METODI INTERFACCIA/NAVIGAZIONE

    public void ApplicaFiltro()
    {
        // Called by the Primaria and Secondaria filter buttons. The name of the clicked object
        // picks which flag to flip, and any name other than Primaria flips secondaria. Turning a
        // flag off gives the button the outline sprite with inverted colours, and turning it on
        // restores the filled sprite. filtraClassi then applies both flags to the class cards.
        if (EventSystem.current.currentSelectedGameObject.name == "Primaria")
        {
            if (primaria)
            {
                primaria = false;
                primariaButton.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Interfaccia/ButtonOutline");
                primariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                primariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color = Color.white;
                primariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color = new Color32(18, 53, 91, 255);
            }
            else
            {
                primaria = true;
                primariaButton.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Button");
                primariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.white;
                primariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color = new Color32(18, 53, 91, 255);
                primariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color = Color.white;
            }
        }
        else
        {
            if (secondaria)
            {
                secondaria = false;
                secondariaButton.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Interfaccia/ButtonOutline");
                secondariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                secondariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color = Color.white;
                secondariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color = new Color32(18, 53, 91, 255);
            }
            else
            {
                secondaria = true;
                secondariaButton.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Button");
                secondariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.white;
                secondariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color = new Color32(18, 53, 91, 255);
                secondariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color = Color.white;
            }
        }
        // The cards are refiltered after every flip, so both flags always apply together.
        filtraClassi();
    }

    /// <summary>
    /// Walks the class cards in the challenges panel list and reads the hidden level text under
    /// child 1/4/0, "1" for primary and "2" for secondary, to show or hide each card according to
    /// the flags. The "Nuova classe" entry is skipped. A card whose text is neither value is left
    /// as it is.
    /// </summary>
    private void filtraClassi()
    {
        foreach (Transform item in scenaSfide.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).transform)
        {
            if (item.name != "Nuova classe")
            {
                // Only cards whose visibility disagrees with the flag are switched, so calling
                // this twice in a row changes nothing the second time.
                if (item.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text == "1" && !primaria && item.gameObject.activeSelf)
                    item.gameObject.SetActive(false);
                else if (item.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text == "1" && primaria && !item.gameObject.activeSelf)
                    item.gameObject.SetActive(true);

                if (item.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text == "2" && !secondaria && item.gameObject.activeSelf)
                    item.gameObject.SetActive(false);
                else if (item.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text == "2" && secondaria && !item.gameObject.activeSelf)
                    item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens an empty class editor only if at least one student has no class, since only unassigned
    /// students can be picked. Otherwise it shows a toast. Old cards in the editor list are
    /// destroyed and the dropdowns are set to index 0, meaning nothing chosen.
    /// </summary>
    private void GestioneNuovaClasse()
    {
        if (listaStudenti.FindAll(x => string.IsNullOrEmpty(x.idClasse)).Count == 0)
        {
            MostraToast("Tutti gli studenti fanno parte di una classe. Elimina o modifica una classe esistente.");
        }
        else
        {
            foreach (Transform item in contentStudentiNuovaClasse)
            {
                Destroy(item.gameObject);
            }
            campoScuola.text = campoSezione.text = "";
            campoAnno.value = campoOrdinamento.value = 0;
            // Clearing the class selection makes CreaClasse treat the form as a new class.
            DeselezionaClasse();

            titoloScenaCreaModificaClasse.text = "Nuova classe";

            StartCoroutine(ApriScenaCreaModificaClasse());
        }
    }

    /// <summary>
    /// Rebuilds both lists from the JSON cached in PlayerPrefs and fills the card grids. The grid
    /// coroutines wait a frame before their scrollbar checks, so they finish after Start returns.
    /// </summary>
    private void Start()
    {
        listaStudenti = JsonConvert.DeserializeObject<List<Studente>>(PlayerPrefs.GetString("listaStudenti"));
        StartCoroutine(RiempiContentStudenti());

        listaClassi = JsonConvert.DeserializeObject<List<Classe>>(PlayerPrefs.GetString("listaClassi"));
        StartCoroutine(RiempiContentClassi());

        //Carico il database da risorse apposite in base al valore
        if (PlayerPrefs.GetInt("Loading") == 1)
        {
            // The flag is reset before loading, so returning to this scene later skips
            // CaricaDatabase and reuses the static stores.
            PlayerPrefs.SetInt("Loading", 0);
            caricamentoEDUard.gameObject.SetActive(true);
            CaricaDatabase();
            caricamentoEDUard.Play();
        }
    }

    /// <summary>
    /// Parses each TextAsset into its static store. The Load methods of those types decide the
    /// format.
    /// </summary>
    private void CaricaDatabase()
    {
        quesitiSchedeDidattichePrimaria.Load(databaseQuesitiSchedeDidattichePrimaria);
        quesitiSchedeDidatticheSecondaria.Load(databaseQuesitiSchedeDidatticheSecondaria);
        tabella.Load(testo);
        sillaba.Load(databaseSillabe);
        frasi.Load(databaseFrasi);
        braniComprensione.Load(databaseBraniComprensione);
        BraniCantastorieIElementare.Load(databaseBraniCantastorieIElementare);
        BraniCantastorieIiElementare.Load(databaseBraniCantastorieIIElementare);
        BraniCantastorieIiiElementare.Load(databaseBraniCantastorieIIIElementare);
        BraniCantastorieIvElementare.Load(databaseBraniCantastorieIVElementare);
        BraniCantastorieVElementare.Load(databaseBraniCantastorieVElementare);
        braniEpicaIMedia.Load(databaseBraniEpicaIMedia);
        braniEpicaIIMedia.Load(databaseBraniEpicaIIMedia);
        braniEpicaIIIMedia.Load(databaseBraniEpicaIIIMedia);
        braniLetteraturaI.Load(databaseBraniLetteraturaI);
        braniLetteraturaII.Load(databaseBraniLetteraturaII);
        braniLetteraturaIII.Load(databaseBraniLetteraturaIII);
        braniReader.Load(databaseBraniReader);
        frasiAnalisiGrammaticaleLogica.Load(databaseFrasiAnalisiGrammaticaleLogica);
        frasiAnalisiPeriodo.Load(databaseFrasiAnalisiDelPeriodo);
        eventiLineaDelTempo.Load(databaseLineaDelTempo);
    }

    /// <summary>
    /// Back button handler. It acts on whichever sub-screen is open, checked in this order: student
    /// form, class editor, team builder. Each branch hides the sub-screen and restores the panel
    /// and buttons that it replaced. With none of them open it does nothing.
    /// </summary>
    private void IndietroButtonClick()
    {
        if (scenaCreaModificaStudente.activeSelf)
        {
            // Leaving the student form drops both selections, so the next form opens in create
            // mode.
            scenaCreaModificaStudente.SetActive(false);
            indietroButton.gameObject.SetActive(false);
            ordinaButton.gameObject.SetActive(true);
            DeselezionaStudente();
            DeselezionaClasse();
            scenaStudenti.SetActive(true);
        }
        else if (scenaCreaClasse.activeSelf)
        {
            // Fresh list objects rather than Clear(), because a saved Classe may hold the previous
            // listaStudentiNuovaClasse as its ListaIdUtenti.
            idClasseSelezionata = null;
            listaStudentiNuovaClasse = new List<string>();
            listaStudentiVecchiaClasse = new List<string>();
            scenaCreaClasse.SetActive(false);
            indietroButton.gameObject.SetActive(false);
            scenaSfide.SetActive(true);
            primariaButton.gameObject.SetActive(true);
            secondariaButton.gameObject.SetActive(true);
        }
        else if (scenaCreaSquadre.activeSelf)
        {
            // The team builder had hidden the profile box and the three panel buttons, so they
            // come back here along with the filters.
            infoProfilo.gameObject.SetActive(true);
            pannelloStudentiButton.gameObject.SetActive(true);
            pannelloSfideButton.gameObject.SetActive(true);
            pannelloToolsButton.gameObject.SetActive(true);
            scenaCreaSquadre.SetActive(false);
            assegnazioneCasualeButton.gameObject.SetActive(false);
            scenaSfide.gameObject.SetActive(true);
            indietroButton.gameObject.SetActive(false);
            primariaButton.gameObject.SetActive(true);
            secondariaButton.gameObject.SetActive(true);
            // Removes the student rows that ApriScenaCreaSquadre appended to the side panel. The
            // first three children of that parent are kept.
            for (int i = 3; i < pannelloSfideButton.transform.parent.childCount; i++)
            {
                Destroy(pannelloSfideButton.transform.parent.GetChild(i).gameObject);
            }

            // Empties the red and azure team columns.
            foreach (Transform item in scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)) { Destroy(item.gameObject); }
            foreach (Transform item in scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0)) { Destroy(item.gameObject); }
        }
    }

    private IEnumerator WaitChiudi()
    {
        //Delay manuale così non chiude il pop up che si era aperto perchè l'entrata fin dentro di esso detecta un click fuori che in questo caso è un uscita
        yield return new WaitForSeconds(0.05f);
        // Only the first open pop-up in this order is closed. The dark background is switched off
        // in every case.
        if (popUpEliminazioneRimozione.activeSelf)
            popUpEliminazioneRimozione.SetActive(false);
        else if (popUpStudenteSelezionato.activeSelf)
            popUpStudenteSelezionato.SetActive(false);
        else if (popUpClasseSelezionata.activeSelf)
            popUpClasseSelezionata.SetActive(false);
        else if (popUpProfilo.activeSelf)
            popUpProfilo.SetActive(false);
        else if (popUpOrdina.activeSelf)
            popUpOrdina.SetActive(false);
        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// Instantiates one card per student, named by Id so that later code finds it with
    /// Transform.Find, and hooks its click to SelezionaStudente for that student.
    /// </summary>
    private IEnumerator RiempiContentStudenti()
    {
        foreach (var studente in listaStudenti)
        {
            GameObject nuovoStudente = Instantiate(PrefabStudente);
            nuovoStudente.name = studente.Id;
            nuovoStudente.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = studente.Nome + " " + studente.Cognome;
            // Sesso 1 shows Maschio, 2 shows Femmina, and any other value a dash. The same number
            // picks the avatar sprite under Immagini/ImmaginiProfiloPaziente.
            string gender = "-";
            if (studente.Sesso == 1)
            {
                gender = "Maschio";
            }
            else if (studente.Sesso == 2)
            {
                gender = "Femmina";
            }
            nuovoStudente.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + gender;
            string age = "-";
            if (studente.Data_n != "")
            {
                // Age in whole years: the time since birth is added to 1 January of year 1, and
                // the resulting year minus 1 is the number of years passed. A span of about 9.5
                // years lands in year 10, which gives 9. An empty Data_n shows a dash.
                age = ((new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(studente.Data_n))).Year - 1).ToString();
            }
            nuovoStudente.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + age;
            nuovoStudente.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + studente.Sesso);
            // The lambda captures this Studente object, so a later edit must rebind the listener
            // to pass the updated values.
            nuovoStudente.GetComponent<Button>().onClick.AddListener(() => { SelezionaStudente(studente); });
            nuovoStudente.transform.SetParent(contentStudenti);
            nuovoStudente.transform.localScale = Vector3.one;
        }
        // Keeps the add-student button as the last card, which OrdinaStudenti relies on.
        nuovoStudenteButton.transform.SetAsLastSibling();
        // Forces the layout now and waits a frame, so the ScrollRect has decided whether its
        // vertical scrollbar shows. If it does, cells shrink to 284 wide. The delete coroutines
        // set the width back to 290 once the scrollbar is gone.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentStudenti.parent.parent.parent.GetComponent<RectTransform>());
        yield return new WaitForEndOfFrame();
        if (contentStudenti.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf == true)
        {
            contentStudenti.GetComponent<GridLayoutGroup>().cellSize = new Vector2(284, 80);
        }
        // Hides the loading overlay once the grid is built.
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Same card building as for students. A class whose Ordinamento is Secondaria gets "2" in the
    /// hidden level text read by filtraClassi; others keep the prefab's text.
    /// </summary>
    private IEnumerator RiempiContentClassi()
    {
        foreach (var classe in listaClassi)
        {
            GameObject nuovaClasse = Instantiate(PrefabClasse);
            nuovaClasse.name = classe.Id;
            nuovaClasse.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = classe.Scuola;
            nuovaClasse.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Classe </b>" + classe.Anno + classe.Sezione;
            // The member count shown is the length of ListaIdUtenti, which the edit and delete
            // paths rewrite.
            nuovaClasse.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Studenti </b>" + classe.ListaIdUtenti.Count;
            if (classe.Ordinamento == "Secondaria")
            {
                nuovaClasse.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text = "2";
            }
            nuovaClasse.GetComponent<Button>().onClick.AddListener(() => { SelezionaClasse(classe); });
            nuovaClasse.transform.SetParent(contentClassi);
            nuovaClasse.transform.localScale = Vector3.one;
        }
        nuovaClasseButton.transform.SetAsLastSibling();
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentClassi.parent.parent.parent.GetComponent<RectTransform>());
        yield return new WaitForEndOfFrame();
        if (contentClassi.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf == true)
        {
            contentClassi.GetComponent<GridLayoutGroup>().cellSize = new Vector2(284, 80);
        }
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Highlights the chosen card and disables its Button, so a second click does nothing, after
    /// restoring the previously chosen card when it was a different one.
    /// </summary>
    private void SelezionaStudente(Studente studenteSelezionato)
    {
        bottoni.Play();
        if (idStudenteSelezionato != null && studenteSelezionato.Id != idStudenteSelezionato)
        {
            Transform studenteSelezionatoTransform = contentStudenti.Find(idStudenteSelezionato);
            studenteSelezionatoTransform.GetComponent<Button>().enabled = true;
            studenteSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }
        idStudenteSelezionato = studenteSelezionato.Id;
        // Find relies on the card name equalling the student Id, set when the card was built.
        GameObject gameObject = contentStudenti.Find(idStudenteSelezionato).gameObject;
        gameObject.GetComponent<Button>().enabled = false;
        gameObject.transform.GetChild(2).GetComponent<Image>().enabled = true;

        //Quando viene selezionato uno studente se vado nel menu di lato poi torno indietro aggiungo i vari onClick e non vengono più rimossi con istruzioni nella funzione che è chiamata dal popup di modifica
        //dichiaro la funzione nel metodo e poi semplicemente la invoco quando c'è da modificare
        modificaStudenteButton.onClick.RemoveAllListeners();
        // Binds the edit button to this student each time, filling the form with the stored
        // values. ConfermaCreaModificaStudente compares against those values, and
        // idStudenteSelezionato stays set, so the form edits instead of creating.
        modificaStudenteButton.onClick.AddListener(() =>
        {
            campoNome.text = studenteSelezionato.Nome;
            campoCognome.text = studenteSelezionato.Cognome;
            campoSesso.value = studenteSelezionato.Sesso;
            campoDataDiNascita.text = studenteSelezionato.Data_n;
            titoloScenaCreaModificaStudente.text = "Modifica studente";
            StartCoroutine(WaitChiudi());
            StartCoroutine(ApriScenaCreaModificaProfiloStudente());
        });

        StartCoroutine(ApriPopupStudenteSelezionato());
    }

    /// <summary>
    /// Highlights the chosen class card, disables its Button and rebinds the edit button for this
    /// class.
    /// </summary>
    private void SelezionaClasse(Classe classeSelezionata)
    {
        bottoni.Play();
        idClasseSelezionata = classeSelezionata.Id;
        GameObject gameObject = contentClassi.Find(idClasseSelezionata).gameObject;
        gameObject.GetComponent<Button>().enabled = false;
        gameObject.transform.GetChild(2).GetComponent<Image>().enabled = true;

        //Quando viene selezionata una classe se vado nel menu di lato poi torno indietro aggiungo i vari onClick e non vengono più rimossi con istruzioni nella funzione che è chiamata dal popup di modifica
        //dichiaro la funzione nel metodo e poi semplicemente la invoco quando c'è da modificare
        modificaClasseButton.onClick.RemoveAllListeners();
        modificaClasseButton.onClick.AddListener(delegate
        {
            campoScuola.text = classeSelezionata.Scuola;
            campoSezione.text = classeSelezionata.Sezione;

            if (classeSelezionata.Anno == "I")
                campoAnno.value = 1;
            else if (classeSelezionata.Anno == "II")
                campoAnno.value = 2;
            else if (classeSelezionata.Anno == "III")
                campoAnno.value = 3;
            else if (classeSelezionata.Anno == "IV")
                campoAnno.value = 4;
            else campoAnno.value = 5;

            // Primaria is option 1; anything else selects 2.
            if (classeSelezionata.Ordinamento == "Primaria")
                campoOrdinamento.value = 1;
            else campoOrdinamento.value = 2;

            // The editor list is emptied first so that cards from an earlier opening do not pile
            // up.
            foreach (Transform item in contentStudentiNuovaClasse)
            {
                Destroy(item.gameObject);
            }

            titoloScenaCreaModificaClasse.text = "Modifica classe";
            listaStudentiNuovaClasse = new List<string>();
            listaStudentiVecchiaClasse = new List<string>();

            // Existing members are shown already highlighted and copied into both lists, so
            // CreaClasse can later tell which members were dropped. ApriScenaCreaModificaClasse
            // then appends the unassigned students, not highlighted.
            foreach (var studente in listaStudenti)
            {
                if (studente.IdClasse == classeSelezionata.Id)
                {
                    GameObject gameObjectNuovoStudente = Instantiate(PrefabStudente);
                    gameObjectNuovoStudente.name = studente.Id;
                    gameObjectNuovoStudente.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = studente.Nome + " " + studente.Cognome;
                    string sesso = "-";
                    if (studente.Sesso == 1)
                        sesso = "Maschio";
                    else if (studente.Sesso == 2)
                        sesso = "Femmina";
                    gameObjectNuovoStudente.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + sesso;
                    string età = "-";
                    if (studente.Data_n != "")
                        età = ((new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(studente.Data_n))).Year - 1).ToString();
                    gameObjectNuovoStudente.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;
                    gameObjectNuovoStudente.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + studente.Sesso);

                    gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled = true;
                    listaStudentiVecchiaClasse.Add(studente.Id);
                    listaStudentiNuovaClasse.Add(studente.Id);

                    // Each click flips the highlight and adds or removes the id. The highlight
                    // image is the only record of the card's state.
                    gameObjectNuovoStudente.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GetComponent<AudioSource>().Play();
                        if (gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled == true)
                        {
                            listaStudentiNuovaClasse.Remove(studente.Id);
                            gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled = false;
                        }
                        else
                        {
                            listaStudentiNuovaClasse.Add(studente.Id);
                            gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled = true;
                        }
                    });
                    gameObjectNuovoStudente.transform.SetParent(contentStudentiNuovaClasse);
                    gameObjectNuovoStudente.transform.localScale = Vector3.one;
                }
            }

            titoloScenaCreaModificaClasse.text = "Modifica classe";
            StartCoroutine(WaitChiudi());
            StartCoroutine(ApriScenaCreaModificaClasse());
        });

        // The edit action waits behind the selection pop-up, whose title comes from the class
        // found by idClasseSelezionata.
        StartCoroutine(ApriPopupClasseSelezionata());
    }

    /// <summary>
    /// Opens the students panel. If another panel is open, marked by its non-interactable button,
    /// it is closed and its reverse animation is allowed to finish first. Then this button's
    /// animation plays forward from time 0, and the panel shows once that clip length has passed.
    /// </summary>
    private IEnumerator ApriScenaStudenti()
    {
        if (!pannelloToolsButton.interactable)
        {
            ChiudiScenaTools();
            yield return new WaitForSeconds(pannelloToolsButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        }
        if (!pannelloSfideButton.interactable)
        {
            ChiudiScenaSfide();
            yield return new WaitForSeconds(pannelloSfideButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        }
        pannelloStudentiButton.interactable = false;
        pannelloStudentiButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = 1;
        pannelloStudentiButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = 0;
        pannelloStudentiButton.GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(pannelloStudentiButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        // The panel always opens on the grid, never on a form left open earlier.
        scenaCreaModificaStudente.SetActive(false);
        indietroButton.gameObject.SetActive(false);
        ordinaButton.gameObject.SetActive(true);
        scenaStudenti.SetActive(true);
    }

    /// <summary>
    /// Same sequence for the tools panel, which has no sub-screens.
    /// </summary>
    private IEnumerator ApriScenaTools()
    {
        if (!pannelloStudentiButton.interactable)
        {
            ChiudiScenaStudenti();
            yield return new WaitForSeconds(pannelloStudentiButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        }
        if (!pannelloSfideButton.interactable)
        {
            ChiudiScenaSfide();
            yield return new WaitForSeconds(pannelloSfideButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        }
        pannelloToolsButton.interactable = false;
        pannelloToolsButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = 1;
        pannelloToolsButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = 0;
        pannelloToolsButton.GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(pannelloToolsButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        scenaTools.SetActive(true);
    }

    /// <summary>
    /// Same sequence for the challenges panel, which also shows the Primaria and Secondaria filter
    /// buttons.
    /// </summary>
    private IEnumerator ApriScenaSfide()
    {
        if (!pannelloStudentiButton.interactable)
        {
            ChiudiScenaStudenti();
            yield return new WaitForSeconds(pannelloStudentiButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        }
        if (!pannelloToolsButton.interactable)
        {
            ChiudiScenaTools();
            yield return new WaitForSeconds(pannelloToolsButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        }
        primariaButton.gameObject.SetActive(true);
        secondariaButton.gameObject.SetActive(true);
        // Making the button non-interactable is what the other panels read as this panel being
        // open.
        pannelloSfideButton.interactable = false;
        pannelloSfideButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = 1;
        pannelloSfideButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = 0;
        pannelloSfideButton.GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(pannelloSfideButton.GetComponentInChildren<Animation>()["AnimazioneBottoniPannello"].length);
        scenaSfide.SetActive(true);
    }

    /// <summary>
    /// Makes the button clickable again and plays its panel animation at speed -1, that is
    /// backwards. It then hides the panel and its form, drops the student selection and hides the
    /// back and sort buttons.
    /// </summary>
    public void ChiudiScenaStudenti()
    {
        pannelloStudentiButton.interactable = true;
        pannelloStudentiButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = -1;
        pannelloStudentiButton.GetComponent<Animation>().Play();
        scenaCreaModificaStudente.SetActive(false);
        scenaStudenti.SetActive(false);
        DeselezionaStudente();
        indietroButton.gameObject.SetActive(false);
        ordinaButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverse animation and hide, with no selection to clear.
    /// </summary>
    public void ChiudiScenaTools()
    {
        pannelloToolsButton.interactable = true;
        pannelloToolsButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = -1;
        pannelloToolsButton.GetComponent<Animation>().Play();
        scenaTools.SetActive(false);
    }

    /// <summary>
    /// Also closes the class editor if it was open, and hides the filter buttons.
    /// </summary>
    public void ChiudiScenaSfide()
    {
        if (scenaCreaClasse.activeSelf)
        {
            indietroButton.gameObject.SetActive(false);
            scenaCreaClasse.SetActive(false);
        }
        primariaButton.gameObject.SetActive(false);
        secondariaButton.gameObject.SetActive(false);
        pannelloSfideButton.interactable = true;
        pannelloSfideButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = -1;
        pannelloSfideButton.GetComponent<Animation>().Play();
        scenaSfide.SetActive(false);
    }

    /// <summary>
    /// Waits 0.05 s, starts the asynchronous load of the named scene and shows the loading overlay
    /// until the scene switches.
    /// </summary>
    private IEnumerator ApriScena(string nomeScena)
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadSceneAsync(nomeScena);
        caricamento.SetActive(true);
    }

    /// <summary>
    /// Opens at once, without the delay used by the other pop-ups.
    /// </summary>
    private void ApriPopUpProfilo()
    {
        ScurisciSfondo.Attiva(true);
        popUpProfilo.SetActive(true);
    }

    /// <summary>
    /// Plays the click sound, then after 0.05 s swaps the student grid for the form and shows the
    /// back button in place of the sort button.
    /// </summary>
    private IEnumerator ApriScenaCreaModificaProfiloStudente()
    {
        bottoni.Play();

        yield return new WaitForSeconds(0.05f);
        scenaStudenti.SetActive(false);
        ordinaButton.gameObject.SetActive(false);
        indietroButton.gameObject.SetActive(true);
        scenaCreaModificaStudente.SetActive(true);
    }

    /// <summary>
    /// Switches to the team builder for the selected class. The profile box and panel buttons are
    /// hidden, the class card is un-highlighted while idClasseSelezionata stays set, both team
    /// lists start empty, and each student of the class gets a row in the side panel with a red
    /// toggle (child 1) and an azure toggle (child 2).
    /// </summary>
    private IEnumerator ApriScenaCreaSquadre()
    {
        bottoni.Play();
        yield return new WaitForSeconds(0.05f);
        infoProfilo.gameObject.SetActive(false);
        pannelloStudentiButton.gameObject.SetActive(false);
        pannelloSfideButton.gameObject.SetActive(false);
        pannelloToolsButton.gameObject.SetActive(false);
        scenaCreaSquadre.SetActive(true);
        assegnazioneCasualeButton.gameObject.SetActive(true);
        scenaSfide.gameObject.SetActive(false);
        StartCoroutine(WaitChiudi());
        indietroButton.gameObject.SetActive(true);
        primariaButton.gameObject.SetActive(false);
        secondariaButton.gameObject.SetActive(false);
        Transform classeSelezionataTransform = contentClassi.Find(idClasseSelezionata);
        classeSelezionataTransform.GetComponent<Button>().enabled = true;
        classeSelezionataTransform.GetChild(2).GetComponent<Image>().enabled = false;

        listaStudentiSquadraRossa = new List<Studente>();
        listaStudentiSquadraAzzurra = new List<Studente>();
        foreach (Studente studente in listaStudenti)
        {
            if (studente.idClasse == idClasseSelezionata)
            {
                GameObject gameObjectStudente = Instantiate(PrefabStudenteSquadra);
                gameObjectStudente.name = studente.Id;
                gameObjectStudente.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = studente.Nome + " " + studente.Cognome;
                // Rows go under the parent of the challenges button, after its first three
                // children, which is where IndietroButtonClick and AssegnazioneCasuale look for
                // them.
                gameObjectStudente.transform.SetParent(pannelloSfideButton.transform.parent);
                gameObjectStudente.transform.localScale = Vector3.one;
                // Red toggle. When ticked, the student joins the red list and a red card is added
                // to the red column; clicking that card removes it and unticks the toggle. A
                // student already in the azure column is taken out of it, so each student sits in
                // one team at most. When unticked, the red card is removed if present.
                gameObjectStudente.transform.GetChild(1).GetComponent<Toggle>().onValueChanged.AddListener(delegate
                {
                    GetComponent<AudioSource>().Play();
                    if (gameObjectStudente.transform.GetChild(1).GetComponent<Toggle>().isOn)
                    {
                        listaStudentiSquadraRossa.Add(studente);
                        GameObject gameObject = Instantiate(PrefabStudente);
                        gameObject.name = studente.Id;
                        gameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                        gameObject.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = studente.Nome + " " + studente.Cognome;
                        string sesso = "-";
                        if (studente.Sesso == 1)
                            sesso = "Maschio";
                        else if (studente.Sesso == 2)
                            sesso = "Femmina";
                        gameObject.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + sesso;
                        string età = "-";
                        if (studente.Data_n != "")
                            età = ((new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(studente.Data_n))).Year - 1).ToString();
                        gameObject.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;
                        gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + studente.Sesso);
                        gameObject.transform.SetParent(scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                        gameObject.transform.localScale = Vector3.one;
                        gameObject.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            GetComponent<AudioSource>().Play();
                            // Cards in each column are named by student Id, so Find locates the
                            // one to remove.
                            Destroy(scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id).gameObject);
                            listaStudentiSquadraRossa.Remove(studente);
                            gameObjectStudente.transform.GetChild(1).GetComponent<Toggle>().isOn = false;
                        });
                        if (scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id))
                        {
                            Destroy(scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id).gameObject);
                            listaStudentiSquadraAzzurra.Remove(studente);
                        }
                    }
                    else if (scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id))
                    {
                        listaStudentiSquadraRossa.Remove(studente);
                        Destroy(scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id).gameObject);
                    }
                });
                // Azure toggle, the mirror of the red one with the columns swapped.
                gameObjectStudente.transform.GetChild(2).GetComponent<Toggle>().onValueChanged.AddListener(delegate
                {
                    GetComponent<AudioSource>().Play();
                    if (gameObjectStudente.transform.GetChild(2).GetComponent<Toggle>().isOn)
                    {
                        listaStudentiSquadraAzzurra.Add(studente);
                        GameObject gameObject = Instantiate(PrefabStudente);
                        gameObject.name = studente.Id;
                        gameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(0, 176, 240, 255);
                        gameObject.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = studente.Nome + " " + studente.Cognome;
                        string sesso = "-";
                        if (studente.Sesso == 1)
                            sesso = "Maschio";
                        else if (studente.Sesso == 2)
                            sesso = "Femmina";
                        gameObject.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + sesso;
                        string età = "-";
                        if (studente.Data_n != "")
                            età = ((new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(studente.Data_n))).Year - 1).ToString();
                        gameObject.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;
                        gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + studente.Sesso);
                        gameObject.transform.SetParent(scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0));
                        gameObject.transform.localScale = Vector3.one;
                        gameObject.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            GetComponent<AudioSource>().Play();
                            Destroy(scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id).gameObject);
                            listaStudentiSquadraAzzurra.Remove(studente);
                            gameObjectStudente.transform.GetChild(2).GetComponent<Toggle>().isOn = false;
                        });
                        if (scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id))
                        {
                            listaStudentiSquadraRossa.Remove(studente);
                            Destroy(scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id).gameObject);
                        }
                    }
                    else if (scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id))
                    {
                        listaStudentiSquadraAzzurra.Remove(studente);
                        Destroy(scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).Find(studente.Id).gameObject);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Starts the challenge only when each team has at least one student. It passes the class year
    /// and level to GestoreDisciplineScolasticheSfida and sets both scores to zero before loading
    /// its scene.
    /// </summary>
    private void confermaSquadre()
    {
        if (listaStudentiSquadraRossa.Count == 0 || listaStudentiSquadraAzzurra.Count == 0)
        {
            MostraToast("Ogni squadra deve contenere almeno uno studente");
        }
        else
        {
            GestoreDisciplineScolasticheSfida.anno = listaClassi.Find(x => x.Id == idClasseSelezionata).Anno;
            GestoreDisciplineScolasticheSfida.ordinamento = listaClassi.Find(x => x.Id == idClasseSelezionata).Ordinamento;
            GestoreDisciplineScolasticheSfida.puntirosso = GestoreDisciplineScolasticheSfida.puntiazzurro = 0;
            StartCoroutine(ApriScena("DisciplineScolasticheSfida"));
        }
    }

    /// <summary>
    /// Splits the class at random. Both columns are emptied and every toggle unticked first, which
    /// through the toggle listeners takes the students out of the team lists. Each row from index 3
    /// then ticks red or azure at random, since Random.Range(1, 3) returns 1 or 2.
    /// </summary>
    private void AssegnazioneCasuale()
    {
        foreach (Transform item in scenaCreaSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0))
            Destroy(item.gameObject);
        foreach (Transform item in scenaCreaSquadre.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0))
            Destroy(item.gameObject);
        foreach (Toggle item in pannelloSfideButton.transform.parent.GetComponentsInChildren<Toggle>())
        {
            if (item.isOn)
                item.isOn = false;
        }

        for (int i = 3; i < pannelloSfideButton.transform.parent.childCount; i++)
        {
            // On the last row, if one team is still empty the student goes there, so with two or
            // more rows both teams end up with somebody. With three students drawn red, red, the
            // third is sent to azure.
            if (i == pannelloSfideButton.transform.parent.childCount - 1 && (listaStudentiSquadraRossa.Count == 0 || listaStudentiSquadraAzzurra.Count == 0))
            {
                if (listaStudentiSquadraRossa.Count == 0)
                {
                    pannelloSfideButton.transform.parent.GetChild(i).GetChild(1).GetComponent<Toggle>().isOn = true;
                }
                else if (listaStudentiSquadraAzzurra.Count == 0)
                {
                    pannelloSfideButton.transform.parent.GetChild(i).GetChild(2).GetComponent<Toggle>().isOn = true;
                }
            }
            else
            {
                // Ticking the toggle fires its listener at once, so the team lists are already up
                // to date when the last row checks them.
                pannelloSfideButton.transform.parent.GetChild(i).GetChild(UnityEngine.Random.Range(1, 3)).GetComponent<Toggle>().isOn = true;
            }
        }
    }

    /// <summary>
    /// Prepares the class editor. It un-highlights the selected class card but keeps its id, then
    /// lists every student without a class as an unhighlighted card. For an edit, SelezionaClasse
    /// has already added the class's own members ahead of these.
    /// </summary>
    private IEnumerator ApriScenaCreaModificaClasse()
    {
        if (!string.IsNullOrEmpty(idClasseSelezionata))
        {
            Transform classeSelezionataTransform = contentClassi.Find(idClasseSelezionata);
            classeSelezionataTransform.GetChild(2).GetComponent<Image>().enabled = false;
            classeSelezionataTransform.GetComponent<Button>().enabled = true;
        }

        foreach (Studente studente in listaStudenti)
        {
            if (string.IsNullOrEmpty(studente.IdClasse))
            {
                GameObject gameObjectNuovoStudente = Instantiate(PrefabStudente);
                gameObjectNuovoStudente.name = studente.Id;
                gameObjectNuovoStudente.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = studente.Nome + " " + studente.Cognome;
                string sesso = "-";
                if (studente.Sesso == 1)
                    sesso = "Maschio";
                else if (studente.Sesso == 2)
                    sesso = "Femmina";
                gameObjectNuovoStudente.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + sesso;
                string età = "-";
                if (studente.Data_n != "")
                    età = ((new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(studente.Data_n))).Year - 1).ToString();
                gameObjectNuovoStudente.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;
                gameObjectNuovoStudente.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + studente.Sesso);

                // Same click behaviour as the member cards: the highlight and the id in
                // listaStudentiNuovaClasse change together.
                gameObjectNuovoStudente.GetComponent<Button>().onClick.AddListener(() =>
                {
                    GetComponent<AudioSource>().Play();
                    if (gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled == true)
                    {
                        listaStudentiNuovaClasse.Remove(studente.Id);
                        gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled = false;
                    }
                    else
                    {
                        listaStudentiNuovaClasse.Add(studente.Id);
                        gameObjectNuovoStudente.transform.GetChild(2).GetComponent<Image>().enabled = true;
                    }
                });

                gameObjectNuovoStudente.transform.SetParent(contentStudentiNuovaClasse);
                gameObjectNuovoStudente.transform.localScale = Vector3.one;
            }
        }
        nuovoStudenteButton.transform.SetAsLastSibling();
        // Same scrollbar check as for the main grids, with the editor list one level deeper in the
        // hierarchy.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentStudentiNuovaClasse.parent.parent.parent.parent.GetComponent<RectTransform>());
        yield return new WaitForEndOfFrame();
        if (contentStudentiNuovaClasse.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf == true)
        {
            contentStudentiNuovaClasse.GetComponent<GridLayoutGroup>().cellSize = new Vector2(284, 80);
        }
        primariaButton.gameObject.SetActive(false);
        secondariaButton.gameObject.SetActive(false);
        bottoni.Play();
        // The editor replaces the challenges panel only after the list is built and a click sound
        // has started.
        yield return new WaitForSeconds(0.05f);
        scenaSfide.SetActive(false);
        indietroButton.gameObject.SetActive(true);
        scenaCreaClasse.SetActive(true);
    }

    //CHIAMATE API

    private IEnumerator CreaClasse()
    {
        // Saves the class editor. It requires school, section, year and level, and at least two
        // ticked students. It then checks the connection and sends the class to the service,
        // creating it when no class is selected and patching the selected one otherwise.
        yield return new WaitForSeconds(0.05f);
        if (campoScuola.text == "" || campoSezione.text == "" || campoAnno.value == 0 || campoOrdinamento.value == 0)
        {
            MostraToast("È necessario compilare tutti i campi");
        }
        else if (listaStudentiNuovaClasse.Count < 2)
        {
            MostraToast("È necessario selezionare almeno due studenti");
        }
        else
        {
            bool connected = false;
            // The callback only sets a local flag, which is read after the check coroutine has
            // finished.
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
                // Create posts to the collection address; edit appends the operator id and the
                // class id.
                var client = new RestClient(string.IsNullOrEmpty(idClasseSelezionata) ? "https://apps.school-app.example/ted/classe/autism" : "https://apps.school-app.example/ted/classe/autism/" + PlayerPrefs.GetString("idUtente") + "/" + idClasseSelezionata);
                var request = new RestRequest("", string.IsNullOrEmpty(idClasseSelezionata) ? Method.Post : Method.Patch);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("x-app-ted", "");
                // The authorization header is the token saved in PlayerPrefs.
                request.AddHeader("authorization", PlayerPrefs.GetString("token"));
                // Both bodies carry the chosen option texts and the ticked ids joined by commas;
                // the create body also names the operator.
                var body = string.IsNullOrEmpty(idClasseSelezionata) ? $@"{{
    ""operator_id"": ""{PlayerPrefs.GetString("idUtente")}"",
    ""scuola"": ""{campoScuola.text}"",
    ""anno"": ""{campoAnno.options[campoAnno.value].text}"",
    ""ordinamento"": ""{campoOrdinamento.options[campoOrdinamento.value].text}"",
    ""sezione"": ""{campoSezione.text}"",
    ""users"": [{string.Join(",", listaStudentiNuovaClasse)}]
}}" : $@"{{
    ""scuola"": ""{campoScuola.text}"",
    ""anno"": ""{campoAnno.options[campoAnno.value].text}"",
    ""ordinamento"": ""{campoOrdinamento.options[campoOrdinamento.value].text}"",
    ""sezione"": ""{campoSezione.text}"",
    ""users"": [{string.Join(",", listaStudentiNuovaClasse)}]
}}";
                request.AddParameter("application/json", body, ParameterType.RequestBody);
                // The request runs as a Task and the coroutine polls until it completes, so the
                // frame loop keeps running meanwhile.
                Task<RestResponse> t = client.ExecuteAsync(request);
                yield return new WaitUntil(() => t.IsCompleted);
                RestResponse response = t.Result;
                yield return new WaitUntil(() => t.IsCompleted);
                if (response.IsSuccessful)
                {
                    // New class: the id in the response names both the card and the Classe, and
                    // becomes the IdClasse of every ticked student.
                    if (string.IsNullOrEmpty(idClasseSelezionata))
                    {
                        var nuovaClasse = Instantiate(PrefabClasse);
                        JObject o = JObject.Parse(response.Content);
                        foreach (var studenteClasse in listaStudentiNuovaClasse)
                        {
                            listaStudenti.Find(x => x.Id == studenteClasse).IdClasse = o["id"].ToString();
                        }
                        nuovaClasse.name = o["id"].ToString();
                        nuovaClasse.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = campoScuola.text;
                        nuovaClasse.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Classe </b>" + campoAnno.options[campoAnno.value].text + campoSezione.text;
                        nuovaClasse.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Studenti </b>" + listaStudentiNuovaClasse.Count;
                        // Sets the hidden level text that filtraClassi reads: "2" for Secondaria,
                        // otherwise "1".
                        if (campoOrdinamento.options[campoOrdinamento.value].text == "Secondaria")
                            nuovaClasse.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text = "2";
                        else nuovaClasse.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text = "1";
                        Classe nuovoClasse = new()
                        {
                            Id = o["id"].ToString(),
                            Scuola = campoScuola.text,
                            Sezione = campoSezione.text,
                            Ordinamento = campoOrdinamento.options[campoOrdinamento.value].text,
                            Anno = campoAnno.options[campoAnno.value].text
                        };
                        nuovaClasse.GetComponent<Button>().onClick.AddListener(() => { SelezionaClasse(nuovoClasse); });
                        // The Classe keeps listaStudentiNuovaClasse itself. IndietroButtonClick
                        // below replaces the field with a new list, so the stored one is not
                        // changed again.
                        nuovoClasse.ListaIdUtenti = listaStudentiNuovaClasse;
                        listaClassi.Add(nuovoClasse);
                        nuovaClasse.transform.SetParent(contentClassi);
                        nuovaClasse.transform.localScale = Vector3.one;
                        // The new-class button is moved back to the end after the new card is
                        // appended.
                        nuovaClasseButton.transform.SetAsLastSibling();
                        LayoutRebuilder.ForceRebuildLayoutImmediate(contentClassi.parent.parent.parent.GetComponent<RectTransform>());
                        yield return new WaitForEndOfFrame();
                        if (contentClassi.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf == true)
                        {
                            contentClassi.GetComponent<GridLayoutGroup>().cellSize = new Vector2(284, 80);
                        }
                        PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));
                    }
                    else
                    {
                        // Edit: updates the stored Classe and its card in place, then gives every
                        // ticked student this class and clears the class of members that were
                        // unticked.
                        Classe classeModificata = listaClassi.Find(x => x.Id == idClasseSelezionata);
                        classeModificata.Scuola = campoScuola.text;
                        classeModificata.Sezione = campoSezione.text;
                        classeModificata.Ordinamento = campoOrdinamento.options[campoOrdinamento.value].text;
                        classeModificata.Anno = campoAnno.options[campoAnno.value].text;
                        classeModificata.ListaIdUtenti = listaStudentiNuovaClasse;
                        PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));
                        GameObject classeModificataTransform = contentClassi.Find(idClasseSelezionata).gameObject;
                        classeModificataTransform.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = campoScuola.text;
                        classeModificataTransform.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Classe </b>" + campoAnno.options[campoAnno.value].text + campoSezione.text;
                        classeModificataTransform.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Studenti </b>" + listaStudentiNuovaClasse.Count;
                        if (campoOrdinamento.options[campoOrdinamento.value].text == "Secondaria")
                            classeModificataTransform.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text = "2";
                        else classeModificataTransform.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text = "1";
                        foreach (string studenteClasse in listaStudentiNuovaClasse)
                        {
                            listaStudenti.Find(x => x.Id == studenteClasse).IdClasse = classeModificata.Id;
                        }
                        // Old members A, B and C with A, C and D ticked give D this class and
                        // leave B with none.
                        foreach (string studenteClasse in listaStudentiVecchiaClasse)
                        {
                            if (!listaStudentiNuovaClasse.Contains(studenteClasse))
                            {
                                listaStudenti.Find(x => x.Id == studenteClasse).IdClasse = null;
                            }
                        }
                    }
                    // Students are written in both branches, since their IdClasse changed either
                    // way.
                    PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
                    caricamento.SetActive(false);
                    // Leaves the class editor through the same path as the back button.
                    IndietroButtonClick();
                }
                else
                {
                    Debug.Log(response.Content);
                    caricamento.SetActive(false);
                    string errore = "Creazione classe fallita";
                    // Unauthorized responses use the message that makes MostraToast log out.
                    if (response.StatusCode.ToString() == "Unauthorized")
                    {
                        errore = "Sessione scaduta, Logout.";
                    }
                    MostraToast(errore);
                }
            }
        }
    }

    /// <summary>
    /// Saves the student form. Fields are checked in order: all filled with a sex chosen, names of
    /// at least 3 characters, then a date of at least 10 characters with three slash-separated
    /// parts. The calendar checks run only after the connection check.
    /// </summary>
    private IEnumerator ConfermaCreaModificaStudente()
    {
        yield return new WaitForSeconds(0.05f);
        if (campoNome.text == "" || campoCognome.text == "" || campoDataDiNascita.text == "" || campoSesso.value == 0)
        {
            MostraToast("Per confermare è necessario compilare tutti i campi");
        }
        else if (campoNome.text.Length < 3)
        {
            MostraToast("Nome non valido");
        }
        else if (campoCognome.text.Length < 3)
        {
            MostraToast("Cognome non valido");
        }
        else if (campoDataDiNascita.text.Length < 10 || campoDataDiNascita.text.Split('/').Length != 3)
        {
            MostraToast("Data non valida");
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
                // Parts are day, month and year, in the order the date field builds them.
                int day = int.Parse(campoDataDiNascita.text.Split('/')[0]);
                int month = int.Parse(campoDataDiNascita.text.Split('/')[1]);
                int year = int.Parse(campoDataDiNascita.text.Split('/')[2]);
                // Checks run left to right, so the month is known to be 1 to 12 and the year at
                // least 1900 before DaysInMonth is called. For 31/02/2020, 31 exceeds the 29 days
                // of that February and the date is refused. A date later than now is refused too.
                if (day < 1 || day > 31 || month < 1 || month > 12 || year < 1900 || day > DateTime.DaysInMonth(year, month) || DateTime.Parse(campoDataDiNascita.text) > DateTime.Now)
                {
                    MostraToast("Data non valida");
                }
                else
                {
                    // No selected student means a new one: a POST, then a card built from the form
                    // and the id returned under user.id.
                    if (string.IsNullOrEmpty(idStudenteSelezionato))
                    {
                        caricamento.SetActive(true);
                        var client = new RestClient("https://apps.school-app.example/ted/user");
                        var request = new RestRequest("", Method.Post);
                        request.AddHeader("Content-Type", "application/json");
                        request.AddHeader("x-app-ted", "");
                        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
                        // gender is the text of the bool (campoSesso.value == 2). birthDate is
                        // reformatted as yyyy-MM-dd, while Data_n keeps the typed text.
                        string body = $@"{{
    ""firstName"": ""{campoNome.text}"",
    ""lastName"": ""{campoCognome.text}"",
    ""gender"": ""{(campoSesso.value == 2)}"",
    ""birthDate"": ""{DateTime.Parse(campoDataDiNascita.text).ToString("yyyy-MM-dd")}""
}}";
                        request.AddParameter("application/json", body, ParameterType.RequestBody);
                        Task<RestResponse> t = client.ExecuteAsync(request);
                        yield return new WaitUntil(() => t.IsCompleted);
                        RestResponse response = t.Result;
                        yield return new WaitUntil(() => t.IsCompleted);
                        if (response.IsSuccessful)
                        {
                            JObject o = JObject.Parse(response.Content);
                            GameObject nuovoStudente = Instantiate(PrefabStudente);
                            Studente nuovoStudenteLocale = new();
                            // The same service id names the card and the local record, keeping the
                            // Find lookups valid.
                            nuovoStudente.name = nuovoStudenteLocale.Id = o["user"]["id"].ToString();
                            nuovoStudenteLocale.Nome = campoNome.text;
                            nuovoStudenteLocale.Cognome = campoCognome.text;
                            nuovoStudenteLocale.Sesso = campoSesso.value;
                            nuovoStudenteLocale.Data_n = campoDataDiNascita.text;
                            listaStudenti.Add(nuovoStudenteLocale);
                            // The cache is written as soon as the student is added, before the
                            // card is finished.
                            PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
                            nuovoStudente.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = nuovoStudenteLocale.Nome + " " + nuovoStudenteLocale.Cognome;
                            // Validation made sure a sex was chosen, so any value other than 1
                            // shows Femmina.
                            nuovoStudente.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + (nuovoStudenteLocale.Sesso == 1 ? "Maschio" : "Femmina");
                            int età = (new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(nuovoStudenteLocale.Data_n))).Year - 1;
                            nuovoStudente.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;
                            nuovoStudente.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + campoSesso.value);
                            nuovoStudente.transform.SetParent(contentStudenti);
                            nuovoStudenteButton.transform.SetAsLastSibling();
                            nuovoStudente.GetComponent<Button>().onClick.AddListener(() => { SelezionaStudente(nuovoStudenteLocale); });
                            nuovoStudente.transform.localScale = Vector3.one;
                            // The grid is activated before the frame wait so the scrollbar check
                            // sees its real layout.
                            scenaStudenti.SetActive(true);
                            yield return new WaitForEndOfFrame();
                            if (contentStudenti.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf == true)
                            {
                                contentStudenti.GetComponent<GridLayoutGroup>().cellSize = new Vector2(284, 80);
                            }
                            caricamento.SetActive(false);
                            IndietroButtonClick();
                        }
                        else
                        {
                            Debug.Log(response.Content);
                            caricamento.SetActive(false);
                            string errore = "Registrazione studente fallita";
                            if (response.StatusCode.ToString() == "Unauthorized")
                            {
                                errore = "Sessione scaduta, Logout.";
                            }
                            MostraToast(errore);
                        }
                    }
                    else
                    {
                        // Edit: if all four fields match the stored student, nothing is sent.
                        Studente studenteModificabile = listaStudenti.Find(x => x.Id == idStudenteSelezionato);
                        if (campoNome.text == studenteModificabile.Nome && campoCognome.text == studenteModificabile.Cognome && campoSesso.value == studenteModificabile.Sesso && campoDataDiNascita.text == studenteModificabile.Data_n)
                        {
                            MostraToast("Nessun campo è stato cambiato");
                        }
                        else
                        {
                            caricamento.SetActive(true);
                            var client = new RestClient("https://apps.school-app.example/ted/user/" + idStudenteSelezionato);
                            var request = new RestRequest("", Method.Patch);
                            request.AddHeader("Content-Type", "application/json");
                            request.AddHeader("x-app-ted", "");
                            request.AddHeader("authorization", PlayerPrefs.GetString("token"));
                            string body = $@"{{
    ""firstName"": ""{campoNome.text}"",
    ""lastName"": ""{campoCognome.text}"",
    ""gender"": ""{(campoSesso.value == 2)}"",
    ""birthDate"": ""{DateTime.Parse(campoDataDiNascita.text).ToString("yyyy-MM-dd")}""
}}";
                            request.AddParameter("application/json", body, ParameterType.RequestBody);
                            RestResponse response = null;
                            // The request is awaited inside Task.Run and its result copied to a
                            // local; the coroutine waits on that Task.
                            Task t = Task.Run(async () =>
                            {
                                RestResponse res = await client.ExecuteAsync(request);
                                response = res;
                            });
                            yield return new WaitUntil(() => t.IsCompleted);
                            if (response.IsSuccessful)
                            {
                                Transform studenteSelezionatoTransform = contentStudenti.Find(idStudenteSelezionato);
                                // The form values are read once and used for both the card and the
                                // stored student.
                                string a = campoNome.text;
                                string b = campoCognome.text;
                                int c = campoSesso.value;
                                string d = campoSesso.value == 1 ? "Maschio" : "Femmina";
                                string e = campoDataDiNascita.text;
                                studenteSelezionatoTransform.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = a + " " + b;
                                studenteSelezionatoTransform.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + d;
                                int età = (new DateTime(1, 1, 1) + (DateTime.UtcNow - DateTime.Parse(e))).Year - 1;
                                studenteSelezionatoTransform.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;
                                studenteSelezionatoTransform.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + campoSesso.value);
                                // Found through the card name, which is the selected Id, so this
                                // is the same record compared above.
                                Studente studenteModificato = listaStudenti.Find(x => x.Id == studenteSelezionatoTransform.name);
                                studenteModificato.Nome = a;
                                studenteModificato.Cognome = b;
                                studenteModificato.Sesso = c;
                                studenteModificato.Data_n = e;
                                PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
                                // The card's listener is rebound to the updated student so a later
                                // edit prefills the new values.
                                studenteSelezionatoTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                                studenteSelezionatoTransform.GetComponent<Button>().onClick.AddListener(() => { SelezionaStudente(studenteModificato); });
                                // The selection is cleared before going back, so the form reopens
                                // in create mode.
                                DeselezionaStudente();
                                caricamento.SetActive(false);
                                IndietroButtonClick();
                            }
                            else
                            {
                                caricamento.SetActive(false);
                                string errore = "Modifica studente fallita";
                                if (response.StatusCode.ToString() == "Unauthorized")
                                {
                                    errore = "Sessione scaduta, Logout.";
                                }
                                MostraToast(errore);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Titles the pop-up with the selected student's name, then after 0.05 s darkens the background
    /// and shows it.
    /// </summary>
    private IEnumerator ApriPopupStudenteSelezionato()
    {
        popUpStudenteSelezionato.transform.GetChild(0).GetComponent<Text>().text = listaStudenti.Find(x => x.Id == idStudenteSelezionato).Nome + " " +
                                                                                   listaStudenti.Find(x => x.Id == idStudenteSelezionato).Cognome;
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpStudenteSelezionato.SetActive(true);
    }

    /// <summary>
    /// The title is the class year and section separated by a space.
    /// </summary>
    private IEnumerator ApriPopupClasseSelezionata()
    {
        popUpClasseSelezionata.transform.GetChild(0).GetComponent<Text>().text = listaClassi.Find(x => x.Id == idClasseSelezionata).Anno + " " +
                                                                                 listaClassi.Find(x => x.Id == idClasseSelezionata).Sezione;
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpClasseSelezionata.SetActive(true);
    }

    /// <summary>
    /// In the student grid only the six student sort options, children 0 to 5, are shown and
    /// children 6 to 13 are hidden. Elsewhere the options are left as they were.
    /// </summary>
    private IEnumerator ApriPopupOrdina()
    {
        if (scenaStudenti.activeSelf)
        {
            popUpOrdina.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Ordina studenti";
            popUpOrdina.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            popUpOrdina.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            popUpOrdina.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            popUpOrdina.transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
            popUpOrdina.transform.GetChild(1).GetChild(4).gameObject.SetActive(true);
            popUpOrdina.transform.GetChild(1).GetChild(5).gameObject.SetActive(true);
            popUpOrdina.transform.GetChild(1).GetChild(6).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(7).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(8).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(9).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(10).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(11).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(12).gameObject.SetActive(false);
            popUpOrdina.transform.GetChild(1).GetChild(13).gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpOrdina.SetActive(true);
    }

    /// <summary>
    /// A class with exactly two members would fall below the two-student minimum that CreaClasse
    /// enforces, so deleting one of its members asks to delete the class as well.
    /// </summary>
    private void GestioneEliminazioneStudente()
    {
        if (listaClassi.Find(c => c.ListaIdUtenti.Contains(idStudenteSelezionato) && c.ListaIdUtenti.Count == 2) != null)
        {
            StartCoroutine(ApriPopupEliminaStudenteEClasse());
        }
        else
        {
            StartCoroutine(ApriPopupEliminaStudente());
        }
    }

    /// <summary>
    /// Shows the confirmation naming the class and rebinds the confirm button, child 2, so only
    /// this deletion runs. RemoveAllListeners stops handlers left by earlier pop-ups from firing
    /// too.
    /// </summary>
    private IEnumerator ApriPopupEliminaStudenteEClasse()
    {
        popUpStudenteSelezionato.SetActive(false);
        Classe classe = listaClassi.Find(c => c.ListaIdUtenti.Contains(idStudenteSelezionato) && c.ListaIdUtenti.Count == 2);
        popUpEliminazioneRimozione.transform.GetChild(0).GetComponent<Text>().text = "Sei sicuro di voler\neliminare questo studente?" + "\nVerrà eliminata anche la classe: " + classe.Anno + classe.Sezione;
        popUpEliminazioneRimozione.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        // The class found here is captured by the lambda and passed on, so the deletion uses it
        // even after the selection changes.
        popUpEliminazioneRimozione.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaStudenteClasse(classe)));
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpEliminazioneRimozione.SetActive(true);
    }

    /// <summary>
    /// Plain student deletion confirmation, with the confirm listener replaced in the same way.
    /// </summary>
    private IEnumerator ApriPopupEliminaStudente()
    {
        popUpStudenteSelezionato.SetActive(false);
        popUpEliminazioneRimozione.transform.GetChild(0).GetComponent<Text>().text = "Sei sicuro di voler\neliminare questo studente?";
        popUpEliminazioneRimozione.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpEliminazioneRimozione.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaStudente()));
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpEliminazioneRimozione.SetActive(true);
    }

    /// <summary>
    /// Class deletion confirmation, with the same rebinding of the confirm button.
    /// </summary>
    private IEnumerator ApriPopupEliminaClasse()
    {
        popUpClasseSelezionata.SetActive(false);
        popUpEliminazioneRimozione.transform.GetChild(0).GetComponent<Text>().text = "Sei sicuro di voler\neliminare questa classe?";
        popUpEliminazioneRimozione.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpEliminazioneRimozione.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaClasse()));
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpEliminazioneRimozione.SetActive(true);
    }

    //il primo criterio a 0 è per Nome - secondo 1 è per Cognome - terzo 2 è per Età
    private void OrdinaStudenti(int criterio, bool Ascending)
    {
        // Reorders the cards without rebuilding them. Each student, in sorted order, is moved to
        // index childCount - 2, the slot just before the last child, the add button. Each move
        // pushes the earlier ones up, so the sorted order builds in front of the button: with A,
        // B, C, button and order C, A, B, C stays at 2, A moves to 2 giving B, C, A, button, and B
        // moves to 2 giving C, A, B, button.
        int indiceNuovaClasseButton = contentStudenti.childCount - 2;
        if (criterio == 0)
        {
            if (Ascending)
            {
                // Equal first names fall back to the surname. In the descending branch both keys
                // are reversed.
                foreach (var studente in listaStudenti.OrderBy(x => x.Nome).ThenBy(x => x.Cognome).ToList())
                {
                    contentStudenti.Find(studente.Id).SetSiblingIndex(indiceNuovaClasseButton);
                }
            }
            else
            {
                foreach (var studente in listaStudenti.OrderByDescending(x => x.Nome).ThenByDescending(x => x.Cognome).ToList())
                {
                    contentStudenti.Find(studente.Id).SetSiblingIndex(indiceNuovaClasseButton);
                }
            }
        }
        else if (criterio == 1)
        {
            if (Ascending)
            {
                // Surname first, with the first name as the tie-break.
                foreach (var studente in listaStudenti.OrderBy(x => x.Cognome).ThenBy(x => x.Nome).ToList())
                {
                    contentStudenti.Find(studente.Id).SetSiblingIndex(indiceNuovaClasseButton);
                }
            }
            else
            {
                foreach (var studente in listaStudenti.OrderByDescending(x => x.Cognome).ThenByDescending(x => x.Nome).ToList())
                {
                    contentStudenti.Find(studente.Id).SetSiblingIndex(indiceNuovaClasseButton);
                }
            }
        }
        else
        {
            if (Ascending)
            {
                // Data_n is stored as typed, day/month/year, and ordered as the date it names. The
                // birth date is used as the primary key and the first name only breaks ties.
                foreach (var studente in listaStudenti.OrderBy(x => x.Data_n == "" ? DateTime.MinValue : DateTime.Parse(x.Data_n)).ThenBy(x => x.Nome).ToList())
                {
                    contentStudenti.Find(studente.Id).SetSiblingIndex(indiceNuovaClasseButton);
                }
            }
            else
            {
                // Descending puts the latest birth date first, that is the youngest first.
                // Students without a date count as DateTime.MinValue and come last.
                foreach (var studente in listaStudenti.OrderByDescending(x => x.Data_n == "" ? DateTime.MinValue : DateTime.Parse(x.Data_n)).ThenByDescending(x => x.Nome).ToList())
                {
                    contentStudenti.Find(studente.Id).SetSiblingIndex(indiceNuovaClasseButton);
                }
            }
        }
        // Closes the sort pop-up.
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Deletes the selected student on the service, then locally: the list entry, the cached JSON,
    /// the card, and the id in any class that listed it, with that class's member count updated.
    /// </summary>
    private IEnumerator EliminaStudente()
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
            caricamento.SetActive(true);
            var client = new RestClient("https://apps.school-app.example/ted/user/" + idStudenteSelezionato);
            var request = new RestRequest("", Method.Delete);
            request.AddHeader("authorization", PlayerPrefs.GetString("token"));
            request.AddHeader("x-app-ted", "");
            RestResponse response = null;
            Task t = Task.Run(async () =>
            {
                RestResponse res = await client.ExecuteAsync(request);
                response = res;
            });
            yield return new WaitUntil(() => t.IsCompleted);
            if (response.IsSuccessful)
            {
                listaStudenti.Remove(listaStudenti.Find(x => x.Id == idStudenteSelezionato));
                PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
                Destroy(contentStudenti.Find(idStudenteSelezionato).gameObject);
                // The id is copied before the selection is cleared, because the class lookup below
                // still needs it.
                string idStudenteEliminato = idStudenteSelezionato;
                idStudenteSelezionato = null;
                Debug.Log(PlayerPrefs.GetString("listaClassi"));
                // Only the first class listing the id is updated.
                var classeEliminata = listaClassi.Find(x => x.ListaIdUtenti.Contains(idStudenteEliminato));
                Debug.Log(idStudenteEliminato);
                if (classeEliminata != null)
                {
                    Debug.Log(classeEliminata.Id);
                    classeEliminata.ListaIdUtenti.Remove(idStudenteEliminato);
                    contentClassi.Find(classeEliminata.Id).transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Studenti </b>" + classeEliminata.ListaIdUtenti.Count;
                    PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));
                }
                // After 0.2 s, if the grid no longer needs a scrollbar, cells go back to 290 wide.
                yield return new WaitForSeconds(0.2f);
                if (!contentStudenti.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf)
                {
                    contentStudenti.GetComponent<GridLayoutGroup>().cellSize = new Vector2(290, 80);
                }
                StartCoroutine(WaitChiudi());
            }
            else
            {
                string errore = "Eliminazione studente fallita";
                if (response.StatusCode.ToString() == "Unauthorized")
                {
                    errore = "Sessione scaduta, Logout.";
                }
                MostraToast(errore);
            }
            // The overlay is hidden on both outcomes.
            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// Deletes the selected class on the service. On success the record and card are removed, the
    /// selection is cleared and the grid width is restored as for students; on failure only a toast
    /// is shown.
    /// </summary>
    private IEnumerator EliminaClasse()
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
            caricamento.SetActive(true);
            var client = new RestClient("https://apps.school-app.example/ted/classe/" + PlayerPrefs.GetString("idUtente") + "/" + idClasseSelezionata);
            var request = new RestRequest("", Method.Delete);
            request.AddHeader("authorization", PlayerPrefs.GetString("token"));
            request.AddHeader("x-app-ted", "");
            RestResponse response = null;
            Task t = Task.Run(async () =>
            {
                RestResponse res = await client.ExecuteAsync(request);
                response = res;
            });
            yield return new WaitUntil(() => t.IsCompleted);
            if (response.IsSuccessful)
            {
                // Students of the deleted class become unassigned, so they appear again as
                // selectable when a new class is created. Both lists are written to storage.
                listaClassi.Remove(listaClassi.Find(x => x.Id == idClasseSelezionata));
                foreach (Studente studente in listaStudenti)
                {
                    if (studente.idClasse == idClasseSelezionata)
                    {
                        studente.idClasse = null;
                    }
                }
                PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));
                PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
                Destroy(contentClassi.Find(idClasseSelezionata).gameObject);
                // Cleared after the card is destroyed, since the lookup above needs it.
                idClasseSelezionata = null;
                yield return new WaitForSeconds(0.2f);
                if (!contentClassi.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf)
                {
                    contentClassi.GetComponent<GridLayoutGroup>().cellSize = new Vector2(290, 80);
                }
                StartCoroutine(WaitChiudi());
            }
            else
            {
                string errore = "Eliminazione classe fallita";
                if (response.StatusCode.ToString() == "Unauthorized")
                {
                    errore = "Sessione scaduta, Logout.";
                }
                MostraToast(errore);
            }
            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// Deletes a student and then the two-member class it belongs to. A failed student deletion
    /// stops before the class is touched. A failed class deletion leaves the student removed and
    /// only shows a toast.
    /// </summary>
    private IEnumerator EliminaStudenteClasse(Classe classe)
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
            yield break;
        }

        caricamento.SetActive(true);

        var clientStudente = new RestClient("https://apps.school-app.example/ted/user/" + idStudenteSelezionato);
        var requestStudente = new RestRequest("", Method.Delete);
        requestStudente.AddHeader("authorization", PlayerPrefs.GetString("token"));
        requestStudente.AddHeader("x-app-ted", "");
        RestResponse responseStudente = null;

        Task tStudente = Task.Run(async () =>
        {
            RestResponse res = await clientStudente.ExecuteAsync(requestStudente);
            responseStudente = res;
        });
        yield return new WaitUntil(() => tStudente.IsCompleted);

        if (!responseStudente.IsSuccessful)
        {
            string erroreStudente = "Eliminazione studente fallita";
            if (responseStudente.StatusCode.ToString() == "Unauthorized")
            {
                erroreStudente = "Sessione scaduta, Logout.";
            }
            MostraToast(erroreStudente);
            caricamento.SetActive(false);
            yield break;
        }

        // Student records go first so the class request runs only after the student is gone
        // locally too.
        listaStudenti.Remove(listaStudenti.Find(x => x.Id == idStudenteSelezionato));
        PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
        Destroy(contentStudenti.Find(idStudenteSelezionato).gameObject);
        idStudenteSelezionato = null;

        // The class comes from the parameter captured when the confirmation opened, since the
        // student selection is already cleared.
        var clientClasse = new RestClient("https://apps.school-app.example/ted/classe/" + PlayerPrefs.GetString("idUtente") + "/" + classe.Id);
        var requestClasse = new RestRequest("", Method.Delete);
        requestClasse.AddHeader("authorization", PlayerPrefs.GetString("token"));
        requestClasse.AddHeader("x-app-ted", "");
        RestResponse responseClasse = null;

        Task tClasse = Task.Run(async () =>
        {
            RestResponse res = await clientClasse.ExecuteAsync(requestClasse);
            responseClasse = res;
        });
        yield return new WaitUntil(() => tClasse.IsCompleted);

        if (responseClasse.IsSuccessful)
        {
            listaClassi.Remove(classe);
            foreach (Studente studenteClasse in listaStudenti)
            {
                if (studenteClasse.idClasse == classe.Id)
                {
                    studenteClasse.idClasse = null;
                }
            }
            PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));
            PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));
            // The card is looked up first and destroyed only if found.
            if (contentClassi.Find(classe.Id) != null)
            {
                Destroy(contentClassi.Find(classe.Id).gameObject);
            }
        }
        else
        {
            string erroreClasse = "Eliminazione classe fallita";
            if (responseClasse.StatusCode.ToString() == "Unauthorized")
            {
                erroreClasse = "Sessione scaduta, Logout.";
            }
            MostraToast(erroreClasse);
        }

        // Both grids get the width check, since each may have lost a card.
        yield return new WaitForSeconds(0.2f);

        if (!contentStudenti.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf)
        {
            contentStudenti.GetComponent<GridLayoutGroup>().cellSize = new Vector2(290, 80);
        }
        if (!contentClassi.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.gameObject.activeSelf)
        {
            contentClassi.GetComponent<GridLayoutGroup>().cellSize = new Vector2(290, 80);
        }

        caricamento.SetActive(false);
        StartCoroutine(WaitChiudi());
    }

    //METODI UTILITA'

    private void DeselezionaStudente()
    {
        // Does nothing when no student is selected; otherwise it restores the card's Button and
        // hides its highlight before clearing the id.
        if (!string.IsNullOrEmpty(idStudenteSelezionato))
        {
            Transform studenteSelezionatoTransform = contentStudenti.Find(idStudenteSelezionato);
            studenteSelezionatoTransform.GetComponent<Button>().enabled = true;
            studenteSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
            idStudenteSelezionato = null;
        }
    }

    private void DeselezionaClasse()
    {
        // Same for the class card and idClasseSelezionata.
        if (!string.IsNullOrEmpty(idClasseSelezionata))
        {
            Transform classeSelezionataTransform = contentClassi.Find(idClasseSelezionata);
            classeSelezionataTransform.GetComponent<Button>().enabled = true;
            classeSelezionataTransform.GetChild(2).GetComponent<Image>().enabled = false;
            idClasseSelezionata = null;
        }
    }

    /// <summary>
    /// Sends the logout request synchronously without reading the result, wipes all PlayerPrefs
    /// including the token and cached lists, clears the static selection that would survive the
    /// scene change, and loads the Accesso scene.
    /// </summary>
    private IEnumerator LogOut()
    {
        GetComponent<AudioSource>().Play();
        var client = new RestClient("https://apps.school-app.example/ted/session/logout");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddParameter("application/json", "{\n    \"token\": \"" + PlayerPrefs.GetString("token") + "\"\n}", ParameterType.RequestBody);
        client.Execute(request);
        PlayerPrefs.DeleteAll();
        idStudenteSelezionato = null;
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("Accesso");
    }

    /// <summary>
    /// Formats the birth date while typing. The listener is removed during the rewrite so that
    /// setting text does not re-enter this method, and is added back at the end. A last character
    /// that is neither a digit nor a slash is removed. At length 2 or 5, a slash is appended when
    /// the text grew, and the last character is removed when it shrank, so deleting a slash also
    /// deletes the digit before it.
    /// </summary>
    public void GestisciInserimentoDataDiNascita(string str)
    {
        if (str.Length > 0)
        {
            campoDataDiNascita.onValueChanged.RemoveAllListeners();
            if ((!char.IsDigit(str[^1]) && str[^1] != '/'))
            {
                campoDataDiNascita.text = str.Remove(str.Length - 1);
                campoDataDiNascita.caretPosition = campoDataDiNascita.text.Length;
            }
            else
            {
                if (str.Length == 2 || str.Length == 5)
                {
                    // Typing 1 then 2 gives 12 with prevLength 1, so it becomes 12/. Deleting from
                    // 12/ gives 12 with prevLength 3, so it becomes 1.
                    if (str.Length < prevLength)
                    {
                        campoDataDiNascita.text = str.Remove(str.Length - 1);
                        campoDataDiNascita.caretPosition = campoDataDiNascita.text.Length;
                    }
                    else
                    {
                        campoDataDiNascita.text = str + @"/";
                        campoDataDiNascita.caretPosition = campoDataDiNascita.text.Length;
                    }

                }
            }
            campoDataDiNascita.onValueChanged.AddListener(a => GestisciInserimentoDataDiNascita(campoDataDiNascita.text));
        }
        // Recorded after any rewrite, so the next call compares against the text as shown.
        prevLength = campoDataDiNascita.text.Length;
    }

    /// <summary>
    /// Reports reachability through the callback: false at once when the device has no network,
    /// otherwise a GET to the site, whose error field decides. The loading overlay is shown during
    /// the check and hidden at its end, so callers turn it on again before their own request.
    /// </summary>
    private IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        caricamento.SetActive(true);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }
        else
        {
            UnityWebRequest request = new("https://school-appedu.example");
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
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Opens the default mail client with a prefilled subject after a short delay.
    /// </summary>
    private IEnumerator Contattaci()
    {
        yield return new WaitForSeconds(0.05f);
        Application.OpenURL("mailto:info@school-app.example?subject=Messaggio da EDUard");
    }

    /// <summary>
    /// Shows a message by rewinding and replaying the toast animation. The session-expired text is
    /// also a signal that starts LogOut, so every caller that passes it on an Unauthorized response
    /// ends the session.
    /// </summary>
    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
        if (messaggio == "Sessione scaduta, Logout.")
        {
            StartCoroutine(LogOut());
        }
    }
}
