/*
 * Runs a hangman word game in two panels: a filter panel that builds and previews a word list, and
 * a play panel that reveals letters as keyboard buttons are pressed. GeneraLista filters the rows
 * of GestoreInterfaccia.tabella into listaSupporto. The first visible children of
 * contenitoreParole stay index-aligned with that list, and each child stores its prefill count in
 * its GameObject name. ApriScenaImpiccato copies the shown words into listaImpiccato, and
 * LetteraScelta, DaiSuggerimento, DecrementaVita and ProssimaParola step through them while
 * filling per-word payload lists. After the last word, AnimazioneFinale returns to the filter
 * panel, then PostTE and PostDE send the session, offering a retry popup when a request fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using RestSharp;
using Newtonsoft.Json.Linq;
using System.Linq;


// Classe che definisce il gioco Impiccato, con tutti i vari punti di riferimento
public class GestoreImpiccato : MonoBehaviour
{
    public TextAsset testo ;
    
    // PANNELLO FILTRI
    [Tooltip("Assegnare i riferimenti delle tre TMP delle label alto della tastiera")]
    public TextMeshProUGUI[] parolaMostrata;

    /// <summary>
    /// GeneraLista keeps only rows whose numero_lettere is at most this number.
    /// CambiaNumeroDiLettere edits the Text at child 1 of the pressed button's parent, so that Text
    /// is expected to be this one.
    /// </summary>
    [Tooltip("Assegnare il riferimento del campo di testo del valore A (valore massimo delle lettere)")]
    public Text valoreA;
    /// <summary>
    /// GeneraLista keeps only rows whose numero_lettere is at least this number.
    /// CambiaNumeroDiLettere stops lowering it once it reads 3.
    /// </summary>
    [Tooltip("Assegnare il riferimento del campo di testo del valore Da (valore minimo delle lettere)")]
    public Text valoreDa;
    /// <summary>
    /// Number of words to play, kept between 1 and 99 by CambiaNumeroDiParole and
    /// AggiornaNumeroDaInputField. The 99 bound matches the 99 preview children that those methods
    /// index in contenitoreParole.
    /// </summary>
    [Tooltip("Assegnare il riferimento del numero delle parole da far indovinare")]
    public InputField valoreNumeroDiParole;
    /// <summary>
    /// Allowed mistakes per word, kept between 1 and 21. Its text is copied into the lives counter
    /// of UIVite at the start of every word.
    /// </summary>
    [Tooltip("Assegnare il riferimento del numero degli errori concessi")]
    public InputField valoreNumeroDiErrori;
    /// <summary>
    /// Hints for the whole session, kept between 0 and 99. Its text is copied once into the
    /// UISuggerimenti counter when the game opens.
    /// </summary>
    [Tooltip("Assegnare il riferimento del numero di suggerimenti concessi")]
    public InputField valoreNumeroDiSuggerimenti;
    /// <summary>
    /// Cutoff, kept between 0 and the word count. AnimazioneFinale compares it with paroleCorrette
    /// to choose the success or the failure animation.
    /// </summary>
    [Tooltip("Assegnare il riferimento del numero di suggerimenti concessi")]
    public InputField valoreNumeroDiCutoff;
    /// <summary>
    /// CambiaNumeroDiParole tells these buttons apart by the selected object's name ("Più" or
    /// "Meno"). These references are only used to toggle interactable at the 1 and 99 bounds.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone (-) della scelta del numero delle parole")]
    public Button numeroDiParoleMeno;
    [Tooltip("Assegnare il riferimento del bottone (+) della scelta del numero delle parole")]
    public Button numeroDiParolePiù;
    /// <summary>
    /// Like the word-count buttons, these are recognised by the names "Più" and "Meno", here inside
    /// CambiaNumeroDiErrori.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone (-) del numero degli errori concessi")]
    public Button numeroDiErroriMeno;
    [Tooltip("Assegnare il riferimento del bottone (+) del numero degli errori concessi")]
    public Button numeroDiErroriPiù;
    /// <summary>
    /// Recognised by the names "Più" and "Meno" in CambiaNumeroDiSuggerimenti. Meno is disabled at
    /// 0 and Più at 99.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone (-) del numero di suggerimenti concessi")]
    public Button numeroDiSuggerimentiMeno;
    [Tooltip("Assegnare il riferimento del bottone (+) del numero di suggerimenti concessi")]
    public Button numeroDiSuggerimentiPiù;
    /// <summary>
    /// CambiaNumeroDiCutoff recognises these by the names "PiùCutoff" and "MenoCutoff". Changes to
    /// the word count and deletions also re-enable or disable them.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone (-) del valore minimo di lettere")]
    public Button numeroDiCutoffMeno;
    [Tooltip("Assegnare il riferimento del bottone (+) del valore minimo di lettere")]
    public Button numeroDiCutoffPiù;
    /// <summary>
    /// CambiaNumeroDiLettere recognises the four letter-range buttons by the names PiùDa, MenoDa,
    /// PiùA and MenoA. It disables DaPiù and AMeno together whenever the two values become equal,
    /// so Da never passes A.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone (-) del valore minimo di lettere")]
    public Button valoreDaMeno;
    [Tooltip("Assegnare il riferimento del bottone (-) del valore massimo di lettere")]
    public Button valoreAMeno;
    [Tooltip("Assegnare il riferimento del bottone (+) del valore minimo di lettere")]
    public Button valoreDaPiù;
    [Tooltip("Assegnare il riferimento del bottone (+) del valore massimo di lettere")]
    public Button valoreAPiù;
    /// <summary>
    /// Both info buttons only open the shared PopUp through ApriPopup with a fixed title and text.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone che attiva il popup informazioni sulla cutoff")]
    public Button infoCutoffButton;
    [Tooltip("Assegnare il riferimento del bottone che attiva il popup informazioni sulla precompilazione")]
    public Button infoPrecompilaButton;

    /// <summary>
    /// Starts IniziaImpiccato, which refuses to start when the filtered list is empty.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone del gioco di inizio partita impiccato")]
    public Button iniziaButton;
    /// <summary>
    /// Reruns GeneraLista. It is disabled whenever every word in listaSupporto is already shown,
    /// because no spare word is left.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone per l'ordine casuale delle parole")]
    public Button shuffleButton;

    //PANNELLO IMPICCATO
    [Tooltip("Assegnare il riferimento di tutti i bottoni della tastiera")]
    public Button[] tasti;

    /// <summary>
    /// Shared message popup. Child 0/child 0 holds the title Text, child 1 the body Text, and child
    /// 0/child 1 the close button wired in Awake.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello delle informazioni di IA")]
    public GameObject PopUp;

    /// <summary>
    /// Only one of the two panels is active at a time: IniziaImpiccato switches to the game, and
    /// ResetScena switches back.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello di scelta dei filtri di IA")]
    public GameObject scenaFiltri;
    [Tooltip("Assegnare il riferimento del pannello del gioco dell'impiccato di IA")]
    public GameObject scenaImpiccato;

    /// <summary>
    /// Stelle and Pianeta are activated when the game opens and play their end animations in
    /// AnimazioneFinale.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello delle stelle di IA")]
    public GameObject Stelle;
    [Tooltip("Assegnare il riferimento del pannello del pianeta di IA")]
    public GameObject Pianeta;
    /// <summary>
    /// Tastiera has an Animation clip "ApparizioneTastiera". It is shown by playing the clip
    /// forward from time 0 and hidden by playing it backwards from its length.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello della tastiera di IA")]
    public GameObject Tastiera;
    /// <summary>
    /// Its child Text holds the remaining lives as a plain number, which DecrementaVita parses. Its
    /// Image sprite changes to the lost-word sprites and is restored by name check.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello in alto sinistra nella scena dell'impiccato")]
    public GameObject UIVite;
    /// <summary>
    /// UISuggerimenti is itself a Button, and its child Text holds the hints left, parsed and
    /// decremented by DaiSuggerimento.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello in basso sinistra nella scena dell'impiccato")]
    public GameObject UISuggerimenti;
    /// <summary>
    /// Child 0 carries the fill Image that Update eases toward posizione, and an AudioSource played
    /// on every solved word.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello in basso destra nella scena dell'impiccato")]
    public GameObject UIBarraEnergia;
    /// <summary>
    /// Its children are the letter slots in order; DaiSuggerimento reads slot text by child index
    /// and ResizeWidhtParola sets its width.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello della parola da indovinare di IA")]
    public GameObject UIParola;
    /// <summary>
    /// Exactly one of mostraButton and nascondiButton is active. While mostraButton is active,
    /// AssegnaParola masks the preview words with '#'.
    /// </summary>
    [Tooltip("Assegnare il riferimento del bottone per mostrare le lettere della parola nascoste nella scena dell'impiccato")]
    public GameObject mostraButton;
    [Tooltip("Assegnare il riferimento del bottone per nascondere le lettere della parola mostrate nella scena dell'impiccato")]
    public GameObject nascondiButton;

    /// <summary>
    /// Loading panel, shown while PostTE or PostDE wait for a response.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello del caricamento")]
    public GameObject caricamento;
    /// <summary>
    /// Child 2 is the retry button, rewired by ApriPopupRiprova for each failure. Child 0/child 1
    /// gives up and shows the results without resending.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello di riprova")]
    public GameObject popUpRiprova;
    
    // PANNELLO SCELTA PAROLA
    [Tooltip("Assegnare il riferimento del campo a tendina della classe grammaticale")]
    public Dropdown campoClasseGrammaticale;
    /// <summary>
    /// Value 0 means no filter. Any other value filters rows whose frequenza equals the dropdown's
    /// caption in lower case, so captions must match the table's values.
    /// </summary>
    [Tooltip("Assegnare il riferimento del campo a tendina della frequenza")]
    public Dropdown campoFrequenza;
    /// <summary>
    /// Value 0 disables prefill, value 1 prefills letters from the start of the word, and any other
    /// value prefills them from the end, as AssegnaParola and the game setup read it.
    /// </summary>
    [Tooltip("Assegnare il riferimento del campo a tendina della precompila")]
    public Dropdown campoPrecompila;

    /// <summary>
    /// Needs at least 99 word children. Child i previews listaSupporto[i], and the visible children
    /// always come first. Each child's name stores its prefill count; its children are 0 text, 1
    /// minus, 2 plus, 3 change and 4 delete.
    /// </summary>
    [Tooltip("Assegnare il riferimento del contenitore delle parole")]
    public Transform contenitoreParole;
    /// <summary>
    /// Child 0 is the header Text written by AdattaNumeroDiParole as "Parole (shown/requested)".
    /// </summary>
    [Tooltip("Assegnare il riferimento del contenitore delle parole")]
    public Transform listaDiParole;
    /// <summary>
    /// Filtered rows. The first min(Count, word count) are previewed and later played, and the rest
    /// are spares that CambiaElemento swaps in.
    /// </summary>
    List<Tabella.Riga> listaSupporto;
    /// <summary>
    /// Captured in Awake. Setting enabled to false stops all UI input, which the coroutines use to
    /// block clicks during short waits and animations.
    /// </summary>
    EventSystem eventi;

    /// <summary>
    /// Played for filter buttons and for each correct letter.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello della tastiera di IA")]
    public AudioSource bottoni;
    [Tooltip("Assegnare il riferimento del pannello della tastiera di IA")]
    public AudioSource audioSuggerimento;
    /// <summary>
    /// Played for a wrong letter and for a hint request with no hints left.
    /// </summary>
    [Tooltip("Assegnare il riferimento del pannello della tastiera di IA")]
    public AudioSource audioErrato;

    /// <summary>
    /// Attiva(true) darkens the background whenever a popup opens, and Attiva(false) clears it when
    /// the popup closes.
    /// </summary>
    [Tooltip("Assegnare il riferimento dello script che scurisce lo sfondo")]
    public Scurisci ScurisciSfondo;

    // Variabili dati 
    public int indiceParolaAttuale;
    /// <summary>
    /// Revealed letters of the current word, prefilled ones included. The word is solved when this
    /// equals the word length.
    /// </summary>
    public int lettereTrovate;

    /// <summary>
    /// Counted over the whole session, compared with the cutoff at the end, shown in the results,
    /// then reset to 0.
    /// </summary>
    public int paroleCorrette;
    /// <summary>
    /// Incremented when a word is lost and reset together with the other counters after the results
    /// popup.
    /// </summary>
    public int paroleErrate;
    /// <summary>
    /// Counts hints spent in DaiSuggerimento, for the results text.
    /// </summary>
    public int aiutiUtilizzati;

    /// <summary>
    /// Target fill of the energy bar. Each solved word adds 1/word count, so with 4 words it goes
    /// 0.25, 0.5, and so on, and ResetScena puts it back to 0.
    /// </summary>
    float posizione;
    /// <summary>
    /// Seconds spent on the current word, accumulated in Update only while tempoReazioneAttivo is
    /// true.
    /// </summary>
    float tempoReazione;
    bool tempoReazioneAttivo;
    /// <summary>
    /// Words of the current game, copied from listaSupporto in ApriScenaImpiccato; its index
    /// matches the preview child holding each word's prefill count.
    /// </summary>
    List<string> listaImpiccato= new List<string>();
    // PAYLOAD TE
    List<bool> accuratezzaBody=new List<bool>();
    /// <summary>
    /// Per-word strings indexed by word number, one character per letter. ApriScenaImpiccato
    /// pre-fills them with "" so that += works for every index.
    /// </summary>
    List<string> lettereErrateBody = new List<string>();
    /// <summary>
    /// Gets every key pressed, right or wrong; hint letters are not added here.
    /// </summary>
    List<string> tastiSceltiBody = new List<string>();
    List<string> lettereSuggeriteBody = new List<string>();
    /// <summary>
    /// Prefilled letters of each word, in the order they were revealed.
    /// </summary>
    List<string> riempimentoBody = new List<string>();
    
    /// <summary>
    /// Milliseconds per word, appended once per word by ProssimaParola, so its index lines up with
    /// listaImpiccato.
    /// </summary>
    List<int> listaTempoReazioneBody = new List<int>();

    
    /// <summary>
    /// Its parent object is shown once the game is ready and hidden in AnimazioneFinale, which
    /// first calls ResetComandoNascosto when its attiva flag is set.
    /// </summary>
    [Tooltip("Assegnare il riferimento del comando nascosto")]
 
    public ComandoNascostoImpiccato ComandoNascostoImpiccato;

    /// <summary>
    /// Registers every listener once and caches the EventSystem before Start runs GeneraLista.
    /// Several buttons are found by fixed child paths, so the prefab hierarchy must keep those
    /// positions.
    /// </summary>
    void Awake()
    {
        // Caps the frame rate at 60, which the per-frame energy-bar easing in Update also depends
        // on.
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(WaitChiudi());
        });
        // Gives up on a failed upload: it closes the retry popup, shows the results from the
        // current counters and then zeroes them, without sending anything.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
        {
            popUpRiprova.SetActive(false);
            ScurisciSfondo.Attiva(false);
            StartCoroutine(ApriPopup("Risultati", "Totale parole indovinate: " + paroleCorrette.ToString() + "/" + listaImpiccato.Count.ToString() + "\nAiuti utilizzati: " + aiutiUtilizzati.ToString()));
            paroleCorrette = 0;
            paroleErrate = 0;
            aiutiUtilizzati = 0;
        });


        iniziaButton.onClick.AddListener(delegate
        {
            StartCoroutine(IniziaImpiccato());
        });
        infoCutoffButton.onClick.AddListener(delegate
        {
            StartCoroutine(ApriPopup("Informazioni", "Il valore inserito rappresenta il numero minimo di parole da indovinare per mostrare l'animazione di vittoria."));
        });
        infoPrecompilaButton.onClick.AddListener(delegate
        {
            StartCoroutine(ApriPopup("Informazioni", "Inserisci le lettere iniziali o finali della parola per aiutare il bambino nel compito. Indica quante lettere inserire con i tasti - o + posti accanto alle parole presenti nel riquadro a destra. Le lettere inserite saranno evidenziate in arancione."));
        });

        // The hint button lives on the UISuggerimenti panel itself.
        UISuggerimenti.GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(DaiSuggerimento());
        });

        // The back button of the filter panel sits at child 0/child 0 and leaves the scene through
        // Esci.
        scenaFiltri.transform.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(Esci());
        });

        // onEndEdit fires once typing ends, and AggiornaNumeroDaInputField then clamps the value
        // and rebuilds the preview.
        valoreNumeroDiParole.onEndEdit.AddListener(delegate
        {
            AggiornaNumeroDaInputField();
        });

        // Changing a filter rebuilds the whole list, which also resets all prefill counts to 1
        // through MostraPrefabParola.
        campoClasseGrammaticale.onValueChanged.AddListener(delegate
        {
            GeneraLista();
        });
        campoFrequenza.onValueChanged.AddListener(delegate
        {
            GeneraLista();
        });
        // Changing the prefill mode only re-renders the visible previews; the list order is kept.
        campoPrecompila.onValueChanged.AddListener(delegate
        {
            GestioneCampoPrecompila();
        });

        // Both buttons start the same coroutine, which flips which of the two is active and
        // re-renders the previews.
        mostraButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(GestioneCampoMostraNascondiParola());
        });
        nascondiButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(GestioneCampoMostraNascondiParola());
        });
        shuffleButton.onClick.AddListener(delegate
        {
            GeneraLista();
        });
    }
    void Start()
    {
        // Builds the first list after Awake has wired the dropdown and input listeners it reads
        // from.
        GeneraLista();
    }

    void Update()
    {
        if (tempoReazioneAttivo)
        {
            tempoReazione += Time.deltaTime;
        }

        // Each frame moves the fill a fraction 10·deltaTime of the remaining gap. At 60 fps the
        // factor is about 0.167, so a fill of 0.25 heading to 0.5 becomes about 0.29 after one
        // frame.
        UIBarraEnergia.transform.GetChild(0).GetComponent<Image>().fillAmount = Mathf.Lerp(UIBarraEnergia.transform.GetChild(0).GetComponent<Image>().fillAmount, posizione, 10f * Time.deltaTime);
        // Escape closes an open popup first and otherwise leaves the scene from the filter panel;
        // it does nothing during play.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (scenaFiltri.activeSelf|| PopUp.activeSelf)
            {
                if (PopUp.activeSelf)
                {
                    StartCoroutine(WaitChiudi());
                }
                else if (scenaFiltri.activeSelf)
                {

                    StartCoroutine(Esci());
                }
                
            }
        }
    }
    /// <summary>
    /// Input is blocked for 0.05 s before the popup closes, so the click that closed it is not
    /// handled again by what lies underneath.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        PopUp.SetActive(false);
        ScurisciSfondo.Attiva(false);
    }
    /// <summary>
    /// Same short input block as WaitChiudi, then loads the scene "AbilitàStrumentali" by name.
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("AbilitàStrumentali");
    }
    #region Funzioni scelta filtri
    /// <summary>
    /// Handles the word-count buttons, told apart by the selected object's name. Any other
    /// selection falls to the final branch, which only clamps the typed value. Each path then
    /// clamps the cutoff to the new count and refreshes the header.
    /// </summary>
    public void CambiaNumeroDiParole()
    {
        bottoni.Play();
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Example: going from 98 to 99 gives 99 ≥ 99, so the value is pinned at 99 and the
            // pressed Più button is disabled.
            if (int.Parse(valoreNumeroDiParole.text) + 1 >= 99)
            {
                valoreNumeroDiParole.text = 99.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiParole.text = (int.Parse(valoreNumeroDiParole.text) + 1).ToString();
            }

            if (!numeroDiParoleMeno.interactable)
            {
                numeroDiParoleMeno.interactable = true;
            }
            // A new preview is shown only if a word exists for the new slot. Going from 3 to 4
            // with 6 words shows listaSupporto[3] in child 3.
            if (listaSupporto.Count >= int.Parse(valoreNumeroDiParole.text))
            {
                MostraPrefabParola(listaSupporto[int.Parse(valoreNumeroDiParole.text) - 1].parola, contenitoreParole.GetChild(int.Parse(valoreNumeroDiParole.text) - 1).gameObject);
                // When the count reaches the list size, no spare word is left, so shuffle and
                // every change button are disabled.
                if (int.Parse(valoreNumeroDiParole.text) == listaSupporto.Count)
                {
                    shuffleButton.interactable = false;
                    for (int i = 0; i < listaSupporto.Count; i++)
                    {
                        contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    if (!contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable = true;
                    }
                }
                // With at least two words visible, deleting is allowed again on child 0.
                if (!contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable)
                {
                    contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = true;
                }
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Reaching 1 keeps only child 0, hides child 1, and disables child 0's delete so the
            // list can never become empty. Change and shuffle stay usable only if a second word
            // exists.
            if (int.Parse(valoreNumeroDiParole.text) - 1 <= 1)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                valoreNumeroDiParole.text = 1.ToString();
                contenitoreParole.GetChild(1).gameObject.SetActive(false);
                contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = false;
                if (listaSupporto.Count > 1)
                {
                    contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable = true;
                    shuffleButton.interactable = true;
                }

            }
            else
            {
                valoreNumeroDiParole.text = (int.Parse(valoreNumeroDiParole.text) - 1).ToString();
                // If the list has more words than the new count, the child just dropped is hidden
                // and spares exist again, so shuffle and the visible change buttons are enabled.
                if (listaSupporto.Count > int.Parse(valoreNumeroDiParole.text))
                {
                    contenitoreParole.GetChild(int.Parse(valoreNumeroDiParole.text)).gameObject.SetActive(false);
                    shuffleButton.interactable = true;
                    for (int i = 0; i < int.Parse(valoreNumeroDiParole.text); i++)
                    {
                        contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = true;
                    }
                }
            }
            if (!numeroDiParolePiù.GetComponent<Button>().interactable)
            {
                numeroDiParolePiù.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            // Fallback branch for a typed value: empty becomes 1, then the value is clamped to
            // 1–99 and the two buttons are enabled or disabled to match.
            if (string.IsNullOrEmpty(valoreNumeroDiParole.text))
            {
                valoreNumeroDiParole.text = "1";
            }
            if (int.Parse(valoreNumeroDiParole.text) >= 99)
            {
                valoreNumeroDiParole.text = 99.ToString();
                if (numeroDiParolePiù.interactable)
                {
                    numeroDiParolePiù.interactable = false;
                }

                if (!numeroDiParoleMeno.interactable)
                {
                    numeroDiParoleMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiParole.text) <= 1)
            {
                valoreNumeroDiParole.text = 1.ToString();
                if (numeroDiParoleMeno.interactable)
                {
                    numeroDiParoleMeno.interactable = false;
                }
                if (!numeroDiParolePiù.interactable)
                {
                    numeroDiParolePiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiParoleMeno.interactable)
                {
                    numeroDiParoleMeno.interactable = true;
                }
                if (!numeroDiParolePiù.interactable)
                {
                    numeroDiParolePiù.interactable = true;
                }
            }
        }


        // Keeps the cutoff between 0 and the word count. Lowering words from 5 to 4 with cutoff 5
        // sets the cutoff to 4 and disables its Più.
        if (int.Parse(valoreNumeroDiCutoff.text) >= int.Parse(valoreNumeroDiParole.text))
        {
            valoreNumeroDiCutoff.text = valoreNumeroDiParole.text;
            if (numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = false;
            }

            if (!numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = true;
            }
        }
        else if (int.Parse(valoreNumeroDiCutoff.text) <= 0)
        {
            valoreNumeroDiCutoff.text = 0.ToString();
            if (numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = false;
            }
            if (!numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = true;
            }
        }
        else
        {
            if (!numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = true;
            }
            if (!numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = true;
            }
        }
        AdattaNumeroDiParole();
    }
    /// <summary>
    /// Rebuilds the preview for the current word count: it clamps the value to 1–99, shows min(list
    /// size, count) words, hides the other children up to 99, and sets the shuffle, change and
    /// delete buttons from how many spare words remain.
    /// </summary>
    private void AggiornaNumeroDaInputField()
    {

        if (string.IsNullOrEmpty(valoreNumeroDiParole.text))
        {
            valoreNumeroDiParole.text = "1";
        }
        if (int.Parse(valoreNumeroDiParole.text) >= 99)
        {
            valoreNumeroDiParole.text = 99.ToString();
            numeroDiParolePiù.GetComponent<Button>().interactable = false;


            if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
            {
                numeroDiParoleMeno.GetComponent<Button>().interactable = true;
            }

            // Shown words are capped by the list size. A count of 99 with 12 matching words shows
            // 12.
            int numeroParole;
            if (listaSupporto.Count < int.Parse(valoreNumeroDiParole.text))
            {
                numeroParole = listaSupporto.Count;
            }
            else
            {
                numeroParole = int.Parse(valoreNumeroDiParole.text);
            }
            for (int i = 0; i < numeroParole; i++)
            {
                MostraPrefabParola(listaSupporto[i].parola, contenitoreParole.GetChild(i).gameObject);
            }
            // Hides every leftover child up to index 98, which is why contenitoreParole needs at
            // least 99 children.
            for (int i = numeroParole; i < 99; i++)
            {
                contenitoreParole.GetChild(i).gameObject.SetActive(false);
            }
            // A count at or above the list size means nothing is left to swap in, so shuffle and
            // every change button are disabled.
            if (int.Parse(valoreNumeroDiParole.text) >= listaSupporto.Count)
            {
                shuffleButton.interactable = false;
                for (int i = 0; i < numeroParole; i++)
                {
                    contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                shuffleButton.interactable = true;
                for (int i = 0; i < numeroParole; i++)
                {
                    contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = true;
                }
                contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = true;
            }

        }
        else if (int.Parse(valoreNumeroDiParole.text) <= 1)
        {
            valoreNumeroDiParole.text = 1.ToString();
            numeroDiParoleMeno.GetComponent<Button>().interactable = false;
            if (!numeroDiParolePiù.GetComponent<Button>().interactable)
            {
                numeroDiParolePiù.GetComponent<Button>().interactable = true;
            }
            // With a count of 1 only the first word is shown, and its delete button is disabled so
            // one word always remains.
            if (listaSupporto.Count > 0)
            {
                MostraPrefabParola(listaSupporto[0].parola, contenitoreParole.GetChild(0).gameObject);
                for (int i = 1; i < 99; i++)
                {
                    contenitoreParole.GetChild(i).gameObject.SetActive(false);
                }
                if (listaSupporto.Count > 1)
                {
                    if (!contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable = true;
                    }
                }

                contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = false;
            }
            else
            {
                // No word matches the filters, so every preview child is hidden and the header
                // will read "Parole (0/1)".
                foreach (Transform child in contenitoreParole)
                {
                    child.gameObject.SetActive(false);
                }
            }

        }
        else
        {
            if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
            {
                numeroDiParoleMeno.GetComponent<Button>().interactable = true;
            }
            if (!numeroDiParolePiù.GetComponent<Button>().interactable)
            {
                numeroDiParolePiù.GetComponent<Button>().interactable = true;
            }

            int numeroParole;
            if (listaSupporto.Count < int.Parse(valoreNumeroDiParole.text))
            {
                numeroParole = listaSupporto.Count;
            }
            else
            {
                numeroParole = int.Parse(valoreNumeroDiParole.text);
            }
            for (int i = 0; i < numeroParole; i++)
            {
                MostraPrefabParola(listaSupporto[i].parola, contenitoreParole.GetChild(i).gameObject);
            }
            for (int i = numeroParole; i < 99; i++)
            {
                contenitoreParole.GetChild(i).gameObject.SetActive(false);
            }
            if (int.Parse(valoreNumeroDiParole.text) >= listaSupporto.Count)
            {
                shuffleButton.interactable = false;
                for (int i = 0; i < numeroParole; i++)
                {
                    contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                shuffleButton.interactable = true;
                for (int i = 0; i < numeroParole; i++)
                {
                    contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = true;
                }
                contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = true;
            }
        }

        AdattaNumeroDiParole();

        // Final pass for tiny lists: a single word can be neither changed, deleted nor shuffled.
        // With 2 or more words, all shown and at least two visible, delete on child 0 is enabled.
        if (listaSupporto.Count == 1)
        {
            contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = false;
            shuffleButton.interactable = false;
        }
        else if (listaSupporto.Count > 1 && listaSupporto.Count <= int.Parse(valoreNumeroDiParole.text))
        {
            contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = true;
        }
    }
    /// <summary>
    /// Writes the header as shown/requested, where shown is min(list size, count). With 3 words and
    /// a count of 5 it reads "Parole (3/5)", and with an empty list "Parole (0/5)".
    /// </summary>
    private void AdattaNumeroDiParole()
    {
        if (listaSupporto.Count > 0)
        {
            if (listaSupporto.Count < int.Parse(valoreNumeroDiParole.text))
            {
                listaDiParole.GetChild(0).GetComponent<Text>().text = "Parole (" + listaSupporto.Count.ToString() + "/" + int.Parse(valoreNumeroDiParole.text).ToString() + ")";
            }
            else
            {
                listaDiParole.GetChild(0).GetComponent<Text>().text = "Parole (" + int.Parse(valoreNumeroDiParole.text).ToString() + "/" + int.Parse(valoreNumeroDiParole.text).ToString() + ")";
            }
        }
        else
        {
            listaDiParole.GetChild(0).GetComponent<Text>().text = "Parole (0/" + int.Parse(valoreNumeroDiParole.text) + ")";
        }
    }
    /// <summary>
    /// Prepares a pooled preview child for a word. Old listeners are removed first so reused
    /// children do not stack handlers, and the prefill count stored in its name is reset to 1.
    /// </summary>
    private void MostraPrefabParola(string parola, GameObject bottone_Parola)
    {

        bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();

        bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
        {
            DecrementaRiempimento(bottone_Parola);
            return;
        });
        bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate
        {
            IncrementaRiempimento(bottone_Parola);
            return;
        });
        bottone_Parola.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(delegate
        {
            // The sibling index is read at click time, not captured, because EliminaElemento moves
            // children to the end and shifts the others' positions.
            CambiaElemento(bottone_Parola.transform.GetSiblingIndex());
            return;
        });
        bottone_Parola.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate
        {
            EliminaElemento(bottone_Parola.transform.GetSiblingIndex());
            return;
        });

        bottone_Parola.name = "1";

        // Without prefill the word is drawn plainly and the +/- buttons are hidden. Otherwise it
        // starts with 1 prefilled letter, minus disabled and plus enabled.
        if (campoPrecompila.value == 0)
        {
            AssegnaParola(bottone_Parola.GetComponentInChildren<Text>(), 0, parola);
            bottone_Parola.transform.GetChild(1).gameObject.SetActive(false);
            bottone_Parola.transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            AssegnaParola(bottone_Parola.transform.GetChild(0).GetComponent<Text>(), 1, parola);
            bottone_Parola.transform.GetChild(1).GetComponent<Button>().interactable = false;
            bottone_Parola.transform.GetChild(2).GetComponent<Button>().interactable = true;
            bottone_Parola.transform.GetChild(1).gameObject.SetActive(true);
            bottone_Parola.transform.GetChild(2).gameObject.SetActive(true);

        }
        bottone_Parola.SetActive(true);
    }
    /// <summary>
    /// Lowers the prefill count stored in the child's name and redraws the word. It disables minus
    /// once the count reaches 1, so the count never drops below 1.
    /// </summary>
    private void DecrementaRiempimento(GameObject bottoneParola)
    {
        string parola = (listaSupporto[bottoneParola.transform.GetSiblingIndex()].parola);
        int riempimento = int.Parse(bottoneParola.name) - 1;
        AssegnaParola(bottoneParola.transform.GetChild(0).GetComponent<Text>(), riempimento, parola);

        if (!bottoneParola.transform.GetChild(2).GetComponent<Button>().interactable)
        {
            bottoneParola.transform.GetChild(2).GetComponent<Button>().interactable = true;
        }

        bottoneParola.name = riempimento.ToString();

        // riempimento - 1 == 0 means the new count is 1, the smallest allowed.
        if (riempimento - 1 == 0)
        {
            bottoneParola.transform.GetChild(1).GetComponent<Button>().interactable = false;
        }
    }
    /// <summary>
    /// Raises the prefill count and redraws the word. For a 4-letter word the count stops at 3,
    /// because plus is disabled when count + 1 equals the length, so at least one letter is always
    /// left to guess.
    /// </summary>
    private void IncrementaRiempimento(GameObject bottoneParola)
    {
        string parola = (listaSupporto[bottoneParola.transform.GetSiblingIndex()].parola);
        int riempimento = int.Parse(bottoneParola.name) + 1;
        AssegnaParola(bottoneParola.transform.GetChild(0).GetComponent<Text>(), riempimento, parola);

        if (!bottoneParola.transform.GetChild(1).GetComponent<Button>().interactable)
        {
            bottoneParola.transform.GetChild(1).GetComponent<Button>().interactable = true;
        }

        bottoneParola.name = riempimento.ToString();

        if (riempimento + 1 == parola.Length)
        {
            bottoneParola.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }
    /// <summary>
    /// Re-renders the visible previews for the chosen prefill mode and shows the hints setting only
    /// when prefill is off; the game likewise hides the hint button when prefill is on.
    /// </summary>
    private void GestioneCampoPrecompila()
    {
        if (campoPrecompila.value == 0)
        {
            foreach (Transform child in contenitoreParole)
            {
                if (!child.gameObject.activeSelf)
                {
                    // Visible children are contiguous at the start, so the first hidden one ends
                    // the loop.
                    break;
                }
                AssegnaParola(child.GetComponentInChildren<Text>(), 0, listaSupporto[child.GetSiblingIndex()].parola);
                child.GetChild(1).gameObject.SetActive(false);
                child.GetChild(2).gameObject.SetActive(false);
            }
            numeroDiSuggerimentiMeno.transform.parent.parent.gameObject.SetActive(true);

        }
        else
        {
            foreach (Transform child in contenitoreParole)
            {
                if (!child.gameObject.activeSelf)
                {
                    break;
                }

                string parola = (listaSupporto[child.GetSiblingIndex()].parola);
                // Switching to any prefill mode resets every visible word to 1 prefilled letter.
                child.name = "1";
                AssegnaParola(child.GetChild(0).GetComponent<Text>(), 1, parola);
                child.transform.GetChild(1).GetComponent<Button>().interactable = false;
                child.transform.GetChild(2).GetComponent<Button>().interactable = true;
                child.transform.GetChild(1).gameObject.SetActive(true);
                child.transform.GetChild(2).gameObject.SetActive(true);
            }

            numeroDiSuggerimentiMeno.transform.parent.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Waits 0.05 s, flips which of mostraButton and nascondiButton is active, then redraws each
    /// visible word so AssegnaParola applies or removes the '#' mask.
    /// </summary>
    private IEnumerator GestioneCampoMostraNascondiParola()
    {
        yield return new WaitForSeconds(0.05f);
        if (mostraButton.activeSelf)
        {
            mostraButton.SetActive(false);
            nascondiButton.SetActive(true);
        }
        else
        {
            nascondiButton.SetActive(false);
            mostraButton.SetActive(true);
        }

        foreach (Transform child in contenitoreParole)
        {
            if (child.gameObject.activeSelf)
            {
                AssegnaParola(child.GetChild(0).GetComponent<Text>(), int.Parse(child.name), listaSupporto[child.transform.GetSiblingIndex()].parola);
            }
        }
    }
    /// <summary>
    /// Renders a preview in upper case and masks it with '#' of the same length while words are
    /// hidden. Masking keeps the length, so the prefill substrings below stay in range.
    /// </summary>
    private void AssegnaParola(Text textParola, int riempimento, string parola)
    {
        parola = parola.ToUpper();
        if (mostraButton.activeSelf)
        {
            parola = new string('#', parola.Length);
        }
        if (campoPrecompila.value == 0)
        {
            textParola.text = parola;
        }
        else if (campoPrecompila.value == 1)
        {
            // Prefill from the start: "CASA" with 2 gives the highlighted "CA" followed by "SA".
            textParola.text = "<color=#FF9203>" + parola.Substring(0, riempimento) + "</color>" + parola.Substring(riempimento);
        }
        else
        {
            // Prefill from the end: "CASA" with 2 gives "CA" followed by the highlighted "SA".
            textParola.text = parola.Substring(0, parola.Length - riempimento) + "<color=#FF9203>" + parola.Substring(parola.Length - riempimento) + "</color>";
        }
    }
    /// <summary>
    /// Swaps the word at this preview slot with a random spare word beyond the shown ones, then
    /// redraws it with prefill reset to 1. It needs at least one spare word, which is why change
    /// buttons are disabled when none exists.
    /// </summary>
    private void CambiaElemento(int posizione)
    {
        Tabella.Riga row = listaSupporto[posizione];
        // Random.Range with ints excludes the upper bound, so with 10 words and 4 shown the new
        // index is 4–9.
        int newPosition = Random.Range(listaSupporto.Count < int.Parse(valoreNumeroDiParole.text) ? listaSupporto.Count : int.Parse(valoreNumeroDiParole.text), listaSupporto.Count);
        listaSupporto[posizione] = listaSupporto[newPosition];
        listaSupporto[newPosition] = row;

        Transform figlio = contenitoreParole.GetChild(posizione);
        if (campoPrecompila.value == 0)
        {
            AssegnaParola(figlio.GetComponentInChildren<Text>(), 0, (listaSupporto[posizione].parola));
            return;
        }
        if (figlio.transform.GetChild(1).GetComponent<Button>().interactable)
        {
            figlio.transform.GetChild(1).GetComponent<Button>().interactable = false;
        }
        if (!figlio.transform.GetChild(2).GetComponent<Button>().interactable)
        {
            figlio.transform.GetChild(2).GetComponent<Button>().interactable = true;
        }
        AssegnaParola(figlio.transform.GetChild(0).GetComponent<Text>(), 1, (listaSupporto[posizione].parola));
        figlio.gameObject.name = "1";
    }
    /// <summary>
    /// Removes a word from the preview by moving its row to the end of listaSupporto and its child
    /// to the last sibling position. The shown children therefore stay aligned with the list, and
    /// the removed word stays available as a spare.
    /// </summary>
    private void EliminaElemento(int posizione)
    {
        //Rimozione elemento
        Tabella.Riga row = listaSupporto[posizione];
        listaSupporto.RemoveAt(posizione);
        listaSupporto.Add(row);

        // Counts the visible children before hiding one, to decide whether only one will remain.
        int numeroParoleVisibili = 0;
        foreach (Transform child in contenitoreParole)
            if (child.gameObject.activeSelf) numeroParoleVisibili++;

        // Going down to one visible word pins the count at 1 and disables minus and child 0's
        // delete. Change is disabled only when the list has fewer than 2 words.
        if (numeroParoleVisibili - 1 <= 1)
        {
            valoreNumeroDiParole.text = 1.ToString();
            numeroDiParoleMeno.GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(posizione).gameObject.SetActive(false);
            contenitoreParole.GetChild(posizione).SetAsLastSibling();
            contenitoreParole.GetChild(0).transform.GetChild(4).GetComponent<Button>().interactable = false;
            if (listaSupporto.Count < 2)
            {
                contenitoreParole.GetChild(0).transform.GetChild(3).GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            // If spares remain, the count simply drops by 1. Otherwise the count becomes list size
            // − 1 and the moved row is now a spare, so change, plus and shuffle are re-enabled.
            if (listaSupporto.Count > int.Parse(valoreNumeroDiParole.text))
            {
                valoreNumeroDiParole.text = (int.Parse(valoreNumeroDiParole.text) - 1).ToString();
            }
            else
            {
                valoreNumeroDiParole.text = (listaSupporto.Count - 1).ToString();
                for (int i = 0; i < int.Parse(valoreNumeroDiParole.text) + 1; i++)
                {
                    contenitoreParole.GetChild(i).transform.GetChild(3).GetComponent<Button>().interactable = true;
                }
                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }
                if (!shuffleButton.interactable)
                {
                    shuffleButton.interactable = true;
                }
            }

            contenitoreParole.GetChild(posizione).gameObject.SetActive(false);
            contenitoreParole.GetChild(posizione).SetAsLastSibling();
        }

        // Keeps the cutoff within the new word count, in the same way as CambiaNumeroDiParole.
        if (int.Parse(valoreNumeroDiCutoff.text) >= int.Parse(valoreNumeroDiParole.text))
        {
            valoreNumeroDiCutoff.text = valoreNumeroDiParole.text;
            if (numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = false;
            }

            if (!numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = true;
            }
        }
        else if (int.Parse(valoreNumeroDiCutoff.text) <= 0)
        {
            valoreNumeroDiCutoff.text = 0.ToString();
            if (numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = false;
            }
            if (!numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = true;
            }
        }
        else
        {
            if (!numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = true;
            }
            if (!numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = true;
            }
        }
        if (!numeroDiParolePiù.GetComponent<Button>().interactable)
        {
            numeroDiParolePiù.GetComponent<Button>().interactable = true;
        }
        AdattaNumeroDiParole();

    }
    /// <summary>
    /// Handles the mistakes setting through the selected button's name. The range is 1–21 for Più,
    /// Meno and typed values, and an empty field becomes 1.
    /// </summary>
    public void CambiaNumeroDiErrori()
    {
        bottoni.Play();
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(valoreNumeroDiErrori.text) + 1 >= 21)
            {
                valoreNumeroDiErrori.text = 21.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiErrori.text = (int.Parse(valoreNumeroDiErrori.text) + 1).ToString();
            }
            if (!numeroDiErroriMeno.interactable)
            {
                numeroDiErroriMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (int.Parse(valoreNumeroDiErrori.text) - 1 <= 1)
            {
                valoreNumeroDiErrori.text = 1.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiErrori.text = (int.Parse(valoreNumeroDiErrori.text) + -1).ToString();
            }
            if (!numeroDiErroriPiù.interactable)
            {
                numeroDiErroriPiù.interactable = true;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(valoreNumeroDiErrori.text))
            {
                valoreNumeroDiErrori.text = "1";
            }
            if (int.Parse(valoreNumeroDiErrori.text) >= 21)
            {
                valoreNumeroDiErrori.text = 21.ToString();
                if (numeroDiErroriPiù.interactable)
                {
                    numeroDiErroriPiù.interactable = false;
                }

                if (!numeroDiErroriMeno.interactable)
                {
                    numeroDiErroriMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiErrori.text) <= 1)
            {
                valoreNumeroDiErrori.text = 1.ToString();
                if (numeroDiErroriMeno.interactable)
                {
                    numeroDiErroriMeno.interactable = false;
                }

                if (!numeroDiErroriPiù.interactable)
                {
                    numeroDiErroriPiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiErroriMeno.interactable)
                {
                    numeroDiErroriMeno.interactable = true;
                }
                if (!numeroDiErroriPiù.interactable)
                {
                    numeroDiErroriPiù.interactable = true;
                }
            }
        }
    }
    /// <summary>
    /// Handles the hints setting in the same way as the mistakes setting, with a range of 0–99; an
    /// empty field becomes 0.
    /// </summary>
    public void CambiaNumeroDiSuggerimenti()
    {
        bottoni.Play();
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            if (int.Parse(valoreNumeroDiSuggerimenti.text) + 1 >= 99)
            {
                valoreNumeroDiSuggerimenti.text = 99.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiSuggerimenti.text = (int.Parse(valoreNumeroDiSuggerimenti.text) + 1).ToString();
            }
            if (!numeroDiSuggerimentiMeno.interactable)
            {
                numeroDiSuggerimentiMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            if (int.Parse(valoreNumeroDiSuggerimenti.text) - 1 <= 0)
            {
                valoreNumeroDiSuggerimenti.text = 0.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiSuggerimenti.text = (int.Parse(valoreNumeroDiSuggerimenti.text) + -1).ToString();
            }
            if (!numeroDiSuggerimentiPiù.interactable)
            {
                numeroDiSuggerimentiPiù.interactable = true;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(valoreNumeroDiSuggerimenti.text))
            {
                valoreNumeroDiSuggerimenti.text = "0";
            }
            if (int.Parse(valoreNumeroDiSuggerimenti.text) >= 99)
            {
                valoreNumeroDiSuggerimenti.text = 99.ToString();
                if (numeroDiSuggerimentiPiù.interactable)
                {
                    numeroDiSuggerimentiPiù.interactable = false;
                }

                if (!numeroDiSuggerimentiMeno.interactable)
                {
                    numeroDiSuggerimentiMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiSuggerimenti.text) <= 0)
            {
                valoreNumeroDiSuggerimenti.text = 0.ToString();
                if (numeroDiSuggerimentiMeno.interactable)
                {
                    numeroDiSuggerimentiMeno.interactable = false;
                }

                if (!numeroDiSuggerimentiPiù.interactable)
                {
                    numeroDiSuggerimentiPiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiSuggerimentiMeno.interactable)
                {
                    numeroDiSuggerimentiMeno.interactable = true;
                }
                if (!numeroDiSuggerimentiPiù.interactable)
                {
                    numeroDiSuggerimentiPiù.interactable = true;
                }
            }
        }
    }
    /// <summary>
    /// Handles the cutoff, kept between 0 and the current word count. With 5 words, pressing
    /// PiùCutoff at 4 gives 5 and disables the button.
    /// </summary>
    public void CambiaNumeroDiCutoff()
    {
        bottoni.Play();
        if (eventi.currentSelectedGameObject.name == "PiùCutoff")
        {
            if (int.Parse(valoreNumeroDiCutoff.text) + 1 >= int.Parse(valoreNumeroDiParole.text))
            {
                valoreNumeroDiCutoff.text = valoreNumeroDiParole.text;
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiCutoff.text = (int.Parse(valoreNumeroDiCutoff.text) + 1).ToString();
            }
            if (!numeroDiCutoffMeno.interactable)
            {
                numeroDiCutoffMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoCutoff")
        {
            if (int.Parse(valoreNumeroDiCutoff.text) - 1 <= 0)
            {
                valoreNumeroDiCutoff.text = 0.ToString();
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiCutoff.text = (int.Parse(valoreNumeroDiCutoff.text) + -1).ToString();
            }
            if (!numeroDiCutoffPiù.interactable)
            {
                numeroDiCutoffPiù.interactable = true;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(valoreNumeroDiCutoff.text))
            {
                valoreNumeroDiCutoff.text = "0";
            }
            if (int.Parse(valoreNumeroDiCutoff.text) >= int.Parse(valoreNumeroDiParole.text))
            {
                valoreNumeroDiCutoff.text = valoreNumeroDiParole.text;
                if (numeroDiCutoffPiù.interactable)
                {
                    numeroDiCutoffPiù.interactable = false;
                }

                if (!numeroDiCutoffMeno.interactable)
                {
                    numeroDiCutoffMeno.interactable = true;
                }
            }
            else if (int.Parse(valoreNumeroDiCutoff.text) <= 0)
            {
                valoreNumeroDiCutoff.text = 0.ToString();
                if (numeroDiCutoffMeno.interactable)
                {
                    numeroDiCutoffMeno.interactable = false;
                }

                if (!numeroDiCutoffPiù.interactable)
                {
                    numeroDiCutoffPiù.interactable = true;
                }
            }
            else
            {
                if (!numeroDiCutoffMeno.interactable)
                {
                    numeroDiCutoffMeno.interactable = true;
                }
                if (!numeroDiCutoffPiù.interactable)
                {
                    numeroDiCutoffPiù.interactable = true;
                }
            }
        }
    }
    /// <summary>
    /// Steps the min/max letter values shown at child 1 of the pressed button's parent, then
    /// rebuilds the list. Da stays at 3 or more, A at 18 or less, and Da never passes A, because
    /// the buttons that would cross are disabled when the two values meet.
    /// </summary>
    public void CambiaNumeroDiLettere()
    {
        bottoni.Play();
        if (eventi.currentSelectedGameObject.name == "PiùDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            if (!valoreDaMeno.interactable)
            {
                valoreDaMeno.interactable = true;
            }
            // When Da reaches A, both DaPiù and AMeno are disabled, so neither can cross the
            // other.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreDaPiù.interactable = false;
                valoreAMeno.interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == 3.ToString())
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

            }
            if (!valoreDaPiù.interactable)
            {
                valoreDaPiù.interactable = true;
            }

            if (!valoreAMeno.interactable)
            {
                valoreAMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "PiùA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            // 18 is the upper limit, matching the 18 letter slots and the widths set in
            // ResizeWidhtParola.
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == 18.ToString())
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            if (!valoreAMeno.interactable)
            {
                valoreAMeno.interactable = true;
            }
            if (!valoreDaPiù.interactable)
            {
                valoreDaPiù.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            // Lowering A re-enables the button at child 0 of the same parent, in case it had been
            // disabled at the upper limit.
            if (!eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable)
            {
                eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            }
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreAMeno.interactable = false;
                valoreDaPiù.interactable = false;
            }
        }

        GeneraLista();
    }
    /// <summary>
    /// Public so that other UI elements can play the click sound directly.
    /// </summary>
    public void PlayBottoni()
    {
        bottoni.Play();
    }
    /// <summary>
    /// Builds listaSupporto from the table: letter count within Da–A, one of the four word classes,
    /// accento equal to "no", and the optional class and frequency filters. It then passes the list
    /// to Tabella.RandomizzaRighe and rebuilds the preview through AggiornaNumeroDaInputField.
    /// </summary>
    private void GeneraLista()
    {
        listaSupporto = GestoreInterfaccia.tabella.GetRowList().FindAll(x => int.Parse(x.numero_lettere) <= int.Parse(valoreA.text));
        listaSupporto = listaSupporto.FindAll(x => int.Parse(x.numero_lettere) >= int.Parse(valoreDa.text));
        listaSupporto = listaSupporto.FindAll(x => x.classe_grammaticale == "aggettivo" || x.classe_grammaticale == "avverbio" || x.classe_grammaticale == "nome" || x.classe_grammaticale == "verbo");
        listaSupporto = listaSupporto.FindAll(x => x.accento == "no");
        //Paragona OK se parametri di schermo diversi da default
        if (campoClasseGrammaticale.value != 0)
        {
            // Matches the dropdown's caption in lower case against the table value, so the
            // captions must equal the stored class names.
            listaSupporto = listaSupporto.FindAll(x => x.classe_grammaticale == campoClasseGrammaticale.GetComponentInChildren<Text>().text.ToLower());
        }
        if (campoFrequenza.value != 0)
        {
            listaSupporto = listaSupporto.FindAll(x => x.frequenza == campoFrequenza.GetComponentInChildren<Text>().text.ToLower());
        }
        Tabella.RandomizzaRighe(listaSupporto);
        // Every regeneration goes through AggiornaNumeroDaInputField, so the preview children,
        // buttons and header always follow the new list.
        AggiornaNumeroDaInputField();
    }
    /// <summary>
    /// Waits 0.05 s so the click that opened the popup is finished, then fills its title and body,
    /// darkens the background and shows it.
    /// </summary>
    IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
    #endregion

    IEnumerator IniziaImpiccato()
    {
        bottoni.Play();
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        // With no matching word the game does not start; a warning popup is shown instead.
        if (listaSupporto.Count == 0)
        {
            StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno."));
        }
        else
        {
            scenaFiltri.SetActive(false);
            scenaImpiccato.SetActive(true);
            StartCoroutine(ApriScenaImpiccato());
        }
    }
    #region  Start Impiccato
    /// <summary>
    /// Sets up a new game: copies the shown words, resets counters, slots and payload lists,
    /// applies the first word's prefill, then plays the entrance animations in timed steps. Input
    /// stays blocked until the steps finish and the reaction timer starts.
    /// </summary>
    IEnumerator ApriScenaImpiccato()
    {
        eventi.enabled = false;
        listaImpiccato.Clear();
        indiceParolaAttuale = 0;
        lettereTrovate = 0;
        // The words played are exactly the ones previewed, namely the first min(list size, count).
        int limite = listaSupporto.Count < int.Parse(valoreNumeroDiParole.text) ? listaSupporto.Count : int.Parse(valoreNumeroDiParole.text);
        for (int i = 0; i < limite; i++)
        {
            Debug.Log(listaSupporto[i].parola);
            listaImpiccato.Add(listaSupporto[i].parola);
        }
        UIVite.GetComponentInChildren<Text>().text = valoreNumeroDiErrori.text;
        UISuggerimenti.GetComponentInChildren<Text>().text = valoreNumeroDiSuggerimenti.text;

        // Resets all 18 letter slots, which is why parolaMostrata must have at least 18 entries.
        for (int i = 0; i < 18; i++)
        {
            parolaMostrata[i].color = new Color32(18, 53, 91, 255);
            parolaMostrata[i].text = "_";
        }

        // accuratezzaBody and listaTempoReazioneBody are only cleared; they get one entry appended
        // per word. The string lists need one slot per word up front.
        accuratezzaBody.Clear();
        lettereErrateBody.Clear();
        tastiSceltiBody.Clear();
        lettereSuggeriteBody.Clear();
        listaTempoReazioneBody.Clear();
        riempimentoBody.Clear();
        for (int i = 0; i < listaImpiccato.Count; i++)
        {
            lettereErrateBody.Add("");
            tastiSceltiBody.Add("");
            lettereSuggeriteBody.Add("");
            riempimentoBody.Add("");
        }
        // The prefill count comes from the name of the preview child at the same index, so the
        // count set in the preview carries into the game. Prefilled letters count as found.
        if (campoPrecompila.value == 1)
        {
            for (int i = 0; i < int.Parse(contenitoreParole.GetChild(indiceParolaAttuale).name); i++)
            {
                parolaMostrata[i].color = new Color32(255, 146, 3, 255);
                parolaMostrata[i].text = listaImpiccato[indiceParolaAttuale][i].ToString().ToUpper();
                lettereTrovate++;
                riempimentoBody[indiceParolaAttuale] += parolaMostrata[i].text;
            }
        }
        else if (campoPrecompila.value == 2)
        {
            // Prefill from the end walks backwards. For "cane" with 2, i runs 3 then 2, revealing
            // E then N, so riempimentoBody gets "EN".
            for (int i = listaImpiccato[indiceParolaAttuale].Length - 1; i > listaImpiccato[indiceParolaAttuale].Length - 1 - int.Parse(contenitoreParole.GetChild(indiceParolaAttuale).name); i--)
            {
                parolaMostrata[i].color = new Color32(255, 146, 3, 255);
                parolaMostrata[i].text = listaImpiccato[indiceParolaAttuale][i].ToString().ToUpper();
                lettereTrovate++;
                riempimentoBody[indiceParolaAttuale] += parolaMostrata[i].text;
            }
        }
        // Only the slots for the word's length are shown.
        for (int i = 0; i < listaImpiccato[indiceParolaAttuale].Length; i++)
        {
            parolaMostrata[i].transform.parent.gameObject.SetActive(true);
        }
        Stelle.SetActive(true);
        Pianeta.SetActive(true);
        UIVite.GetComponentInChildren<Text>().enabled = true;
        UIVite.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Lettura/Impiccato/Vite");
        UIVite.GetComponent<Image>().color = new Color(255, 255, 255, 255);
        UIVite.GetComponentInChildren<Text>().color = new Color(255, 255, 255, 255);
        // Staged entrance: 2 s, then the keyboard, 0.5 s, then the side panels, 0.5 s, then the
        // word, and another 0.5 s before the hidden command and input are enabled.
        yield return new WaitForSeconds(2);
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1;
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0;
        Tastiera.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        ResizeWidhtParola();
        UIVite.GetComponent<Animation>()["ApparizioneUI"].speed = 1;
        UIVite.GetComponent<Animation>()["ApparizioneUI"].time = 0;
        UIBarraEnergia.GetComponent<Animation>()["ApparizioneUI"].speed = 1;
        UIBarraEnergia.GetComponent<Animation>()["ApparizioneUI"].time = 0;
        UISuggerimenti.GetComponent<Animation>()["ApparizioneUI"].speed = 1;
        UISuggerimenti.GetComponent<Animation>()["ApparizioneUI"].time = 0;
        // The hint button appears only when prefill is off, matching the filter panel, where the
        // hints setting is hidden in prefill modes.
        if (campoPrecompila.value == 0)
        {
            UISuggerimenti.SetActive(true);
        }
        else
        {
            UISuggerimenti.SetActive(false);
        }
        UIVite.SetActive(true);
        UIBarraEnergia.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        UIParola.GetComponent<Animation>()["ApparizioneParola"].speed = 1;
        UIParola.GetComponent<Animation>()["ApparizioneParola"].time = 0;
        UIParola.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        ComandoNascostoImpiccato.transform.parent.gameObject.SetActive(true);


        eventi.enabled = true;


        tempoReazione = 0;
        tempoReazioneAttivo = true;
    }

    /// <summary>
    /// Ends the current word: it records its reaction time, plays the keyboard and word animations
    /// backwards, and resets the keys. If words remain, it sets up the next one as
    /// ApriScenaImpiccato does; otherwise it starts AnimazioneFinale.
    /// </summary>
    IEnumerator ProssimaParola()
    {
        tempoReazioneAttivo = false;
        // Seconds become whole milliseconds; 3.2 s is stored as 3200.
        listaTempoReazioneBody.Add((int)(tempoReazione*1000));
        tempoReazione = 0;
        yield return new WaitForSeconds(0.5f);
        lettereTrovate = 0;
        // The index advances before the checks below, so indiceParolaAttuale ==
        // listaImpiccato.Count means the game is over.
        indiceParolaAttuale++;
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = -1;
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length;
        Tastiera.GetComponent<Animation>().Play("ApparizioneTastiera");
        UIParola.GetComponent<Animation>()["ApparizioneParola"].speed = -1;
        UIParola.GetComponent<Animation>()["ApparizioneParola"].time = UIParola.GetComponent<Animation>()["ApparizioneParola"].length;
        UIParola.GetComponent<Animation>().Play("ApparizioneParola");
        if (indiceParolaAttuale < listaImpiccato.Count)
        {
            UIVite.GetComponent<Animation>()["ApparizioneVita"].speed = -1;
            UIVite.GetComponent<Animation>()["ApparizioneVita"].time = UIVite.GetComponent<Animation>()["ApparizioneVita"].length;
            UIVite.GetComponent<Animation>().Play("ApparizioneVita");
        }
        yield return new WaitForSeconds(0.6f);
        // Every key is made pressable and recoloured while the keyboard is hidden.
        for (int i = 0; i < tasti.Length; i++)
        {
            tasti[i].interactable = true;
            tasti[i].GetComponent<Image>().color = Color.white;
            tasti[i].GetComponentInChildren<TextMeshProUGUI>().color = new Color32(18, 53, 91, 255);
        }
        yield return new WaitForSeconds(0.5f);



        if (indiceParolaAttuale < listaImpiccato.Count)
        {
            ResizeWidhtParola();
            // Lives restart from the configured mistakes for each word.
            UIVite.GetComponentInChildren<Text>().text = valoreNumeroDiErrori.text;
            for (int i = 0; i < 18; i++)
            {
                parolaMostrata[i].color = new Color32(18, 53, 91, 255);
                parolaMostrata[i].text = "_";
                parolaMostrata[i].transform.parent.gameObject.SetActive(false);
            }
            if (campoPrecompila.value == 1)
            {
                for (int i = 0; i < int.Parse(contenitoreParole.GetChild(indiceParolaAttuale).name); i++)
                {
                    parolaMostrata[i].color = new Color32(255, 146, 3, 255);
                    parolaMostrata[i].text = listaImpiccato[indiceParolaAttuale][i].ToString().ToUpper();
                    lettereTrovate++;
                    riempimentoBody[indiceParolaAttuale] += parolaMostrata[i].text;
                }
            }
            else if (campoPrecompila.value == 2)
            {
                for (int i = listaImpiccato[indiceParolaAttuale].Length - 1; i > listaImpiccato[indiceParolaAttuale].Length - 1 - int.Parse(contenitoreParole.GetChild(indiceParolaAttuale).name); i--)
                {
                    parolaMostrata[i].color = new Color32(255, 146, 3, 255);
                    parolaMostrata[i].text = listaImpiccato[indiceParolaAttuale][i].ToString().ToUpper();
                    lettereTrovate++;
                    riempimentoBody[indiceParolaAttuale] += parolaMostrata[i].text;
                }
            }
            for (int i = 0; i < listaImpiccato[indiceParolaAttuale].Length; i++)
            {
                parolaMostrata[i].transform.parent.gameObject.SetActive(true);
            }
            UIParola.GetComponent<Animation>()["ApparizioneParola"].speed = 1;
            UIParola.GetComponent<Animation>()["ApparizioneParola"].time = 0;
            UIParola.GetComponent<Animation>().Play("ApparizioneParola");
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1;
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0;
            Tastiera.GetComponent<Animation>().Play("ApparizioneTastiera");
            // A lost word leaves the lives Image on the error sprite with its Text hidden, so both
            // are restored before the next word.
            if (UIVite.GetComponent<Image>().sprite.name != "Vite")
            {
                UIVite.GetComponentInChildren<Text>().enabled = true;
                UIVite.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Lettura/Impiccato/Vite");
            }
            UIVite.GetComponent<Animation>()["ApparizioneVita"].speed = 1;
            UIVite.GetComponent<Animation>()["ApparizioneVita"].time = 0;
            UIVite.GetComponent<Animation>().Play("ApparizioneVita");
            // Input returns only here or at the end of the game, because the solving and losing
            // paths leave it disabled.
            eventi.enabled = true;
            UISuggerimenti.GetComponent<Button>().interactable = true;
            tempoReazioneAttivo = true;
        }
        else
        {
            StartCoroutine(AnimazioneFinale());
        }
    }
    /// <summary>
    /// Handles a keyboard press: it records the key, checks the letter against the part of the word
    /// that is not prefilled, reveals every matching blank slot, and either finishes the word or
    /// costs a life.
    /// </summary>
    public void LetteraScelta()
    {
        GameObject go = eventi.currentSelectedGameObject.gameObject;

        // Input is blocked at once so no second key is handled before this one is resolved; each
        // outcome re-enables it or leaves that to the following coroutine.
        eventi.enabled = false;
        go.GetComponent<Button>().interactable = false;
        go.GetComponent<Image>().color = Color.grey;
        go.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;

        // The letter is the first character of the key's caption, in lower case.
        char lettera = go.GetComponentInChildren<TextMeshProUGUI>().text.ToLower()[0];
        tastiSceltiBody[indiceParolaAttuale] += lettera;

        string parola = listaImpiccato[indiceParolaAttuale];
        
        // Only the non-prefilled part counts. For "cane" with 2 letters prefilled from the start,
        // the search is in "ne", so pressing C counts as wrong.
        if (campoPrecompila.value == 1)
        {
            parola = parola.Substring(int.Parse(contenitoreParole.GetChild(indiceParolaAttuale).name));
    
        }
        else if (campoPrecompila.value == 2)
        {
            parola = parola.Substring(0, parola.Length - int.Parse(contenitoreParole.GetChild(indiceParolaAttuale).name));
        }

        if (parola.Contains(lettera))
        {
            bottoni.Play();
            for (int i = 0; i < listaImpiccato[indiceParolaAttuale].Length; i++)
            {
                // Only blank slots are filled, so prefilled or already revealed letters are not
                // counted twice.
                if (listaImpiccato[indiceParolaAttuale][i] == lettera && parolaMostrata[i].text == "_")
                {
                    parolaMostrata[i].text = lettera.ToString().ToUpper();
                    lettereTrovate++;

                    if (lettereTrovate == listaImpiccato[indiceParolaAttuale].Length)
                    {
                        // The word is complete: the bar target grows by 1/word count, the word is
                        // marked correct, and ProssimaParola takes over with input still blocked.
                        posizione = UIBarraEnergia.transform.GetChild(0).GetComponent<Image>().fillAmount + 1f / listaImpiccato.Count;
                        UIBarraEnergia.transform.GetChild(0).GetComponent<AudioSource>().Play();
                        i = 19;
                        paroleCorrette++;
                        accuratezzaBody.Add(true);
                        eventi.enabled = false;

                        StartCoroutine(ProssimaParola());
                    }
                    else
                    {
                        eventi.enabled = true;
                    }
                }
            }
        }
        else
        {
            // A miss is recorded, the key turns red, and DecrementaVita handles the lives.
            lettereErrateBody[indiceParolaAttuale] += lettera;
            audioErrato.Play();
            go.GetComponent<Image>().color = new Color32(239, 83, 80, 255);
            go.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;

            StartCoroutine(DecrementaVita());
        }
    }
    /// <summary>
    /// Takes one life from the number shown in UIVite. At zero the word is lost: the full word is
    /// shown in red, marked incorrect, and the game moves on. Otherwise the counter is animated and
    /// input returns.
    /// </summary>
    IEnumerator DecrementaVita()
    {
        int numeroDiVite = int.Parse(UIVite.GetComponentInChildren<Text>().text);
        // The pre-decrement means a display of 1 reaches 0 and loses the word; a display of 3
        // becomes 2 and play continues.
        if ((--numeroDiVite) < 1)
        {
            
            yield return new WaitForSeconds(0.2f);
            UIVite.GetComponentInChildren<Text>().enabled = false;
            UIVite.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Lettura/Impiccato/ViteErrata1");
            yield return new WaitForSeconds(0.4f);
            UIVite.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Lettura/Impiccato/ViteErrata2");
            paroleErrate++;
            for (int i = 0; i < listaImpiccato[indiceParolaAttuale].Length; i++)
            {
                parolaMostrata[i].color = new Color32(239, 83, 80, 255);
                parolaMostrata[i].text = listaImpiccato[indiceParolaAttuale][i].ToString().ToUpper();
            }
            yield return new WaitForSeconds(1);
            
            // The false entry keeps accuratezzaBody at one entry per word, lined up with
            // listaImpiccato.
            accuratezzaBody.Add(false);
            StartCoroutine(ProssimaParola());
        }
        else
        {
            UIVite.GetComponent<Animation>().Play("AnimazioneVita");
            yield return new WaitForSeconds(0.1f);
            UIVite.GetComponentInChildren<Text>().text = numeroDiVite.ToString();

            eventi.enabled = true;
        }
    }
 
    /// <summary>
    /// Spends one hint to reveal a random blank letter of the current word, along with all its
    /// other occurrences. It also greys out the matching key and finishes the word if that
    /// completes it.
    /// </summary>
    IEnumerator DaiSuggerimento()
    {
        // Waits one frame before reading the counter.
        yield return null;
        if (int.Parse(UISuggerimenti.GetComponentInChildren<Text>().text) > 0)
        {
            audioSuggerimento.Play();
            eventi.enabled = false;
            UISuggerimenti.GetComponent<Button>().interactable = false;
            aiutiUtilizzati++;
            UISuggerimenti.GetComponentInChildren<Text>().text = (int.Parse(UISuggerimenti.GetComponentInChildren<Text>().text) - 1).ToString();
            int nuovoindice;
            // Draws random positions until it finds a slot still showing "_", read from UIParola's
            // children by index.
            do
            {
                nuovoindice = Random.Range(0, listaImpiccato[indiceParolaAttuale].Length);
            }
            while (UIParola.transform.GetChild(nuovoindice).GetComponentInChildren<TextMeshProUGUI>().text != "_");

            char lettera = listaImpiccato[indiceParolaAttuale][nuovoindice];
            lettereSuggeriteBody[indiceParolaAttuale] += lettera;
            GameObject bottoneSelezionato = null;
            // The key is found by its GameObject name, so keyboard buttons must be named with the
            // lower-case letter they type.
            foreach (Button bottone in tasti)
            {
                if (bottone.name == lettera.ToString())
                {
                    bottoneSelezionato = bottone.gameObject;
                    break;
                }
            }
         
            bottoneSelezionato.GetComponent<Button>().interactable = false;
            bottoneSelezionato.GetComponent<Image>().color = Color.grey;
            bottoneSelezionato.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;

            // Same reveal and completion logic as LetteraScelta; on completion the hint button
            // also stays disabled until ProssimaParola re-enables it.
            for (int i = 0; i < listaImpiccato[indiceParolaAttuale].Length; i++)
            {
                if (listaImpiccato[indiceParolaAttuale][i] == lettera && parolaMostrata[i].text == "_")
                {
                    parolaMostrata[i].text = lettera.ToString().ToUpper();
                    lettereTrovate++;

                    if (lettereTrovate == listaImpiccato[indiceParolaAttuale].Length)
                    {
                        posizione = UIBarraEnergia.transform.GetChild(0).GetComponent<Image>().fillAmount + 1f / listaImpiccato.Count;
                        UIBarraEnergia.transform.GetChild(0).GetComponent<AudioSource>().Play();
                        i = 19;
                        paroleCorrette++;
                        accuratezzaBody.Add(true);
                        UISuggerimenti.GetComponent<Button>().interactable = false;
                        eventi.enabled = false;
                        StartCoroutine(ProssimaParola());
                    }
                    else
                    {
                        eventi.enabled = true;
                        UISuggerimenti.GetComponent<Button>().interactable = true;
                    }
                }
            }
        }
        else
        {
            // With no hints left, only the error sound plays and nothing is spent.
            audioErrato.Play();
        }

    }
    #endregion
    #region  Fine Impiccato
    /// <summary>
    /// Closes the game: it resets and hides the hidden command, plays the side panels backwards,
    /// and picks the planet animation by comparing paroleCorrette with the cutoff. Then it restores
    /// the filter panel and starts the upload.
    /// </summary>
    IEnumerator AnimazioneFinale()
    {
        if (ComandoNascostoImpiccato.attiva)
        {
            ComandoNascostoImpiccato.ResetComandoNascosto();
        }
        ComandoNascostoImpiccato.transform.parent.gameObject.SetActive(false);
        UIVite.GetComponent<Animation>()["ApparizioneUI"].speed = -1;
        UIVite.GetComponent<Animation>()["ApparizioneUI"].time = UIVite.GetComponent<Animation>()["ApparizioneUI"].length;
        UIBarraEnergia.GetComponent<Animation>()["ApparizioneUI"].speed = -1;
        UIBarraEnergia.GetComponent<Animation>()["ApparizioneUI"].time = UIBarraEnergia.GetComponent<Animation>()["ApparizioneUI"].length;
        UISuggerimenti.GetComponent<Animation>()["ApparizioneUI"].speed = -1;
        UISuggerimenti.GetComponent<Animation>()["ApparizioneUI"].time = UISuggerimenti.GetComponent<Animation>()["ApparizioneUI"].length;
        UISuggerimenti.GetComponent<Animation>().Play("ApparizioneUI");
        UIVite.GetComponent<Animation>().Play("ApparizioneUI");
        UIBarraEnergia.GetComponent<Animation>().Play("ApparizioneUI");
        yield return new WaitForSeconds(0.6f);
        Stelle.GetComponent<Animation>().Play();
        // With cutoff 3, solving 3 of 5 words plays the success animation; a cutoff of 0 always
        // does.
        if (paroleCorrette >= int.Parse(valoreNumeroDiCutoff.text))
        {
            Pianeta.GetComponent<Animation>().Play("AnimazioneCorrettaImpiccato");
            yield return new WaitForSeconds(2.5f);
            Pianeta.transform.GetChild(0).localPosition = new Vector2(0, 9);
            Pianeta.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
        else
        {
            Pianeta.GetComponent<Animation>().Play("AnimazioneErrataImpiccato");
            yield return new WaitForSeconds(2.5f);
            Pianeta.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        // ResetScena runs before the upload, so the results popup appears over the filter panel.
        ResetScena();

        eventi.enabled = true;
        StartCoroutine(PostTE());
    }
    /// <summary>
    /// Sends the session settings as JSON, with the user id and the token from PlayerPrefs "token".
    /// On success it passes the returned "id" to PostDE; on failure it opens the retry popup with a
    /// fresh PostTE.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);

        var client = new RestClient("https://apps.example/ted/edu/impiccato/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        // Every value, numbers included, is sent as a JSON string, and the dropdowns send their
        // option captions rather than their indexes.
        string payloadParametri = "{\n" +
            "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n" +
            "    \"quantita\": \"" + listaImpiccato.Count + "\",\n" +
            "    \"erroriConcessi\": \"" + valoreNumeroDiErrori.text + "\",\n" +
            "    \"riempimento\": \"" + campoPrecompila.options[campoPrecompila.value].text + "\",\n" +
            "    \"suggerimentiConcessi\": \"" + valoreNumeroDiSuggerimenti.text + "\",\n" +
            "    \"classeGrammaticale\": \"" + campoClasseGrammaticale.options[campoClasseGrammaticale.value].text + "\",\n" +
            "    \"frequenza\": \"" + campoFrequenza.options[campoFrequenza.value].text + "\",\n" +
            "    \"minLettere\": \"" + valoreDa.text + "\",\n" +
            "    \"maxLettere\": \"" + valoreA.text + "\"\n" +
            "}";
        Debug.Log(payloadParametri);
        request.AddParameter("application/json", payloadParametri, ParameterType.RequestBody);
        RestResponse response = null;
        // The request runs on a worker task while the coroutine polls its completion each frame,
        // so the main thread keeps rendering; response is only read after the task finishes.
        Task task = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => task.IsCompleted);

        Debug.Log(response.Content);

        if (response.IsSuccessful)
        {
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // PostTE() creates a new iterator that has not run yet, so the retry starts the
            // request from the beginning.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }

    }
    /// <summary>
    /// Wires the retry button to start the given coroutine, then shows the popup over a darkened
    /// background after a 0.05 s wait.
    /// </summary>
    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Old listeners are removed so a retry button reused after several failures starts only
        // the latest request.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate
        {
            popUpRiprova.SetActive(false);

            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpRiprova.SetActive(true);
    }
    /// <summary>
    /// Sends one JSON object per played word to the session created by PostTE. On success it shows
    /// the results and zeroes the counters; on failure it retries only this step with the same id.
    /// </summary>
    IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);

        var client = new RestClient("https://apps.example/ted/edu/impiccato/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("x-app-ted", "");
        request.AddHeader("Content-Type", "application/json");
        RestResponse response = null;

        // Letter lists are built as quoted entries, each followed by a comma, and the last comma
        // is cut with Substring. Error letters "xz" give "x","z",, which is trimmed to "x","z".
        string payloadDato = "  [\n";
        for (int i = 0; i < listaImpiccato.Count; i++)
        {
            string lettereErrate = null;
            foreach(char lettera in lettereErrateBody[i])
            {
                lettereErrate += "\""+lettera+"\",";
            }
            
            string lettereSuggerite = null;
            foreach(char lettera in lettereSuggeriteBody[i])
            {
                lettereSuggerite += "\""+lettera+"\",";
            }

            string tasti = null;
            foreach(char lettera in tastiSceltiBody[i])
            {
                tasti +="\""+lettera+"\",";
            }
            // lettereErrate, lettereSuggerite and riempimento are left out when empty, while
            // tastiScelti is always present; accuratezza is the bool's text, "True" or "False".
            payloadDato += "" +
                "    {\n" +
                "    \"parola\": \"" + listaImpiccato[i] + "\",\n" +
                "    \"accuratezza\": \"" + accuratezzaBody[i] + "\",\n" +
                (string.IsNullOrEmpty(lettereErrateBody[i]) ? "" : "    \"lettereErrate\": [" + lettereErrate.Substring(0, lettereErrate.Length - 1) + "],\n") +
                (string.IsNullOrEmpty(lettereSuggeriteBody[i]) ? "" : "    \"lettereSuggerite\": [" + lettereSuggerite.Substring(0, lettereSuggerite.Length - 1) + "],\n") +
                (string.IsNullOrEmpty(riempimentoBody[i]) ? "" : "    \"riempimento\": \"" + riempimentoBody[i] +"\",\n")+
                "    \"tastiScelti\": [" + (string.IsNullOrEmpty(tasti) ? "" : tasti.Substring(0,tasti.Length-1)) + "],\n" +
                "    \"tempoReazione\": \"" + listaTempoReazioneBody[i] + "\"\n" +
                "    }" + ((i != (listaImpiccato.Count - 1)) ? "," : "") + "\n";
        }
        payloadDato += "  ]";
        Debug.Log(payloadDato);
        request.AddParameter("application/json", payloadDato, ParameterType.RequestBody);

        Task task = Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => task.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            popUpRiprova.SetActive(false);
            ScurisciSfondo.Attiva(false);
            caricamento.SetActive(false);
            StartCoroutine(ApriPopup("Risultati", "Totale parole indovinate: " + paroleCorrette.ToString() + "/" + listaImpiccato.Count.ToString() + "\nAiuti utilizzati: " + aiutiUtilizzati.ToString()));
            paroleCorrette = 0;
            paroleErrate = 0;
            aiutiUtilizzati = 0;
        }
        else
        {
            caricamento.SetActive(false);
            // A retry resends only the per-word data with the same session id, so the session is
            // not created twice.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }

    }
    /// <summary>
    /// Returns to the filter panel: it clears the 18 slots, re-enables the keys and the hint
    /// button, and sets the bar target to 0, which Update then eases toward. It then hides every
    /// game element.
    /// </summary>
    public void ResetScena()
    {
        UIParola.SetActive(false);
        for (int i = 0; i < 18; i++)
        {
            parolaMostrata[i].color = new Color32(18, 53, 91, 255);
            parolaMostrata[i].text = "_";
            parolaMostrata[i].transform.parent.gameObject.SetActive(false);
        }
        for (int i = 0; i < tasti.Length; i++)
        {
            tasti[i].interactable = true;
            tasti[i].GetComponent<Image>().color = Color.white;
            tasti[i].GetComponentInChildren<TextMeshProUGUI>().color = new Color32(18, 53, 91, 255);
        }
        UISuggerimenti.GetComponent<Button>().interactable = true;
        posizione = 0;
        Stelle.SetActive(false);
        Pianeta.SetActive(false);
        Tastiera.SetActive(false);
        UIVite.SetActive(false);
        UIBarraEnergia.SetActive(false);
        UISuggerimenti.SetActive(false);
        scenaImpiccato.SetActive(false);
        scenaFiltri.SetActive(true);
    }
    #endregion
    /// <summary>
    /// Sets the word panel's width from the current word length, covering 3 to 18 letters (9 and 10
    /// get the same width). Any other length keeps the previous size.
    /// </summary>
    private void ResizeWidhtParola()
    {

        if (listaImpiccato[indiceParolaAttuale].Length == 3)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 4)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(270, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 5)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(310, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 6)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(380, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 7)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 8)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 9)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(570, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 10)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(570, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 11)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 12)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(690, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 13)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(770, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 14)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(830, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 15)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(880, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 16)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(950, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 17)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(960, 100);

        }
        else if (listaImpiccato[indiceParolaAttuale].Length == 18)
        {
            UIParola.GetComponent<RectTransform>().sizeDelta = new Vector2(1030, 100);

        }
    }
}
