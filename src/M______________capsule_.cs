/*
 * Drives a Unity menu scene that shows the selected student's name and initials, switches between
 * skill panels with a button animation, and opens tool scenes. Awake looks the student up in the
 * static list of GestoreInterfaccia and wires every button. Start restores the panel stored in the
 * static ultimoPannelloScelto, which survives scene loads. ApriScenaPannello plays the old
 * button's animation backwards, then the new one forwards, and only then swaps the visible scene
 * object. Going back to Interfaccia clears the stored panel, while opening a tool keeps it, so
 * coming back here reopens the same panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GestoreAbilitàStrumentali : MonoBehaviour
{   
    public Button pannelloLetturaButton, pannelloScritturaButton, pannelloCalcoloButton, pannelloProblemSolvingButton, pannelloMetacognizioneButton, pannelloAutonomieButton, pannelloFunzioniEsecutiveButton, pannelloRiassuntoButton, indietroButton;
    public Button tachistoscopioButton, impiccatoButton, comprensioneButton, readerButton, attenzioneButton, memoriaDiLavoroButton, preverbaleButton, countingButton, scribisButton, sentenceCorrector, riordinaButton, carsButton;

    public GameObject caricamento;
    public GameObject scenaLettura, scenaScrittura, scenaCalcolo, scenaProblemSolving, scenaMetacognizione, scenaAutonomie, scenaFunzioniEsecutive, scenaRiassunto;

    public Text siglaProfiloPaziente;
    public Transform nomeECognomeProfiloPaziente;
    
    /// <summary>
    /// Static, so it outlives this scene: null means no panel chosen; otherwise it holds a panel
    /// button's GameObject name, or briefly "Memoria di lavoro" or "Attenzione" while one of those
    /// tools is open.
    /// </summary>
    public static string ultimoPannelloScelto;
    public Image logoEduard;

    /// <summary>
    /// Start sets these two before any click, and ApriScenaPannello depends on them not being null.
    /// </summary>
    private Button ultimoPannelloSceltoButton;
    private GameObject ultimaScenaScelta;

    private Studente studenteSelezionato;

    //questo script si occupa di gestire gli strumenti/scene delle abilità strumentale allo stesso modo che nello script GestoreInterfaccia insieme ai pannelli, ma anche di mostrare lo strumento scelto dall'utente

    private void Awake()
    {
        // Finds the student by the id GestoreInterfaccia stored; Start reads this object's Nome
        // and Cognome.
        studenteSelezionato = GestoreInterfaccia.listaStudenti.Find(x => x.Id == GestoreInterfaccia.idStudenteSelezionato);

        indietroButton.onClick.AddListener(() => ApriScenaInterfaccia());

        pannelloLetturaButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloLetturaButton, scenaLettura)));
        pannelloScritturaButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloScritturaButton, scenaScrittura)));
        pannelloCalcoloButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloCalcoloButton, scenaCalcolo)));
        pannelloProblemSolvingButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloProblemSolvingButton, scenaProblemSolving)));
        pannelloMetacognizioneButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloMetacognizioneButton, scenaMetacognizione)));
        pannelloAutonomieButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloAutonomieButton, scenaAutonomie)));
        pannelloFunzioniEsecutiveButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloFunzioniEsecutiveButton, scenaFunzioniEsecutive)));
        pannelloRiassuntoButton.onClick.AddListener(() => StartCoroutine(ApriScenaPannello(pannelloRiassuntoButton, scenaRiassunto)));

        tachistoscopioButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Tachistoscopio")));
        impiccatoButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Impiccato")));
        comprensioneButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Comprensione")));
        readerButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Reader")));
        // Both working memory and attention load the same "FunzioneEsecutiva" scene, so the static
        // value is set first to tell them apart; Start maps both values back to the
        // FunzioniEsecutive panel.
        memoriaDiLavoroButton.onClick.AddListener(() =>
        {
            ultimoPannelloScelto = "Memoria di lavoro";
            StartCoroutine(ApriScenaStrumento("FunzioneEsecutiva"));
        });
        attenzioneButton.onClick.AddListener(() =>
        {
            ultimoPannelloScelto = "Attenzione";
            StartCoroutine(ApriScenaStrumento("FunzioneEsecutiva"));
        });
        preverbaleButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Preverbale")));
        countingButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Counting")));
        scribisButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Scribis")));
        riordinaButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Autonomie")));
        carsButton.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("Pianificazione")));
        sentenceCorrector.onClick.AddListener(() => StartCoroutine(ApriScenaStrumento("SentenceCorrector")));
    }

    private void Start()
    {
        // The first child shows the name and the second the surname, and each is hidden when
        // empty. The initials are built from the first letters, uppercased: a name starting with
        // "g" and a surname starting with "b" give "GB". If the name is empty, the surname initial
        // is appended to whatever text the label already had.
        if (string.IsNullOrEmpty(studenteSelezionato.Nome))
            nomeECognomeProfiloPaziente.GetChild(0).gameObject.SetActive(false);
        else
        {
            nomeECognomeProfiloPaziente.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = studenteSelezionato.Nome;
            nomeECognomeProfiloPaziente.GetChild(0).gameObject.SetActive(true);
            siglaProfiloPaziente.text = studenteSelezionato.Nome[0].ToString().ToUpper();
        }
        if (string.IsNullOrEmpty(studenteSelezionato.Cognome))
            nomeECognomeProfiloPaziente.GetChild(1).gameObject.SetActive(false);
        else
        {
            nomeECognomeProfiloPaziente.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = studenteSelezionato.Cognome;
            nomeECognomeProfiloPaziente.GetChild(1).gameObject.SetActive(true);
            siglaProfiloPaziente.text += studenteSelezionato.Cognome[0].ToString().ToUpper();
        }

        // Lettura is the default panel, matching the scene layout when no earlier choice exists.
        ultimoPannelloSceltoButton = pannelloLetturaButton;
        ultimaScenaScelta = scenaLettura;

        if (ultimoPannelloScelto != null)
        {
            if (ultimoPannelloScelto == "Memoria di lavoro" || ultimoPannelloScelto == "Attenzione")
                ultimoPannelloScelto = "FunzioniEsecutive";
        }
        //gli strumenti "Memoria di lavoro" e "Attenzione" si aprono dal pannello "Funzioni esecutive", quindi tornando indietro viene mostrato quel pannello

        if (ultimoPannelloScelto == null || ultimoPannelloScelto == pannelloLetturaButton.name)    
            ultimoPannelloScelto = ultimoPannelloSceltoButton.name;     //se l'utente non è mai passato dalla scena dell'interfaccia, non è stato selezionato nessuna abilità strumentale, ovvero è la prima volta che l'utente accede a questa scena ma dall'interfaccia (accedono da qui gli utenti che sono già passati dall'interfaccia e quindi hanno già scelto un'abilità strumentale)
        else
        //in questo lato apro il pannello scelto per ultimo dall'utente insieme alla sua scena
        {
            // The panel button is found by its name among the siblings of the Lettura button. Its
            // scene must be named "Scena" plus that name, among the siblings of scenaLettura.
            Button pannello = pannelloLetturaButton.transform.parent.Find(ultimoPannelloScelto).GetComponent<Button>();
            GameObject scena = scenaLettura.transform.parent.Find("Scena" + ultimoPannelloScelto).gameObject;

            // Reproduces the end state of ApriScenaPannello without animating: the chosen button
            // is disabled and highlighted, and Lettura is re-enabled and faded out.
            pannello.interactable = false;
            pannelloLetturaButton.interactable = true;

            pannello.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-25f, 0f);    //riposiziono il background del bottone scelto

            pannelloLetturaButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 146, 3, 0);     //arancione chiaro trasparente
            pannello.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 146, 3, 255);           //arancione chiaro opaco

            ultimoPannelloSceltoButton = pannello;

            ultimoPannelloScelto = pannello.name;

            // Hides the default Lettura scene before showing the restored one.
            ultimaScenaScelta.SetActive(false);
            scena.SetActive(true);
            ultimaScenaScelta = scena;
        }
    }

    IEnumerator ApriScenaPannello(Button pannelloSceltoButton, GameObject scenaScelta)
    {
        // Disabling the chosen button at once blocks a second click on it while the animation
        // runs.
        pannelloSceltoButton.interactable = false;
        ultimoPannelloSceltoButton.interactable = true;

        // A speed of -1 plays the previous button's highlight animation in reverse.
        ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = -1f;

        // An alpha of 1 means the previous button is fully highlighted, so the reverse play starts
        // from the end of the clip.
        if (ultimoPannelloSceltoButton.transform.GetChild(0).GetComponent<Image>().color.a == 1f)
            ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].length;

        // The new button is set to play forward from the start before its turn comes.
        pannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = 1f;

        pannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = 0f;

        ultimoPannelloSceltoButton.GetComponent<Animation>().Play();

        // Waits for the reverse animation to finish before the new button starts.
        yield return new WaitForSeconds(ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].length);

        // Updated only after the first wait, so the stored state changes partway through the
        // coroutine.
        ultimoPannelloSceltoButton = pannelloSceltoButton;
        ultimoPannelloScelto = pannelloSceltoButton.name;

        // GetComponentInChildren checks the button itself first, so this plays the same Animation
        // that was prepared above.
        pannelloSceltoButton.GetComponentInChildren<Animation>().Play();

        yield return new WaitForSeconds(pannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].length);

        // The scene is swapped only after both clips, roughly their two lengths added together.
        ultimaScenaScelta.SetActive(false);
        scenaScelta.SetActive(true);

        ultimaScenaScelta = scenaScelta;
    }

    void ApriScenaInterfaccia()
    {
        // Clearing the choice makes the next visit start from Lettura.
        ultimoPannelloScelto = null;

        SceneManager.LoadScene("Interfaccia");
    }

    IEnumerator ApriScenaStrumento(string nomeStrumento)
    {
        yield return new WaitForSeconds(0.05f);

        // The load runs in the background and this scene stays visible until it finishes, so the
        // loading overlay is shown meanwhile.
        SceneManager.LoadSceneAsync(nomeStrumento);

        caricamento.SetActive(true);
    }
}
