using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Gestore della scheda
/// </summary>
public class GestoreScheda : MonoBehaviour
{
    /// <summary>
    /// Tipologia scheda
    /// </summary>
    private Tipologia tipo;

    /// <summary>
    /// Materia della scheda
    /// </summary>
    public static string materia;

    /// <summary>
    /// Argomento della scheda
    /// </summary>
    public static string argomento;

    /// <summary>
    /// Numero della scheda
    /// </summary>
    public static string scheda;

    /// <summary>
    /// Riferimento alla scena dei quesiti
    /// </summary>
    public Transform scenaQuesiti;

    /// <summary>
    /// Riferimento al popup conferma annulla
    /// </summary>
    public GameObject PopUpAnnullaConferma;

    /// <summary>
    /// Riferimento allo zoom
    /// </summary>
    public GameObject Zoom;

    /// <summary>
    /// Riferimento al feedback corretto
    /// </summary>
    public GameObject FeedbackCorretto;

    /// <summary>
    /// Riferimento al feedback errato
    /// </summary>
    public GameObject FeedbackErrato;

    /// <summary>
    /// Riferimento alla scena precedente
    /// </summary>
    public Button indietroScenaButton;

    /// <summary>
    /// Riferimento al quesito precedente
    /// </summary>
    public Button indietroQuesitoButton;

    /// <summary>
    /// Riferimento al quesito successivo
    /// </summary>
    public Button avantiQuesitoButton;

    /// <summary>
    /// Riferimento allo sfondo
    /// </summary>
    public SpriteRenderer Sfondo;

    /// <summary>
    /// Riferimento al titolo della scena dei quesiti
    /// </summary>
    public Text titoloScenaQuesiti;

    /// <summary>
    /// Lista dei quesiti di ogni scheda
    /// </summary>
    private List<Quesiti.Riga> listaQuesitiScheda;

    /// <summary>
    /// Numero del quesito attuale
    /// </summary>
    private int numeroQuesitoAttuale;
    
    /// <summary>
    /// Numero della domanda attuale
    /// </summary>
    private int numeroDomandaAttuale;

    /// <summary>
    /// Numero dei quesiti verificati
    /// </summary>
    private int quesitiVerificati;

    /// <summary>
    /// Riferimento animazione sfondo
    /// </summary>
    public Scurisci ScurisciSfondo;

    public VideoPlayer video;
    /// <summary>
    /// Funzione iniziale
    /// </summary>
    private void Awake()
    {
        // Imposta FPS
        Application.targetFrameRate = 60;
        // The intro video file is named after the lower-cased subject and read from
        // StreamingAssets, so materia must be set before this scene loads; a null materia throws
        // here.
        video.url = System.IO.Path.Combine(Application.streamingAssetsPath,materia.ToLower() + ".mp4");
        video.GetComponentInChildren<Text>().text = argomento;
        // Imposta il click sul pulsante Indietro
        indietroScenaButton.onClick.AddListener(() => StartCoroutine(ApriPopupAnnullaConfermaIndietro()));
        // Imposta il click sul pulsante Quesito Precedente
        indietroQuesitoButton.onClick.AddListener(() => IndietroButtonClick());
        // Imposta il click sul pulsante Quesito Successivo
        avantiQuesitoButton.onClick.AddListener(() => StartCoroutine(AvantiButtonClick()));

        // Carica lo sfondo corrispondente all'argomento scelto
        Sfondo.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/Sfondi/" + argomento);

        // Imposta il click del bottone Negativo del popup Conferma/Annulla
        PopUpAnnullaConferma.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // The cancel button is wired once in Awake; the confirm button (child 2) is rewired
            // each time the popup opens.
            PopUpAnnullaConferma.SetActive(false);
            ScurisciSfondo.Attiva(false);
        });

        // La scheda coincide anche con i valori visibili in interfaccia
        listaQuesitiScheda = GestoreSchedeDidattiche.valoreOrdinamento == "0" ?
        // Prendi la lista dei quesiti della tabella Quesiti Scheda di Primaria
        GestoreInterfaccia.quesitiSchedeDidattichePrimaria.GetRowList()
        // Cerca nella lista tutte le righe che corrispondono alla materia, argomento, scheda, anno e classe attivati
        .FindAll(x => x.materia == materia.ToLower() &&
                            x.argomento == argomento &&
                            x.scheda == GestoreScheda.scheda &&
                            x.anno == (int.Parse(GestoreSchedeDidattiche.valoreAnno) + 1).ToString())
        // Quelle di Secondaria
        : GestoreInterfaccia.quesitiSchedeDidatticheSecondaria.GetRowList()
                .FindAll(x => x.materia == materia.ToLower() &&
                    x.argomento == argomento &&
                    x.scheda == GestoreScheda.scheda &&
                    x.anno == (int.Parse(GestoreSchedeDidattiche.valoreAnno) + 1).ToString());

        // Each row's tipo is also the prefab name under Prefab/Quesiti, so a type without a
        // matching prefab makes Instantiate fail.
        for (int i = 0; i < listaQuesitiScheda.Count; i++)
        {
            // Crea il quesito corrispondente in base alla tipologia
            GameObject quesito = Instantiate(Resources.Load<GameObject>("Prefab/Quesiti/" + listaQuesitiScheda[i].tipo));
            // Imposta la scena dei quesiti come padre del quesito
            quesito.transform.SetParent(scenaQuesiti.transform);
            // Scala la dimensione del quesito
            quesito.transform.localScale = Vector3.one;
            // Centra il quesito orizzontalmente e verticalmente con le coordinate
            // come se fosse il pannello al tratto sotto
            quesito.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            // Zeroing both offsets stretches the question to fill its parent, given stretch
            // anchors on the prefab.
            quesito.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            quesito.GetComponent<RectTransform>().offsetMin = Vector2.zero;

            // Per ogni quesito viene inizialmente disattivato
            quesito.SetActive(false);
            // For VF the correct answer ("V" or "F") is stored as the child's name, and
            // AvantiButtonClick later reads it back from the name, so names of these children
            // carry data.
            if (listaQuesitiScheda[i].tipo == Tipologia.VF.ToString())
            {
                // Imposta nel quesito la risposta corretta (V o F)
                quesito.transform.GetChild(1).name = listaQuesitiScheda[i].corretta;
                // Imposta nel quesito la domanda
                quesito.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = listaQuesitiScheda[i].domanda;
                // Vero Falso
                int offset = -1;
                // A VF prefab holds up to six statements (children 1..6); consecutive VF rows, at
                // most six, are packed into this one object, stopping at the first row of another
                // type.
                for (int j = 0; j < 6 && i + j < listaQuesitiScheda.Count; j++)
                {
                    if (listaQuesitiScheda[i + j].tipo != Tipologia.VF.ToString())
                    {
                        break;
                    }
                    // Quesito 1 su 6 corrisponde al primo falso  
                    quesito.transform.GetChild(1 + j).name = listaQuesitiScheda[i + j].corretta;
                    quesito.transform.GetChild(1 + j).GetChild(0).GetChild(0).GetComponent<Text>().text = listaQuesitiScheda[i + j].domanda;
                    quesito.transform.GetChild(1 + j).gameObject.SetActive(true);
                    offset++;
                }
                // offset counts the extra rows consumed, so with three consecutive VF rows offset
                // ends at 2 and the loop's own i++ lands on the fourth row; one question object
                // then stands for several list rows.
                i += offset;
            }
            else if (listaQuesitiScheda[i].tipo == Tipologia.RMTT.ToString())
            {
                quesito.transform.GetChild(1).name = listaQuesitiScheda[i].corretta;
                quesito.transform.GetChild(1).GetComponent<Text>().text = listaQuesitiScheda[i].domanda;
                quesito.transform.GetChild(2).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris1;
                quesito.transform.GetChild(2).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris2;
                quesito.transform.GetChild(2).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris3;
                quesito.transform.GetChild(2).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris4;
                // Se la quinta risposta esiste, allora vuol dire che ci sono otto risposte
                if (string.IsNullOrEmpty(listaQuesitiScheda[i].ris5))
                {
                    quesito.transform.GetChild(2).GetChild(4).gameObject.SetActive(false);
                    quesito.transform.GetChild(2).GetChild(5).gameObject.SetActive(false);
                    quesito.transform.GetChild(2).GetChild(6).gameObject.SetActive(false);
                    quesito.transform.GetChild(2).GetChild(7).gameObject.SetActive(false);
                }
                else
                {
                    quesito.transform.GetChild(2).GetChild(4).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris5;
                    quesito.transform.GetChild(2).GetChild(5).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris6;
                    quesito.transform.GetChild(2).GetChild(6).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris7;
                    quesito.transform.GetChild(2).GetChild(7).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris8;
                }
            }
            else if (listaQuesitiScheda[i].tipo.Contains("SM"))
            {
                quesito.transform.GetChild(1).name = listaQuesitiScheda[i].corretta;
                quesito.transform.GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].domanda;
                if (listaQuesitiScheda[i].tipo == Tipologia.SMTT.ToString())
                {
                    quesito.transform.GetChild(2).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris1;
                    quesito.transform.GetChild(2).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris2;
                    // SM types show two or four choices; an empty third answer hides slots 3 and
                    // 4.
                    if (string.IsNullOrEmpty(listaQuesitiScheda[i].ris3))
                    {
                        quesito.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
                        quesito.transform.GetChild(2).GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        quesito.transform.GetChild(2).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris3;
                        quesito.transform.GetChild(2).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris4;
                    }
                }
                else if (listaQuesitiScheda[i].tipo == Tipologia.SMTI.ToString())
                {
                    quesito.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].ris1);
                    quesito.transform.GetChild(2).GetChild(1).GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].ris2);
                    if (string.IsNullOrEmpty(listaQuesitiScheda[i].ris3))
                    {
                        quesito.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
                        quesito.transform.GetChild(2).GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        quesito.transform.GetChild(2).GetChild(2).GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].ris3);
                        quesito.transform.GetChild(2).GetChild(3).GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].ris4);
                    }
                }
                else if (listaQuesitiScheda[i].tipo == Tipologia.SMIT.ToString())
                {
                    quesito.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].img_domanda);
                    quesito.transform.GetChild(2).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris1;
                    quesito.transform.GetChild(2).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris2;
                    if (string.IsNullOrEmpty(listaQuesitiScheda[i].ris3))
                    {
                        quesito.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
                        quesito.transform.GetChild(2).GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        quesito.transform.GetChild(2).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris3;
                        quesito.transform.GetChild(2).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris4;
                    }
                }
            }
            else if (listaQuesitiScheda[i].tipo.Contains("CT"))
            {
                quesito.transform.GetChild(1).name = listaQuesitiScheda[i].corretta;
                quesito.transform.GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].domanda;
                if (listaQuesitiScheda[i].tipo == Tipologia.CTT44.ToString())
                {
                    quesito.transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris1;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris2;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris3;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris4;
                    quesito.transform.GetChild(2).GetChild(1).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris5;
                    quesito.transform.GetChild(2).GetChild(1).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris6;
                    quesito.transform.GetChild(2).GetChild(1).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris7;
                    quesito.transform.GetChild(2).GetChild(1).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris8;
                }
                else if (listaQuesitiScheda[i].tipo == Tipologia.CTT42.ToString())
                {
                    quesito.transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris1;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris2;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris3;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris4;
                    quesito.transform.GetChild(2).GetChild(1).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris5;
                    quesito.transform.GetChild(2).GetChild(1).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris6;
                }
                else if (listaQuesitiScheda[i].tipo == Tipologia.CTI42.ToString())
                {
                    quesito.transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris1;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris2;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(2).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris3;
                    quesito.transform.GetChild(2).GetChild(0).GetChild(3).GetComponentInChildren<Text>().text = listaQuesitiScheda[i].ris4;
                    // CTI42 has four text items on the left and two images on the right, taken
                    // from ris5 and ris6.
                    quesito.transform.GetChild(2).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].ris5);
                    quesito.transform.GetChild(2).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Schede/" + listaQuesitiScheda[i].ris6);
                }
            }

        }
        // The total shown is the number of created question objects, not listaQuesitiScheda.Count;
        // a packed VF group counts once here but once per row in the list.
        titoloScenaQuesiti.text = "Quesito 1/" + scenaQuesiti.childCount.ToString();
        StartCoroutine(AvviaQuestionario());
    }

    /// <summary>
    /// Playback starts only after Prepare completes, so the first frame is ready; the first
    /// question is shown after the 2 s play plus 1.5 s animation.
    /// </summary>
    private IEnumerator AvviaQuestionario()
    {
        // Animazione del video introduttivo
        video.Prepare();
        while (!video.isPrepared) yield return new WaitForEndOfFrame();
        // Pausing and resetting to frame 0 restarts playback from the beginning once the player is
        // prepared.
        video.Pause();
        video.frame = 0;
        video.Play();
        yield return new WaitForSeconds(2f);
        video.GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(1.5f);
        video.gameObject.SetActive(false);
        scenaQuesiti.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Ritorna al quesito precedente rispetto a quello in cui mi trovo
    /// </summary>
    private void IndietroButtonClick()
    {
        // numeroQuesitoAttuale is the index of the shown child of scenaQuesiti, while
        // numeroDomandaAttuale indexes listaQuesitiScheda; the two diverge after any VF group and
        // must be moved together.
        if (numeroQuesitoAttuale == 1)
        {
            // Se clicchi indietro dal quesito 2 devi nascondere il bottone di indietro
            indietroQuesitoButton.gameObject.SetActive(false);
        }
        else if (numeroQuesitoAttuale == scenaQuesiti.childCount - 1)
        {
            // Se clicchi indietro dall'ultimo quesito ripristina il testo del pulsante di avanti
            avantiQuesitoButton.GetComponentInChildren<Text>().text = "Avanti";
        }
        // The current question is hidden before the index changes; doing it after would hide the
        // previous one instead.
        scenaQuesiti.GetChild(numeroQuesitoAttuale).gameObject.SetActive(false);
        // Ne scelgo uno di quesiti disattivandolo
        numeroQuesitoAttuale--;
        // Se ciò che stampiamo a schermo è Vero Falso allora dobbimo prendere in considerazione diversi fattori
        if(scenaQuesiti.GetChild(numeroQuesitoAttuale).name.Contains("VF"))
        {
            // Stepping back over a VF group subtracts one per active statement, mirroring the
            // increments made in AvantiButtonClick, so that numeroDomandaAttuale again points at
            // the first row of the group.
            Transform quesitoAttuale = scenaQuesiti.GetChild(numeroQuesitoAttuale);
            // Bisogna capire se la domanda è attiva o no
            for (int i = 1; i < quesitoAttuale.childCount; i++)
            {
                if (quesitoAttuale.GetChild(i).gameObject.activeSelf)
                {
                    // Se è attiva la domanda corrente allora decresci
                    numeroDomandaAttuale--;
                }
            }
        }
        else
        {
            // Se il quesito non è VF allora decresci sempre
            numeroDomandaAttuale--;
        }
        scenaQuesiti.GetChild(numeroQuesitoAttuale).gameObject.SetActive(true);
        titoloScenaQuesiti.text = "Quesito " + (numeroQuesitoAttuale + 1).ToString() + "/" + scenaQuesiti.childCount.ToString();
    }

    /// <summary>
    /// Attiva una finestra con sopra un'immagine per eseguire lo zoom
    /// </summary>
    /// <param name="sprite">Immagine per lo zoom</param>
    public void AttivaZoom(Sprite sprite)
    {
        // Il figlio (immagine è tutto è il contenuto dello zoom)
        Zoom.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        // Il pulsante zoom viene bloccato ai raggi x
        Zoom.transform.GetComponent<Image>().raycastTarget = true;
        // Riproduci l'animazione in verso avanti
        Zoom.GetComponent<Animation>()["Zoom"].speed = 1;
        // The Zoom clip runs forward here; DisattivaZoom reverses it from its end, so both must
        // use the clip named "Zoom".
        Zoom.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Disattiva la finestra dello zoom
    /// </summary>
    public void DisattivaZoom()
    {
        // Porta l'animazione dello zoom alla fine
        Zoom.GetComponent<Animation>()["Zoom"].time = Zoom.GetComponent<Animation>()["Zoom"].length;
        // Il pulsante zoom viene sbloccato ai raggi x
        Zoom.transform.GetComponent<Image>().raycastTarget = false;
        // Riproduci l'animazione al contrario
        Zoom.GetComponent<Animation>()["Zoom"].speed = -1;
        Zoom.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Durante questa funzione viene effettuata il check delle risposte.
    /// Se si vuole passare al quesito successivo posso dare una breve
    /// spiegazione del perché una risposta è corretta ed un altra errata.
    /// </summary>
    private IEnumerator AvantiButtonClick()
    {
        bool errato = true;
        //Tipologie.VF
        if (listaQuesitiScheda[numeroDomandaAttuale].tipo == Tipologia.VF.ToString())
        {
                // Per ogni quesito
                bool erratoVF = false;
                // Child 0 of a VF question is skipped; statements start at child 1, and inactive
                // ones are only locked, never marked.
                for (int i = 1; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).childCount; i++)
                {
                    // Se è attiva la domanda allora gestiscila
                    if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).gameObject.activeSelf)
                    {
                        // Se la domanda è vero e viene selezionata come vero, allora è corretta altrimenti cambia il colore delle croci
                        if ((scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).name == "V" &&
                            scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(0).GetComponent<Toggle>().isOn) ||
                        (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).name == "F" &&
                            scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(1).GetComponent<Toggle>().isOn))
                        {
                            // Metti l'immagine a croce verde ovvero personalizzabile a seconda di ciò che preferisce l'utente
                            if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(0).GetComponent<Toggle>().isOn)
                            {
                                scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                            }
                            else
                            {
                                scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                            }

                        }
                        else
                        {
                            // Metti l'immagine a croce rossa ovvero personalizzabile a seconda di ciò che preferisce l'utente
                            if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(0).GetComponent<Toggle>().isOn)
                            {
                                scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                            }
                            else
                            {
                                scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                            }
                            erratoVF = true;
                        }

                    }
                    // Imposta i toggle dei Vero Falso a non interagibili
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(0).GetComponent<Toggle>().interactable = false;
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(i).GetChild(1).GetChild(1).GetComponent<Toggle>().interactable = false;
                }
                // Poi per ogni quesito di verifica devo aumentare numeroDomanda solo
                // se la domanda corrispondente è anche attiva
                Transform quesito = scenaQuesiti.GetChild(numeroQuesitoAttuale);
                // One increment per active statement keeps numeroDomandaAttuale in step with the
                // rows packed into this group, e.g. a group of four statements advances it by
                // four.
                for (int i = 1; i < quesito.childCount; i++)
                {
                    // Se la domanda è attiva allora prendila in considerazione incrementando numeroDomandaAttuale di conseguenza
                    if (quesito.GetChild(i).gameObject.activeSelf)
                    {
                        numeroDomandaAttuale++;
                    }
                }
                if (!erratoVF)
                {
                    errato = false; // Tolgo perché si riferisce al quesito
                }
        }
        //Tipologie.SMTI
        else if (listaQuesitiScheda[numeroDomandaAttuale].tipo.Contains("SMTI"))
        {
                // The correct choice is stored 1-based in the child's name, so a name of "3"
                // selects choice index 2; a name that is not a number makes int.Parse throw.
                int sceltaQuesitoSMTI = int.Parse(scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(1).name) - 1;
                // Se la risposta del quesito è vera rispetto al parametro del primo quesito
                if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(sceltaQuesitoSMTI).GetChild(0).GetComponentInChildren<Toggle>().isOn)
                {
                    errato = false; // Tolgo perché si riferisce al quesito
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(sceltaQuesitoSMTI).GetChild(0).GetChild(0).GetComponentInChildren<Image>().color = new Color32(0, 255, 0, 255);
                }
                else
                {
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(sceltaQuesitoSMTI).GetChild(0).GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                }
                // Se la scelta è errata allora mettila a rosso
                if (errato)
                {
                    for (int i = 0; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).childCount; i++)
                    {
                        if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(i).GetChild(0).GetComponentInChildren<Toggle>().isOn)
                        {
                            scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                        }
                    }
                }
                // Infine imposta i bottoni come inattivi per ogni risposta ottenuta
                for (int i = 0; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).childCount; i++)
                {
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(i).GetChild(0).GetComponent<Toggle>().interactable = false;
                }
                numeroDomandaAttuale++;
        }
        //Tipologie.SMTT e SMIT
        else if (listaQuesitiScheda[numeroDomandaAttuale].tipo.Contains("SM"))
        {
                int sceltaQuesitoSMTT = int.Parse(scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(1).name) - 1;
                // Se la risposta del quesito è vera rispetto al parametro del primo quesito
                if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(sceltaQuesitoSMTT).GetChild(0).GetComponentInChildren<Toggle>().isOn)
                {
                    errato = false; // Tolgo perché si riferisce al quesito
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(sceltaQuesitoSMTT).GetChild(0).GetComponentInChildren<Image>().color = new Color32(0, 255, 0, 255);
                }
                else
                {
                    // Viene rimosso il cursoreCroce così da visualizzare la risposta corretta
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(sceltaQuesitoSMTT).GetChild(1).gameObject.SetActive(true);
                }

                // Se la scelta è errata allora mettila a rosso
                if (errato)
                {
                    for (int i = 0; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).childCount; i++)
                    {
                        if (scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(i).GetChild(0).GetComponentInChildren<Toggle>().isOn)
                        {
                            scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(i).GetChild(0).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                        }
                    }
                }
                // Infine imposta i bottoni come inattivi per ogni risposta ottenuta
                for (int i = 0; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).childCount; i++)
                {
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(i).GetChild(0).GetComponent<Toggle>().interactable = false;
                }
                numeroDomandaAttuale++;
        }
        //Tipologie.RMTT
        else if (listaQuesitiScheda[numeroDomandaAttuale].tipo == Tipologia.RMTT.ToString())
        {
                // Estrai la lista in base alle risposte corrette del quesito attuale
                string[] listaRisposteCorrette = scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(1).name.Split(';');
                // Se la lista contiene la risposta allora metti verde
                bool erratoRMTT = false;
                Transform quesito1 = scenaQuesiti.GetChild(numeroQuesitoAttuale);
                foreach (Transform raccoltitore in quesito1.GetChild(2))
                {
                    raccoltitore.GetComponentInChildren<Toggle>().interactable = false;
                    if (raccoltitore.GetComponentInChildren<Toggle>().isOn && !listaRisposteCorrette.Contains((raccoltitore.GetSiblingIndex() + 1).ToString()))
                    {
                        raccoltitore.GetChild(0).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
                        raccoltitore.GetComponent<Image>().enabled = false; // Disattiva il margine arancione
                        erratoRMTT = true;
                    }
                    else if (raccoltitore.GetComponentInChildren<Toggle>().isOn && listaRisposteCorrette.Contains((raccoltitore.GetSiblingIndex() + 1).ToString()))
                    {
                        raccoltitore.GetChild(0).GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                        raccoltitore.GetComponent<Image>().enabled = false; // Disattiva il margine arancione
                    }

                    // A correct choice left unticked also makes the answer wrong and reveals child
                    // 1 to show what should have been chosen.
                    if (!raccoltitore.GetComponentInChildren<Toggle>().isOn && listaRisposteCorrette.Contains((raccoltitore.GetSiblingIndex() + 1).ToString()))
                    {
                        raccoltitore.GetChild(1).gameObject.SetActive(true);
                        erratoRMTT = true;
                    }
                }
                if (!erratoRMTT)
                {
                    errato = false; // Tolgo perché si riferisce al quesito
                }
                numeroDomandaAttuale++;
        }
        //Tipologie.CTT44, CTT42 e CTI42
        else if (listaQuesitiScheda[numeroDomandaAttuale].tipo.Contains("CT"))
        {
                // Each correct CT link is "left,right" with both numbers 1-based over all items,
                // separated by ';'; the name of each left item's child 0 is compared with these
                // strings.
                List<string> listaRisposteRiparazioneCorrette = scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(1).name.Split(';').ToList();
                // Se la risposta è sbagliata allora
                bool erratoCT = false;
                foreach (Transform raccoltore in scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0))
                {
                    if (!listaRisposteRiparazioneCorrette.Contains(raccoltore.GetChild(0).name))
                    {
                        // Linea rossa segnando il collegamento errato
                        if (raccoltore.GetChild(0).name.Length > 1)
                        {
                            raccoltore.GetChild(0).GetComponent<LineRenderer>().startColor = new Color32(255, 0, 0, 255);
                            raccoltore.GetChild(0).GetComponent<LineRenderer>().endColor = new Color32(255, 0, 0, 255);
                        }
                        erratoCT = true;
                    }
                    else if (listaRisposteRiparazioneCorrette.Contains(raccoltore.GetChild(0).name))
                    {
                        // Linea verde segnando la zona di contatto alla risposta corretta
                        raccoltore.GetChild(0).transform.GetComponent<LineRenderer>().startColor = new Color32(0, 255, 0, 255);
                        raccoltore.GetChild(0).transform.GetComponent<LineRenderer>().endColor = new Color32(0, 255, 0, 255);
                        // A matched link is removed so the loop below draws only the correct links
                        // the pupil did not make.
                        listaRisposteRiparazioneCorrette.Remove(raccoltore.GetChild(0).name); // Tolgo la risposta corretta già realizzata
                    }
                }
                // Elenca quelle che non sono state svolte e mettile sbagliate
                foreach(string risposta in listaRisposteRiparazioneCorrette)
                {
                    GameObject componente;
                    // Se NON ho il componente LineRenderer allora aggiungilo
                    if (!scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(int.Parse(risposta.Split(",")[0]) - 1).GetChild(0).GetComponent<LineRenderer>())
                    {
                        scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(int.Parse(risposta.Split(",")[0]) - 1).GetChild(0).gameObject.AddComponent<LineRenderer>();
                        componente = scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(int.Parse(risposta.Split(",")[0]) - 1).GetChild(0).gameObject;
                    }
                    else
                    {
                        // Se il componente LineRenderer è già presente allora aggiungi un altra linea di rimando
                        GameObject OggettoTemporaneoPerReimpostarAttacco = new GameObject();
                        OggettoTemporaneoPerReimpostarAttacco.transform.SetParent(scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(int.Parse(risposta.Split(",")[0]) - 1));
                        OggettoTemporaneoPerReimpostarAttacco.AddComponent<LineRenderer>();
                        componente = OggettoTemporaneoPerReimpostarAttacco;
                    }
                    // Imposta l'attacco delle due linee verdi
                    componente.GetComponent<LineRenderer>().SetPosition(0, Camera.main.ScreenToWorldPoint(new Vector3(scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(int.Parse(risposta.Split(",")[0]) - 1).GetChild(0).GetComponent<RectTransform>().position.x, scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(int.Parse(risposta.Split(",")[0]) - 1).GetChild(0).GetComponent<RectTransform>().position.y, 100)));
                    // The right column index subtracts 5, so right items are numbered from 5
                    // onward; e.g. "2,6" joins left child 1 to right child 1.
                    componente.GetComponent<LineRenderer>().SetPosition(1, Camera.main.ScreenToWorldPoint(new Vector3(scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(1).GetChild(int.Parse(risposta.Split(",")[1]) - 5).GetChild(0).GetComponent<RectTransform>().position.x, scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(1).GetChild(int.Parse(risposta.Split(",")[1]) - 5).GetChild(0).GetComponent<RectTransform>().position.y, 100)));
                    // Imposta la dimensione delle due linee
                    LineRenderer lineRenderer = componente.GetComponent<LineRenderer>();
                    lineRenderer.startWidth = 0.1f;
                    lineRenderer.endWidth = 0.1f;
                    // Imposta una texture con i bordini stuzzicanti alle due linee
                    Material material = new Material(Shader.Find("Sprites/Default"));
                    material.mainTexture = Resources.Load<Texture2D>("Immagini/tratteggio");
                    lineRenderer.material = material;
                    // Colora le due linee di verde
                    lineRenderer.startColor = lineRenderer.endColor = new Color32(0, 255, 0, 255);
                    // Adatta la texture alla linea intera
                    lineRenderer.textureMode = LineTextureMode.Tile;
                }
                
                // Infine imposta i bottoni come inattivi per ogni risposta ottenuta sia a sinistra che a destra
                for (int i = 0; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).childCount; i++)
                {
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(0).GetChild(i).GetChild(0).GetComponent<Toggle>().interactable = false;
                }
                for (int i = 0; i < scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(1).childCount; i++)
                {
                    scenaQuesiti.GetChild(numeroQuesitoAttuale).GetChild(2).GetChild(1).GetChild(i).GetChild(0).GetComponent<Toggle>().interactable = false;
                }
                if (!erratoCT)
                {
                    errato = false; // Tolgo perché si riferisce al quesito
                }
                numeroDomandaAttuale++;
        }

        // Se esiste il quesito mi posso permettere di aggiungere un listener che non mi faccia
        // andare a quello successivo prima di aspettare qualche secondo
        if (scenaQuesiti.GetChild(quesitiVerificati).gameObject.activeSelf)
        {
            // Il bottone deve essere bloccato per non permettere cambi prima del tempo
            indietroQuesitoButton.interactable = false;
            // Both navigation buttons are disabled for the whole feedback sequence so a second
            // click cannot start another coroutine and advance the indices twice.
            avantiQuesitoButton.interactable = false;
            yield return new WaitForSeconds(2);
            // Prima di poter aspettare si impostino i feedback ed attendiamo
            if (errato)
            {
                // Assegna il suono corretto
                GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
                // Riproduci
                GetComponent<AudioSource>().Play();
                FeedbackErrato.SetActive(true);
            }
            else
            {
                // Assegna il suono corretto
                GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
                // Riproduci
                GetComponent<AudioSource>().Play();
                FeedbackCorretto.SetActive(true);
            }
            yield return new WaitForSeconds(2);
            // Ripristina il suono del bottone
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Bottone");
            // Al click viene riattivato ma viene anche riattivata un nuova variante
            // che non pensa al feedback poiché già esaurito dall'aprire lo slate
            indietroQuesitoButton.interactable = true;
            avantiQuesitoButton.interactable = true;
            quesitiVerificati++;
        }

        // Leaving the first question makes the back button appear; IndietroButtonClick hides it
        // again on returning to index 0.
        if(numeroQuesitoAttuale == 0)
        {
            // Se clicchi avanti al quesito 1, attiva il pulsante di indietro
            indietroQuesitoButton.gameObject.SetActive(true);
        }
        // Verifica se hai completato l'ultimo quesito
        if (numeroQuesitoAttuale == scenaQuesiti.childCount - 1)
        {
            // The final count comes from each Quesito's VerificaRisposte, which adds to corretti
            // through ref, while the total printed is listaQuesitiScheda.Count, i.e. rows, not
            // shown questions.
            int corretti = 0;
            // Verifica quesiti
            foreach(Transform quesito1 in scenaQuesiti)
            {
                // Verifica risposte 
                quesito1.GetComponent<Quesito>().VerificaRisposte(ref corretti);
            }
            // Salva il consuntivo del questionario verificando il numero totale di quesiti disponibili
            GestoreSchedeDidattiche.risultati = "Hai svolto correttamente\n" + corretti + " quesiti su " + listaQuesitiScheda.Count + ".";
            // Ritorna alle schede didattiche
            SceneManager.LoadScene("SchedeDidattiche");
        }
        else
        {
            // Disattiva i feedback corretti ed errati
            FeedbackCorretto.SetActive(false);
            FeedbackErrato.SetActive(false);
            // Prendi il quesito corrente e disattivalo
            scenaQuesiti.GetChild(numeroQuesitoAttuale).gameObject.SetActive(false);
            // Ne scelgo uno dei quesiti non ancora fatti
            numeroQuesitoAttuale++;
            // Attiva il quesito che ho scelto
            scenaQuesiti.GetChild(numeroQuesitoAttuale).gameObject.SetActive(true);
            // Se arrivo all'ultimo quesito cambia il testo del bottone di avanti
            if (numeroQuesitoAttuale == scenaQuesiti.childCount - 1)
            {
                // Rimuovi tutti i listeners dal click avanti
                avantiQuesitoButton.onClick.RemoveAllListeners();
                // Ogni listener al click corrisponderà ad una nuova Coroutine AvantiButtonClick
                avantiQuesitoButton.onClick.AddListener(() => StartCoroutine(AvantiButtonClick()));
                // Reaching the last question renames the button; IndietroButtonClick restores
                // "Avanti" when stepping back from it.
                avantiQuesitoButton.GetComponentInChildren<Text>().text = "Termina";
            }
        }
        titoloScenaQuesiti.text = "Quesito " + (numeroQuesitoAttuale + 1).ToString() + "/" + scenaQuesiti.childCount.ToString();
    }

    /// <summary>
    /// Metodo che apre un popup di conferma o di annulla attivando il comando
    /// di tornare indietro mediante il click derivante da bottone positivo
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApriPopupAnnullaConfermaIndietro()
    {
        // The short delay lets the current click finish before the popup's buttons become active.
        yield return new WaitForSeconds(0.05f);
        PopUpAnnullaConferma.GetComponentInChildren<Text>().text = "Sei sicuro di voler perdere\ntutti i tuoi progressi?";
        // Listeners are cleared each time so repeated openings do not stack several scene loads on
        // the confirm button.
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpAnnullaConferma.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(ApriScenaSchedeDidattiche()));
        ScurisciSfondo.Attiva(true);
        PopUpAnnullaConferma.SetActive(true);
    }
    /// <summary>
    /// Metodo che apre la scena delle schede didattiche
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApriScenaSchedeDidattiche()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("SchedeDidattiche");
    }
}
