/*
 * Runs a two-team quiz round in which the red side (Rossi) and the light-blue side (Azzurri)
 * answer their own question lists side by side, then compares their scores and offers a review of
 * every answer. Awake wires the buttons and fills in each side's first question, and the
 * AvviaQuestionario coroutine plays the intro video and the spoken instructions before it shows
 * both question panels. Each answer click reaches rispostaRossi or rispostaAzzurri, which record
 * and score the answer, and prossimaRossi or prossimaAzzurri then load the next question. The side
 * that finishes second triggers mostraScenaVittoria. The review (mostraRiepilogo,
 * cambiaDomandaRiepilogoRossi, cambiaDomandaRiepilogoAzzurri, esciRiepilogo) reuses the same
 * panels and the same nDomanda indexes. Update runs the per-team timers and swaps the instruction
 * sprite in step with the audio loudness.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Video;

public class GestoreSchedaSfide : MonoBehaviour
{
    /// <summary>
    /// Root panels that the flow turns on and off: the two question panels, and the screens shown
    /// when only one side has finished. Code reaches inside a question panel by child index.
    /// GetChild(0).GetChild(0) is the question view: its child 0 is the navigation bar, child 2 the
    /// question text and child 3 the four answer buttons. GetChild(0).GetChild(1) is the view shown
    /// between questions.
    /// </summary>
    public GameObject ScenaQuesitiRosso, ScenaQuesitiAzzurro, ScenaRossiFinito, ScenaAzzuriFinito;

    /// <summary>
    /// Results screen. Child 1 holds the verdict text and child 2 holds the per-team score and time
    /// boxes that mostraScenaVittoria fills in.
    /// </summary>
    public GameObject ScenaVittoria;

    /// <summary>
    /// Instructions panel. AvviaQuestionario fades it in and out through its CanvasGroup. Its child
    /// text receives the instructions, and its Image is switched between the robottino sprites.
    /// </summary>
    public GameObject Istruzioni;

    /// <summary>
    /// nDomandaRossi and nDomandaAzzurri are zero-based positions in each side's question list;
    /// they are used while playing and reused by the review. ntotali is the question count, taken
    /// from the red list and used for both sides.
    /// </summary>
    int nDomandaRossi, nDomandaAzzurri, ntotali;

    /// <summary>
    /// Counts answers whose button name equalled the stored correct number. mostraScenaVittoria
    /// compares the two counts.
    /// </summary>
    int corretteRossi;
    int corretteAzzurri;
    /// <summary>
    /// Set only for the side that finishes first. It stops that side's timer in Update, and it
    /// sends the other side's answer handler straight to the results.
    /// </summary>
    bool RossiHaFinito;
    bool AzzurriHaFinito;

    /// <summary>
    /// Chosen answers in order, one string per answered question (the button name, e.g. "2"). The
    /// review indexes these lists by question number, so each needs one entry for every question.
    /// </summary>
    List<string> risposteRossi = new List<string>(), risposteAzzurri = new List<string>();

    public VideoPlayer video;

    /// <summary>
    /// Seconds summed from frame time in Update while the matching finished flag is false.
    /// </summary>
    float timerRossi, timerAzzurri;

    public Button tornaAlMenu;
    public Button riepilogo;

    public Button buttonIndietroVittoria;

    /// <summary>
    /// Hint buttons. The ApparizioneSuggerimento clips are played forward from time 0 to show a
    /// hint, and backward (speed -1, starting from the clip length) to withdraw it.
    /// </summary>
    public Animation animazioneSuggerimentoRossi, animazioneSuggerimentoAzzurri;

    /// <summary>
    /// True while the current question's hint is on screen and unused. rispostaRossi and
    /// rispostaAzzurri withdraw the hint only while this flag is true.
    /// </summary>
    bool suggerimentoRossiAttivo;
    bool suggerimentoAzzurriAttivo;

    /// <summary>
    /// Update needs at least two sprites. Index 0 is shown while the audio is quiet and after the
    /// instructions end; index 1 is shown while the audio is loud.
    /// </summary>
    public Sprite[] robottino;
    AudioSource audioSource;

    /// <summary>
    /// Cached Image of Istruzioni, used every frame by Update for the sprite swap. It stays null
    /// when Istruzioni is not assigned, and Update then skips the swap.
    /// </summary>
    Image istruzioniImage;

    /// <summary>
    /// Runs before the first frame. It sets up the hints, wires the listeners, points the video at
    /// the subject file, shows question 1 on both sides and starts the intro coroutine. Both
    /// nDomanda fields are still zero at this point.
    /// </summary>
    void Awake()
    {
        // otteniamo componente AudioSource attaccato a stesso oggetto
        audioSource = GetComponent<AudioSource>();

        // ottengo Image se l'oggetto istruzioni esiste
        if (Istruzioni != null)
        {
            istruzioniImage = Istruzioni.GetComponent<Image>();
        }

        suggerimentoRossiAttivo = false;
        suggerimentoAzzurriAttivo = false;
        // Any non-zero help level shows both hint buttons from the first question on. The bottom
        // padding of 40 makes room for them in the question layout; mostraRiepilogo later lowers
        // it to 15.
        if (GestoreSchedeDidatticheSfida.aiuti != 0)
        {
            suggerimentoRossiAttivo = true;
            suggerimentoAzzurriAttivo = true;
            // Resetting time to 0 with speed 1 replays the appearance clip from its start, even if
            // it was last played in reverse.
            animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].speed = 1;
            animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].time = 0;
            animazioneSuggerimentoRossi.Play();
            animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].speed = 1;
            animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].time = 0;
            animazioneSuggerimentoAzzurri.Play();
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetComponent<VerticalLayoutGroup>().padding.bottom = 40;
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetComponent<VerticalLayoutGroup>().padding.bottom = 40;
        }

        // Back button used from the review. It restores the results screen, then hides itself
        // until mostraRiepilogo shows it again.
        buttonIndietroVittoria.onClick.AddListener(() =>
        {
            esciRiepilogo();
            buttonIndietroVittoria.gameObject.SetActive(false);
        });

        // Each hint button sits on the same object as its Animation component, so a click on the
        // sliding hint uses it.
        animazioneSuggerimentoAzzurri.GetComponent<Button>().onClick.AddListener(()=> { AttivaSuggerimentoAzzurri(); });
        animazioneSuggerimentoRossi.GetComponent<Button>().onClick.AddListener(() => { AttivaSuggerimentoRossi(); });

        riepilogo.onClick.AddListener(() => { mostraRiepilogo(); });

        // Targets 60 fps. The 0.05-per-frame fades in AvviaQuestionario advance once per frame, so
        // each fade takes about 20 frames, roughly a third of a second at that rate.
        Application.targetFrameRate = 60;

        // The video file is the lower-cased subject name plus .mp4 inside StreamingAssets; e.g.
        // materia "Storia" gives storia.mp4. The caption shows the selected CSV's name.
        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, GestoreDisciplineScolasticheSfida.materia.ToLower() + ".mp4");
        video.GetComponentInChildren<Text>().text = GestoreDisciplineScolasticheSfida.csvSelezionato.name;

        // Each question entry is a '|'-separated string. Field 1 is the question, fields 2 to 5
        // are the four answers in button order, and field 6 is the number (1 to 4) of the correct
        // answer; field 0 is not read here. Both sides' first questions are filled in now, before
        // AvviaQuestionario activates the panels.
        ntotali = GestoreSchedeDidatticheSfida.domandeRossa.Count;

        //MOSTRO LA PRIMA DOMANDA
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[1];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[2];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[3];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[4];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[5];

        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[1];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[2];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[3];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[4];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[5];

        // Leaves the round by loading the SchedeDidatticheSfida scene.
        tornaAlMenu.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("SchedeDidatticheSfida");
        });

        // The coroutine runs alongside Update, whose timers are already counting.
        StartCoroutine(AvviaQuestionario());
    }

    /// <summary>
    /// Leaves the review. It resets every answer button on both panels to the default dark-blue
    /// colour and hides every underline, so the panels start clean if the review is opened again,
    /// then brings back the results screen.
    /// </summary>
    public void esciRiepilogo()
    {
        for (int i = 0; i < 4; i++)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
        for (int i = 0; i < 4; i++)
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
        ScenaVittoria.SetActive(true);
        ScenaQuesitiAzzurro.SetActive(false);
        ScenaQuesitiRosso.SetActive(false);
    }

    /// <summary>
    /// Opens a read-only review on question 1 of both sides. The answer buttons are shown but
    /// cannot be clicked, and navigation goes through cambiaDomandaRiepilogoRossi and
    /// cambiaDomandaRiepilogoAzzurri. Because the review indexes risposteRossi and risposteAzzurri
    /// by question number, it needs both sides to have answered all ntotali questions.
    /// </summary>
    void mostraRiepilogo()
    {
        // Lowers the padding back to 15, since no hint buttons appear during the review.
        if (GestoreSchedeDidatticheSfida.aiuti != 0)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetComponent<VerticalLayoutGroup>().padding.bottom = 15;
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetComponent<VerticalLayoutGroup>().padding.bottom = 15;
        }

        // A hint may have left answer buttons hidden on the last question, so all four are made
        // visible again.
        for (int i = 0; i < 4; i++)
        {
            if (!ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.activeSelf){
                ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.SetActive(true);
            }
            if (!ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.activeSelf)
            {
                ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.SetActive(true);
            }
        }
        
        // With a single question there is nowhere to go forward. The back button always starts
        // disabled because the review opens on question 1.
        if (ntotali != 1)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = true;
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = false;
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = false;
        }
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Button>().interactable = false;
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Button>().interactable = false;


        // Shows the button that returns to the results screen.
        buttonIndietroVittoria.gameObject.SetActive(true);
        ScenaVittoria.SetActive(false);

        ScenaQuesitiAzzurro.SetActive(true);
        ScenaQuesitiRosso.SetActive(true);
        // Answers cannot be chosen again during the review.
        for (int i = 0; i < 4; i++)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.GetComponent<Button>().interactable = false;
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.GetComponent<Button>().interactable = false;
        }

        // Shows the navigation bar with its counter, e.g. "1/5" for five questions.
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = "1/" + ntotali.ToString();

        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = "1/" + ntotali.ToString();

        // Both sides restart at their first question. This overwrites the positions reached during
        // play.
        nDomandaAzzurri = nDomandaRossi = 0;

        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[1];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[2];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[3];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[4];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[5];

        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[1];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[2];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[3];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[4];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[5];


        //controllo se la risposta che ho dato era corretta, se non lo era colora di arancione la risposta data e la evidenzia visualizzando la sottolineatura della risposta corretta
        if (risposteRossi[nDomandaRossi] != GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[6])
        {
            // Answer numbers are 1-based and child indexes are 0-based. A correct answer "3"
            // therefore turns on the underline under button index 2, and a chosen "1" colours
            // button 0 orange. The check compares strings, matching the button-name rule used when
            // answering.
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[6]) - 1).GetChild(0).GetChild(0).gameObject.SetActive(true);
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteRossi[nDomandaRossi]) - 1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
        }
        else
        {
            // For a correct answer, only the chosen button turns green.
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteRossi[nDomandaRossi]) - 1).GetComponent<Image>().color = Color.green;
        }

        // Applies the same marking to the light-blue side.
        if (risposteAzzurri[nDomandaAzzurri] != GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[6])
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[6]) - 1).GetChild(0).GetChild(0).gameObject.SetActive(true);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteAzzurri[nDomandaAzzurri]) - 1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
        }
        else
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteAzzurri[nDomandaAzzurri]) - 1).GetComponent<Image>().color = Color.green;
        }
    }

    //I due metodi per cambiare le domande, sia per l'avanti che l'indietro
    public void cambiaDomandaRiepilogoRossi()
    {
        //aggiorno nDomanda
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name == "ButtonIndietro")
        {
            // Steps the red review one question back or forward. The direction comes from the
            // clicked object's name: ButtonIndietro goes back and any other name goes forward.
            // Each end of the list disables the matching button, which keeps nDomandaRossi between
            // 0 and ntotali-1.
            nDomandaRossi--;
        }
        else
        {
            nDomandaRossi++;
        }
        
        // Both buttons are re-enabled first, then one is disabled at an end. With ntotali 3, going
        // forward from 1 to 2 disables forward, and going back from 1 to 0 disables back.
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = true;
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Button>().interactable = true;
        if (nDomandaRossi == ntotali - 1)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = false;
        }
        else if (nDomandaRossi == 0)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Button>().interactable = false;
        }

        //pulisco i valori in tutti i casi
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[1];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[2];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[3];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[4];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[5];
        // The counter is 1-based: index 2 of 5 shows "3/5".
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = (nDomandaRossi + 1).ToString() + "/" + ntotali.ToString();

        // Clears the previous question's colours and underline before this question is marked.
        for (int i = 0; i < 4; i++)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        if (risposteRossi[nDomandaRossi] != GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[6])
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[6]) - 1).GetChild(0).GetChild(0).gameObject.SetActive(true);
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteRossi[nDomandaRossi]) - 1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
        }
        else
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteRossi[nDomandaRossi]) - 1).GetComponent<Image>().color = Color.green;
        }

        // Forces the layout to update at once, because the question and answer texts change
        // length.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());

    }

    /// <summary>
    /// Same navigation for the light-blue review, using its own index and panel.
    /// </summary>
    public void cambiaDomandaRiepilogoAzzurri()
    {
        //aggiorno nDomanda
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name == "ButtonIndietro")
        {
            nDomandaAzzurri--;
        }
        else
        {
            nDomandaAzzurri++;
        }

        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = true;
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Button>().interactable = true;
        if (nDomandaAzzurri == ntotali - 1)
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Button>().interactable = false;
        }
        else if (nDomandaAzzurri == 0)
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Button>().interactable = false;
        }

        //pulisco i valori in tutti i casi
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[1];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[2];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[3];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[4];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[5];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = (nDomandaAzzurri + 1).ToString() + "/" + ntotali.ToString();

        for (int i = 0; i < 4; i++)
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        if (risposteAzzurri[nDomandaAzzurri] != GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[6])
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[6]) - 1).GetChild(0).GetChild(0).gameObject.SetActive(true);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteAzzurri[nDomandaAzzurri]) - 1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
        }
        else
        {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(int.Parse(risposteAzzurri[nDomandaAzzurri]) - 1).GetComponent<Image>().color = Color.green;
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());
    }

    /// <summary>
    /// Uses the red hint. It withdraws the hint button by playing its clip backward from the end,
    /// then hides wrong answers at random. The correct button's index is field 6 minus 1, and every
    /// other index becomes a candidate; e.g. a correct "3" gives [0, 1, 3]. Help level 1 hides one
    /// candidate and level 2 hides two different ones; any other level hides none.
    /// </summary>
    void AttivaSuggerimentoRossi()
    {
        suggerimentoRossiAttivo = false;
        //disattivo suggerimenti e riporto spazio laterale
        animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].speed = -1;
        animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].time = animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].length;
        animazioneSuggerimentoRossi.Play();


        int numerorisposta = int.Parse(GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[6]);
        List<int> arrayfalse = new List<int>();

        for (int i = 0; i < 4; i++)
        {
            if (i != numerorisposta - 1)
            {
                arrayfalse.Add(i);
            }
        }
        //RIMUOVO BOTTONI
        if (GestoreSchedeDidatticheSfida.aiuti == 1)
        {
            // Random.Range with int arguments excludes the upper bound, so the pick is a valid
            // index from 0 to Count-1.
            int randomtoremove = Random.Range(0, arrayfalse.Count);
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(arrayfalse[randomtoremove]).gameObject.SetActive(false);
        }
        else if (GestoreSchedeDidatticheSfida.aiuti == 2)
        {
            for (int i = 0; i < 2; i++)
            {
                int randomtoremove = Random.Range(0, arrayfalse.Count);
                ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(arrayfalse[randomtoremove]).gameObject.SetActive(false);
                // Removing the hidden index stops the second pick from choosing the same button,
                // so level 2 leaves the correct answer plus one wrong answer.
                arrayfalse.RemoveAt(randomtoremove);
            }
        }

        // Rebuilds the layout so the remaining buttons close up.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());

    }

    /// <summary>
    /// Same hint logic for the light-blue side, based on its current question.
    /// </summary>
    void AttivaSuggerimentoAzzurri()
    {
        suggerimentoAzzurriAttivo = false;
        //disattivo suggerimenti e riporto spazio laterale
        animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].speed = -1;
        animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].time = animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].length;
        animazioneSuggerimentoAzzurri.Play();

        int numerorisposta = int.Parse(GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[6]);
        List<int> arrayfalse = new List<int>();

        for (int i = 0; i < 4; i++)
        {
            if (i != numerorisposta - 1)
            {
                arrayfalse.Add(i);
            }
        }
        //RIMUOVO BOTTONI
        if (GestoreSchedeDidatticheSfida.aiuti == 1)
        {
            int randomtoremove = Random.Range(0, arrayfalse.Count);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(arrayfalse[randomtoremove]).gameObject.SetActive(false);
        }
        else if (GestoreSchedeDidatticheSfida.aiuti == 2)
        {
            for (int i = 0; i < 2; i++)
            {
                int randomtoremove = Random.Range(0, arrayfalse.Count);
                ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(arrayfalse[randomtoremove]).gameObject.SetActive(false);
                arrayfalse.RemoveAt(randomtoremove);
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());
    }

    /// <summary>
    /// Per-frame work. It advances each unfinished side's timer, and while the AudioSource plays it
    /// swaps the instruction sprite to follow the voice.
    /// </summary>
    void Update()
    {
        // Timing starts from the first frame, while the intro in AvviaQuestionario is still
        // running. A timer stops only when its side's finished flag is set.
        if (!RossiHaFinito)
        {
            timerRossi += Time.deltaTime;
        }

        if (!AzzurriHaFinito)
        {
            timerAzzurri += Time.deltaTime;
        }

        if (audioSource && audioSource.isPlaying)
        {
            // Needs the cached Image and both sprites; otherwise the sprite is left as it is.
            if (istruzioniImage && robottino != null && robottino.Length >= 2)
            {
                // array per salvataggio dati audio
                float[] dati = new float[512];

                // prendiamo output
                audioSource.GetOutputData(dati, 0);

                // calcoliamo amplitude
                float somma = 0.0f;
                // Reads the latest 512 output samples of channel 0 and averages their absolute
                // values. A sum of 15.36 gives 0.03, which is above the 0.02 threshold, so sprite
                // 1 is shown.
                for (int i = 0; i < dati.Length; i++)
                {
                    somma += Mathf.Abs(dati[i]);
                }

                // media dell' amplitude
                float amp = somma / dati.Length;

                // soglia per rilevamento audio
                float soglia = 0.02f;

                // sprite in base a soglia
                if (amp > soglia)
                {
                    // Assigns the sprite only when it differs, so the same sprite is not set again
                    // every frame.
                    if (istruzioniImage.sprite != robottino[1])
                    {
                        istruzioniImage.sprite = robottino[1];
                    }
                }
                else
                {
                    if (istruzioniImage.sprite != robottino[0])
                    {
                        istruzioniImage.sprite = robottino[0];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Formats seconds as whole minutes and two-digit seconds, dropping the fraction. For example,
    /// 125.7 becomes 125, which gives 2 minutes and 5 seconds, shown as 2' 05".
    /// </summary>
    public static string SecondsToMinutesSeconds(float time)
    {
        var minutes = (int)time / 60;
        var seconds = (int)time % 60;

        return string.Format("{0}' {1:00}\"", minutes, seconds);
    }

    /// <summary>
    /// Handles a red answer click. The answer is the name of the clicked button, which must be the
    /// answer number so it can be compared with field 6. After scoring and advancing, the side goes
    /// one of three ways: to the between-question view, to its own finished screen if it is first,
    /// or to the results if the other side is already done.
    /// </summary>
    public void rispostaRossi()
    {
        // Withdraws a hint that is still showing, so it does not stay over the next view.
        if (GestoreSchedeDidatticheSfida.aiuti != 0 && suggerimentoRossiAttivo)
        {
            //disattivo suggerimenti e riporto spazio laterale
            animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].speed = -1;
            animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].time = animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].length;
            animazioneSuggerimentoRossi.Play();
            suggerimentoRossiAttivo = false;
        }

        // The name is stored even for a wrong answer, because the review needs every answer.
        risposteRossi.Add(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        if (GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[6] == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name) {
            corretteRossi++;
        }
        // Incremented after the check, so reaching ntotali means every question has been answered.
        nDomandaRossi++;
        // When this is not the last question, the between-question view stays on screen until
        // prossimaRossi is called.
        if (nDomandaRossi != ntotali) {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            // Red finished first. Its time and score are frozen on its finished screen, and
            // RossiHaFinito stops its timer.
            if (!AzzurriHaFinito)
            {
                ScenaQuesitiRosso.SetActive(false);
                //scena Squadra rossi finito
                ScenaRossiFinito.SetActive(true);

                // Child 2 of the finished screen holds the time box (child 0) and the score box
                // (child 1).
                ScenaRossiFinito.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = SecondsToMinutesSeconds(timerRossi);
                ScenaRossiFinito.transform.GetChild(2).GetChild(1).GetChild(1).GetComponent<Text>().text = corretteRossi.ToString() + "/" + ntotali.ToString();

                RossiHaFinito = true;
            }
            else {
                // Red finished second. The light-blue finished screen is hidden and the results
                // are built. RossiHaFinito is not set on this path, but mostraScenaVittoria reads
                // timerRossi immediately.
                ScenaQuesitiRosso.SetActive(false);
                ScenaAzzuriFinito.SetActive(false);
                mostraScenaVittoria();
            }
        }
        
    }
    /// <summary>
    /// Light-blue counterpart of rispostaRossi, with the roles of the two finished screens swapped.
    /// </summary>
    public void rispostaAzzurri()
    {
        if (GestoreSchedeDidatticheSfida.aiuti != 0 && suggerimentoAzzurriAttivo)
        {
            //disattivo suggerimenti e riporto spazio laterale
            animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].speed = -1;
            animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].time = animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].length;
            animazioneSuggerimentoAzzurri.Play();
            suggerimentoAzzurriAttivo = false;
        }

        // As for red, the clicked button's name is both the stored answer and the value compared
        // with field 6.
        risposteAzzurri.Add(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        if (GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[6] == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name) {
            corretteAzzurri++;
        }
        nDomandaAzzurri++;
        if (nDomandaAzzurri != ntotali) {
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            if (!RossiHaFinito)
            {
                ScenaQuesitiAzzurro.SetActive(false);
                //scena Squadra azzurri finito
                ScenaAzzuriFinito.SetActive(true);

                ScenaAzzuriFinito.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = SecondsToMinutesSeconds(timerAzzurri);
                ScenaAzzuriFinito.transform.GetChild(2).GetChild(1).GetChild(1).GetComponent<Text>().text = corretteAzzurri.ToString() + "/" + ntotali.ToString();

                AzzurriHaFinito = true;
            }else
            {
                ScenaQuesitiAzzurro.SetActive(false);
                ScenaRossiFinito.SetActive(false);
                mostraScenaVittoria();
            }
        }
    }

    /// <summary>
    /// Builds the results screen. A tie shows Pareggio! on grey and awards no point. Otherwise the
    /// side with more correct answers gets a point in the static totals of
    /// GestoreDisciplineScolasticheSfida, and the screen takes that side's colour. Time does not
    /// break ties.
    /// </summary>
    void mostraScenaVittoria()
    {
        //in questo caso le squadre hanno pareggiato
        if (corretteAzzurri == corretteRossi)
        {
            ScenaVittoria.transform.GetChild(1).GetComponent<Text>().text = "Pareggio!";
            ScenaVittoria.GetComponent<Image>().color = Color.gray;
        }
        else
        {
            ScenaVittoria.transform.GetChild(1).GetComponent<Text>().text = "Vince la squadra " + ((corretteRossi > corretteAzzurri) ? "rossa!" : "azzurra!");
            //Qui vince rosso
            if (corretteRossi > corretteAzzurri)
            {
                GestoreDisciplineScolasticheSfida.puntirosso++;
                ScenaVittoria.GetComponent<Image>().color = Color.red;
            }
            else
            {
                GestoreDisciplineScolasticheSfida.puntiazzurro++;
                ScenaVittoria.GetComponent<Image>().color = new Color32(0, 176, 240, 255);
            }
        }
        // Hides child 1 of both question views before the review can reuse them.
        for (int i = 0; i < 4; i++)
        {
            ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
            ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
        }
        // Fills in score and time for each side. In child 2, child 0 is the red box and child 1 is
        // the light-blue box.
        ScenaVittoria.transform.GetChild(2).GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>().text = corretteRossi.ToString() + "/" + ntotali.ToString();
        ScenaVittoria.transform.GetChild(2).GetChild(0).GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>().text = SecondsToMinutesSeconds(timerRossi);
        ScenaVittoria.transform.GetChild(2).GetChild(1).GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>().text = corretteAzzurri.ToString() + "/" + ntotali.ToString();
        ScenaVittoria.transform.GetChild(2).GetChild(1).GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>().text = SecondsToMinutesSeconds(timerAzzurri);
        // The screen is shown only after all its texts are set.
        ScenaVittoria.SetActive(true);
    }

    /// <summary>
    /// Intro sequence. It prepares the video and holds its first frame, plays a caption animation,
    /// starts the video, fades in the instructions, and plays the spoken instructions, waiting
    /// until they end. It then fades the instructions out and replaces the video with the two
    /// question panels.
    /// </summary>
    private IEnumerator AvviaQuestionario()
    {
        //INFO INIZIALI
        video.Prepare();
        // Polls once per frame until preparation completes.
        while (!video.isPrepared)
        {
            yield return new WaitForEndOfFrame();
        }

        // Pauses on frame 0 so the first image shows during the caption animation.
        video.Pause();
        video.frame = 0;

        // The Animation on a child of the video object runs first. The video starts 1.5 s later,
        // and the instructions appear after another 1.5 s.
        video.GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(1.5f);
        video.Play();
        yield return new WaitForSeconds(1.5f);


        // The instructions text stores line breaks as a backslash followed by n; these are turned
        // into real newlines.
        Istruzioni.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.istruzioni.Replace("\\n", "\n");

        // Fades in by 0.05 per frame, about 20 frames.
        while (Istruzioni.GetComponent<CanvasGroup>().alpha < 1)
        {
            Istruzioni.GetComponent<CanvasGroup>().alpha += 0.05f;
            yield return new WaitForEndOfFrame();
        }

        // The voice clip is loaded from Resources at Sfide/<ordinamento>/<anno>/<materia>/<CSV
        // name>. While it plays, Update swaps the sprites.
        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfide/" + GestoreDisciplineScolasticheSfida.ordinamento + "/" + GestoreDisciplineScolasticheSfida.anno + "/" + GestoreDisciplineScolasticheSfida.materia + "/" + GestoreDisciplineScolasticheSfida.csvSelezionato.name);
        GetComponent<AudioSource>().Play();
        // The questions appear only after the voice has finished.
        yield return new WaitUntil(() => !GetComponent<AudioSource>().isPlaying);

        ////INIZIO QUESTIONARIO

        Istruzioni.GetComponent<Image>().sprite = robottino[0];
        // Sets the rest sprite, then fades out by 0.05 per frame.
        while (Istruzioni.GetComponent<CanvasGroup>().alpha > 0)
        {
            Istruzioni.GetComponent<CanvasGroup>().alpha -= 0.05f;
            yield return new WaitForEndOfFrame();
        }

        // The clip is assigned here but not played by this coroutine.
        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Bottone");
        // The panels already hold question 1, filled in by Awake.
        video.gameObject.SetActive(false);
        ScenaQuesitiRosso.gameObject.SetActive(true);
        ScenaQuesitiAzzurro.gameObject.SetActive(true);
    }

    /// <summary>
    /// Moves red to its next question; rispostaRossi has already advanced nDomandaRossi. It
    /// switches back from the between-question view, fills in the texts, makes any buttons hidden
    /// by a hint visible again and offers a fresh hint.
    /// </summary>
    public void prossimaRossi()
    {
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);

        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[1];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[2];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[3];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[4];
        ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeRossa[nDomandaRossi].Split('|')[5];

        for (int i = 0; i < 4; i++)
        {
            if (!ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.activeSelf)
            {
                ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.SetActive(true);
            }
        }

        // Every new question gets its hint back when the help level is non-zero.
        if (GestoreSchedeDidatticheSfida.aiuti != 0)
        {
            suggerimentoRossiAttivo = true;
            animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].speed = 1;
            animazioneSuggerimentoRossi["ApparizioneSuggerimentoRossi"].time = 0;
            animazioneSuggerimentoRossi.Play();
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaQuesitiRosso.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());
    }

    /// <summary>
    /// Light-blue counterpart of prossimaRossi, using nDomandaAzzurri and its own hint.
    /// </summary>
    public void prossimaAzzurri()
    {
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);


        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[1];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[2];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[3];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[4];
        ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetChild(0).GetComponent<Text>().text = GestoreSchedeDidatticheSfida.domandeAzzurra[nDomandaAzzurri].Split('|')[5];

        for (int i = 0; i < 4; i++)
        {
            if (!ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.activeSelf)
            {
                ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(i).gameObject.SetActive(true);
            }
        }

        if (GestoreSchedeDidatticheSfida.aiuti != 0)
        {
            suggerimentoAzzurriAttivo = true;
            animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].speed = 1;
            animazioneSuggerimentoAzzurri["ApparizioneSuggerimentoAzzurri"].time = 0;
            animazioneSuggerimentoAzzurri.Play();
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(ScenaQuesitiAzzurro.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>());
    }
}
