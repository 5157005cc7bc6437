/*
 * Keeps the rows of minimal pairs under contenitoreParole in step with a count held in the
 * numeroDiCoppieMinime input field, and drives two other option controls.
 * CambiaNumeroDiCoppieMinime either steps the count by the amount from the pressed "Più" or "Meno"
 * button, adding or destroying rows one at a time, or, with a non-positive amount, rebuilds every
 * row as MostraCoppieMinime does. Both methods keep the count between 1 and 99, toggle the buttons
 * that depend on it, and end with AdattaNumeroDiParole. They share listaCoppia, contenitoreParole
 * and the currently selected object in eventi, and they read the count back only after writing it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// A positive quantità is a step from the selected "Più" or "Meno" button. Zero or less means
    /// the count was typed, so all rows are destroyed and rebuilt from it. The step's input field
    /// is taken as sibling 1 of the pressed button.
    /// </summary>
    private void CambiaNumeroDiCoppieMinime(int quantità)
    {
        // If the selected object is named neither "Più" nor "Meno", no count changes and only
        // AdattaNumeroDiParole and the final single-pair check run.
        if (quantità > 0)
        {
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                // Stepping past the upper bound clamps to 99 and disables "Più". For example, 95 +
                // 10 = 105 ≥ 99, so the field shows "99".
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= 99)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "99";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    // The two flags are cleared whenever the count hits a bound, in either
                    // direction.
                    toccoCoppia = false;
                    raggiunto = false;
                }
                else
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }
                // Any increase leaves room to decrease, so "Meno" is enabled again.
                if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
                {
                    numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
                }
                // For a step of one, the row is only added if listaCoppia has an entry at the new
                // count; the new row uses index count − 1. For example, a count of 4 adds pair 3.
                if (listaCoppia.Count >= int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) && quantità == 1)
                {
                    CreaBottoneCoppiaMinima(listaCoppia[int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1].prima, listaCoppia[int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1].seconda, int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1);
                    
                    // When the count now equals the number of pairs, there is nothing left to add,
                    // so the list-level button (child 2 of listaDiParole's parent) and each row's
                    // child 1 button are disabled.
                    if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == listaCoppia.Count)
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
                    // With a step of ten there will be more than one row, so the first row's child
                    // 2 button is enabled.
                    if (contenitoreParole.childCount > 0 && !contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable)
                    {
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                    }
                    // Rows are added from index childCount onward. If fewer than ten pairs remain,
                    // every remaining pair is added instead. The check childCount + 1 < 100 stops
                    // the batch at 99 rows.
                    if (contenitoreParole.childCount + 10 < listaCoppia.Count)
                    {
                        for (int i = 0; i < 10 && contenitoreParole.childCount + 1 < 100; i++)
                        {
                            CreaBottoneCoppiaMinima(listaCoppia[contenitoreParole.childCount].prima, listaCoppia[contenitoreParole.childCount].seconda, contenitoreParole.childCount);
                        }
                    }
                    else
                    {
                        // For example, with 5 rows shown and 12 pairs, 5 + 10 is not below 12, so
                        // pairs 5 to 11 are added.
                        for (int i = contenitoreParole.childCount; i < listaCoppia.Count; i++)
                        {
                            CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                        }
                    }
                    
                    // After a batch, the list and row buttons are enabled only while the count is
                    // still below the number of pairs.
                    if(int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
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
                else if (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }

                // A count of exactly 2 means the display has just grown past one row, so the first
                // row's child 2 button is enabled again.
                if (listaCoppia.Count > 0 && int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                {
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                // Stepping down to 1 or below clamps to "1" and disables "Meno". For example, 3 −
                // 10 = −7 ≤ 1 gives "1".
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 1)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "1";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    toccoCoppia = false;
                    raggiunto = false;
                    // Unity's Object.Destroy takes effect only after the current frame's update,
                    // so childCount and the child indices stay the same while this loop runs.
                    // Every row except the first is marked for removal.
                    if (contenitoreParole.childCount <= 11 && quantità == 10)
                    {
                        for (int i = 1; i < contenitoreParole.childCount; i++)
                        {
                            UnityEngine.Object.Destroy(contenitoreParole.GetChild(i).gameObject);
                        }
                        // The first row's child 2 button is disabled because only one row will
                        // remain.
                        if (contenitoreParole.childCount > 0)
                        {
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                        }
                    }
                    else if (contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        UnityEngine.Object.Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }
                    
                    // With more than one pair there are pairs left to show, so the first row's
                    // child 1 button and the list-level button are enabled again.
                    if (listaCoppia.Count > 1)
                    {
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }
                else
                {
                    // Subtracting −quantità lowers the count without clamping, since it is known
                    // to stay above 1.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + (-quantità)).ToString();
                    // Rows are destroyed only while listaCoppia holds more pairs than the new
                    // count. If the count is already above the number of pairs, the rows match the
                    // pairs and nothing is removed.
                    if (listaCoppia.Count > int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                    {
                        if (quantità == 1)
                        {
                            UnityEngine.Object.Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);
                        }
                        else
                        {
                            // Destroyed rows stay in the hierarchy until the frame ends, so
                            // iterating from childCount down to the new count removes indices
                            // childCount − 1 to count. For example, 15 rows and a new count of 5
                            // mark rows 14 to 5.
                            for (int i = contenitoreParole.childCount; i > int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i--)
                            {
                                UnityEngine.Object.Destroy(contenitoreParole.GetChild(i - 1).gameObject);
                            }
                        }
                        // After shrinking, pairs remain beyond the shown rows, so the list and row
                        // buttons are enabled.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;                    
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }
                // Any decrease leaves room to increase, so "Più" is enabled again.
                if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                {
                    numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                }
            }
            // Runs after every step, whichever button was pressed.
            AdattaNumeroDiParole();
        }
        else
        {
            // Full rebuild: every existing row is marked for destruction before new rows are
            // created.
            foreach (Transform child in contenitoreParole)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            // The bounds are checked against the count field and then written back to it, so a
            // typed value outside 1 to 99 is clamped.
            if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "99";
                numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = false;
                if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
                {
                    numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
                }

                // The loop creates min(listaCoppia.Count, count) rows. For example, 7 pairs with a
                // count of 99 creates 7 rows.
                for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text));  i++)
                {
                    CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                }

                // The list and row buttons stay enabled only if some pairs are not shown.
                if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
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
            else if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = false;
                if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                {
                    numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                }
                if (listaCoppia.Count > 0 && contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
                {
                    CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima, listaCoppia[0].seconda);
                }
                // With one pair, the last row's child 1 and child 2 buttons and the list-level
                // button are disabled, since there is nothing to move to or add.
                if(listaCoppia.Count == 1)
                {
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }

            }
            else
            {
                // A count strictly between 1 and 99 can move either way, so both step buttons are
                // enabled.
                if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
                {
                    numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
                }
                if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                {
                    numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                }
                // Same min(pairs, count) bound as above. For example, 30 pairs with a count of 12
                // creates rows 0 to 11.
                for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
                {
                    CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                }
                // The list and row buttons are enabled only while the count is below the number of
                // pairs.
                if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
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
            // Called once after the rebuild, before the single-pair check below.
            AdattaNumeroDiParole();
        }

        // Checked after every path, so a list with one pair always ends with the last row's child
        // 1 and child 2 buttons and the list-level button disabled.
        if (listaCoppia.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }

    }



    /// <summary>
    /// Rebuilds every row from the count field with no step or selected button involved. It clamps
    /// to 1..99, sets the step buttons and shows min(pairs, count) rows. It differs from the
    /// non-positive path of CambiaNumeroDiCoppieMinime in that the single-row form at count 1 does
    /// not depend on the dropdown.
    /// </summary>
    private void MostraCoppieMinime()
    {
        // Destroy is deferred to the end of the frame, so the old rows are still counted by
        // childCount until then.
        foreach (Transform child in contenitoreParole)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }

        // The value is clamped to 99 and "Più" is disabled, while "Meno" is enabled if it was off.
        if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
        {
            numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "99";
            numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = false;
            if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
            {
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
            }

            // Shows min(listaCoppia.Count, count) rows starting from pair 0.
            for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
            {
                CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
            }

            // If every pair is shown, the list-level button and each row's child 1 button are
            // disabled; otherwise they are enabled.
            if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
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
        else if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
        {
            numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "1";
            numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = false;
            if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
            {
                numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
            }
            // An empty listaCoppia creates no row here.
            if (listaCoppia.Count > 0)
            {
                CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima, listaCoppia[0].seconda);
            }

            // With a single pair, the last row's child 1 and child 2 buttons and the list-level
            // button are disabled.
            if (listaCoppia.Count == 1)
            {
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }

        }
        else
        {
            // Within bounds, both step buttons are enabled before the rows are built.
            if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
            {
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
            }
            if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
            {
                numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
            }
            // For example, 4 pairs and a count of 10 creates rows 0 to 3.
            for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); i++)
            {
                CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
            }
            // A count of at least the number of pairs means none are hidden, so the buttons that
            // add more are disabled.
            if(int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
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

        // Runs after the rows are rebuilt, before the single-pair check.
        AdattaNumeroDiParole();

        // Repeats the single-pair lockdown after AdattaNumeroDiParole, whichever branch ran.
        if (listaCoppia.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Permette di gestire la variabile della struttura ortografica della sillaba in quanto associata a più Button
    /// </summary>

    public void GestioneStrutturaOrtograficaSillaba()
    {
        // The pressed button's label is copied into the Text at child 2 of child 1 of
        // strutturaOrtograficaSillaba. The label "TUTTE" is shown as "Tutte".
        if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
        {
            strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        }
        else
        {
            strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
        }

        // Both coroutines start in the same frame. GeneraLista regenerates the list with the new
        // value, and WaitChiudi runs alongside it.
        StartCoroutine(GeneraLista());
        StartCoroutine(WaitChiudi());
    }


    /// <summary>
    /// Permette di gestire la variabile dei doppi fonemi in quanto associata a più Button
    /// </summary>

    public void GestioneCampoDoppieFonemi()
    {
        // Value 0 hides sibling 3 of the dropdown, shows sibling 2 and clears the input fields at
        // children 0 and 2 of sibling 3.
        if (campoDoppieFonemi.value == 0)
        {
            campoDoppieFonemi.transform.parent.GetChild(3).gameObject.SetActive(false);
            campoDoppieFonemi.transform.parent.GetChild(2).gameObject.SetActive(true);
            campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text = "";
            campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text = "";
        }
        else if (campoDoppieFonemi.value == 1)
        {
            campoDoppieFonemi.transform.parent.GetChild(2).gameObject.SetActive(false);
            campoDoppieFonemi.transform.parent.GetChild(3).gameObject.SetActive(true);
        }

    }
}
