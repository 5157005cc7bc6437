/*
 * Runs the settings scene for the photo-ordering exercise. The user chooses whether hints are on,
 * how many photos to show and how many rounds (1 to 99), and can open info, gesture and
 * instruction popups. Starting writes the choices as JSON into a text object that survives the
 * scene load, which the game scene reads. On return, Awake reads the same object to restore the
 * controls, shows any results left in the static risultati field, and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using System.IO;
using UnityEngine.EventSystems;
using Newtonsoft.Json.Linq;

public class GestoreRiordinaLeFotoParametri : MonoBehaviour
{
    public AudioSource bottoni;
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button infoSuggerimentiButton;
    public Button numeroDiEserciziPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownNumeroDiFoto;
    public InputField valoreNumeroDiEsercizi;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;
    private EventSystem eventi;
    /// <summary>
    /// Static, so it survives the scene load. The game scene sets it just before returning here.
    /// </summary>
    public static string risultati;
    private void Awake()
    {
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });
        indietroButton.onClick.AddListener(() => StartCoroutine(Esci()));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine(ApriPopUpGesture()));
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        infoSuggerimentiButton.onClick.AddListener(() =>
            StartCoroutine(ApriPopup("Informazioni",
            "Richiedendo il suggerimento, durante ogni prova la successiva immagine da trascinare vibrerà.")));
        istruzioniButton.onClick.AddListener(() =>
            StartCoroutine(ApriPopup("Istruzioni",
            "In questo compito si presenteranno due immagini diverse. Il bambino dovrà trascinarle all’interno dei quadri rispettando l’ordine temporale.")));
        video.url = Path.Combine(Application.streamingAssetsPath, "RiordinaLeFoto.mp4");
        GameObject resultJson = GameObject.Find("JsonParametri(Clone)");
        // This is present only when returning from a session. Destroying it here stops a stale
        // copy from piling up when the next run creates a new one.
        if (resultJson != null)
        {
            JObject json = JObject.Parse(resultJson.GetComponent<Text>().text);
            dropDownSuggerimento.value = int.Parse(json["prompt"].ToString());
            dropDownNumeroDiFoto.value = int.Parse(json["numeroDiFoto"].ToString());
            valoreNumeroDiEsercizi.text = json["quantità"].ToString();
            // The minus button is enabled only when the restored count is above the minimum of 1.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            Destroy(resultJson);
            // The results are cleared after being shown once, so a later visit does not show them
            // again.
            if (risultati != null) StartCoroutine(ApriPopup("Risultati", risultati));
            risultati = null;
        }
    }

    /// <summary>
    /// Decides the action from the name of the currently selected UI object. "Più" and "Meno" step
    /// the count, and any other caller, such as the text field, only clamps it.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // The count is clamped to 1..99, and the button that hits a limit is disabled. For
            // example, 98 plus one gives 99 and disables "Più".
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();
            }
            if (!numeroDiEserciziMeno.interactable) numeroDiEserciziMeno.interactable = true;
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
            if (!numeroDiEserciziPiù.interactable) numeroDiEserciziPiù.interactable = true;
        }
        else
        {
            // For typed input, the value is clamped and both buttons are re-enabled or disabled to
            // match the new value.
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if (numeroDiEserciziPiù.interactable) numeroDiEserciziPiù.interactable = false;
                if (!numeroDiEserciziMeno.interactable) numeroDiEserciziMeno.interactable = true;
            }
            else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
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
    private void IniziaRunButtonClick()
    {
        // Values are stored as quoted strings. The game scene reads them with int.Parse on
        // ToString. The numeroDiFoto dropdown index is stored raw, and the game adds 2 to it.
        GameObject json = new GameObject();
        json.AddComponent<Text>();
        json.GetComponent<Text>().text =
                      "{\n" +
                      "    \"prompt\": \"" + dropDownSuggerimento.value + "\",\n" +
                      "    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n" +
                      "    \"numeroDiFoto\": \"" + dropDownNumeroDiFoto.value + "\",\n" +
                      "}";
        json.name = "JsonParametri";
        // The clone, named "JsonParametri(Clone)", is what both scenes look up. The template
        // object is left in this scene and is unloaded with it.
        DontDestroyOnLoad(Instantiate(json));
        SceneManager.LoadScene("RiordinaLeFoto");
    }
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
    /// Closes the main popup if it is open, otherwise the gesture popup, then removes the dimmed
    /// background.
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
    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
