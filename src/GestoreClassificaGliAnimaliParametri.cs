/*
 * Runs the settings screen for the animal-classification exercise. Awake wires the buttons, and
 * the plus and minus buttons keep the exercise count between 1 and 99. Popups open and close over
 * a darkened background after short delays. Settings pass between scenes as JSON text in a Text
 * component on a GameObject kept alive by DontDestroyOnLoad. Starting writes that object and loads
 * the exercise scene; on return, Awake reads it back, restores the controls and destroys it. If
 * the static risultati string is non-null at that point, it is shown once in a results popup and
 * then cleared.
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

public class GestoreClassificaGliAnimaliParametri : MonoBehaviour
{
    [SerializeField]
    public AudioSource bottoni;
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button infoSuggerimentiButton;
    public Button numeroDiEserciziPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClassificazione;
    public InputField valoreNumeroDiEsercizi;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public Scurisci ScurisciSfondo;
    public UnityEngine.Video.VideoPlayer video;
    EventSystem eventi;
    /// <summary>
    /// Static, so it outlives scene loads. It is read and cleared only in Awake, and only when the
    /// saved settings object is found, so a value set without that object stays pending.
    /// </summary>
    public static string risultati;

    private void Awake()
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
        // WaitChiudi, which works out for itself which popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        infoSuggerimentiButton.onClick.AddListener( () =>
        {
            StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, verrà presentata un’icona che suggerisce la categoria di appartenenza dell’animale."));
        });

        istruzioniButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito si presenteranno diversi animali. Il bambino dovrà indicare qual è la categoria corretta a cui appartiene l'animale presentato."));
        });

        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, "ClassificaGliAnimali.mp4");

        // Instantiate appends "(Clone)" to the name "JsonParametri" set in IniziaRunButtonClick,
        // so this finds the copy that survived the scene load.
        GameObject json = GameObject.Find("JsonParametri(Clone)");
        if (json != null)
        {
            JObject joData = JObject.Parse(json.GetComponent<Text>().text);
            // Every value is stored as a quoted string, so each is cast to string and then parsed.
            // A missing key yields null, and int.Parse throws on null.
            dropDownSuggerimento.value = int.Parse((string)joData["prompt"]);
            dropDownClassificazione.value = int.Parse((string)joData["classificazione"]);
            valoreNumeroDiEsercizi.text = (string)joData["quantità"];

            // Only the minus button is re-enabled here. Counts at or below 1 leave it as the scene
            // set it.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
                numeroDiEserciziMeno.interactable = true;

            Destroy(json);
            
            // The results popup appears only when returning from a run, that is, when the saved
            // settings object exists.
            if(risultati != null)
                StartCoroutine(ApriPopup("Risultati", risultati));

            risultati = null;
        }
    }

    /// <summary>
    /// Picks its action from the name of the selected object. "Più" adds one and "Meno" subtracts
    /// one; anything else, such as the input field after typing, clamps the typed value. For
    /// example, "98" with Più gives 99 ≥ 99, so the text becomes "99" and Più is disabled; "2" with
    /// Meno gives 1 ≤ 1, so the text becomes "1" and Meno is disabled. Non-numeric text makes
    /// int.Parse throw.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            valoreNumeroDiEsercizi.text = "1";

        if (eventi.currentSelectedGameObject.name == "Più")
        {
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
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
                valoreNumeroDiEsercizi.text = "1";

            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";

                if (numeroDiEserciziPiù.interactable)
                    numeroDiEserciziPiù.interactable = false;

                if (!numeroDiEserciziMeno.interactable)
                {
                    numeroDiEserciziMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";

                if (numeroDiEserciziMeno.interactable)
                    numeroDiEserciziMeno.interactable = false;

                if (!numeroDiEserciziPiù.interactable)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiEserciziMeno.interactable)
                    numeroDiEserciziMeno.interactable = true;
                if (!numeroDiEserciziPiù.interactable)
                    numeroDiEserciziPiù.interactable = true;
            }
        }
    }

    /// <summary>
    /// Writes the keys that Awake reads back: prompt, quantità and classificazione. Each value is
    /// quoted, which is why Awake casts to string before parsing.
    /// </summary>
    void IniziaRunButtonClick()
    {
        GameObject jsonObj = new GameObject();
        jsonObj.AddComponent<Text>();
        Text testoTraJson = jsonObj.GetComponent<Text>();
        testoTraJson.text = "{\n" +
                            $"    \"prompt\": \"{dropDownSuggerimento.value.ToString()}\",\n" +
                            $"    \"quantità\": \"{valoreNumeroDiEsercizi.text}\",\n" +
                            $"    \"classificazione\": \"{dropDownClassificazione.value.ToString()}\",\n" +
                            "}";
        jsonObj.name = "JsonParametri";
        // Only the instantiated copy is marked to survive the scene change. The jsonObj template
        // stays in this scene and is unloaded with it.
        DontDestroyOnLoad(Instantiate(jsonObj));
        SceneManager.LoadScene("ClassificaGliAnimali");
    }

    /// <summary>
    /// The title goes into the first child's first child and the body into the second child. It
    /// waits 0.05 s before filling and showing them.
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
    /// Hides only one popup per call, checking the main popup first. It always switches off the
    /// darkened background.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);

        if (PopUp.activeSelf)
            PopUp.SetActive(false);

        else if(popUpGesture.activeSelf)
            popUpGesture.SetActive(false);

        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// After a 0.05 s delay, returns to the "DisciplineScolastiche" scene without saving the
    /// settings.
    /// </summary>
    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
