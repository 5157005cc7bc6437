/*
 * Replaces the one entry at a given slot of the on-screen list, with the dropdown choosing the
 * content: value 0 swaps in another word row, value 2 another syllable row, and value 3 builds a
 * new non-word from syllables. Words and syllables are swapped inside lista or listaSillabe, so
 * the rows stay the same in a new order, while non-words are generated and stored in
 * listaNonParole. Each of these branches then writes the new entry into the text of child
 * posizione of contenitoreParole.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;      // Required when Using UI elements.
using UnityEngine.Video;
using static GestoreInterfaccia;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// posizione is both the index into the active list and the child index of contenitoreParole,
    /// so the two must stay in step. Running as a coroutine makes the content change come 0.05
    /// seconds after the button sound starts.
    /// </summary>
    IEnumerator CambiaElemento(int posizione)
    {
        bottoni.Play();

        yield return new WaitForSeconds(0.05f);

        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            if (lista.Count > int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text))
            {
                valoreNumeroDiParole = int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
                Tabella.Riga value = lista[posizione];
                // The swap index runs from valoreNumeroDiParole, or the list length if smaller, to
                // the last row, since Random.Range with ints excludes the upper bound. Example: 20
                // rows and 8 in the field give an index from 8 to 19, so the row at posizione
                // trades places with one beyond the first eight.
                int swap = UnityEngine.Random.Range(lista.Count < valoreNumeroDiParole ? lista.Count : valoreNumeroDiParole, lista.Count);
                lista[posizione] = lista[swap];
                lista[swap] = value;
                contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = lista[posizione].parola;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        {
            if (listaSillabe.Count > int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text))
            {
                valoreNumeroDiParole = int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
                Sillabe.Riga value = listaSillabe[posizione];
                // Same swap as for words, drawn beyond the first valoreNumeroDiParole syllable
                // rows.
                int swap = UnityEngine.Random.Range(listaSillabe.Count < valoreNumeroDiParole ? listaSillabe.Count : valoreNumeroDiParole, listaSillabe.Count);
                listaSillabe[posizione] = listaSillabe[swap];
                listaSillabe[swap] = value;
                contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = listaSillabe[posizione].sillaba;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            valoreNumeroDiParole = int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
                List<Sillabe.Riga> listaSillabeTutte = sillaba.GetRowList().ToList();
                // newPossibili starts as the same list object as listaSillabeTutte; FindAll below
                // replaces it with a new filtered list and leaves the full one unchanged.
                List<Sillabe.Riga> newPossibili = listaSillabeTutte;
                List<string> listaCasuali = tabella.GetRowList().Select(x => x.parola).ToList();


                // Random.Range with ints excludes the upper bound, so one is added to let the count
                // of syllables run from the lower field up to the upper field.
                int numeroDiSillabe = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);
                if (!string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
                {
                    // Only syllables that begin with the typed start are kept; shorter syllables
                    // simply do not match.
                    newPossibili = listaSillabeTutte.FindAll(SillabaIniziaCon);
                }

                string output = "";

                // Child 2 holds the structure for the first syllable and child i + 2 that of
                // syllable i, so a child is needed for each syllable up to the largest count.
                string strutturaDaUsareNonParole = strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text;

                if (strutturaDaUsareNonParole != "Tutte")
                {
                    List<string> listaPossibiliS1 = newPossibili.FindAll(x => x.struttura_ortografica == strutturaDaUsareNonParole).Select(x => x.sillaba).ToList();

                    // If no syllable has the chosen structure, Random.Range(0, 0) returns 0 and
                    // the index is out of range.
                    output += listaPossibiliS1[UnityEngine.Random.Range(0, listaPossibiliS1.Count)];
                }
                else
                {
                    output += newPossibili[UnityEngine.Random.Range(0, newPossibili.Count)].sillaba;
                }

                // Example: a count of 3 adds syllables for i = 1 and 2, reading children 3 and 4.
                // With a count of 1 the loop does not run, so a single syllable is never compared
                // against the word list.
                for (int i = 1; i < numeroDiSillabe; i++)
                {
                    string prefisso = output;
                    do
                    {
                        // Each retry restarts from the syllables chosen so far and draws this
                        // syllable again, until output no longer equals a real word.
                        output = prefisso;
                        strutturaDaUsareNonParole = strutturaOrtograficaNonParole.GetChild(i + 2).GetChild(1).GetChild(2).GetComponent<Text>().text;

                        if (strutturaDaUsareNonParole != "Tutte")
                        {
                            // Later syllables compare the whole structure, as the list generator does.
                            List<string> listaPossibiliS1 = listaSillabeTutte.Where(x => x.struttura_ortografica == strutturaDaUsareNonParole).Select(x => x.sillaba).ToList();
                            output += listaPossibiliS1[UnityEngine.Random.Range(0, listaPossibiliS1.Count)];
                        }
                        else
                        {
                            output += listaSillabeTutte[UnityEngine.Random.Range(0, listaSillabeTutte.Count)].sillaba;
                        }
                    }
                    while (listaCasuali.Contains(output));
                }
                
                // Non-words are stored by slot, so listaNonParole must already hold an entry at
                // posizione.
                listaNonParole[posizione] = output;
                contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = listaNonParole[posizione];

        }

        bool trovato = ButtonSalva.activeSelf;
    }
}
