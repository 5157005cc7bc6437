/*
 * Changes how many syllable rows are shown in contenitoreParole, either by one stepper click or by
 * a full rebuild, and takes syllables from listaSillabe in order. A positive amount is applied to
 * the number field next to whichever "Più" or "Meno" button is selected in the EventSystem, and
 * the field is clamped to 1–99. Rows are then appended or destroyed so that the row count follows
 * that value. A zero or negative amount destroys every row and recreates up to
 * min(listaSillabe.Count, value) of them. Each path then updates the add button and the per-row
 * buttons by comparing the value with the list size, and calls AdattaNumeroDiParole.
 */
using System;
using static Sillabe;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Only a quantità of 1 or 10 creates rows on the Più path; other positive amounts change the
    /// field but create nothing.
    /// </summary>
    private void CambiaNumeroDiParoleSillabe(int quantità)
    {
        // The sender is read from eventi.currentSelectedGameObject, so the clicked button must
        // still be selected when this runs. Its parent's child 1 must hold the InputField that is
        // changed.
        if (quantità > 0)
        {
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                // Upper clamp, e.g. 95 + 10 = 105: the field becomes "99" and Più is disabled;
                // otherwise the amount is added. int.Parse throws FormatException if the text is
                // not an integer.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= 99)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "99";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    toccoSillaba = false;
                    raggiunto = false;
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }

                // Any increase makes a decrease possible again.
                if (!numeroDiSillabeMeno.GetComponent<Button>().interactable)
                {
                    numeroDiSillabeMeno.GetComponent<Button>().interactable = true;
                }

                // On a step of one, if the list has at least as many syllables as the new value,
                // the syllable at index value−1 is appended, e.g. value 4 appends listaSillabe[3].
                if (listaSillabe.Count >= int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text) && quantità == 1)
                {
                    CreaBottoneParola(listaSillabe[int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text) - 1].sillaba, int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text) - 1, "Sillaba");
                    // When the value read here equals listaSillabe.Count, no syllables are left to
                    // add, so the add button (child 2 of listaDiParole's parent) and each row's
                    // child-1 button are disabled.
                    if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == listaSillabe.Count)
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
                    // On a step of ten, the first row's child-2 button is turned back on if it was
                    // off.
                    if (contenitoreParole.childCount > 0 && !contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                    }
                    // If more than ten syllables lie beyond the current rows, ten are appended,
                    // each at the index equal to the current child count, and the loop stops once
                    // the container has 99 children. Otherwise all remaining syllables are
                    // appended, e.g. 37 rows and 42 syllables gives indexes 37 through 41.
                    if (contenitoreParole.childCount + 10 < listaSillabe.Count)
                    {
                        for (int i = 0; i < 10 && contenitoreParole.childCount + 1 < 100; i++)
                        {
                            CreaBottoneParola(listaSillabe[contenitoreParole.childCount].sillaba, 
                                contenitoreParole.childCount, "Sillaba");
                        }
                    }
                    else
                    {
                        for (int i = contenitoreParole.childCount; i < listaSillabe.Count; i++)
                        {
                            CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");
                        }
                    }

                    // The add and row buttons stay usable only while the value is below the list
                    // size.
                    if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaSillabe.Count)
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
                else if (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }
                
                // GetChild(0) requires at least one row here whenever the list is non-empty.
                if (listaSillabe.Count > 0 && int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                {
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                // Lower clamp, e.g. 8 − 10: the field becomes "1", Meno is disabled and both flags
                // are reset, as on the upper clamp.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 1)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "1";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    toccoSillaba = false;
                    raggiunto = false;
                    // A step of ten with at most 11 rows destroys every row except the first.
                    // Destroy is deferred to the end of the frame, so childCount stays fixed and
                    // index i still reaches every later row. With more than 11 rows, neither
                    // branch removes anything.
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
                    else if(contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        Destroy(contenitoreParole.GetChild(contenitoreParole.childCount-1).gameObject);
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }

                    // The value is now below a list of two or more syllables, so the first row's
                    // child-1 button and the add button are enabled again.
                    if (listaSillabe.Count > 1)
                    {
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();
                    
                    // Rows are removed only when the list has more syllables than the value read
                    // here.
                    if (listaSillabe.Count > int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                    {
                        if (quantità == 1)
                        {
                            Destroy(contenitoreParole.GetChild(contenitoreParole.childCount-1).gameObject);
                        }
                        else
                        {
                            // A larger step destroys rows from the end down to the new value, e.g.
                            // 25 rows and a new value of 15 destroys children 24 through 15.
                            // Indices do not shift during the loop because Destroy is deferred.
                            for (int i = contenitoreParole.childCount; i > int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i--)
                            {
                                Destroy(contenitoreParole.GetChild(i-1).gameObject);
                            }
                        }
                        
                        // The value is below the list size, so adding is enabled again.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }

                // Any decrease makes Più usable again.
                if (!numeroDiSillabePiù.GetComponent<Button>().interactable)
                {
                    numeroDiSillabePiù.GetComponent<Button>().interactable = true;
                }
            }
            AdattaNumeroDiParole();
        }
        else
        {
            // A non-positive amount rebuilds from scratch. Destroyed rows stay in childCount until
            // the end of the frame, and newly created rows come after them.
            foreach (Transform t in contenitoreParole)
            {
                Destroy(t.gameObject);
            }

            // Values at or above 99 are clamped and Più is disabled.
            if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = "99";
                numeroDiSillabePiù.GetComponent<Button>().interactable = false;

                if (!numeroDiSillabeMeno.GetComponent<Button>().interactable)
                {
                    numeroDiSillabeMeno.GetComponent<Button>().interactable = true;
                }

                // The loop creates min(listaSillabe.Count, value) rows, e.g. 30 syllables with a
                // value of 120 gives 30 rows.
                for (int i = 0;
                    i < (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) 
                        ? listaSillabe.Count 
                        : int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text));
                    i++)
                {
                    CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");
                }

                // Same rule as the stepper paths: once the value reaches the list size, adding and
                // the row buttons are disabled.
                if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaSillabe.Count)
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
            else if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiSillabeMeno.GetComponent<Button>().interactable = false;

                if (!numeroDiSillabePiù.GetComponent<Button>().interactable)
                {
                    numeroDiSillabePiù.GetComponent<Button>().interactable = true;
                }

                // One row is created through CreaBottoneParolaSingola, and only when the Dropdown
                // under contenutoDellaLista is at index 2.
                if (listaSillabe.Count > 0 && contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
                {
                    CreaBottoneParolaSingola(listaSillabe[0].sillaba, "Sillaba");
                }

                // A list of exactly one syllable leaves nothing to add or step, so the last row's
                // child-1 and child-2 buttons and the add button are disabled.
                if (listaSillabe.Count == 1)
                {
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // A value inside the range leaves both steppers usable.
                if (!numeroDiSillabeMeno.GetComponent<Button>().interactable)
                {
                    numeroDiSillabeMeno.GetComponent<Button>().interactable = true;
                }
                if (!numeroDiSillabePiù.GetComponent<Button>().interactable)
                {
                    numeroDiSillabePiù.GetComponent<Button>().interactable = true;
                }

                // The count is capped by the list size, e.g. 12 syllables with a value of 5 gives
                // indexes 0–4, and with a value of 20 gives 0–11.
                for (int i = 0;
                    i < (listaSillabe.Count < int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) 
                        ? listaSillabe.Count 
                        : int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text));
                    i++)
                {
                    CreaBottoneParola(listaSillabe[i].sillaba, i, "Sillaba");
                }

                // Button states follow the same value-versus-list-size rule as above.
                if (int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaSillabe.Count)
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

        // Every path ends here, so a one-syllable list always leaves the last row's two buttons
        // and the add button disabled. GetChild(childCount − 1) requires at least one row.
        if (listaSillabe.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }
}
