/*
 * Runs a literature quiz screen in three stages: a list of passages filtered by the class chosen
 * in a dropdown, a reading view with recorded narration and an animated owl, and a five-question
 * multiple-choice quiz. Choosing a list entry stores the passage in branoSelezionato, which the
 * reading view, the quiz setup and the back button all read afterwards. Stages are switched by
 * turning scene GameObjects on and off, so which one is active tells CambiaScenaIndietro how far
 * to step back. Question and answer texts can be read aloud through a text-to-speech singleton,
 * and a results popup appears after the last question.
 */
using System.Collections;
using RestSharp;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;

public class GestoreEpica : MonoBehaviour
{
    /// <summary>
    /// Handle of the running owl animation, kept so that StopVoce can stop exactly that coroutine
    /// when narration ends.
    /// </summary>
    private Coroutine coroutineAnimazioneGufo;

    /// <summary>
    /// Owl frames: index 0 is the rest frame that StopVoce restores, and index 1 is the frame
    /// swapped in while narration plays.
    /// </summary>
    public Sprite[] gufo;

    //Domande
    public Animation Toast;
    public Text anteprimaBranoSelezionato;
    public Text testoDomanda;
    public Text[] testoAlternativeDomande;
    public TextMeshProUGUI titoloBranoSelezionato;
    public TextMeshProUGUI titoloBranoDaMostrare;

    /// <summary>
    /// Transform of the list entry that is currently highlighted, so that its button and highlight
    /// can be restored when another entry is chosen or the selection is cleared.
    /// </summary>
    private Transform branoSelezionatoTransform;

    public GameObject Gufo;
    public GameObject Sfondo;
    public GameObject PrefabBrano;
    public GameObject PopUp;

    //Scene
    public GameObject ScenaListaBrani;
    public GameObject ScenaMostraBrano;
    public GameObject ScenaMostraDomande;
    public GameObject caricamento;
    public GameObject messaggioNessunBrano;

    public GameObject gestureUscita;

    public Button buttonEliminaBrano;
    public Button indietroButton;
    public Button buttonUsaQuestoBrano;

    public Button playButton;
    public Button stopButton;
    public Button vaiAlleDomandeButton;
    public Button avantiDomandaButton;
    public Button playDomanda;
    public Button stopDomanda;
    public Button playA;
    public Button stopA;
    public Button playB;
    public Button stopB;
    public Button playC;
    public Button stopC;

    public Transform contentListaBrani; //Vedi <-- Con instantiate

    private EventSystem eventi;

    public AudioSource bottoni;
    public AudioSource voce;

    public Dropdown campoClasse;

    /// <summary>
    /// Passage that the reading view and the quiz use; it is null after DeselezionaBrano.
    /// </summary>
    private BraniCantastorie.Brano branoSelezionato;

    /// <summary>
    /// The five distinct questions drawn for the current quiz, indexed by nDomandaAttuale.
    /// </summary>
    private List<BraniCantastorie.Brano.Domanda> listaDomandeScelte = new List<BraniCantastorie.Brano.Domanda>();

    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Zero-based index of the question on screen, from 0 to 4.
    /// </summary>
    private int nDomandaAttuale;
    /// <summary>
    /// The sum of the correct and wrong counts equals the number of questions answered, which
    /// ProssimaDomanda checks before moving on.
    /// </summary>
    private int domandeCorrette;
    private int domandeErrate;

    private void Awake()
    {
        Application.targetFrameRate = 60;

        eventi = EventSystem.current;

        //Pulsanti

        //Schermata Lista Brani

        indietroButton.onClick.AddListener(delegate { CambiaScenaIndietro(); });
        // Coroutine calls are wrapped in StartCoroutine, otherwise the enumerator would be created
        // and never run.
        vaiAlleDomandeButton.onClick.AddListener(delegate { StartCoroutine(ApriScenaMostraDomande()); });

        //Schermata Mostra Brano

        avantiDomandaButton.onClick.AddListener(delegate { ProssimaDomanda(); });

        playButton.onClick.AddListener(delegate { PlayVoce(); });

        // Each play/stop pair swaps visibility, so only one of the two buttons is shown for a
        // given text at any time.
        playDomanda.onClick.AddListener(delegate { PlayDomanda(); playDomanda.gameObject.SetActive(false); stopDomanda.gameObject.SetActive(true); });
        stopDomanda.onClick.AddListener(delegate { StopDomanda(); playDomanda.gameObject.SetActive(true); stopDomanda.gameObject.SetActive(false); });

        playA.onClick.AddListener(delegate { PlayA(); playA.gameObject.SetActive(false); stopA.gameObject.SetActive(true); });
        stopA.onClick.AddListener(delegate { StopA(); playA.gameObject.SetActive(true); stopA.gameObject.SetActive(false); });

        playB.onClick.AddListener(delegate { PlayB(); playB.gameObject.SetActive(false); stopB.gameObject.SetActive(true); });
        stopB.onClick.AddListener(delegate { StopB(); playB.gameObject.SetActive(true); stopB.gameObject.SetActive(false); });

        playC.onClick.AddListener(delegate { PlayC(); playC.gameObject.SetActive(false); stopC.gameObject.SetActive(true); });
        stopC.onClick.AddListener(delegate { StopC(); playC.gameObject.SetActive(true); stopC.gameObject.SetActive(false); });

        stopButton.onClick.AddListener(delegate { StopVoce(); });

        //Oggetto Dinamici
        buttonUsaQuestoBrano.onClick.AddListener(delegate { StartCoroutine(ApriScenaMostraBrano()); });


        //Generico
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(WaitChiudi()); });

        // The answer buttons are the parents of the answer Text objects, so each listener passes
        // the button object that SelezionaDomanda reads the answer from.
        testoAlternativeDomande[0].transform.parent.GetComponent<Button>().onClick.AddListener(delegate { SelezionaDomanda(testoAlternativeDomande[0].transform.parent.gameObject); });
        testoAlternativeDomande[1].transform.parent.GetComponent<Button>().onClick.AddListener(delegate { SelezionaDomanda(testoAlternativeDomande[1].transform.parent.gameObject); });
        testoAlternativeDomande[2].transform.parent.GetComponent<Button>().onClick.AddListener(delegate { SelezionaDomanda(testoAlternativeDomande[2].transform.parent.gameObject); });

        // Fills the list once at startup using the class the dropdown shows at that moment.
        CaricaBraniDefault();
    }

    private void Update() {
        // The Escape key (the Android back key in Unity) only closes the popup when it is open;
        // otherwise it does nothing here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PopUp.activeSelf)
            {
                StartCoroutine(WaitChiudi());
                return;
            }
        }
    }

    public void PlayDomanda()
    {
        // Reads the text of the current question, so nDomandaAttuale must point into
        // listaDomandeScelte.
        TextSpeech.TextToSpeech.Instance.StartSpeak(listaDomandeScelte[nDomandaAttuale].testo);
    }

    public void StopDomanda()
    {
        // The Stop methods also reset their button pair, because ProssimaDomanda calls all of them
        // to clear leftover speech and stop buttons from the previous question.
        TextSpeech.TextToSpeech.Instance.StopSpeak();
        playDomanda.gameObject.SetActive(true);
        stopDomanda.gameObject.SetActive(false);
    }

    public void PlayA()
    {
        TextSpeech.TextToSpeech.Instance.StartSpeak(testoAlternativeDomande[0].text);
    }

    public void StopA()
    {
        TextSpeech.TextToSpeech.Instance.StopSpeak();
        playA.gameObject.SetActive(true);
        stopA.gameObject.SetActive(false);
    }

    public void PlayB()
    {
        TextSpeech.TextToSpeech.Instance.StartSpeak(testoAlternativeDomande[1].text);
    }

    public void StopB()
    {
        TextSpeech.TextToSpeech.Instance.StopSpeak();
        playB.gameObject.SetActive(true);
        stopB.gameObject.SetActive(false);
    }

    public void PlayC()
    {
        TextSpeech.TextToSpeech.Instance.StartSpeak(testoAlternativeDomande[2].text);
    }

    public void StopC()
    {
        TextSpeech.TextToSpeech.Instance.StopSpeak();
        playC.gameObject.SetActive(true);
        stopC.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the passage list for the class chosen in the dropdown and clears any previous
    /// selection.
    /// </summary>
    public void CaricaBraniDefault()
    {

        foreach (Transform child in contentListaBrani.transform)
        {
            // Destroy takes effect at the end of the frame, so the old entries disappear in the
            // same frame the new ones are added.
            GameObject.Destroy(child.gameObject);
        }
        DeselezionaBrano();

        List<BraniCantastorie.Brano> braniDefault = new List<BraniCantastorie.Brano>();

        // The dropdown text picks the source list: "I", "II" or "III" select one of three static
        // collections, and any other text leaves the list empty.
        if (campoClasse.options[campoClasse.value].text == "I")
        {
            braniDefault = GestoreInterfaccia.braniEpicaIMedia.GetBranoList();
        }
        else if (campoClasse.options[campoClasse.value].text == "II")
        {
            braniDefault = GestoreInterfaccia.braniEpicaIIMedia.GetBranoList();
        }
        else if (campoClasse.options[campoClasse.value].text == "III")
        {
            braniDefault = GestoreInterfaccia.braniEpicaIIIMedia.GetBranoList();
        }



        foreach (BraniCantastorie.Brano brano in braniDefault)
        {
            GameObject nuovoBrano = Instantiate(PrefabBrano);
            nuovoBrano.name = "Default";

            // The entry's title label is the first child of its second child in the prefab.
            nuovoBrano.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = brano.titolo;

            nuovoBrano.transform.SetParent(contentListaBrani);

            // foreach gives each iteration its own brano and nuovoBrano, so every listener
            // previews its own entry.
            nuovoBrano.GetComponent<Button>().onClick.AddListener(delegate
            {
                // Entries built from the default lists hide the delete button.
                buttonEliminaBrano.gameObject.SetActive(false);
                MostraAnteprimaBranoScelto(brano, nuovoBrano);
            });
            // SetParent keeps world scale by default, so the local scale is reset to one to keep
            // the prefab's size under the list.
            nuovoBrano.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Clears the selection: it hides the action panel that holds the delete button, shows the
    /// no-passage message and blanks the preview.
    /// </summary>
    private void DeselezionaBrano()
    {
        buttonEliminaBrano.transform.parent.gameObject.SetActive(false);

        messaggioNessunBrano.SetActive(true);
        if (branoSelezionatoTransform != null)
        {
            // Re-enables the button of the entry selected before and hides its highlight image
            // (third child), undoing what MostraAnteprimaBranoScelto set.
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }
        titoloBranoSelezionato.text = "";
        anteprimaBranoSelezionato.text = "";
        branoSelezionatoTransform = null;
        branoSelezionato = null;

        messaggioNessunBrano.SetActive(true);
    }

    /// <summary>
    /// Scores one answer: it locks all three buttons, colours the chosen one green or red, and on a
    /// wrong answer reveals the marker beside the correct one.
    /// </summary>
    private void SelezionaDomanda(GameObject domandaSelezionataGameobject)
    {
        foreach (Text testoAlternativa in testoAlternativeDomande)
        {
            // Disabling the buttons prevents a second answer to the same question, which would
            // otherwise count twice toward the answered total.
            testoAlternativa.transform.parent.GetComponent<Button>().enabled = false;
        }

        // The answer is matched by comparing the button's first-child text with the question's
        // corretta string, so the displayed text must equal it exactly.
        if (domandaSelezionataGameobject.transform.GetChild(0).GetComponent<Text>().text == listaDomandeScelte[nDomandaAttuale].corretta)
        {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(0, 255, 0, 255);
            domandeCorrette++;
        }
        else
        {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(255, 0, 0, 255);
            domandeErrate++;

            foreach (Text testoAlternativa in testoAlternativeDomande)
            {
                if (testoAlternativa.text == listaDomandeScelte[nDomandaAttuale].corretta)
                {
                    // The marker is the Image on the first child of the Text whose content matches
                    // the correct answer; only the first match is shown.
                    testoAlternativa.transform.GetChild(0).GetComponent<Image>().enabled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Highlights the chosen entry and shows its title and full text in the preview.
    /// </summary>
    private void MostraAnteprimaBranoScelto(BraniCantastorie.Brano brano, GameObject gameObjectListaScelta)
    {
        bottoni.Play();
        // Se la lista di brani viene riscaricata allora il brano selezionato non ha più il riferimento con l'oggetto della lista
        if (branoSelezionatoTransform != null)
        {
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }

        // The chosen entry's button is disabled so tapping it again does nothing, and its third
        // child image acts as the highlight.
        gameObjectListaScelta.GetComponent<Button>().enabled = false;
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;

        titoloBranoSelezionato.text = brano.titolo;
        anteprimaBranoSelezionato.text = brano.testo;

        branoSelezionatoTransform = gameObjectListaScelta.transform;
        branoSelezionato = brano;

        // The action panel is shown and the empty message hidden only when the panel was hidden,
        // as it is after DeselezionaBrano.
        if (!buttonEliminaBrano.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaBrano.transform.parent.gameObject.SetActive(true);
            messaggioNessunBrano.SetActive(false);
        }

        // The layout is rebuilt first so that the scroll position set next is applied to the new
        // text height; a vertical scrollbar value of 1 means the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaBranoSelezionato.GetComponent<RectTransform>());
        anteprimaBranoSelezionato.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Steps back one stage based on which scene is active: list to leaving the screen, reading to
    /// list, quiz to reading.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        if(ScenaListaBrani.activeSelf)
            StartCoroutine(Esci());
        else if (ScenaMostraBrano.activeSelf)
        {
            StopVoce();
            playButton.gameObject.SetActive(true);
            stopButton.gameObject.SetActive(false);
            Sfondo.SetActive(false);
            Gufo.SetActive(false);
            // StopAllCoroutines also ends the owl animation and any pending scene-opening
            // coroutine on this component.
            StopAllCoroutines();

            ScenaMostraBrano.SetActive(false);
            ScenaListaBrani.SetActive(true);
            // The first and third siblings of the back button, hidden while reading, are shown
            // again on the list.
            indietroButton.transform.parent.GetChild(0).gameObject.SetActive(true);
            indietroButton.transform.parent.GetChild(2).gameObject.SetActive(true);
        }
        else if (ScenaMostraDomande.activeSelf)
        {
            // Going back from the quiz restores the reading view without drawing new questions, so
            // the quiz in progress keeps its question list.
            titoloBranoDaMostrare.text = branoSelezionato.titolo;
            ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>().verticalScrollbar.value = 1;
            StopVoce();
            playButton.gameObject.SetActive(true);
            stopButton.gameObject.SetActive(false);
            Sfondo.SetActive(true);
            Gufo.SetActive(true);
            StopAllCoroutines();

            ScenaMostraBrano.SetActive(true);
            ScenaMostraDomande.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the owl between two frames every 0.15 seconds, about 6.7 swaps per second, until the
    /// coroutine is stopped.
    /// </summary>
    public IEnumerator animazioneGufo()
    {
        //Inversione di Sprite

        while (true)
        {
            // The next frame is chosen from the current sprite's name: a sprite named "Epica1"
            // becomes gufo[1], and any other becomes gufo[0].
            if (Gufo.GetComponent<SpriteRenderer>().sprite.name == "Epica1")
                Gufo.GetComponent<SpriteRenderer>().sprite = gufo[1];
            else
                Gufo.GetComponent<SpriteRenderer>().sprite = gufo[0];
            yield return new WaitForSeconds(0.15f);
        }
    }

    private void PlayVoce()
    {
        // The clip is loaded from Resources by class and title, e.g. class "II" and a passage
        // titled X give "Audio/DisciplineScolastiche/Italiano/Epica/II/X".
        voce.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Italiano/Epica/" + campoClasse.options[campoClasse.value].text + "/" + branoSelezionato.titolo);

        voce.Play();

        playButton.gameObject.SetActive(false);
        stopButton.gameObject.SetActive(true);

        // Funzione per animare le bocche del Gufo
        coroutineAnimazioneGufo = StartCoroutine(animazioneGufo());
    }

    /// <summary>
    /// Stops narration, restores the play button, stops the owl animation and resets it to the rest
    /// frame.
    /// </summary>
    private void StopVoce()
    {
        voce.Stop();
        playButton.gameObject.SetActive(true);
        stopButton.gameObject.SetActive(false);

        if (coroutineAnimazioneGufo != null)
        {
            StopCoroutine(coroutineAnimazioneGufo);
        }
        Gufo.GetComponent<SpriteRenderer>().sprite = gufo[0];
    }

    /// <summary>
    /// Prepares a new quiz for the selected passage and then switches from the list to the reading
    /// view.
    /// </summary>
    private IEnumerator ApriScenaMostraBrano()
    {
        // Resets the three answer buttons to enabled, the default blue (18, 53, 91) and no marker,
        // clearing the state of any earlier quiz.
        foreach (Text testoAlternativa in testoAlternativeDomande)
        {
            testoAlternativa.transform.parent.GetComponent<Button>().enabled = true;
            testoAlternativa.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            testoAlternativa.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        //CASUALE 5
        System.Random rnd = new System.Random((int)DateTime.Now.Ticks);

        listaDomandeScelte.Clear();

        for (int i = 0; i < 5; i++)
        {
            BraniCantastorie.Brano.Domanda domandaCasuale;
            do
            {  
                // Draws random indices until it finds a question not already chosen, so the five
                // picks are distinct.
                domandaCasuale = branoSelezionato.listaDomande[rnd.Next(0, branoSelezionato.listaDomande.Count)];
            }
            while (listaDomandeScelte.Contains(domandaCasuale));

            listaDomandeScelte.Add(domandaCasuale);
        }

        // The index and both counters are reset here, so each quiz scores from zero.
        nDomandaAttuale = 0;
        domandeCorrette = 0;
        domandeErrate = 0;

        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1) + "/5";
        testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
        List<string> risposte = new List<string>();
        risposte.Add(listaDomandeScelte[nDomandaAttuale].a);
        risposte.Add(listaDomandeScelte[nDomandaAttuale].b);
        risposte.Add(listaDomandeScelte[nDomandaAttuale].c);

        // Fisher–Yates shuffle of the three answers: for i = 2 it swaps with an index from 0 to 2,
        // and for i = 1 with an index from 0 to 1.
        for (int i = risposte.Count - 1; i > 0; i--)
        {
            int rnd2 = rnd.Next(i + 1);
            (risposte[rnd2], risposte[i]) = (risposte[i], risposte[rnd2]);
        }

        for (int i = 0; i < 3; i++)
        {
            testoAlternativeDomande[i].text = risposte[i];
        }

        titoloBranoDaMostrare.text = branoSelezionato.titolo;

        Gufo.SetActive(true);
        Sfondo.SetActive(true);
        gestureUscita.SetActive(true);
        // The short wait lets the owl and background appear a frame before the list is hidden.
        yield return new WaitForSeconds(0.05f);

        ScenaListaBrani.SetActive(false);
        ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = branoSelezionato.testo;
        ScenaMostraBrano.SetActive(true);

        // The rebuild is forced so the text's new height is known before the scroll is moved to
        // the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraBrano.GetComponent<RectTransform>());
        ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>().verticalScrollbar.value = 1;

        playButton.interactable = true;
        playButton.transform.parent.gameObject.SetActive(true);

        indietroButton.transform.parent.GetChild(0).gameObject.SetActive(false);
        indietroButton.transform.parent.GetChild(2).gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Moves from reading to the quiz: it stops narration, hides the reading extras and shows the
    /// first question already set up by ApriScenaMostraBrano.
    /// </summary>
    private IEnumerator ApriScenaMostraDomande()
    {
        StopVoce();
        Gufo.SetActive(false);
        Sfondo.SetActive(false);
        gestureUscita.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        StopAllCoroutines();
        // Resets the button label, which ProssimaDomanda changes to "Termina" on the last
        // question.
        avantiDomandaButton.GetComponentInChildren<Text>().text = "Avanti";

        ScenaMostraBrano.SetActive(false);
        ScenaMostraDomande.SetActive(true);

        // Each text and their container are rebuilt so that the scroll view, four levels above the
        // question text, can be put at the top with the final sizes.
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
        testoDomanda.transform.parent.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Fills the popup's title and body after a short delay, then dims the background and shows it.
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
    /// Advances the quiz after an answer, or finishes it after the fifth and shows the results.
    /// </summary>
    private void ProssimaDomanda()
    {
        // The answered count must exceed the current index: on question index 2, three answers are
        // needed before moving on, otherwise a toast is shown.
        if ((domandeCorrette + domandeErrate) <= nDomandaAttuale)
        {
            MostraToast("Per proseguire è necessario rispondere alla domanda");
            return;
        }
        foreach (Text testoAlternativa in testoAlternativeDomande)
        {
            testoAlternativa.transform.parent.GetComponent<Button>().enabled = true;
            testoAlternativa.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            testoAlternativa.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        // Index 4 is the fifth question, so an answer given there ends the quiz.
        if (nDomandaAttuale > 3)
        {
            //FINE DELLE DOMANDE
            DeselezionaBrano();
            ScenaMostraDomande.SetActive(false);
            indietroButton.transform.parent.GetChild(0).gameObject.SetActive(true);
            indietroButton.transform.parent.GetChild(2).gameObject.SetActive(true);
            ScenaListaBrani.SetActive(true);
            StartCoroutine(ApriPopup("Risultati", "Domande corrette: " + domandeCorrette + "\nDomande errate: " + domandeErrate));
            return;
        }
        nDomandaAttuale++;

        // After answering index 3 the index becomes 4, and the button then reads "Termina" for the
        // last question.
        if (nDomandaAttuale > 3)
        {
            //ULTIMA DOMANDA
            avantiDomandaButton.GetComponentInChildren<Text>().text = "Termina";
        }

        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1) + "/5";

        testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
        List<string> risposte = new List<string>();
        risposte.Add(listaDomandeScelte[nDomandaAttuale].a);
        risposte.Add(listaDomandeScelte[nDomandaAttuale].b);
        risposte.Add(listaDomandeScelte[nDomandaAttuale].c);

        System.Random rnd = new System.Random((int)DateTime.Now.Ticks);
        for (int i = risposte.Count - 1; i > 0; i--)
        {
            int rnd2 = rnd.Next(i + 1);
            (risposte[rnd2], risposte[i]) = (risposte[i], risposte[rnd2]);
        }
        // Stops any speech from the previous question and resets all four play/stop pairs before
        // the new texts appear.
        StopDomanda();
        StopA();
        StopB();
        StopC();

        for (int i = 0; i < 3; i++)
        {
            testoAlternativeDomande[i].text = risposte[i];
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());

        testoDomanda.transform.parent.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// Leaves this screen for the "DisciplineScolastiche" scene after a short pause.
    /// </summary>
    public IEnumerator Esci()
    {
        // The EventSystem is off during the pause, so taps made during it are ignored.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        SceneManager.LoadScene("DisciplineScolastiche");
    }

    /// <summary>
    /// Closes the popup after a short pause with input blocked, then removes the dimmed background
    /// even if the popup was already closed.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);

        }
        ScurisciSfondo.Attiva(false);
    }

    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        // Resetting the animation time replays the toast from the start even if a previous toast
        // is still playing.
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();

        // One exact message also ends the session by calling LogOut.
        if(messaggio == "Sessione scaduta, Logout.")
        {
            LogOut();
        }
    }

    /// <summary>
    /// Sends the stored token to the logout endpoint, then clears local data and returns to the
    /// "Accesso" scene.
    /// </summary>
    public void LogOut()
    {
        var client = new RestSharp.RestClient("https://api.example/ted/session/logout");
        var request = new RestSharp.RestRequest("", RestSharp.Method.Post);
        request.AddHeader("Content-Type", "application/json");
        // The body is JSON built by joining strings, with the token taken from PlayerPrefs.
        request.AddParameter("application/json", "{\n    \"token\": \"" + PlayerPrefs.GetString("token") + "\"\n}", RestSharp.ParameterType.RequestBody);
        // Execute runs the request synchronously and its response is not read, so the later steps
        // run whatever the server answers.
        client.Execute(request);

        // DeleteAll clears every PlayerPrefs key, the token included, and the static
        // selected-student id is reset too.
        PlayerPrefs.DeleteAll();
        GestoreInterfaccia.idStudenteSelezionato = null;
        SceneManager.LoadScene("Accesso");
    }
}
