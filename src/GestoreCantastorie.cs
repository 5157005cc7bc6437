/*
 * Runs a Unity screen that lists story pieces for the school class chosen in a dropdown and
 * previews the one tapped. It then plays that piece's narrated audio while an owl sprite animates,
 * quizzes the pupil with five random three-choice questions, and shows the score in a popup. Three
 * panels (list, piece, questions) act as states, and the active one decides what the back button
 * does. Selection state lives in branoSelezionato and branoSelezionatoTransform. Quiz state lives
 * in listaDomandeScelte, nDomandaAttuale and the two answer counters, which ApriScenaMostraBrano
 * fills and resets before the question panel can be opened. Questions and alternatives are read
 * aloud through a text-to-speech singleton, while the piece's audio clip is loaded from Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using RestSharp;
using TMPro;
using System.Linq;
using Image = UnityEngine.UI.Image;
using Button = UnityEngine.UI.Button;

public class GestoreCantastorie : MonoBehaviour
{
    /// <summary>
    /// Handle of the running owl animation, kept so StopVoce can stop that coroutine alone; it
    /// stays null until PlayVoce first runs.
    /// </summary>
    Coroutine coroutineAnimazioneGufo;
    /// <summary>
    /// Holds the owl frames: index 0 is the resting frame and index 1 the alternate frame, so at
    /// least two sprites must be assigned.
    /// </summary>
    public Sprite[] gufo;
    public Animation Toast; //Gameobject toast
    public Text anteprimaBranoSelezionato; //Text nella pagina di testo per modificarlo
    public Text testoDomanda; //Text nella pagina di testo per modificarla
    public Text[] testoAlternativeDomande; //Text delle alternative
    public TextMeshProUGUI titoloBranoSelezionato;
    public TextMeshProUGUI titoloBranoDaMostrare;
    /// <summary>
    /// Card in the list that is currently highlighted; null when nothing is selected, and used to
    /// restore that card before another is chosen.
    /// </summary>
    Transform branoSelezionatoTransform;
    public GameObject Gufo, Sfondo, PrefabBrano, PopUp;
    public GameObject ScenaListaBrani, ScenaMostraBrano, ScenaMostraDomande, caricamento, messaggioNessunBrano, gestureUscita; //Aree shermo
    public Button buttonEliminaBrano, indietroButton, buttonUsaQuestoBrano, playButton, stopButton, vaiAlleDomandeButton, avantiDomandaButton, playDomanda, stopDomanda, playA, stopA, playB, stopB, playC, stopC; //Pulsanti scenaLista
    public Transform contentListaBrani; //Pannello di contenuto delle schede standard
    EventSystem eventi;
    public AudioSource bottoni, voce;
    public Dropdown campoClasse;
    BraniCantastorie.Brano branoSelezionato;
    public Scurisci ScurisciSfondo;
    /// <summary>
    /// nDomandaAttuale is the zero-based index of the shown question (0 to 4). The two counters add
    /// up to the number of questions answered so far, which ProssimaDomanda compares with the
    /// index.
    /// </summary>
    int nDomandaAttuale, domandeCorrette, domandeErrate;
    /// <summary>
    /// The five questions drawn for the current quiz, filled by ApriScenaMostraBrano and read by
    /// index from nDomandaAttuale.
    /// </summary>
    List<BraniCantastorie.Brano.Domanda> listaDomandeScelte = new List<BraniCantastorie.Brano.Domanda>();

    //------------------------------Caricamento scena-----------------------
    private void Awake()
    {
        /* Limite frame rate */
        Application.targetFrameRate = 60;

        /* Inizializza listener pulsanti */
        eventi = EventSystem.current;

        // Each lambda only forwards to a method, so the same actions can also be called from code,
        // as ProssimaDomanda does with the Stop methods.
        indietroButton.onClick.AddListener(() => { CambiaScenaIndietro(); });
        vaiAlleDomandeButton.onClick.AddListener(() => { StartCoroutine(ApriScenaMostraDomande()); });
        avantiDomandaButton.onClick.AddListener(() => { ProssimaDomanda(); });
        playButton.onClick.AddListener(() => { PlayVoce(); });
        // Each play/stop pair swaps visibility, so only one button of the pair is shown at a time
        // for the question and for each alternative.
        playDomanda.onClick.AddListener(() => { PlayDomanda(); playDomanda.gameObject.SetActive(false); stopDomanda.gameObject.SetActive(true); });
        stopDomanda.onClick.AddListener(() => { StopDomanda(); playDomanda.gameObject.SetActive(true); stopDomanda.gameObject.SetActive(false); });
        playA.onClick.AddListener(() => { PlayA(); playA.gameObject.SetActive(false); stopA.gameObject.SetActive(true); });
        stopA.onClick.AddListener(() => { StopA(); playA.gameObject.SetActive(true); stopA.gameObject.SetActive(false); });
		playB.onClick.AddListener(() => { PlayB(); playB.gameObject.SetActive(false); stopB.gameObject.SetActive(true); });
        stopB.onClick.AddListener(() => { StopB(); playB.gameObject.SetActive(true); stopB.gameObject.SetActive(false); });
		playC.onClick.AddListener(() => { PlayC(); playC.gameObject.SetActive(false); stopC.gameObject.SetActive(true); });
        stopC.onClick.AddListener(() => { StopC(); playC.gameObject.SetActive(true); stopC.gameObject.SetActive(false); });
        stopButton.onClick.AddListener(() => { StopVoce(); });
        buttonUsaQuestoBrano.onClick.AddListener(() => { StartCoroutine(ApriScenaMostraBrano()); });
        // The popup's close button sits at child 1 of its first child; it runs the same closing
        // coroutine as the Escape key.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        // The listener is placed on the parent button of each alternative's Text, and that parent
        // object is what SelezionaDomanda colours and checks.
        testoAlternativeDomande[0].transform.parent.GetComponent<Button>().onClick.AddListener(() => { SelezionaDomanda(testoAlternativeDomande[0].transform.parent.gameObject); });
        testoAlternativeDomande[1].transform.parent.GetComponent<Button>().onClick.AddListener(() => { SelezionaDomanda(testoAlternativeDomande[1].transform.parent.gameObject); });
        testoAlternativeDomande[2].transform.parent.GetComponent<Button>().onClick.AddListener(() => { SelezionaDomanda(testoAlternativeDomande[2].transform.parent.gameObject); });
        /* Inizializza lista schede di default */
        CaricaBraniDefault();
    }
    public void PlayDomanda()
    {
        // Reads the question at nDomandaAttuale, so it is only valid after ApriScenaMostraBrano
        // has filled listaDomandeScelte.
        TextSpeech.TextToSpeech.Instance.StartSpeak(listaDomandeScelte[nDomandaAttuale].testo);
    }
    public void StopDomanda()
    {
        // Stops any speech, not only the question's, and resets this button pair; ProssimaDomanda
        // calls it with the other Stop methods to reset every toggle between questions.
        TextSpeech.TextToSpeech.Instance.StopSpeak();
        playDomanda.gameObject.SetActive(true);
        stopDomanda.gameObject.SetActive(false);
    }
    public void PlayA()
    {
        // Reads the text now shown in the first slot, which after shuffling can be any of the a, b
        // or c answers.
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

    private void Update()
    {
        // Escape only closes the popup; if no popup is open the key does nothing here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(PopUp.activeSelf == true)
            {
                StartCoroutine(WaitChiudi());
            }
        }
    }
    //------------------------------Funzioni pagina Lista------------------------

    //Metodo per caricare le schede di bracni
    public void CaricaBraniDefault()
    {
        /* Distrugge tutte le schede (nel caso ce ne fossero per esempio aperto l'a*/
        foreach (Transform bottone in contentListaBrani.transform)
        {
            // Destroy takes effect at the end of the frame, so old cards are removed before the
            // next frame while the new ones are added now.
            Destroy(bottone.gameObject);
        }
        // Clears the previous selection, since the cards it pointed to are being destroyed.
        DeselezionaBrano();

        List<BraniCantastorie.Brano> listaBrani = new List<BraniCantastorie.Brano>();
        if(campoClasse.options[campoClasse.value].text == "I")
        {
            listaBrani = GestoreInterfaccia.BraniCantastorieIElementare.GetBranoList();
        }
        else if(campoClasse.options[campoClasse.value].text == "II")
        {
            listaBrani = GestoreInterfaccia.BraniCantastorieIiElementare.GetBranoList();
        }
        else if(campoClasse.options[campoClasse.value].text == "III")
        {
            listaBrani = GestoreInterfaccia.BraniCantastorieIiiElementare.GetBranoList();
        }
        else if(campoClasse.options[campoClasse.value].text == "IV")
        {
            listaBrani = GestoreInterfaccia.BraniCantastorieIvElementare.GetBranoList();
        }
        else if(campoClasse.options[campoClasse.value].text == "V")
        {
            listaBrani = GestoreInterfaccia.BraniCantastorieVElementare.GetBranoList();
        }
        //Crea prefab brano con relativo listener sulla scheda
        foreach (BraniCantastorie.Brano brano in listaBrani)
        {
            GameObject nuovoBrano = Instantiate(PrefabBrano);
            // A new card holds the title in child 1/0 and a highlight image in child 2, which
            // MostraAnteprimaBranoScelto and DeselezionaBrano toggle.
            nuovoBrano.name = "Default";
            nuovoBrano.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = brano.titolo; //Titolo
            nuovoBrano.transform.SetParent(contentListaBrani);
            // The foreach variable is captured per loop pass, so each card's listener opens its
            // own brano and card.
            nuovoBrano.GetComponent<Button>().onClick.AddListener(() => { buttonEliminaBrano.gameObject.SetActive(false); MostraAnteprimaBranoScelto(brano, nuovoBrano); });
            // Parenting into a scaled layout can change the card's local scale, so it is reset to
            // one afterwards.
            nuovoBrano.transform.localScale = Vector3.one;
        }
    }
    private void DeselezionaBrano()
    {
        // Hides the detail panel (the parent of the delete button) and shows the empty-selection
        // message instead.
        buttonEliminaBrano.transform.parent.gameObject.SetActive(false);
        messaggioNessunBrano.SetActive(true);
        if (branoSelezionatoTransform != null)
        {
            // Makes the old card clickable again and hides its highlight image, undoing what
            // MostraAnteprimaBranoScelto set.
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }
        titoloBranoSelezionato.text = "";
        anteprimaBranoSelezionato.text = "";
        branoSelezionatoTransform = null;
        branoSelezionato = null;
        messaggioNessunBrano.SetActive(true);
    }
    void SelezionaDomanda(GameObject domandaSelezionataGameobject)
    {
        foreach (Text alternativaGameObject in testoAlternativeDomande)
        {
            // All three alternatives are disabled at once, so each question can be answered only
            // once and the counters grow by exactly one per question.
            alternativaGameObject.transform.parent.GetComponent<Button>().enabled = false;
        }
        // An answer is correct when the chosen button's label equals the question's corretta text
        // exactly; for example, with corretta "Lupo" only the button showing "Lupo" counts.
        if (domandaSelezionataGameobject.transform.GetChild(0).GetComponent<Text>().text == listaDomandeScelte[nDomandaAttuale].corretta)
        {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(0, 255, 0, 255);
            domandeCorrette++;
        }
        else
        {
            domandaSelezionataGameobject.GetComponent<Image>().color = new Color32(255, 0, 0, 255);
            domandeErrate++;
            // On a wrong answer, the alternative whose text matches corretta gets its child marker
            // image shown, pointing out the right choice.
            foreach (Text alternativaGameObject in testoAlternativeDomande)
            {
                if (alternativaGameObject.text == listaDomandeScelte[nDomandaAttuale].corretta)
                {
                    alternativaGameObject.transform.GetChild(0).GetComponent<Image>().enabled = true;
                    break;
                }
            }
        }
    }

    //Metodo per mostrare l'anteprima del brano cliccato
    void MostraAnteprimaBranoScelto(BraniCantastorie.Brano brano, GameObject gameObjectListaScelta)
    {
        // Plays the click sound from the bottoni source before the selection changes.
        bottoni.Play();
        //Gestione stile bottoni
        if(branoSelezionatoTransform != null)
        {
            // Restores the previously selected card before highlighting the new one, so only one
            // card is highlighted at a time.
            branoSelezionatoTransform.GetComponent<Button>().enabled = true;
            branoSelezionatoTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }
        // Disabling the chosen card's button makes clicking the same card again do nothing.
        gameObjectListaScelta.GetComponent<Button>().enabled = false;
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;

        titoloBranoSelezionato.text = brano.titolo;
        anteprimaBranoSelezionato.text = brano.testo;
        //Caratterizza pulsanti per brano corretto
        branoSelezionatoTransform = gameObjectListaScelta.transform;
        branoSelezionato = brano;
        //Mostra il testo dietro il messaggio di nessun brano scelto
        if(!buttonEliminaBrano.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaBrano.transform.parent.gameObject.SetActive(true);
            messaggioNessunBrano.SetActive(false);
        }
        // Rebuilds the layout first so the scroll content has its new height before the scrollbar
        // is set back to value 1.
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaBranoSelezionato.GetComponent<RectTransform>());
        anteprimaBranoSelezionato.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1f;
    }

    //Pulsante per cambiare schermata e tornare alla pagina precente
    public void CambiaScenaIndietro()
    {
        // The active panel decides the step: list leaves the scene, piece goes back to the list,
        // and questions go back to the piece.
        if (ScenaListaBrani.activeSelf == true)
        {
            StartCoroutine(Esci());
        }
        else if (ScenaMostraBrano.activeSelf == true)
        {
            StopVoce();
            playButton.gameObject.SetActive(true);
            stopButton.gameObject.SetActive(false);
            Sfondo.SetActive(false);
            Gufo.SetActive(false);

            // Stops every coroutine on this component, including the owl animation, before the
            // panels switch.
            StopAllCoroutines();
            ScenaMostraBrano.SetActive(false);
            ScenaListaBrani.SetActive(true);
            // Shows again the two header siblings of the back button that ApriScenaMostraBrano
            // hid.
            indietroButton.transform.parent.GetChild(0).gameObject.SetActive(true);
            indietroButton.transform.parent.GetChild(2).gameObject.SetActive(true);
        }
        else if (ScenaMostraDomande.activeSelf == true)
        {
            // Returning from the quiz sets the piece view back to its title and top scroll
            // position; the drawn questions and counters are kept.
            titoloBranoDaMostrare.text = branoSelezionato.titolo;
            ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>().verticalScrollbar.value = 1f;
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
    public IEnumerator animazioneGufo()
    {
        // Swaps between the two owl frames every 0.15 s while the voice clip plays, and ends by
        // itself when the clip finishes.
        while (voce.isPlaying)
        {
            // Picks the next frame by the current sprite's name: "Gufo1" switches to gufo[1], any
            // other name switches back to gufo[0].
            if (Gufo.GetComponent<SpriteRenderer>().sprite.name == "Gufo1")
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
    private void PlayVoce ()
    {
        // The clip path is built from the class label and the piece title; for example, class
        // "III" and title "Il lupo" give Audio/DisciplineScolastiche/Italiano/Cantastorie/III/Il
        // lupo.
        string path = "Audio/DisciplineScolastiche/Italiano/Cantastorie/" + campoClasse.options[campoClasse.value].text + "/" + branoSelezionato.titolo;
        voce.clip = Resources.Load<AudioClip>(path);
        voce.Play();
        playButton.gameObject.SetActive(false);
        stopButton.gameObject.SetActive(true);
		// The handle is saved so StopVoce can stop this animation alone.
		coroutineAnimazioneGufo = StartCoroutine(animazioneGufo());
    }

    private void StopVoce ()
    {
        voce.Stop();
        playButton.gameObject.SetActive(true);
        stopButton.gameObject.SetActive(false);
        // The handle is null if the voice was never played, so it is checked before stopping.
        if (coroutineAnimazioneGufo != null)
        {
            StopCoroutine(coroutineAnimazioneGufo);
        }
		// Always leaves the owl on its resting frame, whatever frame the animation stopped on.
		Gufo.GetComponent<SpriteRenderer>().sprite = gufo[0];
    }
    //Metodo per aprire la scenaMostraBrano chiamato dal button di scenaListaBrani
    private IEnumerator ApriScenaMostraBrano()
    {
        //Carica le domande
        foreach (Text alternativaGameObject in testoAlternativeDomande)
        {
            // Resets every alternative to enabled, the default blue, and no correct-answer marker,
            // clearing marks from a previous quiz.
            alternativaGameObject.transform.parent.GetComponent<Button>().enabled = true;
            alternativaGameObject.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            alternativaGameObject.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        //Genera 5 domande casuali da mostrare
        System.Random seedRandom = new System.Random((int)System.DateTime.Now.Ticks);
        listaDomandeScelte.Clear();
        // Draws five distinct questions at random; the piece needs at least five distinct entries
        // in listaDomande for this loop to finish.
        for (int i = 0; i < 5; i++)
        {
            //Se la lista delle domande scelte conterra domande qui sotto riportate, cicla e ne sceglie una nuova
            while (true)
            {
                // Random picks may repeat, so a question already in the list is skipped and
                // another one is drawn.
                BraniCantastorie.Brano.Domanda nuovaDomanda = branoSelezionato.listaDomande[seedRandom.Next(0, branoSelezionato.listaDomande.Count)];
                if (!listaDomandeScelte.Contains(nuovaDomanda))
                {
                    listaDomandeScelte.Add(nuovaDomanda);
                    break;
                }
            }
        }

        // Resets the quiz so the first question is index 0 with no answers counted.
        nDomandaAttuale = 0;
        domandeCorrette = 0;
        domandeErrate = 0;
        //Aggiorna il testo della pagina per la prima domanda e alternative
        ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1).ToString() + "/5";
        testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
        //Crea lista alternative
        List<String> alternativeDomande = new List<string>();
        alternativeDomande.Add(listaDomandeScelte[nDomandaAttuale].a);
        alternativeDomande.Add(listaDomandeScelte[nDomandaAttuale].b);
        alternativeDomande.Add(listaDomandeScelte[nDomandaAttuale].c);
        //Randomizza lista alternative e la salva in listaDomande
        for (int i = alternativeDomande.Count - 1; i > 0; i--)
        {
            // A Fisher-Yates shuffle of the three answers. From i = 2 down to 1, it swaps slot i
            // with a random slot 0..i; for example, [a,b,c] with rnd 0 and then rnd 1 gives
            // [c,b,a].
            int rnd = seedRandom.Next(i + 1);

            var value = alternativeDomande[rnd];
            alternativeDomande[rnd] = alternativeDomande[i];
            alternativeDomande[i] = value;
        }
        //Mostra domande a schermo
        for (int i = 0; i < 3; i++)
        {
            testoAlternativeDomande[i].text = alternativeDomande[i];
        }

        titoloBranoDaMostrare.text = branoSelezionato.titolo;
        Gufo.SetActive(true);
        Sfondo.SetActive(true);
        gestureUscita.SetActive(true);
        // The short wait comes before the list panel hides and the piece panel is filled.
        yield return new WaitForSeconds(0.05f);
        ScenaListaBrani.SetActive(false);
        ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = branoSelezionato.testo;

        ScenaMostraBrano.SetActive(true);
        // Rebuilds the layout so the scroll view knows the new text height before the scrollbar
        // moves to the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaMostraBrano.GetComponent<RectTransform>());
        ScenaMostraBrano.transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>().verticalScrollbar.value = 1f;

        playButton.interactable = true;
        playButton.transform.parent.gameObject.SetActive(true);
        // Hides two header siblings of the back button while a piece is open; the back and
        // quiz-end paths show them again.
        indietroButton.transform.parent.GetChild(0).gameObject.SetActive(false);
        indietroButton.transform.parent.GetChild(2).gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
    }
    //Metodo per aprire la scenaMostraDomande chiamato dal button di scenaMostraBrano
    private IEnumerator ApriScenaMostraDomande()
    {
        // Stops the narration and the owl animation before leaving the piece panel.
        StopVoce();
        Gufo.SetActive(false);
        Sfondo.SetActive(false);
        gestureUscita.SetActive(false);

        yield return new WaitForSeconds(0.05f);

        StopAllCoroutines();
        // Sets the next button label back to "Avanti", in case a previous quiz left it as
        // "Termina".
        avantiDomandaButton.GetComponentInChildren<Text>().text = "Avanti";
        ScenaMostraBrano.SetActive(false);
        ScenaMostraDomande.SetActive(true);
        // Rebuilds the question, each alternative and then their container, so the scroll view has
        // final sizes before it resets to the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
        testoDomanda.transform.parent.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1f;
    }
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        // Waits briefly, then fills the popup title and body and darkens the background behind it.
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
    private void ProssimaDomanda()
    {
        // Blocks moving on until the current question is answered. For example, at index 2 the
        // counters must add up to 3 before the button advances.
        if (domandeCorrette + domandeErrate <= nDomandaAttuale)
        {
            MostraToast("Per proseguire è necessario rispondere alla domanda");
        }
        else
        {
            foreach (Text alternativaGameObject in testoAlternativeDomande)
            {
                alternativaGameObject.transform.parent.GetComponent<Button>().enabled = true;
                alternativaGameObject.transform.parent.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                alternativaGameObject.transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
            // An index above 3 means the fifth question (index 4) was just answered, so the quiz
            // ends, returns to the list and shows the score popup.
            if(nDomandaAttuale > 3)
            {
                DeselezionaBrano();
                ScenaMostraDomande.SetActive(false);
                ScenaListaBrani.SetActive(true);
                indietroButton.transform.parent.GetChild(0).gameObject.SetActive(true);
                indietroButton.transform.parent.GetChild(2).gameObject.SetActive(true);
                StartCoroutine(ApriPopup("Risultati", "Domande corrette: " + domandeCorrette + "\nDomande errate: " + domandeErrate));
            }
            else
            {
                nDomandaAttuale++;
                // Once the last question is reached, the button label changes to "Termina" to show
                // that the next press ends the quiz.
                if (nDomandaAttuale > 3)
                {
                    avantiDomandaButton.GetComponentInChildren<Text>().text = "Termina";
                }
                //Aggiorna il testo della pagina per la prima domanda e alternative
                ScenaMostraDomande.transform.GetChild(0).GetComponent<Text>().text = "Domanda " + (nDomandaAttuale + 1).ToString() + "/5";
                testoDomanda.text = listaDomandeScelte[nDomandaAttuale].testo;
                //Crea lista alternative
                List<String> alternativeDomande = new List<string>();
                alternativeDomande.Add(listaDomandeScelte[nDomandaAttuale].a);
                alternativeDomande.Add(listaDomandeScelte[nDomandaAttuale].b);
                alternativeDomande.Add(listaDomandeScelte[nDomandaAttuale].c);
                //Randomizza lista alternative e la salva in listaDomande
                System.Random seedRandom = new System.Random((int)System.DateTime.Now.Ticks);
                // The same shuffle as in ApriScenaMostraBrano, so the correct answer's slot
                // changes from question to question.
                for (int i = alternativeDomande.Count - 1; i > 0; i--)
                {
                    int rnd = seedRandom.Next(i + 1);

                    var value = alternativeDomande[rnd];
                    alternativeDomande[rnd] = alternativeDomande[i];
                    alternativeDomande[i] = value;
                }
                // Stops any speech and resets all four play/stop pairs, so nothing from the
                // previous question keeps playing.
                StopDomanda();
                StopA();
                StopB();
                StopC();
                //Mostra domande a schermo
                for (int i = 0; i < 3; i++)
                {
                    testoAlternativeDomande[i].text = alternativeDomande[i];
                }
                LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[0].GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[1].GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(testoAlternativeDomande[2].GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(testoDomanda.transform.parent.GetComponent<RectTransform>());
                testoDomanda.transform.parent.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1f;
            }
        }
    }
    //Metodo per uscire dalla scena
    public IEnumerator Esci()
    {
        // Turns off the event system for 0.05 s so no other input is handled while the scene is
        // left.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("DisciplineScolastiche");
    }

    IEnumerator WaitChiudi()
    {
        // Blocks input for 0.05 s, then hides the popup if it is open and lifts the dark
        // background that ApriPopup set.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        if (PopUp.activeSelf == true)
        {
            PopUp.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }
    //Toast
    void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        // Sets the animation time back to zero so a toast shown again starts from the beginning.
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
        // Only this exact message also starts the logout.
        if (messaggio == "Sessione scaduta, Logout.")
        {
            LogOut();
        }
    }
    //Metodo per tornare alla pagina di Accesso
    public void LogOut()
    {
        var client = new RestClient("https://apps.server.example/ted/session/logout");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        // The body is a JSON object whose token field holds the session token stored in
        // PlayerPrefs.
        request.AddParameter("application/json", "{\n    \"token\": \"" + PlayerPrefs.GetString("token") + "\"\n}", ParameterType.RequestBody);
        // Execute runs the request synchronously, and its response is not read.
        client.Execute(request);

        /* Cancella quanto memorizzato */
        PlayerPrefs.DeleteAll();
        GestoreInterfaccia.idStudenteSelezionato = null;

        SceneManager.LoadScene("Accesso");
    }
}
