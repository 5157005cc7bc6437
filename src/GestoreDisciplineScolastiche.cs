/*
 * Runs a subject-selection screen for one student. A row of panel buttons switches between subject
 * scenes, which are child GameObjects of this scene. Tool buttons load other Unity scenes by name,
 * and two level toggles filter the exercise entries. Awake finds the selected student and attaches
 * a click handler to every Button field. Start fills the profile labels, restores the panel named
 * in the static ultimoPannelloScelto and sets the worksheet counter. ApriScenaPannello animates
 * the old and new panel buttons, swaps the visible scene, then calls filtraEsercizi, which reads
 * the primaria and secondaria flags that ApplicaFiltro flips.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour whose references are all assigned in the inspector; the code reaches labels and
/// highlights through fixed child indices, so the prefab hierarchy must keep the layout those
/// GetChild calls expect.
/// </summary>
public class GestoreDisciplineScolastiche : MonoBehaviour
{
    /// <summary>
    /// Tool button for the worksheets; its GetChild(1).GetChild(1) Text is rewritten with the
    /// worksheet count for the current subject.
    /// </summary>
    public Button schedeDidatticheButton;

    /// <summary>
    /// Each panel button is paired in Awake with one subject scene; its GameObject name is the
    /// subject name used for the static ultimoPannelloScelto, for the "Scena" + name lookup and,
    /// lowercased, for matching worksheet rows.
    /// </summary>
    public Button pannelloArteButton, pannelloGeografiaButton, pannelloItalianoButton, pannelloFranceseButton, pannelloGeometriaButton, pannelloSpagnoloButton, pannelloIngleseButton, pannelloMatematicaButton, pannelloScienzeButton, pannelloStoriaButton, indietroButton;

    /// <summary>
    /// Each of these buttons loads a separate Unity scene through ApriScenaStrumento.
    /// </summary>
    public Button numeriButton, LecturaHablarButton, LaLineaDelTempoButton, LectureParlerButton, ReadingSpeakingButton, OrientamentoButton, EsprimersiEComunicareButton, RiordinaLeFotoButton, PixelArtButton, EpicaButton, RiconosciITerritoriButton, RiconosciLeOpereDarte, ClassificaGliAnimaliButton, RiconosciLeFigureButton, analisiLinguisticaButton, riordinaLaSequenzaButton, CantastorieButton, letteraturaButton;

    /// <summary>
    /// Overlay activated once a tool scene has started loading.
    /// </summary>
    public GameObject caricamento;

    /// <summary>
    /// Subject scenes, all siblings under one parent. Start finds them by the name "Scena" + panel
    /// name, and only one is kept active at a time.
    /// </summary>
    public GameObject scenaArte, scenaGeografia, scenaGeometria, scenaItaliano, scenaInglese, scenaMatematica, scenaScienze, scenaStoria, scenaFrancese, scenaSpagnolo;

    /// <summary>
    /// Receives the uppercase initials of the student's first and last name.
    /// </summary>
    public Text siglaProfiloPaziente;

    /// <summary>
    /// Child 0 holds the first name and child 1 the last name, as TextMeshPro labels; each is
    /// hidden when its value is empty.
    /// </summary>
    public Transform nomeECognomeProfiloPaziente;
    /// <summary>
    /// Static, so it keeps its value across scene loads; it holds the name of the selected panel
    /// button, and Start uses it to reopen that panel. ApriScenaInterfaccia clears it.
    /// </summary>
    public static string ultimoPannelloScelto;
    public Image logoEduard;
    /// <summary>
    /// Filter button for the primary level; ApplicaFiltro restyles its GetChild(1) subtree when the
    /// primaria flag flips.
    /// </summary>
    public Transform primariaButton;
    public Transform secondariaButton;
    /// <summary>
    /// Level filters read by filtraEsercizi; both start true, so no entry is hidden until a toggle
    /// is pressed.
    /// </summary>
    private bool primaria = true;
    private bool secondaria = true;

    /// <summary>
    /// Currently selected panel button; ApriScenaPannello plays its animation in reverse before
    /// switching to the new one.
    /// </summary>
    private Button ultimoPannelloSceltoButton;

    /// <summary>
    /// Currently visible subject scene; it is deactivated whenever another one is shown.
    /// </summary>
    private GameObject ultimaScenaScelta;

    private Studente studenteSelezionato;

    private void Awake()
    {
        // List.Find returns null when no student has that Id, and Start reads fields of the result
        // without a check, so the stored id must match an entry in the list.
        studenteSelezionato =
            GestoreInterfaccia.listaStudenti.Find(x => x.Id == GestoreInterfaccia.idStudenteSelezionato);

        // Going back clears the remembered panel before leaving, so the next visit opens on Arte.
        indietroButton.onClick.AddListener(() => { ApriScenaInterfaccia(); });

        // Each panel handler passes its own button together with the matching scene. A wrong
        // pairing would show one subject under another's highlight and would store a name that
        // Start later resolves to a different scene.
        pannelloArteButton.onClick.AddListener(() => { StartCoroutine(ApriScenaPannello(pannelloArteButton, scenaArte)); });

        pannelloGeografiaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloGeografiaButton, scenaGeografia));
        });

        pannelloItalianoButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloItalianoButton, scenaItaliano));
        });

        pannelloIngleseButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloIngleseButton, scenaInglese));
        });

        pannelloFranceseButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloFranceseButton, scenaFrancese));
        });

        pannelloSpagnoloButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloSpagnoloButton, scenaSpagnolo));
        });

        pannelloMatematicaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloMatematicaButton, scenaMatematica));
        });

        pannelloScienzeButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloScienzeButton, scenaScienze));
        });

        pannelloStoriaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloStoriaButton, scenaStoria));
        });

        pannelloGeometriaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaPannello(pannelloGeometriaButton, scenaGeometria));
        });

        // Tool handlers pass a literal scene name, which must match a scene in the build settings
        // for the load to succeed.
        numeriButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("NumeriParametri"));
        });

        ReadingSpeakingButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Reading-speakingParametri"));
        });

        LecturaHablarButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Lectura-hablarParametri"));

        });

        LectureParlerButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Lecture-parlerParametri"));

        });

        EsprimersiEComunicareButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("EsprimersiEComunicareParametri"));
        });

        RiconosciITerritoriButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("RiconosciITerritoriParametri"));
        });

        RiconosciLeOpereDarte.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("RiconosciLeOpereDarteParametri"));
        });

        OrientamentoButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("OrientamentoParametri"));
        });

        OrientamentoButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("OrientamentoParametri"));
        });

        // The worksheet button goes through the same scene-loading path as the other tools.
        schedeDidatticheButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("SchedeDidattiche"));
        });

        RiordinaLeFotoButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("RiordinaLeFotoParametri"));
        });

        PixelArtButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("PixelArtParametri"));
        });

        CantastorieButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Cantastorie"));
        });

        EpicaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Epica"));
        });

        letteraturaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Letteratura"));
        });

        ClassificaGliAnimaliButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("ClassificaGliAnimaliParametri"));
        });

        RiconosciLeFigureButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("RiconosciLeFigureParametri"));

        });

        LaLineaDelTempoButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("LaLineaDelTempoParametri"));

        });

        analisiLinguisticaButton.onClick.AddListener(() =>
        {
            // Scene names here contain spaces and are passed exactly as written.
            StartCoroutine(ApriScenaStrumento("Analisi linguistica"));

        });

        riordinaLaSequenzaButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriScenaStrumento("Riordina la sequenza"));

        });
    }

    private void Start()
    {
        // The initials label is only written inside the two else branches. With an empty first
        // name, the last-name initial is appended to whatever text the label already holds.
        if (string.IsNullOrEmpty(studenteSelezionato.Nome))
            nomeECognomeProfiloPaziente.GetChild(0).gameObject.SetActive(false);
        else
        {
            nomeECognomeProfiloPaziente.GetChild(0).GetComponent<TextMeshProUGUI>().text = studenteSelezionato.Nome;
            nomeECognomeProfiloPaziente.GetChild(0).gameObject.SetActive(true);
            // Safe to index [0] here because IsNullOrEmpty has ruled out an empty string; "anna"
            // gives "A", and a last name "rossi" then makes the initials "AR".
            siglaProfiloPaziente.text = studenteSelezionato.Nome[0].ToString().ToUpper();
        }

        if (string.IsNullOrEmpty(studenteSelezionato.Cognome))
            nomeECognomeProfiloPaziente.GetChild(1).gameObject.SetActive(false);
        else
        {
            nomeECognomeProfiloPaziente.GetChild(1).GetComponent<TextMeshProUGUI>().text = studenteSelezionato.Cognome;

            nomeECognomeProfiloPaziente.GetChild(1).gameObject.SetActive(true);
            siglaProfiloPaziente.text += studenteSelezionato.Cognome[0].ToString().ToUpper();
        }

        // Arte is the default selection, and the state is set here before any panel from a
        // previous visit is restored.
        ultimoPannelloSceltoButton = pannelloArteButton;
        ultimaScenaScelta = scenaArte;

        if (ultimoPannelloScelto != null)
        {
            // These two names are swapped for "Storia" before the lookup below, so the Storia
            // panel opens in their place.
            if (ultimoPannelloScelto == "Memoria di lavoro" || ultimoPannelloScelto == "Attenzione")
                ultimoPannelloScelto = "Storia";
        }

        // On a first visit (null), or when Arte was already selected, the default state set above
        // stays and only the static name is normalised to Arte's button name.
        if (ultimoPannelloScelto == null || ultimoPannelloScelto == pannelloArteButton.name)
            ultimoPannelloScelto = ultimoPannelloSceltoButton.name;
        else
        {
            // Requires a sibling of the Arte button named exactly ultimoPannelloScelto.
            // Transform.Find returns null otherwise, and the GetComponent call would then throw;
            // with "Storia" it looks for a button named "Storia".
            var bottoneDaPremere = pannelloArteButton.transform.parent.Find(ultimoPannelloScelto)
                .GetComponent<Button>();

            // Scene names follow "Scena" + panel name, so "Storia" resolves to a sibling named
            // "ScenaStoria".
            var sceneDaMostrare = scenaArte.transform.parent.Find("Scena" + ultimoPannelloScelto).gameObject;

            // Applies the selected look directly, without the button animation: the chosen button
            // is disabled and Arte is re-enabled.
            bottoneDaPremere.interactable = false;
            pannelloArteButton.interactable = true;

            // Places the chosen button's first child at anchored position (-25, 0) and gives it
            // full alpha, while Arte's first child keeps its position and drops to alpha 0.
            bottoneDaPremere.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition =
                new Vector2(-25, 0);
            pannelloArteButton.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 146, 3, 0);
            bottoneDaPremere.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 146, 3, 255);

            ultimoPannelloSceltoButton = bottoneDaPremere;
            // Stores the name of the button that was actually found, so the static value and the
            // highlighted button agree.
            ultimoPannelloScelto = bottoneDaPremere.name;

            // Arte is the scene still active from the defaults, so it is hidden before the
            // restored scene is shown.
            ultimaScenaScelta.SetActive(false);
            sceneDaMostrare.SetActive(true);
            ultimaScenaScelta = sceneDaMostrare;
        }

        // Counts distinct worksheet descriptions whose materia equals the lowercased panel name,
        // summing the primary and secondary tables. For example, primary rows "storia" with
        // descriptions A, A and B give 2, one secondary row C gives 1, and the label reads "Schede
        // didattiche (3)".
        schedeDidatticheButton.transform.GetChild(1).GetChild(1).GetComponent<Text>().text =
            "Schede didattiche (" +
            (GestoreInterfaccia.quesitiSchedeDidattichePrimaria.GetRowList().FindAll(x =>
                    x.materia == ultimoPannelloScelto.ToLower()).GroupBy(x => x.descrizione).ToList().Count +
             GestoreInterfaccia.quesitiSchedeDidatticheSecondaria.GetRowList().FindAll(x =>
                 x.materia == ultimoPannelloScelto.ToLower()).GroupBy(x => x.descrizione).ToList().Count) + ")";
    }

    /// <summary>
    /// Coroutine run for each panel click. It plays the previous button's animation in reverse,
    /// waits, plays the new button's animation, waits again, and only then updates the counter and
    /// swaps the scenes.
    /// </summary>
    private IEnumerator ApriScenaPannello(Button pannelloSceltoButton, GameObject scenaScelta)
    {
        // Disabling the chosen button stops it from being clicked again while it is selected; the
        // previous one becomes clickable again.
        pannelloSceltoButton.interactable = false;
        ultimoPannelloSceltoButton.interactable = true;

        // A speed of -1 makes the clip run backwards, undoing the previous button's selection
        // animation.
        ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = -1;
        // Alpha is exactly 1 when the highlight was fully shown, including the 255 alpha set in
        // Start. The reverse run then starts from the clip's end: with a 0.5 s clip it goes from
        // 0.5 back to 0 over 0.5 s.
        if (ultimoPannelloSceltoButton.transform.GetChild(0).GetComponent<Image>().color.a == 1)
            ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time =
                ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].length;

        // Rewinds the chosen button's clip so it plays forward from the start.
        pannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].speed = 1;
        pannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"].time = 0;

        ultimoPannelloSceltoButton.GetComponent<Animation>().Play();

        // Waits a full clip length before the forward animation starts, so the two animations do
        // not overlap.
        yield return new WaitForSeconds(ultimoPannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"]
            .length);

        // The selection state is updated only after the first wait, so until then the old button
        // is still treated as the current one.
        ultimoPannelloSceltoButton = pannelloSceltoButton;
        ultimoPannelloScelto = pannelloSceltoButton.name;

        // GetComponentInChildren checks the button's own GameObject first, so this finds the
        // button's own Animation when it has one, which is the clip set up at the start of this
        // method.
        pannelloSceltoButton.GetComponentInChildren<Animation>().Play();

        yield return new WaitForSeconds(pannelloSceltoButton.GetComponent<Animation>()["AnimazioneBottoniPannello"]
            .length);

        // Same worksheet count as in Start, now computed for the newly stored panel name.
        schedeDidatticheButton.transform.GetChild(1).GetChild(1).GetComponent<Text>().text =
            "Schede didattiche (" +
            (GestoreInterfaccia.quesitiSchedeDidattichePrimaria.GetRowList()
                .FindAll(x => x.materia == ultimoPannelloScelto.ToLower()).GroupBy(x => x.descrizione).ToList().Count +
             GestoreInterfaccia.quesitiSchedeDidatticheSecondaria.GetRowList()
                 .FindAll(x => x.materia == ultimoPannelloScelto.ToLower()).GroupBy(x => x.descrizione)
                 .ToList()
                 .Count) + ")";

        // The old scene is hidden before filtraEsercizi runs because that method filters the first
        // active scene in its fixed order. If the old scene were still active, it could be
        // filtered in place of the new one.
        ultimaScenaScelta.SetActive(false);
        scenaScelta.SetActive(true);
        filtraEsercizi();
        // Updated last, so the next click hides the scene shown here.
        ultimaScenaScelta = scenaScelta;
    }

    private void ApriScenaInterfaccia()
    {
        // Cleared so that returning to this screen starts on the default Arte panel.
        ultimoPannelloScelto = null;
        SceneManager.LoadScene("Interfaccia");
    }

    /// <summary>
    /// Public method with no caller in this class. It relies on
    /// EventSystem.current.currentSelectedGameObject being the clicked filter button; a selected
    /// object named "Primaria" flips the primaria flag, and any other name flips secondaria.
    /// </summary>
    public void ApplicaFiltro()
    {
        if (EventSystem.current.currentSelectedGameObject.name == "Primaria")
        {
            // Turning the filter off gives the outline sprite, a Color32(18, 53, 91) fill, a white
            // inner text and a label in that same colour; turning it on restores the filled sprite
            // and swaps those colours back.
            if (primaria)
            {
                primaria = false;
                // Resources.Load reads the sprite from a Resources folder at this path, and the
                // sprite must exist there under that name.
                primariaButton.GetChild(1).GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Immagini/Interfaccia/ButtonOutline");
                primariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color =
                    new Color32(18, 53, 91, 255);
                primariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color = Color.white;
                primariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color =
                    new Color32(18, 53, 91, 255);
            }
            else
            {
                primaria = true;
                primariaButton.GetChild(1).GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Immagini/Interfaccia/Button");
                primariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.white;
                primariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color =
                    new Color32(18, 53, 91, 255);
                primariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color = Color.white;
            }
        }
        else
        {
            // Same toggle as the primary branch, applied to the secondary button and flag.
            if (secondaria)
            {
                secondaria = false;
                secondariaButton.GetChild(1).GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Immagini/Interfaccia/ButtonOutline");
                secondariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color =
                    new Color32(18, 53, 91, 255);
                secondariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color =
                    Color.white;
                secondariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color =
                    new Color32(18, 53, 91, 255);
            }
            else
            {
                secondaria = true;
                secondariaButton.GetChild(1).GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Immagini/Interfaccia/Button");
                secondariaButton.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.white;
                secondariaButton.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().color =
                    new Color32(18, 53, 91, 255);
                secondariaButton.GetChild(1).GetChild(1).GetComponent<Text>().color = Color.white;
            }
        }

        // Reapplies the level filter to the visible subject list straight after the flag changes.
        filtraEsercizi();
    }

    /// <summary>
    /// Shows or hides exercise entries by level tag. Child 2 holds a Text tag, and an optional
    /// child 3 may carry a second tag. An entry tagged "1" and "2" stays visible while either
    /// filter is on, an entry tagged only "1" follows primaria, and an entry tagged "2" follows
    /// secondaria. Entries with neither tag are left as they are.
    /// </summary>
    private void filtraEsercizi()
    {
        // Only the first active scene in this else-if chain is filtered, and entries are the
        // children of the path GetChild(1).GetChild(0).GetChild(0).GetChild(0) under the scene.
        if (scenaArte.activeSelf)
            foreach (Transform esercizio in scenaArte.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Checking childCount > 3 first keeps GetChild(3) from being called on entries
                // that carry only one tag.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    // With both filters off, control falls through to the next test, which hides
                    // the entry because its first tag is "1" and primaria is false.
                    if (secondaria || primaria)
                    {
                        // Already visible entries are skipped, so SetActive is only called when
                        // the state actually changes.
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                // Entries whose first tag is "1", apart from those handled above, are visible
                // exactly when primaria is true.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    // Reached only when the first tag is not "1". A "2" in child 2, or in child 3
                    // when it exists, makes secondaria decide visibility; with secondaria off the
                    // entry is hidden and the loop moves on.
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }

                    // The same "2" test, now showing the entry when secondaria is on. For example,
                    // with primaria off and secondaria on, entries tagged "1" are hidden, entries
                    // tagged "2" are shown, and entries tagged both stay shown.
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaGeografia.activeSelf)
            foreach (Transform esercizio in scenaGeografia.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Geografia gets the same three-way rule as the Arte loop, and the list sits at
                // the same child path.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }

                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaInglese.activeSelf)
            foreach (Transform esercizio in scenaInglese.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Inglese list, same rule; the three language scenes are separate branches, so
                // only the active one is touched.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }


                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaFrancese.activeSelf)
            foreach (Transform esercizio in scenaFrancese.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }


                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaSpagnolo.activeSelf)
            foreach (Transform esercizio in scenaSpagnolo.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }


                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaItaliano.activeSelf)
            foreach (Transform esercizio in scenaItaliano.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Italiano list, same rule as above.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }

                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaMatematica.activeSelf)
            foreach (Transform esercizio in scenaMatematica.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Matematica list, same rule as above.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }


                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaScienze.activeSelf)
            foreach (Transform esercizio in scenaScienze.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }

                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaStoria.activeSelf)
            foreach (Transform esercizio in scenaStoria.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Storia list, same rule as above.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }
                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }

                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
        else if (scenaGeometria.activeSelf)
            foreach (Transform esercizio in scenaGeometria.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0)
                         .transform)
            {
                // Geometria is tested last, so it is filtered only when none of the scenes above
                // is active; when no listed scene is active, nothing changes.
                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" &&
                    esercizio.childCount > 3 &&
                    esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2")
                {
                    if (secondaria || primaria)
                    {
                        if (esercizio.gameObject.activeSelf) continue;

                        esercizio.gameObject.SetActive(true);
                        continue;
                    }
                }

                if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && !primaria)
                {
                    if (esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(false);
                }

                else if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "1" && primaria)
                {
                    if (!esercizio.gameObject.activeSelf)
                        esercizio.gameObject.SetActive(true);
                }

                else
                {
                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (!secondaria && esercizio.gameObject.activeSelf)
                        {
                            esercizio.gameObject.SetActive(false);
                            continue;
                        }

                    if (esercizio.GetChild(2).GetChild(0).GetComponent<Text>().text == "2" ||
                        (esercizio.childCount > 3 &&
                         esercizio.GetChild(3).GetChild(0).GetComponent<Text>().text == "2"))
                        if (secondaria && !esercizio.gameObject.activeSelf)
                            esercizio.gameObject.SetActive(true);
                }
            }
    }

    /// <summary>
    /// Loads a tool scene by name 0.05 s after the click, then shows the loading overlay.
    /// </summary>
    private IEnumerator ApriScenaStrumento(string nomeStrumento)
    {
        yield return new WaitForSeconds(.05f);

        // LoadSceneAsync is started without waiting for it; in its default single mode the current
        // scene stays visible until the new one replaces it.
        SceneManager.LoadSceneAsync(nomeStrumento);
        // Activated after the load has been requested, so the overlay covers this screen while
        // loading runs.
        caricamento.SetActive(true);
    }
}
