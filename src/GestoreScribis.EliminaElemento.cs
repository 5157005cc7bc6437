/*
 * Removes an entry from whichever list the filter scene is showing, and reconfigures that scene
 * when the list type changes. The dropdown under contenutoDellaLista picks the mode: 0 uses lista
 * ("Parola"), 1 uses listaCoppia (pairs), 2 uses listaSillabe ("Sillaba") and 3 uses
 * listaNonParole ("NonParola"); any other value matches no branch in either method.
 * EliminaElemento changes the backing list, adjusts that mode's count input field, destroys and
 * rebuilds the buttons in contenitoreParole, then calls AdattaNumeroDiParole.
 * AdattaContenutoDellaLista resets the count field and header for the chosen mode, toggles the
 * sibling filter panels, and then starts GeneraLista.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.UI;

    public partial class GestoreScribis : MonoBehaviour
    {    

    /// <summary>
    /// Coroutine that takes out the entry at index posizione of the active mode's list and redraws
    /// the visible buttons, lowering the shown count by one. posizione is used directly as a list
    /// index, so it must lie in the range of the list selected by the dropdown.
    /// </summary>
    private IEnumerator EliminaElemento(int posizione)
        {
            bottoni.Play();
            // The click sound starts first, and the list change happens only after this 0.05 s
            // wait on a later frame.
            yield return new WaitForSeconds(0.05f);

            // In modes 0–2 the entry is not deleted. It moves to the end of the list, so once the
            // shown count is lowered below it drops out of the first N that get buttons. For
            // example, [a,b,c,d] with posizione 1 becomes [a,c,d,b].
            if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                Tabella.Riga temp= lista[posizione];
                lista.RemoveAt(posizione);
                lista.Add(temp);
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                Tabella.Coppia temp = listaCoppia[posizione];
                listaCoppia.RemoveAt(posizione);
                listaCoppia.Add(temp);
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                Sillabe.Riga temp = listaSillabe[posizione];
                listaSillabe.RemoveAt(posizione);
                listaSillabe.Add(temp);
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                // Only non-words are removed outright, so listaNonParole is one shorter from here
                // on.
                listaNonParole.RemoveAt(posizione);
            }

            // childCount − 1 ≤ 1 means at most two buttons were on screen before this removal. The
            // container then falls back to a one-button layout with the count pinned at 1 instead
            // of being decremented.
            if (contenitoreParole.childCount - 1 <= 1)
            {               
                if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                {
                    // One is the floor for the count, so the field is forced to "1" and the minus
                    // button is disabled.
                    numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                    numeroDiParoleMeno.GetComponent<Button>().interactable = false;

                    // Each mode clears its own flag here: tocco, toccoCoppia, toccoSillaba or
                    // toccoNonParole.
                    tocco = false;

                // All existing buttons are destroyed before the single replacement is created.
                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // Index 0 is read after the move. With [a,b] and posizione 0 the list is now
                // [b,a], so b gets the button.
                CreaBottoneParolaSingola(lista[0].parola, "Parola");
                // With fewer than two entries there is nothing to swap in, so the button at child
                // 1 of the first container child is disabled.
                if (lista.Count < 2)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = false;
                }
                }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = false;

                toccoCoppia = false;

                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // The pair branch builds its lone button from both members, prima and seconda, of
                // listaCoppia[0].
                CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima, listaCoppia[0].seconda);
                if (listaCoppia.Count < 2)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiSillabeMeno.GetComponent<Button>().interactable = false;

                toccoSillaba = false;

                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // The lone syllable button reuses CreaBottoneParolaSingola with the "Sillaba" tag.
                CreaBottoneParolaSingola(listaSillabe[0].sillaba, "Sillaba");
                if (listaSillabe.Count < 2)
                {
                    contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiNonParoleMeno.GetComponent<Button>().interactable = false;

                toccoNonParole = false;

                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // Non-words have no Count < 2 check. listaNonParole[0] is read after the RemoveAt,
                // so at least one entry must remain.
                CreaBottoneParolaSingola(listaNonParole[0], "NonParola");
            }
        }
            else
            {
                // General case, with more than two buttons shown: lower the count and rebuild the
                // first min(list size, count) buttons.
                if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                {
                // Two cases, shown with a count of 5. If lista has 10 entries, 10 > 5 and the
                // field becomes 4. If lista has 5, the else path sets it to 5 − 1 = 4. Either way
                // the moved entry now sits beyond the shown range.
                if(lista.Count > int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                   numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();                  
                }
                else
                {
                   // Here the list size was not above the count, so the count becomes Count − 1.
                   // The plus button is re-enabled, because the entry pushed out of view can be
                   // brought back by raising the count.
                   numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = (lista.Count - 1).ToString();
                    if(!numeroDiParolePiù.GetComponent<Button>().interactable)
                    {
                        numeroDiParolePiù.GetComponent<Button>().interactable = true;
                    }
                   // The button at sibling index 2 of listaDiParole is also re-enabled if it was
                   // disabled.
                   if(!listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }         

                // Old buttons are destroyed before the rebuild loop creates new ones.
                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // The loop bound re-reads the field through GetChild(1).GetChild(1) and caps it at
                // lista.Count. For example, with 10 entries and a field of 4, buttons 0–3 are
                // built.
                for (int i = 0; i < (lista.Count < int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? lista.Count : int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                   CreaBottoneParola(lista[i].parola, i, "Parola");
                }
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Pairs follow the same rule as words: decrement when listaCoppia exceeds the
                // count, otherwise set it to Count − 1 and re-enable the plus and index-2 buttons.
                if (listaCoppia.Count > int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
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

                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // Builds min(listaCoppia.Count, count) pair buttons, passing both members and the
                // index.
                for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                }
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                // Syllables follow the same decrement-or-clamp rule against listaSillabe.Count.
                if (listaSillabe.Count > int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();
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

                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // Builds min(listaSillabe.Count, count) syllable buttons with the "Sillaba" tag.
                for (int i = 0; i < (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaSillabe.Count : int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");
                }
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                    // The non-word list really shrank, so the count is simply lowered by one with
                    // no comparison against the list size.
                    numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = (int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1).ToString();

                foreach (Transform child in contenitoreParole)
                {
                    Destroy(child.gameObject);
                }
                // The loop bound is the field value alone, without a cap at listaNonParole.Count.
                // For example, a count of 4 builds buttons 0–3 from the shortened list.
                for (int i = 0; i < int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    CreaBottoneParola(listaNonParole[i], i, "NonParola");
                }
            }
        }

        // The else-if chain re-enables at most one plus button: the first, in the order pairs,
        // words, syllables, non-words, that is disabled and whose own GameObject is active.
        // activeSelf ignores whether its parents are active.
        if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable && numeroDiCoppieMinimePiù.gameObject.activeSelf)
        {
            numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
        } else if(!numeroDiParolePiù.GetComponent<Button>().interactable && numeroDiParolePiù.gameObject.activeSelf)
        {
            numeroDiParolePiù.GetComponent<Button>().interactable = true;
        } else if(!numeroDiSillabePiù.GetComponent<Button>().interactable && numeroDiSillabePiù.gameObject.activeSelf)
        {
            numeroDiSillabePiù.GetComponent<Button>().interactable = true;
        } else if(!numeroDiNonParolePiù.GetComponent<Button>().interactable && numeroDiNonParolePiù.gameObject.activeSelf)
        {
            numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
        }

            // Runs only after the list, count field and buttons have all been updated.
            AdattaNumeroDiParole();
        }
        /// <summary>
        /// Reconfigures the filter scene for the dropdown's current mode. It resets that mode's
        /// count field to numeroElementi, writes the "label (shown/total)" header, shows or hides
        /// children 0–12 of numeroDiParole's parent, and finally restarts list generation.
        /// </summary>
        public void AdattaContenutoDellaLista()
        {           
            // A verticalNormalizedPosition of 1 scrolls the ScrollRect back to the top.
            ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            // The count label always lives on numeroDiParole, whichever mode is chosen, and takes
            // the selected option's text.
            numeroDiParole.GetChild(0).GetComponent<Text>().text = "Numero di " + contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text;

            if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
            // The field nested at GetChild(1).GetChild(1) is set to numeroElementi, the same path
            // the rebuild loops in EliminaElemento read.
            numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
            // The shown number is min(lista.Count, numeroElementi). For example, 7 entries with
            // numeroElementi 10 gives "<option text> (7/10)".
            listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + (lista.Count < numeroElementi ? lista.Count : numeroElementi) + "/" + numeroElementi + ")";

            // Word mode shows panels 0, 1, 5, 6, 7, 10 and 11 and hides 2, 3, 4, 8, 9 and 12. Each
            // other mode sets all thirteen flags explicitly, so switching modes leaves no panel
            // behind from the previous one.
            numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(1).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(2).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(3).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(4).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(5).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(6).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(7).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(8).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(9).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(10).gameObject.SetActive(true);
            // Panel 11 is shared with non-word mode, so its caption is rewritten on every switch.
            numeroDiParole.parent.GetChild(11).GetChild(0).GetComponent<Text>().text = "Iniziale delle parole";
            numeroDiParole.parent.GetChild(11).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(12).gameObject.SetActive(false);

                // Compares the integers shown in the text next to valoreAPiù and valoreDaPiù.
                // int.Parse throws if either label does not hold an integer.
                if (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
                {
                    campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(false);
                    // When the two values are equal (n), the panel grows to 30n + 10n = 40n in
                    // height; for n = 3 that is 120. Child 1 is hidden.
                    campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text));
                    // Rows sit at children 2 through n + 1, so n = 3 shows children 2, 3 and 4.
                    for (int i = 2; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(true);
                    }
                    // Only the first row's button is made interactable here.
                    campoStrutturaOrtografica.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
                }
                else
                {
                    // When the values differ, the panel shrinks to one 30-high row and child 1 is
                    // shown instead.
                    campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30);
                    campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(true);
                    for (int i = 2; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        // Each of the n rows is reset to "Tutte", hidden, and has its first child
                        // Button disabled.
                        campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(false);
                        campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
                // Same min(count, numeroElementi) rule for pairs, under a fixed "Coppie minime"
                // label. Only panels 0, 2 and 12 are shown.
                listaDiParole.GetChild(0).GetComponent<Text>().text = "Coppie minime (" + (listaCoppia.Count < numeroElementi ? listaCoppia.Count : numeroElementi) + "/" + numeroElementi + ")";

                numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(1).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(2).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(3).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(4).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(5).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(6).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(7).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(8).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(9).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(10).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(11).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(12).gameObject.SetActive(true);
            } 
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
                // Same rule for syllables. Only panels 0, 3 and 8 are shown.
                listaDiParole.GetChild(0).GetComponent<Text>().text = "Sillabe (" + (listaSillabe.Count < numeroElementi ? listaSillabe.Count : numeroElementi) + "/" + numeroElementi + ")";

                numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(1).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(2).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(3).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(4).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(5).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(6).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(7).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(8).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(9).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(10).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(11).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(12).gameObject.SetActive(false);
            }
            else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
                // The non-word header shows numeroElementi as both numbers and does not look at
                // listaNonParole.Count.
                listaDiParole.GetChild(0).GetComponent<Text>().text = "Non parole (" + numeroElementi + "/" + numeroElementi + ")";

                numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(1).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(2).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(3).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(4).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(5).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(6).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(7).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(8).gameObject.SetActive(false);
                numeroDiParole.parent.GetChild(9).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(10).gameObject.SetActive(false);
                // Panel 11 is shown again for non-words, with its own caption.
                numeroDiParole.parent.GetChild(11).GetChild(0).GetComponent<Text>().text = "Iniziale delle non parole";
                numeroDiParole.parent.GetChild(11).gameObject.SetActive(true);
                numeroDiParole.parent.GetChild(12).gameObject.SetActive(false);

                // Same equal-versus-different layout as the word branch, still driven by the
                // valoreAPiù and valoreDaPiù labels, but applied to strutturaOrtograficaNonParole.
                if (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
                {
                    strutturaOrtograficaNonParole.GetChild(1).gameObject.SetActive(false);
                    strutturaOrtograficaNonParole.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text));
                    for (int i = 2; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).gameObject.SetActive(true);
                    }
                    strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
                }
                else
                {
                    strutturaOrtograficaNonParole.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30);
                    strutturaOrtograficaNonParole.GetChild(1).gameObject.SetActive(true);
                    for (int i = 2; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).gameObject.SetActive(false);
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }
            }

            // GeneraLista is started only after the panels and fields are set up, and it runs as a
            // coroutine, so this method returns before it finishes.
            StartCoroutine(GeneraLista());
        }     
    }
