/*
 * Runs the settings screen for the biology-exploration exercise. The class dropdown rebuilds the
 * topic dropdown through CambiaClasse, and the plus and minus buttons keep the element count
 * between 3 and 99. Popups open and close over a darkened background after short delays. Settings
 * pass between scenes as JSON text on a GameObject kept by DontDestroyOnLoad, with the keys
 * prompt, classe, quantità and argomento. Starting writes that object and loads the exercise
 * scene. On return, Awake restores the controls from it, destroys it, and shows then clears a
 * pending risultati message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.IO;
using System.Collections.Generic;

public class GestoreEsploraLaBiologiaParametri : MonoBehaviour
{
    [SerializeField]
    public AudioSource bottoni;
    public Button iniziaButton;
    public Button numeroDiElementiMeno;
    public Button infoSuggerimentiButton;
    public Button numeroDiElementiPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClasse;
    public Dropdown dropDownArgomenti;
    public InputField valoreNumeroDiElementi;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public Scurisci ScurisciSfondo;
    public UnityEngine.Video.VideoPlayer video;
    /// <summary>
    /// Static, so it outlives scene loads. It is shown and set to null only when Awake finds the
    /// saved settings object.
    /// </summary>
    public static string risultati;
    EventSystem eventi;

    void Awake()
    {
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() =>
        {
            IniziaRunButtonClick();
        });

        indietroButton.onClick.AddListener(() =>
        {
            StartCoroutine(Esci());
        });

        buttonInfoGesture.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopUpGesture());
        });

        // The close button is the second child of each popup's first child. Both popups share
        // WaitChiudi, which hides whichever one is active.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        // This also runs when Awake assigns dropDownClasse.value, as long as the index actually
        // changes.
        dropDownClasse.onValueChanged.AddListener(delegate {
            CambiaClasse();
        });

        infoSuggerimentiButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, verranno resi non selezionabili alcuni distrattori."));
        });

        istruzioniButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito verrà richiesto di collocare la parola corretta al posto giusto nell'immagine"));
        });

        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, "EsprimersiEComunicare.mp4");

        // Fills the topic list of the class shown; saved settings below then restore their own.
        CambiaClasse();

        // The "(Clone)" suffix comes from Instantiate copying the object named "JsonParametri" in
        // IniziaRunButtonClick.
        GameObject json = GameObject.Find("JsonParametri(Clone)");
        if (json != null)
        {
            JObject joData = JObject.Parse(json.GetComponent<Text>().text);
            // Every value is stored as a quoted string, so each is cast to string and then parsed.
            // A missing key passes null to int.Parse, which throws.
            dropDownSuggerimento.value = int.Parse((string)joData["prompt"]);
            // Order matters: setting the class fires CambiaClasse when the index changes, which
            // rebuilds the topics and resets the topic to 0, so the topic is restored after it.
            dropDownClasse.value = int.Parse((string)joData["classe"]);
            dropDownArgomenti.value = int.Parse((string)joData["argomento"]);
            valoreNumeroDiElementi.text = (string)joData["quantità"];
            // The minimum here is 3, so minus is re-enabled only for a restored count above 3.
            if (int.Parse(valoreNumeroDiElementi.text) > 3)
                numeroDiElementiMeno.interactable = true;

            Destroy(json);

            if (risultati != null)
                StartCoroutine(ApriPopup("Risultati", risultati));
            
            risultati = null;
        }
    }

    /// <summary>
    /// Writes the four keys that Awake reads back. The topic index refers to the list built for the
    /// chosen class, so both must be restored together.
    /// </summary>
    void IniziaRunButtonClick()
    {
        GameObject jsonObj = new GameObject();
        jsonObj.AddComponent<Text>();
        Text testoTraJson = jsonObj.GetComponent<Text>();
        testoTraJson.text = "{\n" +
                            $"    \"prompt\": \"{dropDownSuggerimento.value.ToString()}\",\n" +
                            $"    \"classe\": \"{dropDownClasse.value.ToString()}\",\n" +
                            $"    \"quantità\": \"{valoreNumeroDiElementi.text}\",\n" +
                            $"    \"argomento\": \"{dropDownArgomenti.value.ToString()}\",\n" +
                            "}";
        jsonObj.name = "JsonParametri";
        // Only the instantiated copy survives the scene change. The jsonObj template is unloaded
        // with this scene.
        DontDestroyOnLoad(Instantiate(jsonObj));
        SceneManager.LoadScene("EsploraLaBiologia");
    }

    /// <summary>
    /// Index 0 fills five cell and plant topics, and index 1 fills five body-system topics. Any
    /// other index fills three topics. The selection then returns to the first topic, so a topic
    /// chosen for another class never carries over.
    /// </summary>
    public void CambiaClasse()
    {
        dropDownArgomenti.ClearOptions();
        List<string> superiori = null;

        if (dropDownClasse.value == 0)
            superiori = new List<string>() { "Cellula animale", "Cellula vegetale", "Batteri", "Piante", "Fiori" };
        else if (dropDownClasse.value == 1)
            superiori = new List<string>() { "Sistema scheletrico", "Apparato cardiocircolatorio", "Apparato digerente", "Apparato respiratorio", "Apparato escretore" };
        else
            superiori = new List<string>() { "Sistema nervoso", "Organi di senso", "Apparato riproduttivo"};

        dropDownArgomenti.AddOptions(superiori);
        dropDownArgomenti.value = 0;
    }

    /// <summary>
    /// Hides only one popup per call, checking the main popup first. It always clears the darkened
    /// background.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);

        if (PopUp.activeSelf)
            PopUp.SetActive(false);

        else if (popUpGesture.activeSelf)
            popUpGesture.SetActive(false);

        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// The title goes into the first child's first child and the text into the second child. It
    /// waits 0.05 s before showing them.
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
    /// After 0.05 s, loads "DisciplineScolastiche" without creating a settings object.
    /// </summary>
    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }

    /// <summary>
    /// Same pattern as the exercise counter, with a floor of 3 instead of 1. The selected object's
    /// name, "Più", "Meno" or anything else, picks the branch. For example, "4" with Meno gives 3 ≤
    /// 3, so the text becomes "3" and Meno is disabled. "98" with Più reaches 99 and disables Più.
    /// Empty text is first treated as "3".
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        if (string.IsNullOrEmpty(valoreNumeroDiElementi.text))
            valoreNumeroDiElementi.text = "3";

        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(valoreNumeroDiElementi.text) + 1 >= 99)
            {
                valoreNumeroDiElementi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
                valoreNumeroDiElementi.text = (int.Parse(valoreNumeroDiElementi.text) + 1).ToString();

            if (!numeroDiElementiMeno.interactable)
                numeroDiElementiMeno.interactable = true;
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (int.Parse(valoreNumeroDiElementi.text) - 1 <= 3)
            {
                valoreNumeroDiElementi.text = "3";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
                valoreNumeroDiElementi.text = (int.Parse(valoreNumeroDiElementi.text) + -1).ToString();

            if (!numeroDiElementiPiù.interactable)
                numeroDiElementiPiù.interactable = true;
        }
        else
        {
            // This branch clamps values typed into the field. "120" becomes "99" with Più off, and
            // "0" becomes "3" with Meno off.
            if (string.IsNullOrEmpty(valoreNumeroDiElementi.text))
                valoreNumeroDiElementi.text = "3";

            if (int.Parse(valoreNumeroDiElementi.text) >= 99)
            {
                valoreNumeroDiElementi.text = "99";

                if (numeroDiElementiPiù.interactable)
                    numeroDiElementiPiù.interactable = false;

                if (!numeroDiElementiMeno.interactable)
                {
                    numeroDiElementiMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiElementi.text) <= 3)
            {
                valoreNumeroDiElementi.text = "3";

                if (numeroDiElementiMeno.interactable)
                    numeroDiElementiMeno.interactable = false;

                if (!numeroDiElementiPiù.interactable)
                {
                    numeroDiElementiPiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiElementiMeno.interactable)
                    numeroDiElementiMeno.interactable = true;
                if (!numeroDiElementiPiù.interactable)
                    numeroDiElementiPiù.interactable = true;
            }
        }
    }
}
