/*
 * Drives the subject-picker screen of a two-team challenge. Awake shows the static team scores,
 * fills a button list from the CSV text assets found under a Resources path built from the static
 * ordinamento, anno and materia, wires the back and team-summary popups, and adds one card per red
 * and blue student to the summary. Start restores the left-panel subject button remembered in the
 * static ultimoPannelloScelto, and ScegliMateria switches subject, rebuilds the list and moves the
 * pressed look. Picking a CSV stores it in csvSelezionato and loads the SchedeDidatticheSfida
 * scene after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreDisciplineScolasticheSfida : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives this scene's objects when SchedeDidatticheSfida is loaded.
    /// </summary>
    [HideInInspector] public static TextAsset csvSelezionato;
    /// <summary>
    /// Name of the left-panel subject button last chosen; while it is null, Start falls back to the
    /// Arte button.
    /// </summary>
    [HideInInspector] public static string ultimoPannelloScelto = null;
    [HideInInspector] public static string ordinamento;
    [HideInInspector] public static string anno;
    /// <summary>
    /// Used as the last folder segment of the Resources path in CaricaBottoniCsv, so it must match
    /// a folder name; ScegliMateria sets it from the pressed button's name.
    /// </summary>
    [HideInInspector] public static string materia = "Arte";

    public Transform contenitoreBottoni, pannelloBottoni;
    public TextMeshProUGUI puntiRosso, puntiAzzurro;

    public GameObject prefabBottone;
    public GameObject popUpAnnullaSfida, popUpRiepilogoSquadre;
    public GameObject PrefabStudente;

    public Scurisci ScurisciSfondo;
    public Text titoloEsercizi;
    public Button ultimoBottonePannelloPremuto;

    public Button indietroButton, mostraRiepilogoSquadre, pannelloArteButton;

    /// <summary>
    /// Static scores that persist across scene loads; Awake copies them into the two labels.
    /// </summary>
    public static int puntirosso = 0;
    public static int puntiazzurro = 0;

    public Image logoEduard;

    private void Awake()
    {
        puntiRosso.text = puntirosso.ToString();
        puntiAzzurro.text = puntiazzurro.ToString();

        // CaricaBottoniCsv reads the static ordinamento, anno and materia, so the list reflects
        // whatever they hold when the scene loads; a null value adds an empty segment to the path.
        CaricaBottoniCsv();

        // For Primaria, panel children 2, 4 and 5 are hidden; the check is an exact,
        // case-sensitive string match.
        if (ordinamento == "Primaria")
        {
            pannelloBottoni.GetChild(2).gameObject.SetActive(false);
            pannelloBottoni.GetChild(4).gameObject.SetActive(false);
            pannelloBottoni.GetChild(5).gameObject.SetActive(false);
        }

        indietroButton.onClick.AddListener(() => {
            ScurisciSfondo.Attiva(true);
            popUpAnnullaSfida.SetActive(true);
        });

        // Popup child 2 confirms the abandon and returns to the Interfaccia scene, while child 1
        // only closes the popup through WaitChiudi.
        popUpAnnullaSfida.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(()=> {
            SceneManager.LoadScene("Interfaccia");
        });

        popUpAnnullaSfida.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
            StartCoroutine(WaitChiudi());
        });

        //----------------------------------------------------ONCLICK RIEPILOGO SQUADRE
        popUpRiepilogoSquadre.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
            StartCoroutine(WaitChiudi());
        });

        //----Apri riepilogo squadre
        mostraRiepilogoSquadre.onClick.AddListener(()=> {
            popUpRiepilogoSquadre.SetActive(true);
            ScurisciSfondo.Attiva(true);
        });

        //----------------------------------------------------CARICARE STUDENTI SQUADRE
        foreach (Studente s in GestoreInterfaccia.listaStudentiSquadraRossa)
        {
            GameObject tmp = Instantiate(PrefabStudente);
            // Summary cards are display-only, so the prefab's Button is removed; Destroy takes
            // effect at the end of the frame.
            Destroy(tmp.gameObject.GetComponent<Button>());
            tmp.name = s.Id;
            tmp.transform.GetChild(1).GetComponent<Image>().color = new Color32(255,0,0,255);
            tmp.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = s.Nome + " " + s.Cognome;

            // Sesso codes: 1 shows Maschio, 2 shows Femmina, and any other value shows a dash.
            string sesso = "-";
            if (s.Sesso == 1)
                sesso = "Maschio";
            else if (s.Sesso == 2)
                sesso = "Femmina";
            tmp.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + sesso;

            string età = "-";
            // Age in whole years: the elapsed span is added to 1 January of year 1 and 1 is
            // subtracted from the resulting year. For example, a span of 5000 days lands in year
            // 14, giving 13. Data_n is parsed with DateTime.Parse in the current culture and
            // compared with UTC now; an empty string shows a dash.
            if (s.Data_n != "")
            {
                DateTime startTime = System.DateTime.Parse(s.Data_n);
                TimeSpan span = System.DateTime.UtcNow - startTime;
                età = (new DateTime(1, 1, 1) + span).Year - 1 + "";
            }

            tmp.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;

            // The numeric Sesso code is the sprite's file name, so each code needs a sprite in
            // that Resources folder; Resources.Load returns null if none is found.
            tmp.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + s.Sesso.ToString());

            // Red cards go under child 1, then child 0 of the summary popup. SetParent keeps the
            // world transform by default, which can change the local scale, so the scale is reset
            // to one next.
            tmp.transform.SetParent(popUpRiepilogoSquadre.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0));
            tmp.transform.localScale = Vector3.one;
        }

        // Same card building as for the red team, with a light-blue tint and child 1, then child 1
        // of the popup as the parent.
        foreach (Studente s in GestoreInterfaccia.listaStudentiSquadraAzzurra)
        {
            GameObject tmp = Instantiate(PrefabStudente);
            Destroy(tmp.gameObject.GetComponent<Button>());
            tmp.name = s.Id;
            tmp.transform.GetChild(1).GetComponent<Image>().color = new Color32(0, 176, 240, 255);
            tmp.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = s.Nome + " " + s.Cognome;

            string sesso = "-";
            if (s.Sesso == 1)
                sesso = "Maschio";
            else if (s.Sesso == 2)
                sesso = "Femmina";
            tmp.transform.GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "<b>Sesso</b> " + sesso;

            string età = "-";
            if (s.Data_n != "")
            {
                DateTime startTime = System.DateTime.Parse(s.Data_n);
                TimeSpan span = System.DateTime.UtcNow - startTime;
                età = (new DateTime(1, 1, 1) + span).Year - 1 + "";
            }


            tmp.transform.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text = "<b>Età</b> " + età;

            tmp.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/ImmaginiProfiloPaziente/" + s.Sesso.ToString());

            tmp.transform.SetParent(popUpRiepilogoSquadre.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0));
            tmp.transform.localScale = Vector3.one;
        }
    }

    void Start()
    {
        ultimoBottonePannelloPremuto = pannelloArteButton; //di default il primo che appare dovrà sembrare premuto
        // When nothing is remembered, or Arte is remembered, the pressed look set up in the scene
        // is kept and only the name is stored.
        if (ultimoPannelloScelto == null || ultimoPannelloScelto == pannelloArteButton.name)
        {
            ultimoPannelloScelto = ultimoBottonePannelloPremuto.name; //questa è una variabile static dove conservo il panello scelto
            return;
        }

        // Otherwise the remembered button is found by name among the Arte button's siblings and
        // given the pressed look by hand. It becomes non-interactable, and its highlight child
        // moves to x -25 and turns opaque orange. Arte's highlight turns fully transparent and
        // Arte becomes clickable again.
        Button ultimoBottonePremutoSalvato = pannelloArteButton.transform.parent.Find(ultimoPannelloScelto).GetComponent<Button>();
        ultimoBottonePremutoSalvato.interactable = false;
        pannelloArteButton.interactable = true;
        ultimoBottonePremutoSalvato.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-25, 0);
        pannelloArteButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 146, 3, 0);
        ultimoBottonePremutoSalvato.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 146, 3, 255);

        ultimoBottonePannelloPremuto = ultimoBottonePremutoSalvato;
        ultimoPannelloScelto = ultimoBottonePremutoSalvato.name; //questa è una variabile static dove conservo il panello scelto
    }

    void CaricaBottoniCsv()
    {
        // The path is sfide/ordinamento/anno/materia; LoadAll returns every TextAsset in that
        // folder, or an empty array, which leaves the list empty.
        TextAsset[] csvs = Resources.LoadAll<TextAsset>("sfide/"+ordinamento+"/"+anno+"/"+materia);

        // Old buttons are destroyed only at the end of the frame, so during this call they still
        // sit under contenitoreBottoni next to the new ones.
        foreach (Transform child in contenitoreBottoni)
            Destroy(child.gameObject);

        foreach (TextAsset csv in csvs)
        {
            GameObject tmp = Instantiate(prefabBottone, contenitoreBottoni);
            // Each listener captures its own csv, because the foreach variable is fresh for each
            // iteration. A click empties both teams' question lists on
            // GestoreSchedeDidatticheSfida, stores the CSV and starts the delayed scene load by
            // coroutine name.
            tmp.GetComponent<Button>().onClick.AddListener(()=> {
                GestoreSchedeDidatticheSfida.domandeAzzurra = new List<string>();
                GestoreSchedeDidatticheSfida.domandeRossa = new List<string>();
                csvSelezionato = csv;
                StartCoroutine("ApriScenaSchedeDidatticheSfida");
            });
            tmp.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = csv.name;
            // The subtitle is the CSV text up to its first '\n'.
            tmp.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = csv.text.Split('\n')[0];
        }
        // Rewinding the named clip to 0 before Play makes the list animation replay from the start
        // each time the buttons are rebuilt.
        contenitoreBottoni.parent.parent.parent.gameObject.GetComponent<Animation>()["AnimazioneStepRegistrazione"].time = 0;
        contenitoreBottoni.parent.parent.parent.gameObject.GetComponent<Animation>().Play();
    }

    IEnumerator ApriScenaSchedeDidatticheSfida()
    {
        // WaitForSeconds uses scaled time, so with a time scale of 0 the scene would not load.
        yield return new WaitForSeconds(.05f);
        SceneManager.LoadScene("SchedeDidatticheSfida");
    }

    public void ScegliMateria()
    {
        // Meant for a panel button's onClick. The pressed object comes from the EventSystem's
        // current selection, and its name becomes both materia and the remembered panel, so button
        // names must match the Resources folders.
        GameObject gameObjectPremuto = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        ultimoPannelloScelto = materia = gameObjectPremuto.name;

        titoloEsercizi.text = "Esercizi di " + materia;
        CaricaBottoniCsv();

        //Con questo codice metto in automatico il bottone premuto nel pannello di sinistra
        gameObjectPremuto.GetComponent<Button>().interactable = false;
        ultimoBottonePannelloPremuto.interactable = true;

        // The previous button's clip plays backwards to undo its pressed look. When its highlight
        // alpha is exactly 1 the clip has run fully forward, so time is set to the clip length to
        // run the whole reverse; otherwise it reverses from its current time.
        ultimoBottonePannelloPremuto.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = -1;//la inverto

        if (ultimoBottonePannelloPremuto.transform.GetChild(0).GetComponent<Image>().color.a == 1)

            ultimoBottonePannelloPremuto.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = ultimoBottonePannelloPremuto.GetComponent<Animation>()["AnimazioneBottoniPannello"].length;

        ultimoBottonePannelloPremuto.GetComponent<Animation>().Play();

        //Ora prendo l'ultimo premuto e lo setto come ultimo premuto
        ultimoBottonePannelloPremuto = gameObjectPremuto.GetComponent<Button>();


        // The newly pressed button plays the same clip forward from the start.
        gameObjectPremuto.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = 1;//rimetto la velocità normale
        gameObjectPremuto.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = 0;
        ultimoBottonePannelloPremuto.GetComponent<Animation>().Play();
    }

    IEnumerator WaitChiudi()//aspetto che finisce l'animazione e scurisci
    {
        yield return new WaitForSeconds(.05f);
        // Closes whichever popup is open, checking the abandon popup first, then fades the overlay
        // out.
        if(popUpAnnullaSfida.activeSelf)
            popUpAnnullaSfida.SetActive(false);
        else if(popUpRiepilogoSquadre.activeSelf)
            popUpRiepilogoSquadre.SetActive(false);
        ScurisciSfondo.Attiva(false);
    }
}
