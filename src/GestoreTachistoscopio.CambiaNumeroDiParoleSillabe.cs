/*
 * Keeps the entries in contenitoreParole in step with a count held in an input field, and enables
 * or disables the plus, minus and add controls to match. A positive quantità is a step from the
 * currently selected "Più" or "Meno" button. The step raises or lowers the field by that amount
 * within 1..99, then creates entries from listaSillabe or destroys entries at the end of the
 * container. A zero or negative quantità destroys every entry and rebuilds up to the field's
 * count, clamping the count first. Both paths call AdattaNumeroDiParole, and a single-syllable
 * list ends with its last entry's buttons and the add button disabled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using SimpleFileBrowser;
using UnityEngine.UI;
using NativeFilePickerNamespace;
using SFB;
using UnityEngine.Events;
using System.Diagnostics;
using Debug=UnityEngine.Debug;

public partial class GestoreTachistoscopio : MonoBehaviour
{

    /// <summary>
    /// The step path only has entry branches for a quantità of 1 and of 10. Field text is read with
    /// int.Parse each time, so text that is not an integer throws FormatException.
    /// </summary>
    private void CambiaNumeroDiParoleSillabe(int quantità)
    {

        if (quantità > 0)
        {

            // The triggering button comes from the event system's current selection. Its parent's
            // second child holds the InputField being changed, so the button and the field must
            // stay siblings in that layout.
            if (eventi.currentSelectedGameObject.name == "Più")
            {

                // Upper clamp: with 95 shown and quantità 10, 105 is at least 99, so the field
                // becomes "99" and the plus button is disabled. toccoSillaba and raggiunto are
                // reset only in this clamped case.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text) + quantità >= 99)
                {

                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text = "99";
                    eventi.currentSelectedGameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    toccoSillaba = false;
                    raggiunto = false;

                }
                else
                {

                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text) + quantità).ToString();

                }

                // Any increase leaves room to go down again, so the minus control is re-enabled.
                if (numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable == false)
                {

                    numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable = true;

                }

                // Single step: when there are enough syllables for the new count, one entry is
                // created for the syllable at index count - 1. For example, going from 3 to 4 adds
                // listaSillabe[3].
                if (listaSillabe.Count >= int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) && quantità == 1)
                {

                    CreaBottoneParola(listaSillabe[int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) - 1].sillaba, int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) - 1, "Sillaba");

                    // Once the count equals the number of syllables, nothing is left to add. The
                    // button beside listaDiParole and each entry's second-child button are
                    // disabled.
                    if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) == listaSillabe.Count)
                    {

                        listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                        for (byte i = 0; i < contenitoreParole.childCount; i++)
                        {

                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;

                        }

                    }

                }
                else if (quantità == 10)
                {

                    // Ten-step: the first entry's third-child button is enabled again if it was
                    // off.
                    if (contenitoreParole.childCount > 0 && contenitoreParole.GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable == false)
                    {

                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;

                    }

                    // When there is room for ten more, up to ten entries are appended, each taking
                    // its index from the current childCount. The index only advances if
                    // CreaBottoneParola places each entry in contenitoreParole, and the 100 check
                    // stops appending once the container holds 99. Otherwise, all remaining
                    // syllables are appended.
                    if (contenitoreParole.childCount + 10 < listaSillabe.Count)
                    {

                        for (byte i = 0; i < 10 && contenitoreParole.childCount + 1 < 100; i++)
                        {

                            CreaBottoneParola(listaSillabe[contenitoreParole.childCount].sillaba, contenitoreParole.childCount, "Sillaba");

                        }

                    }
                    else
                    {

                        for (int i = contenitoreParole.childCount; i < listaSillabe.Count; i++)
                        {

                            CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");

                        }

                    }

                    // After a ten-step, adding is disabled when the count is at or above the
                    // syllable total. Below the total, the add button and each entry's
                    // second-child button are enabled.
                    if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) >= listaSillabe.Count)
                    {

                        listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                        for (byte i = 0; i < contenitoreParole.childCount; i++)
                        {

                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;

                        }

                    }
                    else
                    {

                        listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;

                        for (byte i = 0; i < contenitoreParole.childCount; i++)
                        {

                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = true;

                        }

                    }

                }
                else if (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text))
                {

                    // Reached when the count now exceeds the syllable total and the step was not
                    // ten. No entry is created and adding is disabled.
                    listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    for (byte i = 0; i < contenitoreParole.childCount; i++)
                    {

                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    }

                }

                // At a count of exactly 2, the first entry's third-child button is enabled, which
                // needs at least one entry in contenitoreParole.
                if (listaSillabe.Count > 0 && int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) == 2)
                {

                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;
                }

            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {

                // Lower clamp: with 5 shown and quantità 10, -5 is at most 1, so the field becomes
                // "1", minus is disabled and the two flags are reset.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text) - quantità <= 1)
                {

                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text = "1";
                    eventi.currentSelectedGameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    toccoSillaba = false;
                    raggiunto = false;

                    // Unity's Destroy removes objects only at the end of the frame. So childCount
                    // and the child indices stay unchanged through this loop and through the check
                    // after it, while the loop keeps the first entry and removes the rest.
                    if (contenitoreParole.childCount <= 11 && quantità == 10)
                    {

                        for (byte i = 1; i < contenitoreParole.childCount; i++)
                        {

                            Destroy(contenitoreParole.GetChild(i).gameObject);

                        }

                        if (contenitoreParole.childCount > 0)
                        {

                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                        }

                    }
                    else if (contenitoreParole.childCount > 1 && quantità == 1)
                    {

                        // A single step down to 1 removes only the last entry and disables the
                        // first entry's third-child button.
                        Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);

                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    }

                    // With more than one syllable there is room to add again from 1, so the first
                    // entry's second-child button and the add button are enabled.
                    if (listaSillabe.Count > 1)
                    {

                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;

                    }

                }
                else
                {

                    // Subtracts quantità from the shown value, so 20 with quantità 10 gives 10.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<UnityEngine.UI.InputField>().text) + (-quantità)).ToString();

                    // Entries are removed only when the syllables outnumber the new count.
                    if (listaSillabe.Count > int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text))
                    {

                        if (quantità == 1)
                        {

                            Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);

                        }
                        else
                        {

                            // Ten-step removal trims from the end down to the count. With 25
                            // entries and a new count of 15, i runs from 25 to 16 and destroys
                            // indices 24 to 15, leaving 15. Because Destroy is deferred,
                            // GetChild(i - 1) still reaches the intended child on each pass.
                            for (int i = contenitoreParole.childCount; i > int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text); i--)
                            {

                                Destroy(contenitoreParole.GetChild(i - 1).gameObject);

                            }

                        }

                        // The count is now below the syllable total, so adding is enabled for the
                        // list and for every entry, including entries destroyed this frame, which
                        // are still children.
                        listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;

                        for (byte i = 0; i < contenitoreParole.childCount; i++)
                        {

                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = true;

                        }

                    }

                }

                // Any decrease leaves room to go up, so plus is re-enabled.
                if (numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable == false)
                {

                    numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable = true;

                }

            }

            // AdattaNumeroDiParole runs after every step, once entries have been created or
            // scheduled for destruction.
            AdattaNumeroDiParole();

        }
        else
        {

            // Rebuild path: every current entry is scheduled for destruction, but the entries
            // still count in childCount for the rest of this call. The new entries below are given
            // explicit indices, so they do not depend on childCount.
            foreach (Transform parola in contenitoreParole)
            {

                Destroy(parola.gameObject);

            }

            // A count of 99 or more is clamped to "99", with plus disabled and minus enabled.
            if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) >= 99)
            {

                numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text = "99";
                numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable = false;

                if (numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable == false)
                {

                    numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable = true;

                }

                // Creates min(syllable total, count) entries from the start of listaSillabe. For
                // example, 40 syllables with a count of 99 creates 40 entries.
                for (int i = 0; i < (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) ? listaSillabe.Count : int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text)); i++)
                {

                    CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");

                }

                // Same rule as the step path: adding is disabled when the count reaches or passes
                // the syllable total.
                if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) >= listaSillabe.Count)
                {

                    listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    for (byte i = 0; i < contenitoreParole.childCount; i++)
                    {

                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    }

                }
                else
                {

                    listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;

                    for (byte i = 0; i < contenitoreParole.childCount; i++)
                    {

                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = true;

                    }

                }

            }
            else if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) <= 1)
            {

                // A count of 1 or less is clamped to "1", with minus disabled and plus enabled.
                numeroDiSillabe.GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text = "1";
                numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable = false;

                if (numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable == false)
                {

                    numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable = true;

                }

                // At a count of 1, an entry is created through CreaBottoneParolaSingola only when
                // the Dropdown under contenutoDellaLista has value 2. Otherwise no entry is
                // rebuilt in this branch.
                if (listaSillabe.Count > 0 && contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
                {

                    CreaBottoneParolaSingola ( listaSillabe[0].sillaba , "Sillaba" );

                }

                if (listaSillabe.Count == 1)
                {

                    // With exactly one syllable, the last entry's second- and third-child buttons
                    // and the add button are disabled. This indexes childCount - 1, so the
                    // container must not be empty.
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                }

            }
            else
            {

                // Counts strictly between 1 and 99 leave both plus and minus enabled before the
                // entries are rebuilt.
                if (numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable == false)
                {

                    numeroDiSillabeMeno.GetComponent<UnityEngine.UI.Button>().interactable = true;

                }

                if (numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable == false)
                {

                    numeroDiSillabePiù.GetComponent<UnityEngine.UI.Button>().interactable = true;

                }

                // Same min(syllable total, count) rebuild. For example, 12 syllables with a count
                // of 20 creates 12 entries, and adding is then disabled because 20 is at least 12.
                for (int i = 0; i < (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) ? listaSillabe.Count : int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text)); i++)
                {

                    CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");

                }

                if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<UnityEngine.UI.InputField>().text) >= listaSillabe.Count)
                {

                    listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    for (byte i = 0; i < contenitoreParole.childCount; i++)
                    {

                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;

                    }

                }
                else
                {

                    listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = true;

                    for (byte i = 0; i < contenitoreParole.childCount; i++)
                    {

                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = true;

                    }

                }

            }

            // The rebuild also ends with AdattaNumeroDiParole, called after the new entries exist.
            AdattaNumeroDiParole();

        }

        // Applied after both paths: with one syllable, the last entry's second- and third-child
        // buttons and the add button end up disabled, whatever the branches above set.
        if (listaSillabe.Count == 1)
        {

            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

            listaDiParole.parent.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable = false;

        }

    }

}
