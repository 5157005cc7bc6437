/*
 * Runs a Unity reading-exercise screen as a chain of panels: a list of stored texts, a filters
 * panel, a style panel, a reading panel, and a panel for typing or loading a new text. The forward
 * and back buttons pick the next panel from whichever one is active, and each switch waits 0.05 s
 * with input off before it toggles GameObjects. Every panel with moving text starts a coroutine
 * that splits the text into syllables, words or sentences, rebuilds it with a rich-text color tag
 * around the current unit, and waits a time proportional to that unit's syllable count. The
 * coroutines share the selected text brano, the playback state stato, the reading index
 * indiceIlluminaBrano and the single coroutine handle IEnumeratorAvviaAnteprima, so each restart
 * must stop the old handle first. Popups, a toast, a file picker and a logout request that clears
 * local preferences complete the screen.
 */
using System.Collections;
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System.Collections.Generic;
using static BraniReader;
using System.Linq;
using TMPro;
using System.Globalization;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using AudioSystem;
using RestSharp;

public class GestoreReader : MonoBehaviour
{
    /// <summary>
    /// Its clip "AnimazioneToast" is rewound and played by MostraToast, so a new message restarts
    /// the animation from the beginning.
    /// </summary>
    public Animation Toast;
    public TextAsset testo;

    public TextMeshProUGUI titoloBranoSelezionato;
    public TextMeshProUGUI TitoloMostraBrano;
    public Text anteprimaBranoSelezionato;
    public Text anteprimaFiltri;
    public Text anteprimaStile;
    public Text nErrori;
    public Text anteprimaMostraBrano;
    /// <summary>
    /// List button of the text that is currently highlighted, or null when no text is selected;
    /// DeselezionaBrano must only run when it is non-null.
    /// </summary>
    Transform branoSelezionatoTransform;

    /// <summary>
    /// Parent under which CreaBottoneBrano places one button per stored text, in list order.
    /// </summary>
    public Transform contentBraniPaziente;

    /// <summary>
    /// Each of these transforms carries a Dropdown whose value index is mapped to a concrete
    /// setting in the Gestione* methods and in the preview coroutines, so reordering a dropdown's
    /// options changes the result.
    /// </summary>
    public Transform campoGrafia;
    public Transform campoDimensione;
    public Transform campoColoreTesto;
    public Transform campoColoreSfondo;
    public Transform campoColoreUnità;
    public Transform campoModalitàDiVerifica;

    /// <summary>
    /// Holds the per-syllable time as text with a comma decimal separator, such as "1,5"; the plus
    /// and minus buttons change it in steps of 0.5 within "0,5" and "9,5".
    /// </summary>
    public InputField campoSillabeAlSec;
    public InputField testoNuovoBrano;

    public Dropdown campoTrasparenza;
    public Dropdown campoUnità;

    public GameObject PopUp;
    public GameObject PopUpNuovoBrano;
    public GameObject PopUpAnnullaConferma;
    public GameObject messaggioNessunBrano;
    public GameObject caricamento;

    public GameObject PrefabBrano;
    public GameObject ScenaFiltri;
    public GameObject ButtonAvanti;
    public GameObject Indietro;
    public GameObject ScenaMostraBrano;
    public GameObject ScenaBraniPaziente;
    public GameObject ScenaStile;
    public GameObject ScenaNuovoBrano;

    public GameObject titoloReader;
    public GameObject bottoneContatoreErrori;

    public Button buttonEliminaBrano;
    public Button MenoSillabeAlSec;
    public Button PiùSillabeAlSec;

    public Button buttonStop;
    public Button buttonPausa;
    public Button buttonPlay;
    public Button buttonPrecedente;

    public Button nuovoBranoButton;
    public Button sfogliaButton;

    /// <summary>
    /// Current EventSystem, switched off for 0.05 s during each panel switch so that no further
    /// click is handled while the switch is pending.
    /// </summary>
    private EventSystem eventi;

    /// <summary>
    /// Rows from the stored texts; a button's position i in the list view matches index i here, and
    /// the button reads its text from this list when clicked.
    /// </summary>
    List<Brano_reader> listaBrani;

    public AudioSource bottoni;
    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Text of the most recently selected piece; DeselezionaBrano does not clear it, so the reading
    /// panel still splits it after the list selection is removed.
    /// </summary>
    string brano;
    /// <summary>
    /// Caption of the chosen option in campoUnità; "Sillaba" and "Parola" are tested by exact
    /// string, and any other caption is treated as sentences.
    /// </summary>
    string unità;

    float sillabe_al_sec;
    /// <summary>
    /// Playback state for the reading panel, one of "stop", "pausa", "play" or "precedente"; the
    /// reading coroutine polls it instead of being told about changes.
    /// </summary>
    string stato = "stop";
    /// <summary>
    /// Transparency percentage; the alpha used everywhere is 255 - 255 * trasparenza / 100,
    /// truncated to a byte.
    /// </summary>
    float trasparenza;

    /// <summary>
    /// Handle of whichever preview or reading coroutine is running; each restart overwrites it, so
    /// the previous one has to be stopped first or two loops would write the same text.
    /// </summary>
    public Coroutine IEnumeratorAvviaAnteprima;
    /// <summary>
    /// Position in the reading panel's piece list; it survives pauses and is reset to 0 by Stop and
    /// by entering the reading panel.
    /// </summary>
    int indiceIlluminaBrano;

    private void Awake()
    {
        Application.targetFrameRate = 60; // altrimenti l'animazione del caricamento dei filtri non scorre in maniera fluida

        eventi = EventSystem.current;

        // Buttons are found by child position: child 1 of PopUp's first child and child 2 of
        // PopUpNuovoBrano close the popup, child 5 of PopUpNuovoBrano confirms the new title.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        PopUpNuovoBrano.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(ApriScenaNuovoBrano()); });
        PopUpNuovoBrano.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        sfogliaButton.onClick.AddListener(() => { SfogliaButtonClick(); });
        nuovoBranoButton.onClick.AddListener(() => { StartCoroutine(ApriPopUpNuovoBrano()); });

        // Fills the list view as soon as the component wakes, before any panel switch can occur.
        CaricaDatabase();
    }

    private void CaricaDatabase()
    {
        // One button is created per row in list order, so the loop index doubles as the row index
        // captured by each button's click handler.
        listaBrani = GestoreInterfaccia.braniReader.GetRowList();

        // Visualizza tutti i brani disponibili
        for (int i = 0; i < listaBrani.Count(); i++)        // numero di brani presenti nel dataset
        {
            CreaBottoneBrano(listaBrani[i].titolo, i);
        }
    }

    public void CreaBottoneBrano(string titolo, int i)
    {
        // Builds one list entry from the prefab; the title label sits at child path 1/0 and the
        // highlight image at child 2, which MostraAnteprimaBranoScelto relies on.
        GameObject nuovoBrano = Instantiate(PrefabBrano);
        nuovoBrano.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = titolo; 

        // SetParent keeps the world scale by default, so the local scale is reset to one
        // afterwards to match the other entries.
        nuovoBrano.transform.SetParent(contentBraniPaziente);

        // The title is captured as a value, but the text is read from listaBrani[i] at click time,
        // so listaBrani must keep the same order as the buttons.
        nuovoBrano.GetComponent<Button>().onClick.AddListener(() => { MostraAnteprimaBranoScelto(titolo, listaBrani[i].testo, nuovoBrano); });

        nuovoBrano.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Marks one entry as selected: the previous entry gets its button back and loses the
    /// highlight, the new one loses its button so it cannot be clicked again, and its title and
    /// text fill the preview. The text is also stored in brano for the later panels.
    /// </summary>
    void MostraAnteprimaBranoScelto(string titolo, string testo, GameObject gameObjectListaScelta)
    {
        bottoni.Play();

        if (branoSelezionatoTransform != null)    // se c'è un brano precedentemente selezionato
        {
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;                         // riattiva l'interazione all'elemento precedentemente selezionato
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;             // togli l'immagine magenta
        }

        gameObjectListaScelta.GetComponent<Button>().enabled = false;                                // disattiva l'interazione
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;            // gestisci immagine magenta

        titoloBranoSelezionato.text = titolo;
        TitoloMostraBrano.text = titolo;
        anteprimaBranoSelezionato.text = testo;

        branoSelezionatoTransform = gameObjectListaScelta.transform;

        // The delete button's parent starts hidden and is shown only on the first selection; later
        // selections find it active and skip this.
        if (!buttonEliminaBrano.transform.parent.gameObject.activeSelf)       // se è la prima volta che si seleziona un brano
        {
            buttonEliminaBrano.transform.parent.gameObject.SetActive(true);
            messaggioNessunBrano.SetActive(false);
        }

        brano = testo;

        // The layout is rebuilt first so that the scroll view knows the new text height before it
        // is scrolled back to the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaBranoSelezionato.GetComponent<RectTransform>());
        anteprimaBranoSelezionato.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// The active scene decides the step, so exactly one of these scenes should be active when the
    /// forward button is pressed. "Termina" in the reading scene goes back to the style scene.
    /// </summary>
    public void CambiaScenaAvanti()
    {
        if (ScenaBraniPaziente.activeSelf)
        {
            StartCoroutine("ApriScenaFiltri");
        }
        else if (ScenaFiltri.activeSelf)
        {
            StartCoroutine("ApriScenaStile");
        }
        else if (ScenaStile.activeSelf)
        {
            StartCoroutine("ApriScenaMostraBrano");

            // Entering the reading panel always starts stopped at the first unit, with only Play
            // and Pausa usable, whatever state a previous reading left.
            stato = "stop";
            buttonPausa.interactable = true;
            buttonPlay.interactable = true;
            buttonStop.interactable = false;
            buttonPrecedente.interactable = false;

            indiceIlluminaBrano = 0;
        }
        else if (ScenaMostraBrano.activeSelf)
        {
            StartCoroutine("ApriScenaStile");
        }
    }

    /// <summary>
    /// Shows the reading panel after the input pause, turns the forward button into "Termina",
    /// hides the back button and sets up the error counter for the chosen checking mode. The
    /// reading coroutine is started before the text is set; it stops at its first poll because
    /// stato is "stop", so the plain text assigned below is what appears until Play is pressed.
    /// </summary>
    public IEnumerator ApriScenaMostraBrano()
    {
        eventi.enabled = false;

        yield return new WaitForSeconds(0.05f);

        eventi.enabled = true;

        ScenaMostraBrano.SetActive(true);
        ButtonAvanti.GetComponentInChildren<Text>().text = "Termina";
        ScenaStile.SetActive(false);
        Indietro.SetActive(false);

        // Value 0 hides the counter; any other value shows it reset to "0", which
        // aggiornaContatore then parses and increments.
        if (campoModalitàDiVerifica.GetComponent<Dropdown>().value == 0)      // se la modalità di verifica è "Rapida"
        {
            bottoneContatoreErrori.SetActive(false);
        }

        else  // se la modalità di verifica è "Attenta"
        {
            nErrori.text = 0.ToString();
            bottoneContatoreErrori.SetActive(true);
        }

        // The style preview handle is overwritten rather than stopped; that loop ends on its own
        // after its current wait because ScenaStile is now inactive.
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprimaMostraBrano");

        if (campoGrafia.GetComponent<Dropdown>().value == 0)      // Stampatello minuscolo
        {
            anteprimaMostraBrano.text = brano;
        }
        else   // Stampatello maiuscolo
        {
            anteprimaMostraBrano.text = brano.ToUpper();
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaMostraBrano.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Increments the error count kept only as the label's text; it needs the label to hold an
    /// integer, which ApriScenaMostraBrano sets to "0".
    /// </summary>
    public void aggiornaContatore()
    {
        nErrori.text = (int.Parse(nErrori.text) + 1).ToString();
    }

    /// <summary>
    /// Only changes the state; the reading coroutine finishes its current wait, sees that stato is
    /// not "play", leaves the index unchanged and goes back to polling, so the highlighted unit
    /// stays on screen.
    /// </summary>
    public void Pausa()
    {
        stato = "pausa";
        buttonPausa.interactable = false;
        buttonPlay.interactable = true;
        buttonPrecedente.interactable = false;
        buttonStop.interactable = true;
    }

    /// <summary>
    /// Stop rewinds to the first unit and restores the plain text with the chosen case. The
    /// reading coroutine starts again and waits for play, so the wait of the unit on screen is cut
    /// short and cannot move the rewound index on.
    /// </summary>
    public void Stop()
    {
        stato = "stop";
        buttonPausa.interactable = true;
        buttonPlay.interactable = true;
        buttonStop.interactable = false;
        buttonPrecedente.interactable = false;

        if (campoGrafia.GetComponent<Dropdown>().value == 0)      // Stampatello minuscolo
        {
            anteprimaMostraBrano.text = brano;
        }
        else   // Stampatello maiuscolo
        {
            anteprimaMostraBrano.text = brano.ToUpper();
        }

        indiceIlluminaBrano = 0;
        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprimaMostraBrano");
    }

    /// <summary>
    /// The reading coroutine polls once per second while waiting, so playback can resume up to one
    /// second after this call.
    /// </summary>
    public void Play()
    {
        stato = "play";
        buttonPausa.interactable = true;
        buttonPlay.interactable = false;
        buttonStop.interactable = true;
        buttonPrecedente.interactable = true;
    }

    /// <summary>
    /// The restarted coroutine skips the poll because stato is "precedente", redraws the current
    /// unit without waiting, moves the index back, and sets stato back to "play".
    /// </summary>
    public void Precedente()
    {
        stato = "precedente";
        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprimaMostraBrano");
    }

    /// <summary>
    /// Reads the selected text aloud visually for the reading panel. The three piece lists are
    /// built once at start, in the case chosen in campoGrafia, and the loop runs while the reading
    /// panel is active. Each pass picks the list for the current unit, redraws the whole text with
    /// the unit at indiceIlluminaBrano wrapped in a color tag, waits according to the unit's
    /// syllables when playing, and then advances, rewinds or stops.
    /// </summary>
    public IEnumerator AvviaAnteprimaMostraBrano()
    {
        List<string> branoDiviso = new List<string>();
        List<string> branoDivisoInSillabe = new List<string>();
        List<string> branoDivisoInParole = new List<string>();
        List<string> branoDivisoInFrasi = new List<string>();

        // Dropdown value 0 and any value outside 1 to 5 keep this default tag color; values 1 to 5
        // pick the listed names or hex codes for the rich-text color tag.
        string coloreUnità = "#EF5350";
        if (campoColoreUnità.GetComponent<Dropdown>().value == 1)
        {
            coloreUnità = "Black";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 2)
        {
            coloreUnità = "White";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 3)
        {
            coloreUnità = "Grey";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 4)
        {
            coloreUnità = "#72A98F";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 5)
        {
            coloreUnità = "#5386E4";
        }

        if (campoGrafia.GetComponent<Dropdown>().value == 0)      // Stampatello minuscolo
        {
            branoDivisoInSillabe = dividiBranoInSillabe(brano);
            branoDivisoInParole = dividiBranoInParole(brano);
            branoDivisoInFrasi = dividiBranoInFrasi(brano);
        }
        else   // Stampatello maiuscolo
        {
            branoDivisoInSillabe = dividiBranoInSillabe(brano.ToUpper());
            branoDivisoInParole = dividiBranoInParole(brano.ToUpper());
            branoDivisoInFrasi = dividiBranoInFrasi(brano.ToUpper());
        }

        while (ScenaMostraBrano.activeSelf)
        {
            // Pausa and Stop both park the loop here; stato is checked once per second.
            while (stato != "play" && stato != "precedente")      // attendo che la lettura venga avviata
            {
                yield return new WaitForSeconds(1f);
            }

            // The unit is read again on every pass, so a change of unit takes effect at the next
            // unit without restarting the coroutine.
            unità = campoUnità.options[campoUnità.value].text;      // prendo il valore del campo unità

            // decido quale sarà il "brano" da considerare
            if (unità == "Sillaba")
            {
                branoDiviso = branoDivisoInSillabe;
            }
            else if (unità == "Parola")
            {
                branoDiviso = branoDivisoInParole;
            }
            else    // frase
            {
                branoDiviso = branoDivisoInFrasi;
            }

            // sillabe_al_sec is used as seconds per syllable in the waits below. The comma that
            // CambiaNumeroDiSillabeAlSec writes is read back as a decimal point.
            sillabe_al_sec = float.Parse(campoSillabeAlSec.text.Replace(",", "."), CultureInfo.InvariantCulture);

            // The text is rebuilt from scratch on every pass, so only one piece is ever inside the
            // color tag.
            anteprimaMostraBrano.text = "";

            if (unità == "Sillaba" || unità == "Parola")   // Se inizialmente si seleziona sillabe o parole come unità
            {
                for (int i = 0; i < branoDiviso.Count; i++)
                {
                    // The regex finds the first non-letter or the end; index 0 means the piece is
                    // empty or starts with a separator, so only pieces that begin with a letter
                    // are highlighted. For "re" the first match is the end at index 2, which is
                    // highlighted; for ", " it is at 0, which is not.
                    if (indiceIlluminaBrano == i && Regex.Match(branoDiviso[i], "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)    // se supero il check e 
                    {
                        anteprimaMostraBrano.text += "<color=" + coloreUnità + ">" + branoDiviso[i] + "</color>";      // l'elemento considerato
                    }
                    else
                    {
                        anteprimaMostraBrano.text += branoDiviso[i];      // non viene evidenziato
                    }
                }
            }
            else   // Se inizialmente si seleziona frasi come unità
            {
                for (int i = 0; i < branoDiviso.Count; i++)
                {
                    // In sentence lists the odd pieces are runs of ".", "!" or "?", which match at
                    // index 0 and are never highlighted; a leading empty piece is skipped the same
                    // way.
                    if (indiceIlluminaBrano == i && Regex.Match(branoDiviso[i], "[!?.]|$", RegexOptions.IgnoreCase).Index != 0)    // se eseguo il check e 
                    {
                        anteprimaMostraBrano.text += "<color=" + coloreUnità + ">" + branoDiviso[i] + "</color>";      // l'elemento considerato è una frase
                    }
                    else
                    {
                        anteprimaMostraBrano.text += branoDiviso[i];      // non viene evidenziato
                    }
                }
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaMostraBrano.GetComponent<RectTransform>());

            // Separator pieces in syllable or word mode get no wait at all, so the loop moves past
            // spaces and punctuation in the same frame.
            if ((unità == "Sillaba" || unità == "Parola") && Regex.Match(branoDiviso[indiceIlluminaBrano], "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)
            {
                if (stato == "play")
                {
                    // Example with the field at "1,5": a syllable waits 1.5 s, and the word
                    // "cane", split into "ca" and "ne", waits 1.5 * 2 = 3 s.
                    if (unità == "Sillaba") yield return new WaitForSeconds(sillabe_al_sec);      // attendo
                    else if (unità == "Parola")
                        yield return new WaitForSeconds(sillabe_al_sec * dividiParolaInSillabe(branoDiviso[indiceIlluminaBrano]).Count);      // attendo
                }
            }
            else if (unità == "Frase")
            {
                // The sentence time is the syllable total of its words. For " Come va" the words
                // are "Come" (Co-me) and "va", so 3 syllables; at "0,5" that is 1.5 s. A sentence
                // piece that is only end marks counts 0 syllables and waits zero seconds.
                List<string> paroleIndividuali = dividiBranoInParole(branoDiviso[indiceIlluminaBrano]);

                int numSillabe = 0;
                foreach (string parola in paroleIndividuali)
                {
                    if (Regex.Match(parola, "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)
                    {
                        numSillabe += dividiParolaInSillabe(parola).Count;
                    }
                }

                if (stato == "play") 
                    yield return new WaitForSeconds(sillabe_al_sec * numSillabe);      // attendo
            }

            // If stato changed during the wait (pause or stop), the index is not advanced; with
            // "pausa" the loop returns to polling on the same unit.
            if (stato == "play")
            {
                indiceIlluminaBrano++;        // passo alla prossima    
                // After the last unit the reading stops, as if Stop were pressed.
                if (indiceIlluminaBrano == branoDiviso.Count) Stop();
            }

            else if (stato == "precedente")
            {
                // Back steps one unit, then skips backwards over separator pieces (end marks for
                // sentences) so it lands on a word or a sentence. It never goes below 0.
                if (indiceIlluminaBrano > 0)
                {
                    // Example with word pieces "Un", " ", "re", ", ", "io" at index 4: one step
                    // back lands on ", ", which starts with a non-letter, so the loop continues to
                    // 2 and "re" is highlighted next.
                    indiceIlluminaBrano--;

                    while (indiceIlluminaBrano > 0 && Regex.Match(branoDiviso[indiceIlluminaBrano], unità == "Frase" ? "[!?.]|$" : "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index == 0)
                    {
                        indiceIlluminaBrano--;
                    }
                }
                // Back is a one-shot command; setting "play" here makes the next pass draw the
                // earlier unit and wait for it normally.
                stato = "play";
            }
        }
    }

    /// <summary>
    /// Goes back one panel depending on which is active; from the new-text panel it leaves at once
    /// when the text box is blank or whitespace only, and asks for confirmation otherwise.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        if (ScenaBraniPaziente.activeSelf)   // se siamo in ScenaBraniPaziente
        {
            // From the list panel, back leaves this screen entirely by loading another scene.
            StartCoroutine(Esci());     // esci
        }
        else if (ScenaFiltri.activeSelf)    // se siamo in scenaFiltri
        {
            StartCoroutine("ApriScenaBraniPaziente");   // torna a ScenaBraniPaziente
            // Stops the filters preview at once; its own loop would otherwise keep running until
            // its current wait ended.
            StopCoroutine(IEnumeratorAvviaAnteprima);
        }
        else if (ScenaStile.activeSelf)     // se siamo in ScenaStile
        {
            StartCoroutine("ApriScenaFiltri");      // torna a ScenaFiltri
        }
        else if (ScenaMostraBrano.activeSelf)        // se siamo in ScenaMostraBrano
        {
            StartCoroutine("ApriScenaStile");
        }
        else if(ScenaNuovoBrano.activeSelf)
        {
            if (String.IsNullOrEmpty(testoNuovoBrano.text.Trim()))
            {
                ChiudiScenaNuovoBrano();
            }
            else
            {
                StartCoroutine(ApriPopupAnnullaConferma());
            }
        }

    }

    /// <summary>
    /// Removes the list selection and clears its preview, hiding the delete button's parent and
    /// showing the empty message again; brano keeps the text.
    /// </summary>
    private void DeselezionaBrano()
    {
        branoSelezionatoTransform.GetComponent<Button>().enabled = true;                 // riattiva l'interazione all'elemento precedentemente selezionato
        branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;     // togli l'immagine magenta

        titoloBranoSelezionato.text = "";
        anteprimaBranoSelezionato.text = "";
        branoSelezionatoTransform = null;
        buttonEliminaBrano.transform.parent.gameObject.SetActive(false);
        messaggioNessunBrano.SetActive(true);
    }

    /// <summary>
    /// Shows the filters panel, with the forward button labelled "Avanti" and visible, both scroll
    /// views reset to the top, and the filter preview started. It is reached both forward from the
    /// list and back from the style panel.
    /// </summary>
    public IEnumerator ApriScenaFiltri()
    {
        eventi.enabled = false;

        yield return new WaitForSeconds(0.05f);

        eventi.enabled = true;

        ButtonAvanti.GetComponentInChildren<Text>().text = "Avanti";
        ButtonAvanti.SetActive(true);

        // The list selection is cleared only when coming from the list panel, which also means the
        // highlight is gone if the user later returns there.
        if (ScenaBraniPaziente.activeSelf && branoSelezionatoTransform != null) DeselezionaBrano();

        ScenaBraniPaziente.SetActive(false);

        ScenaStile.SetActive(false);

        ScenaFiltri.transform.GetChild(0).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.SetActive(true);

        // The previous handle is overwritten without StopCoroutine; a style preview left over ends
        // itself because ScenaStile was just deactivated.
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// Shows the style panel from either the filters panel or the reading panel, labels the forward
    /// button "Inizia", shows the back button and swaps whatever preview or reading loop is running
    /// for the style preview.
    /// </summary>
    public IEnumerator ApriScenaStile()
    {

        eventi.enabled = false;

        yield return new WaitForSeconds(0.05f);

        eventi.enabled = true;

        ButtonAvanti.GetComponentInChildren<Text>().text = "Inizia";

        ScenaFiltri.SetActive(false);
        ScenaMostraBrano.SetActive(false);
        Indietro.SetActive(true);
        ScenaStile.SetActive(true);

        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprimaStile");

    }

    /// <summary>
    /// Returns to the list with the forward button hidden; it is shown again by ApriScenaFiltri.
    /// </summary>
    public IEnumerator ApriScenaBraniPaziente()
    {
        eventi.enabled = false;

        yield return new WaitForSeconds(0.05f);

        eventi.enabled = true;

        ScenaFiltri.SetActive(false);
        ScenaBraniPaziente.SetActive(true);
        ButtonAvanti.GetComponentInChildren<Text>().text = "Usa questo brano";
        ButtonAvanti.SetActive(false);

    }

    /// <summary>
    /// Restarts the style preview so that the pieces are split again in the newly chosen case.
    /// </summary>
    public void GestioneGrafia()
    {
        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprimaStile");
    }

    /// <summary>
    /// Values 0, 1 and 2 give sizes 25, 15 and 35 for both the style preview and the reading text;
    /// any other value leaves the size unchanged.
    /// </summary>
    public void GestioneDimensione()
    {
        if (campoDimensione.GetComponent<Dropdown>().value == 0)
        {
            anteprimaStile.fontSize = 25;
            anteprimaMostraBrano.fontSize = 25;
        }
        else if (campoDimensione.GetComponent<Dropdown>().value == 1)
        {
            anteprimaStile.fontSize = 15;
            anteprimaMostraBrano.fontSize = 15;
        }
        else if (campoDimensione.GetComponent<Dropdown>().value == 2)
        {
            anteprimaStile.fontSize = 35;
            anteprimaMostraBrano.fontSize = 35;
        }
        // Only the style preview is rebuilt here; the reading text's layout is rebuilt when that
        // panel opens and on every reading pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaStile.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Each value sets the same RGB on both texts and keeps the current transparency in the alpha;
    /// for trasparenza 30 the alpha is 255 - 76.5 = 178.5, cast down to 178.
    /// </summary>
    public void GestioneColoreTesto()
    {
        if (campoColoreTesto.GetComponent<Dropdown>().value == 0)
        {
            anteprimaStile.color = new Color32(0, 0, 0, (byte)(255 - ((255 * trasparenza) / 100)));
            anteprimaMostraBrano.color = new Color32(0, 0, 0, (byte)(255 - ((255 * trasparenza) / 100)));
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 1)
        {
            anteprimaStile.color = new Color32(83, 134, 228, (byte)(255 - ((255 * trasparenza) / 100)));
            anteprimaMostraBrano.color = new Color32(83, 134, 228, (byte)(255 - ((255 * trasparenza) / 100)));
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 2)
        {
            anteprimaStile.color = new Color32(255, 255, 255, (byte)(255 - ((255 * trasparenza) / 100)));
            anteprimaMostraBrano.color = new Color32(255, 255, 255, (byte)(255 - ((255 * trasparenza) / 100)));
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 3)
        {
            anteprimaStile.color = new Color32(127, 127, 127, (byte)(255 - ((255 * trasparenza) / 100)));
            anteprimaMostraBrano.color = new Color32(127, 127, 127, (byte)(255 - ((255 * trasparenza) / 100)));
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 4)
        {
            anteprimaStile.color = new Color32(239, 83, 80, (byte)(255 - ((255 * trasparenza) / 100)));
            anteprimaMostraBrano.color = new Color32(239, 83, 80, (byte)(255 - ((255 * trasparenza) / 100)));
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 5)
        {
            anteprimaStile.color = new Color32(114, 169, 143, (byte)(255 - ((255 * trasparenza) / 100)));
            anteprimaMostraBrano.color = new Color32(114, 169, 143, (byte)(255 - ((255 * trasparenza) / 100)));
        }
    }

    /// <summary>
    /// The background image is the first child of the text's great-grandparent, so this depends on
    /// both texts sitting at that depth in the same kind of hierarchy.
    /// </summary>
    public void GestioneColoreSfondo()
    {
        if (campoColoreSfondo.GetComponent<Dropdown>().value == 0)      // bianco
        {
            anteprimaStile.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = Color.white;
            anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = Color.white;
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 1)      // nero
        {
            anteprimaStile.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = Color.black;
            anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = Color.black;
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 2)      // grigio
        {
            anteprimaStile.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = Color.grey;
            anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = Color.grey;
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 3)      // rosso
        {
            anteprimaStile.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = new Color32(239, 83, 80, 255);
            anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = new Color32(239, 83, 80, 255);
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 4)      // verde
        {
            anteprimaStile.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = new Color32(114, 169, 143, 255);
            anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = new Color32(114, 169, 143, 255);
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 5)      // blu
        {
            anteprimaStile.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = new Color32(83, 134, 228, 255);
            anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color = new Color32(83, 134, 228, 255);
        }
    }

    /// <summary>
    /// Loops a fixed sample text on the style panel with the chosen case and highlight color, so
    /// style choices can be seen before reading. It works like the reading loop but ignores stato,
    /// always waits, and wraps back to the first piece after the last, ending only when the style
    /// panel is inactive.
    /// </summary>
    public IEnumerator AvviaAnteprimaStile()
    {
        //brano come stringa
        string stringaLunga = "Un re indiano ordinò che si radunassero tutti i ciechi; e quando i ciechi furono arrivati alla reggia, fece mostrare a loro i suoi elefanti. Uno tastò le zampe, un altro la punta della coda, un terzo la radice della coda, un quarto il ventre, un quinto il groppone, un sesto le orecchie, un settimo le zanne, un ottavo la proboscide. Poi il re chiamò a sé quei ciechi, e domandò: \"Come sono fatti i miei elefanti?\" Uno dei ciechi disse: \"I tuoi elefanti somigliano a colonne!\" Era il cieco che aveva tastato le zampe. Un altro cieco disse: \"Somigliano a scopette!\" Era quello che aveva tastato la punta della coda. Un terzo disse: \"Somigliano a rami!\" Era quello che aveva tastato la radice della coda. Quello che aveva tastato il ventre, disse: \"Gli elefanti somigliano a un mucchio di terra!\" Quello che aveva tastato i fianchi, disse: \"Somigliano a un muraglione!\" Quello che aveva tastato il groppone disse: \"Somigliano a una montagna!\" Quello che aveva tastato le orecchie, disse: \"Somigliano a fazzoletti!\" Quello che aveva tastato la testa, disse: \"Somigliano a un gran mortaio!\" Quello che aveva tastato le zanne, disse: \"Somigliano a corna!\" Quello che aveva tastato la proboscide, disse: \"Somigliano a una grossa fune!\" E tutti quei ciechi si misero a discutere\u00A0e\u00A0a\u00A0litigare.";

        List<string> branoDiviso = new List<string>();
        List<string> branoDivisoInSillabe = new List<string>();
        List<string> branoDivisoInParole = new List<string>();
        List<string> branoDivisoInFrasi = new List<string>();

        string coloreUnità = "#EF5350";
        if (campoColoreUnità.GetComponent<Dropdown>().value == 1)
        {
            coloreUnità = "Black";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 2)
        {
            coloreUnità = "White";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 3)
        {
            coloreUnità = "Grey";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 4)
        {
            coloreUnità = "#72A98F";
        }
        else if (campoColoreUnità.GetComponent<Dropdown>().value == 5)
        {
            coloreUnità = "#5386E4";
        }

        if (campoGrafia.GetComponent<Dropdown>().value == 0)      // Stampatello minuscolo
        {
            branoDivisoInSillabe = dividiBranoInSillabe(stringaLunga);
            branoDivisoInParole = dividiBranoInParole(stringaLunga);
            branoDivisoInFrasi = dividiBranoInFrasi(stringaLunga);
        }
        else   // Stampatello maiuscolo
        {
            branoDivisoInSillabe = dividiBranoInSillabe(stringaLunga.ToUpper());
            branoDivisoInParole = dividiBranoInParole(stringaLunga.ToUpper());
            branoDivisoInFrasi = dividiBranoInFrasi(stringaLunga.ToUpper());
        }

        // Local index, so each restart of this preview begins from the first piece.
        int illumina = 0;

        while (ScenaStile.activeSelf)
        {

            unità = campoUnità.options[campoUnità.value].text;      // prendo il valore del campo unità

            // decido quale sarà il "brano" da considerare
            if (unità == "Sillaba")
            {
                branoDiviso = branoDivisoInSillabe;
            }
            else if (unità == "Parola")
            {
                branoDiviso = branoDivisoInParole;
            }
            else    // frase
            {
                branoDiviso = branoDivisoInFrasi;
            }

            sillabe_al_sec = float.Parse(campoSillabeAlSec.text.Replace(",", "."), CultureInfo.InvariantCulture);

            anteprimaStile.text = "";

            if (unità == "Sillaba" || unità == "Parola")   // Se inizialmente si seleziona sillabe o parole come unità
            {
                for (int i = 0; i < branoDiviso.Count; i++)
                {
                    if (illumina == i && Regex.Match(branoDiviso[i], "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)    // se supero il check e 
                    {
                        anteprimaStile.text += "<color=" + coloreUnità + ">" + branoDiviso[i] + "</color>";      // l'elemento considerato
                    }
                    else
                    {
                        anteprimaStile.text += branoDiviso[i];      // non viene evidenziato
                    }
                }
            }
            else   // Se inizialmente si seleziona frasi come unità
            {
                for (int i = 0; i < branoDiviso.Count; i++)
                {
                    if (illumina == i && Regex.Match(branoDiviso[i], "[!?.]|$", RegexOptions.IgnoreCase).Index != 0)    // se eseguo il check e 
                    {
                        anteprimaStile.text += "<color=" + coloreUnità + ">" + branoDiviso[i] + "</color>";      // l'elemento considerato è una frase
                    }
                    else
                    {
                        anteprimaStile.text += branoDiviso[i];      // non viene evidenziato
                    }
                }
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaStile.GetComponent<RectTransform>());

            // Separator pieces get no wait here either; only word or syllable pieces and sentence
            // entries pause the loop.
            if ((unità == "Sillaba" || unità == "Parola") && Regex.Match(branoDiviso[illumina], "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)
            {
                if (unità == "Sillaba") yield return new WaitForSeconds(sillabe_al_sec);      // attendo
                else if (unità == "Parola")
                    yield return new WaitForSeconds(sillabe_al_sec * dividiParolaInSillabe(branoDiviso[illumina]).Count);      // attendo
            }
            else if (unità == "Frase")
            {
                List<string> paroleIndividuali = dividiBranoInParole(branoDiviso[illumina]);   // divido la frase in parole

                int numSillabe = 0;
                foreach (string parola in paroleIndividuali)     // per ogni parola
                {
                    if (Regex.Match(parola, "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)      // se considero una parola
                    {
                        numSillabe += dividiParolaInSillabe(parola).Count;       // aggiorno il contatore delle sillabe
                    }
                }

                yield return new WaitForSeconds(sillabe_al_sec * numSillabe);      // attendo
            }

            illumina++;     // passo alla prossima

            // Wrapping to 0 keeps the preview running without end; an index equal to Count would
            // otherwise fail on the next lookup.
            if (illumina == branoDiviso.Count)
            {
                illumina = 0;
            }
        }
    }

    /// <summary>
    /// Filters panel preview: the same sample text split as written, with no case choice,
    /// highlighted with a fixed red tag, and looping until the filters panel is inactive. The unit
    /// and the time per syllable are read again on every pass.
    /// </summary>
    public IEnumerator AvviaAnteprima()
    {
        string stringaLunga = "Un re indiano ordinò che si radunassero tutti i ciechi; e quando i ciechi furono arrivati alla reggia, fece mostrare a loro i suoi elefanti. Uno tastò le zampe, un altro la punta della coda, un terzo la radice della coda, un quarto il ventre, un quinto il groppone, un sesto le orecchie, un settimo le zanne, un ottavo la proboscide. Poi il re chiamò a sé quei ciechi, e domandò: \"Come sono fatti i miei elefanti?\" Uno dei ciechi disse: \"I tuoi elefanti somigliano a colonne!\" Era il cieco che aveva tastato le zampe. Un altro cieco disse: \"Somigliano a scopette!\" Era quello che aveva tastato la punta della coda. Un terzo disse: \"Somigliano a rami!\" Era quello che aveva tastato la radice della coda. Quello che aveva tastato il ventre, disse: \"Gli elefanti somigliano a un mucchio di terra!\" Quello che aveva tastato i fianchi, disse: \"Somigliano a un muraglione!\" Quello che aveva tastato il groppone disse: \"Somigliano a una montagna!\" Quello che aveva tastato le orecchie, disse: \"Somigliano a fazzoletti!\" Quello che aveva tastato la testa, disse: \"Somigliano a un gran mortaio!\" Quello che aveva tastato le zanne, disse: \"Somigliano a corna!\" Quello che aveva tastato la proboscide, disse: \"Somigliano a una grossa fune!\" E tutti quei ciechi si misero a discutere\u00A0e\u00A0a\u00A0litigare.";

        List<string> branoDiviso = new List<string>();
        List<string> branoDivisoInSillabe = dividiBranoInSillabe(stringaLunga);
        List<string> branoDivisoInParole = dividiBranoInParole(stringaLunga);
        List<string> branoDivisoInFrasi = dividiBranoInFrasi(stringaLunga);

        int illumina = 0;

        while (ScenaFiltri.activeSelf)
        {
            unità = campoUnità.options[campoUnità.value].text;      // prendo il valore del campo unità

            // decido quale sarà il "brano" da considerare
            if (unità == "Sillaba")
            {
                branoDiviso = branoDivisoInSillabe;
            }
            else if (unità == "Parola")
            {
                branoDiviso = branoDivisoInParole;
            }
            else    // frase
            {
                branoDiviso = branoDivisoInFrasi;
            }

            sillabe_al_sec = float.Parse(campoSillabeAlSec.text.Replace(",", "."), CultureInfo.InvariantCulture);

            anteprimaFiltri.text = "";

            if (unità == "Sillaba" || unità == "Parola")   // Se inizialmente si seleziona sillabe o parole come unità
            {
                for (int i = 0; i < branoDiviso.Count; i++)
                {
                    if (illumina == i && Regex.Match(branoDiviso[i], "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)    // se supero il check e 
                    {
                        anteprimaFiltri.text += "<color=red>" + branoDiviso[i] + "</color>";      // l'elemento considerato
                    }
                    else
                    {
                        anteprimaFiltri.text += branoDiviso[i];      // non viene evidenziato
                    }
                }
            }
            else   // Se inizialmente si seleziona frasi come unità
            {
                for (int i = 0; i < branoDiviso.Count; i++)
                {
                    if (illumina == i && Regex.Match(branoDiviso[i], "[!?.]|$", RegexOptions.IgnoreCase).Index != 0)    // se eseguo il check e 
                    {
                        anteprimaFiltri.text += "<color=red>" + branoDiviso[i] + "</color>";      // l'elemento considerato è una frase
                    }
                    else
                    {
                        anteprimaFiltri.text += branoDiviso[i];      // non viene evidenziato
                    }
                }
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaFiltri.GetComponent<RectTransform>());

            if ((unità == "Sillaba" || unità == "Parola") && Regex.Match(branoDiviso[illumina], "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)
            {
                if (unità == "Sillaba") yield return new WaitForSeconds(sillabe_al_sec);      // attendo
                else if (unità == "Parola")
                    yield return new WaitForSeconds(sillabe_al_sec * dividiParolaInSillabe(branoDiviso[illumina]).Count);      // attendo
            }
            else if (unità == "Frase")
            {
                List<string> paroleIndividuali = dividiBranoInParole(branoDiviso[illumina]);   // divido la frase in parole

                int numSillabe = 0;
                foreach (string parola in paroleIndividuali)     // per ogni parola
                {
                    if (Regex.Match(parola, "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index != 0)      // se considero una parola
                    {
                        numSillabe += dividiParolaInSillabe(parola).Count;       // aggiorno il contatore delle sillabe
                    }
                }

                yield return new WaitForSeconds(sillabe_al_sec * numSillabe);      // attendo
            }

            illumina++;     // passo alla prossima

            if (illumina == branoDiviso.Count)
            {
                illumina = 0;
            }
        }
    }

    /// <summary>
    /// Takes the transparency dropdown's caption and drops its last character before parsing, so
    /// the caption must end in exactly one non-numeric character after the number; a caption like
    /// "30%" would give 30.
    /// </summary>
    public void cambiaTrasparenza()
    {
        trasparenza = float.Parse(campoTrasparenza.GetComponentInChildren<Text>().text.Substring(0, campoTrasparenza.GetComponentInChildren<Text>().text.Length - 1)); // prendo il valore del campo trasparenza

        // The style preview keeps its RGB and gets only a new alpha, while the filters preview is
        // always set back to black with that alpha.
        Color32 coloreFiltri = anteprimaStile.color;

        coloreFiltri.a = (byte)(255 - ((255 * trasparenza) / 100));     // cambio il valore della trasparenza

        anteprimaFiltri.color = new Color32(0, 0, 0, (byte)(255 - ((255 * trasparenza) / 100)));   // preservo il colore nero
        anteprimaStile.color = coloreFiltri;      // assegno a anteprimaStile il nuovo valore di trasparenza
    }

    /// <summary>
    /// Restarting makes the filters preview re-pick its list and begin at the first piece of the
    /// new unit.
    /// </summary>
    public void cambiaUnità()
    {
        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// The style preview reads the highlight color only once at start, so it is restarted for the
    /// new color to show.
    /// </summary>
    public void cambiaColoreUnità()
    {
        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprimaStile");
    }

    /// <summary>
    /// The pressed button is found through the EventSystem's selected object name, "Più" or "Meno".
    /// The value is parsed with a comma read as a point, moved by 0.5, and written back with a
    /// comma; whole numbers lose their decimals, so "1,5" plus 0.5 gives "2".
    /// </summary>
    public void CambiaNumeroDiSillabeAlSec()
    {
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            campoSillabeAlSec.text = (float.Parse(campoSillabeAlSec.text.Replace(",", "."), CultureInfo.InvariantCulture) + 0.5f).ToString(CultureInfo.InvariantCulture).Replace(".", ",");  // incremento il campo sillabe al secondo

            if (!MenoSillabeAlSec.GetComponent<Button>().interactable)    // se prima il valore minimo era attivo
                MenoSillabeAlSec.GetComponent<Button>().interactable = true;        // lo riabilito

            // The limit is detected by exact text, so it relies on the 0.5 steps landing on "9,5";
            // from "9" one press gives "9,5" and disables Più.
            if (campoSillabeAlSec.text == "9,5")        // se il valore è massimo
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (!PiùSillabeAlSec.GetComponent<Button>().interactable)    // se prima il valore massimo era attivo
                PiùSillabeAlSec.GetComponent<Button>().interactable = true;  // lo riabilito

            campoSillabeAlSec.text = (float.Parse(campoSillabeAlSec.text.Replace(",", "."), CultureInfo.InvariantCulture) - 0.5f).ToString(CultureInfo.InvariantCulture).Replace(".", ",");    // decremento il campo sillabe al secondo

            // Likewise "1" minus 0.5 gives "0,5" and disables Meno; Più is re-enabled before the
            // decrement because any lower value is below the maximum.
            if (campoSillabeAlSec.text == "0,5")        // se il valore è minimo
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
        }
        // The filters preview reads the field on every pass, but it is restarted so the new time
        // applies from the first piece.
        StopCoroutine(IEnumeratorAvviaAnteprima);
        IEnumeratorAvviaAnteprima = StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// Splits into alternating pieces: text up to the first ".", "!" or "?", then the whole run of
    /// those marks. "Ciao. Come stai?" gives "Ciao", ".", " Come stai", "?". Each pass consumes at
    /// least one character, because when the text starts with a mark the first piece is empty and
    /// the second is not. Joining the pieces gives back the input.
    /// </summary>
    List<string> dividiBranoInFrasi(string s)
    {
        if (s == null)
            return null;

        List<string> branoDiviso = new List<string>();

        while (s.Length > 0)
        {
            string daAggiungere = s.Substring(0, Regex.Match(s, "[!?.]|$", RegexOptions.IgnoreCase).Index);
            branoDiviso.Add(daAggiungere);
            s = s.Substring(daAggiungere.Length);

            string daAggiungereAnche = s.Substring(0, Regex.Match(s, "[^!?.]|$", RegexOptions.IgnoreCase).Index);
            branoDiviso.Add(daAggiungereAnche);
            s = s.Substring(daAggiungereAnche.Length);
        }

        return branoDiviso;
    }

    /// <summary>
    /// Splits into alternating runs of letters (a to z and the listed accented vowels, case
    /// ignored) and runs of everything else. "Un re, io" gives "Un", " ", "re", ", ", "io", ""; the
    /// trailing empty piece comes from the second match hitting the end. Apostrophes and no-break
    /// spaces count as separators.
    /// </summary>
    List<string> dividiBranoInParole(string s)
    {
        if (s == null)
            return null;

        List<string> branoDiviso = new List<string>();

        while (s.Length > 0)
        {
            string daAggiungere = s.Substring(0, Regex.Match(s, "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index);
            branoDiviso.Add(daAggiungere);
            s = s.Substring(daAggiungere.Length);

            string daAggiungereAnche = s.Substring(0, Regex.Match(s, "[a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index);
            branoDiviso.Add(daAggiungereAnche);
            s = s.Substring(daAggiungereAnche.Length);
        }

        return branoDiviso;
    }

    /// <summary>
    /// Same alternation as dividiBranoInParole, but each letter run is replaced by its syllables,
    /// while separators are kept as single pieces. "Un re," gives "Un", " ", "re", ",". An empty
    /// letter run adds nothing, because dividiParolaInSillabe returns an empty list for it.
    /// </summary>
    List<string> dividiBranoInSillabe(string s)
    {
        if (s == null)
            return null;

        List<string> branoDiviso = new List<string>();

        while (s.Length > 0)
        {
            string daAggiungere = s.Substring(0, Regex.Match(s, "[^a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index);

            foreach (string sillaba in dividiParolaInSillabe(daAggiungere))
            {
                branoDiviso.Add(sillaba);
            }

            s = s.Substring(daAggiungere.Length);

            string daAggiungereAnche = s.Substring(0, Regex.Match(s, "[a-záéíóúàèìòù]|$", RegexOptions.IgnoreCase).Index);
            branoDiviso.Add(daAggiungereAnche);
            s = s.Substring(daAggiungereAnche.Length);
        }

        return branoDiviso;
    }

    /// <summary>
    /// Tests membership in the upper-case vowel list after upper-casing the character, so plain and
    /// accented vowels of either case count; every other character, including "y", is treated as a
    /// consonant.
    /// </summary>
    bool isVocale(char c)
    {
        if ("AEIOUÁÉÍÓÚÀÈÌÒÙ".IndexOf(c.ToString().ToUpper()) != -1)           // Verifica se il carattere è una vocale, ignorando il case
            return true;

        return false;
    }

    // CASISTICHE
    //  - V:  vocale
    //  - C: consonante
    //  - Può essere seguito dal trattino

    //  - CVC: ca-ne
    //  - CVCC: man-go
    //  - CCVC: pra-to
    //  - CCVCC: bron-to
    //  - VC: al-to
    //  - VCC: ec-co
    //  - VCCC: ec-stasi
    //  - VV: a-iuola
    //  - VVC
    //  - VVCC

    List<string> dividiParolaInSillabe(string word)
    {
        string parolaMaiuscola = word.ToUpper();
        List<string> sillabe = new List<string>();

        int indiceParola = 0;
        while (indiceParola < parolaMaiuscola.Length)
        {
            // Consonants never end a syllable on their own; a leading run such as "pr" in "prato"
            // becomes the start of the first syllable.
            if (!isVocale(parolaMaiuscola[indiceParola]))      // Se il carattere corrente non è una vocale
            {
                if (sillabe.Count < 1)              // Se "sillabe" è vuoto
                    sillabe.Add(word[indiceParola].ToString());         // crea un nuovo elemento aggiungendo il carattere
                else        // Altrimenti
                    // aggiungi il carattere all'ultimo elemento
                    sillabe[sillabe.Count - 1] += word[indiceParola];
                indiceParola++;
            }
            // VC
            else if (indiceParola + 1 < parolaMaiuscola.Length && !isVocale(parolaMaiuscola[indiceParola + 1]))
            {
                // A vowel and a final consonant stay together, as in "Un", which gives the single
                // syllable "Un" once the trailing empty string is removed.
                if (indiceParola + 2 >= parolaMaiuscola.Length)        // Se la parola termina con la consonante
                {
                    // Sulla base del fatto che il fascicolo di elementi sillabe è vuoto o meno
                    // ne accorpo uno nuovo al fascicolo
                    if (sillabe.Count < 1)
                        sillabe.Add(word.Substring(indiceParola, 2));
                    else
                        sillabe[sillabe.Count - 1] += word.Substring(indiceParola, 2);

                    // Lo torno a vuoto
                    sillabe.Add("");
                    indiceParola = indiceParola + 2;
                }
                // VCV
                else if (isVocale(parolaMaiuscola[indiceParola + 2]))
                {
                    if (sillabe.Count < 1)
                        sillabe.Add(word[indiceParola].ToString());
                    else
                        sillabe[sillabe.Count - 1] += word[indiceParola];

                    // Lo torno a vuoto
                    sillabe.Add("");
                    indiceParola = indiceParola + 1;
                }
                // CCCVCC / AB-BRACCIARSI/AB-BRUCIARE
                else if (parolaMaiuscola[indiceParola + 1] == parolaMaiuscola[indiceParola + 2] || (parolaMaiuscola[indiceParola + 1] == 'R' && parolaMaiuscola[indiceParola + 2] == 'L'))
                {
                    if (sillabe.Count < 1)
                        sillabe.Add(word.Substring(indiceParola, 2));
                    else
                        sillabe[sillabe.Count - 1] += word.Substring(indiceParola, 2);

                    // Lo torno a vuoto
                    sillabe.Add("");
                    indiceParola = indiceParola + 2;
                }
                // CVCC / PAS-TO
                // CVCC.
                else if (("S".IndexOf(parolaMaiuscola[indiceParola + 1]) != -1)
                    || "G".IndexOf(parolaMaiuscola[indiceParola + 1]) != -1 && "N".IndexOf(parolaMaiuscola[indiceParola + 2]) != -1)
                {
                    if (sillabe.Count < 1)
                        sillabe.Add(word[indiceParola].ToString());
                    else
                        sillabe[sillabe.Count - 1] += word[indiceParola];

                    // Lo torno a vuoto
                    sillabe.Add("");
                    indiceParola = indiceParola + 1;
                }
                // CCVCC / FTIG-LIO
                else if ("RLH".IndexOf(parolaMaiuscola[indiceParola + 2]) != -1)
                {
                    if (sillabe.Count < 1)
                        sillabe.Add(word[indiceParola].ToString());
                    else
                        sillabe[sillabe.Count - 1] += word[indiceParola];

                    // Lo torno a vuoto
                    sillabe.Add("");
                    indiceParola = indiceParola + 1;
                }
                // CVCC
                // OR-DI-NE
                else
                {
                    // Any other pair of consonants is split between them, as in "or-di-ne".
                    if (sillabe.Count < 1)
                        sillabe.Add(word.Substring(indiceParola, 2));
                    else
                        sillabe[sillabe.Count - 1] += word.Substring(indiceParola, 2);

                    // Lo torno a vuoto
                    sillabe.Add("");
                    indiceParola = indiceParola + 2;
                }
            }
            // VV/VVC
            else if (indiceParola + 1 < parolaMaiuscola.Length && ("IÍÌ".IndexOf(parolaMaiuscola[indiceParola + 1]) != -1))
            {
                // After "qu" with a third vowel following, the "u" and the "i" are both kept in
                // the open syllable, so all three vowels end up together.
                if (indiceParola + 2 < parolaMaiuscola.Length && indiceParola > 1
                    && parolaMaiuscola.Substring(indiceParola - 1, 2) == "QU" && isVocale(parolaMaiuscola[indiceParola + 2]))
                {
                    if (sillabe.Count < 1)
                        sillabe.Add(word.Substring(indiceParola, 2));
                    else
                        sillabe[sillabe.Count - 1] += word.Substring(indiceParola, 2);

                    indiceParola += 2;
                }
                else if (indiceParola + 2 >= parolaMaiuscola.Length || (indiceParola + 2 < parolaMaiuscola.Length && isVocale(parolaMaiuscola[indiceParola + 2])))
                {                    
                    if (sillabe.Count < 1)
                        sillabe.Add(word[indiceParola].ToString());
                    else
                        sillabe[sillabe.Count - 1] += word[indiceParola];

                    sillabe.Add("");
                    indiceParola = indiceParola + 1;
                }
                else
                {                    
                    if (sillabe.Count < 1)
                        sillabe.Add(word[indiceParola].ToString());
                    else
                        sillabe[sillabe.Count - 1] += word[indiceParola];

                    indiceParola = indiceParola + 1;
                }
            }
            // V
            else if ("IÍÌUÚÙ".IndexOf(parolaMaiuscola[indiceParola]) != -1)
            {
                if (sillabe.Count < 1)
                    sillabe.Add(word[indiceParola].ToString());
                else
                    sillabe[sillabe.Count - 1] += word[indiceParola];

                indiceParola = indiceParola + 1;
            }
            // CF
            else
            {                
                // Every other vowel, either final or followed by a vowel other than "i", closes
                // its syllable, as in the "e" of "ca-ne".
                if (sillabe.Count < 1)
                    sillabe.Add(word[indiceParola].ToString());
                else
                    sillabe[sillabe.Count - 1] += word[indiceParola];

                //aggiunge un elemento vuoto per marcare la fine della sillaba
                sillabe.Add("");
                indiceParola = indiceParola + 1;
            }
        }

        // The last closing step leaves an empty placeholder, which is dropped so the count equals
        // the number of syllables; an empty word returns an empty list.
        if (sillabe.Count > 0 && sillabe[sillabe.Count - 1] == "")
        {
            sillabe.RemoveAt(sillabe.Count - 1);
        }

        return sillabe;
    }

    private void SfogliaButtonClick()
    {
        // Opens the native picker for text MIME types; a null path is treated as cancel, otherwise
        // the whole file replaces the new text box content.
        NativeFilePicker.PickFile((string path) =>
        {
            if (path == null) MostraToast("Caricamento file annullato");
            else
            {
                testoNuovoBrano.text = System.IO.File.ReadAllText(path);
                LayoutRebuilder.ForceRebuildLayoutImmediate(testoNuovoBrano.GetComponent<RectTransform>());
            }
        }, new string[] { "text/*" });
    }

    /// <summary>
    /// Confirms the new-text popup: after the input pause, a blank or whitespace-only title shows a
    /// toast and keeps the popup open. Otherwise any list selection is cleared, the popup closes,
    /// the title becomes the new-text panel's heading, and the list panel is swapped for the
    /// new-text panel.
    /// </summary>
    IEnumerator ApriScenaNuovoBrano()
    {
        yield return new WaitForSeconds(.05f);

        if (String.IsNullOrEmpty(PopUpNuovoBrano.transform.GetChild(3).GetComponent<InputField>().text.Trim()))
        {
            MostraToast("Compila il campo titolo");
            yield break;
        }

        if(branoSelezionatoTransform != null)   // se avevo brani selezionati
        {
            DeselezionaBrano();
        }

        StartCoroutine(WaitChiudi());

        ScenaNuovoBrano.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = PopUpNuovoBrano.transform.GetChild(3).GetComponent<InputField>().text;

        titoloReader.SetActive(false);
        ScenaBraniPaziente.SetActive(false);
        ScenaNuovoBrano.SetActive(true);
    }

    /// <summary>
    /// Each opening clears the title, resets the dropdown to its first option and empties the new
    /// text box, so an earlier attempt never carries over.
    /// </summary>
    public IEnumerator ApriPopUpNuovoBrano()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        PopUpNuovoBrano.transform.GetChild(3).GetComponent<InputField>().text = "";
        PopUpNuovoBrano.transform.GetChild(4).GetComponent<Dropdown>().value = 0;
        testoNuovoBrano.text = "";
        PopUpNuovoBrano.SetActive(true);
    }

    /// <summary>
    /// Used both by back with a blank text and by the confirmation popup; WaitChiudi then closes
    /// whichever popup is still open and removes the dimming.
    /// </summary>
    private void ChiudiScenaNuovoBrano()
    {
        titoloReader.SetActive(true);
        ScenaNuovoBrano.SetActive(false);
        ScenaBraniPaziente.SetActive(true);
        StartCoroutine(WaitChiudi());
    }

    IEnumerator ApriPopupAnnullaConferma()
    {
        yield return new WaitForSeconds(.05f);

        PopUpAnnullaConferma.GetComponentInChildren<Text>().text = "Sei sicuro di voler perdere\ntutti i tuoi progressi?";
        // Listeners are removed before adding, so opening the popup several times never stacks
        // several close handlers on the confirm button.
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { ChiudiScenaNuovoBrano(); });

        ScurisciSfondo.Attiva(true);
        PopUpAnnullaConferma.SetActive(true);
    }

    /// <summary>
    /// Closes only the first active popup in the order PopUp, PopUpNuovoBrano,
    /// PopUpAnnullaConferma, and then always removes the background dimming.
    /// </summary>
    IEnumerator WaitChiudi()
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
    /// Leaves this screen by loading the named scene after the usual input pause.
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;

        yield return new WaitForSeconds(0.05f);

        eventi.enabled = true;

        SceneManager.LoadScene("AbilitàStrumentali");
    }

    /// <summary>
    /// The animation state is rewound to 0 before playing, so a message shown during another toast
    /// restarts the animation.
    /// </summary>
    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0f;
        Toast.Play();

        // Only this exact message triggers a logout; any other text just shows the toast.
        if (messaggio == "Sessione scaduta, Logout.")
            LogOut();
    }

    /// <summary>
    /// Posts a JSON body holding the stored token to the logout endpoint with a synchronous call,
    /// then, without reading the response, clears all PlayerPrefs (the token included), forgets the
    /// selected student and loads the login scene.
    /// </summary>
    public void LogOut()
    {
        var client = new RestSharp.RestClient("https://apps.reader-host.example/ted/session/logout");
        var request = new RestSharp.RestRequest("", RestSharp.Method.Post);
        request.AddHeader("Content-Type", "application/json");
        // The body is built by concatenation as {"token": "<stored value>"}, spread over three
        // lines.
        var body = @"{" + "\n" +
                    @"    " + "\"token\": \"" + PlayerPrefs.GetString("token") + "\"" + "\n" +
                    @"}";
        request.AddParameter("application/json", body, RestSharp.ParameterType.RequestBody);
        client.Execute(request);

        PlayerPrefs.DeleteAll();
        GestoreInterfaccia.idStudenteSelezionato = null;

        SceneManager.LoadScene("Accesso");
    }
}
