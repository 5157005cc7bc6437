/*
 * Sets how many generated non-words are shown and builds them. A positive quantità steps the count
 * field by one or ten and adds or removes word cards, while zero or less rebuilds the whole list.
 * Each word is made from rows of GestoreInterfaccia.sillaba: the first syllable must start with
 * the typed prefix and match the first structure selector, each later syllable matches only its
 * own position's selector, and the syllable count is drawn between the two length labels.
 * listaNonParole holds the words and contenitoreParole holds one card per word from
 * CreaBottoneParola, and each path updates both. Every path ends by calling AdattaNumeroDiParole;
 * only the full rebuild yields across frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Coroutine with two modes: quantità above zero is a step of that size (1 and 10 are handled),
    /// and zero or below regenerates every word for the count in the field.
    /// </summary>
    private IEnumerator CambiaNumeroDiNonParole(int quantità)
    {
        if (quantità > 0)
        {
            // The step direction comes from the name of the object the EventSystem currently has
            // selected, so this must run while the pressed button is still selected. A positive
            // step with any other name changes nothing here and only reaches AdattaNumeroDiParole.
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                // The count field is reached as the second child of the pressed button's parent.
                // Reaching or passing 99 pins the field at 99 and turns this button off, but the
                // words for this press are still generated below.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= 99)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = 99.ToString();
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    toccoNonParole = false;
                    raggiunto = false;
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }

                // Any increase leaves room to decrease, so the minus button is turned back on.
                if (!numeroDiNonParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiNonParoleMeno.GetComponent<Button>().interactable = true;
                }

                if (quantità == 1)
                {
                    // Syllable rows are copied into a new list on each press, so filtering below
                    // never alters the source table.
                    List<Sillabe.Riga> sillabe = GestoreInterfaccia.sillaba.GetRowList().ToList();

                    // Starts as the same list as sillabe. It is replaced by a FindAll result only
                    // when a prefix is typed, so with no prefix the first syllable may be any row.
                    List<Sillabe.Riga> sillabe_filtrate = sillabe;

                    // Real-word strings that generated words are checked against.
                    List<String> parole_sottoforma_di_stringa = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();

                    if (!String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
                    {
                        // The prefix is the lower-cased text shown inside
                        // campoInizialeDelleParole. Only rows whose syllable starts with it can
                        // open a word.
                        sillabe_filtrate = sillabe.FindAll(x => x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
                    }

                    // Generation runs when no prefix is typed. With a prefix, it also runs if the
                    // first selector is Tutte and some syllable starts with the prefix, or if the
                    // first selector names a structure and at least one prefix-matching syllable
                    // has that structure. Otherwise the cards are cleared and the header shows
                    // zero out of the field's count.
                    if ((sillabe_filtrate.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Count > 0 && !String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") || (String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) || (sillabe_filtrate.Count > 0 && !String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text == "Tutte")))
                    {
                        string parola = "";
                        // Syllable count is drawn once for this press. Random.Range with ints
                        // excludes the upper bound, so one is added: 2 to 4 yields 2, 3 or 4.
                        int lunghezza = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);

                        // With quantità fixed at 1 on this path the loop runs once, and the length
                        // drawn above applies to this word.
                        for (int j = 0; j < quantità; j++)
                        {
                            parola = "";
                            string struttura_ortografica_non_parola;

                            if ((struttura_ortografica_non_parola = strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                            {
                                // The index is drawn over a count taken with the same structure
                                // filter, so it always falls inside the filtered list.
                                parola += sillabe_filtrate.Where(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList()[UnityEngine.Random.Range(0, sillabe_filtrate.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Count)];
                            }
                            else
                            {
                                parola += sillabe_filtrate[UnityEngine.Random.Range(0, sillabe_filtrate.Count)].sillaba;
                            }

                            // Position k reads the selector at child k + 2, so the first syllable
                            // uses child 2 and the second uses child 3. Later positions draw from
                            // the full syllable list, since only the opening syllable must match
                            // the prefix.
                            for (int k = 1; k < lunghezza; k++)
                            {
                                // Each retry restarts from the syllables chosen so far and draws
                                // this one again, repeating while the word matches an entry in the
                                // real-word list.
                                string prefisso = parola;
                                do
                                {
                                    parola = prefisso;
                                    List<string> sillabe_filtrate_temporanea;

                                    // The selector text is read again on each retry, so every draw
                                    // for this position uses the same structure.
                                    if ((struttura_ortografica_non_parola = strutturaOrtograficaNonParole.GetChild(k + 2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                                    {
                                        sillabe_filtrate_temporanea = sillabe.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList();

                                        parola += sillabe_filtrate_temporanea[UnityEngine.Random.Range(0, sillabe_filtrate_temporanea.Count)];
                                    }
                                    else
                                    {
                                        parola += sillabe[UnityEngine.Random.Range(0, sillabe.Count)].sillaba;
                                    }
                                }
                                while (parole_sottoforma_di_stringa.Contains(parola));
                            }

                            listaNonParole.Add(parola);

                            // The index comes from the field's value after the increment, less
                            // one: a field now reading 6 passes the word at index 5.
                            CreaBottoneParola(listaNonParole[int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1], int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1, "NonParola");

                        }
                    }
                    else
                    {
                        // Destroy only takes effect at the end of the frame, so the loop walks a
                        // stable child list.
                        foreach (Transform child in contenitoreParole)
                        {
                            Destroy(child.gameObject);
                        }

                        listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + ")";
                    }

                }
                else if (quantità == 10)
                {
                    // A card's third child is a button that other paths turn off when only one
                    // word remains. Adding ten words turns the first card's one back on.
                    if (contenitoreParole.childCount > 0 && !contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                    }

                    // Limits the step so the cards never pass 99: with 95 cards the step becomes
                    // 4, and with 90 it stays 10.
                    if ((contenitoreParole.childCount + 10) > 99)
                    {
                        quantità = 99 - (contenitoreParole.childCount);
                    }

                    List<Sillabe.Riga> sillabe = GestoreInterfaccia.sillaba.GetRowList().ToList();

                    List<Sillabe.Riga> sillabe_filtrate = sillabe;

                    List<String> parole_sottoforma_di_stringa = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();

                    if (!String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
                    {
                        sillabe_filtrate = sillabe.FindAll(x => x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
                    }

                    if ((sillabe_filtrate.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Count > 0 && !String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") || (String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) || (sillabe_filtrate.Count > 0 && !String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text == "Tutte")))
                    {
                        string parola = "";
                        // One length is drawn for all words added by this press, with the upper
                        // bound inclusive as on the single-step path.
                        int lunghezza = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);

                        for (int j = 0; j < quantità; j++)
                        {
                            parola = "";
                            string struttura_ortografica_non_parola;

                            if ((struttura_ortografica_non_parola = strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                            {
                                parola += sillabe_filtrate.Where(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList()[UnityEngine.Random.Range(0, sillabe_filtrate.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Count)];
                            }
                            else
                            {
                                parola += sillabe_filtrate[UnityEngine.Random.Range(0, sillabe_filtrate.Count)].sillaba;
                            }

                            for (int k = 1; k < lunghezza; k++)
                            {
                                // Same prefix-level retry as on the single-step path: a partial
                                // word that equals a real word has its last syllable drawn again.
                                string prefisso = parola;
                                do
                                {
                                    parola = prefisso;
                                    List<string> sillabe_filtrate_temporenea;

                                    if ((struttura_ortografica_non_parola = strutturaOrtograficaNonParole.GetChild(k + 2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                                    {
                                        sillabe_filtrate_temporenea = sillabe.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList();

                                        parola += sillabe_filtrate_temporenea[UnityEngine.Random.Range(0, sillabe_filtrate_temporenea.Count)];
                                    }
                                    else
                                    {
                                        parola += sillabe[UnityEngine.Random.Range(0, sillabe.Count)].sillaba;
                                    }
                                }
                                while (parole_sottoforma_di_stringa.Contains(parola));
                            }

                            listaNonParole.Add(parola);

                            // Passes the newest word with the list's new count as its index, so
                            // the twelfth word is passed with 12.
                            CreaBottoneParola(listaNonParole[listaNonParole.Count - 1], listaNonParole.Count, "NonParola");
                        }

                    }
                    else
                    {
                        foreach (Transform child in contenitoreParole)
                        {
                            Destroy(child.gameObject);
                        }

                        listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + ")";
                    }
                }

                // When a single step brings the field to 2, the first card's third-child button is
                // turned on, since more than one word now exists.
                if (listaNonParole.Count > 0 && int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                {
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                // Reaching or going below 1 pins the field at 1 and turns off the minus button.
                // The surplus cards are then removed below.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 1)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = 1.ToString();
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    toccoNonParole = false;
                    raggiunto = false;

                    // A ten-step with at most eleven cards removes every card but the first.
                    // Because Destroy is deferred, childCount does not shrink during the loop:
                    // with 8 cards it destroys indices 1 to 7.
                    if (contenitoreParole.childCount <= 11 && quantità == 10)
                    {
                        for (int j = 1; j < contenitoreParole.childCount; j++)
                        {
                            Destroy(contenitoreParole.GetChild(j).gameObject);
                        }

                        // childCount still counts cards destroyed this frame, so this only checks
                        // that a first card exists before turning off its third-child button.
                        if (contenitoreParole.childCount > 0)
                        {
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                        }
                    }
                    else if (contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        // A one-step removes only the last card. The first card's third-child
                        // button is turned off because one word is left.
                        Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);

                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }

                    // The other controls are re-enabled whenever more than one generated word
                    // remained; the stored list then keeps only the word still shown, so a later
                    // increase shows the words it adds.
                    if (listaNonParole.Count > 1)
                    {
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        listaNonParole.RemoveRange(1, listaNonParole.Count - 1);
                    }
                }
                else
                {
                    // Adds the negated step to the field, so 15 with a ten-step becomes 5.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();

                    // Buttons are removed only when the stored words outnumber the new count.
                    // Children are removed from the end until the count remains, and the stored
                    // words with them.
                    int numeroDiNonParoleRimaste = int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
                    if (listaNonParole.Count > numeroDiNonParoleRimaste)
                    {
                        listaNonParole.RemoveRange(numeroDiNonParoleRimaste, listaNonParole.Count - numeroDiNonParoleRimaste);
                        if (quantità == 1)
                        {
                            Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);
                        }
                        else
                        {
                            // Removes cards from the end down to the new count: with 15 cards and
                            // a new count of 5, j runs from 15 to 6 and destroys indices 14 to 5.
                            for (int j = contenitoreParole.childCount; j > int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); j--)
                            {
                                Destroy(contenitoreParole.GetChild(j - 1).gameObject);

                            }
                        }

                        // After a removal, the button at the third child of listaDiParole's parent
                        // and each remaining card's second-child button are turned back on.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                        for (int j = 0; j < contenitoreParole.childCount; j++)
                        {
                            contenitoreParole.GetChild(j).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }

                // Any decrease leaves room to increase, so the plus button is turned back on.
                if (!numeroDiNonParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
                }
            }

            // Step paths never yield before this, so the whole change finishes in the frame the
            // button was pressed.
            AdattaNumeroDiParole();
            yield break;
        }
        else
        {
            // Full rebuild: every card is removed and listaNonParole is replaced by a new empty
            // list, which the task below fills.
            foreach (Transform child in contenitoreParole)
            {
                Destroy(child.gameObject);
            }

            listaNonParole = new List<string>();

            // Counts below 1 are raised to 1 before the count is captured.
            if (int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) < 1)
            {
                numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
            }

            // Kept as a string captured by the task and the wait, so later edits to the field do
            // not change how many words this run makes.
            string valoreNumeroDiNonParole = numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text;

            string NonParola = "";
            // Drawn here with UnityEngine.Random on the main thread. The task captures this
            // variable and overwrites it when it redraws, so words built after a rebuild keep that
            // new length.
            int lunghezza = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);
            // The bounds are kept as plain ints so the task can redraw lengths without reading UI
            // text.
            int lunghezzaMinima = int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text);
            int lunghezzaMassima = int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text);

            // Same list roles as on the step paths: listaSupporto is every syllable,
            // listaSupportoIniziaCon narrows it to the prefix, and ListaParole holds the real
            // words.
            List<Sillabe.Riga> listaSupporto = GestoreInterfaccia.sillaba.GetRowList().ToList();

            List<Sillabe.Riga> listaSupportoIniziaCon = listaSupporto;

            List<String> ListaParole = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();

            if (!String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
            {
                listaSupportoIniziaCon = listaSupporto.FindAll(x => x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
            }

            // Same gate as on the step paths; it decides between generating words and showing zero
            // out of the field's count.
            if ((listaSupportoIniziaCon.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Count > 0 && !String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") || (String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) || (listaSupportoIniziaCon.Count > 0 && !String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text == "Tutte")))
            {
                // The structure texts of selectors 2 to 9 are copied before the task starts, since
                // the task reads only plain values and not Unity objects. Entry k is the structure
                // for syllable position k.
                string[] arrayStrutturaOrtrograficaNonParola = new string[8] { strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text, strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text};

                // Words are built on a thread-pool task and the coroutine waits for them. The task
                // draws from rnd (UnityEngine.Random works only on the main thread) and writes to
                // listaNonParole.
                Task t = Task.Run(() =>
                {
                    // Builds as many words as the captured count, each appended to listaNonParole.
                    for (int j = 0; j < int.Parse(valoreNumeroDiNonParole); j++)
                    {
                        NonParola = "";
                        string struttura_ortografica_non_parola;

                        if ((struttura_ortografica_non_parola = arrayStrutturaOrtrograficaNonParola[0]) != "Tutte")
                        {
                            // The first syllable uses entry 0 and the prefix-filtered list. The
                            // index is drawn over a count taken with the same filter, so it is
                            // always in range.
                            NonParola += listaSupportoIniziaCon.Where(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList()[rnd.Next(0, listaSupportoIniziaCon.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Count)];
                        }
                        else
                        {
                            NonParola += listaSupportoIniziaCon[rnd.Next(0, listaSupportoIniziaCon.Count)].sillaba;
                        }

                        for (int k = 1; k < lunghezza; k++)
                        {
                            List<string> listaSupportoTemporanea;


                            if ((struttura_ortografica_non_parola = arrayStrutturaOrtrograficaNonParola[k]) != "Tutte")
                            {

                                // Positions after the first use the full list, filtered only by
                                // that position's structure.
                                listaSupportoTemporanea = listaSupporto.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList();

                                NonParola += listaSupportoTemporanea[rnd.Next(0, listaSupportoTemporanea.Count)];
                            }
                            else
                            {
                                NonParola += listaSupporto[rnd.Next(0, listaSupporto.Count)].sillaba;
                            }
                        }

                        // Unlike the step paths, a word found in the real-word list is rebuilt
                        // from scratch with a fresh length until it is not a real word. As there,
                        // a single syllable is not checked: with a one-syllable length and a start
                        // that only real words have, no rebuild could ever end.
                        while (lunghezza > 1 && ListaParole.Contains(NonParola))
                        {
                            NonParola = "";

                            // System.Random.Next excludes its upper bound, so one is added: bounds
                            // 2 and 4 yield 2, 3 or 4.
                            lunghezza = rnd.Next(lunghezzaMinima, lunghezzaMassima + 1);

                            if ((struttura_ortografica_non_parola = arrayStrutturaOrtrograficaNonParola[0]) != "Tutte")
                            {
                                NonParola += listaSupportoIniziaCon.Where(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList()[rnd.Next(0, listaSupportoIniziaCon.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Count)];
                            }
                            else
                            {
                                NonParola += listaSupportoIniziaCon[rnd.Next(0, listaSupportoIniziaCon.Count)].sillaba;
                            }

                            for (int k = 1; k < lunghezza; k++)
                            {
                                List<string> listaSupportoTemporanea;

                                if ((struttura_ortografica_non_parola = arrayStrutturaOrtrograficaNonParola[k]) != "Tutte")
                                {

                                    listaSupportoTemporanea = listaSupporto.FindAll(x => x.struttura_ortografica == struttura_ortografica_non_parola).Select(x => x.sillaba).ToList();

                                    NonParola += listaSupportoTemporanea[rnd.Next(0, listaSupportoTemporanea.Count)];
                                }
                                else
                                {
                                    NonParola += listaSupporto[rnd.Next(0, listaSupporto.Count)].sillaba;
                                }
                            }

                        }

                        // The coroutine's wait below ends once the list reaches the captured
                        // count.
                        listaNonParole.Add(NonParola);
                    }
                });

                // WaitUntil checks the predicate once per frame, and the coroutine resumes in the
                // frame where the list holds exactly the requested number of words.
                yield return new WaitUntil(() => listaNonParole.Count == int.Parse(valoreNumeroDiNonParole));
            }
            else
            {
                // With no usable syllables the header shows zero out of the field's count and no
                // cards are made.
                listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + ")";
            }

            // The rebuild first turns both step buttons on; the bound checks below turn one off
            // again when the count sits at 1 or 99.
            if (!numeroDiNonParoleMeno.GetComponent<Button>().interactable)
            {
                numeroDiNonParoleMeno.GetComponent<Button>().interactable = true;
            }

            if (!numeroDiNonParolePiù.GetComponent<Button>().interactable)
            {
                numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
            }

            if (listaNonParole.Count > 0)
            {
                // One card per word, indexed from 0, up to the count now in the field.
                for (int i = 0; i < int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    CreaBottoneParola(listaNonParole[i], i, "NonParola");
                }

                // As after a removal, the button at the third child of listaDiParole's parent and
                // each card's second-child button are turned on.
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                }

                // At 99 or above the field is pinned at 99 and the plus button turned off.
                if (int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
                {
                    numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = 99.ToString();
                    numeroDiNonParolePiù.GetComponent<Button>().interactable = false;

                    if (!numeroDiNonParoleMeno.GetComponent<Button>().interactable)
                    {
                        numeroDiNonParoleMeno.GetComponent<Button>().interactable = true;
                    }
                }
                else if (int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
                {
                    numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = 1.ToString();
                    numeroDiNonParoleMeno.GetComponent<Button>().interactable = false;

                    if (!numeroDiNonParolePiù.GetComponent<Button>().interactable)
                    {
                        numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
                    }

                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                }
            }

            // The rebuild always ends by calling AdattaNumeroDiParole, whether or not any words
            // were made.
            AdattaNumeroDiParole();

            yield break;
        }
    }

}
