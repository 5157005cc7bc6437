/*
 * Runs the tachistoscope: it loops timing previews on the settings screen, presents the chosen
 * list after a countdown, and switches between screens and popups. AvviaMostraLista fills the
 * shared listaDaMostrare, from in-memory lists when modalità is "Crea" or from loaded text when it
 * is "Carica", and shuffles it if asked. In automatic mode it steps through every item itself. In
 * manual mode it hands off to MostraListaManuale, which shows one item per call. Both paths end in
 * ApriPopupFine, which starts PostTE. Presentation progress is kept in shared fields:
 * posizioneBarraMostraLista, indiceParolaMostrata and the flags flagMostraLista,
 * flagMostraListaManuale, mostraStimoloManuale and utilizzoModalitàManuale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using NativeFilePickerNamespace;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;
public partial class GestoreTachistoscopio : MonoBehaviour

{
    /// <summary>
    /// Reads display and gap times once, from the InputField under the second child of each field,
    /// so later edits take effect only on a new start; int.Parse throws FormatException on empty or
    /// non-numeric text. It then alternates "Esempio" and "Prova" with the current prestimulus,
    /// metronome and gap settings.
    /// </summary>
    public IEnumerator AvviaAnteprima()
    {
        tempo = int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text);
        intertempo = int.Parse(campoIntertempo.GetChild(1).GetComponent<InputField>().text);

        // The condition is checked only at the top of each cycle, so hiding the settings screen
        // lets the current Esempio/Prova pair finish before the loop ends.
        while (ScenaImpostazioni.activeSelf)
        {
            if (DropdownPrestimolo.value == 1)
            {
                // Prestimulus: an asterisk plus the rest of the word in fully transparent colour
                // (alpha 00), so the string keeps the length of "Esempio" and the asterisk sits
                // where the first letter will be; it stays for 0.5 s.
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "*<color=#00000000>sempio</color>";
                yield return new WaitForSeconds(0.5f);
            }
            AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "Esempio";
            if (DropdownMetronomo.value == 1) { metronomo.Play(); }
            // tempo is a float of milliseconds, so 1500 ms waits 1.5 s.
            yield return new WaitForSeconds(tempo / 1000);
            // A zero gap skips the blank frame entirely, so the next word replaces this one
            // directly.
            if (intertempo != 0)
            {
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "";
                yield return new WaitForSeconds(intertempo / 1000);
            }
            if (DropdownPrestimolo.value == 1)
            {
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "*<color=#00000000>rova</color>";
                yield return new WaitForSeconds(0.5f);
            }
            AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "Prova";
            if (DropdownMetronomo.value == 1) { metronomo.Play(); }
            yield return new WaitForSeconds(tempo / 1000);
            if (intertempo != 0)
            {
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "";
                yield return new WaitForSeconds(intertempo / 1000);
            }
        }
    }

    /// <summary>
    /// Manual-mode preview. The word stays on screen unless DropdownTempoManuale is 1, in which
    /// case it is cleared after tempoManuale. A six-frame hand animation then plays on TouchDx
    /// after "Esempio" and on TouchSx after "Prova".
    /// </summary>
    public IEnumerator AvviaAnteprimaManuale()
    {
        tempoManuale = int.Parse(campoTempoManuale.GetChild(1).GetComponent<InputField>().text);

        while (ScenaImpostazioni.activeSelf)
        {
            if (DropdownPrestimolo.value == 1)
            {
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "*<color=#00000000>sempio</color>";
                yield return new WaitForSeconds(0.5f);
            }
            AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "Esempio";
            if (DropdownTempoManuale.value == 1)
            {
                // Milliseconds to seconds as above: 500 ms waits half a second.
                yield return new WaitForSeconds(tempoManuale / 1000);
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "";
            }
            // A fixed 1 s pause before the hand demonstration, whether or not the word was already
            // cleared.
            yield return new WaitForSeconds(1f);

            TouchDx.GetComponent<Image>().color = new Color(242, 242, 242, 255);
            // Loads sprites "Immagini/Mano/1" through "Immagini/Mano/6" from Resources, 0.05 s
            // apart, so the hand animation lasts about 0.3 s before Play is called.
            for (int i = 1; i < 7; i++)
            {
                TouchDx.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Mano/" + i);
                yield return new WaitForSeconds(0.05f);
            }
            TouchDx.Play();

            if (DropdownPrestimolo.value == 1)
            {
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "*<color=#00000000>rova</color>";
                yield return new WaitForSeconds(0.5f);
            }
            AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "Prova";
            if (DropdownTempoManuale.value == 1)
            {
                yield return new WaitForSeconds(tempoManuale / 1000);
                AnteprimaImpostazioni.transform.GetChild(1).GetComponent<Text>().text = "";
            }
            yield return new WaitForSeconds(1f);

            TouchSx.GetComponent<Image>().color = new Color(242, 242, 242, 255);
            for (int i = 1; i < 7; i++)
            {
                TouchSx.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Mano/" + i);
                yield return new WaitForSeconds(0.05f);
            }
            TouchSx.Play();
        }
    }

    public IEnumerator AvviaMostraLista()
    {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so on the first run only the
        // gesture popup opens and no list is shown. ApriPopUpGesture stores 1, so the next call
        // goes on to the presentation.
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            StartCoroutine(ApriPopUpGesture());
        }
        else
        {
            List<string> listaPrima = new List<string>();
            List<string> listaSeconda = new List<string>();
            // Input through eventi is switched off for 0.05 s before the screens change, the same
            // pattern the screen-switching coroutines below use.
            eventi.enabled = false;
            yield return new WaitForSeconds(0.05f);
            eventi.enabled = true;
            ScenaFiltri.SetActive(false);
            ScenaStile.SetActive(false);
            ScenaImpostazioni.SetActive(false);
            ButtonAvanti.SetActive(false);

            // The progress position restarts at x = 0; each shown item raises x later on.
            posizioneBarraMostraLista = new Vector2(0, 1);
            // The presentation copies the style preview: background colour, text colour and font
            // size. The progress bar (child 1) is orange when background choice 0 is selected and
            // white otherwise, and it stays hidden until the countdown ends.
            MostraLista.GetComponent<Image>().color = AnteprimaStile.GetComponent<Image>().color;
            if (campoColoreSfondo.GetComponent<Dropdown>().value == 0)
                MostraLista.transform.GetChild(1).GetComponent<Image>().color = new Color32(236, 102, 27, 255);
            else MostraLista.transform.GetChild(1).GetComponent<Image>().color = Color.white;
            MostraLista.transform.GetChild(0).GetComponent<Text>().color = AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color;
            MostraLista.transform.GetChild(0).GetComponent<Text>().fontSize = AnteprimaStile.transform.GetChild(1).GetComponent<Text>().fontSize;
            MostraLista.transform.GetChild(1).gameObject.SetActive(false);
            MostraLista.SetActive(true);


            listaDaMostrare = new List<string>();
            errati = 0;
            // In "Crea" mode the content dropdown picks the source: 0 words, 1 minimal pairs, 2
            // syllables, 3 non-words. The item count comes from contenitoreParole.childCount, so
            // the chosen source list needs at least that many entries.
            if (modalità == "Crea")
            {
                if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                {
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(lista[i].parola);
                    }
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
                {
                    // Pairs are interleaved: (pane, cane) and (mare, pare) give pane, cane, mare,
                    // pare.
                    listaPrima = listaCoppia.Select(x => x.prima).ToList();
                    listaSeconda = listaCoppia.Select(x => x.seconda).ToList();
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(listaPrima[i]);
                        listaDaMostrare.Add(listaSeconda[i]);
                    }
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
                {
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(listaSillabe[i].sillaba);
                    }
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
                {
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(listaNonParole[i]);
                    }
                }
            }
            else if (modalità == "Carica")
            {
                // StringSplitOptions.None keeps empty entries, so each line becomes one item, and
                // a trailing newline adds an empty last item.
                listaDaMostrare = anteprimaListaSelezionata.text.Split('\n', StringSplitOptions.None).ToList();
            }

            // Single items are passed whole to Tabella.Randomizza. For pairs, only the order of
            // pair indices is shuffled, so each pair stays adjacent and keeps its first/second
            // order.
            if (DropdownShuffle.value == 1)
            {
                if (modalità == "Crea")
                {
                    if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value != 1)
                    {
                        Tabella.Randomizza(listaDaMostrare);
                    }
                    else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
                    {
                        listaPrima = listaCoppia.Select(x => x.prima).ToList();
                        listaSeconda = listaCoppia.Select(x => x.seconda).ToList();

                        listaDaMostrare.Clear();

                        // Builds the indices 0..n-1 and shuffles them. With 3 pairs and the result
                        // {2, 0, 1}, the output is prima2, seconda2, prima0, seconda0, prima1,
                        // seconda1.
                        int[] interi = new int[contenitoreParole.childCount];
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                            interi[i] = i;
                        // shuffle coppie
                        interi = RandomizzaArray(interi);

                        for (int j = 0; j < contenitoreParole.childCount; j++)
                        {
                            listaDaMostrare.Add(listaPrima[interi[j]]);
                            listaDaMostrare.Add(listaSeconda[interi[j]]);
                        }
                    }
                }
                else if (modalità == "Carica")
                {
                    // A loaded list counts as pairs only when its "contenuto" value equals "Coppie
                    // minime" exactly.
                    if (listaCaricata["contenuto"].ToString() != "Coppie minime")
                    {
                        Tabella.Randomizza(listaDaMostrare);
                    }
                    else
                    {
                        // Items at even positions are taken as first members and items at odd
                        // positions as second members, rebuilding the pairs from the flat loaded
                        // list.
                        for (int i = 0; i < listaDaMostrare.Count; i += 2)
                        {
                            listaPrima.Add(listaDaMostrare[i]);
                            listaSeconda.Add(listaDaMostrare[i + 1]);
                        }
                        // Number of pairs, for example 6 lines give 3.
                        int lunghez = listaDaMostrare.Count / 2;
                        listaDaMostrare.Clear();
                        int[] interi = new int[lunghez];
                        for (int i = 0; i < lunghez; i++)
                            interi[i] = i;
                        // shuffle coppie
                        interi = RandomizzaArray(interi);

                        for (int j = 0; j < lunghez; j++)
                        {
                            listaDaMostrare.Add(listaPrima[interi[j]]);
                            listaDaMostrare.Add(listaSeconda[interi[j]]);
                        }
                    }

                }
            }
            // Countdown 3, 2, 1: each digit shows for 0.8 s followed by 0.4 s blank, 3.6 s in all,
            // and then the progress bar appears.
            MostraLista.transform.GetChild(0).GetComponent<Text>().text = "3";
            yield return new WaitForSeconds(0.8f);
            MostraLista.transform.GetChild(0).GetComponent<Text>().text = "";
            yield return new WaitForSeconds(0.4f);
            MostraLista.transform.GetChild(0).GetComponent<Text>().text = "2";
            yield return new WaitForSeconds(0.8f);
            MostraLista.transform.GetChild(0).GetComponent<Text>().text = "";
            yield return new WaitForSeconds(0.4f);
            MostraLista.transform.GetChild(0).GetComponent<Text>().text = "1";
            yield return new WaitForSeconds(0.8f);
            MostraLista.transform.GetChild(0).GetComponent<Text>().text = "";
            yield return new WaitForSeconds(0.4f);
            MostraLista.transform.GetChild(1).gameObject.SetActive(true);

            if (DropdownModalitàPresentazione.value == 0)
            {
                // When verification mode 1 is selected, listaAccuratezza starts with one true per
                // item; the ConvertAll lambda returns true for every element.
                if (campoModalitàVerifica.GetComponent<Dropdown>().value == 1)
                {
                    listaAccuratezza = new List<bool>(new bool[listaDaMostrare.Count]).ConvertAll(x => x = true);
                }

                // flagMostraLista stays true for the whole automatic run, and indiceParolaMostrata
                // exposes the index of the current item.
                flagMostraLista = true;
                for (int i = 0; i < listaDaMostrare.Count; i++)
                {
                    indiceParolaMostrata = i;
                    if (DropdownPrestimolo.value == 1)
                    {
                        string text = "*<color=#00000000>" + listaDaMostrare[i] + "</color>";
                        MostraLista.transform.GetChild(0).GetComponent<Text>().text = text;
                        yield return new WaitForSeconds(0.5f);
                    }

                    // Letter case: 0 capitalises only the first character, 1 makes everything
                    // upper case, 2 makes everything lower case, so "pane" becomes "Pane", "PANE"
                    // or "pane".
                    if (campoGrafia.GetComponent<Dropdown>().value == 0)
                    {
                        MostraLista.transform.GetChild(0).GetComponent<Text>().text = char.ToUpper(listaDaMostrare[i][0]) + listaDaMostrare[i].Substring(1);
                    }
                    else if (campoGrafia.GetComponent<Dropdown>().value == 1)
                    {
                        MostraLista.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[i].ToUpper();
                    }
                    else if (campoGrafia.GetComponent<Dropdown>().value == 2)
                    {
                        MostraLista.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[i].ToLower();
                    }
                    if (DropdownMetronomo.value == 1) { metronomo.Play(); }

                    // x is computed from the bar's current localScale.x plus one step of 1/Count,
                    // so it moves one step past what the bar shows now; with 4 items and a scale
                    // of 0.25 it becomes 0.5.
                    posizioneBarraMostraLista = new Vector2(MostraLista.transform.GetChild(1).localScale.x + 1f / listaDaMostrare.Count, 1);

                    // Display and gap times are milliseconds, waited as seconds.
                    yield return new WaitForSeconds(tempo / 1000);
                    MostraLista.transform.GetChild(0).GetComponent<Text>().text = "";
                    yield return new WaitForSeconds(intertempo / 1000);
                }
                flagMostraLista = false;
                // The end popup starts only after the last item's gap has elapsed.
                StartCoroutine("ApriPopupFine");

            }
            else
            {
                // Manual mode resets position, visibility and timer state, then shows item 0. Each
                // later call of MostraListaManuale shows one further item.
                posizioneStimoloModalitàManuale = 0;
                mostraStimoloManuale = false;
                tempoModalitàManuale = 0;
                utilizzoModalitàManuale = true;
                StartCoroutine("MostraListaManuale", posizioneStimoloModalitàManuale);
            }

        }

    }

    /// <summary>
    /// A position at or past the end finishes the session: it clears the manual flags and opens the
    /// end popup. A negative position is clamped to 0 and written back to
    /// posizioneStimoloModalitàManuale, so -1 shows the first item again.
    /// </summary>
    private IEnumerator MostraListaManuale(int posizione)
    {
        if (posizione >= listaDaMostrare.Count)
        {
            flagMostraListaManuale = false;
            utilizzoModalitàManuale = false;
            StartCoroutine("ApriPopupFine");
        }
        else
        {
            if (posizione < 1)
            {
                posizione = posizioneStimoloModalitàManuale = 0;
            }

            // Unlike automatic mode, the bar is computed directly from the position: item index 1
            // of 4 gives (1 + 1) / 4 = 0.5, and the last item gives 1.
            posizioneBarraMostraLista = new Vector2((1 + posizione) * (1f / listaDaMostrare.Count), 1);
            flagMostraListaManuale = true;

            if (DropdownPrestimolo.value == 1)
            {
                string text = "*<color=#00000000>" + listaDaMostrare[posizione] + "</color>";
                MostraLista.transform.GetChild(0).GetComponent<Text>().text = text;
                yield return new WaitForSeconds(0.5f);
            }

            // mostraStimoloManuale is true while the word is visible. It is cleared only by the
            // timed hide below; with that option off it stays true.
            mostraStimoloManuale = true;

            if (campoGrafia.GetComponent<Dropdown>().value == 0)
            {
                MostraLista.transform.GetChild(0).GetComponent<Text>().text = char.ToUpper(listaDaMostrare[posizione][0]) + listaDaMostrare[posizione].Substring(1);
            }
            else if (campoGrafia.GetComponent<Dropdown>().value == 1)
            {
                MostraLista.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[posizione].ToUpper();
            }
            else if (campoGrafia.GetComponent<Dropdown>().value == 2)
            {
                MostraLista.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[posizione].ToLower();
            }

            if (DropdownTempoManuale.value == 1)
            {
                yield return new WaitForSeconds(tempoManuale / 1000);
                MostraLista.transform.GetChild(0).GetComponent<Text>().text = "";
                mostraStimoloManuale = false;
            }
        }
    }


    /// <summary>
    /// Fisher–Yates shuffle done in place, and the same array is returned. For length 3, index 2
    /// swaps with a random index in 0..2, then index 1 swaps with one in 0..1. Arrays of length 0
    /// or 1 come back unchanged.
    /// </summary>
    int[] RandomizzaArray(int[] arraySupporto)
    {
        var rand = new System.Random(DateTime.Now.Millisecond);
        for (int n = arraySupporto.Length - 1; n > 0; n--)
        {
            int k = rand.Next(n + 1);
            int temp = arraySupporto[k];
            arraySupporto[k] = arraySupporto[n];
            arraySupporto[n] = temp;
        }
        return arraySupporto;
    }
    /// <summary>
    /// Returns to the patient-list screen and clears modalità. The string form of StopCoroutine
    /// stops AvviaAnteprima only because ApriScenaFiltri starts it by name.
    /// </summary>
    public IEnumerator ApriScenaMenu()
    {
        modalità = "";
        StopCoroutine("AvviaAnteprima");
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        ButtonAvanti.SetActive(false);
        MostraLista.SetActive(false);
        ScenaImpostazioni.SetActive(false);
        ScenaFiltri.SetActive(false);
        ScenaStile.SetActive(false);
        ScenaListePaziente.SetActive(true);
    }
    public IEnumerator ApriScenaStile()
    {
        StopCoroutine("AvviaAnteprima");
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        // On the style screen the forward button reads "Inizia", and ApriScenaFiltri sets it back
        // to "Avanti".
        ButtonAvanti.GetComponentInChildren<Text>().text = "Inizia";
        ScenaListePaziente.SetActive(false);
        ScenaImpostazioni.SetActive(false);
        ScenaFiltri.SetActive(false);
        ScenaStile.SetActive(true);
    }
    public IEnumerator ApriScenaFiltri()
    {
        modalità = "Crea";
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        ButtonAvanti.GetComponentInChildren<Text>().text = "Avanti";
        ButtonAvanti.SetActive(true);
        Indietro.SetActive(true);
        MostraLista.SetActive(false);
        // A list chosen on the patient screen is deselected when the user moves on to create a new
        // list.
        if (ScenaListePaziente.activeSelf && listaSelezionata != null)
        {
            DeselezionaLista();
        }

        ScenaListePaziente.SetActive(false);
        ScenaStile.SetActive(false);
        ScenaImpostazioni.SetActive(false);
        // verticalNormalizedPosition 1 is the top, so both scroll views reopen scrolled to the
        // start.
        ScenaFiltri.transform.GetChild(0).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.SetActive(true);
        StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// Leaves for the "AbilitàStrumentali" scene after the same 0.05 s input pause.
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("AbilitàStrumentali");
    }
    public IEnumerator ApriPopupStrutturaSillabicaDoppia()
    {
        yield return new WaitForSeconds(0.05f);
        // ScurisciSfondo.Attiva(true) darkens the background behind every popup opened here.
        ScurisciSfondo.Attiva(true);
        PopUpStrutturaSillabicaDoppie.SetActive(true);
    }
    public IEnumerator ApriPopupModalitàPresentazione()
    {
        yield return new WaitForSeconds(0.05f);

        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Informazioni";
            
        // The shared PopUp has its alignment set on every opening, because the phoneme popup
        // switches it to centred.
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text =
            "<color=#FF9203>Tradizionale:</color> lo stimolo cambia automaticamente.\n<color=#FF9203>Manuale:</color> tocca lo schermo per passare al prossimo stimolo\n(o al precedente).";
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
    private IEnumerator ApriPopupEliminaLista()
    {
        PopUpEliminaLista.GetComponentInChildren<Text>().text = "Sei sicuro di voler\neliminare questa lista?";
        // Clearing the listeners first means repeated openings never stack handlers, so one
        // confirmation starts exactly one EliminaLista.
        PopUpEliminaLista.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpEliminaLista.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaLista()));
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        PopUpEliminaLista.SetActive(true);
    }
    
    public IEnumerator ApriPopupStrutturaSillabicaFonemi()
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Informazioni";
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "(p/b)  (t/d)  (f/v)  (c/g)  (s/t)  (f/p)  (v/b)  (p/t)  (b/d)  (m/n)  (f/s)  (s/v)  (p/c)  (b/g)  (t/z)  (d/z)  (r/l)  (t/c)  (d/g)  (d/l)  (b/m)  (d/n)  (f/t)  (l/n)  (s/t)  (s/z)  (s/g)  (s/b) ";
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    /// <summary>
    /// Generic popup with a left-aligned body: titolo fills the header and frase fills the body.
    /// </summary>
    private IEnumerator ApriPopup(string titolo, string frase, bool esito)
    {
        yield return new WaitForSeconds(0.05f);

        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;

        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = frase;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    private IEnumerator ApriPopUpGesture()
    {
        // Marks the instructions as seen, which lets the next AvviaMostraLista call present the
        // list.
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            PlayerPrefs.SetInt("istruzioni", 1);
        }
        yield return new WaitForSeconds(0.05f);

        ScurisciSfondo.Attiva(true);

        popUpGesture.SetActive(true);
    }

    /// <summary>
    /// Ends the presentation: clears flagMostraLista and attiva, makes this object's Image
    /// transparent and stops it from receiving raycasts, then starts PostTE.
    /// </summary>
    public IEnumerator ApriPopupFine()
    {
        yield return new WaitForSeconds(0.05f);
        flagMostraLista = false;
        attiva = false;
        i = 0;
        ScurisciSfondo.Attiva(true);
        GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        StartCoroutine(PostTE());
    }
}
