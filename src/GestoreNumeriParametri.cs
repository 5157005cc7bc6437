/*
 * Drives the settings screen for the exercise run in the Numeri scene. The settings are the number
 * of trials (1–99), a minimum and maximum of the number range, a prompt choice, and a class choice
 * that caps the maximum. Plus/minus buttons and typed edits all feed into clamping methods that
 * keep 0 ≤ minimum ≤ maximum ≤ cap and enable or disable each button to match. Starting a run
 * writes the settings as JSON into a Text on a GameObject that survives the scene load. When this
 * scene loads again, Awake reads that object back, restores the fields, destroys it and shows any
 * pending results text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.Video;

public class GestoreNumeriParametri : MonoBehaviour
{
    [Header("Suoni")]
    public AudioSource bottoni;

    [Header("Bottoni")]
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button infoSuggerimentiButton;
    public Button numeroDiEserciziPiù;
    public Button numeroMinimoMeno;
    public Button numeroMinimoPiù;
    public Button numeroMassimoMeno;
    public Button numeroMassimoPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;

    [Space]
    [Header("Testo")]
    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClasse;
    public InputField valoreNumeroDiEsercizi;
    public InputField valoreNumeroMinimo;
    public InputField valoreNumeroMassimo;

    [Space]
    [Header("Popup")]
    public GameObject PopUp;
    public GameObject popUpGesture;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;
    
    /// <summary>
    /// Upper bound for the maximum field. GestisciCambioClasse sets it from the class dropdown,
    /// from 20 for index 0 up to 1000000.
    /// </summary>
    private int numeroMassimo = 20;
    private EventSystem eventi;

    // Static, so the class chosen for the last run survives scene loads.
    private static int classeSalvata;

    /// <summary>
    /// Static, so text left here before this scene loads is shown once in the results popup by
    /// Awake and then cleared.
    /// </summary>
    [NonSerialized]
    public static string risultati;

    private void Awake()
    {   
        // Cached so the change handlers can read which button is selected when they run.
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() => IniziaRunButtonClick());
        indietroButton.onClick.AddListener(() => StartCoroutine(Esci()));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine(ApriPopUpGesture()));
        
        // Both popups keep their close button at the same child path, and both route to
        // WaitChiudi, which closes whichever one is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        
        infoSuggerimentiButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova la bilancia penderà verso il numero più grande.")));
        istruzioniButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Istruzioni", "In questo compito il bambino dovrà trascinare il simbolo matematico corretto nell’apposito cerchietto presente sulla bilancia.")));

        // Changing the class re-derives the cap and re-clamps both range fields.
        dropDownClasse.onValueChanged.AddListener(delegate { GestisciCambioClasse(); });

        video.url = Path.Combine(Application.streamingAssetsPath, "Numeri.mp4");

        // Unity gives an instantiated copy a "(Clone)" suffix, so this finds the object made by
        // IniziaRunButtonClick. On a first visit it is absent and the scene defaults stay.
        GameObject parametri = GameObject.Find("JsonParametri(Clone)");
        if (parametri != null)
        {
            String json = parametri.GetComponent<Text>().text;
            
            JObject parametriJson =  JObject.Parse(json);
            // Every value was written as a JSON string, so each is read back through ToString. The
            // prompt is parsed as the dropdown index.
            dropDownSuggerimento.value = int.Parse(parametriJson["prompt"].ToString());
            valoreNumeroDiEsercizi.text = parametriJson["quantità"].ToString();
            valoreNumeroMinimo.text = parametriJson["minimoRange"].ToString();
            valoreNumeroMassimo.text = parametriJson["massimoRange"].ToString();
            dropDownClasse.value = classeSalvata;
            
            // Maximum is checked before minimum, so the button states end up consistent with the
            // restored pair. numeroMassimo matches the restored class here.
            OnEndEditMassimo();
            OnEndEditMinimo();
            
            // The clamping calls above do not touch the trial-count buttons, so minus is enabled
            // here when the restored count leaves room to decrease.
            if (Int32.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            
            // Destroyed once read, so GameObject.Find on a later visit finds only a newer copy.
            Destroy(parametri);

            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
    }

    /// <summary>
    /// Shared by the trial-count plus and minus buttons and the field's edit event. The name of the
    /// currently selected UI object, "Più" or "Meno", decides the step, and anything else is
    /// treated as a typed value to clamp into 1–99. An empty field counts as 1.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        if (String.IsNullOrEmpty(valoreNumeroDiEsercizi.text)) valoreNumeroDiEsercizi.text = "1";
        
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Example: at 98, 98 + 1 reaches 99, so the field is set to 99 and the pressed plus
            // button is disabled. After any step up the minus button is re-enabled.
            if (Int32.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else valoreNumeroDiEsercizi.text = (Int32.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();

            if (numeroDiEserciziMeno.interactable == false) numeroDiEserciziMeno.interactable = true;
        }   else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Stepping down from 2 gives 1, which hits the floor, so the field shows 1 and the
            // pressed minus is disabled.
            if (Int32.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else valoreNumeroDiEsercizi.text = (Int32.Parse(valoreNumeroDiEsercizi.text) - 1).ToString();
            
            if (numeroDiEserciziPiù.interactable == false) numeroDiEserciziPiù.interactable = true;
        }
        else
        {
            if (String.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }

            // Typed values are clamped. 150 becomes 99 with plus disabled, -3 becomes 1 with minus
            // disabled, and anything in between enables both buttons.
            if (Int32.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if (numeroDiEserciziPiù.interactable == true) numeroDiEserciziPiù.interactable = false;
                if (numeroDiEserciziMeno.interactable == false) numeroDiEserciziMeno.interactable = true;
            }
            else if (Int32.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                if (numeroDiEserciziMeno.interactable == true) numeroDiEserciziMeno.interactable = false;
                if (numeroDiEserciziPiù.interactable == false) numeroDiEserciziPiù.interactable = true;
            }
            else
            {
                if (numeroDiEserciziMeno.interactable == false) numeroDiEserciziMeno.interactable = true;
                if (numeroDiEserciziPiù.interactable == false) numeroDiEserciziPiù.interactable = true;
            }
        }
    }

    /// <summary>
    /// Same button dispatch as the trial count, here for the minimum, which stays between 0 and the
    /// current maximum. An empty field counts as 0 and a typed edit goes to OnEndEditMinimo.
    /// </summary>
    public void CambiaNumeroMinimo()
    {
        bottoni.Play();
        if (String.IsNullOrEmpty(valoreNumeroMinimo.text)) valoreNumeroMinimo.text = "0";
        
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Example: with minimum 9 and maximum 10, 9 + 1 reaches 10. The minimum copies the
            // maximum, and both minimum-plus and maximum-minus are disabled because neither can
            // move without crossing the other.
            if (Int32.Parse(valoreNumeroMinimo.text) + 1 >= Int32.Parse(valoreNumeroMassimo.text))
            {
                valoreNumeroMinimo.text = valoreNumeroMassimo.text;
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                numeroMassimoMeno.interactable = false;
            }
            else valoreNumeroMinimo.text = (Int32.Parse(valoreNumeroMinimo.text) + 1).ToString();

            if (numeroMinimoMeno.interactable == false) numeroMinimoMeno.interactable = true;
        }   else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (Int32.Parse(valoreNumeroMinimo.text) - 1 <= 0)
            {
                valoreNumeroMinimo.text = "0";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else valoreNumeroMinimo.text = (Int32.Parse(valoreNumeroMinimo.text) - 1).ToString();
            
            if (numeroMinimoPiù.interactable == false) numeroMinimoPiù.interactable = true;
            // Lowering the minimum opens room for the maximum to decrease again.
            if (numeroMassimoMeno.interactable == false) numeroMassimoMeno.interactable = true;
        } else OnEndEditMinimo();
    }
    
    /// <summary>
    /// Clamps the minimum into [0, maximum] and sets the minimum buttons and maximum-minus to
    /// match. Example: with maximum 20, a typed minimum of 25 becomes 20; minimum-plus and
    /// maximum-minus are disabled, and minimum-minus is enabled since 20 &gt; 0.
    /// </summary>
    private void OnEndEditMinimo()
    {
        if (Int32.Parse(valoreNumeroMinimo.text) >= Int32.Parse(valoreNumeroMassimo.text))
        {
            valoreNumeroMinimo.text = valoreNumeroMassimo.text;
            if (numeroMinimoPiù.interactable == true) numeroMinimoPiù.interactable = false;
            if (numeroMinimoMeno.interactable == false && Int32.Parse(valoreNumeroMinimo.text) > 0) numeroMinimoMeno.interactable = true;
            if (numeroMassimoMeno.interactable == true) numeroMassimoMeno.interactable = false;
        }
        else if (Int32.Parse(valoreNumeroMinimo.text) <= 0)
        {
            valoreNumeroMinimo.text = "0";
            if (numeroMinimoMeno.interactable == true) numeroMinimoMeno.interactable = false;
            // When the maximum text is "0" both values sit at 0, so minimum-plus and maximum-minus
            // are not re-enabled.
            if (numeroMinimoPiù.interactable == false && valoreNumeroMassimo.text != "0") numeroMinimoPiù.interactable = true;
            if (numeroMassimoMeno.interactable == false && valoreNumeroMassimo.text != "0") numeroMassimoMeno.interactable = true;
        }
        else
        {
            if (numeroMinimoMeno.interactable == false) numeroMinimoMeno.interactable = true;
            if (numeroMinimoPiù.interactable == false) numeroMinimoPiù.interactable = true;
            if (numeroMassimoMeno.interactable == false) numeroMassimoMeno.interactable = true;
        }
    }

    /// <summary>
    /// Same dispatch for the maximum, which stays between the current minimum and numeroMassimo. An
    /// empty field takes the minimum's value and a typed edit goes to OnEndEditMassimo.
    /// </summary>
    public void CambiaNumeroMassimo()
    {
        bottoni.Play();
        if (String.IsNullOrEmpty(valoreNumeroMassimo.text)) valoreNumeroMassimo.text = valoreNumeroMinimo.text;
        
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Example with class index 0 (cap 20): at 19, 19 + 1 reaches 20, so the field is set
            // to 20 and the pressed plus is disabled.
            if (Int32.Parse(valoreNumeroMassimo.text) + 1 >= numeroMassimo)
            {
                valoreNumeroMassimo.text = numeroMassimo.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else valoreNumeroMassimo.text = (Int32.Parse(valoreNumeroMassimo.text) + 1).ToString();

            if (numeroMassimoMeno.interactable == false) numeroMassimoMeno.interactable = true;
            if (numeroMinimoPiù.interactable == false) numeroMinimoPiù.interactable = true;
        }   else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Stepping the maximum down onto the minimum copies the minimum and disables
            // maximum-minus and minimum-plus, as the pair can no longer move apart from that side.
            if (Int32.Parse(valoreNumeroMassimo.text) - 1 <= Int32.Parse(valoreNumeroMinimo.text))
            {
                valoreNumeroMassimo.text = valoreNumeroMinimo.text;
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                if (numeroMinimoPiù.interactable == true) numeroMinimoPiù.interactable = false;
            }
            else valoreNumeroMassimo.text = (Int32.Parse(valoreNumeroMassimo.text) - 1).ToString();
            
            if (numeroMassimoPiù.interactable == false) numeroMassimoPiù.interactable = true;
        }  else OnEndEditMassimo();
    }
    
    /// <summary>
    /// Clamps the maximum into [minimum, numeroMassimo]. Its callers run it before OnEndEditMinimo,
    /// so the minimum is then compared against a maximum already within the cap. In the cap branch
    /// the text comparison means a minimum equal to the cap does not re-enable maximum-minus or
    /// minimum-plus.
    /// </summary>
    private void OnEndEditMassimo()
    {
        if (Int32.Parse(valoreNumeroMassimo.text) >= numeroMassimo)
        {
            valoreNumeroMassimo.text = numeroMassimo.ToString();
            if (numeroMassimoPiù.interactable == true) numeroMassimoPiù.interactable = false;
            if (numeroMassimoMeno.interactable == false && valoreNumeroMinimo.text != numeroMassimo.ToString()) numeroMassimoMeno.interactable = true;
            if (numeroMinimoPiù.interactable == false && valoreNumeroMinimo.text != numeroMassimo.ToString()) numeroMinimoPiù.interactable = true;
        }
        else if (Int32.Parse(valoreNumeroMassimo.text) <= Int32.Parse(valoreNumeroMinimo.text))
        {
            valoreNumeroMassimo.text = valoreNumeroMinimo.text;
            if (numeroMassimoMeno.interactable == true) numeroMassimoMeno.interactable = false;
            if (numeroMassimoPiù.interactable == false && valoreNumeroMinimo.text != numeroMassimo.ToString()) numeroMassimoPiù.interactable = true;
            if (numeroMinimoPiù.interactable == true) numeroMinimoPiù.interactable = false;
        }
        else
        {
            if (numeroMassimoMeno.interactable == false) numeroMassimoMeno.interactable = true;
            if (numeroMassimoPiù.interactable == false) numeroMassimoPiù.interactable = true;
            if (numeroMinimoPiù.interactable == false) numeroMinimoPiù.interactable = true;
        }
    }

    /// <summary>
    /// Maps the class dropdown index to the cap: 0 → 20, 1 → 100, 2 → 1000, 3 → 100000, and any
    /// other index → 1000000.
    /// </summary>
    private void GestisciCambioClasse()
    {
        if (dropDownClasse.value == 0)
        {
            numeroMassimo = 20;
        }
        else if (dropDownClasse.value == 1)
        {
            numeroMassimo = 100;
        }
        else if(dropDownClasse.value == 2)
        {
            numeroMassimo = 1000;
        }
        else if(dropDownClasse.value == 3)
        {
            numeroMassimo = 100000;
        }
        else
        {
            numeroMassimo = 1000000;
        }

        // Maximum is clamped before minimum. Example: dropping from cap 100 to 20 with range 30–50
        // first cuts the maximum to 20, then OnEndEditMinimo pulls the minimum down to 20.
        OnEndEditMassimo();
        OnEndEditMinimo();
    }

    /// <summary>
    /// Saves the class to the static field, then packs the other settings as JSON string values
    /// into a Text on a new GameObject and loads the Numeri scene.
    /// </summary>
    void IniziaRunButtonClick()
    {
        GameObject parametriJson = new GameObject();
        parametriJson.AddComponent<Text>();
        classeSalvata = dropDownClasse.value;
        
        parametriJson.GetComponent<Text>().text = $@"{{
    ""prompt"": ""{dropDownSuggerimento.value}"",
    ""quantità"": ""{valoreNumeroDiEsercizi.text}"",
    ""minimoRange"": ""{valoreNumeroMinimo.text}"",
    ""massimoRange"": ""{valoreNumeroMassimo.text}"",
}}";
        
        parametriJson.gameObject.name = "JsonParametri";
        // Only the instantiated copy is marked to survive the load; it is the "(Clone)" object
        // Awake looks for when this scene loads again. The template itself stays in this scene.
        DontDestroyOnLoad(Instantiate(parametriJson));
        
        SceneManager.LoadScene("Numeri");
    }

    /// <summary>
    /// Waits 0.05 seconds and fills the title Text at child 0/0 and the body Text at child 1. It
    /// then darkens the background and shows the popup.
    /// </summary>
    IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }

    /// <summary>
    /// After 0.2 seconds, hides the general popup if it is open, otherwise the gesture popup, and
    /// always removes the darkened background.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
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
    /// Leaves for the DisciplineScolastiche scene after a 0.05 second delay, without saving the
    /// class choice.
    /// </summary>
    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
