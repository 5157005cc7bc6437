/*
 * Drives a quiz screen for literature passages. It lists the passages for the class picked in the
 * dropdown and previews one. It then shows the passage's full text with an optional recorded
 * reading and an animated owl, asks five randomly drawn multiple-choice questions and reports the
 * score in a popup. Three panels (ScenaListaBrani, ScenaMostraBrano, ScenaMostraDomande) are
 * switched on and off, and the active one decides what the back button does. ApriScenaMostraBrano
 * fills the shared state (selected passage, chosen questions, current index, counters),
 * SelezionaDomanda updates the counters, and ProssimaDomanda reads both to advance or finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static BraniCantastorie;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreLetteratura : MonoBehaviour
{

    /// <summary>
    /// Holds the five questions drawn for the current passage, indexed by nDomandaAttuale and
    /// refilled each time a passage is opened.
    /// </summary>
    private List<Brano.Domanda> listaDomandeScelte = new List<Brano.Domanda>();
    /// <summary>
    /// Handle of the running owl animation, kept so StopVoce can stop just that coroutine.
    /// </summary>
    private Coroutine coroutineAnimazioneGufo;
    public Sprite[] gufo;
    public Animation Toast;
    public Text testoDomanda;
    public Text[] testoAlternativeDomande;

    public TextMeshProUGUI titoloBranoSelezionato, titoloBranoDaMostrare, anteprimaBranoSelezionato;
    private Transform branoSelezionatoTransform;

    public GameObject Gufo, Sfondo, PrefabBrano, PopUp, ScenaListaBrani, ScenaMostraBrano, ScenaMostraDomande, caricamento, messaggioNessunBrano, gestureUscita;
    public Button buttonEliminaBrano, indietroButton, buttonUsaQuestoBrano, playButton, stopButton, playDomanda, stopDomanda, playA, stopA, playB, stopB, playC, stopC, vaiAlleDomandeButton, avantiDomandaButton;
    public Transform contentListaBrani;
    private EventSystem eventi;
    public AudioSource bottoni, voce;
    public Dropdown campoClasse;
    private Brano branoSelezionato;
    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Index into listaDomandeScelte of the question on screen, from 0 to 4.
    /// </summary>
    private int nDomandaAttuale;
    /// <summary>
    /// domandeCorrette and domandeErrate count the answers given; ProssimaDomanda uses their sum to
    /// tell whether the current question has been answered.
    /// </summary>
    private int domandeCorrette;
    private int domandeErrate;
    
    void Awake()
    {

        Application.targetFrameRate = 60;

        // Cached so Esci and WaitChiudi can briefly disable all UI input.
        eventi = EventSystem.current;

        //Azioni dei bottoni
        indietroButton.onClick.AddListener(delegate {CambiaScenaIndietro();});
        vaiAlleDomandeButton.onClick.AddListener(delegate { StartCoroutine(ApriScenaMostraDomande());});
        avantiDomandaButton.onClick.AddListener(delegate { ProssimaDomanda();});
        playButton.onClick.AddListener(delegate {PlayVoce();});
        stopButton.onClick.AddListener(delegate {StopVoce();});


        // Each play button starts speech for its text and swaps itself for the matching stop
        // button; each stop button does the reverse.
        playDomanda.onClick.AddListener(delegate {
            PlayDomanda();
            playDomanda.gameObject.SetActive(false);
            stopDomanda.gameObject.SetActive(true);
        });
        stopDomanda.onClick.AddListener(delegate {
            StopDomanda();
            playDomanda.gameObject.SetActive(true);
            stopDomanda.gameObject.SetActive(false);
        });
        playA.onClick.AddListener(delegate {
            PlayA();
            playA.gameObject.SetActive(false);
            stopA.gameObject.SetActive(true);
        });
        stopA.onClick.AddListener(delegate {
            StopA();
            playA.gameObject.SetActive(true);
            stopA.gameObject.SetActive(false);
        });
        playB.onClick.AddListener(delegate {
            PlayB();
            playB.gameObject.SetActive(false);
            stopB.gameObject.SetActive(true);
        });
        stopB.onClick.AddListener(delegate {
            StopB();
            playB.gameObject.SetActive(true);
            stopB.gameObject.SetActive(false);
        });
        playC.onClick.AddListener(delegate {
            PlayC();
            playC.gameObject.SetActive(false);
            stopC.gameObject.SetActive(true);
        });
        stopC.onClick.AddListener(delegate {
            StopC();
            playC.gameObject.SetActive(true);
            stopC.gameObject.SetActive(false);
        });
        buttonUsaQuestoBrano.onClick.AddListener(delegate {
            StartCoroutine(ApriScenaMostraBrano());
        });

        // Close button of the popup, found by its position in the hierarchy.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(WaitChiudi());});
        // Each answer Text sits inside a Button, and the button's GameObject is passed on so
        // SelezionaDomanda can read its first child's text and recolour it.
        testoAlternativeDomande[0].transform.parent.GetComponent<Button>().onClick.AddListener(delegate { SelezionaDomanda(testoAlternativeDomande[0].transform.parent.gameObject); });
        testoAlternativeDomande[1].transform.parent.GetComponent<Button>().onClick.AddListener(delegate { SelezionaDomanda(testoAlternativeDomande[1].transform.parent.gameObject); });
        testoAlternativeDomande[2].transform.parent.GetComponent<Button>().onClick.AddListener(delegate { SelezionaDomanda(testoAlternativeDomande[2].transform.parent.gameObject); });
        // Fills the list once at startup for the class currently set in the dropdown.
        CaricaBraniDefault();
    }

    void Update()
    {
        // Escape closes the popup only while it is open.
        if (Input.GetKeyDown(KeyCode.Escape) && PopUp.activeSelf == true) {
            StartCoroutine(WaitChiudi());
        }
    }

    public void PlayDomanda()
    {
        TextSpeech.TextToSpeech.Instance.StartSpeak(listaDomandeScelte[nDomandaAttuale].testo);
    }

    /// <summary>
    /// Called both from the stop button and from ProssimaDomanda, so it resets the play/stop pair
    /// itself.
    /// </summary>
    public void StopDomanda()
    {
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

    public void CaricaBraniDefault()
    {
        // Clears the previous entries before rebuilding, so changing class does not stack lists.
        foreach (Transform child in contentListaBrani.transform) {
            GameObject.Destroy(child.gameObject);
        }
        DeselezionaBrano();
        List<Brano> braniDefault = new List<Brano>();
        // The dropdown's visible text picks the source; any text other than I, II or III leaves
        // the list empty, so nothing is shown.
        switch (campoClasse.options[campoClasse.value].text)
        {
            case "I":
                braniDefault = GestoreInterfaccia.braniLetteraturaI.GetBranoList();
                break;
            case "II":
                braniDefault = GestoreInterfaccia.braniLetteraturaII.GetBranoList();
                break;
            case "III":
                braniDefault = GestoreInterfaccia.braniLetteraturaIII.GetBranoList();
                break;
            default:
                break;
        }
        foreach (Brano brano in braniDefault) {
            GameObject nuovoBrano = Instantiate(PrefabBrano);
            nuovoBrano.name = "Default";
            nuovoBrano.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = brano.titolo;
            nuovoBrano.transform.SetParent(contentListaBrani);
            // The lambda captures this iteration's brano and nuovoBrano, so each entry selects its
            // own passage; the delete button is hidden for these entries.
            nuovoBrano.GetComponent<Button>().onClick.AddListener(delegate {
                buttonEliminaBrano.gameObject.SetActive(false);
                MostraAnteprimaBranoScelto(brano, nuovoBrano);
                });
            // Reset after parenting because SetParent keeps world scale by default, which can
            // leave the item scaled by the canvas.
            nuovoBrano.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Returns the list panel to the no-selection state: it re-enables the previous entry's button,
    /// hides its highlight (child 2 image) and clears the preview.
    /// </summary>
    private void DeselezionaBrano() {
        buttonEliminaBrano.transform.parent.gameObject.SetActive(false);
        messaggioNessunBrano.SetActive(true);
        if (branoSelezionatoTransform != null)
        {
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }
        titoloBranoSelezionato.text = "";
        anteprimaBranoSelezionato.text = "";
        branoSelezionatoTransform = null;
        branoSelezionato = null;
        messaggioNessunBrano.SetActive(true);
    }

    private void SelezionaDomanda(GameObject domandaSelezionataGameobject)
    {
        // All three answers are disabled first so only the first click on a question counts.
        foreach (Text testoDomanda in testoAlternativeDomande)
        {
            testoDomanda.transform.parent.GetComponent<Button>().enabled = false;
        }

        // The chosen button's first child is its Text, and its content is compared as a string
        // with the correct answer.
        if (domandaSelezionataGameobject.transform.GetChild(0).GetComponent<Text>().text == listaDomandeScelte[nDomandaAttuale].corretta)
        {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(0, 255, 0, 255);
            domandeCorrette++;
        }
        else {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(255, 0, 0, 255);
            domandeErrate++;
            // On a wrong answer, the alternative whose text matches the correct one gets its
            // marker image (the Text's first child) shown.
            foreach (Text testoDomanda in testoAlternativeDomande)
            {
                if (testoDomanda.text == listaDomandeScelte[nDomandaAttuale].corretta)
                {
                    testoDomanda.transform.GetChild(0).GetComponent<Image>().enabled = true;
                    break;
                }
            }
        }
    }

    private void MostraAnteprimaBranoScelto(Brano brano, GameObject gameObjectListaScelta)
    {
        bottoni.Play();
        // The highlight on the previous entry is undone before the new one is marked; the chosen
        // entry's button is disabled so clicking it again does nothing.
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

        // The action panel is shown only on the first selection; later selections find it already
        // active.
        if (!buttonEliminaBrano.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaBrano.transform.parent.gameObject.SetActive(true);
            messaggioNessunBrano.SetActive(false);
        }
        // The layout is rebuilt now so the scroll view knows the new text height before being
        // reset to the top (value 1).
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaBranoSelezionato.GetComponent<RectTransform>());
        anteprimaBranoSelezionato.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }

    /// <summary>
    /// The back button depends on the visible panel: from the list it leaves the scene, from the
    /// passage it returns to the list, and from the questions it returns to the passage.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        if (ScenaListaBrani.activeSelf)
        {
            StartCoroutine(Esci());
        }
        else if (ScenaMostraBrano.activeSelf)
        {
            StopVoce();
            playButton.gameObject.SetActive(true);
            stopButton.gameObject.SetActive(false);
            Sfondo.SetActive(false);
            Gufo.SetActive(false);
            // Stops the owl animation and any other coroutine started by this component.
            StopAllCoroutines();
            ScenaMostraBrano.SetActive(false);
            ScenaListaBrani.SetActive(true);
            indietroButton.transform.parent.GetChild (0).gameObject.SetActive(true);
            indietroButton.transform.parent.GetChild(2).gameObject.SetActive(true);
        }
        else if (ScenaMostraDomande.activeSelf) {
            // Returning from the questions to the passage keeps the same drawn questions; only
            // ApriScenaMostraBrano draws them again.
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
    /// Switches between the two owl sprites every 0.15 seconds, choosing by the current sprite's
    /// name, and loops until stopped.
    /// </summary>
    public IEnumerator animazioneGufo()
    {
        while (true)
        {
            if (Gufo.GetComponent<SpriteRenderer>().sprite.name == "Letteratura1")
            {
                Gufo.GetComponent<SpriteRenderer>().sprite = gufo[1];
            }
            else
            {
                Gufo.GetComponent<SpriteRenderer>().sprite = gufo[0];
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    private void PlayVoce() {
        // The clip path joins the class option and the passage title; for example, class II and
        // title T load Audio/DisciplineScolastiche/Italiano/Letteratura/II/T from a Resources
        // folder.
        voce.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Italiano/Letteratura/"+ campoClasse.options[campoClasse.value].text+ "/" + branoSelezionato.titolo);
        voce.Play();
        playButton.gameObject.SetActive(false);
        stopButton.gameObject.SetActive(true);
        coroutineAnimazioneGufo = StartCoroutine(animazioneGufo());
    }

    /// <summary>
    /// Also resets the owl to its first sprite so it does not stop on the second frame.
    /// </summary>
    private void StopVoce() {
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
    /// Prepares the quiz before showing the passage: it resets the answer buttons, draws five
    /// questions and fills in the first, so the questions panel is ready when opened.
    /// </summary>
    private IEnumerator ApriScenaMostraBrano()
    {
        // setto impostazioni di default
		foreach (Text testoAlternativo in testoAlternativeDomande)
        {
			testoAlternativo.transform.parent.GetComponent<Button>().enabled = true;
            testoAlternativo.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            testoAlternativo.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        System.DateTime tempo = System.DateTime.Now;
		// Seeded from the clock's ticks, truncated to int.
		System.Random rand = new System.Random((int)tempo.Ticks);
        listaDomandeScelte.Clear();
        for (int i = 0; i < 5; i++)
        {
            Brano.Domanda domandaScelta;
            // Draws again until the question is not already chosen, so the passage needs at least
            // five distinct entries in listaDomande for this loop to end.
            do
            {
                domandaScelta = branoSelezionato.listaDomande[rand.Next(0, branoSelezionato.listaDomande.Count)];
            } while (listaDomandeScelte.Contains(domandaScelta));
            listaDomandeScelte.Add(domandaScelta);
        }

        nDomandaAttuale = 0;
        domandeCorrette = 0;
        domandeErrate = 0;
        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1) + "/5";
        testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
        List<string> alternative = new List<string>();
		alternative.Add(listaDomandeScelte[nDomandaAttuale].a);
		alternative.Add(listaDomandeScelte[nDomandaAttuale].b);
		alternative.Add(listaDomandeScelte[nDomandaAttuale].c);
		// Fisher–Yates shuffle of the three answers: with i=2, j ranges over 0..2, then with i=1,
		// j ranges over 0..1, so every order can occur.
		for (int i = alternative.Count - 1; i > 0; i--)
        {
            var j = rand.Next(i + 1);
            (alternative[j], alternative[i]) = (alternative[i], alternative[j]);
        }
        for (int i = 0; i < 3; i++)
        {
            testoAlternativeDomande[i].text = alternative[i];
        }
        titoloBranoDaMostrare.text = branoSelezionato.titolo;
        Gufo.SetActive(true);
        Sfondo.SetActive(true);
        gestureUscita.SetActive(true);
		// dai il tempo del cambio scena e visualizza brano
        yield return new WaitForSeconds(0.05f);
        ScenaListaBrani.SetActive(false);
        ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = branoSelezionato.testo;
		ScenaMostraBrano.SetActive(true);
		LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraBrano.GetComponent<RectTransform>());
		ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>().verticalScrollbar.value = 1;
		playButton.interactable = true;
        playButton.transform.parent.gameObject.SetActive(true);
        // Hides two sibling controls of the back button while the passage is open;
        // CambiaScenaIndietro and ProssimaDomanda show them again on return to the list.
        indietroButton.transform.parent.GetChild(0).gameObject.SetActive(false);
        indietroButton.transform.parent.GetChild(2).gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Stops the reading and hides the owl, background and exit gesture before the short wait, then
    /// swaps the panels.
    /// </summary>
    private IEnumerator ApriScenaMostraDomande(){
		StopVoce();
		Gufo.SetActive(false);
		Sfondo.SetActive(false);
		gestureUscita.SetActive(false);
		// dai il tempo del cambio scena e visualizza domande
        yield return new WaitForSeconds(0.05f);
		StopAllCoroutines();
        avantiDomandaButton.GetComponentInChildren<Text>().text = "Avanti";
        ScenaMostraBrano.SetActive(false);
        ScenaMostraDomande.SetActive(true);
        // The texts were set while this panel was inactive, so the layouts are rebuilt before the
        // scroll view is moved to the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
		LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
		LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
		LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
		LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
		testoDomanda.transform.parent.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }
    
    /// <summary>
    /// Fills the popup's title and body, dims the background and shows the popup after a short
    /// delay.
    /// </summary>
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        // dai il tempo del cambio scena
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    /// <summary>
    /// Advances the quiz: a toast blocks it until the current question is answered; it then shows
    /// the next question or, after the fifth, returns to the list with a score popup.
    /// </summary>
    private void ProssimaDomanda() {
        // Fewer answers than the current index plus one means the current question is still open;
        // for example, at nDomandaAttuale 2 with 2 answers given, the third question is
        // unanswered.
        if (domandeCorrette + domandeErrate <= nDomandaAttuale)
        {
            MostraToast("Per proseguire è necessario rispondere alla domanda");
            return;
        }
        //setto impostazioni di default
        foreach (Text testoAlternativo in testoAlternativeDomande)
        {
            testoAlternativo.transform.parent.GetComponent<Button>().enabled = true;
            testoAlternativo.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            testoAlternativo.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }
        // Index 4 is the fifth and last question, so reaching here after answering it ends the
        // quiz.
        if (nDomandaAttuale > 3)
        {
            DeselezionaBrano();
            ScenaMostraDomande.SetActive(false);
            ScenaListaBrani.SetActive(true);
            indietroButton.transform.parent.GetChild(0).gameObject.SetActive(true);
            indietroButton.transform.parent.GetChild(2).gameObject.SetActive(true);
            StartCoroutine(ApriPopup("Risultati", "Domande corrette: " + domandeCorrette + "\nDomande errate: "+ domandeErrate));
        }
        else {
            nDomandaAttuale++;
            // Moving on to index 4 relabels the button, since the next press finishes the quiz.
            if (nDomandaAttuale > 3)
            {
                avantiDomandaButton.GetComponentInChildren<Text>().text = "Termina";
            }
            ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1) + "/5";
            testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
            List<string> alternative = new List<string>();
            alternative.Add(listaDomandeScelte[nDomandaAttuale].a);
            alternative.Add(listaDomandeScelte[nDomandaAttuale].b);
            alternative.Add(listaDomandeScelte[nDomandaAttuale].c);
            System.Random rand = new System.Random((int)System.DateTime.Now.Ticks);
            for (int i = alternative.Count - 1; i > 0; i--)
            {
                var j = rand.Next(i + 1);
                (alternative[j], alternative[i]) = (alternative[i], alternative[j]);
            }
            // Stops any speech and resets all four play/stop pairs before the new texts appear.
            StopDomanda();
            StopA();
            StopB();
            StopC();
            for (int i = 0; i < 3; i++)
            {
                testoAlternativeDomande[i].text=alternative[i];
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
            testoDomanda.transform.parent.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
        }
    }

    /// <summary>
    /// Input is disabled for a moment before the subjects scene loads, so no further clicks are
    /// handled.
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("DisciplineScolastiche");
    }

    /// <summary>
    /// The same input pause, then the popup is hidden and the dimming removed.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        if (PopUp.activeSelf == true)
        {
            PopUp.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }
    /// <summary>
    /// Case-insensitive check of whether the character is one of the vowels A, E, I, O, U.
    /// </summary>
    private bool isVocale(char c)
    {
        return "AEIOU".IndexOf(c.ToString().ToUpper()) != -1;
    }

    /// <summary>
    /// The toast animation is rewound to its start so a repeated message replays it from the
    /// beginning.
    /// </summary>
    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();

        // This exact message also triggers logout.
        if (messaggio == "Sessione scaduta, Logout.") {
            LogOut();
        }
    }

    public void LogOut()
    {
        // Sends the stored token in a JSON body to the logout endpoint, then clears all saved
        // preferences, forgets the selected student and returns to the login scene.
        var client = new RestClient("https://apps.example/ted/session/logout");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddParameter("application/json", "{\n    \"token\": \"" + PlayerPrefs.GetString("token") + "\"\n}", ParameterType.RequestBody);

        // Execute runs synchronously and its response is not read, so the local logout goes ahead
        // whatever the server answers.
        client.Execute(request);
        PlayerPrefs.DeleteAll();
        GestoreInterfaccia.idStudenteSelezionato = null;
        SceneManager.LoadScene("Accesso");
    }
}
