/*
 * Keeps the word entries under contenitoreParole in step with the count shown in the
 * numeroDiParole input field, and lets one displayed pair be swapped for one from later in
 * listaCoppia. CambiaNumeroDiParole either steps the count up or down from the Più or Meno button
 * selected in the EventSystem, adding or destroying entries only at the end, or destroys every
 * entry and rebuilds from the typed value clamped to 1..99. After each change it sets which
 * buttons are interactable from lista.Count, calls AdattaNumeroDiParole, and applies a final rule
 * for a one-word list. CambiaElementoCoppia is a coroutine that swaps one pair after a short
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine; calling it directly only builds the
    /// iterator and runs nothing. It swaps the pair at posizione with a random later pair and
    /// refreshes that entry's label.
    /// </summary>
    IEnumerator CambiaElementoCoppia(int posizione)
    {
        bottoni.Play();
        // The swap runs 0.05 seconds after the coroutine starts, in a later frame than the call to
        // bottoni.Play().
        yield return new WaitForSeconds(0.05f);
        // Swaps only when listaCoppia holds more pairs than the count read from the field; the
        // text must parse as an integer or int.Parse throws.
        if (listaCoppia.Count > int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text))
        {
            Tabella.Coppia tempMem = listaCoppia[posizione];
            // Random.Range with ints excludes the upper bound, so the index lies in [min(Count,
            // N), Count), with N read from the field under numeroDiCoppieMinime's second child's
            // second child. Example: 10 pairs and N = 4 give an index from 4 to 9.
            int randomCoppia = Random.Range(listaCoppia.Count<int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text),
                listaCoppia.Count);

            // Swap through tempMem, so the pair at posizione moves to randomCoppia and no pair is
            // lost or duplicated.
            listaCoppia[posizione] = listaCoppia[randomCoppia];
            listaCoppia[randomCoppia] = tempMem;

            // Only the label of the entry at posizione is rewritten, as prima/seconda, so entry
            // order under contenitoreParole must match listaCoppia's order.
            contenitoreParole.GetChild(posizione).GetChild(0).GetComponent<Text>().text = listaCoppia[posizione].prima + "/" + listaCoppia[posizione].seconda;
        }
    }


    /// <summary>
    /// A positive quantità is a step from the selected Più or Meno button, changing the field that
    /// is that button's sibling at index 1; zero or less ignores the buttons and rebuilds every
    /// entry from the typed value. Steps of 1 and 10 get separate handling below.
    /// </summary>
    private void CambiaNumeroDiParole(int quantità)
    {

        if (quantità > 0)
        {
            // The selected object's name picks the direction; any other name changes nothing but
            // still reaches AdattaNumeroDiParole.
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                // Clamp at 99: e.g. 95 + 10 gives 99, Più is disabled and the tocco and raggiunto
                // flags are cleared.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= 99)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "99";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    tocco = false;
                    raggiunto = false;
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text
                        = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }

                // Any increase leaves room to go down again, so Meno is re-enabled.
                if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiParoleMeno.GetComponent<Button>().interactable = true;
                }

                // A step of 1 that still fits in lista adds one entry for lista[N - 1], N being
                // the new count. Example: going from 4 to 5 adds the entry for lista[4].
                if (lista.Count >= int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) && quantità == 1)
                {
                    CreaBottoneParola(lista[int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1].parola, int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1, "Parola");
                    // When the count equals lista.Count every word is shown, so the button at
                    // listaDiParole's parent child 2 and each entry's child 1 button are disabled.
                    if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == lista.Count)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                        }
                    }    
                }
                else if (quantità == 10)
                {
                    // Re-enables the first entry's child 2 button, which the Meno branch disables
                    // when the count drops to 1.
                    if (contenitoreParole.childCount > 0 && !contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                    }
                    // More than 10 words lie beyond the present entries, so up to 10 are added.
                    // Each pass reads childCount again, so lista[contenitoreParole.childCount]
                    // only advances if CreaBottoneParola adds a child; the childCount + 1 < 100
                    // test keeps entries below 100.
                    if (contenitoreParole.childCount + 10 < lista.Count)
                    {
                        for (int i = 0; i < 10 && contenitoreParole.childCount + 1 < 100; i++)
                        {
                            CreaBottoneParola(lista[contenitoreParole.childCount].parola, contenitoreParole.childCount, "Parola");
                        }
                    }
                    else
                    {
                        // Ten or fewer remain: entries are added from the current childCount to
                        // the end of lista.
                        for (int i = contenitoreParole.childCount; i < lista.Count; i++)
                        {
                            CreaBottoneParola(lista[i].parola, i, "Parola");
                        }
                    }
                    // Whether all words are shown is judged from the field value against
                    // lista.Count, not from the number of entries.
                    if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= lista.Count)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                        }
                    }
                    else
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }
                else if (lista.Count < int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    // A step of 1 past the end of lista adds no entry and disables the same
                    // buttons as when every word is shown.
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }

                // At a count of exactly 2 the first entry's child 2 button comes back, mirroring
                // the Meno branch that disables it at 1.
                if (lista.Count > 0 && int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                {
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                // Clamp at 1: e.g. 6 - 10 gives 1, Meno is disabled and both flags are cleared.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 1)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "1";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    tocco = false;
                    raggiunto = false;

                    // Destroy takes effect at the end of the frame, so childCount stays fixed
                    // during this loop and every child from index 1 on is reached while entry 0 is
                    // kept. This runs only when 11 or fewer entries exist.
                    if (contenitoreParole.childCount <= 11 && quantità == 10)
                    {
                        for (int i = 1; i < contenitoreParole.childCount; i++)
                        {
                            Destroy(contenitoreParole.GetChild(i).gameObject);
                        }
                        if (contenitoreParole.childCount > 0)
                        {
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                        }
                    }
                    else if (contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        // A step of 1 down to 1 removes just the last entry, leaving one when
                        // exactly two were present.
                        Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }
                    // With more than one word some are hidden, so the list-level button and the
                    // first entry's child 1 button are enabled.
                    if (lista.Count > 1)
                    {
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text
                        = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();

                    // Entries are removed only while lista has more words than the new count; when
                    // lista is shorter, fewer entries exist than the count and none are removed.
                    if (lista.Count > int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                    {
                        if (quantità == 1)
                        {
                            Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);

                        }
                        else
                        {
                            // Removes from the end down to the new count. Example: 25 entries and
                            // a new count of 15 destroy children 24 to 15, and the deferred
                            // Destroy keeps childCount at 25 while the loop runs.
                            for (int i = contenitoreParole.childCount; i > int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i--)
                            {
                                Destroy(contenitoreParole.GetChild(i - 1).gameObject);
                            }
                        }
                        // After lowering the count some words are hidden, so these buttons are
                        // enabled; entries already marked for destruction are still children and
                        // are enabled too.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }

                // Any decrease leaves room to go up again, so Più is re-enabled.
                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }
            }

            // Called after every step, whichever branch ran.
            AdattaNumeroDiParole();
        }
        else
        {
            // Rebuild path: every entry is destroyed first, but destruction waits until the end of
            // the frame, so the old entries are still children while new ones are created below.
            foreach (Transform item in contenitoreParole)
            {
                Destroy(item.gameObject);
            }

            // Values of 99 or more are written back as 99; Più is disabled and Meno enabled.
            if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = "99";
                numeroDiParolePiù.GetComponent<Button>().interactable = false;
                if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiParoleMeno.GetComponent<Button>().interactable = true;
                }

                // Creates min(lista.Count, N) entries, N being the field value, passing each index
                // explicitly. Example: 30 words and N = 99 give 30 entries.
                for (int i = 0; i < (lista.Count<int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)?lista.Count:int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneParola(lista[i].parola, i, "Parola");
                }
                // Same rule as the step path: all words shown disables the list-level button and
                // each entry's child 1 button, otherwise both are enabled.
                if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= lista.Count)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                    }
                }
                // A one-word list also disables the last child's child 1 and child 2 buttons; the
                // last child is found by position while the old entries are still present.
                if (lista.Count == 1)
                {
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            else if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                // Values of 1 or less are written back as 1; Meno is disabled and Più enabled.
                numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiParoleMeno.GetComponent<Button>().interactable = false;
                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }
                // The single entry is made through CreaBottoneParolaSingola, only when lista is
                // not empty and the Dropdown under contenutoDellaLista has value 0; otherwise no
                // entry is created.
                if (lista.Count > 0 && contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                {
                    CreaBottoneParolaSingola(lista[0].parola, "Parola");
                }
                if (lista.Count == 1)
                {
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // Values strictly between 1 and 99 leave both step buttons enabled.
                if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiParoleMeno.GetComponent<Button>().interactable = true;
                }
                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }


                // Same min(lista.Count, N) rebuild as the 99 case.
                for (int i = 0; i < (lista.Count < int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? lista.Count : int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneParola(lista[i].parola, i, "Parola");
                }

                if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= lista.Count)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;

                    }
                }
            }
            AdattaNumeroDiParole();
        }

        // Applied after every path: with exactly one word the last child's child 1 and child 2
        // buttons and the list-level button are disabled. It indexes childCount - 1, so
        // contenitoreParole needs at least one child here.
        if (lista.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }

    }



}
