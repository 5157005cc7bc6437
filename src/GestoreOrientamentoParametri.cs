/*
 * Lets the user set the parameters of the orientation exercise, then hands them to the
 * "Orientamento" scene. The parameters are the hint choice, a number of exercises from 1 to 99,
 * and a from/to range of buildings up to 25. Awake wires every button. If a "JsonParametri(Clone)"
 * object survives from an earlier scene, Awake loads its JSON values into the controls, destroys
 * it and shows the static risultati text once. The plus/minus handlers edit the numbers as text
 * and switch buttons on and off so the limits and the from ≤ to order hold. IniziaRunButtonClick
 * writes the values back as JSON into a new persistent object before loading the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EventSystem = UnityEngine.EventSystems.EventSystem;
using UnityEngine.Video;
using Newtonsoft.Json.Linq;
using System.IO;

public class GestoreOrientamentoParametri : MonoBehaviour
{

    /// <summary>
    /// Click sound played at the start of both counter handlers.
    /// </summary>
    public AudioSource bottoni;

    //Le componenti in qualche modo necessarie per modificare i valori 
    public Button iniziaButton, numeroDiEserciziMeno, infoSuggerimentiButton, numeroDiEserciziPiù, 
        indietroButton, buttonInfoGesture, istruzioniButton, valoreDaPiù, valoreDaMeno, valoreAPiù, valoreAMeno;
    public Dropdown dropDownSuggerimento;
    public InputField valoreNumeroDiEsercizi;

    /// <summary>
    /// Results text for a popup, shown the next time Awake finds a parameters object. It is static
    /// so it outlives scene loads, and it is cleared after use so it appears only once.
    /// </summary>
    public static string risultati;

    //I pop-up ed il video da cui otteniamo le spiegazioni
    public GameObject PopUp;

    public GameObject popUpGesture;

    public Scurisci ScurisciSfondo;
    public VideoPlayer video;

    /// <summary>
    /// Cached in Awake. The counter handlers read its currentSelectedGameObject and tell which
    /// button fired them by that object's name.
    /// </summary>
    private EventSystem eventi;

    private void Awake()
    {
        eventi = EventSystem.current;

        //Inizia il gioco verificando che i valori siano corretti
        iniziaButton.onClick.AddListener(() =>
        {
            IniziaRunButtonClick();
        });

        //Tutte le componenti per aprire ed chiudere un pop-up
        indietroButton.onClick.AddListener(() =>
        {
            StartCoroutine(Esci());
        });

        buttonInfoGesture.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopUpGesture());
        });

        // Each popup's close button is child 1 of its first child. Both close buttons use
        // WaitChiudi, which works out which popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        infoSuggerimentiButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova si eliminano gli elementi distrattori."));
        });

        istruzioniButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito si presenterà un immagine in alto a destra. " +
                "Il bambino dovrà cercarla all’interno della griglia ed indicare le giuste coordinate geografiche."));
        });

        //Inseriamo il percorso del nostro video
        video.url = Path.Combine(Application.streamingAssetsPath, "Orientamento.mp4");

        // Unity adds a "(Clone)" suffix to an instantiated copy, so this finds the copy made by
        // IniziaRunButtonClick and kept by DontDestroyOnLoad. When no copy exists, the controls
        // keep their scene defaults.
        GameObject JsonEsterno = GameObject.Find("JsonParametri(Clone)");

        if (JsonEsterno != null)
        {
            // Every value is stored as a JSON string and read back with int.Parse or as text, so
            // "prompt": "1" selects dropdown entry 1.
            JObject input = JObject.Parse(JsonEsterno.GetComponent<Text>().text);

            /*Passaggio dei parametri di default*/

            dropDownSuggerimento.value     = int.Parse(input["prompt"]    .ToString());

            valoreNumeroDiEsercizi.text    =           input["quantità"]  .ToString();
            // Minus for the exercise count is enabled only when the loaded count is above the
            // minimum of 1. For example, "5" enables it, while "1" leaves it as the scene set it.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }

            // "numeroEdifici" holds "from|to": "3|12" puts 3 in the from text and 12 in the to
            // text. Each text is sibling 1 under its button's parent.
            valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text  =           input["numeroEdifici"].ToString().Split("|")[0];
            valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text   =           input["numeroEdifici"].ToString().Split("|")[1];

            // Re-enable the buttons the stored bounds leave room for: from-minus when from is
            // above 1, to-plus when to is below 25.
            if (int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text) > 1)
            {
                valoreDaMeno.interactable = true;
            }

            if (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) < 25)
            {
                valoreAPiù.interactable = true;
            }

            //Si distrugge l'oggetto in modo tale che non rimanga allamet
            Destroy(JsonEsterno);

            // risultati is shown only here, inside the branch that found a parameters object. It
            // is then cleared so a later load of this scene does not show it again.
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
    }
    /// <summary>
    /// Handles the exercise-count plus button, minus button and direct edits of the input field. It
    /// keeps the value within 1..99 and keeps both buttons' interactable state in line with it. An
    /// empty field is first treated as "1".
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        //Riproduce un click del mouse
        bottoni.Play();

        //Controlla se è vuoto, nel caso c'è ponga un numero base
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            valoreNumeroDiEsercizi.text = "1";

        // Plus: 98 becomes 99 and disables plus, and lower values just go up by one. Minus is
        // re-enabled because the value is now above 1.
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = 99 + "";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
                valoreNumeroDiEsercizi.text = int.Parse(valoreNumeroDiEsercizi.text) + 1 + "";

            if (!numeroDiEserciziMeno.interactable) numeroDiEserciziMeno.interactable = true;
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Minus: 2 becomes 1 and disables minus, and a typed 0 or less also becomes 1. Plus is
            // re-enabled because the value is now below 99.
            if (int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                valoreNumeroDiEsercizi.text = 1 + "";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) - 1) + "";
            if (!numeroDiEserciziPiù.interactable) numeroDiEserciziPiù.interactable = true;
        }
        else
        {
            //Controlla se è vuoto, nel caso c'è ponga un numero base
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
                valoreNumeroDiEsercizi.text = "1";

            // Any other selected object, such as the input field after typing, clamps the value.
            // "150" becomes "99" with plus disabled and minus enabled; "0" becomes "1" with the
            // reverse.
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = 99 + "";

                if (numeroDiEserciziPiù.interactable) numeroDiEserciziPiù.interactable = false;
                if (!numeroDiEserciziMeno.interactable) numeroDiEserciziMeno.interactable = true;
            }
            else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = 1 + "";
                if (numeroDiEserciziMeno.interactable) numeroDiEserciziMeno.interactable = false;
                if (!numeroDiEserciziPiù.interactable) numeroDiEserciziPiù.interactable = true;
            }
            else
            {
                if (!numeroDiEserciziMeno.interactable) numeroDiEserciziMeno.interactable = true;
                if (!numeroDiEserciziPiù.interactable) numeroDiEserciziPiù.interactable = true;
            }
        }
    }

    /// <summary>
    /// Handles the four buttons of the building range. Each button's value text is sibling 1 under
    /// its parent. The bounds are 1 for from and 25 for to. Once from equals to, PiùDa and MenoA
    /// are disabled, which keeps from at or below to.
    /// </summary>
    public void CambiaNumeroDiEdifici()
    {
        //Riproduce un click del mouse
        bottoni.Play();

        // Example: with from 4 and to 5, PiùDa makes from 5, equal to to, so PiùDa and MenoA are
        // disabled.
        if (eventi.currentSelectedGameObject.name == "PiùDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text
                = int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1 + "";

            if (!valoreDaMeno.interactable) valoreDaMeno.interactable = true;

            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) ==
                int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreDaPiù.interactable = false;
                valoreAMeno.interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoDa")
        {
            // Lowering from to exactly 1 disables MenoDa. Lowering from always re-enables raising
            // from and lowering to.
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text
                = int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) - 1 + "";

            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "1")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }

            if (!valoreDaPiù.interactable) valoreDaPiù.interactable = true;
            if (!valoreAMeno.interactable) valoreAMeno.interactable = true;
        }
        else if (eventi.currentSelectedGameObject.name == "PiùA")
        {
            // Reaching 25 disables PiùA. Raising to also re-enables lowering it and raising from.
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text
                = int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1 + "";

            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "25")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            if (!valoreAMeno.interactable) valoreAMeno.interactable = true;
            if (!valoreDaPiù.interactable) valoreDaPiù.interactable = true;
        }
        else if (eventi.currentSelectedGameObject.name == "MenoA")
        {
            // The button at sibling index 0 of the same group is re-enabled. Then, if to now
            // equals from, lowering to and raising from are both disabled.
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text
                = int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) - 1 + "";
            if (!eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable)
            {
                eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            }

            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) ==
                int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreAMeno.interactable = false;
                valoreDaPiù.interactable = false;
            }
        }
    }

    /// <summary>
    /// Serializes the current settings into the JSON that Awake reads back, for example {"prompt":
    /// "0", "quantità": "10", "numeroEdifici": "2|8"}, and passes it to the game scene.
    /// </summary>
    private void IniziaRunButtonClick()
    {
        GameObject w = new GameObject();
        w.AddComponent<Text>();

        w.GetComponent<Text>().text =
"{\n" +
"    \"prompt\": \"" + dropDownSuggerimento.value + "\",\n" +
"    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n" +
"    \"numeroEdifici\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "|" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\"\n" +
"}";

        w.gameObject.name = "JsonParametri";
        // Instantiate makes the copy named "JsonParametri(Clone)" that scenes look up by that
        // name. DontDestroyOnLoad keeps that copy alive across LoadScene, while w stays in this
        // scene and is unloaded with it.
        DontDestroyOnLoad(Instantiate(w));
        SceneManager.LoadScene("Orientamento");
    }

    /// <summary>
    /// After a 0.05 s delay, fills the shared popup's title (child 0's child 0) and body (child 1),
    /// dims the background and shows the popup.
    /// </summary>
    IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;

        ScurisciSfondo.Attiva(true);

        PopUp.SetActive(true);
    }
    IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(.05f);
        ScurisciSfondo.Attiva(true);

        popUpGesture.SetActive(true);
    }

    /// <summary>
    /// After 0.2 s, hides whichever popup is open, checking PopUp before popUpGesture, and removes
    /// the dimming.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(.2f);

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
    /// Back button: loads the "DisciplineScolastiche" scene after a 0.05 s delay.
    /// </summary>
    IEnumerator Esci()
    {
        yield return new WaitForSeconds(.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
