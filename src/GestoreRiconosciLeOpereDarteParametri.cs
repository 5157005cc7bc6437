/*
 * Runs the settings screen for the artwork-to-epoch exercise. It wires the buttons and dropdowns,
 * restores earlier choices from a carried-over "JsonParametri(Clone)" Text object, and on start
 * writes the current choices into a new such object before loading the exercise scene. Epoch
 * choices have no separate store: an entry counts as chosen when its child-1 Image has the color
 * Color32(255,146,3,255), and the restore code, CambiaClasse, EpocaSelezionata and WaitChiudi all
 * read or write that color. The popup child at index dropDownClasse.value + 1 is the group of
 * entries in use. The number of works is kept as text in the input field, clamped to 3–9, with the
 * plus and minus buttons disabled at the limits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class GestoreRiconosciLeOpereDarteParametri : MonoBehaviour
{
    public AudioSource bottoni;
    public Button iniziaButton,
        infoSuggerimentiButton,
        indietroButton,
        buttonInfoGesture,
        istruzioniButton,
        buttonEpoca,
        numeroDiEserciziMeno,
        numeroDiEserciziPiù;
    public Dropdown dropDownSuggerimento,
        dropDownClasse;
    public InputField valoreNumeroDiOpere;
    public GameObject PopUp, popUpGesture, popupEpoca;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;
    private EventSystem eventi;
    /// <summary>
    /// Being static, this value outlives scene loads; Awake shows a non-null value once in the info
    /// popup and then resets it to null, but only when a parameters object was found.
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
        buttonEpoca.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopUpCategoria());
        });
        dropDownClasse.onValueChanged.AddListener((a) =>
        {
            CambiaClasse();
        });
        // Each popup's close button is expected at child 0, then child 1. All three route to
        // WaitChiudi, which works out which popup to close by checking which one is active.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });
        popupEpoca.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });
        infoSuggerimentiButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, verrà resa non selezionabile una delle tre epoche artistiche"));
        });
        istruzioniButton.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito verrà richiesto di collocare le opere d'arte nell'epoca artistica corretta."));
        });
        video.url = Path.Combine(Application.streamingAssetsPath, "RiconosciLeOpereDarte.mp4");
        // IniziaRunButtonClick leaves this object behind with DontDestroyOnLoad, and Instantiate
        // adds the "(Clone)" suffix, hence the name used here. When it is absent, every control
        // keeps its scene default.
        GameObject jsonParams = GameObject.Find("JsonParametri(Clone)");
        if (jsonParams != null)
        {
            // The keys prompt, classe, opere and epoca are those written by IniziaRunButtonClick.
            // prompt and classe go through int.Parse, so they must hold plain integers.
            JObject item = JObject.Parse(jsonParams.GetComponent<Text>().text);
            dropDownSuggerimento.value = int.Parse(item["prompt"].ToString());
            dropDownClasse.value = int.Parse(item["classe"].ToString());
            valoreNumeroDiOpere.text = item["opere"].ToString();
            buttonEpoca.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = item["epoca"].ToString();
            // Highlights every entry of the restored class group whose label occurs in the saved
            // comma-separated epoch string, and dims the rest. Contains is a substring test, so a
            // label that is contained in another saved label also counts as a match.
            Transform tranform = popupEpoca.transform.GetChild(dropDownClasse.value + 1);
            for (int i = 0; i < tranform.childCount; i++)
            {
                for (int j = 0; j < tranform.GetChild(i).childCount; j++)
                {
                    if (item["epoca"].ToString().Contains(tranform.GetChild(i).GetChild(j).GetChild(2).GetComponent<Text>().text))
                        tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                    else
                        tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                }
            }
            // Destroying the object once it has been read means that only the copy made by the
            // next start will exist.
            Destroy(jsonParams);
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
            // Clamps the restored count. For example, "12" becomes "9" with plus disabled and
            // minus enabled, and "2" becomes "3" with minus disabled. Values from 4 to 8 leave
            // both buttons as the scene set them.
            if (int.Parse(valoreNumeroDiOpere.text) >= 9)
            {
                valoreNumeroDiOpere.text = "9";
                numeroDiEserciziPiù.interactable = false;
                numeroDiEserciziMeno.interactable = true;
            }
            else if (int.Parse(valoreNumeroDiOpere.text) <= 3)
            {
                valoreNumeroDiOpere.text = "3";
                numeroDiEserciziMeno.interactable = false;
                numeroDiEserciziPiù.interactable = true;
            }
        }
    }

    /// <summary>
    /// Called on every class change. In the newly chosen group, entries in the first row (child 0)
    /// are highlighted and entries in later rows are dimmed, which makes the first row the default
    /// selection.
    /// </summary>
    public void CambiaClasse()
    {
        Transform tranform = popupEpoca.transform.GetChild(dropDownClasse.value + 1);
        for (int i = 0; i < tranform.childCount; i++)
        {
            for (int j = 0; j < tranform.GetChild(i).childCount; j++)
            {
                if (i == 0 && tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color != new Color32(255, 146, 3, 255))
                    tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                else if (i != 0 && tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
                    tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            }
        }
        if (dropDownClasse.value == 0)
        {
            buttonEpoca.GetComponentInChildren<TextMeshProUGUI>().text = "Etrusca, Greca, Mesopotamica";
        }
        else if (dropDownClasse.value == 1)
        {
            buttonEpoca.GetComponentInChildren<TextMeshProUGUI>().text = "Etrusca, Greca, Mesopotamica";
        }
        else
        {
            buttonEpoca.GetComponentInChildren<TextMeshProUGUI>().text = "Etrusca, Greca, Mesopotamica";
        }
        // Popup children 1 to 3 hold the class groups. All three are hidden, then only the group
        // for the current class is shown. The counter is set to "3/3" directly instead of being
        // counted.
        for (int i = 1; i <= 3; i++)
        {
            popupEpoca.transform.GetChild(i).gameObject.SetActive(false);
        }
        popupEpoca.transform.GetChild(dropDownClasse.value + 1).gameObject.SetActive(true);
        buttonEpoca.transform.parent.GetChild(0).GetComponent<Text>().text = "Epoca (3/3)";
    }

    /// <summary>
    /// Finds out which control fired from the name of the currently selected UI object. "Più" steps
    /// up, "Meno" steps down, and anything else only re-clamps the typed value. Empty text is
    /// treated as 3 first. For example, at 8 a press on Più gives 8+1 ≥ 9, so the text becomes "9"
    /// and Più is disabled.
    /// </summary>
    public void CambiaNumeroDiOpere()
    {
        bottoni.Play();
        if (string.IsNullOrEmpty(valoreNumeroDiOpere.text))
        {
            valoreNumeroDiOpere.text = "3";
        }
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(valoreNumeroDiOpere.text) + 1 >= 9)
            {
                valoreNumeroDiOpere.text = "9";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiOpere.text = (int.Parse(valoreNumeroDiOpere.text) + 1).ToString();
            }
            // After any change, the opposite button is re-enabled, so stepping down from 9 makes
            // Più usable again.
            if (numeroDiEserciziMeno.interactable == false)
                numeroDiEserciziMeno.interactable = true;
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // At 4, Meno gives 4-1 ≤ 3, so the text becomes "3" and Meno itself is disabled.
            if (int.Parse(valoreNumeroDiOpere.text) - 1 <= 3)
            {
                valoreNumeroDiOpere.text = "3";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiOpere.text = (int.Parse(valoreNumeroDiOpere.text) - 1).ToString();
            }
            if (numeroDiEserciziPiù.interactable == false)
                numeroDiEserciziPiù.interactable = true;
        }
        else
        {
            if (string.IsNullOrEmpty(valoreNumeroDiOpere.text))
            {
                valoreNumeroDiOpere.text = "3";
            }
            // Applies the same 3–9 rule as Awake to a value typed into the field. In the middle of
            // the range, both buttons are enabled.
            if (int.Parse(valoreNumeroDiOpere.text) >= 9)
            {
                valoreNumeroDiOpere.text = "9";
                if (numeroDiEserciziPiù.interactable != false)
                    numeroDiEserciziPiù.interactable = false;
                if (numeroDiEserciziMeno.interactable == false)
                    numeroDiEserciziMeno.interactable = true;
            }
            else if (int.Parse(valoreNumeroDiOpere.text) <= 3)
            {
                valoreNumeroDiOpere.text = "3";
                if (numeroDiEserciziMeno.interactable != false)
                    numeroDiEserciziMeno.interactable = false;
                if (numeroDiEserciziPiù.interactable == false)
                    numeroDiEserciziPiù.interactable = true;
            }
            else
            {
                if (numeroDiEserciziMeno.interactable == false)
                    numeroDiEserciziMeno.interactable = true;
                if (numeroDiEserciziPiù.interactable == false)
                    numeroDiEserciziPiù.interactable = true;
            }
        }
    }

    /// <summary>
    /// Toggles the clicked entry between the highlight and dim colors, then recounts the
    /// highlighted entries in the current group to update the "Epoca (n/3)" label. Nothing caps the
    /// count at three. Any other count leaves a button label that IniziaRunButtonClick rejects once
    /// WaitChiudi has rebuilt it.
    /// </summary>
    public void EpocaSelezionata()
    {
        if (EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
        {
            EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            bottoni.Play();
        }
        else
        {
            EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
            bottoni.Play();
        }
        int conto = 0;
        Transform transform = popupEpoca.transform.GetChild(dropDownClasse.value + 1);
        for (int i = 0; i < transform.childCount; i++)
        {
            for (int j = 0; j < transform.GetChild(i).childCount; j++)
            {
                if (transform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
                {
                    conto++;
                }
            }
        }
        buttonEpoca.transform.parent.GetChild(0).GetComponent<Text>().text = "Epoca (" + conto.ToString() + "/3)";
    }

    /// <summary>
    /// The exercise starts only when the button label, as rebuilt by WaitChiudi, splits on ", "
    /// into exactly three names. Otherwise a warning popup is shown.
    /// </summary>
    private void IniziaRunButtonClick()
    {
        if (buttonEpoca.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text.Split(", ").Length == 3)
        {
            // The settings are written as JSON-style text into a new Text object. In the verbatim
            // interpolated string, doubled braces and doubled quotes stand for single ones.
            // Instantiate makes the copy that Awake later finds by name, and DontDestroyOnLoad
            // keeps that copy through the scene load.
            GameObject a = new();
            a.AddComponent<Text>();
            a.GetComponent<Text>().text =
    $@"{{
    ""prompt"": ""{dropDownSuggerimento.value.ToString()}"",
    ""epoca"": ""{buttonEpoca.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text}"",
    ""opere"": ""{valoreNumeroDiOpere.text}"",
    ""classe"": ""{dropDownClasse.value.ToString()}"",
}}";
            a.gameObject.name = "JsonParametri";
            DontDestroyOnLoad(Instantiate(a));
            SceneManager.LoadScene("RiconosciLeOpereDarte");
        }
        else
        {
            StartCoroutine(ApriPopup("Attenzione", "Seleziona 3 epoche prima di iniziare."));
        }
    }

    /// <summary>
    /// After 0.05 s, fills the title (child 0, then child 0) and the body text (child 1), darkens
    /// the background and shows the shared info popup.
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
        popupEpoca.SetActive(true);
    }

    /// <summary>
    /// Closes only the first active popup, checked in the order info, gesture, epoch. The
    /// background is un-darkened in every case.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        if (PopUp.activeSelf)
            PopUp.SetActive(false);
        else if (popUpGesture.activeSelf)
            popUpGesture.SetActive(false);
        else if (popupEpoca.activeSelf)
        {
            popupEpoca.SetActive(false);
            // Rebuilds the button label from the highlighted entries, in row-then-column order.
            // text[0..^2] drops the trailing ", ", so "Etrusca, Greca, " becomes "Etrusca, Greca".
            // With no entries chosen, the label becomes empty.
            string text = "";
            Transform tranform = popupEpoca.transform.GetChild(dropDownClasse.value + 1);
            for (int i = 0; i < tranform.childCount; i++)
            {
                for (int j = 0; j < tranform.GetChild(i).childCount; j++)
                {
                    if (tranform.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
                    {
                        text += tranform.GetChild(i).GetChild(j).GetChild(2).GetComponent<Text>().text + ", ";
                    }
                }
            }
            if (text.Length > 0)
                buttonEpoca.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = text[0..^2];
            else
                buttonEpoca.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "";
            popupEpoca.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// After a 0.05 s pause, leaves for the DisciplineScolastiche scene without saving any
    /// settings.
    /// </summary>
    private IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
