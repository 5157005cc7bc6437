/*
 * Drives a settings screen where the user picks one of two counting games ("Balloons" or "Token"),
 * a start range and a stimuli range, a prompt option and an exercise count, then launches the
 * chosen game. The plus/minus handlers edit numbers held in UI Text labels and switch buttons on
 * or off to keep the ranges valid. Starting a game serializes the settings into a JSON string
 * carried by a GameObject that survives the scene load. When this scene loads again, Awake finds
 * that object, restores every control from it, shows any stored results, and destroys it. Shared
 * popup coroutines show info, instructions and results text, and close it again.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZXing;
using UnityEngine.Profiling;

public class GestoreCounting : MonoBehaviour
{
    /// <summary>
    /// Played at each press handled by CambiaNumeroDiEsercizi.
    /// </summary>
    public AudioSource bottoni;
    
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button numeroDiEserciziPiù;
    public Button infoSuggerimentiButton;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    /// <summary>
    /// Plus/minus buttons for the start range and the stimuli range; the code reads each value from
    /// the Text at sibling index 1 under the button's parent.
    /// </summary>
    public Button valorePartenzaDaPiù;
    public Button valorePartenzaDaMeno;
    public Button valorePartenzaAPiù;
    public Button valorePartenzaAMeno;
    public Button valoreDaPiù;
    public Button valoreDaMeno;
    public Button valoreAPiù;
    public Button valoreAMeno;

    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownListaGiochi;

    /// <summary>
    /// Holds the exercise count as text, kept between 1 and 99 by CambiaNumeroDiEsercizi.
    /// </summary>
    public InputField valoreNumeroDiEsercizi;

    public GameObject PopUp;
    public GameObject popUpGesture;
    /// <summary>
    /// Toggled with Attiva(true) when a popup opens and Attiva(false) when it closes.
    /// </summary>
    public Scurisci ScurisciSfondo;
   
    public VideoPlayer video;

    /// <summary>
    /// Cached in Awake; the handlers use its currentSelectedGameObject to tell which plus/minus
    /// button fired.
    /// </summary>
    private EventSystem eventi;
    /// <summary>
    /// Static, so it keeps its value across scene loads; Awake shows it in a popup only when the
    /// parameters object is also found, then sets it back to null.
    /// </summary>
    public static string risultati;
    /// <summary>
    /// Runs before the first frame: wires the listeners, restores saved settings if a parameters
    /// object exists, then sets up the info buttons and video for the selected game.
    /// </summary>
    void Awake()

    {
        eventi = EventSystem.current;
        
        /*Aggiungo listener a:
        *bottone di avvio del mini-gioco
        *bottone di ritorno al menu
        */
        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });
        // Esci waits briefly, then loads the "AbilitàStrumentali" scene.
        indietroButton.onClick.AddListener(() => { StartCoroutine(Esci()); });

        //aggiungo listener ad uno dei dropdown
        dropDownListaGiochi.onValueChanged.AddListener(delegate { CambiaFiltriEdAnteprimaGioco(); });

        buttonInfoGesture.onClick.AddListener(() => { StartCoroutine(ApriPopUpGesture()); });
        // Both popups' close buttons start WaitChiudi, which decides which popup to hide from
        // which one is active.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });

        /* Se il Ritorno a questa scena viene dal gioco "Abilità strumentali" allora nel gioco è stato salvato un json,
         * lo aggiustiamo in modo tale che le impostazioni proposte all'utente saranno quelle precedentemente scelte 
         * e chiudiamo il json
         */
        GameObject jsonParametri_TEMP = GameObject.Find("JsonParametri(Clone)");
        // IniziaRunButtonClick instantiates an object named "JsonParametri", and Unity names the
        // copy "JsonParametri(Clone)", which is the name searched here.
        if (jsonParametri_TEMP != null)
        {
            // Every value in the saved JSON is a quoted string, so each field is read with
            // ToString() and converted with int.Parse or Split where a number or a range is
            // needed.
            JObject parametri_tempSalvato = JObject.Parse(jsonParametri_TEMP.GetComponent<Text>().text);


            dropDownListaGiochi.value = int.Parse(parametri_tempSalvato["valueDropDownGiocoScelto"].ToString());
            
            // Each range is stored as "from|to", so index 0 of the split is the lower bound and
            // index 1 the upper bound; "1|3" gives 1 and 3.
            valorePartenzaDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text = (parametri_tempSalvato["numeroStimoliPartenza"]).ToString().Split("|")[0];
            valorePartenzaAPiù.transform.parent.GetChild(1).GetComponent<Text>().text = (parametri_tempSalvato["numeroStimoliPartenza"]).ToString().Split("|")[1];
            
            valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text = (parametri_tempSalvato["numeroStimoli"]).ToString().Split("|")[0];
            valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text = (parametri_tempSalvato["numeroStimoli"]).ToString().Split("|")[1];

            // When from equals to, the range cannot shrink further, so raising "from" and lowering
            // "to" are turned off, as the plus/minus handlers do.
            if (valorePartenzaDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text == valorePartenzaAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
            {
                valorePartenzaDaPiù.GetComponent<Button>().interactable = false;
                valorePartenzaAMeno.GetComponent<Button>().interactable = false;
            }
            
            if (valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
            {
                valoreDaPiù.GetComponent<Button>().interactable = false;
                valoreAMeno.GetComponent<Button>().interactable = false;
            }
            
            // The start range's upper bound must stay below the stimuli range's lower bound; when
            // it is not exactly one below (start "to" 3, stimuli "from" 6), both bounds can still
            // move toward each other, so both buttons are enabled.
            if (int.Parse(valorePartenzaAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) != int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text) - 1)
            {
                valorePartenzaAPiù.interactable = true;
                valoreDaMeno.interactable = true;
            }

            // Zero is the floor for the start range's lower bound; any higher value lets it
            // decrease.
            if (valorePartenzaDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text != "0")
            {
                valorePartenzaDaMeno.GetComponent<Button>().interactable = true;
            }

            // Twenty is the ceiling for the stimuli range's upper bound; any lower value lets it
            // increase.
            if (valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text != "20")
            {
                valoreAPiù.GetComponent<Button>().interactable = true;
            }

            valoreNumeroDiEsercizi.text = (parametri_tempSalvato["quantità"]).ToString();
            dropDownSuggerimento.value = int.Parse(parametri_tempSalvato ["prompt"].ToString());

            // int.Parse throws if the saved quantity is not an integer; a value above 1 means the
            // count can still decrease.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            
            // Destroyed once the settings are applied, so a later return to this scene only
            // restores settings saved by the most recent launch.
            Destroy(jsonParametri_TEMP);

            // Results are shown only on the same return that restores saved settings.
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
        
        
        
        // Also runs when no parameters were found, so the info buttons and video match the
        // dropdown's initial value.
        CambiaFiltriEdAnteprimaGioco();
    }

    
    /// <summary>
    /// Rebinds the info and instructions buttons and sets the preview video path for the game
    /// selected in dropDownListaGiochi; called from Awake and on every dropdown change.
    /// </summary>
    private void CambiaFiltriEdAnteprimaGioco()
    {
        //per ogni gioco cambiano le impostazioni che i pop up di infomazioni devono mostrare

        infoSuggerimentiButton.onClick.RemoveAllListeners();
        // Clearing the old listeners first keeps one popup per press; without it each dropdown
        // change would add another listener.
        istruzioniButton.onClick.RemoveAllListeners();
        // Matching is on the option's visible text, so an option other than "Balloons" or "Token"
        // leaves both buttons with no listener.
        if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Balloons")
        {
            infoSuggerimentiButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, per ogni prova una voce dirà il numero di palloncini totali presenti nel modello.")); });
            istruzioniButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito vengono mostrate due serie di palloncini: una a destra (modello) e una a sinistra.  Il bambino dovrà gonfiare lo stesso numero di palloncini presenti nel modello, premendo il tasto verde per terminare la prova.")); });
        }
        if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Token")
        {
            infoSuggerimentiButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, per ogni prova una voce dirà il numero totale di gettoni presenti nel modello.")); });
            istruzioniButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito vengono mostrate due serie di gettoni: una a destra (modello) e una a sinistra.  Il bambino dovrà inserire lo stesso numero di gettoni presenti nel modello, premendo il tasto verde per terminare la prova.")); });
        }
        // The video file is named after the option text in StreamingAssets, e.g. "Balloons" gives
        // "<streamingAssetsPath>/Balloons.mp4".
        video.url = Path.Combine(Application.streamingAssetsPath, dropDownListaGiochi.options[dropDownListaGiochi.value].text + ".mp4");
    }

    /// <summary>
    /// Handles the "Più" and "Meno" buttons and any other selected caller, keeping the exercise
    /// count between 1 and 99 and switching the opposite button back on when moving away from a
    /// limit.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        //il numero di esercizi disponibili può andare da 1 a 99, li gestiamo in questo modo
        bottoni.Play();
        
        //se il campo modificabile è vuoto lo resettiamo a 1
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }

        // The pressed button is told apart only by its GameObject name, so the buttons must be
        // named exactly "Più" and "Meno".
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Reaching 99 both clamps and disables the pressed button: 98 becomes 99 and "Più"
            // turns off, while 50 simply becomes 51.
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();

            if (!numeroDiEserciziMeno.interactable)
                numeroDiEserciziMeno.interactable = true;
            
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Reaching 1 clamps and disables "Meno": 2 becomes 1 and the button turns off, while 5
            // becomes 4.
            if (int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + -1).ToString();

            if (!numeroDiEserciziPiù.interactable)
                numeroDiEserciziPiù.interactable = true;
            
        }
        else
        {
            // Any other selected object, such as the input field after typing, leads to a full
            // clamp of the typed value; 150 becomes 99 and 0 or a negative becomes 1, and
            // non-numeric text makes int.Parse throw.
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }
            // Sets both buttons from the clamped value, because a typed number can jump straight
            // to or away from either limit.
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if (numeroDiEserciziPiù.interactable)
                    numeroDiEserciziPiù.interactable = false;
                if (!numeroDiEserciziMeno.interactable)
                    numeroDiEserciziMeno.interactable = true;
            }
            else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                if (numeroDiEserciziMeno.interactable)
                    numeroDiEserciziMeno.interactable = false;
                if (!numeroDiEserciziPiù.interactable)
                    numeroDiEserciziPiù.interactable = true;
            }
            else
            {
                if (!numeroDiEserciziMeno.interactable )
                    numeroDiEserciziMeno.interactable = true;
                if (!numeroDiEserciziPiù.interactable )
                    numeroDiEserciziPiù.interactable = true;
            }
        }
    }


    /// <summary>
    /// Adjusts the start range. The pressed button's parent holds the label it changes, and the
    /// button enable states maintain 0 ≤ from ≤ to ≤ stimuli "from" − 1.
    /// </summary>
    public void CambiaNumeroStimoliPartenza()
    {
        
        // The same four names are used by CambiaNumeroStimoli; the label changed comes from the
        // pressed button's parent.
        if (eventi.currentSelectedGameObject.name == "PiùDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            if (!valorePartenzaDaMeno.GetComponent<Button>().interactable )
                valorePartenzaDaMeno.GetComponent<Button>().interactable = true;
            
            // When from catches up with to (2 → 3 with to at 3), neither raising from nor lowering
            // to is allowed.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valorePartenzaAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valorePartenzaDaPiù.GetComponent<Button>().interactable = false;
                valorePartenzaAMeno.GetComponent<Button>().interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            // The lower bound stops at 0 by disabling this button once the label reads "0".
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "0")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }

            if (!valorePartenzaDaPiù.GetComponent<Button>().interactable )
                valorePartenzaDaPiù.GetComponent<Button>().interactable = true;
            
            if (!valorePartenzaAMeno.GetComponent<Button>().interactable )
                valorePartenzaAMeno.GetComponent<Button>().interactable = true;
            
        }
        else if (eventi.currentSelectedGameObject.name == "PiùA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
 
            // With stimuli "from" at 6, raising start "to" to 5 hits the limit, so this button and
            // the stimuli range's "from" minus are both disabled to keep the ranges apart.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text) - 1)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                if (valoreDaMeno.interactable )
                    valoreDaMeno.interactable = false;
            }
            
            if (!valorePartenzaAMeno.GetComponent<Button>().interactable )
                valorePartenzaAMeno.GetComponent<Button>().interactable = true;
            
            if (!valorePartenzaDaPiù.GetComponent<Button>().interactable )
                valorePartenzaDaPiù.GetComponent<Button>().interactable = true;
        }
        else if (eventi.currentSelectedGameObject.name == "MenoA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();

            // After lowering "to", the sibling at index 0 under the same parent is re-enabled, and
            // the stimuli lower bound may drop again because a gap now exists.
            if (!eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable )
                eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            
            if (!valoreDaMeno.interactable )
                valoreDaMeno.interactable = true;
            
            // Lowering "to" down to "from" locks the range at a single value, as in the PiùDa
            // branch.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valorePartenzaDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valorePartenzaAMeno.GetComponent<Button>().interactable = false;
                valorePartenzaDaPiù.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Adjusts the stimuli range with the same button names, keeping stimuli "from" ≤ "to" ≤ 20 and
    /// "from" above start "to".
    /// </summary>
    public void CambiaNumeroStimoli()
    {
        if (eventi.currentSelectedGameObject.name == "PiùDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            if (!valoreDaMeno.GetComponent<Button>().interactable )
                valoreDaMeno.GetComponent<Button>().interactable = true;
            
            // Raising the stimuli lower bound opens room for the start range's upper bound to
            // grow.
            if (!valorePartenzaAPiù.interactable )
                valorePartenzaAPiù.interactable = true;
            
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreDaPiù.GetComponent<Button>().interactable = false;
                valoreAMeno.GetComponent<Button>().interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            // With start "to" at 4, lowering stimuli "from" to 5 reaches the minimum gap, so this
            // button and the start "to" plus are disabled.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valorePartenzaAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+1)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                if (valorePartenzaAPiù.interactable )
                    valorePartenzaAPiù.interactable = false;
            }

            if (!valoreDaPiù.GetComponent<Button>().interactable )
                valoreDaPiù.GetComponent<Button>().interactable = true;
            
            if (!valoreAMeno.GetComponent<Button>().interactable )
                valoreAMeno.GetComponent<Button>().interactable = true;
            
        }
        else if (eventi.currentSelectedGameObject.name == "PiùA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            // Twenty is the ceiling for the stimuli upper bound; the plus turns off when it is
            // reached.
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "20")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }

            if (!valoreAMeno.GetComponent<Button>().interactable )
                valoreAMeno.GetComponent<Button>().interactable = true;
            
            if (!valoreDaPiù.GetComponent<Button>().interactable )
                valoreDaPiù.GetComponent<Button>().interactable = true;
            
        }
        else if (eventi.currentSelectedGameObject.name == "MenoA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            
            if (!eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable )
                eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            
            // When "to" drops to equal "from" the range collapses, so lowering "to" and raising
            // "from" are both disabled.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreAMeno.GetComponent<Button>().interactable = false;
                valoreDaPiù.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Serializes the current settings and loads the scene whose name equals the selected game's
    /// option text.
    /// </summary>
    private void IniziaRunButtonClick()
    {
        //salvataggio in json (anche se è più easy passare gli attributi alle scene aggiuntive)
        GameObject jsonParametri_TEMP = new GameObject();
        jsonParametri_TEMP.AddComponent<Text>();
        
        // The JSON is built by string concatenation with all values quoted; with start 1..3,
        // stimuli 5..10, prompt 0, 10 exercises and game 1 it yields "1|3", "5|10", "0", "10",
        // "1", the format Awake parses back.
        jsonParametri_TEMP.GetComponent<Text>().text = "{\n    \"numeroStimoliPartenza\": \"" + valorePartenzaDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text +"|"+ valorePartenzaAMeno.transform.parent.GetChild(1).GetComponent<Text>().text +"\",\n    \"numeroStimoli\": \""+valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text+"|"+valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text+"\",\n    \"prompt\": \"" + dropDownSuggerimento.value + "\",\n    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n    \"valueDropDownGiocoScelto\": \"" + dropDownListaGiochi.value + "\"\n}";
        

        jsonParametri_TEMP.name = "JsonParametri";
        // Only the instantiated copy is marked DontDestroyOnLoad, so it survives the scene change
        // under the name "JsonParametri(Clone)"; the uninstantiated original is not marked.
        DontDestroyOnLoad(Instantiate(jsonParametri_TEMP));

        //carica il gioco scelto, LE SCENE DEVONO avere il nome uguale al gioco scelto
        SceneManager.LoadScene(dropDownListaGiochi.options[dropDownListaGiochi.value].text);
    }

    /// <summary>
    /// After a 0.05 second delay, writes the title into the Text at PopUp child 0/child 0 and the
    /// body into the Text at child 1, then darkens the background and shows the popup.
    /// </summary>
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
    private IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }
    /// <summary>
    /// Shared close handler for both popups; waits 0.2 seconds before hiding.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        // If both popups were active, only PopUp closes, yet the background is undarkened anyway.
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }
    /// <summary>
    /// Delays 0.05 seconds before leaving for the "AbilitàStrumentali" scene.
    /// </summary>
    private IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("AbilitàStrumentali");
    }
}
