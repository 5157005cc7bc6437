/*
 * Sets up a two-team quiz from the selected CSV: a red and a light-blue list of question cards,
 * whose count, single questions or whole set can be changed before starting. Each team has a drawn
 * list (the static domandeRossa and domandeAzzurra) and a pool of undrawn lines (the Copia lists);
 * drawing moves a line from pool to list, and removing or swapping moves one back. Start rebuilds
 * cards from lists that still hold questions, or draws minimo per team. Plus/minus taps, long
 * presses timed in Update and typed values all go through CambiaNumeroDiDomande, which clamps the
 * count and calls aggiornaLista.
 */
using System;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;

public class GestoreSchedeDidatticheSfida : MonoBehaviour
{
    /// <summary>
    /// Second line of the CSV text, set in Start; being static, it stays readable after this scene
    /// is left.
    /// </summary>
    public static string istruzioni;
    private List<string> domande = new List<string>(); //contiene le domande caricate dal csv
    /// <summary>
    /// Pool of CSV lines the light-blue team has not drawn yet. tocco is true while a plus or minus
    /// button is held down.
    /// </summary>
    private List<string> domandeCopiaAzzurra = new List<string>(); private bool tocco;
    /// <summary>
    /// raggiunto records that a long press has already stepped the count, so releasing the button
    /// must not add a further single step.
    /// </summary>
    private List<string> domandeCopiaRossa = new List<string>();    private bool raggiunto;
    /// <summary>
    /// Drawn questions per team, one CSV line per card and in card order. They are static, so they
    /// outlast a scene change and Start uses them to restore a challenge; both lists are kept the
    /// same length by every method here. timertocco counts seconds of the current press.
    /// </summary>
    public static List<string> domandeRossa = new List<string>();   private float timertocco;
    public static List<string> domandeAzzurra = new List<string>();    public Button infoAiutiButton;
    /// <summary>
    /// Questions per team; it always matches the number of cards in each column once a change has
    /// been applied.
    /// </summary>
    private static int valoreNumeroDiDomande;   public Button indietroButton;
    /// <summary>
    /// Upper bound of questions per team, used by the clamping in CambiaNumeroDiDomande and by the
    /// resume branch in Start.
    /// </summary>
    private int massimo = 50;   public Button iniziaButton;
    /// <summary>
    /// minimo is the lower bound of questions per team, computed in Start from the team sizes.
    /// </summary>
    public Scurisci ScurisciSfondo; private int minimo;
    public GameObject PopUp;    public GameObject prefabDomanda;
    /// <summary>
    /// aiuti is the dropdown index of the chosen help level; static, so the choice is shown again
    /// when the scene is reopened.
    /// </summary>
    public GameObject numeroDiDomandeMeno;  public static int aiuti;
    public GameObject numeroDiDomandePiù;   public Dropdown dropdownAiuti;
    public GameObject caricamento;  
    public Text titoloScheda;   //contiene il titolo della scheda
    public InputField ValoreNumeroDiDomande; //contiene il numero di domande impostato dall'utente
    public Transform contenitoreDomande;          //contiene l'elemento padre di tutte le domande 

    // Start is called before the first frame update
    void Start()
    {
        // Setting the dropdown before the listener is added restores the stored choice without
        // running the listener.
        dropdownAiuti.value = aiuti;
        dropdownAiuti.onValueChanged.AddListener(delegate
        {
            aiuti = dropdownAiuti.value;
        });

        // Lines are split on both CRLF and LF so files saved with either line ending give the same
        // entries.
        istruzioni = GestoreDisciplineScolasticheSfida.csvSelezionato.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)[1];
        //carica il testo del file csv nella lista di elementi domande, rimuovendo dal testo l'intestazione, mantenendo solo le domande
        domande = GestoreDisciplineScolasticheSfida.csvSelezionato.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Skip(3).ToList();

        //a pressione del tasto indietro, si cambia scena al menu principale
        indietroButton.onClick.AddListener(() => StartCoroutine(indietro()));

        // Each team gets at least as many questions as the larger team has students. Example: 4
        // red and 6 light-blue students give minimo 6.
        minimo = math.max(GestoreInterfaccia.listaStudentiSquadraRossa.Count, GestoreInterfaccia.listaStudentiSquadraAzzurra.Count);

        //se ho ritrovato una sfida avviata
        if (domandeRossa.Count > 0)
        {
            // Resume branch: the count comes from the stored list, not from minimo, so a count
            // chosen earlier is kept.
            valoreNumeroDiDomande = domandeRossa.Count;
            // The pool starts as every question and loses each one already drawn, matched by the
            // id in the first '|' field.
            domandeCopiaRossa = new List<string>(domande);
            numeroDiDomandeMeno.GetComponent<Button>().interactable = true;
            
            //si disabilita il pulsante per aggiungere domande in caso in caso se ne stiano generando 50 per squadra
            if (domandeRossa.Count == massimo)
            numeroDiDomandePiù.GetComponent<Button>().interactable = false;

            //genera la lista di domande per la squadra 1
            for (int i = 0; i < domandeRossa.Count; i++)
            {
                string idx = domandeRossa[i].Split("|")[0];
                domandeCopiaRossa.RemoveAll(x => x.Split('|')[0] == idx);
                // Card text is built from the '|' fields: field 1 is the question in bold, fields
                // 2 to 5 are options A to D.
                GameObject gameObjectDomanda = Instantiate(prefabDomanda);
                string[] parti = domandeRossa[i].Split('|');
                string domanda = parti.Length >= 3 ? parti[1] : "";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
                gameObjectDomanda.GetComponent<Image>().color = Color.red;
                // Cards go three levels below the first child of contenitoreDomande; the second
                // child holds the light-blue column with the same structure.
                gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(0).GetChild(0).GetChild(0));
                // SetParent keeps the world transform by default, which can change the scale under
                // a scaled canvas; resetting it to 1 keeps the prefab's size.
                gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
                // parti is declared inside the loop, so each listener captures the id of its own
                // card.
                gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaRossa(gameObjectDomanda, parti[0]));
                // Forces the layout to be recalculated now rather than at the end of the frame, so
                // the column's size already includes the new card.
                LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(0).GetComponent<RectTransform>());
            }

            //genera la lista di domande per la squadra 2
            domandeCopiaAzzurra = new List<string>(domande);
            // The loop bound is the red count, which relies on both lists having the same length.
            for (int i = 0; i < domandeRossa.Count; i++)
            {
                string idx = domandeAzzurra[i].Split("|")[0];
                domandeCopiaAzzurra.RemoveAll(x => x.Split('|')[0] == idx);
                GameObject gameObjectDomanda = Instantiate(prefabDomanda);
                string[] parti = domandeAzzurra[i].Split('|');
                string domanda = parti.Length >= 3 ? parti[1] : "";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
                // Light-blue tint as RGBA bytes, distinguishing the team's cards from the red
                // ones.
                gameObjectDomanda.GetComponent<Image>().color = new Color32(0, 176, 240, 255);
                gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(1).GetChild(0).GetChild(0));
                gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
                gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaAzzurra(gameObjectDomanda, parti[0]));
                LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(1).GetComponent<RectTransform>());
            }
        }
        else
        {
            // Fresh branch: each team starts with minimo questions. This draw requires the CSV to
            // hold at least minimo question lines.
            valoreNumeroDiDomande = minimo;

            System.Random random = new System.Random();

            //genera una lista di domande per la squadra 1 scegliendo casualmente dal csv tanti elementi quant'è il numero di domande generato
            domandeCopiaRossa = new List<string>(domande);
            for (int i = 0; i < minimo; i++)
            {
                // Drawing by index and removing from the pool means no question repeats within a
                // team; the light-blue team draws from its own full pool, so both teams can get
                // the same question.
                int index = random.Next(domandeCopiaRossa.Count);
                domandeRossa.Add(domandeCopiaRossa[index]);
                domandeCopiaRossa.RemoveAt(index);
                GameObject gameObjectDomanda = Instantiate(prefabDomanda);
                string[] parti = domandeRossa[i].Split('|');
                string domanda = parti.Length >= 3 ? parti[1] : "";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
                gameObjectDomanda.GetComponent<Image>().color = Color.red;
                gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(0).GetChild(0).GetChild(0));
                gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
                gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaRossa(gameObjectDomanda, parti[0]));
                LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(0).GetComponent<RectTransform>());
            }

            //genera una lista di domande per la squadra 2 scegliendo casualmente dal csv tanti elementi quant'è il numero di domande generato
            domandeCopiaAzzurra = new List<string>(domande);
            for (int i = 0; i < minimo; i++)
            {
                int index = random.Next(domandeCopiaAzzurra.Count);
                domandeAzzurra.Add(domandeCopiaAzzurra[index]);
                domandeCopiaAzzurra.RemoveAt(index);
                GameObject gameObjectDomanda = Instantiate(prefabDomanda);
                string[] parti = domandeAzzurra[i].Split('|');
                string domanda = parti.Length >= 3 ? parti[1] : "";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
                gameObjectDomanda.GetComponent<Image>().color = new Color32(0, 176, 240, 255);
                gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(1).GetChild(0).GetChild(0));
                gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
                gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaAzzurra(gameObjectDomanda, parti[0]));
            }
            // A single rebuild after the light-blue loop, while the red loop rebuilds after each
            // card.
            LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(1).GetComponent<RectTransform>());
        }

        // The count is shown in the field before the end-edit listener is added, so this
        // assignment does not trigger it.
        ValoreNumeroDiDomande.text = valoreNumeroDiDomande.ToString();
        ValoreNumeroDiDomande.onEndEdit.AddListener(delegate { AggiornaNumeroDaInputField(); });

        //carica il titolo della scheda scelta
        titoloScheda.text = GestoreDisciplineScolasticheSfida.csvSelezionato.name;

        //a pressione del tasto inizia, si cambia scena alla scena del gioco vero e proprio
        iniziaButton.onClick.AddListener(() => StartCoroutine("IniziaSfida"));
        infoAiutiButton.onClick.AddListener(() =>
        {
            this.GetComponent<AudioSource>().Play();
            StartCoroutine(ApriPopup("Informazioni", "Richiedendo l'aiuto meno incisivo, verrà rimosso un elemento distrattore, in caso di aiuto più incisivo verranno rimossi due elementi distrattori."));
        });

        // The popup's OK button is the second child of its first child.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
    }

    /// <summary>
    /// Plays the click sound, waits 0.05 s and loads the discipline selection scene; the drawn
    /// lists are not cleared here.
    /// </summary>
    IEnumerator indietro()
    {
        this.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolasticheSfida");
    }

    /// <summary>
    /// Swaps one red card: a random pool line replaces the card's line at the same position in
    /// domandeRossa, and the old line goes back to the pool. Example: pool of 20, card id 7; a pool
    /// line is drawn, leaves the pool and the line with id 7 is added, so the pool still holds 20
    /// lines.
    /// </summary>
    public void cambiaDomandaRossa(GameObject bottone, string idDomanda)
    {
        this.GetComponent<AudioSource>().Play();

        //genera un indice random tra le domande non utilizzate 
        System.Random random = new System.Random();
        // Needs a non-empty pool; after a swap the replaced question is available again, so it can
        // come back on a later swap.
        int index = random.Next(domandeCopiaRossa.Count);

        //cambia la domanda attualmente utilizzata con quella estratta in maniera random
        // The new question takes the old one's place, so the list stays in the order of the cards.
        domandeRossa[domandeRossa.FindIndex(d => d.Split('|')[0] == idDomanda)] = domandeCopiaRossa[index];
        // parti is read before RemoveAt, since the index is no longer valid once the line has left
        // the pool.
        string[] parti = domandeCopiaRossa[index].Split('|');
        string domanda = parti.Length >= 3 ? parti[1] : "";
        domandeCopiaRossa.RemoveAt(index);
        // The replaced line is looked up in the full question list by id, so the pool gets back
        // the line exactly as loaded.
        domandeCopiaRossa.Add(domande.FirstOrDefault(d => d.Split('|')[0] == idDomanda));
        bottone.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
        // The old listener captured the old id, which is no longer in domandeRossa; FindIndex
        // would return -1 on the next click. Clearing and rebinding with the new id keeps the card
        // clickable.
        bottone.GetComponent<Button>().onClick.RemoveAllListeners();
        bottone.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaRossa(bottone, parti[0]));
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(0).GetComponent<RectTransform>());
    }

    /// <summary>
    /// Same swap for the light-blue card column: the drawn line replaces the old one in place in
    /// domandeAzzurra, the old line returns to the light-blue pool and the card is re-labelled and
    /// rebound.
    /// </summary>
    public void cambiaDomandaAzzurra(GameObject bottone, string idDomanda)
    {
        this.GetComponent<AudioSource>().Play();

        //genera un indice random tra le domande non utilizzate 
        System.Random random = new System.Random();
        int index = random.Next(domandeCopiaAzzurra.Count);

        //cambia la domanda attualmente utilizzata con quella estratta in maniera random
        domandeAzzurra[domandeAzzurra.FindIndex(d => d.Split('|')[0] == idDomanda)] = domandeCopiaAzzurra[index];
        string[] parti = domandeCopiaAzzurra[index].Split('|');
        string domanda = parti.Length >= 3 ? parti[1] : "";
        domandeCopiaAzzurra.RemoveAt(index);
        domandeCopiaAzzurra.Add(domande.FirstOrDefault(d => d.Split('|')[0] == idDomanda));
        bottone.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
        bottone.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
        bottone.GetComponent<Button>().onClick.RemoveAllListeners();
        bottone.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaAzzurra(bottone, parti[0]));
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(1).GetComponent<RectTransform>());
    }

    //elimina tutte le domande generate nelle liste delle domande per entrambe le squadre
    //e ne genera di nuove
    public void rigeneraLista()
    {
        this.GetComponent<AudioSource>().Play();
        // Destroy is deferred to the end of the frame, so iterating the children while destroying
        // them does not skip any card.
        foreach (Transform carta in contenitoreDomande.GetChild(0).GetChild(0).GetChild(0))
            Destroy(carta.gameObject);
        foreach (Transform carta in contenitoreDomande.GetChild(1).GetChild(0).GetChild(0))
            Destroy(carta.gameObject);
        domandeRossa = new List<string>();
        domandeAzzurra = new List<string>();
        domandeCopiaRossa = new List<string>(domande);
        domandeCopiaAzzurra = new List<string>(domande);

        System.Random random = new System.Random();

        // valoreNumeroDiDomande is not changed here, so the counter field and button states stay
        // as they were.
        for (int i = 0; i < valoreNumeroDiDomande; i++)
        {
            int index = random.Next(domandeCopiaRossa.Count);
            domandeRossa.Add(domandeCopiaRossa[index]);
            domandeCopiaRossa.RemoveAt(index);
            GameObject gameObjectDomanda = Instantiate(prefabDomanda);
            string[] parti = domandeRossa[i].Split('|');
            string domanda = parti.Length >= 3 ? parti[1] : "";
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
            gameObjectDomanda.GetComponent<Image>().color = Color.red;
            gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(0).GetChild(0).GetChild(0));
            gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
            gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaRossa(gameObjectDomanda, parti[0]));
        }

        for (int i = 0; i < valoreNumeroDiDomande; i++)
        {
            int index = random.Next(domandeCopiaAzzurra.Count);
            domandeAzzurra.Add(domandeCopiaAzzurra[index]);
            domandeCopiaAzzurra.RemoveAt(index);
            GameObject gameObjectDomanda = Instantiate(prefabDomanda);
            string[] parti = domandeAzzurra[i].Split('|');
            string domanda = parti.Length >= 3 ? parti[1] : "";
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
            gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
            gameObjectDomanda.GetComponent<Image>().color = new Color32(0, 176, 240, 255);
            gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(1).GetChild(0).GetChild(0));
            gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
            gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaAzzurra(gameObjectDomanda,parti[0]));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(0).GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(contenitoreDomande.GetChild(1).GetComponent<RectTransform>());
    }

    //a seguito della pressione del tasto invio, aggiorna il numero di domande e modifica la lista di domande rispettando la stessa logica presente nei tasti più e meno
    public void AggiornaNumeroDaInputField()
    {
        // An empty field becomes 1 and is then clamped. Example: with minimo 5, an empty field
        // becomes "1", falls into the minimo branch and ends as 5 with the minus button disabled.
        if (string.IsNullOrEmpty(ValoreNumeroDiDomande.text))
            ValoreNumeroDiDomande.text = "1";
        // A quantity of 0 selects the typed-value branch of CambiaNumeroDiDomande.
        CambiaNumeroDiDomande(0);
    }

    //esegue le stesse operazioni quando viene premuto il pulsante Ok nel popup e quando si preme il tasto sfondo
    IEnumerator WaitChiudi()
    {
        this.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(0.05f);
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// Long-press repeat: while a button is held, each full 0.5 s of frame time steps the count by
    /// 10 and sets raggiunto. Example: holding 1.2 s gives two steps of 10 at about 0.5 s and 1.0
    /// s, and the release adds nothing.
    /// </summary>
    void Update()
    {
        //se si sta premendo il pulsante di aggiunta/sottrazione della domanda per più di mezzo secondo 
        if (tocco)
        {
            timertocco += Time.deltaTime;  //aumenta il contatore in base al tempo impiegato per eseguire ogni frame

            if (timertocco > 0.5f)
            {
                raggiunto = true;
                timertocco = 0f;    //azzera il contatore
                // The direction comes from the selected button's name inside
                // CambiaNumeroDiDomande.
                CambiaNumeroDiDomande(10);   //fa partire la funzione
            }
        }
    }
    
    //aumenta o diminuisce il numero di domande e aggiorna la lista di domande
    private void CambiaNumeroDiDomande(int quantità)
    {
        this.GetComponent<AudioSource>().Play();
        if (quantità > 0)
        {
            if (EventSystem.current.currentSelectedGameObject.name == "Più")
            {
                // Reaching or passing the top clamps to massimo and ends any long press. Example:
                // 45 + 10 = 55 ≥ 50, so the field shows 50 and the plus button is disabled.
                if (int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= massimo)
                {
                    EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = massimo.ToString();
                    valoreNumeroDiDomande = int.Parse(ValoreNumeroDiDomande.text);
                    EventSystem.current.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    tocco = false;
                    raggiunto = false;
                }
                else
                {
                    EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                    valoreNumeroDiDomande = int.Parse(ValoreNumeroDiDomande.text);
                    // A step up leaves room below, so the minus button is enabled again.
                    if (!numeroDiDomandeMeno.GetComponent<Button>().interactable)
                        numeroDiDomandeMeno.GetComponent<Button>().interactable = true;
                }
            }
            else if (EventSystem.current.currentSelectedGameObject.name == "Meno")
            {
                // Reaching or passing the bottom clamps to minimo. Example: minimo 5, field 12, a
                // step of 10 gives 2 ≤ 5, so the field shows 5 and minus is disabled.
                if (int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= minimo)
                {
                    EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = minimo.ToString();
                    valoreNumeroDiDomande = int.Parse(ValoreNumeroDiDomande.text);
                    EventSystem.current.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    tocco = false;
                    raggiunto = false;
                }
                else
                {
                    EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();
                    valoreNumeroDiDomande = int.Parse(ValoreNumeroDiDomande.text);
                }
                // Any step down leaves room above, so plus is enabled in both cases.
                if (!numeroDiDomandePiù.GetComponent<Button>().interactable)
                    numeroDiDomandePiù.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            // A typed value is clamped into the range from minimo to massimo, both ends included;
            // the selected object is the field here, so the button to turn off is named.
            if (int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= massimo)
            {
                EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = massimo.ToString();
                valoreNumeroDiDomande = int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text);
                numeroDiDomandePiù.GetComponent<Button>().interactable = false;
                tocco = false;
                raggiunto = false;
            }
            else if (int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= minimo)
            {
                EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = minimo.ToString();
                valoreNumeroDiDomande = int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text);
                numeroDiDomandeMeno.GetComponent<Button>().interactable = false;
                tocco = false;
                raggiunto = false;
            }
            else
            {
                valoreNumeroDiDomande = int.Parse(EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text);
                if (!numeroDiDomandeMeno.GetComponent<Button>().interactable)
                    numeroDiDomandeMeno.GetComponent<Button>().interactable = true;
                if (!numeroDiDomandePiù.GetComponent<Button>().interactable)
                    numeroDiDomandePiù.GetComponent<Button>().interactable = true;
            }
        }
        aggiornaLista();
    }

    //aggiorna la lista di domande aggiungendo/rimuovendone a seconda di come sia stato cambiato il numero di domande
    private void aggiornaLista()
    {
        // Fewer questions: cards are removed from the last index down. Example: 8 cards and a
        // count of 5 remove indices 7, 6 and 5; going backwards keeps the lower indices valid
        // after each RemoveAt.
        if (valoreNumeroDiDomande < contenitoreDomande.GetChild(0).GetChild(0).GetChild(0).childCount)
        {
            for (int i = contenitoreDomande.GetChild(0).GetChild(0).GetChild(0).childCount - 1; i >= valoreNumeroDiDomande; i--)
            {
                // Red and light-blue cards are removed in pairs at the same index, and their lines
                // go back to the pools so later draws can use them.
                Destroy(contenitoreDomande.GetChild(0).GetChild(0).GetChild(0).GetChild(i).gameObject);
                Destroy(contenitoreDomande.GetChild(1).GetChild(0).GetChild(0).GetChild(i).gameObject);
                domandeCopiaRossa.Add(domandeRossa[i]);
                domandeCopiaAzzurra.Add(domandeAzzurra[i]);
                domandeRossa.RemoveAt(i);
                domandeAzzurra.RemoveAt(i);
            }
        }
        else
        {
            System.Random random = new System.Random();

            // More questions: childCount equals the list length here, so domandeRossa[i] is the
            // line just added. Example: 5 cards and a count of 8 add indices 5, 6 and 7, one card
            // per team each time.
            for (int i = contenitoreDomande.GetChild(0).GetChild(0).GetChild(0).childCount; i < valoreNumeroDiDomande; i++)
            {
                int index = random.Next(domandeCopiaRossa.Count);
                domandeRossa.Add(domandeCopiaRossa[index]);
                domandeCopiaRossa.RemoveAt(index);
                GameObject gameObjectDomanda = Instantiate(prefabDomanda);
                string[] parti = domandeRossa[i].Split('|');
                string domanda = parti.Length >= 3 ? parti[1] : "";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti[2];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti[3];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti[4];
                gameObjectDomanda.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti[5];
                gameObjectDomanda.GetComponent<Image>().color = Color.red;
                gameObjectDomanda.transform.SetParent(contenitoreDomande.transform.GetChild(0).GetChild(0).GetChild(0));
                gameObjectDomanda.transform.localScale = new Vector2(1f, 1f);
                gameObjectDomanda.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaRossa(gameObjectDomanda, parti[0]));
                // The light-blue draw reuses index and domanda but keeps its own parti2, so each
                // listener captures the id of its own card.
                index = random.Next(domandeCopiaAzzurra.Count);
                domandeAzzurra.Add(domandeCopiaAzzurra[index]);
                domandeCopiaAzzurra.RemoveAt(index);
                GameObject gameObjectDomanda2 = Instantiate(prefabDomanda);
                string[] parti2 = domandeAzzurra[i].Split('|');
                domanda = parti2.Length >= 3 ? parti2[1] : "";
                gameObjectDomanda2.transform.GetChild(0).GetComponent<Text>().text = "<b>" + domanda + "</b>";
                gameObjectDomanda2.transform.GetChild(0).GetComponent<Text>().text += "\n<b>A)</b> " + parti2[2];
                gameObjectDomanda2.transform.GetChild(0).GetComponent<Text>().text += "\n<b>B)</b> " + parti2[3];
                gameObjectDomanda2.transform.GetChild(0).GetComponent<Text>().text += "\n<b>C)</b> " + parti2[4];
                gameObjectDomanda2.transform.GetChild(0).GetComponent<Text>().text += "\n<b>D)</b> " + parti2[5];
                gameObjectDomanda2.GetComponent<Image>().color = new Color32(0, 176, 240, 255);
                gameObjectDomanda2.transform.SetParent(contenitoreDomande.transform.GetChild(1).GetChild(0).GetChild(0));
                gameObjectDomanda2.transform.localScale = new Vector2(1f, 1f);
                gameObjectDomanda2.GetComponent<Button>().onClick.AddListener(() => cambiaDomandaAzzurra(gameObjectDomanda2, parti2[0]));
            }
        }
    }

    /// <summary>
    /// After 0.05 s starts loading the challenge scene in the background and shows the loading
    /// indicator while it loads.
    /// </summary>
    IEnumerator IniziaSfida()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadSceneAsync("SchedaSfida");
        caricamento.SetActive(true);
    }

    /// <summary>
    /// Starts timing a press only if the minus button is enabled; Update does the repeating.
    /// </summary>
    public void PointerDownMeno()
    {
        if (numeroDiDomandeMeno.GetComponent<Button>().interactable ==true)
        {
            tocco = true;
        }
    }

    /// <summary>
    /// A release counts as a single step of 1 only if no long-press step happened during the press;
    /// otherwise it just clears raggiunto for the next press.
    /// </summary>
    public void PointerUpMeno()
    {
        if (numeroDiDomandeMeno.GetComponent<Button>().interactable == true)
        {
            tocco = false;
            timertocco = 0f;    //azzera il contatore
            if (!raggiunto)
                CambiaNumeroDiDomande(1);
            else
                raggiunto = false;
        }
    }

    /// <summary>
    /// Same start of a press for the plus button.
    /// </summary>
    public void PointerDownPiù()
    {
        if (numeroDiDomandePiù.GetComponent<Button>().interactable == true)
        {
            tocco = true;
        }
    }

    /// <summary>
    /// Same release logic for the plus button: a single step of 1 after a short press, or just
    /// clearing raggiunto after a long one.
    /// </summary>
    public void PointerUpPiù()
    {
        if (numeroDiDomandePiù.GetComponent<Button>().interactable == true)
        {
            tocco = false;
            timertocco = 0f;    //azzera il contatore
            if (!raggiunto)
                CambiaNumeroDiDomande(1);
            else
                raggiunto = false;
        }
    }

    //apre i popup passati tramite parametro
    IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
}
