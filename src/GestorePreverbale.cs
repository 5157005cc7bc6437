/*
 * Drives a settings screen where a game is picked from a dropdown and its parameters (exercise
 * count, response time, stimulus range, difference, size, difficulty, hint) are set before
 * launching it. Awake wires the buttons. If a parameter object left by an earlier launch exists,
 * Awake restores the controls from its JSON and shows any stored results in a popup.
 * CambiaFiltriEdAnteprimaGioco swaps the visible controls, info texts and preview video for the
 * chosen game. Starting writes the current values as JSON into a Text on an object kept across
 * scene loads, then loads the scene named after the game; that object is what Awake reads on the
 * way back. The stepper buttons and input fields share clamping handlers that keep values in range
 * and enable or disable the plus and minus buttons at the limits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Newtonsoft.Json.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class GestorePreverbale : MonoBehaviour
{
    /// <summary>
    /// Played at the start of every change to the exercise count.
    /// </summary>
    public AudioSource bottoni;
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button numeroDiEserciziPiù;
    public Button infoDimensione;
    public Button infoSuggerimentiButton;
    public Button infoDifferenza;
    public Button infoDifficoltà;
    public Button infoTempo;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Button tempoMeno;
    public Button tempoPiù;

    /// <summary>
    /// Steppers for the stimulus range. Each button's parent holds, at child index 1, the Text
    /// showing the number: the Da pair edits the value saved as minNumeroStimoli and the A pair the
    /// one saved as maxNumeroStimoli.
    /// </summary>
    public Button valoreDaPiù;
    public Button valoreDaMeno;
    public Button valoreAPiù;
    public Button valoreAMeno;

    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownListaGiochi;
    public Dropdown dropDownDifferenza;
    public Dropdown dropDownDifficoltà;
    public Dropdown dropDownDimensioneStimoli;

    public InputField valoreNumeroDiEsercizi;


    public GameObject PopUp;
    public GameObject popUpGesture;
    /// <summary>
    /// Its child at index 1 holds the InputField with the response time, which CambiaTempo keeps
    /// between 100 and 12000.
    /// </summary>
    public Transform campoTempo;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;

    /// <summary>
    /// Cached in Awake. The stepper handlers read the name of its currentSelectedGameObject to know
    /// which button was pressed, so that button must be the selected object when they run.
    /// </summary>
    private EventSystem eventi;

    /// <summary>
    /// State of a press-and-hold on the time buttons. toccoTempo is true while an enabled button is
    /// held down, raggiunto records that at least one auto-repeat step fired during this press, and
    /// timertocco counts seconds since the last step.
    /// </summary>
    private bool toccoTempo, raggiunto;
    private float timertocco;

    /// <summary>
    /// Static, so it keeps its value across scene loads. When it is set and a parameter object is
    /// restored in Awake, its text is shown in a Risultati popup and then cleared.
    /// </summary>
    public static string risultati;


    void Awake()
    {
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });
        indietroButton.onClick.AddListener(() => { StartCoroutine(Esci()); });
        // Each change of game refreshes the game-specific controls, info texts and preview video.
        dropDownListaGiochi.onValueChanged.AddListener((a) => { CambiaFiltriEdAnteprimaGioco(); });
        buttonInfoGesture.onClick.AddListener(() => { StartCoroutine(ApriPopUpGesture()); });
        // The close button of each popup is the child at index 1 of its first child. Both start
        // WaitChiudi, which hides whichever popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        infoTempo.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Il tempo indica la finestra temporale entro la quale il bambino deve dare una risposta.")); });



        // PARAMETRI ------------------------->
        GameObject JsonParametriO = GameObject.Find("JsonParametri(Clone)");
        // Found only after a launch has happened. IniziaRunButtonClick names its object
        // JsonParametri and keeps the copy made by Instantiate, which Unity names with the (Clone)
        // suffix.
        if (JsonParametriO != null)
        {
            JObject data = JObject.Parse(JsonParametriO.GetComponent<Text>().text);
            // The game index is restored first because the game it selects decides which other
            // keys are read. Setting value here also fires the onValueChanged listener registered
            // above when the index changes.
            dropDownListaGiochi.value = int.Parse(data["valueDropDownGiocoScelto"].ToString());
            if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Battery")
            {
                // The stored differenza is the option text of dropDownDifferenza, turned back into
                // an index: text 4 gives |4-4|%4 = 0, 3 gives 1, and 1 gives 3.
                dropDownDifferenza.value = Math.Abs(int.Parse(data["differenza"].ToString()) - 4) % 4;
                valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text = data["minNumeroStimoli"].ToString();
                valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text = data["maxNumeroStimoli"].ToString();
                // When the restored minimum equals the maximum, the buttons that would raise the
                // minimum or lower the maximum are disabled, so the minimum cannot pass the
                // maximum.
                if (valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                {
                    valoreDaPiù.GetComponent<Button>().interactable = false;
                    valoreAMeno.GetComponent<Button>().interactable = false;
                }

                // 6 is the floor for the minimum and 10 the ceiling for the maximum, the same
                // limits CambiaNumeroStimoli enforces. These buttons are re-enabled unless the
                // values sit at those limits.
                if (valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text != "6")
                {
                    valoreDaMeno.GetComponent<Button>().interactable = true;
                }
                if (valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text != "10")
                {
                    valoreAPiù.GetComponent<Button>().interactable = true;
                }
                dropDownDimensioneStimoli.value = int.Parse(data["dimensioneStimoli"].ToString());
                // Disables the time button at whichever end of the 100 to 12000 range the field
                // currently shows.
                if (campoTempo.GetChild(1).GetComponent<InputField>().text == "12000")
                {
                    tempoPiù.GetComponent<Button>().interactable = false;
                }
                else if (campoTempo.GetChild(1).GetComponent<InputField>().text == "100")
                {
                    tempoMeno.GetComponent<Button>().interactable = false;
                }
            }
            else if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Cards")
            {
                dropDownDifficoltà.value = int.Parse(data["difficoltà"].ToString());
            }

            // These keys are written for both games, so they are restored outside the
            // game-specific branches.
            valoreNumeroDiEsercizi.text = data["quantità"].ToString();
            dropDownSuggerimento.value = int.Parse(data["prompt"].ToString());
            campoTempo.GetChild(1).GetComponentInChildren<InputField>().text = data["tempo"].ToString();
            // A count above 1 leaves room to decrease, so the minus button is enabled.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            // Destroyed once read, so a later return to this scene cannot reuse these parameters;
            // the next launch creates a fresh object.
            Destroy(JsonParametriO);
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
        // <--------------------------PARAMETRI

        CambiaFiltriEdAnteprimaGioco();
    }


    /// <summary>
    /// Auto-repeat for a held time button. Every 0.5 s of holding calls CambiaTempo with a step of
    /// 500 and sets raggiunto, so the release adds no extra small step. Holding for 1.2 s gives two
    /// steps of 500 and nothing on release; a short tap gives one step of 100 from the pointer-up
    /// handler.
    /// </summary>
    void Update()
    {
        if (toccoTempo)
        {
            timertocco += Time.deltaTime;
            if (timertocco > 0.5) { raggiunto = true; timertocco = 0; CambiaTempo(500); }
        }
    }

    /// <summary>
    /// The three shared info buttons lose all listeners first, so only the current game's texts
    /// stay attached. Battery shows the stimulus range, size and difference controls and hides
    /// difficulty; Cards does the opposite. Any other option name changes only the video.
    /// </summary>
    private void CambiaFiltriEdAnteprimaGioco()
    {
        infoSuggerimentiButton.onClick.RemoveAllListeners();
        infoDimensione.onClick.RemoveAllListeners();
        istruzioniButton.onClick.RemoveAllListeners();
        if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Battery")
        {
            valoreAMeno.transform.parent.parent.gameObject.SetActive(true);
            dropDownDimensioneStimoli.transform.parent.gameObject.SetActive(true);
            dropDownDifferenza.transform.parent.gameObject.SetActive(true);
            dropDownDifficoltà.transform.parent.gameObject.SetActive(false);
            infoDifferenza.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "La differenza indica il numero degli elementi in più presenti nel contenitore target. Questa modula la difficoltà in quanto un numero minore di elementi (es. differenza=1) rende meno evidente l’individuazione del contenitore da selezionare.")); });
            infoSuggerimentiButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, per ogni prova saranno ridotti il numero degli elementi di ogni contenitore, mantenendo però la differenza tra i due.")); });
            infoDimensione.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "La dimensione degli oggetti permette di scegliere se gli elementi presenti nei due insiemi hanno la stessa dimensione o dimensioni diverse. Anche questo parametro modula la difficoltà in quanto elementi di diversa grandezza possono introdurre caratteristiche visuo-spaziali capaci di falsare i processi di acuità visiva richiedendo ad essi un maggior carico di lavoro.")); });
            istruzioniButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito vengono mostrate due contenitori con un diverso numero di elementi all’interno. Il bambino dovrà indicare quello che ne contiene un numero maggiore.")); });
        }
        else if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Cards")
        {
            valoreAMeno.transform.parent.parent.gameObject.SetActive(false);
            dropDownDimensioneStimoli.transform.parent.gameObject.SetActive(false);
            dropDownDifferenza.transform.parent.gameObject.SetActive(false);
            dropDownDifficoltà.transform.parent.gameObject.SetActive(true);
            infoDifficoltà.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "La difficoltà indica il numero di carte a disposizione del bambino. Il numero di carte rende necessaria l’esclusione di eventuali distrattori che possono condividere la forma del modello o differire di un numero minimo di elementi (es. 1) rendendo la selezione del target più complessa.")); });
            infoSuggerimentiButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, per ogni prova le carte del bambino avranno la stessa forma del modello e saranno posizionate in ordine crescente.")); });
            infoDimensione.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Il numero di stimoli indica il numero di target e distrattori presenti all'interno dello scenario. Questo, modula la difficoltà del compito ovvero il carico sui processi attentitivi\u00A0selettivi.")); });
            istruzioniButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito viene mostrata al centro dello schermo una carta (modello) che ha un diverso numero di figure al suo interno. Il bambino dovrà scegliere, fra le carte a sua disposizione, quella che ha lo stesso numero di elementi del modello (target), anche se le forme non coincidono.")); });
        }
        // The preview is a file in StreamingAssets named after the option text, so Battery gives
        // Battery.mp4. The same text is the scene name loaded on start.
        video.url = Path.Combine(Application.streamingAssetsPath, dropDownListaGiochi.options[dropDownListaGiochi.value].text + ".mp4");
    }


    /// <summary>
    /// Keeps the exercise count between 1 and 99. The pressed button is identified by the selected
    /// object's name; any other caller, such as an edit of the input field, goes to the last
    /// branch. Example: text 98 with Più gives 99 and disables Più; text 2 with Meno gives 1 and
    /// disables Meno.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        // An empty field counts as 1, so the parse below has a number to work on.
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }

        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";

                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();
            }

            // Any increase leaves room to decrease, so minus is re-enabled.
            if (!numeroDiEserciziMeno.interactable)
            {
                numeroDiEserciziMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";

                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + -1).ToString();
            }

            if (!numeroDiEserciziPiù.interactable)
            {
                numeroDiEserciziPiù.interactable = true;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }

            // Typed values are clamped. 150 becomes 99 with plus disabled, 0 or a negative value
            // becomes 1 with minus disabled, and anything in between enables both buttons.
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if (numeroDiEserciziPiù.interactable)
                {
                    numeroDiEserciziPiù.interactable = false;
                }
                if (!numeroDiEserciziMeno.interactable)
                {
                    numeroDiEserciziMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                if (numeroDiEserciziMeno.interactable)
                {
                    numeroDiEserciziMeno.interactable = false;
                }
                if (!numeroDiEserciziPiù.interactable)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
            else
            {

                if (!numeroDiEserciziMeno.interactable)
                {
                    numeroDiEserciziMeno.interactable = true;
                }
                if (!numeroDiEserciziPiù.interactable)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
        }
    }




    /// <summary>
    /// Edits the minimum (Da) and maximum (A) stimulus counts held in Text children. It keeps the
    /// minimum at least 6, the maximum at most 10, and the minimum never above the maximum. When
    /// the two meet, PiùDa and MenoA are disabled together, and any move apart re-enables them.
    /// Example: minimum 7, maximum 8, then PiùDa gives 8 = 8 and both are disabled; a following
    /// MenoDa gives 7 and enables them again.
    /// </summary>
    public void CambiaNumeroStimoli()
    {
        if (eventi.currentSelectedGameObject.name == "PiùDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            if (!valoreDaMeno.GetComponent<Button>().interactable)
            {
                valoreDaMeno.GetComponent<Button>().interactable = true;
            }
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) //il valore è uguale a quello sotto
            {
                valoreDaPiù.GetComponent<Button>().interactable = false;
                valoreAMeno.GetComponent<Button>().interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            // Reaching 6 disables this minus button. The check compares text, so only an exact 6
            // stops it.
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "6")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            if (!valoreDaPiù.GetComponent<Button>().interactable)
            {
                valoreDaPiù.GetComponent<Button>().interactable = true;
            }
            if (!valoreAMeno.GetComponent<Button>().interactable)
            {
                valoreAMeno.GetComponent<Button>().interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "PiùA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            // Reaching 10 disables this plus button.
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "10")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            if (!valoreAMeno.GetComponent<Button>().interactable)
            {
                valoreAMeno.GetComponent<Button>().interactable = true;
            }
            if (!valoreDaPiù.GetComponent<Button>().interactable)
            {
                valoreDaPiù.GetComponent<Button>().interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();

            // Re-enables the button at child index 0 of this same parent whenever the maximum
            // decreases.
            if (!eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable)
            {
                eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            }

            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) //il valore è uguale a quello sotto
            {
                valoreAMeno.GetComponent<Button>().interactable = false;
                valoreDaPiù.GetComponent<Button>().interactable = false;
            }
        }
    }






    /// <summary>
    /// Release of the time minus button. If no auto-repeat step fired during the press, the tap
    /// counts as one step of 100; otherwise only the flag is reset. The plus handler below does the
    /// same, since CambiaTempo takes the direction from the selected button's name.
    /// </summary>
    public void PointerUpMeno()
    {
        if (toccoTempo)
        {
            toccoTempo = false;
            timertocco = 0;
            if (!raggiunto)
            {

                CambiaTempo(100);
            }
            else { raggiunto = false; }
        }
    }

    public void PointerUpPiù()
    {
        if (toccoTempo)
        {
            toccoTempo = false;
            timertocco = 0;
            if (!raggiunto)
            {

                CambiaTempo(100);
            }
            else { raggiunto = false; }
        }
    }

    /// <summary>
    /// A press starts timing only when the button is enabled. Holding a disabled button at a limit
    /// does nothing, and its release then finds toccoTempo false.
    /// </summary>
    public void PointerDownMeno()
    {
        if (tempoMeno.GetComponent<Button>().interactable)
        {
            toccoTempo = true;
        }
    }

    public void PointerDownPiù()
    {
        if (tempoPiù.GetComponent<Button>().interactable)
        {
            toccoTempo = true;
        }
    }

    /// <summary>
    /// Passing 0 sends CambiaTempo to its manual-entry branch, which clamps the typed value.
    /// </summary>
    public void AggiornaTempoDaInputField()
    {
        CambiaTempo(0);
    }

    /// <summary>
    /// A positive amount moves the time by that step in the direction of the pressed button, which
    /// must be named Più or Meno; 0 or less validates the typed text. The range is 100 to 12000, so
    /// 11800 plus 500 gives 12000, disables plus and stops auto-repeat. Any step in one direction
    /// re-enables the button for the other.
    /// </summary>
    public void CambiaTempo(int quantità)
    {

        if (quantità > 0)
        {
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= 12000)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "12000";

                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    // Clearing toccoTempo stops Update from repeating, and the later release then
                    // does nothing. Clearing raggiunto lets the next press start clean.
                    toccoTempo = false;
                    raggiunto = false;
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }

                if (!tempoMeno.GetComponent<Button>().interactable)
                {
                    tempoMeno.GetComponent<Button>().interactable = true;
                }
            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 100)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "100";

                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    toccoTempo = false;
                    raggiunto = false;
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità).ToString();
                }

                if (!tempoPiù.GetComponent<Button>().interactable)
                {
                    tempoPiù.GetComponent<Button>().interactable = true;
                }
            }
        }
        else //è stato inserito il valore in maniera manuale
        {
            // An empty field becomes the minimum, 100. Typed 20000 becomes 12000 and 50 becomes
            // 100, each disabling the button that points past the limit.
            if (string.IsNullOrEmpty(campoTempo.GetChild(1).GetComponent<InputField>().text))
            {
                campoTempo.GetChild(1).GetComponentInChildren<InputField>().text = "100";

                tempoMeno.GetComponent<Button>().interactable = false;
                if (!tempoPiù.GetComponent<Button>().interactable)
                {
                    tempoPiù.GetComponent<Button>().interactable = true;
                }
            }
            else if (int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text) >= 12000)
            {
                campoTempo.GetChild(1).GetComponentInChildren<InputField>().text = "12000";

                tempoPiù.GetComponent<Button>().interactable = false;
                if (!tempoMeno.GetComponent<Button>().interactable)
                {
                    tempoMeno.GetComponent<Button>().interactable = true;
                }
            }
            else if (int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text) <= 100)
            {
                campoTempo.GetChild(1).GetComponentInChildren<InputField>().text = "100";

                tempoMeno.GetComponent<Button>().interactable = false;
                if (!tempoPiù.GetComponent<Button>().interactable)
                {
                    tempoPiù.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                if (!tempoMeno.GetComponent<Button>().interactable)
                {
                    tempoMeno.GetComponent<Button>().interactable = true;
                }
                if (!tempoPiù.GetComponent<Button>().interactable)
                {
                    tempoPiù.GetComponent<Button>().interactable = true;
                }
            }
        }
    }











    /// <summary>
    /// Serialises the current settings as a JSON string into a Text on a new object, keeps a copy
    /// across the scene change, and loads the scene named by the chosen option text. Every value is
    /// written as a string. differenza holds the option text, while the other dropdowns store their
    /// index, matching how Awake reads them back.
    /// </summary>
    private void IniziaRunButtonClick()
    {
        GameObject JsonParametriO = new GameObject();
        JsonParametriO.AddComponent<Text>();
        // Battery writes difference, stimulus range and size; Cards writes difficulty. Both add
        // prompt, count, time and the game index, which Awake reads first.
        if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Battery")
        {
            JsonParametriO.GetComponent<Text>().text =
                   "{\n    \"differenza\": \"" + dropDownDifferenza.options[dropDownDifferenza.value].text + "\",\n    " +
                   "\"minNumeroStimoli\": \"" + valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n    " +
                   "\"maxNumeroStimoli\": \"" + valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n    " +
                   "\"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\",\n    " +
                   "\"dimensioneStimoli\": \"" + dropDownDimensioneStimoli.value.ToString() + "\",\n    " +
                   "\"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n    " +
                   "\"tempo\": \"" + campoTempo.GetChild(1).GetComponentInChildren<InputField>().text + "\",\n    " +
                   "\"valueDropDownGiocoScelto\": \"" + dropDownListaGiochi.value.ToString() + "\"\n" +
                "}";

        }
        else if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Cards")
        {
            JsonParametriO.GetComponent<Text>().text =
                   "{\n    \"difficoltà\": \"" + dropDownDifficoltà.value.ToString() + "\",\n    " +
                   "\"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\",\n    " +
                   "\"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n    " +
                   "\"tempo\": \"" + campoTempo.GetChild(1).GetComponentInChildren<InputField>().text + "\",\n    " +
                   "\"valueDropDownGiocoScelto\": \"" + dropDownListaGiochi.value.ToString() + "\"\n" +
                "}";
        }

        // The original object stays in this scene and is removed with it on load. Only the
        // Instantiate copy, named JsonParametri(Clone), is marked to persist, and Awake searches
        // for that copy.
        JsonParametriO.gameObject.name = "JsonParametri";
        DontDestroyOnLoad(Instantiate(JsonParametriO));

        SceneManager.LoadScene(dropDownListaGiochi.options[dropDownListaGiochi.value].text);
    }





    /// <summary>
    /// Waits 0.05 s, then writes the title into the first child's first child and the body into the
    /// second child. It turns on the background dimming before showing the popup.
    /// </summary>
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }



    /// <summary>
    /// Same 0.05 s delay and dimming as ApriPopup, but the gesture popup has fixed content, so
    /// nothing is written into it.
    /// </summary>
    private IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }




    /// <summary>
    /// Waits 0.2 s, then hides the general popup if it is open, otherwise the gesture popup, and
    /// always turns the dimming off with Attiva(false).
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        if (PopUp.activeSelf) PopUp.SetActive(false);
        else if (popUpGesture.activeSelf) popUpGesture.SetActive(false);
        ScurisciSfondo.Attiva(false);
    }


    /// <summary>
    /// Returns to the AbilitàStrumentali scene after 0.05 s.
    /// </summary>
    private IEnumerator Esci()
    {
        yield return new WaitForSeconds(.05f);
        SceneManager.LoadScene("AbilitàStrumentali");
    }
}
