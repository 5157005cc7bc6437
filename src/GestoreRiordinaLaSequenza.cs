/*
 * Runs a number-ordering exercise in two phases that share the listaSequenze array, with up to ten
 * slots. On the parameter screen, random space-separated number strings (integers, decimals,
 * fractions and negatives, depending on difficulty) are generated into the slots and drawn as rows
 * that can be refreshed, deleted or counted up and down. IniziaRunButtonClick switches to the game
 * screen and starts Run for each slot in turn; Run sorts the current string into
 * listaSequenzaOrdinata and fills the keyboard. Each key press is checked against the next
 * expected value, growing the train or ending the sequence through TerminaGioco, which either
 * starts the next Run or shows averaged timing results. Update moves the train toward newPosition
 * every frame and watches for a top-edge swipe that arms esci as a way out of the game.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Reads Button, AudioSource and Image components from its own GameObject through GetComponent, so
/// that object must carry all three.
/// </summary>
public class GestoreRiordinaLaSequenza : MonoBehaviour
{
    [Header("SUONI")]
    public AudioSource bottoni;

    [Header("ANIMAZIONI")]
    public Animation animazioneSuggerimento;

    /// <summary>
    /// Target position that Update eases the train toward every frame; the coroutines only change
    /// this value and never move the train directly, and x -17 is the parked spot that both
    /// TerminaGioco and esci restore.
    /// </summary>
    Vector2 newPosition = new (-17f, -1.53f);

    #region VARIABILI
    [Header("DEFINIZIONE OGGETTI UI")]
    public Button iniziaButton;
    public Button numeroDiEserciziMeno;
    public Button numeroDiItemMeno;
    public Button infoSuggerimentiButton;
    public Button numeroDiEserciziPiù;
    public Button numeroDiItemPiù;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button rigeneraListaButton;
    public SpriteRenderer spriteSemaforo;

    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClasse;
    public Dropdown dropdownOrdinamento;
    public RectTransform contenitoreSequenze;
    public Transform topOrdinamento;
    public InputField valoreNumeroDiEsercizi;
    public InputField valoreNumeroDiItem;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public GameObject caricamento;
    public GameObject treno;
    public GameObject scenaGioco;
    public GameObject scenaParametri; 
    public GameObject tastiera;
    /// <summary>
    /// Only wheels active in the hierarchy are spun, at a rate derived from the train's horizontal
    /// speed each frame.
    /// </summary>
    public Transform[] ruote;

    /// <summary>
    /// Captured in Awake; it is switched off around presses to block input, and its
    /// currentSelectedGameObject tells the shared plus/minus handlers which button was clicked.
    /// </summary>
    private EventSystem eventi;
    /// <summary>
    /// Train position from the previous frame, which Update uses to turn movement into a speed.
    /// </summary>
    private Vector2 prevPosition;

    /// <summary>
    /// numeroSequenzaAttuale indexes the slot being played in listaSequenze;
    /// indiceNumeroSequenzaAttuale is the position in listaSequenzaOrdinata of the next value the
    /// player must pick.
    /// </summary>
    private int numeroSequenzaAttuale,indiceNumeroSequenzaAttuale;
    /// <summary>
    /// Per-run counts shown in the results popup; IniziaRunButtonClick sets both back to 0.
    /// </summary>
    private int corretti, errati;
    /// <summary>
    /// swipe stays true while a press that began in the top-left corner keeps moving right inside
    /// the top band; attiva becomes true once that drag is released in the top-right corner, which
    /// shows the overlay and lets esci act.
    /// </summary>
    private bool swipe, attiva;
    /// <summary>
    /// Reaction times in milliseconds, at most one per played sequence, added by TerminaGioco.
    /// </summary>
    private List<int> listaTreazione = new();
    /// <summary>
    /// Onset times in milliseconds, added on the first key press of each sequence.
    /// </summary>
    private List<int> listaOnset = new();

    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Reset from the hint dropdown at each Run and cleared once the hint is used, so the hint
    /// works at most once per sequence.
    /// </summary>
    private bool suggerimentoDisponibile;

    /// <summary>
    /// Seconds counted in Update while their flags are set: onset runs until the first press,
    /// treazione until the sequence ends.
    /// </summary>
    private float onset, treazione;
    private bool onsetattivo, treazioneattivo;
    /// <summary>
    /// Counts up to 5 in 0.02 s steps while the overlay is active; any other release and esci set
    /// it back to 0.
    /// </summary>
    private int indiceComandoNascosto;

    #endregion

    // Al risveglio
    void Awake()
    {
        // Caps the frame rate at 60, which sets how fast the per-frame Lerp in Update appears to
        // move.
        Application.targetFrameRate = 60;
        eventi = EventSystem.current;
       
        // LISTENERS
        GetComponent<Button>().onClick.AddListener(() => { esci(); });
        // Both plus buttons and both minus buttons share one handler per field, which tells them
        // apart by the clicked object's name.
        numeroDiEserciziMeno.onClick.AddListener(() => { CambiaNumeroDiEsercizi(); });
        numeroDiEserciziPiù.onClick.AddListener(() => { CambiaNumeroDiEsercizi(); });
        numeroDiItemMeno.onClick.AddListener(() => { CambiaNumeroDiItem(); });
        numeroDiItemPiù.onClick.AddListener(() => { CambiaNumeroDiItem(); });
        // A new difficulty makes every active sequence be regenerated so all of them match the
        // chosen class.
        dropDownClasse.onValueChanged.AddListener((int a) => { GeneraLista(); });
        // Typed values are checked only when editing ends; the handlers clamp the value into range
        // and redraw.
        valoreNumeroDiEsercizi.onEndEdit.AddListener((string a) => { AggiornaNumeroDaInputField(); });
        valoreNumeroDiItem.onEndEdit.AddListener((string a) => { AggiornaNumeroDaInputFieldItem(); });
        rigeneraListaButton.onClick.AddListener(() => { GetComponent<AudioSource>().Play(); GeneraLista(); });
        // The close button is expected as the second child of the popup's first child; both popups
        // start WaitChiudi by its name, and that coroutine closes whichever popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        indietroButton.GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(Esci()); });
        buttonInfoGesture.onClick.AddListener(() => { StartCoroutine(ApriPopUpGesture()); });
        infoSuggerimentiButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni","Richiedendo il suggerimento, verrà collocato correttamente il numero successivo della sequenza.")); });
        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });
        dropDownClasse.onValueChanged.AddListener((int a) => { GeneraLista(); });

        // Fills the first slots and, through AggiornaNumeroDaInputField, draws the rows, so the
        // parameter screen is populated before the first frame.
        GeneraLista();
    }

    
    #region SETUP
    // Genero la nuova lista di sequenze
    private void GeneraLista()
    {
        // Aggiornamento lista sequenze
        for (int i = 0; i < int.Parse(valoreNumeroDiEsercizi.text); i++)
        {
            // Aggiornamento della singola sequenza
            listaSequenze[i] = CreaListaElementi();
        }
        // Regenerates the first N slots, where N is parsed from the exercise field, then redraws;
        // since those slots are now non-empty, the redraw only shows them and hides rows N to 9.
        AggiornaNumeroDaInputField();
    }

    /// <summary>
    /// Builds one sequence: it seeds the list with the kind of number the difficulty requires, adds
    /// random numbers until the item count is reached while rejecting any value already present in
    /// another form, then shuffles and joins them with spaces. Example: at class 1 with "1/2"
    /// already present, a drawn "2/4" is rejected by CheckNumeroFratto because both evaluate to
    /// 0.5.
    /// </summary>
    private string CreaListaElementi()
    {
        List<string> ListaDaRitornare = new List<string>();
        string NumeroDaGenerare = "";

        #region SUPERFACILE
        // Class 0 seeds one positive integer and one decimal, so both kinds always appear; class 1
        // seeds a fraction; any other value seeds a negative number.
        if(dropDownClasse.value == 0)
        {
        ListaDaRitornare.Add(GeneraNumeroInteroPositivo());
        ListaDaRitornare.Add(GeneraNumeroDecimale());
        }
        #endregion

        #region FACILE
        else if (dropDownClasse.value == 1)
        {
            ListaDaRitornare.Add(GeneraNumeroFratto()); // Il numero fratto deve appartenere per forza alla sequenza
        }
        #endregion

        #region DIFFICILE
        else
        {
            ListaDaRitornare.Add(GeneraNumeroNegativo());
        }
        #endregion

        // If the item count is smaller than the seeded count, the loop is skipped and the seed
        // stays as it is; at class 0 with a count of 1 the sequence still has two numbers.
        while(ListaDaRitornare.Count < int.Parse(valoreNumeroDiItem.text))
        {
            #region SUPERFACILE
            if (dropDownClasse.value == 0)
            {
                // The integer Random.Range excludes its upper bound, so this yields 0 or 1, an
                // even split between integer and decimal.
                if (Random.Range(0,2) == 0)
                {
                    NumeroDaGenerare = GeneraNumeroInteroPositivo();
                } 
                else
                {
                    NumeroDaGenerare = GeneraNumeroDecimale();
                }
            }
            #endregion

            #region FACILE
            else if (dropDownClasse.value == 1)
            {
                // Yields 0, 1 or 2, so class 1 picks integer, decimal or fraction with equal odds.
                int Select = Random.Range(0, 3);
                if (Select == 0)
                {
                    NumeroDaGenerare = GeneraNumeroInteroPositivo();
                }
                else if (Select == 1)
                {
                    NumeroDaGenerare = GeneraNumeroDecimale();
                }
                else if (Select == 2)
                {
                    NumeroDaGenerare = GeneraNumeroFratto();
                }
            }
            #endregion

            #region DIFFICILE
            else if (dropDownClasse.value == 2)
            {
                // Yields 0 to 3, adding negatives as a fourth equally likely kind at class 2.
                int Select = Random.Range(0, 4);
                if (Select == 0)
                {
                    NumeroDaGenerare = GeneraNumeroInteroPositivo();
                }
                else if (Select == 1)
                {
                    NumeroDaGenerare = GeneraNumeroDecimale();
                }
                else if (Select == 2)
                {
                    NumeroDaGenerare = GeneraNumeroFratto();
                }
                else if (Select == 3)
                {
                    NumeroDaGenerare = GeneraNumeroNegativo();
                }
            }
            #endregion

            // Controllo se non è già presente il numero o uno equivalente(esempio: 0.5 e 1/2)
            if (ListaDaRitornare.Contains(NumeroDaGenerare) || (NumeroDaGenerare.Contains("/") && CheckNumeroFratto(int.Parse(NumeroDaGenerare.Split("/")[0]), int.Parse(NumeroDaGenerare.Split("/")[1]), ListaDaRitornare)) || (NumeroDaGenerare.Contains(",") && CheckNumeroDecimale(NumeroDaGenerare, ListaDaRitornare)))
            {
                // Drops the candidate and draws again; the count does not grow, so the loop only
                // ends once enough distinct values are found.
                continue;
            }

            // Only values that passed the exact-text and equal-value tests reach the list, so no
            // two items in a sequence are equal in value.
            ListaDaRitornare.Add(NumeroDaGenerare);
        }

        // Each element gets one random sort key, which gives a random order; the seeded item
        // therefore does not always come first.
        return String.Join(" ", ListaDaRitornare.OrderBy(x => Random.value).ToList());
    }

    //Genera numero intero positivo casuale
    private string GeneraNumeroInteroPositivo()
    {
        // The integer overload excludes the maximum, so the value ranges from 0 to 1000 inclusive.
        return Random.Range (0, 1001).ToString();
    }

    //Genera numero decimale casuale
    private string GeneraNumeroDecimale()
    {
        double randomDecimal;
        do
        {
        // Rounds a random float between 0 and 1001 to 1, 2 or 3 decimal places; the loop repeats
        // when rounding lands on a whole number, e.g. 12.0004 at three places becomes 12.
        randomDecimal = System.Math.Round(Random.Range(0.0f, 1001.0f), Random.Range(1, 4));
        }
        while (randomDecimal == (int)randomDecimal);
        return randomDecimal.ToString();
    }

    /// <summary>
    /// Returns true when the exact text is already listed or when any listed fraction has the same
    /// float value; the value is parsed with the current culture, the same one that produced the
    /// decimal text.
    /// </summary>
    private bool CheckNumeroDecimale(string numero, List<string> listaDaControllare)
    {
        if(listaDaControllare.Contains(numero))
        {
            return true;
        }

        foreach (string str in listaDaControllare)
        {
            // Float division and float equality decide the match, so "1/4" matches a decimal that
            // parses to 0.25.
            if(str.Contains("/") && float.Parse(numero) == float.Parse(str.Split("/")[0]) / float.Parse(str.Split("/")[1]))
            {
                return true;
            }
        }

        return false;       
    }

    //Genera numero fratto casuale
    private string GeneraNumeroFratto()
    {
        string NumeroFratto;
        int numeratore, denominatore;

        // Numerator 0 to 100 and denominator 1 to 100, so there is no division by zero. The loop
        // rejects whole values, including a numerator of 0 and cases like 6/3. Fractions are not
        // reduced, which is why CheckNumeroFratto compares values.
        do {
        numeratore = Random.Range(0, 101);
        denominatore = Random.Range(1, 101);
        NumeroFratto = numeratore.ToString() + "/" + denominatore.ToString();
        }
        while (numeratore/(float)denominatore == (int)(numeratore/(float)denominatore));

        return NumeroFratto;
    }

    /// <summary>
    /// Returns true if the same fraction text is present, or if any listed decimal or fraction has
    /// the same float value; for negative fractions the numerator passed in keeps its sign.
    /// </summary>
    private bool CheckNumeroFratto(int numeratore, int denominatore, List<string> listaDaControllare)
    {
        if (listaDaControllare.Contains(numeratore.ToString() + "/" + denominatore.ToString()))
        {
            return true;
        }

        foreach (string str in listaDaControllare)
        {
            // Only items whose text contains a comma are treated as decimals, so this branch
            // depends on the decimal separator that the current culture produces.
            if(str.Contains(",") && numeratore / (float)denominatore == float.Parse(str))
            {
                return true;
            }

            if(str.Contains("/") && numeratore / (float)denominatore == float.Parse(str.Split("/")[0]) / float.Parse(str.Split("/")[1]))
            {
                return true;
            }
        }

        return false;
    }

    //Genera numero negativo casuale (intero, decimale o fratto)
    private string GeneraNumeroNegativo()
    {
        // Integer Random.Range gives 0, 1 or 2, so each negative kind is equally likely; the
        // result is the positive value with a "-" prefix, e.g. "-7/3".
        int select = Random.Range(0, 3);

        if (select == 0)
        {
            return "-" + GeneraNumeroInteroPositivo();
        }
        else if (select == 1)
        {
            return "-" + GeneraNumeroDecimale();
        }
        else
        {
            return "-" + GeneraNumeroFratto();
        }
    }
    #endregion
    
    #region MODIFICA LISTA
    // Eliminazione di un elemento
    private void EliminaElemento(int posizione)
    {
        // Counts active rows, shifts the slot contents left from the deleted position while
        // walking the deleted row's object to the end, then clears and hides that last row.
        bottoni.Play();
        int numeroDiElementiPresenti = 0;
        // Active rows equal the number of used slots, since every redraw hides the rows past the
        // count.
        foreach (Transform item in contenitoreSequenze)
        {
            if (item.gameObject.activeSelf)
            {
                numeroDiElementiPresenti++;
            }
        }

        // Example with 4 rows, deleting row 1: at i=1 slot 1 gets slot 2 and the row object moves
        // to index 2; at i=2 slot 2 gets slot 3 and the same object moves to 3; then slot 3 is
        // cleared and that object is hidden, while the surviving rows keep their own texts in the
        // new order.
        for(int i = posizione; i < numeroDiElementiPresenti - 1; i++)
        {
            if (listaSequenze[i] != "")
            {
                listaSequenze[i] = listaSequenze[i + 1];
                // Moving the deleted row down one sibling place, rather than rewriting texts,
                // keeps each visible row paired with its slot, because the click listeners read
                // the sibling index when clicked.
                contenitoreSequenze.GetChild(i).SetSiblingIndex(i + 1);
            }
        }

        // An empty string marks a free slot, which AggiornaNumeroDaInputField and the plus handler
        // fill again.
        listaSequenze[numeroDiElementiPresenti - 1] = string.Empty; // Aggiorno il valore nella lista
        contenitoreSequenze.GetChild(numeroDiElementiPresenti - 1).gameObject.SetActive(false); // Aggiorno il valore anche a video


        // Cambiamento del numero massimo di esercizi
        if (numeroDiElementiPresenti - 1 <= 1)
        {
            // With a single exercise left, the minus button and the first row's delete button are
            // disabled, so at least one sequence always remains.
            valoreNumeroDiEsercizi.text = "1";
            numeroDiEserciziMeno.GetComponent<Button>().interactable = false;
            contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = false;
        }
        else
        {
            valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) - 1).ToString();
        }

        // Abilitazione del più se non abilitato
        if (!numeroDiEserciziPiù.GetComponent<Button>().interactable)
        {
            numeroDiEserciziPiù.GetComponent<Button>().interactable = true;
        }

        // Rebuilds the layout at once so the remaining rows close the gap in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreSequenze.GetComponent<RectTransform>());
    }

    // Cambiamento numero esercizi tramite barra (valore InputField)
    private void AggiornaNumeroDaInputField()
    {
        // An empty field falls back to 1 before parsing, but non-numeric text still reaches
        // int.Parse.
        if (string.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }

        // Three cases: clamp to 10 and disable plus, clamp to 1 and disable minus, or enable both;
        // each case fills empty slots up to the count, draws those rows and hides rows count to 9.
        // The container is therefore expected to have ten rows.
        if (int.Parse(valoreNumeroDiEsercizi.text) >= 10)
        {
            valoreNumeroDiEsercizi.text = "10";
            numeroDiEserciziPiù.GetComponent<Button>().interactable = false;
            if (!numeroDiEserciziMeno.GetComponent<Button>().interactable)
            {
                numeroDiEserciziMeno.GetComponent<Button>().interactable = true;
            }

            // Empty slots in the range get a fresh sequence, so raising the count shows new rows
            // instead of blank ones.
            for (int i = 0; i < int.Parse(valoreNumeroDiEsercizi.text); i++)
            {
                if (listaSequenze[i] == "")
                {
                    listaSequenze[i] = CreaListaElementi();
                }
                MostraPrefabParola(listaSequenze[i], contenitoreSequenze.GetChild(i));
            }
            // Rows past the count stay hidden but keep their slot text.
            for (int i = int.Parse(valoreNumeroDiEsercizi.text); i < 10; i++)
            {
                contenitoreSequenze.GetChild(i).gameObject.SetActive(false); //Disattivo gli esercizi non utilizzati
            }

            // More than one exercise is shown, so the first row may be deleted again.
            contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
        }
        else if (int.Parse(valoreNumeroDiEsercizi.text) <= 1)
        {
            // Anything below 1 becomes 1; only slot 0 is drawn and rows 1 to 9 are hidden.
            valoreNumeroDiEsercizi.text = "1";
            numeroDiEserciziMeno.GetComponent<Button>().interactable = false;
            if (!numeroDiEserciziPiù.GetComponent<Button>().interactable)
            {
                numeroDiEserciziPiù.GetComponent<Button>().interactable = true;
            }

            // With a zero-length array there is nothing to draw, so the else branch hides every
            // row.
            if (listaSequenze.Length != 0)
            {
                if (listaSequenze[0] == "")
                {
                    listaSequenze[0] = CreaListaElementi();
                }

                MostraPrefabParola(listaSequenze[0], contenitoreSequenze.GetChild(0));

                for (int i = 1; i < 10; i++)
                {
                    contenitoreSequenze.GetChild(i).gameObject.SetActive(false); //Disattivo gli esercizi non utilizzati
                }

                // The first row's refresh button is turned back on when the array has room for
                // more than one sequence.
                if (listaSequenze.Length > 1 && !contenitoreSequenze.GetChild(0).GetChild(2).GetChild(0).GetComponent<Button>().interactable)
                {
                    contenitoreSequenze.GetChild(0).GetChild(2).GetChild(0).GetComponent<Button>().interactable = true; //Attivo il refresh del primo esercizio
                }

                // The delete button on the lone row is disabled so the last sequence cannot be
                // removed.
                contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = false;
            }
            else
            {
                foreach (Transform item in contenitoreSequenze)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (!numeroDiEserciziMeno.GetComponent<Button>().interactable)
            {
                numeroDiEserciziMeno.GetComponent<Button>().interactable = true;
            }

            if (!numeroDiEserciziPiù.GetComponent<Button>().interactable)
            {
                numeroDiEserciziPiù.GetComponent<Button>().interactable = true;
            }
            for (int i = 0; i < int.Parse(valoreNumeroDiEsercizi.text); i++)
            {
                if (listaSequenze[i] == "")
                {
                    listaSequenze[i] = CreaListaElementi();
                }
                MostraPrefabParola(listaSequenze[i], contenitoreSequenze.GetChild(i));
            }
            for (int i = int.Parse(valoreNumeroDiEsercizi.text); i < 10; i++)
            {
                contenitoreSequenze.GetChild(i).gameObject.SetActive(false); //Disattivo gli esercizi non utilizzati
            }

            contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreSequenze.GetComponent<RectTransform>());
    }

    // Cambiamento numero item tramite barra
    private void AggiornaNumeroDaInputFieldItem()
    {
        // An empty field falls back to 3 before it is parsed.
        if (string.IsNullOrEmpty(valoreNumeroDiItem.text))
        {
            valoreNumeroDiItem.text = "3";
        }

        // The item count is clamped to 1 to 10 and the plus/minus buttons are toggled accordingly,
        // in the same way as for the exercise count.
        if (int.Parse(valoreNumeroDiItem.text) >= 10)
        {
            valoreNumeroDiItem.text = "10";
            numeroDiItemPiù.GetComponent<Button>().interactable = false;
            if (!numeroDiItemMeno.GetComponent<Button>().interactable)
            {
                numeroDiItemMeno.GetComponent<Button>().interactable = true;
            }

            // Redraws all ten rows with their current slot text before GeneraLista rebuilds them
            // with the new item count.
            for (int i = 0; i < 10; i++)
            {
                MostraPrefabParola(listaSequenze[i], contenitoreSequenze.GetChild(i));
            }
        }
        else if (int.Parse(valoreNumeroDiItem.text) <= 1)
        {
            // A typed value can go down to 1, while the minus button stops at 3.
            valoreNumeroDiItem.text = "1";
            numeroDiItemMeno.GetComponent<Button>().interactable = false;
            if (!numeroDiItemPiù.GetComponent<Button>().interactable)
            {
                numeroDiItemPiù.GetComponent<Button>().interactable = true;
            }

            MostraPrefabParola(listaSequenze[0], contenitoreSequenze.GetChild(0));
            for (int i = 1; i < 10; i++)
            {
                contenitoreSequenze.GetChild(i).gameObject.SetActive(false); //Disattivo gli esercizi non utilizzati
            }

            // Disables the first row's delete button in this case.
            contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = false;
            
        }
        else
        {
            if (!numeroDiItemMeno.GetComponent<Button>().interactable)
            {
                numeroDiItemMeno.GetComponent<Button>().interactable = true;
            }

            if (!numeroDiItemPiù.GetComponent<Button>().interactable)
            {
                numeroDiItemPiù.GetComponent<Button>().interactable = true;

            }
            // Redraws rows using the item count as the row bound.
            for (int i = 0; i < int.Parse(valoreNumeroDiItem.text); i++)
            {
                MostraPrefabParola(listaSequenze[i], contenitoreSequenze.GetChild(i));
            }
            for (int i = int.Parse(valoreNumeroDiItem.text); i < 10; i++)
            {
                contenitoreSequenze.GetChild(i).gameObject.SetActive(false); //Disattivo gli esercizi non utilizzati
            }

            contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
        }

        // Regenerates every active sequence with the new item count and redraws them, replacing
        // whatever was drawn above.
        GeneraLista();
    }

    // Cambiamento di un singolo elemento della lista
    private void CambiaElemento(int posizione)
    {
        // Called from a row's refresh button with that row's current sibling index.
        bottoni.Play(); // Faccio partire la musica
        // Cambiamento della singola sequenza
        listaSequenze[posizione] = CreaListaElementi();
        // Redraws only the changed row; the other rows and slots stay as they were.
        MostraPrefabParola(listaSequenze[posizione], contenitoreSequenze.GetChild(posizione));

        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreSequenze.GetComponent<RectTransform>());
    }

    // Tramite il "+" e il "-" cambio numero solo visivo e non mostro tutto il messaggio dei precedenti
    private void CambiaNumeroDiEsercizi()
    {
        bottoni.Play(); //Faccio partire la musica
        // The selected object is the plus or minus just clicked; only the names "Più" and "Meno"
        // do anything, and any other name falls through to the layout rebuild.
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // The current count N is also the index of the first unused slot. Example: with "3",
            // slot 3 (the fourth row) gets a new sequence and is shown, and then the field becomes
            // "4".
            listaSequenze[int.Parse(valoreNumeroDiEsercizi.text)] = CreaListaElementi();
            MostraPrefabParola(listaSequenze[int.Parse(valoreNumeroDiEsercizi.text)], contenitoreSequenze.GetChild(int.Parse(valoreNumeroDiEsercizi.text)));

            valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString(); //Cambio il valore dell'esercizio solo visivamente

            // After the increment, plus is disabled once the count reaches 10, the number of slots
            // and rows.
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 > 10)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            if(!numeroDiEserciziMeno.interactable)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            if(!contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable)
            {
                contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Stepping down to 1 or below hides row 1 and clears slot 1, and it disables minus and
            // the first row's delete button.
            if (int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false; // Se il numero è minore del minimo disabilito il "-"
                valoreNumeroDiEsercizi.text = "1";
                contenitoreSequenze.GetChild(1).gameObject.SetActive(false);
                listaSequenze[1] = "";
                contenitoreSequenze.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>().interactable = false;
            }
            else
            {
                // Example: going from 4 to 3 clears slot 3 and hides the fourth row, so the next
                // plus regenerates it.
                int nuovoValoreDiEsercizi = int.Parse(valoreNumeroDiEsercizi.text) - 1;
                valoreNumeroDiEsercizi.text = nuovoValoreDiEsercizi.ToString(); //Cambio il valore dell'esercizio visivamente

                listaSequenze[nuovoValoreDiEsercizi] = "";
                contenitoreSequenze.GetChild(nuovoValoreDiEsercizi).gameObject.SetActive(false);
            }

            if (!numeroDiEserciziPiù.GetComponent<Button>().interactable)
            {
                numeroDiEserciziPiù.GetComponent<Button>().interactable = true; // Riabilito il + se disabilitato
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreSequenze.GetComponent<RectTransform>());
    }

    // Tramite + e - cambio numero di item
    private void CambiaNumeroDiItem()
    {
        bottoni.Play(); // Faccio partire la musica
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            // Plus stops at 10 and then disables itself; below that it adds one.
            if (int.Parse(valoreNumeroDiItem.text) + 1 >= 10)
            {
                valoreNumeroDiItem.text = "10";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false; // Se il numero è maggiore del massimo disabilito il "+"
            }
            else
            {
                valoreNumeroDiItem.text = (int.Parse(valoreNumeroDiItem.text) + 1).ToString(); //Cambio il valore dell'esercizio solo visivamente
            }
            if (!numeroDiItemMeno.interactable)
            {
                numeroDiItemMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Minus stops at 3 and then disables itself, so the buttons keep the item count
            // between 3 and 10.
            if (int.Parse(valoreNumeroDiItem.text) - 1 <= 3)
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false; // Se il numero è minore del minimo disabilito il "-"
                valoreNumeroDiItem.text = "3";
            }
            else
            {
                valoreNumeroDiItem.text = (int.Parse(valoreNumeroDiItem.text) - 1).ToString();
            }

            if (!numeroDiItemPiù.GetComponent<Button>().interactable)
            {
                numeroDiItemPiù.GetComponent<Button>().interactable = true; // Riabilito il + se disabilitato
            }
        }
        // Every item change regenerates all active sequences with the new length.
        GeneraLista();

    }
    
    //Mostra parola/e a seconda di come è grande la frase(se è <6 ne mette una sola riga, se è >5 ne mette 2)
    private void MostraPrefabParola(string parola, Transform bottone_Parola)
    {
        #region Disattivazione iniziale della parola
        // A row has child 0 and child 1 as the two lines of number slots and child 2 as the
        // refresh and delete buttons; everything is hidden first so a shorter sequence leaves no
        // slots over from a longer one.
        foreach (Transform figlio in bottone_Parola.GetChild(0))
        {
            figlio.gameObject.SetActive(false);
        }
        foreach (Transform figlio in bottone_Parola.GetChild(1))
        {
            figlio.gameObject.SetActive(false);
        }
        // The second line is hidden here and is only turned back on for sequences of six or more
        // items.
        bottone_Parola.GetChild(1).gameObject.SetActive(false);
        #endregion

        #region Creazione della parola
        // Sequences are stored as single-space-separated tokens, so splitting gives one slot per
        // number.
        string[] splitParola = parola.Split(" ");

        // Up to five numbers fit on one line; from six on they are split over two lines, which
        // means each line needs five slots.
        if (splitParola.Length < 6)
        {
            for (int i = 0; i < splitParola.Length; i++)
            {
                if (splitParola[i].Contains("/"))
                {
                    // Fractions are drawn on three text lines, so their line spacing is tightened
                    // to 0.55 to fit the slot.
                    bottone_Parola.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().lineSpacing = 0.55f;
                }
                else
                {
                    bottone_Parola.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().lineSpacing = 1f;
                }
                string prova = splitParola[i];
                if (prova.Contains("-") && prova.Contains("/"))
                {
                    // A negative fraction such as "-7/3" becomes "   7", then "- ―", then "   3",
                    // with the minus placed beside the bar; the leading spaces keep the numerator
                    // and denominator lined up with the bar.
                    prova = "   " + prova.Replace("-", "").Split("/")[0] + "\n- ―\n   " + prova.Split("/")[1];
                }
                else if (prova.Contains("/"))
                {
                    // A plain fraction such as "7/3" becomes 7, a bar line and 3, one per line.
                    prova = prova.Replace("/", "\n―\n");
                }
                bottone_Parola.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = prova;
                bottone_Parola.GetChild(0).GetChild(i).gameObject.SetActive(true);
            }
        }
        else
        {
            // Turns the second line on for sequences of six or more; the first line gets (n+1)/2
            // numbers, e.g. 7 items give 4 and 3 and 10 items give 5 and 5.
            bottone_Parola.GetChild(1).gameObject.SetActive(true);

            //Se è dispari la prima riga avrà una parola in più
            int indexFrase = (splitParola.Length + 2 - 1) / 2;

            // Fills the first line with tokens 0 to indexFrase-1, formatted the same way as the
            // single-line case.
            for (int j = 0; j < indexFrase; j++)
            {
                if (splitParola[j].Contains("/"))
                {
                    bottone_Parola.GetChild(0).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 0.55f;
                }
                else
                {
                    bottone_Parola.GetChild(0).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 1f;
                }
                string prova = splitParola[j];
                if (prova.Contains("-") && prova.Contains("/"))
                {
                    prova = "   " + prova.Replace("-", "").Split("/")[0] + "\n- ―\n   " + prova.Split("/")[1];
                }
                else if (prova.Contains("/"))
                {
                    prova = prova.Replace("/", "\n―\n");
                }
                bottone_Parola.GetChild(0).GetChild(j).GetChild(0).GetComponent<Text>().text = prova;
                bottone_Parola.GetChild(0).GetChild(j).gameObject.SetActive(true);
            }

            // Fills the second line from token indexFrase onward, starting again at slot 0 of that
            // line.
            for (int j = 0; j < splitParola.Length - indexFrase; j++)
            {
                if (splitParola[indexFrase + j].Contains("/"))
                {
                    bottone_Parola.GetChild(1).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 0.55f;
                }
                else
                {
                    bottone_Parola.GetChild(1).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 1f;
                }
                string prova = splitParola[indexFrase + j];
                if (prova.Contains("-") && prova.Contains("/"))
                {
                    prova = "   " + prova.Replace("-", "").Split("/")[0] + "\n- ―\n   " + prova.Split("/")[1];
                }
                else if (prova.Contains("/"))
                {
                    prova = prova.Replace("/", "\n―\n");
                }

                bottone_Parola.GetChild(1).GetChild(j).GetChild(0).GetComponent<Text>().text = prova;
                bottone_Parola.GetChild(1).GetChild(j).gameObject.SetActive(true);
            }
        }
        #endregion

        #region Creazione dei listeners ai tasti rifresh e cestino dell'oggetto
        // Rows are redrawn many times; removing the old listeners first stops each redraw from
        // adding another handler, which would make one click refresh or delete more than once.
        bottone_Parola.GetChild(2).GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        bottone_Parola.GetChild(2).GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
        // The index is read when clicked, not when drawn, so the handlers still target the right
        // slot after EliminaElemento has reordered the rows.
        bottone_Parola.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() => { CambiaElemento(bottone_Parola.GetSiblingIndex()); });
        bottone_Parola.GetChild(2).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { EliminaElemento(bottone_Parola.GetSiblingIndex()); });
        #endregion

        // The row is activated last, after its slots and listeners are set.
        bottone_Parola.gameObject.SetActive(true);
    }
    #endregion
    
    #region OTHER FUNCTION
    // Tornare indietro
    public IEnumerator Esci()
    {
        // Input is off for 0.05 s so no other click is handled while the scene is leaving.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        // Loads the scene by name, so that name must be in the build's scene list.
        SceneManager.LoadScene("DisciplineScolastiche");
    }

    // Apertura pop-up
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        // Waits 0.05 s, then fills the title (first child of the first child) and the body (second
        // child) and shows the popup over the darkened background.
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;

        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    private IEnumerator ApriPopUpGesture()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the first opening stores 1 under
        // "istruzioni".
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            PlayerPrefs.SetInt("istruzioni", 1);
        }


        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }

    private IEnumerator WaitChiudi()
    {
        // Input is blocked for 0.05 s before the popup closes.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        // The generic popup is checked first; only one of the two is closed per call, and the
        // background is lightened in either case.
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
    #endregion

    #region GAMEMETHOD
    void Update()
    {
        // Both timers run only while their flags are set and use frame time, so they count real
        // seconds whatever the frame rate.
        if(onsetattivo)
        {
            onset += Time.deltaTime;
        }

        if(treazioneattivo)
        {
            treazione += Time.deltaTime;
        }

        // Lerp with deltaTime*1.3 moves the train a fixed share of the remaining distance each
        // frame, about 2% at 60 fps (0.0167 × 1.3), so it slows down as it nears the target.
        treno.transform.position = Vector2.Lerp(treno.transform.position, newPosition, Time.deltaTime * 1.3f);

        // Horizontal speed in units per second, scaled by 1.5 and used as degrees per frame;
        // moving right gives a positive speed and a clockwise spin.
        float speed = ((treno.transform.position.x - prevPosition.x) / Time.deltaTime) * 1.5f; // Per la velocità delle ruote

        foreach(Transform ruota in ruote)
        {
            if (ruota.gameObject.activeInHierarchy)
            {
                ruota.transform.Rotate(Vector3.forward, -speed);
            }
        }

        // Stored after the wheels turn so the next frame measures only that frame's movement.
        prevPosition = treno.transform.position;

        // The swipe is checked only while the game screen is shown. The top band is y above
        // height/1.25 (the top 20%) and the corners are the outer sixths; on 1920x1080 the start
        // must be x<320, y>864 and the release x>1600, y>864.
        if(scenaGioco.activeSelf)
        {
            // Gestisco eventuali swipe all'interno della scenaGioco
            if (Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
            {
                // A press in the top-left corner starts a possible swipe.
                swipe = true;
            }

            // Leaving the top band at any moment cancels the swipe.
            if(Input.mousePosition.y < Screen.height/1.25f)
            {
                swipe = false;
            }

            // Any leftward movement between frames cancels the swipe, so the drag must run
            // steadily to the right.
            if (Input.GetMouseButton(0) && swipe)
            {
                // vecchiaposizione is -1 at the start of a drag, so the first comparison never
                // cancels.
                if (Input.mousePosition.x < vecchiaposizione)
                {
                    swipe = false;
                }

                vecchiaposizione = Input.mousePosition.x;
            }

            if (Input.GetMouseButtonUp(0) && Input.mousePosition.x > Screen.width - Screen.width / 6 && Input.mousePosition.y > Screen.height / 1.25f)
            {
                // Resets the last x so the next drag starts with a neutral comparison.
                vecchiaposizione = -1;

                // A completed swipe turns the overlay on and makes this object's Image catch
                // clicks, which lets its Button reach esci.
                if (swipe)
                {
                    swipe = false;
                    attiva = true;
                    ScurisciSfondo.Attiva(true);
                    GetComponent<Image>().raycastTarget = true;
                }
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // A release anywhere outside the top-right corner cancels the swipe and hides an
                // active overlay.
                if (Input.mousePosition.x < Screen.width - Screen.width / 6 || Input.mousePosition.y < Screen.height / 1.25f)
                {
                    vecchiaposizione = -1;
                    swipe = false;
                    indiceComandoNascosto = 0;

                    if (attiva)
                    {
                        ScurisciSfondo.Attiva(false);
                        GetComponent<Image>().raycastTarget = false;
                        attiva = false;
                    }
                }
            }

            // Alpha rises or falls by 2 per second, so the overlay fades fully in or out in about
            // 0.5 s.
            if (attiva)
            {
                if (GetComponent<Image>().color.a < 1f)
                {
                    Image panniello = GetComponent<Image>();
                    panniello.color += new Color(0f, 0f, 0f, Time.deltaTime * 2f );
                }

                // Steps the counter once every 0.02 s until it reaches 5.
                if (indiceComandoNascosto < 5)
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        indiceComandoNascosto++;
                        timer = 0.02f;
                    }

                }
            }
            else
            {
                if (GetComponent<Image>().color.a > 0f)
                {
                    Image panniello = GetComponent<Image>();
                    panniello.color -= new Color (0f, 0f, 0f, Time.deltaTime * 2f);
                }
            }
        }
    }

    /// <summary>
    /// Resets the per-run statistics and starts from slot 0, then swaps screens and starts the
    /// first Run.
    /// </summary>
    void IniziaRunButtonClick()
    {
        listaOnset.Clear();
        listaTreazione.Clear();
        numeroSequenzaAttuale = 0;
        errati = 0; corretti = 0;

        ScurisciSfondo.Attiva(false);
        scenaParametri.SetActive(false);
        scenaGioco.SetActive(true);
        // Run plays slot numeroSequenzaAttuale; later sequences are started from TerminaGioco.
        StartCoroutine(Run());
    }

    /// <summary>
    /// Countdown that steps indiceComandoNascosto in Update.
    /// </summary>
    private float timer = 0.02f;
    /// <summary>
    /// Pointer x from the previous frame during a swipe; -1 means no drag is in progress.
    /// </summary>
    private float vecchiaposizione = -1f;
    /// <summary>
    /// Ten sequence slots, each a space-separated string; the code compares slots with "" to find
    /// free ones, and every loop assumes this length matches the ten rows.
    /// </summary>
    [SerializeField] private string[] listaSequenze = new string[10];
    /// <summary>
    /// Numbers of the sequence being played, in the order to pick them, formatted to match the
    /// keyboard label names.
    /// </summary>
    [SerializeField] private List<string> listaSequenzaOrdinata = new List<string>();
    /// <summary>
    /// Nine pairs indexed by correct picks minus one: x is the local x a new wagon slides to, and y
    /// is the x the whole train then moves to; nine entries cover every advance of a ten-item
    /// sequence.
    /// </summary>
    Vector2[] arrayPosizioniTreno = new Vector2[] { new Vector2(2.908f, -4.002f), new Vector2(1.812f, -3.454f), new Vector2(0.716f, -2.906f),
      new Vector2(-0.38f, -2.358f), new Vector2(-1.476f, -1.81f), new Vector2(-2.572f, -1.262f), new Vector2(-3.668f, -0.714f),
        new Vector2(-4.764f, -0.166f), new Vector2(-5.86f, 0.382f)};


    /// <summary>
    /// Starts one sequence: it sorts the target order, prepares the keyboard, drives the train in,
    /// and then shows the keyboard and starts the timers.
    /// </summary>
    IEnumerator Run()
    {
        // Hint availability is read again for each sequence, so a hint used earlier is offered
        // again.
        suggerimentoDisponibile = dropDownSuggerimento.value == 1;

        // Picking starts again from the first expected value.
        indiceNumeroSequenzaAttuale = 0;
        spriteSemaforo.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Matematica/Riordina la sequenza/Semaforo verde");
        // The train enters from its parked x -17 toward x -4.55, moved by Update.
        newPosition = new Vector2(-4.55f, -1.53f);
        treno.GetComponents<AudioSource>()[0].Play();


        // Gestione dell'ordine(crescente o decrescente) in cui riordinare i numeri contro la sequenza iniziale
        var listaPicked = dropdownOrdinamento.value == 0 ? listaSequenze[numeroSequenzaAttuale].Split(" ").Select(s => float.Parse(EvaluateFraction(s))).OrderBy(n => n).ToList() : listaSequenze[numeroSequenzaAttuale].Split(" ").Select(s => float.Parse(EvaluateFraction(s))).OrderByDescending(n => n).ToList();
        // The numbers are parsed through EvaluateFraction and sorted ascending for option 0 and
        // descending otherwise, e.g. "3/4 2 -1" gives -1, 0.75, 2 when ascending; formatting them
        // with "G" makes them match the key names set by GestioneTastiera.
        listaSequenzaOrdinata = listaPicked.Select(n => n.ToString("G")).ToList(); // Formattazione dei float per il confronto con i nomi dei tasti

        // The chosen order's label is shown in upper case above the keyboard.
        topOrdinamento.GetComponentInChildren<Text>().text = dropdownOrdinamento.options[dropdownOrdinamento.value].text.ToUpper();
        // Keys are filled before the train arrives so they are ready when the keyboard appears.
        GestioneTastiera();

        // Scena Gioco
        treno.transform.GetChild(9).gameObject.SetActive(true);

        // The coroutine waits for the train to arrive before showing the keyboard and starting the
        // timers.
        while (Vector2.Distance(treno.transform.localPosition, newPosition) > 0.1f)
        {
            yield return null;
        }
        // The red light marks that the player must now choose.
        spriteSemaforo.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Matematica/Riordina la sequenza/Semaforo rosso");

        // TerminaGioco leaves these animations reversed at their end, so speed and time are reset
        // to play forward from the start.
        tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1f;
        tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0f;

        topOrdinamento.GetComponent<Animation>()["ApparizioneTop"].speed = 1f;
        topOrdinamento.GetComponent<Animation>()["ApparizioneTop"].time = 0f;
        topOrdinamento.gameObject.SetActive(true);

        tastiera.SetActive(true);

        // The timers start 0.8 s after the keyboard appears, once its entry has had time to play.
        yield return new WaitForSeconds(0.8f);

        // Reaction time and onset both count from this moment; onset stops at the first press and
        // reaction time when the sequence ends.
        treazione = 0;
        treazioneattivo = true;

        onset = 0;
        onsetattivo = true;

        // The hint animation plays only when the dropdown allowed a hint for this sequence.
        if(suggerimentoDisponibile)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = 0f;
            animazioneSuggerimento.Play();
        }
    }

    // Valuta se il numero è fratto e restituisce la rappresentazione decimale, altrimenti lo restituisce in invariato
    string EvaluateFraction(string input)
    {
        // A token with '/' is evaluated as numerator divided by denominator; any other token comes
        // back unchanged.
        if (input.Contains('/')) 
        {
            string[] parts = input.Split('/');
            // The sign stays with the numerator, so "-3/4" gives -0.75.
            float result = float.Parse(parts[0]) / float.Parse(parts[1]);

            // The text follows the current culture's float formatting, the same way the sorted
            // list is formatted, so key names and expected values can be compared as strings.
            return result.ToString();
        } 
        else 
        {
            // Integers and decimals are returned as written, e.g. "12" stays "12".
            return input; 
        }   
    }

    void GestioneTastiera()
    {
        // The keyboard's first child holds two lines of up to five keys; both are hidden and then
        // rebuilt with the same line-split rule as the parameter rows.
        Transform ContenitoreBottoniTastiera = tastiera.transform.GetChild(0);
        ContenitoreBottoniTastiera.GetChild(0).gameObject.SetActive(false);
        ContenitoreBottoniTastiera.GetChild(1).gameObject.SetActive(false);

        // Uses the slot for the sequence being played, the same one Run sorted.
        string[] splitParola = listaSequenze[numeroSequenzaAttuale].Split(" ");
        // Fewer than six numbers use only the first line.
        if (splitParola.Length < 6)
        {
            for (int i = 0; i < splitParola.Length; i++)
            {
                if (splitParola[i].Contains("/"))
                {
                    ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().lineSpacing = 0.55f;
                }
                else
                {
                    ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().lineSpacing = 1f;
                }
                string prova = splitParola[i];
                if (prova.Contains("-") && prova.Contains("/"))
                {
                    prova = "   " + prova.Replace("-", "").Split("/")[0] + "\n- ―\n   " + prova.Split("/")[1];
                }
                else if (prova.Contains("/"))
                {
                    prova = prova.Replace("/", "\n―\n");
                }


                ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = prova;
                ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).name = EvaluateFraction(splitParola[i]); //valuta se ci troviamo in presenza di un valore in forma di frazione o decimale, nell'ultimo caso ritorna inalterato 


                // Negative labels are pulled in from the right, by 25 for fractions (which contain
                // the bar) and by 10 for other negatives, so the minus sign fits on the key; other
                // labels get no offset.
                if (prova.Contains("-"))
                {
                    if (prova.Contains("―"))
                    {
                        ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-25, 0);
                    }
                    else
                    {
                        ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10, 0);
                    }
                }
                else
                {
                    ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                }

                ContenitoreBottoniTastiera.GetChild(0).GetChild(i).gameObject.SetActive(true);
                // Keys pressed in the previous sequence were disabled, so each used key is made
                // clickable again.
                ContenitoreBottoniTastiera.GetChild(0).GetChild(i).GetComponent<Button>().interactable = true;
            }

            // Unused keys on the line are hidden, up to the five slots.
            for (int i = splitParola.Length; i < 5; i++)
            {
                ContenitoreBottoniTastiera.GetChild(0).GetChild(i).gameObject.SetActive(false);
            }
            ContenitoreBottoniTastiera.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            // Six or more numbers use both lines, split (n+1)/2 and the rest, as in the parameter
            // rows.
            ContenitoreBottoniTastiera.GetChild(1).gameObject.SetActive(true);

            //Se è dispari la prima riga avrà una parola in più
            int indexFrase = (splitParola.Length + 2 - 1) / 2;

            // Each key's label object is named with its numeric value, which
            // ContinuoGestioneTastoScelto and AttivaSuggerimento use to compare and to find keys.
            for (int j = 0; j < indexFrase; j++)
            {
                if (splitParola[j].Contains("/"))
                {
                    ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 0.55f;
                }
                else
                {
                    ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 1f;
                }
                string prova = splitParola[j];
                if (prova.Contains("-") && prova.Contains("/"))
                {
                    prova = "   " + prova.Replace("-", "").Split("/")[0] + "\n- ―\n   " + prova.Split("/")[1];
                }
                else if (prova.Contains("/"))
                {
                    prova = prova.Replace("/", "\n―\n");
                }
                ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).GetComponent<Text>().text = prova;
                ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).name = EvaluateFraction(splitParola[j]);

                if (prova.Contains("-"))
                {
                    if (prova.Contains("―"))
                    {
                        ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-25, 0);
                    }
                    else
                    {
                        ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10, 0);
                    }
                }
                else
                {
                    ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                }

                ContenitoreBottoniTastiera.GetChild(0).GetChild(j).gameObject.SetActive(true);
                ContenitoreBottoniTastiera.GetChild(0).GetChild(j).GetComponent<Button>().interactable = true;

            }
            // First-line keys past the split are hidden.
            for (int j = indexFrase; j < 5; j++)
            {
                ContenitoreBottoniTastiera.GetChild(0).GetChild(j).gameObject.SetActive(false);
            }

            for (int j = 0; j < splitParola.Length - indexFrase; j++)
            {
                if (splitParola[indexFrase + j].Contains("/"))
                {
                    ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 0.55f;
                }
                else
                {
                    ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).GetComponent<Text>().lineSpacing = 1f;
                }
                string prova = splitParola[indexFrase + j];
                if (prova.Contains("-") && prova.Contains("/"))
                {
                    prova = "   " + prova.Replace("-", "").Split("/")[0] + "\n- ―\n   " + prova.Split("/")[1];
                }
                else if (prova.Contains("/"))
                {
                    prova = prova.Replace("/", "\n―\n");
                }

                ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).GetComponent<Text>().text = prova;
                ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).name = EvaluateFraction(splitParola[indexFrase + j]);
                if (prova.Contains("-"))
                {
                    if (prova.Contains("―"))
                    {
                        ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-25, 0);
                    }
                    else
                    {
                        ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10, 0);
                    }
                }
                else
                {
                    ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                }

                ContenitoreBottoniTastiera.GetChild(1).GetChild(j).gameObject.SetActive(true);
                ContenitoreBottoniTastiera.GetChild(1).GetChild(j).GetComponent<Button>().interactable = true;
            }

            // Second-line keys past the remaining count are hidden.
            for (int j = splitParola.Length - indexFrase; j < 5; j++)
            {
                ContenitoreBottoniTastiera.GetChild(1).GetChild(j).gameObject.SetActive(false);
            }

            ContenitoreBottoniTastiera.GetChild(0).gameObject.SetActive(true);
            ContenitoreBottoniTastiera.GetChild(1).gameObject.SetActive(true);
        }
    }

    public void GestioneTastoScelto(Button tastoScelto)
    {
        // Input stays off until ContinueRun or TerminaGioco turns it back on, so presses cannot
        // overlap while a wagon moves or the sequence ends.
        eventi.enabled = false;
        // Only the first press of a sequence stops the onset timer; it is stored in milliseconds,
        // e.g. 1.2345 s becomes 1234.
        if(onsetattivo)
        {
            onsetattivo = false;
            listaOnset.Add((int)(onset * 1000));
        }

        // The check continues in a coroutine because the wrong-answer branch has to wait for its
        // animations.
        StartCoroutine(ContinuoGestioneTastoScelto(tastoScelto));
    }

    IEnumerator ContinuoGestioneTastoScelto(Button tastoScelto)
    {
        // The label's name holds the numeric value for comparison, and its text holds the
        // formatted display that is copied to the wagon.
        string valoreSceltoPerConfronto = tastoScelto.transform.GetChild(0).name;
        string valoreSceltoPerAssegnazioneTreno = tastoScelto.transform.GetChild(0).GetComponent<Text>().text;
        // A pressed key is disabled so the same number cannot be picked twice in a sequence.
        tastoScelto.interactable = false;


        //Riprodurre l'animazione di disappare il suggerimento se esso è ancora presente
        if (suggerimentoDisponibile && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }

        // The pick is right only if it equals the next value in the sorted order.
        if (listaSequenzaOrdinata[indiceNumeroSequenzaAttuale] == valoreSceltoPerConfronto)
        {
            spriteSemaforo.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Matematica/Riordina la sequenza/Semaforo verde");
            scenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            scenaGioco.GetComponent<AudioSource>().Play();

            // The last expected value labels the current wagon, counts the sequence as correct and
            // ends it.
            if (indiceNumeroSequenzaAttuale == listaSequenzaOrdinata.Count-1) 
            {
                if (valoreSceltoPerAssegnazioneTreno.Contains("―"))
                {
                    // Wagons use TextMesh with a tighter 0.45 spacing when the text contains the
                    // fraction bar.
                    treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale).GetChild(5).GetComponent<TextMesh>().lineSpacing = 0.45f;
                }
                else
                {
                    treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale).GetChild(5).GetComponent<TextMesh>().lineSpacing = 1f;
                }
                treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale).GetChild(5).GetComponent<TextMesh>().text = valoreSceltoPerAssegnazioneTreno;
                treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale).GetChild(5).gameObject.SetActive(true);

                corretti++;

                StartCoroutine(TerminaGioco(true));                
            }
            else
            {
                // After the increment, wagon 10-index is the same one that 9-index named before,
                // so the pick is written on the wagon already in place; e.g. the first right pick
                // labels wagon 9 and brings in wagon 8.
                indiceNumeroSequenzaAttuale++; 

                if (valoreSceltoPerAssegnazioneTreno.Contains("―"))
                {
                    treno.transform.GetChild(10 - indiceNumeroSequenzaAttuale).GetChild(5).GetComponent<TextMesh>().lineSpacing = 0.45f;
                }
                else
                {
                    treno.transform.GetChild(10 - indiceNumeroSequenzaAttuale).GetChild(5).GetComponent<TextMesh>().lineSpacing = 1f;
                }
                treno.transform.GetChild(10 - indiceNumeroSequenzaAttuale).GetChild(5).GetComponent<TextMesh>().text = valoreSceltoPerAssegnazioneTreno;
                treno.transform.GetChild(10 - indiceNumeroSequenzaAttuale).GetChild(5).gameObject.SetActive(true);

                // The next wagon is placed at local x -12 and shown, and ContinueRun then slides
                // it into position.
                treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale).transform.localPosition = new Vector2(-12, 0);
                treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale).gameObject.SetActive(true);

                StartCoroutine(ContinueRun());
            }
            
        }
        else
        {
            // A wrong pick plays the error sound and, after 0.5 s, animates the key that should
            // have been chosen.
            scenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            scenaGioco.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(0.5f);

            // GameObject.Find only finds active objects, and the key is found by the label name
            // that equals the expected value.
            GameObject.Find(listaSequenzaOrdinata[indiceNumeroSequenzaAttuale]).transform.parent.GetComponent<Animation>().Play("AnimazioneSceltaCorretta");

            // The correct-key animation has 2 s before the sequence is ended as wrong.
            yield return new WaitForSeconds(2f);
 
            // Any single wrong pick ends the sequence, so each sequence counts as one right or one
            // wrong.
            errati++;
            StartCoroutine(TerminaGioco(false));
        }
    }

    IEnumerator ContinueRun()
    {
        // Slides the newly added wagon in, then moves the train and sets up for the next pick.
        Transform vagone = treno.transform.GetChild(9 - indiceNumeroSequenzaAttuale);
        Vector2 startPos = vagone.localPosition;
        // Uses the pair for the wagon just added: index 1 after the first right pick reads entry
        // 0.
        Vector2 targetPos = new Vector2(arrayPosizioniTreno[indiceNumeroSequenzaAttuale - 1].x, 0);
        float speed = 1.1f;
        float t = 0;

        treno.transform.GetChild(10).GetComponent<AudioSource>().Play();

        // t grows by 1.1 per second, so the slide reaches its target in about 0.9 s; the loop
        // stops within 0.1 units of it.
        while (Vector2.Distance(vagone.localPosition, targetPos) > 0.1f)
        {
            t += Time.deltaTime * speed;
            vagone.localPosition = Vector2.Lerp(startPos, targetPos, t);

            yield return null;
        }

        // Snaps to the exact target so the small remaining gap does not pile up.
        vagone.localPosition = targetPos;
        // The train's new target uses the y of the same pair as its x, and Update eases it there.
        newPosition = new Vector2(arrayPosizioniTreno[indiceNumeroSequenzaAttuale - 1].y, -1.53f);
        // Input comes back for the next pick only after the wagon has arrived.
        eventi.enabled = true;

        // The hint returns for the next pick only if it has not been used in this sequence.
        if (suggerimentoDisponibile)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = 0f;
            animazioneSuggerimento.Play();
        }
        
        spriteSemaforo.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Matematica/Riordina la sequenza/Semaforo rosso");
    }

    IEnumerator TerminaGioco(bool corretto)
    {
        // The reaction time is stored once per sequence, in milliseconds.
        if (treazioneattivo)
        {
            treazioneattivo = false;
            listaTreazione.Add((int)(treazione * 1000));
        }

        // Playing the entry animations backwards from their end hides the keyboard and the top
        // label.
        tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = -1f;
        tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length;
        tastiera.GetComponent<Animation>().Play();

        topOrdinamento.GetComponent<Animation>()["ApparizioneTop"].speed = -1f;
        topOrdinamento.GetComponent<Animation>()["ApparizioneTop"].time = topOrdinamento.GetComponent<Animation>()["ApparizioneTop"].length;
        topOrdinamento.GetComponent<Animation>().Play();

        // The train's second AudioSource plays as it leaves.
        treno.GetComponents<AudioSource>()[1].Play();

        yield return new WaitForSeconds(2f);

        // After 2 s the train leaves to the right for a right sequence and to the left for a wrong
        // one.
        newPosition = new Vector2(corretto ? 17 : -17, -1.53f);

        yield return new WaitForSeconds(2f);

        // While it is hidden, Update keeps moving the train's transform toward x -17, so it starts
        // the next sequence from the left.
        treno.SetActive(false);
        newPosition = new Vector2(-17f, -1.53f);

        // Clears the labels on all ten wagons and hides the wagons so the next sequence starts
        // from an empty train.
        for(int i = 0; i < 10; i++)
        {
            treno.transform.GetChild(i).GetChild(5).GetComponent<TextMesh>().text = "";
            treno.transform.GetChild(i).GetChild(5).gameObject.SetActive(false);
            treno.transform.GetChild(i).gameObject.SetActive(false);
        }

        // The train stays hidden for 2 s before it is shown again.
        yield return new WaitForSeconds(2f);

        treno.SetActive(true);
        spriteSemaforo.sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Matematica/Riordina la sequenza/Semaforo rosso");

        tastiera.gameObject.SetActive(false);
        topOrdinamento.gameObject.SetActive(false);

        // Moves to the next slot; input was left off since the last press and is turned back on
        // here.
        numeroSequenzaAttuale++;
        eventi.enabled = true;


        // After the last exercise the overlay is closed if it is open, the parameter screen
        // returns and the results are shown.
        if(numeroSequenzaAttuale  >= int.Parse(valoreNumeroDiEsercizi.text))
        {
            // esci only acts while attiva is true, so it is called here just to close an open
            // overlay.
            if (attiva) { esci(); }
            scenaGioco.SetActive(false);
            scenaParametri.SetActive(true);
            // The averages use integer division, e.g. onsets 1200, 1500 and 1801 give 4501/3 =
            // 1500 ms.
            StartCoroutine(ApriPopup("Risultati", $"Esercizi corretti: {corretti}/{corretti+errati}\nOnset medio: {listaOnset.Sum() / listaOnset.Count}ms\nTempo di reazione medio: {listaTreazione.Sum() / listaTreazione.Count}ms"));
        }
        else
        {
            // Starts the next sequence, which plays slot numeroSequenzaAttuale.
            StartCoroutine(Run());
        }
    }


    public void AttivaSuggerimento()
    {
        // Hides the hint by playing its animation backwards from the end.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        // Cleared before the press so ContinuoGestioneTastoScelto does not replay the hide
        // animation and ContinueRun does not show the hint again in this sequence.
        suggerimentoDisponibile = false;

        // Presses the right key for the player by finding the label named after the expected value
        // and passing its parent Button, so the normal press path and timing apply.
        GestioneTastoScelto(GameObject.Find(listaSequenzaOrdinata[indiceNumeroSequenzaAttuale]).transform.parent.GetComponent<Button>());
    }
    #endregion
    public void esci()
    {
        // Called by this object's Button, registered in Awake, and at the end of a run; it acts
        // only while the swipe overlay is active and then abandons the current game and returns to
        // the parameter screen.
        if (attiva)
        {
            scenaGioco.SetActive(false);
            topOrdinamento.gameObject.SetActive(false);
            tastiera.gameObject.SetActive(false);
            newPosition = new Vector2(-17f, -1.53f);


            // Resets all ten wagons as TerminaGioco does, so the next run starts with an empty
            // train.
            for (int i = 0; i < 10; i++)
            {
                treno.transform.GetChild(i).GetChild(5).GetComponent<TextMesh>().text = "";
                treno.transform.GetChild(i).GetChild(5).gameObject.SetActive(false);
                treno.transform.GetChild(i).gameObject.SetActive(false);
            }

            tastiera.SetActive(false);

            attiva = false;
            onsetattivo = false;
            treazioneattivo = false;
            indiceComandoNascosto = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            // Alpha 0 makes the overlay disappear at once instead of fading out in Update.
            GetComponent<Image>().color = new Color(1, 1, 1, 0);

            // Stops Run, ContinueRun, TerminaGioco and any other coroutine of this component, so
            // no pending step changes the screens after this exit.
            StopAllCoroutines();

            // The hint is hidden only if it is still available and not already playing backwards.
            if (suggerimentoDisponibile && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                animazioneSuggerimento.Play();
            }

            // The parameter screen is shown last, after the game state has been reset.
            scenaParametri.SetActive(true);
        }
    }
}
