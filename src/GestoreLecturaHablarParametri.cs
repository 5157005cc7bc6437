/*
 * Sets up and restores the options for the Lectura-hablar exercise: hint, class, category and
 * exercise count. Awake wires the buttons. If a JsonParametri(Clone) object exists, Awake copies
 * its values into the controls, destroys it and shows any stored results. Starting writes the
 * controls into a JSON string on a surviving object and loads the exercise scene. The three popups
 * share one closing routine and a background dimmer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System.IO;
using UnityEngine.Video;


public class GestoreLecturaHablarParametri : MonoBehaviour
{
    // --------------- VARIABILI ------------
    public AudioSource bottoni;

    /// <summary>
    /// Read by CambiaNumeroDiEsercizi and CategoriaSelezionata to tell which control was clicked.
    /// </summary>
    EventSystem eventi;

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

    /// <summary>
    /// Static, so a value set before a scene load is still there when this Awake runs. It is shown
    /// once and then cleared.
    /// </summary>
    public static string risultati;

    void Awake()
    {
        eventi = EventSystem.current;

        iniziaButton.onClick.AddListener(() => IniziaRunButtonClick());
        indietroButton.onClick.AddListener(() => StartCoroutine(Esci()));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine(ApriPopUpGesture()));
        buttonCategoria.onClick.AddListener(() => StartCoroutine(ApriPopUpCategoria()));
        dropDownClasse.onValueChanged.AddListener((int valore) => CambiaCategorie());

        // On each popup, the second child of the first child is its close button.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popupCategoria.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));

        infoSuggerimentiButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova si riducono gli elementi distrattori.")));
        istruzioniButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Istruzioni", "In questo compito verrà richiesto di colpire il bersaglio corretto rispettando la richiesta della stringa in basso.")));

        video.url = Path.Combine(Application.streamingAssetsPath, "LecturaHablar.mp4");

        // Without this object the controls keep their editor values. With it, the keys read back
        // are the ones IniziaRunButtonClick writes, and destroying it means the next lookup by
        // name cannot find the old copy.
        if (GameObject.Find("JsonParametri(Clone)") != null)
        {
            //recupero JSON
            var obj = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

            //Aggiornamento componenti
            dropDownSuggerimento.value = int.Parse(obj["prompt"].ToString());
            dropDownClasse.value = int.Parse(obj["classe"].ToString());
            buttonCategoria.name = obj["categoria"].ToString();
            buttonCategoria.GetComponentInChildren<Text>().text = obj["nomeCategoria"].ToString();
            valoreNumeroDiEsercizi.text = obj["quantità"].ToString();
            // Meno is switched on only for a restored count above 1, and its other state is left
            // as set.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }

            //distruzione effettiva
            Destroy(GameObject.Find("JsonParametri(Clone)"));

            // Results show only when set and are cleared, so reopening the screen does not show
            // them again.
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
    }

    /// <summary>
    /// A class change resets the category to "0" and shows only the category group whose child name
    /// equals the class index; children 1 to 3 are hidden first.
    /// </summary>
    public void CambiaCategorie()
    {
        buttonCategoria.name = "0";
        buttonCategoria.GetComponentInChildren<Text>().text = "Colori";
        for (int i = 1; i <= 3; i++)
        {
            popupCategoria.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Transform.Find matches direct children by name, so the group for class value 2 must be a
        // child named "2".
        popupCategoria.transform.Find(dropDownClasse.value.ToString()).gameObject.SetActive(true);
    }

    /// <summary>
    /// Tells Più, Meno and typed input apart by the selected object's name and keeps the count in 1
    /// to 99, disabling the button at each end. For example, "98" plus Più gives "99" and disables
    /// Più, and "2" plus Meno gives "1" and disables Meno.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        // An empty field counts as 1 before any arithmetic.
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
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + (-1)).ToString();
            }
            if (!numeroDiEserciziPiù.interactable)
            {
                numeroDiEserciziPiù.interactable = true;
            }
        }
        else
        {
            // Any other selected object, such as the input field, only clamps the typed value.
            // "150" becomes "99" with Più off and Meno on, and "0" becomes "1" with Meno off and
            // Più on.
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }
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
    /// Called by a category button. Its object name becomes the category id stored in the JSON, and
    /// its label becomes the button text, before the popup closes.
    /// </summary>
    public void CategoriaSelezionata()
    {
        bottoni.Play();
        buttonCategoria.name = eventi.currentSelectedGameObject.name;
        buttonCategoria.GetComponentInChildren<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        StartCoroutine(WaitChiudi());
    }

    // funzione bottone inizia
    private void IniziaRunButtonClick()
    {
        // var variabile che inserirò all'interno dell'oggetto
        GameObject json = new GameObject();

        //Aggiunta componente
        json.AddComponent<Text>();

        //Inserimento del json
        json.GetComponent<Text>().text =
        "{\n" +
            "    \"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\",\n" +
            "    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n" +
            "    \"categoria\": \"" + buttonCategoria.name + "\",\n" +
            "    \"nomeCategoria\": \"" + buttonCategoria.GetComponentInChildren<Text>().text + "\",\n" +
            "    \"classe\": \"" + dropDownClasse.value.ToString() + "\",\n" +
        "}";

        //Update nome
        json.gameObject.name = "JsonParametri";

        //Evitare distruzione e caricamento scena successiva
        DontDestroyOnLoad(Instantiate(json));

        // Instantiate adds the "(Clone)" suffix to the copy's name, which is the name Awake looks
        // up. The copy is marked DontDestroyOnLoad, so it survives this load carrying the prompt,
        // quantità, categoria, nomeCategoria and classe values.
        SceneManager.LoadScene("Lectura-hablar");
    }

    /// <summary>
    /// Fills the shared popup's title and body, dims the background and shows the popup. WaitChiudi
    /// undoes both.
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

    private IEnumerator ApriPopUpCategoria()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popupCategoria.SetActive(true);
    }

    /// <summary>
    /// Closes only the first active popup in the order PopUp, gesture, category, but turns the
    /// dimmer off every time.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        // attendo la chiusura delle animazioni per spegnere gli oggetti
        yield return new WaitForSeconds(0.2f);
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }
        else if (popupCategoria.activeSelf)
        {
            popupCategoria.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

     /// <summary>
     /// The back button returns to the DisciplineScolastiche scene after a short delay.
     /// </summary>
     private IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
