/*
 * Runs the settings screen that picks prompt, ordering, class, category and number of exercises
 * before the reading-speaking activity. Awake wires the buttons and dropdowns. When a
 * JsonParametri(Clone) object survives from an earlier run, Awake restores the choices from its
 * JSON text and shows any stored results. Starting serializes the choices into a new Text object
 * that is kept across scene loads, then opens the activity scene, which is how Awake later finds
 * them. The popups share one darkening overlay and close through WaitChiudi.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;


public class GestoreReadingSpeakingParametri : MonoBehaviour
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
    public Dropdown dropDownOrdinamento;
    public InputField valoreNumeroDiEsercizi;
    public GameObject PopUp;

    public GameObject popUpGesture;

    public GameObject popupCategoria;
    public Scurisci ScurisciSfondo;

    public VideoPlayer video;

    /// <summary>
    /// Cached in Awake. CambiaNumeroDiEsercizi and CategoriaSelezionata read its selected object to
    /// learn which button was pressed.
    /// </summary>
    private EventSystem eventi;

    private void Awake()
    {
        eventi = EventSystem.current;

        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });

        indietroButton.onClick.AddListener(() => { StartCoroutine(Esci()); });


        buttonInfoGesture.onClick.AddListener(() => { StartCoroutine(ApriPopUpGesture()); });
        buttonCategoria.onClick.AddListener(() => { StartCoroutine(ApriPopUpCategoria()); });

        dropDownClasse.onValueChanged.AddListener(delegate { CambiaCategorie(); });
        dropDownOrdinamento.onValueChanged.AddListener(delegate { CambiaClassi(); });
        // In each popup, child 1 of child 0 is its close button; in PopUp, child 0 of child 0
        // holds the title text.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick
            .AddListener(() => { StartCoroutine(WaitChiudi()); });
        popupCategoria.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick
            .AddListener(() => { StartCoroutine(WaitChiudi()); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick
            .AddListener(() => { StartCoroutine(WaitChiudi()); });
        infoSuggerimentiButton.onClick.AddListener(() =>
            {
                StartCoroutine(ApriPopup("Informazioni",
                    "Richiedendo il suggerimento, durante ogni prova si riducono gli elementi distrattori."));
            }
        );

        istruzioniButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Istruzioni",
                "In questo compito verrà richiesto di colpire il bersaglio corretto rispettando la richiesta della stringa in basso."));
            
        });

        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, "ReadingSpeaking.mp4");

        // The "(Clone)" suffix comes from Instantiate in IniziaRunButtonClick, whose copy is the
        // object kept across the scene load.
        var parametri = GameObject.Find("JsonParametri(Clone)");
        if (parametri != null)
        {
            // The dropdown listeners are already registered, so assigning the ordering can rebuild
            // the class options and reset the category. The category is restored after the
            // dropdowns so that reset does not overwrite it.
            var jo = JObject.Parse(parametri.GetComponent<Text>().text);
            dropDownSuggerimento.value = int.Parse(jo["prompt"].ToString());
            dropDownOrdinamento.value = int.Parse(jo["ordinamento"].ToString());
            dropDownClasse.value = int.Parse(jo["classe"].ToString());
            buttonCategoria.name = jo["categoria"].ToString();
            buttonCategoria.GetComponentInChildren<Text>().text = jo["nomeCategoria"].ToString();
            valoreNumeroDiEsercizi.text = jo["quantità"].ToString();
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1) numeroDiEserciziMeno.interactable = true;
            // Destroyed once read, so a later visit to this scene without a new run keeps the
            // values set in the scene.
            Destroy(parametri);
            // Results set elsewhere are shown once and then cleared so they do not appear again.
            if (risultati != null) StartCoroutine(ApriPopup("Risultati", risultati));
            risultati = null;
        }
    }

    /// <summary>
    /// Resets the category to id "0" labelled Colori and shows only the category group for the
    /// current class and ordering. Children 1–8 are hidden, then the child named classe +
    /// ordinamento × 5 is shown, so ordering 1 with class index 2 shows "7".
    /// </summary>
    public void CambiaCategorie()
    {
        buttonCategoria.name = "0";
        buttonCategoria.GetComponentInChildren<Text>().text = "Colori";

        for (var i = 1; i <= 8; i++) popupCategoria.transform.GetChild(i).gameObject.SetActive(false);

        popupCategoria.transform.Find((dropDownClasse.value + dropDownOrdinamento.value * 5).ToString())
            .gameObject.SetActive(true);
    }

    /// <summary>
    /// Ordering 0 offers five classes and any other value offers three, so the class index stays
    /// within 0–4 or 0–2 before CambiaCategorie computes the group name.
    /// </summary>
    public void CambiaClassi()
    {
        dropDownClasse.ClearOptions();
        var opzioni = new List<string>();
        if (dropDownOrdinamento.value == 0)
            opzioni = new List<string> { "I", "II", "III", "IV", "V" };
        else
            opzioni = new List<string> { "I", "II", "III" };

        dropDownClasse.AddOptions(opzioni);
        CambiaCategorie();
    }

    /// <summary>
    /// Keeps the count between 1 and 99 and enables or disables Più and Meno to match. The pressed
    /// button is identified by name, and any other caller falls to the final branch, which only
    /// clamps. For example, "98" with Più reaches the limit, so the text becomes "99" and Più is
    /// disabled.
    /// </summary>
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            valoreNumeroDiEsercizi.text = "1";
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if ((int.Parse(valoreNumeroDiEsercizi.text) + 1) >= 99)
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
            // The lower bound mirrors the upper one: "2" with Meno gives 1, so Meno itself is
            // disabled.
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
                valoreNumeroDiEsercizi.text = "1";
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
    /// The pressed category button's name becomes the category id and its label the shown name, and
    /// both go into the JSON when the run starts.
    /// </summary>
    public void CategoriaSelezionata()
    {
        bottoni.Play();
        buttonCategoria.name = eventi.currentSelectedGameObject.name;
        buttonCategoria.GetComponentInChildren<Text>().text =
            eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Builds the JSON by string concatenation with the same keys Awake reads. The values are
    /// dropdown indices, the count text and the category button's name and label.
    /// </summary>
    private void IniziaRunButtonClick()
    {
        GameObject g = new GameObject();
        g.AddComponent<Text>();
        g.GetComponent<Text>().text = "{\n" +
                                      "    \"prompt\": \"" + dropDownSuggerimento.value + "\"," +
                                      "\n" + "    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\"," +
                                      "\n" + "    \"ordinamento\": \"" + dropDownOrdinamento.value + "\"," + "\n" +
                                      "    \"categoria\": \"" + buttonCategoria.name + "\"," + "\n" +
                                      "    \"nomeCategoria\": \"" +
                                      buttonCategoria.GetComponentInChildren<Text>().text + "\"," + "\n" +
                                      "    \"classe\": \"" + dropDownClasse.value + "\"," + "\n" + "}";

        g.gameObject.name = "JsonParametri";
        // Only the instantiated copy is kept through the scene load, and its name is the one Awake
        // looks for.
        DontDestroyOnLoad(Instantiate(g));
        SceneManager.LoadScene("Reading-speaking");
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

    IEnumerator ApriPopUpCategoria()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popupCategoria.SetActive(true);
    }

    /// <summary>
    /// Closes only the first active popup in the order message, gesture, category, then always
    /// removes the overlay.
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
        else if (popupCategoria.activeSelf)
        {
            popupCategoria.SetActive(false);
        }

        ScurisciSfondo.Attiva(false);
    }

    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
    /// <summary>
    /// Static, so it survives scene changes; Awake shows it in a popup only when restoring saved
    /// parameters.
    /// </summary>
    public static string risultati;
}
