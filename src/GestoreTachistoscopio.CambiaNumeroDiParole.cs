/*
 * Keeps a numeric word-count field, its "Più"/"Meno" buttons and a container of word rows built
 * from lista in step with each other. A positive quantità is a step from whichever of those
 * buttons is selected: the field moves by that amount and is clamped to 1..99, then rows are added
 * or destroyed at the end of contenitoreParole. Zero or less destroys every row and rebuilds them
 * from the field's current value. Each path also sets which row buttons and the shared button
 * beside listaDiParole are interactable, depending on whether the shown rows cover the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Timers;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Every count is read back from the text of the InputField with int.Parse, so text that is not
    /// a number throws FormatException before any button state changes.
    /// </summary>
    void CambiaNumeroDiParole(int quantità)
    {
        if (quantità > 0)
        {
            // The step direction comes from the name of the selected UI object, and the field it
            // edits is that button's sibling at index 1; any other selected name changes nothing
            // except the later AdattaNumeroDiParole call.
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                // Clamps at 99: for example 95 with a step of 10 gives 105, so the field is set to
                // "99" and this "Più" button is disabled.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità >= 99)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "99";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    tocco = false;
                    raggiunto = false;
                }
                else
                {
                    // Below the cap the step is added to the parsed value and written back as
                    // text.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }

                // Any increase leaves room to go down again, so "Meno" is re-enabled.
                if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiParoleMeno.GetComponent<Button>().interactable = true;
                }

                // For a single step, the row for the new last position is added only if the list
                // has that many words: moving from 3 to 4 with 6 words creates the row for
                // lista[3] with index 3.
                if (lista.Count >= int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) && quantità == 1)
                {
                    CreaBottoneParola(lista[int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1].parola, int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) - 1, "Parola");

                    // When the count equals the list length, every word already has a row, so the
                    // shared button and the button at child 1 of each row are disabled.
                    if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == lista.Count)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }
                else if (quantità == 10)
                {
                    // A step of 10 means at least two rows will exist, so the first row's button
                    // at child 2 is re-enabled if it was off.
                    if (contenitoreParole.childCount > 0 && !contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable)
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;

                    // If more than ten words are still without rows, up to ten are added, using
                    // the current row count as the index of the next word. The loop also stops
                    // once 99 rows exist.
                    if (contenitoreParole.childCount + 10 < lista.Count)
                    {
                        for (int i = 0; i < 10 && contenitoreParole.childCount + 1 < 100; i++)
                        {
                            CreaBottoneParola(lista[contenitoreParole.childCount].parola, contenitoreParole.childCount, "Parola");
                        }
                    }
                    else
                    {
                        // Otherwise every remaining word from the current row count to the end of
                        // the list gets a row.
                        for (int i = contenitoreParole.childCount; i < lista.Count; i++)
                        {
                            CreaBottoneParola(lista[i].parola, i, "Parola");
                        }
                    }

                    // The shared button and each row's child-1 button are turned off when the
                    // count reaches the list length and on when words remain without rows.
                    if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= lista.Count)
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                    }
                }
                else if (lista.Count < int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                }

                // Reaching a count of exactly 2 with a non-empty list re-enables the first row's
                // child-2 button.
                if (lista.Count > 0 && int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                {
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                }
            }
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                // Clamps at 1: for example 7 with a step of 10 gives -3, so the field is set to
                // "1" and "Meno" is disabled.
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 1)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "1";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

                    tocco = false;
                    raggiunto = false;

                    // A step of 10 that hits the floor with at most 11 rows keeps only the first
                    // row and disables its child-2 button.
                    if (contenitoreParole.childCount <= 11 && quantità == 10)
                    {
                        // Unity's Destroy takes effect at the end of the frame, so indices and
                        // childCount stay unchanged while this loop runs.
                        for (int i = 1; i < contenitoreParole.childCount; i++)
                        {
                            Destroy(contenitoreParole.GetChild(i).gameObject);
                        }
                        
                        if (contenitoreParole.childCount > 0)
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }
                    else if (contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        Destroy(contenitoreParole.GetChild(contenitoreParole.childCount-1).gameObject);
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }
                    
                    // With more than one word in the list, some are left without rows, so the
                    // first row's child-1 button and the shared button are enabled.
                    if (lista.Count > 1)
                    {                   
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                    
                }
                else
                {
                    // Above the floor the step is subtracted and the new value written back.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();
                    // Rows are removed only when the list is longer than the new count; otherwise
                    // the row count already matches the available words.
                    if (lista.Count > int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                    {
                        if (quantità == 1)
                        {
                            Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);
                        }
                        else
                        {
                            // Destroys from the end down to the new count: with 25 rows and a new
                            // count of 15, indices 24 down to 15 are destroyed, leaving 15.
                            // Because Destroy is deferred, GetChild(i - 1) still addresses the
                            // original children.
                            for (int i = contenitoreParole.childCount;
                                 i > int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
                                 i--)
                            {
                                Destroy(contenitoreParole.GetChild(i - 1).gameObject);
                            }
                        }

                        // After a decrease some words are without rows, so the shared button and
                        // every row's child-1 button are enabled.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                    }
                }

                // Any decrease leaves room to go up again, so "Più" is re-enabled.
                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }
            }
            AdattaNumeroDiParole();
        }
        else
        {
            // Rebuild path: every existing row is scheduled for destruction before the rows for
            // the field's value are created.
            foreach (Transform parola in contenitoreParole)
            {
                Destroy(parola.gameObject);
            }

            // A value of 99 or more is treated as the cap: the field is reset to "99", "Più" is
            // disabled and "Meno" enabled.
            if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                 numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = "99";
                 numeroDiParolePiù.GetComponent<Button>().interactable = false;

                if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiParoleMeno.GetComponent<Button>().interactable = true;
                }

                // Creates one row per word up to the smaller of the list length and the field
                // value, so a list of 40 words with a value of 99 gives 40 rows.
                for (int i = 0;
                    i < (lista.Count < int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? lista.Count : int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text));
                    i++)
                {
                    CreaBottoneParola(lista[i].parola, i, "Parola");
                }

                if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= lista.Count)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                }
                else
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                }
                
                // With a single-word list, both buttons of the last row and the shared button are
                // disabled.
                if(lista.Count == 1)
                {
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            else if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                 numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                 numeroDiParoleMeno.GetComponent<Button>().interactable = false;

                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }

                // At the floor only the first word is shown, through CreaBottoneParolaSingola.
                // This happens only when the list has words and the dropdown in
                // contenutoDellaLista is at option 0.
                if (lista.Count > 0 && contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                    CreaBottoneParolaSingola(lista[0].parola, "Parola");

                if (lista.Count == 1)
                {
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                if (!numeroDiParoleMeno.GetComponent<Button>().interactable)
                {
                    numeroDiParoleMeno.GetComponent<Button>().interactable = true;
                }
                if (!numeroDiParolePiù.GetComponent<Button>().interactable)
                {
                    numeroDiParolePiù.GetComponent<Button>().interactable = true;
                }

                // Same bound as above: the smaller of the list length and the field value decides
                // how many rows are created.
                for (int i = 0;
                    i < (lista.Count < int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? lista.Count : int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text));
                    i++)
                {
                    CreaBottoneParola(lista[i].parola, i, "Parola");
                }

                if (int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= lista.Count)
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                }
                else
                {
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                }
            }
            AdattaNumeroDiParole();
        }
        // Runs after either path, so a single-word list always ends with the last row's two
        // buttons and the shared button disabled, whatever the step did.
        if (lista.Count == 1)
        {
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }
}
