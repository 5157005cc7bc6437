/*
 * Drives the parameter screen for the Lecture-parler exercise, where the user picks a hint mode, a
 * class, a category and a number of exercises (1 to 99). On start it writes these choices as JSON
 * into a Text on a new object kept across scene loads, then loads the exercise scene. On return,
 * Awake finds that object's clone, restores the controls from its JSON and destroys it. Any text
 * left in the static risultati is shown once in the shared popup. The three popups share a
 * darkening backdrop, and WaitChiudi closes whichever one is open.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using System.IO;

public class GestoreLectureParlerParametri : MonoBehaviour
{
    public AudioSource bottoni;
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button infoSuggerimentiButton;
    public Button numeroDiEserciziPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Button buttonCategoria;

    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClasse;
    public InputField valoreNumeroDiEsercizi;

    public GameObject PopUp;
    public GameObject popUpGesture;
    public GameObject popupCategoria;
    public Scurisci ScurisciSfondo;

    public VideoPlayer video;

    EventSystem eventi;
    /// <summary>
    /// Results text set from outside this class; Awake shows it only when saved parameters are also
    /// found, then clears it.
    /// </summary>
    public static string risultati;
    void Awake()
    {
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() => IniziaRunButtonClick());
        indietroButton.onClick.AddListener(() => StartCoroutine(Esci()));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine(ApriPopUpGesture()));
        buttonCategoria.onClick.AddListener(() => StartCoroutine(ApriPopUpCategoria()));
        dropDownClasse.onValueChanged.AddListener(a => CambiaCategorie());
        // Each popup's close button sits at child 1 of its first child, and all three close
        // through WaitChiudi.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popupCategoria.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        infoSuggerimentiButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova si riducono gli elementi distrattori.")));
        istruzioniButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Istruzioni", "In questo compito verrà richiesto di colpire il bersaglio corretto rispettando la richiesta della stringa in basso.")));
        // The instructional video is loaded from StreamingAssets, so the file must ship in that
        // folder.
        video.url = Path.Combine(Application.streamingAssetsPath, "LectureParler.mp4");

        // The name carries "(Clone)" because IniziaRunButtonClick marks the Instantiate copy as
        // persistent, not the object it named "JsonParametri".
        GameObject jsonParametri = GameObject.Find("JsonParametri(Clone)");
        if (jsonParametri != null)
        {
            JObject jsonObjectParametri = JObject.Parse(jsonParametri.GetComponent<Text>().text);
            // Every JSON value is written as a string, so the numeric fields are parsed back from
            // their text.
            dropDownSuggerimento.value = int.Parse(jsonObjectParametri["prompt"].ToString());
            dropDownClasse.value = int.Parse(jsonObjectParametri["classe"].ToString());
            // The category button's GameObject name stores the category id, and its label stores
            // the display name.
            buttonCategoria.name = jsonObjectParametri["categoria"].ToString();
            buttonCategoria.GetComponentInChildren<Text>().text = jsonObjectParametri["nomeCategoria"].ToString();
            valoreNumeroDiEsercizi.text = jsonObjectParametri["quantità"].ToString();
            // A restored count above 1 enables the minus button, because at 1 it cannot decrease.
            if(int.Parse(valoreNumeroDiEsercizi.text) > 1)
                numeroDiEserciziMeno.interactable = true;
            Destroy(jsonParametri); 

            if (risultati != null)
                StartCoroutine(ApriPopup("Risultati", risultati));
            // Cleared so the same results are not shown again on the next visit.
            risultati = null;
        }
    }

    public void CambiaCategorie()
    {
        // The category choice depends on the class, so changing class resets it to id "0" with the
        // label "Colori".
        buttonCategoria.name = "0";
        buttonCategoria.GetComponentInChildren<Text>().text = "Colori";
        // Children 1 to 3 are the per-class category lists; only the one whose name matches the
        // class index is shown.
        for (int i = 1; i <= 3; i++)
            popupCategoria.transform.GetChild(i).gameObject.SetActive(false);

        // The list to show is the child whose name equals the class index; for example, class
        // value 2 activates the child named "2".
        popupCategoria.transform.Find(dropDownClasse.value.ToString()).gameObject.SetActive(true);
    }

    /// <summary>
    /// Keeps the count between 1 and 99 and enables or disables the plus and minus buttons to
    /// match, choosing the case from the name of the currently selected UI object.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        // An empty field is treated as 1, so the parses below have a number to read.
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            valoreNumeroDiEsercizi.text = "1";
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // At 98, pressing plus gives 99 >= 99, so the text becomes "99" and the plus button is
            // disabled.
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
            // At 2, pressing minus gives 1 <= 1, so the text becomes "1" and the minus button is
            // disabled.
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
            // Reached when neither "Più" nor "Meno" is selected, as when the field is edited
            // directly. The typed value is clamped, and both buttons are set to match it.
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
                valoreNumeroDiEsercizi.text = "1";
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if(numeroDiEserciziPiù.interactable)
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
                if (!numeroDiEserciziMeno.interactable)
                    numeroDiEserciziMeno.interactable = true;
                if (!numeroDiEserciziPiù.interactable)
                    numeroDiEserciziPiù.interactable = true;
            }
        }
            
    }

    public void CategoriaSelezionata ()
    {
        bottoni.Play();
        // Copies the id (object name) and the label of the clicked category entry onto the
        // category button, then closes the popup.
        buttonCategoria.name = eventi.currentSelectedGameObject.name;
        buttonCategoria.GetComponentInChildren<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        StartCoroutine(WaitChiudi());
    }


    void IniziaRunButtonClick()
    {
        // This object remains in the current scene. Only the Instantiate copy made below survives
        // the scene load.
        GameObject g = new GameObject();
        g.AddComponent<Text>();
        g.GetComponent<Text>().text = "{\n" +
            "    \"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\",\n" +
            "    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n" +
            "    \"categoria\": \"" + buttonCategoria.name + "\",\n" +
            "    \"nomeCategoria\": \"" + buttonCategoria.GetComponentInChildren<Text>().text + "\",\n" +
            "    \"classe\": \"" + dropDownClasse.value.ToString() + "\",\n}";
        g.gameObject.name = "JsonParametri";
            // The Instantiate copy is named "JsonParametri(Clone)", the name that Awake looks for.
            DontDestroyOnLoad(Instantiate(g));
        SceneManager.LoadScene("Lecture-parler");
    }

    /// <summary>
    /// After a 0.05 s wait, fills the title and body of the shared popup and shows it over the
    /// darkened backdrop.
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
    IEnumerator ApriPopUpCategoria()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popupCategoria.SetActive(true);
    }

    /// <summary>
    /// After 0.2 s, closes only the first active popup, checked in the order general, gesture,
    /// category, and then removes the backdrop.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        if (PopUp.activeSelf)
            PopUp.SetActive(false);
        else if(popUpGesture.activeSelf)
            popUpGesture.SetActive(false);
        else if(popupCategoria.activeSelf)
            popupCategoria.SetActive(false);
        ScurisciSfondo.Attiva(false);
    }

    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
