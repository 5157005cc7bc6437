using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using UnityEngine.EventSystems;
using System.IO;
using UnityEngine.Video;

// lo script permette di selezionare tutte le impostazioni e personalizzarle per un gioco
public class GestoreFunzioneEsecutiva : MonoBehaviour
{
    #region Oggetti visibili nella Inspector
    public AudioSource bottoni;
    // bottone per avviare il gioco dopo aver scelto il gioco da avviare e le sue impostazioni
    public Button iniziaButton;
    // bottoni per aumentare o diminuire il valore di numeroDiEsercizi
    public Button numeroDiEserciziMeno;
    public Button numeroDiEserciziPiù;
    public Button infoLunghezzaDellaSequenzaButton;
    public Button infoSuggerimentiButton;
    // bottone per tornare indietro e selezionare una funzione esecutiva
    public Button indietroButton;
    // bottone per ottenere le informazioni sulla gesture
    public Button buttonInfoGesture;
    // bottone per ottenere le istruzioni di gioco
    public Button istruzioniButton;
    // menu a tendina con i filtri del gioco selezionato
    public Dropdown dropdownLunghezzaDellaSequenza;
    // menu a tendina con i suggerimenti del gioco selezionato
    public Dropdown dropDownSuggerimento;
    // menu a tendina con i giochi utili per la funzione esecutiva
    public Dropdown dropDownListaGiochi;
    // campo di inserimento del numero di esercizi che verranno eseguiti
    public InputField valoreNumeroDiEsercizi;
    // pop up da aprire per mostrare informazioni, istruzioni e risultati
    public GameObject PopUp;
    // pop up da aprire per ottenere le informazioni sulla gesture
    public GameObject popUpGesture;
    // testo con il titolo della funzione esecutiva scelta
    public Text titoloFunzioneEsecutiva;
    // oggetto dell'oscuramento dello sfondo nel momento in cui viene aperto un pop up
    public Scurisci ScurisciSfondo;
    // video esplicativo del gioco selezionato dal menu a tendina
    public VideoPlayer video;
    #endregion
    // classe per effettuare la pressione di un bottono con il mouse anche con la tastiera
    EventSystem eventi;

    /// <summary>
    /// Set from outside this class. It is shown once as "Risultati" when returning from a game with
    /// a parameter object present, then cleared.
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
        // modifica dei filtri
        dropDownListaGiochi.onValueChanged.AddListener((indice) => {
            CambiaFiltriEdAnteprimaGioco();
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
        // cambiare testo a seconda del gioco selezionato
        titoloFunzioneEsecutiva.text = GestoreAbilitàStrumentali.ultimoPannelloScelto;
        // aggiunta dei giochi nel menu a tendina relativi gioco selezionato
        List<string> nomiFunzioniEsecutive = new List<string>();
        if (titoloFunzioneEsecutiva.text == "Memoria di lavoro")
        {
            nomiFunzioniEsecutive.Add("Ninja");
            nomiFunzioniEsecutive.Add("Plane");
        }
        else if (titoloFunzioneEsecutiva.text == "Attenzione")
        {
            nomiFunzioniEsecutive.Add("Snowman");
            nomiFunzioniEsecutive.Add("Sweets");
        }
        // The options must be added before the saved "valueDropDownGiocoScelto" index is restored
        // below, or the index would refer to a missing option.
        dropDownListaGiochi.AddOptions(nomiFunzioniEsecutive);

        // This call is needed even without saved settings, because onValueChanged does not fire
        // for the initial value 0. Without it the filters, info texts and video would be empty,
        // and the saved difficulty of the first game could not be restored below.
        CambiaFiltriEdAnteprimaGioco();

        // impostazioni di default
        GameObject json = GameObject.Find("JsonParametri(Clone)");
        // This is present only when coming back from a game. It restores the previous choices so
        // the user can repeat or adjust them.
        if(json != null)
        {
            JObject info = JObject.Parse(json.GetComponent<Text>().text);
            dropDownSuggerimento.value = int.Parse(info["prompt"].ToString());
            valoreNumeroDiEsercizi.text = info["quantità"].ToString();
            // Setting the game dropdown to another value fires onValueChanged, which rebuilds the
            // difficulty options. That is why difficulty is restored after it and not before.
            dropDownListaGiochi.value = int.Parse(info["valueDropDownGiocoScelto"].ToString());
            // The difficulty index is valid only for the rebuilt list of four options, so values 0
            // to 3 apply.
            dropdownLunghezzaDellaSequenza.value = int.Parse(info["difficoltà"].ToString());
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            // The clone is removed so that one stays alive per launch and the Find on the next
            // return is unambiguous.
            Destroy(json);
            if(risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
        }
    }

    // modifica i filtri a seconda del gioco selezionato
    void CambiaFiltriEdAnteprimaGioco()
    {
        // Options and info listeners are reset on every game change. Without this, options would
        // pile up, and one click would open every previously registered pop up, the last one shown
        // on top.
        dropdownLunghezzaDellaSequenza.options.Clear();
        infoSuggerimentiButton.onClick.RemoveAllListeners();
        infoLunghezzaDellaSequenzaButton.onClick.RemoveAllListeners();
        istruzioniButton.onClick.RemoveAllListeners();
        List<string> filtriDaAggiungere = new List<string>();
        // The game is picked by comparing display text. The strings must match those added in
        // Awake and the scene names loaded in IniziaRunButtonClick.
        if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Snowman")
        {
            // The four values are shown labels. Only the chosen index, 0 to 3, is sent to the
            // game, so reordering these changes what each saved index means.
            List<string> options = new List<string> { "20", "28", "40", "57" };
            filtriDaAggiungere = options;
            // The dropdown's label is its parent's first child, and it is retitled for each game.
            dropdownLunghezzaDellaSequenza.transform.parent.GetChild(0).GetComponent<Text>().text = "Numero di distrattori";
            infoSuggerimentiButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova è possibile ridurre il numero di distrattori.")); }
            );
            infoLunghezzaDellaSequenzaButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "Il numero di distrattori indica la quantità di oggetti che il bambino dovrà ignorare all'interno dello scenario. Questo, modula la difficoltà del compito ovvero il carico sui processi attentivi\u00A0selettivi.")); }
            );
            istruzioniButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito vengono mostrati dei pupazzi di neve posizionati su degli scaffali. Solo ad un giocattolo manca un elemento (target). Lo scopo è trascinare il pupazzo rotto all'interno\u00A0della\u00A0scatola.")); }
            );
        }
        else if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Sweets")
        {
            List<string> options = new List<string> { "25", "32", "50", "70" };
            filtriDaAggiungere = options;
            dropdownLunghezzaDellaSequenza.transform.parent.GetChild(0).GetComponent<Text>().text = "Numero di stimoli";
            infoSuggerimentiButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova è possibile ridurre il numero di distrattori.")); }
            );
            infoLunghezzaDellaSequenzaButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "Il numero di stimoli indica il numero di target e distrattori presenti all'interno dello scenario. Questo, modula la difficoltà del compito ovvero il carico sui processi attentitivi\u00A0selettivi.")); }
            );
            istruzioniButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito viene mostrata una matrice di stimoli target e distrattori. Lo scopo è trascinare gli oggetti target (pensati dal bambino) all'interno\u00A0della\u00A0busta.")); }
            );
        }
        else if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Ninja")
        {
            List<string> options = new List<string> { "2", "3", "4", "6" };
            filtriDaAggiungere = options;
            dropdownLunghezzaDellaSequenza.transform.parent.GetChild(0).GetComponent<Text>().text = "Lunghezza della sequenza";
            infoSuggerimentiButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova è possibile ridurre tutti i distrattori.")); }
            );
            infoLunghezzaDellaSequenzaButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "La lunghezza della sequenza indica il numero di piattaforme sulle quali salterà il ninja. Questa modula la difficoltà del compito ovvero il carico della memoria di lavoro.")); }
            );
            istruzioniButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito venogno mostrati un ninja e delle piataforme. Lo scopo è memorizzare il percorso fatto dal ninja e ripeterlo al contrario (cliccando sulle piattaforme).")); }
            );
        }
        else if (dropDownListaGiochi.options[dropDownListaGiochi.value].text == "Plane")
        {
            List<string> options = new List<string> { "3", "5", "6", "8" };
            filtriDaAggiungere = options;
            dropdownLunghezzaDellaSequenza.transform.parent.GetChild(0).GetComponent<Text>().text = "Lunghezza della sequenza";
            infoSuggerimentiButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova è possibile ridurre il numero di distrattori.")); }
            );
            infoLunghezzaDellaSequenzaButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Informazioni", "La lunghezza della sequenza indica il numero di aerei che compariranno. Questa modula la difficoltà del compito ovvero il carico della memoria di lavoro.")); }
            );
            istruzioniButton.onClick.AddListener(
                () => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito viene mostrata una sequenza di aerei con striscioni colorati. Successivamente comparirà una mongolfiera con un numero e delle casette colorate. Lo scopo è indicare la casetta avente lo stesso colore dello striscione comparso nella posizione mostrata dalla mongolfiera (es. se la sequenza è blu, rosso, giallo e sulla mongolfiera compare il numero 3, la casetta da scegliere sarà quella gialla).")); }
            );
        }
        // If no name matched, an empty list is added and the difficulty dropdown stays empty.
        dropdownLunghezzaDellaSequenza.AddOptions(filtriDaAggiungere);
        // The video file must be named after the game, for example "Snowman.mp4", in
        // StreamingAssets.
        video.url = Path.Combine(Application.streamingAssetsPath, dropDownListaGiochi.options[dropDownListaGiochi.value].text + ".mp4");
    }

    // metodo per aumentare e decrementare il valore numeroDiEsercizi
    public void CambiaNumeroDiEsercizi()
    {
        bottoni.Play();
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }
        // a seconda del button premuto viene incrementato o decrementato numeroDiEsercizi, se si arriva ad un limite viene disabilitato il button ed abilitato l'altro
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // The allowed range is 1 to 99. The button that was pressed is disabled when the limit
            // is reached, and the opposite button is always re-enabled.
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();
            }
            if (numeroDiEserciziMeno.interactable == false)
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
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) - 1).ToString();
            }
            if (numeroDiEserciziPiù.interactable == false)
            {
                numeroDiEserciziPiù.interactable = true;
            }
        }
        else
        {
            // For calls not coming from the two buttons, such as manual entry, the value is only
            // clamped and the button states are synced.
            if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }
            // For example, typing 150 becomes 99 with plus disabled, and typing 0 becomes 1 with
            // minus disabled.
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if(numeroDiEserciziPiù.interactable == true)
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
        // Here the game is saved as its dropdown index, while the other screen saves a name. Awake
        // reads it back with int.Parse, so it must stay numeric.
        jsonParametri.GetComponent<Text>().text = "{\n    \"difficoltà\": \"" + dropdownLunghezzaDellaSequenza.value + "\",\n" + "    \"prompt\": \"" + dropDownSuggerimento.value + "\",\n" + "    \"quantità\": \"" + valoreNumeroDiEsercizi.text + "\",\n" + "    \"valueDropDownGiocoScelto\": \"" + dropDownListaGiochi.value + "\"" + "\n}";
        jsonParametri.name = "JsonParametri";
        // il json parametri verrà mantenuto dopo il caricamento della scena
        DontDestroyOnLoad(Instantiate(jsonParametri));
        // avvia il gioco selezionato
        SceneManager.LoadScene(dropDownListaGiochi.options[dropDownListaGiochi.value].text);
    }

    IEnumerator ApriPopup(string titolo, string testo)
    {
        // The short delay lets the click sound play before the pop up opens.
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
        // A longer wait is used on close. If both pop ups are open, only the general one is
        // hidden, yet the background darkening is still removed.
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
        // Going back always returns to the same selection scene, whichever game was chosen.
        SceneManager.LoadScene("AbilitàStrumentali");
    }
}
