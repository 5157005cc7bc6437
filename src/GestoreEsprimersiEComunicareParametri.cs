/*
 * Sets up the parameter scene for the Esprimersi e Comunicare activity. Awake wires the buttons
 * and dropdowns and builds the category list. If a parameter object from an earlier run is still
 * alive, Awake restores the prompt, class, category and exercise count from its JSON and shows any
 * pending result text. The start button writes the current choices as a JSON string on an object
 * that survives the scene load, then loads the activity scene; this is how the values travel there
 * and back. Both popups share one dimming overlay and open and close through short delayed
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Classe che gestisce la scena dell'attività di Esprimersi e Comunicare dove si possono impostare i parametri
/// </summary>
public class GestoreEsprimersiEComunicareParametri : MonoBehaviour
{
    // Serve per la riproduzione del suono

    public AudioSource bottoni;

    // Editor

    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button infoSuggerimentiButton;

    public Button numeroDiEserciziPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;


    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClasse;
    public Dropdown dropDownCategoria;
    public InputField valoreNumeroDiEsercizi;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;

    /// <summary>
    /// Captured in Awake; CambiaNumeroDiEsercizi reads its selected object to tell which button
    /// fired.
    /// </summary>
    private EventSystem eventi;

    /// <summary>
    /// Static, so it survives scene loads; Awake shows it once in a popup and then sets it back to
    /// null.
    /// </summary>
    public static string risultati;

    private void Awake()
    {
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() =>  { IniziaRunButtonClick(); });
        indietroButton.onClick.AddListener(() => { StartCoroutine(Esci()); });
        buttonInfoGesture.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopUpGesture());

        });
        // Child 0, child 1 of each popup is its close button; both close buttons share WaitChiudi,
        // which works out which popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());

        });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());

        });
        dropDownClasse.onValueChanged.AddListener((a) => { GestioneCambioClasse(); });
        infoSuggerimentiButton.onClick.AddListener(() => {
            StartCoroutine(ApriPopup("Informazioni","Richiedendo il suggerimento, durante ogni prova si presenterà il nome delle linee."));
        });
        istruzioniButton.onClick.AddListener(() => {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito si presenteranno due diverse tipologie di linee. Il bambino dovrà indicare qual è la linea corretta rispetto alla richiesta presentata nella stringa superiore."));
        });


        // The video is read from StreamingAssets at run time by file path.
        video.url = Path.Combine(Application.streamingAssetsPath, "EsprimersiEComunicare.mp4");

        List<string> opzioni = new List<string>();

        // The category list must exist before the user interacts, whether or not saved parameters
        // were found; it is built before they are restored, so that the restored category stays.
        GestioneCambioClasse();

        // Instantiate in IniziaRunButtonClick appends "(Clone)" to the name, so this finds the
        // copy kept alive by DontDestroyOnLoad.
        GameObject p = GameObject.Find("JsonParametri(Clone)");

        if (p != null)
        {
            // The JSON stores every value as a quoted string, so each one is turned back into a
            // number with int.Parse.
            JObject parser = JObject.Parse(p.GetComponent<Text>().text);
            dropDownSuggerimento.value = int.Parse(parser["prompt"].ToString());
            // This assignment can fire onValueChanged, rebuilding the categories (ClearOptions
            // resets the category to 0), so the category is restored after it.
            dropDownClasse.value = int.Parse(parser["classe"].ToString());
            dropDownCategoria.value = int.Parse(parser["categoria"].ToString());
            valoreNumeroDiEsercizi.text = parser["quantità"].ToString();
            // Meno is enabled only when the restored count is above 1; for example "5" enables it,
            // while with "1" its state is left unchanged.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            // Destroyed after reading, so the next run's copy is the only one Find can meet.
            Destroy(p);
            if(risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati",risultati));
            }
            risultati = null;
        }


    }

    /// <summary>
    /// Rebuilds the category options from scratch. Class 1 gets six entries, "Tutte", four line
    /// pairs and the colour pair; every other class value gets only the first five.
    /// </summary>
    private void GestioneCambioClasse()
    {
        dropDownCategoria.ClearOptions();
        List<string> opzioni = new List<string>() { "Tutte", "Linea Orizzontale/Verticale", "Linea Curva/Spezzata", "Linea Continua/Interrotta", "Linea Chiusa/Aperta" };
        if (dropDownClasse.value == 1)
        {
            opzioni.Add("Colore Primario/Secondario");
        }
        dropDownCategoria.AddOptions(opzioni);

    }

    /// <summary>
    /// Clamps the exercise count to 1..99 and keeps the interactable state of the Più and Meno
    /// buttons in step with it. The two buttons are told apart by the selected object's name. Any
    /// other caller takes the last branch, which only clamps the value already typed.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        // An empty field is treated as 1 before any parsing.
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Example: 98 + 1 = 99 reaches the limit, so the text becomes "99" and Più disables
            // itself; 50 simply becomes 51.
            if ((int.Parse(valoreNumeroDiEsercizi.text) + 1) >= 99)
            {

                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();

            }
            // After an increase, Meno is re-enabled so the user can step back down.
            if (!numeroDiEserciziMeno.interactable)
            {
                numeroDiEserciziMeno.interactable = true;
            }

        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Example: 2 - 1 = 1 reaches the lower limit, so the text becomes "1" and Meno
            // disables itself.
            if ((int.Parse(valoreNumeroDiEsercizi.text) - 1) <= 1)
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
            // Typed values are clamped: 150 becomes 99 with Più off and Meno on, 0 or a negative
            // number becomes 1 with Meno off and Più on, and anything in between enables both.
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
    /// Metodo che salva i parametri scelti e avvia l'attività.
    /// </summary>
    private void IniziaRunButtonClick()
    {

        // A temporary object carries the choices as JSON text in a Text component; Awake reads
        // back the same key names.
        GameObject p = new GameObject();
        p.AddComponent<Text>();
        p.GetComponent<Text>().text = "{\n    \"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\",\n    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n    \"classe\": \"" + dropDownClasse.value.ToString() + "\",\n    \"categoria\": \"" + dropDownCategoria.value.ToString() + "\",\n}";
        p.name = "JsonParametri";
        // Only the instantiated copy, named "JsonParametri(Clone)", is kept across the scene load;
        // Awake locates it by that name when this scene loads again.
        DontDestroyOnLoad(Instantiate(p));
        SceneManager.LoadScene("EsprimersiEComunicare");
    }
    /// <summary>
    /// Metodo per gestire l'apertura del popup
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        // Short wait before filling the popup: child 0, child 0 holds the title text and child 1
        // holds the body.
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
    private IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        // Only one popup is closed per call, the message popup first; the overlay is turned off in
        // either case.
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if(popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

    private IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
