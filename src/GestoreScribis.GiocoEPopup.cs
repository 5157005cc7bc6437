/*
 * Runs the Scribis spelling game and the scene and popup changes around it. AvviaMostraLista
 * builds the items to show from a created or loaded list and shuffles them if asked. It then sets
 * up the keyboard and the ten-car train and presents the first item. SceltaFocusLettere and
 * GestioneFocusLettera fill the cars and move between them as keys are pressed. FineButtonClick
 * scores the typed word, stores onset and reaction times, and then either presents the next item
 * or ends with ApriPopupFine. The other coroutines switch between the menu, filter and game scenes
 * or fill shared popups, each after a 0.05 second wait.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TextSpeech;
using UnityEngine.SceneManagement;
using System;
using Newtonsoft.Json.Linq;

public partial class GestoreScribis : MonoBehaviour
{
    #region ScenaGiocoScribis

    /// <summary>
    /// While the "istruzioni" preference is 0, only the gesture popup opens, and that popup sets
    /// the preference to 1, so the game itself starts on a later call. Otherwise this method hides
    /// the other scenes, builds listaDaMostrare, lays out the keyboard and train for the first
    /// item, and starts the timers that SceltaFocusLettere and FineButtonClick later read.
    /// </summary>
    public IEnumerator AvviaMostraLista()
    {
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            StartCoroutine(ApriPopUpGesture());
        }
        else
        {
            // prima and seconda hold the first and second word of each minimal pair; only the pair
            // branches fill them.
            System.Collections.Generic.List<string> prima = new System.Collections.Generic.List<string>(),
            seconda = new System.Collections.Generic.List<string>();

            Indietro.SetActive(false);
            ScenaFiltri.SetActive(false);
            ScenaImpostazioni.SetActive(false);
            ButtonAvanti.SetActive(false);
            ScenaGioco.SetActive(true);

            // Scores, typed words, onsets and reaction times are cleared so nothing carries over
            // from an earlier run; accuratezzaBody is reallocated further down, once the item
            // count is known.
            listaDaMostrare = new System.Collections.Generic.List<string>();
            errati = 0;
            corretti = 0;
            listaParolaProdotta = new System.Collections.Generic.List<string>();
            listaOnset.Clear();
            listaTreazione.Clear();

            // In "Crea" mode the content dropdown picks the source: 0 takes lista[i].parola, 1 the
            // pairs in listaCoppia, 2 listaSillabe[i].sillaba, 3 listaNonParole. Every loop runs
            // to contenitoreParole.childCount, so each source must hold at least that many
            // entries.
            if (modalità == "Crea")
            {
                if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                {
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(lista[i].parola);//listaDaMostrare è la listaSupporto
                    }
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
                {
                    // Pairs are flattened in order, first word then second, so pairs (a,b) and
                    // (c,d) become a, b, c, d.
                    prima = listaCoppia.Select((x, y) => x.prima).ToList();
                    seconda = listaCoppia.Select((x, y) => x.seconda).ToList();
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(prima[i]); //listaDaMostrare è la listaSupporto
                        listaDaMostrare.Add(seconda[i]); //listaDaMostrare è la listaSupporto
                    }
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
                {
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(listaSillabe[i].sillaba);//listaDaMostrare è la listaSupporto
                    }
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
                {
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        listaDaMostrare.Add(listaNonParole[i]);//listaDaMostrare è la listaSupporto
                    }
                }
            }
            else if (modalità == "Carica")
            {
                // In "Carica" mode each line of the selected list's preview text becomes one item.
                listaDaMostrare = anteprimaListaSelezionata.text.Split('\n').ToList();
            }

            // Shuffle setting 1 reorders the items; minimal pairs are reordered as whole pairs,
            // each keeping its first word before its second.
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
                        prima = listaCoppia.Select((x, y) => x.prima).ToList();
                        seconda = listaCoppia.Select((x, y) => x.seconda).ToList();
                        listaDaMostrare.Clear();

                        // In created minimal-pair lists the count of pairs is the number of pairs
                        // on screen. Shuffling pair indices rather than words keeps each pair's
                        // two words adjacent.
                        int[] numberList = new int[contenitoreParole.childCount];
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            numberList[i] = i;
                        }
                        // Example: a permutation of [1,0] with pairs (a,b) and (c,d) refills the
                        // list as c, d, a, b.
                        numberList = RandomizzaArray(numberList);

                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            listaDaMostrare.Add(prima[numberList[i]]); //listaDaMostrare è la listaSupporto
                            listaDaMostrare.Add(seconda[numberList[i]]); //listaDaMostrare è la listaSupporto
                        }
                    }
                }
                else if (modalità == "Carica")
                {
                    // For a loaded list the type stored under "contenuto" decides; a "Coppie
                    // minime" list must alternate first and second words and hold an even number
                    // of lines, because the loop reads i + 1.
                    if (listaCaricata["contenuto"].ToString() != "Coppie minime")
                    {
                        Tabella.Randomizza(listaDaMostrare); //listaDaMostrare è la listaSupporto
                    }
                    else
                    {
                        for (int i = 0; i < listaDaMostrare.Count; i = i + 2)
                        {
                            prima.Add(listaDaMostrare[i]); //listaDaMostrare è la listaSupporto
                            seconda.Add(listaDaMostrare[i + 1]); //listaDaMostrare è la listaSupporto
                        }
                        // Six loaded lines give three pairs, so the indices 0..2 are permuted and
                        // the six words are written back two by two.
                        int dimensioneLista = listaDaMostrare.Count / 2;
                        listaDaMostrare.Clear();
                        int[] numberList = new int[dimensioneLista];
                        for (int i = 0; i < dimensioneLista; i++)
                        {
                            numberList[i] = i;
                        }
                        numberList = RandomizzaArray(numberList);

                        for (int i = 0; i < dimensioneLista; i++)
                        {
                            listaDaMostrare.Add(prima[numberList[i]]); //listaDaMostrare è la listaSupporto
                            listaDaMostrare.Add(seconda[numberList[i]]); //listaDaMostrare è la listaSupporto
                        }


                    }

                }
            }

            // lettere label the first keyboard row, lettereAltraRiga the second, and accentate the
            // first seven keys of the third row.
            string[] lettere = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "l" };
            string[] lettereAltraRiga = new string[] { "m", "n", "o", "p", "q", "r", "s", "t", "u", "v" };
            string[] accentate = new string[] { "Z", "À", "È", "É", "Ì", "Ò", "Ù" };

            //Setto la tastiera a seconda delle preferenze impostate
            if (campoGrafia.GetComponent<Dropdown>().value == 0)
            {
                // With campoGrafia at 0 the keys are lowercase, otherwise uppercase; the letters
                // typed into the train are copied from these labels, so this also sets the case of
                // the produced word.
                for (int i = 0; i < 10; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(0).GetChild(i).GetComponentInChildren<Text>().text = lettere[i];
                    Tastiera.transform.GetChild(0).GetChild(1).GetChild(i).GetComponentInChildren<Text>().text = lettereAltraRiga[i];
                }
                for (int i = 0; i < 7; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(2).GetChild(i).GetComponentInChildren<Text>().text = accentate[i].ToLower();
                }
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(0).GetChild(i).GetComponentInChildren<Text>().text = lettere[i].ToUpper();
                    Tastiera.transform.GetChild(0).GetChild(1).GetChild(i).GetComponentInChildren<Text>().text = lettereAltraRiga[i].ToUpper();
                }
                for (int i = 0; i < 7; i++)
                {
                    Tastiera.transform.GetChild(0).GetChild(2).GetChild(i).GetComponentInChildren<Text>().text = accentate[i];
                }
            }

            //Sistemo il treno in relazione alla lunghezza della parola
            accuratezzaBody = new bool[listaDaMostrare.Count];
            // The train's first child holds ten cars, 0..9, and a word of length n fills the
            // rightmost ones, 10-n..9. Its x is -20 + 0.5*(n-10): n=10 gives -20, n=4 gives -23.
            // Every car is cleared, hidden ones too, which FineButtonClick relies on when it joins
            // all ten. Items must be at most ten characters long.
            indiceParolaMostrata = 0;
            Treno.localPosition = new Vector2(-20 + (0.5f * (listaDaMostrare[indiceParolaMostrata].Length - 10)), 0);
            for (int i = 1; i < 11; i++)
            {
                Treno.GetChild(0).GetChild(10 - i).GetComponentInChildren<TextMesh>().text = "";
                if (i <= listaDaMostrare[indiceParolaMostrata].Length)
                {
                    Treno.GetChild(0).GetChild(10 - i).gameObject.SetActive(true);
                }
                else
                {
                    Treno.GetChild(0).GetChild(10 - i).gameObject.SetActive(false);
                }
            }

            //Faccio arrivare il treno
            Treno.GetComponent<Animation>().Play("AvvioTreno");
            // Waits for the full arrival animation before the top bar and keyboard are shown.
            yield return new WaitForSeconds(Treno.GetComponent<Animation>()["AvvioTreno"].length);

            //Attivo la barra in alto in base al compito e al dettato
            if (DropdownCompito.value == 0)
            {
                // DropdownCompito 0 shows the item in the top bar's first child, in the keyboard's
                // case. Any other value shows the second child instead, and value 1 also speaks
                // the item once the keyboard is in.
                if (campoGrafia.GetComponent<Dropdown>().value == 0)
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[indiceParolaMostrata];
                }
                else
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[indiceParolaMostrata].ToUpper();
                }
                // campoDimensione sets the font size: 0 gives 50, 1 gives 35, 2 gives 70. It is
                // only set here, so later items keep the same size.
                if (campoDimensione.GetComponent<Dropdown>().value == 0)
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().fontSize = 50;
                }
                else if (campoDimensione.GetComponent<Dropdown>().value == 1)
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().fontSize = 35;
                }
                else if (campoDimensione.GetComponent<Dropdown>().value == 2)
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().fontSize = 70;
                }

                Topbar.transform.GetChild(0).gameObject.SetActive(true);
                Topbar.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                Topbar.transform.GetChild(0).gameObject.SetActive(false);
                Topbar.transform.GetChild(1).gameObject.SetActive(true);

            }

            //Carico la tastiera
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1;
            // Speed and time are reset to play forward from the start, because FineButtonClick
            // plays these clips backwards to hide them.
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0;
            Topbar.GetComponent<Animation>()["ApparizioneTop"].speed = 1;
            Topbar.GetComponent<Animation>()["ApparizioneTop"].time = 0;

            Topbar.SetActive(true);
            Tastiera.SetActive(true);

            // Speech starts only after the keyboard's appearance animation has finished.
            yield return new WaitForSeconds(Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length + 0f);

            //Attivo il metodo "dettatura" se il dottore lo avesse selezionato
            if (DropdownCompito.value == 1)
            {
                TextToSpeech.Instance.StartSpeak(listaDaMostrare[indiceParolaMostrata]);//listaDaMostrare è la listaSupporto
            }

            //Attivo l'ombreggiatura nera delle caselle in attesa di essere "compilate"
            focusLettera = 10 - listaDaMostrare[indiceParolaMostrata].Length; //listaDaMostrare è la listaSupporto
            // Focus starts on the word's leftmost car, for example car 6 for a four-letter word;
            // the car's first child is the dark shade that marks it as waiting for a letter.
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(true);
            treazione = 0; onset = 0;// counterTreazione e onset vengono resettati
            // The flags let SceltaFocusLettere store onset once, on the first key press, and let
            // FineButtonClick store treazione when the word is closed.
            onsetattivo = true; treazioneattivo = true;
        }
    }

    /// <summary>
    /// "&lt;" moves the focus one car left but never past the word's first car, 10 minus its
    /// length; "&gt;" moves it right up to car 9. The shade moves with the focus. The key is
    /// recognised by the name of the selected GameObject.
    /// </summary>
    public void GestioneFocusLettera()//Metodo richiamato dalla pressione dei tasti freccia in tastiera
    {
        if (eventi.currentSelectedGameObject.name == "<")
        {
            if (focusLettera > (10 - listaDaMostrare[indiceParolaMostrata].Length))
            {
                Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(false);
                focusLettera--;
                Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(true);
            }
        }
        else if (eventi.currentSelectedGameObject.name == ">" && focusLettera < 9)
        {
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(false);
            focusLettera++;
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the pressed key's label into the focused car, replacing any letter already there,
    /// then moves the focus right unless it is on car 9, where later keys overwrite the last
    /// letter. The Animation on the third keyboard row's tenth child plays only once no car of the
    /// word is empty.
    /// </summary>
    public void SceltaFocusLettere() //Metodo richiamato dalla pressione sui tasti contenenti le lettere
    {
        if (onsetattivo)
        {
            onsetattivo = false;//if the key is pressed the onset led is disabled and the onset is rounded in milliseconds and saved in the List
            // Onset is stored as whole milliseconds, truncated: 0.8374 s becomes 837.
            listaOnset.Add((int)(onset * 1000f));
        }

        Treno.GetChild(0).GetChild(focusLettera).GetComponentInChildren<TextMesh>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        if (focusLettera < 9)
        {
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(false);
            focusLettera++;
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(true);
        }
        bool bottone = true;
        // Cars are checked from 9 leftward for the word's length, which covers exactly the cars in
        // use.
        for (int i = 0; i < listaDaMostrare[indiceParolaMostrata].Length; i++)
        {
            if (Treno.GetChild(0).GetChild(9 - i).GetComponentInChildren<TextMesh>().text == "")
            {
                bottone = false;
                break;
            }
        }
        if (bottone)
        {
            Tastiera.transform.GetChild(0).GetChild(2).GetChild(9).GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// Closes the current item. If no key was pressed, onset is still stored here, so listaOnset
    /// gets one value per item; treazione is stored the same way.
    /// </summary>
    private IEnumerator FineButtonClick()//fa partire la coroutine di fine esercizio e la fa stoppare con il metodo stopcoroutine 
    {
        if (onsetattivo)
        {
            onsetattivo = false;//spegne le LED dell'onset alla fine dell'esercizio per fare in modo che non continuino a lampeggiare anche dopo la fine
            listaOnset.Add((int)(onset * 1000f));
        }

        if (treazioneattivo)
        {
            treazioneattivo = false;
            listaTreazione.Add((int)(treazione * 1000f));
        }

        // All ten cars are joined left to right; hidden cars were cleared to "", so the result is
        // the typed word, with nothing in place of any car left empty.
        string parolaSupporto = "";
        for (int i = 0; i < 10; i++)
        {
            parolaSupporto = parolaSupporto + Treno.GetChild(0).GetChild(i).GetComponentInChildren<TextMesh>().text;
        }
        listaParolaProdotta.Add(parolaSupporto);
        // Only the typed word is lowered, so uppercase input such as "ABC" matches a target stored
        // as "abc", but a target holding uppercase letters can never match.
        if (parolaSupporto.ToLower() != listaDaMostrare[indiceParolaMostrata])//listaDaMostrare è la listaSupporto
        {
            errati++;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
        }
        else
        {
            // corretti + errati, read before the increment, is this item's index; a wrong answer
            // leaves its entry at false.
            accuratezzaBody[corretti + errati] = true;
            corretti++;
            ScenaGioco.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
        }
        ScenaGioco.GetComponent<AudioSource>().Play();

        Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(false);
        // Setting speed to -1 and time to the clip length plays the appearance animations
        // backwards, hiding the keyboard and top bar.
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = -1;
        Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length;
        Tastiera.GetComponent<Animation>().Play();
        Topbar.GetComponent<Animation>()["ApparizioneTop"].speed = -1;
        Topbar.GetComponent<Animation>()["ApparizioneTop"].time = Topbar.GetComponent<Animation>()["ApparizioneTop"].length;
        Topbar.GetComponent<Animation>().Play();

        Treno.GetComponent<Animation>().Play("FineTreno");
        yield return new WaitForSeconds(Treno.GetComponent<Animation>()["FineTreno"].length);

        // The keyboard and top bar are turned off only after the train's exit animation has
        // finished.
        Tastiera.SetActive(false);
        Topbar.SetActive(false);
        // After the last word the scene closes; the next screen is picked by mode once the
        // results are posted.
        indiceParolaMostrata++;

        // For the next item the train, top bar, keyboard and dictation are set up as in
        // AvviaMostraLista; the font size and key labels keep their earlier values.
        if (indiceParolaMostrata < listaDaMostrare.Count)//listaDaMostrare è la listaSupporto
        {
            Treno.localPosition = new Vector2(-20 + (0.5f * (listaDaMostrare[indiceParolaMostrata].Length - 10)), 0);//listaDaMostrare è la listaSupporto
            for (int i = 1; i < 11; i++)
            {
                Treno.GetChild(0).GetChild(10 - i).GetComponentInChildren<TextMesh>().text = "";
                if (i <= listaDaMostrare[indiceParolaMostrata].Length)//listaDaMostrare è la listaSupporto
                {
                    Treno.GetChild(0).GetChild(10 - i).gameObject.SetActive(true);
                }
                else
                {
                    Treno.GetChild(0).GetChild(10 - i).gameObject.SetActive(false);
                }
            }

            Treno.GetComponent<Animation>().Play("AvvioTreno");
            yield return new WaitForSeconds(Treno.GetComponent<Animation>()["AvvioTreno"].length);

            //Attivo la barra in alto in base al compito e al dettato
            if (DropdownCompito.value == 0)
            {
                if (campoGrafia.GetComponent<Dropdown>().value == 0)
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[indiceParolaMostrata];//listaDaMostrare è la listaSupporto
                }
                else
                {
                    Topbar.transform.GetChild(0).GetComponent<Text>().text = listaDaMostrare[indiceParolaMostrata].ToUpper();//listaDaMostrare è la listaSupporto
                }

                Topbar.transform.GetChild(0).gameObject.SetActive(true);
                Topbar.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                Topbar.transform.GetChild(0).gameObject.SetActive(false);
                Topbar.transform.GetChild(1).gameObject.SetActive(true);

            }

            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].speed = 1;
            Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].time = 0;
            Topbar.GetComponent<Animation>()["ApparizioneTop"].speed = 1;
            Topbar.GetComponent<Animation>()["ApparizioneTop"].time = 0;

            Topbar.SetActive(true);
            Tastiera.SetActive(true);

            yield return new WaitForSeconds(Tastiera.GetComponent<Animation>()["ApparizioneTastiera"].length + 0f);

            if (DropdownCompito.value == 1)
            {
                TextToSpeech.Instance.StartSpeak(listaDaMostrare[indiceParolaMostrata]);//listaDaMostrare è la listaSupporto
            }

            // Focus and timers restart for the new word so its onset and reaction time are
            // measured from its own start.
            focusLettera = 10 - listaDaMostrare[indiceParolaMostrata].Length;//listaDaMostrare è la listaSupporto
            Treno.GetChild(0).GetChild(focusLettera).GetChild(0).gameObject.SetActive(true);
            treazione = 0; onset = 0;// counterTreazione e onset vengono resettati
            onsetattivo = true; treazioneattivo = true;
        }
        else
        {
            // After the last item the game scene closes, attiva and i are reset, the dark
            // background is switched off, and this object's Image becomes transparent and stops
            // catching raycasts before the final popup opens.
            ScenaGioco.SetActive(false);
            Topbar.SetActive(false);
            Tastiera.SetActive(false);
            attiva = false;
            i = 0;
            ScurisciSfondo.Attiva(false);
            GetComponent<Image>().raycastTarget = false;
            GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

            //Fine ScenaGiocoScribis
            StopCoroutine(AvviaMostraLista());
            StartCoroutine(ApriPopupFine());
        }
    }

    /// <summary>
    /// Speaks the current item again; indiceParolaMostrata must still point to a valid item.
    /// </summary>
    public void EseguiDettato()
    {
        TextToSpeech.Instance.StartSpeak(listaDaMostrare[indiceParolaMostrata]);//listaDaMostrare è la listaSupporto
    }

    /// <summary>
    /// Shuffles the array in place with Fisher-Yates and returns the same array. The seed is
    /// DateTime.Now.Millisecond, 0 to 999. Example [0,1,2]: at i=2, Next(3) gives 0 and the array
    /// becomes [2,1,0]; at i=1, Next(2) gives 1 and nothing changes.
    /// </summary>
    private int[] RandomizzaArray(int[] arraySupporto)
    {
        System.Random rnd = new System.Random(DateTime.Now.Millisecond);
        for (int i = arraySupporto.Length - 1; i > 0; --i)
        {
            int rndIndex = rnd.Next(i + 1);
            int x = arraySupporto[rndIndex];
            arraySupporto[rndIndex] = arraySupporto[i];
            arraySupporto[i] = x;
        }
        return arraySupporto;
    }
    #endregion

    #region ScenaScelteScribis

    /// <summary>
    /// Clears modalità, stops the preview coroutine, ignores input for 0.05 seconds, then shows
    /// only the patient's list scene. Stopping by name works because ApriScenaFiltri starts
    /// AvviaAnteprima by name.
    /// </summary>
    public IEnumerator ApriScenaMenu()
    {
        modalità = "";
        StopCoroutine("AvviaAnteprima");
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        ButtonAvanti.SetActive(false);
        ScenaGioco.SetActive(false);
        ScenaImpostazioni.SetActive(false);
        ScenaFiltri.SetActive(false);
        ScenaListePaziente.SetActive(true);
    }

    /// <summary>
    /// Sets "Crea" mode. A selected list is deselected only when coming from the list scene. Both
    /// filter scroll views go back to the top (1 is the top). AvviaAnteprima is started by name so
    /// ApriScenaMenu can stop it.
    /// </summary>
    public IEnumerator ApriScenaFiltri()
    {
        modalità = "Crea";
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        ButtonAvanti.GetComponentInChildren<Text>().text = "Avanti";
        ButtonAvanti.SetActive(true);
        Indietro.SetActive(true);
        ScenaGioco.SetActive(false);
        if (ScenaListePaziente.activeSelf)
        {
            if (listaSelezionata != null)
            {
                DeselezionaLista();
            }
        }
        ScenaListePaziente.SetActive(false);
        ScenaImpostazioni.SetActive(false);
        ScenaFiltri.transform.GetChild(0).GetComponent<ScrollRect>().verticalNormalizedPosition = 1; //Sistemo lo scroll delle liste della pagina dei filtri
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        ScenaFiltri.SetActive(true);
        StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// Loads the "AbilitàStrumentali" scene after the same short pause in input.
    /// </summary>
    public IEnumerator Esci()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("AbilitàStrumentali");
    }

    /// <summary>
    /// Darkens the background and shows the double syllable-structure popup.
    /// </summary>
    public IEnumerator ApriPopupStrutturaSillabicaDoppia()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        PopUpStrutturaSillabicaDoppie.SetActive(true);
    }

    /// <summary>
    /// Listeners are removed before one is added so that repeated openings don't stack extra
    /// EliminaLista calls on the popup's third child.
    /// </summary>
    private IEnumerator ApriPopupEliminaLista()
    {
        PopUpEliminaLista.GetComponentInChildren<Text>().text = "Sei sicuro di voler\neliminare questa lista?";
        PopUpEliminaLista.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpEliminaLista.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(EliminaLista()); });
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        PopUpEliminaLista.SetActive(true);
    }
    #endregion

    #region Popup
    /// <summary>
    /// Fills the shared PopUp with a fixed title and a centred list of phoneme pairs. Alignment is
    /// set on every opening because ApriPopup sets the same Text to MiddleLeft.
    /// </summary>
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
    /// Shows the shared PopUp with the given title and a left-aligned body after the short wait.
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

    /// <summary>
    /// Setting "istruzioni" to 1 makes the next AvviaMostraLista call go into the game instead of
    /// reopening this popup.
    /// </summary>
    private IEnumerator ApriPopUpGesture()
    {
        if (PlayerPrefs.GetInt("istruzioni") == 0)
        {
            PlayerPrefs.SetInt("istruzioni", 1);
        }
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }

    /// <summary>
    /// Runs after the last item: hides the game, resets attiva and i, darkens the background again
    /// after FineButtonClick cleared it, makes this object's Image inactive for raycasts, then
    /// starts PostTE.
    /// </summary>
    public IEnumerator ApriPopupFine()
    {
        yield return new WaitForSeconds(0.05f);
        ScenaGioco.SetActive(false);
        attiva = false;
        i = 0;
        ScurisciSfondo.Attiva(true);
        GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        StartCoroutine(PostTE());
    }
    #endregion
}
