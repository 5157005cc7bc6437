using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using UnityEngine.EventSystems;
using RestSharp;
using TMPro;
using UnityEngine.Video;
using System.IO;

// lo script permette di selezionare tutte le impostazioni e personalizzarle per il gioco autonomie domestiche
public class GestoreAutonomie : MonoBehaviour
{
    #region Oggetti visibili nella Inspector
    // suono dei bottoni
    public AudioSource bottoni;
    // bottone per avviare il gioco dopo aver scelto il gioco da avviare e le sue impostazioni
    public Button iniziaButton;
    // bottoni per aumentare e diminuire il valore di numeroDiEsercizi;
    public Button numeroDiEserciziMeno;
    public Button numeroDiEserciziPiù;
    public Button infoLunghezzaDellaSequenzaButton;
    public Button infoSuggerimentiButton;
    // bottone per tornare indietro e selezionare un'altra funzione esecutiva
    public Button indietroButton;
    // bottone per ottenere le informazioni riguardanti la gesture
    public Button buttonInfoGesture;
    // bottone per ottenere le istruzioni di gioco
    public Button istruzioniButton;
    // menu a tendina contenente i filtri per il gioco selezionato
    public Dropdown dropdownLunghezzaDellaSequenza;
    // menu a tendina contenente le opzioni di suggerimento per il gioco selezionato
    public Dropdown dropDownSuggerimento;
    // campo di inserimento del valore del numero di esercizi che si vogliono scegliere
    public InputField valoreNumeroDiEsercizi;
    // pop up da aprire per mostrare informazioni, istruzioni e risultati
    public GameObject PopUp;
    // pop up da aprire per ottenere le informazioni sulla gesture
    public GameObject popUpGesture;
    // oggetto dell'oscuramento dello sfondo nel momento in cui viene aperto un pop up
    public Scurisci ScurisciSfondo;
    // video esplicativo del gioco selezionato dal menu a tendina
    public VideoPlayer video;
    #endregion
    // classe per effettuare la pressione di un bottono con il mouse anche con la tastiera
    EventSystem eventi;

    /// <summary>
    /// Set from outside this class before this scene loads. It is shown as the "Risultati" pop up
    /// only when a parameter object is also found, and it is cleared in that case so it is shown
    /// once.
    /// </summary>
    public static string risultati = null;

    // inizializzazione dell'interfaccia grafica di Configurazione
    private void Awake()
    {
        eventi = EventSystem.current;
        iniziaButton.onClick.AddListener(() => {
            IniziaRunButtonClick();
        });
        indietroButton.onClick.AddListener(() =>
        {
            StartCoroutine(Esci());
        });
        // collegamento dell'button per ottenere le informazioni sulla gesture con il relative pop up
        buttonInfoGesture.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopUpGesture());
        });
        // collegamento del button per chiudere i pop up con il rispettivo pop up
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(
            () =>
            {
                StartCoroutine(WaitChiudi());
            }
        );
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(
            () =>
            {
                StartCoroutine(WaitChiudi());
            }
        );

        // impostazioni di default
        GameObject json = GameObject.Find("JsonParametri(Clone)");
        // The parameter object exists only when returning from a game. It restores the last
        // settings; on a fresh entry the Inspector defaults stay.
        if (json != null)
        {
            // The stored values are quoted strings, so each is read back with int.Parse. A missing
            // key or a non-numeric value throws here and stops Awake.
            JObject info = JObject.Parse(json.GetComponent<Text>().text);
            dropDownSuggerimento.value = int.Parse(info["prompt"].ToString());
            valoreNumeroDiEsercizi.text = info["quantità"].ToString();
            dropdownLunghezzaDellaSequenza.value = int.Parse(info["difficoltà"].ToString());
            // Only the minus button is re-enabled here. The plus button is not disabled when the
            // restored value is 99.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            // It is destroyed so that the next launch does not find two clones with the same name.
            Destroy(json);
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
        // This runs whether or not settings were restored. It registers the info listeners once,
        // because Awake runs once per scene load.
        CambiaFiltriEdAnteprimaGioco();
    }

    // imposta le informazioni e l'anteprima del gioco
    void CambiaFiltriEdAnteprimaGioco()
    {
        infoSuggerimentiButton.onClick.AddListener(
            () => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, per ogni prova, gli oggetti target si illuminano.")); }
        );
        infoLunghezzaDellaSequenzaButton.onClick.AddListener(
            () => { StartCoroutine(ApriPopup("Informazioni", "Il numero di stimoli indica la quantità totale di oggetti (target e distrattori) presenti all’interno dello scenario. In questo modo viene aumentata la necessità del bambino di:\n1) scansionare lo scenario;\n2) differenziare target dai distrattori;\n3) categorizzare più oggetti;\n4) cambiare la sua risposta.")); }
        );
        istruzioniButton.onClick.AddListener(
            () => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito il bambino deve individuare gli oggetti che non appartengono a una delle stanze presenti nello scenario e collocarli nella stanza giusta. Il bambino dovrà esplorare le tre stanze presenti nello scenario (ogni stanza può essere visitata una sola volta), individuare gli oggetti che non appartengono a quella stanza e trascinarli nella stanza corretta.")); }
        );
        // This game has a single preview clip, read from StreamingAssets, whatever the dropdowns
        // hold.
        video.url = Path.Combine(Application.streamingAssetsPath, "Riordina.mp4");
    }

    // metodo per aumentare e decrementare il valore numeroDiEsercizi
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        // An empty field becomes 1 before any int.Parse, so clearing the field and pressing a
        // button does not throw.
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }
        // a seconda del button premuto viene incrementato o decrementato numeroDiEsercizi, se si arriva ad un limite viene disabilitato il button ed abilitato l'altro
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // The range is 1 to 99. Pressing plus at 98 gives 99 and disables plus in the same
            // click.
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();
            }
            if(numeroDiEserciziMeno.interactable == false)
            {
                numeroDiEserciziMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Pressing minus at 2 gives 1 and disables minus, so the value never goes below 1
            // through the buttons.
            if (int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) - 1).ToString();
            }
            if (numeroDiEserciziPiù.interactable == false)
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
            // Manual entry is clamped to 1..99, and both buttons are set to match the clamped
            // value. Non-numeric text still throws in int.Parse.
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if (numeroDiEserciziPiù.interactable == true)
                {
                    numeroDiEserciziPiù.interactable = false;
                }
                if (numeroDiEserciziMeno.interactable == false)
                {
                    numeroDiEserciziMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                if (numeroDiEserciziMeno.interactable == true)
                {
                    numeroDiEserciziMeno.interactable = false;
                }
                if (numeroDiEserciziPiù.interactable == false)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
            else
            {
                if (numeroDiEserciziMeno.interactable == false)
                {
                    numeroDiEserciziMeno.interactable = true;
                }
                if (numeroDiEserciziPiù.interactable == false)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
        }
    }

    // avvio del gioco
    private void IniziaRunButtonClick()
    {
        // creazione del json parametri con le informazioni utili per la scena del gioco
        GameObject jsonParametri = new GameObject();
        jsonParametri.AddComponent<Text>();
        // The JSON is built by hand. Each value is quoted as a string, and the next Awake expects
        // exactly that. The game name is fixed because this screen serves only one game.
        jsonParametri.GetComponent<Text>().text = "{\n    \"difficoltà\": \"" + dropdownLunghezzaDellaSequenza.value + "\",\n" + "    \"prompt\": \"" + dropDownSuggerimento.value + "\",\n" + "    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n" + "    \"valueDropDownGiocoScelto\": \"Riordina\"" + "\n}";
        jsonParametri.name = "JsonParametri";
        // il json parametri verrà mantenuto dopo il caricamento della scena
        DontDestroyOnLoad(Instantiate(jsonParametri));
        // avvia il gioco selezionato
        SceneManager.LoadScene("Riordina");
    }

    IEnumerator ApriPopup(string titolo, string testo)
    {
        // The short delay lets the button sound and click finish before the pop up covers the
        // screen.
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

    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        // Only one pop up is closed per call, the general one first. Both close buttons share this
        // coroutine.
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
        SceneManager.LoadScene("AbilitàStrumentali");
    }
}
