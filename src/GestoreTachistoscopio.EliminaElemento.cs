/*
 * Builds and tears down the entry buttons under contenitoreParole for the list picked by the
 * dropdown in contenutoDellaLista. Dropdown value 0 selects lista, 1 listaCoppia, 2 listaSillabe
 * and 3 listaNonParole. The two Singola methods create one PrefabParola button whose change and
 * delete children call back into this class with index 0, and whose delete child is left disabled.
 * EliminaElemento, started from a delete child, moves or removes the chosen entry, adjusts the
 * matching count InputField, destroys every button and rebuilds either one Singola button or the
 * first N entries through CreaBottoneParola or CreaBottoneCoppiaMinima. The dropdown value, the
 * lists and the count fields are shared state that must agree when the coroutine runs, since the
 * branch it takes and the indices it reads come from them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;
using System;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Video;
using Unity.VisualScripting;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Creates one button for a single entry, writing the text into the first Text found in the
    /// prefab's children. A "Parola" or "Sillaba" request needs a non-empty lista or listaSillabe.
    /// Any other tipologia, and either of those when its list is empty, lands in the last branch,
    /// which builds only if listaNonParole has items.
    /// </summary>
    public void CreaBottoneParolaSingola(string parola, string tipologia)
    {
        if (tipologia == "Parola" && lista.Count > 0)
        {
            GameObject bottonePreb = Instantiate(PrefabParola);
            bottonePreb.GetComponentInChildren<Text>().text = parola;
            // SetParent keeps the world transform, so localScale is set back to 1 right after to
            // undo any scale taken from the container.
            bottonePreb.transform.SetParent(contenitoreParole);
            bottonePreb.transform.localScale = new Vector3(1, 1, 1);

            // The lambdas capture this local, so both buttons always act on index 0, the only
            // entry a single button stands for.
            int posizione = 0;
            //Evento di ascolto che permette di abilitare le funzioni per modificare i pallini dei bottoni
            bottonePreb.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElemento(posizione)));
            bottonePreb.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
            // The delete child is disabled so the one remaining button cannot start
            // EliminaElemento.
            bottonePreb.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else if (tipologia == "Sillaba" && listaSillabe.Count > 0)
        {
            GameObject bottonePreb = Instantiate(PrefabParola);
            bottonePreb.GetComponentInChildren<Text>().text = parola;
            bottonePreb.transform.SetParent(contenitoreParole);
            bottonePreb.transform.localScale = new Vector3(1, 1, 1);

            int posizione = 0;
            //Evento di ascolto che permette di abilitare le funzioni per modificare i pallini dei bottoni
            bottonePreb.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElemento(posizione)));
            bottonePreb.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
            bottonePreb.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else
        {
            // Reached for "NonParola" and for any request not handled by the branches above.
            if (listaNonParole.Count > 0)
            {
                GameObject bottonePreb = Instantiate(PrefabParola);
                bottonePreb.GetComponentInChildren<Text>().text = parola;
                bottonePreb.transform.SetParent(contenitoreParole);
                bottonePreb.transform.localScale = new Vector3(1, 1, 1);

                int posizione = 0;
                //Evento di ascolto che permette di abilitare le funzioni per modificare i pallini dei bottoni
                bottonePreb.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElemento(posizione)));
                bottonePreb.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
                bottonePreb.transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Single button for a pair. The two items are joined with a slash on child 0's Text, so "pane"
    /// and "cane" show as "pane/cane". Child 1 starts CambiaElementoCoppia rather than
    /// CambiaElemento, while delete still goes through EliminaElemento with index 0.
    /// </summary>
    public void CreaBottoneCoppiaMinimaSingola(string parola1, string parola2)
    {
        if (listaCoppia.Count > 0)
        {
            GameObject bottonePreb = Instantiate(PrefabParola);
            bottonePreb.transform.GetChild(0).GetComponent<Text>().text = parola1 + "/" + parola2;
            bottonePreb.transform.SetParent(contenitoreParole);
            bottonePreb.transform.localScale = new Vector3(1, 1, 1);

            int posizione = 0;
            //Evento di ascolto che permette di abilitare le funzioni per modificare i pallini dei bottoni
            bottonePreb.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElementoCoppia(posizione)));
            bottonePreb.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
            bottonePreb.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Coroutine started by a delete button for the entry at posizione in the list chosen by the
    /// dropdown. It first changes that list, then rebuilds the buttons. With two or fewer on screen
    /// it shows a single button; otherwise it shows the first N entries, where N is the count field
    /// lowered by one. It finally re-enables at most one plus button before calling
    /// AdattaNumeroDiParole.
    /// </summary>
    IEnumerator EliminaElemento(int posizione)
    {
        bottoni.Play();
        // Yields for 0.05 s after bottoni.Play(), so the list change and rebuild below run in a
        // later frame.
        yield return new WaitForSeconds(0.05f);

        // For lists 0 to 2 the entry is not dropped but moved to the end. With lista [A, B, C] and
        // posizione 0 the result is [B, C, A], so Count stays the same and the entry falls out of
        // the first N shown.
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            Tabella.Riga copy = lista[posizione];
            lista.RemoveAt(posizione);
            lista.Add(copy);
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
        {
            Tabella.Coppia copy = listaCoppia[posizione];
            listaCoppia.RemoveAt(posizione);
            listaCoppia.Add(copy);
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        {
            Sillabe.Riga copy = listaSillabe[posizione];
            listaSillabe.RemoveAt(posizione);
            listaSillabe.Add(copy);
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            // Only listaNonParole really shrinks, by one entry.
            listaNonParole.RemoveAt(posizione);
        }

        // childCount still counts the buttons on screen before this delete, so two or fewer
        // buttons make the list collapse to a single button for element 0.
        if (contenitoreParole.childCount - 1 <= 1)
        {
            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                // The count goes back to 1, the minus button is disabled and the tocco flag is
                // cleared, matching the one-button state built below.
                numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiParoleMeno.GetComponent<Button>().interactable = false;
                tocco = false;

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                // lista[0] is whatever sits at the front after the move above; with [A, B] and
                // posizione 0 it is B.
                CreaBottoneParolaSingola(lista[0].parola, "Parola");

                // With fewer than two entries in lista, child 1 of the container's first child is
                // made non-interactable.
                if (lista.Count < 2)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = false;
                toccoCoppia = false;

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                // Same collapse for pairs, passing both items of the first pair.
                CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima, listaCoppia[0].seconda);

                if (listaCoppia.Count < 2)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiSillabeMeno.GetComponent<Button>().interactable = false;
                toccoSillaba = false;

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                CreaBottoneParolaSingola(listaSillabe[0].sillaba, "Sillaba");

                if (listaSillabe.Count < 2)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiNonParoleMeno.GetComponent<Button>().interactable = false;
                toccoNonParole = false;

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                // Needs listaNonParole to keep at least one entry after the removal, since [0] is
                // read without a Count check.
                CreaBottoneParolaSingola(listaNonParole[0], "NonParola");
            }
        }
        else
        {
            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                // The count field text must parse as an integer, or Int32.Parse throws and the
                // coroutine stops. If the list holds more entries than the count N, N drops by
                // one. Otherwise N becomes Count - 1 and the plus controls are re-enabled, since N
                // is now below Count. Example: 10 entries with N = 5 give N = 4, and 5 entries
                // with N = 5 also give 4.
                if (lista.Count > Int32.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = (Int32.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
                }
                else
                {
                    numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = (lista.Count - 1).ToString();

                    if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                    {
                        numeroDiParolePiù.GetComponent<Button>().interactable = true;
                    }
                    // listaDiParole.parent.GetChild(2) is a button that is switched back on
                    // together with the plus button.
                    if (!listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                // The loop bound is the smaller of the list Count and the count read from the
                // InputField under GetChild(1).GetChild(1), so no index past the list end is used.
                // Example: Count 8 and N 4 build buttons 0 to 3, each with its index i.
                for (int i = 0; i < (lista.Count < Int32.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? lista.Count : Int32.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneParola(lista[i].parola, i, "Parola");
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Same count update for listaCoppia; the rebuild uses CreaBottoneCoppiaMinima with
                // both items of each pair.
                if (listaCoppia.Count > Int32.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = (Int32.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
                }
                else
                {
                    numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = (listaCoppia.Count - 1).ToString();

                    if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                    {
                        numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                    }
                    if (!listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                for (int i = 0; i < (listaCoppia.Count < Int32.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : Int32.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                // Same count update for listaSillabe, rebuilt through CreaBottoneParola with
                // tipologia "Sillaba".
                if (listaSillabe.Count > Int32.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = (Int32.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
                }
                else
                {
                    numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = (listaSillabe.Count - 1).ToString();

                    if (!numeroDiSillabePiù.GetComponent<Button>().interactable)
                    {
                        numeroDiSillabePiù.GetComponent<Button>().interactable = true;
                    }
                    if (!listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                for (int i = 0; i < (listaSillabe.Count < Int32.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaSillabe.Count : Int32.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                // N is lowered by one with no comparison, because the entry was really removed.
                // With 4 entries and N = 4, the list shrinks to 3 and N becomes 3.
                numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = (Int32.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();

                foreach (Transform bottone in contenitoreParole)
                {
                    Destroy(bottone.gameObject);
                }

                // The bound is N alone, not capped by listaNonParole.Count, so N must not exceed
                // the list size or indexing throws.
                for (int i = 0; i < Int32.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    CreaBottoneParola(listaNonParole[i], i, "NonParola");
                }
            }
        }


        // The else-if chain re-enables at most one plus button. It picks the first, in the order
        // pairs, words, syllables, non-words, that is disabled while its own GameObject is active;
        // activeSelf ignores whether a parent is hidden.
        if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable && numeroDiCoppieMinimePiù.gameObject.activeSelf)
        {
            numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
        }
        else if (!numeroDiParolePiù.GetComponent<Button>().interactable && numeroDiParolePiù.gameObject.activeSelf)
        {
            numeroDiParolePiù.GetComponent<Button>().interactable = true;
        }
        else if (!numeroDiSillabePiù.GetComponent<Button>().interactable && numeroDiSillabePiù.gameObject.activeSelf)
        {
            numeroDiSillabePiù.GetComponent<Button>().interactable = true;
        }
        else if (!numeroDiNonParolePiù.GetComponent<Button>().interactable && numeroDiNonParolePiù.gameObject.activeSelf)
        {
            numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
        }

        // Called last, after the buttons and count fields hold their new values.
        AdattaNumeroDiParole();
    }
}
