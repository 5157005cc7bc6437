/*
 * Adapts the filter panel to the content type picked in a dropdown and keeps the list header's
 * "(shown/requested)" counter up to date. AdattaContenutoDellaLista copies the shared
 * numeroElementi into the chosen type's input field and shows only the filter rows that type uses.
 * For types 0 and 3 it also rebuilds the spelling-structure rows, and it ends by starting the
 * GeneraLista coroutine. AdattaNumeroDiParole works the other way: it parses the chosen type's
 * input field back into numeroElementi and redraws the counter from that type's list. Both methods
 * find their UI by fixed child indices, so reordering the panel's children changes which rows they
 * touch.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.Networking;
using System;
using Newtonsoft.Json;
using Objects;
using NativeFilePickerNamespace;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Called when the content type changes; each branch sets the count field, the header counter,
    /// row visibility and, for types 0 and 3, the spelling-structure rows, and the list is
    /// regenerated afterwards.
    /// </summary>
    public void AdattaContenutoDellaLista()
    {
        // A verticalNormalizedPosition of 1 is the top of a ScrollRect, so the filter list scrolls
        // back to its first row after the set of visible rows changes.
        ScenaFiltri.transform.GetChild(2).GetChild(1).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        // The label takes the text of the selected option of the Dropdown at child 1, while the
        // branches below read the first Dropdown that GetComponentInChildren finds under
        // contenutoDellaLista.
        numeroDiParole.GetChild(0).GetComponent<Text>().text = "Numero di " + contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text;
        // Only values 0 to 3 have branches; any other value updates just the label above and still
        // starts GeneraLista.
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            // Writing the current numeroElementi into this type's field keeps the requested count
            // when the user switches type.
            numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
            // The shown count is min(lista.Count, numeroElementi): with 12 items and 20 requested
            // the header ends "(12/20)", and with 30 items and 20 requested it ends "(20/20)".
            listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + (lista.Count < numeroElementi ? lista.Count : numeroElementi) + "/" + numeroElementi + ")");

            // Siblings 0 to 13 of numeroDiParole's parent are the filter rows; type 0 shows rows
            // 0, 1, 5, 6, 7, 8, 11 and 12 and hides the rest.
            numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(1).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(2).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(3).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(4).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(5).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(6).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(7).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(8).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(9).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(10).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(11).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(12).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(13).gameObject.SetActive(false);
            // Row 12 is shared with type 3, so its caption is rewritten for each type.
            numeroDiParole.parent.GetChild(12).GetChild(0).GetComponent<Text>().text = "Iniziale delle parole";

            // Compares the integers shown next to valoreAPiù and valoreDaPiù; if either text is
            // not an integer, int.Parse throws and the method stops before GeneraLista starts.
            // When they are equal, one structure row is shown for each position.
            if (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(false);
                // Height is 30 per row plus 10 of spacing per row, so a value of 3 gives 3 * 40 =
                // 120.
                campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text));
                // Structure rows begin at child 2, so n rows occupy children 2 to n + 1; with n =
                // 3 these are children 2, 3 and 4.
                for (int i = 2; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(true);
                }
                // Only the first row's button is made interactable here.
                campoStrutturaOrtografica.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
            }
            else
            {
                // When the two values differ, the field collapses to a single 30-high line and
                // child 1 is shown in place of the per-position rows.
                campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30);
                campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(true);

                for (int i = 2; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    // Each row is reset to "Tutte", hidden and has its button disabled, so a
                    // choice made earlier does not remain when the rows are shown again.
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(false);
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1) //Coppie minime
        {
            // Minimal pairs keep their count in their own input field, numeroDiCoppieMinime.
            numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
            listaDiParole.GetChild(0).GetComponent<Text>().text = ("Coppie minime" + " (" + (lista.Count < numeroElementi ? lista.Count : numeroElementi) + "/" + numeroElementi + ")");

            // This type shows only rows 0, 2 and 13.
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
            numeroDiParole.parent.GetChild(12).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(13).gameObject.SetActive(true);
        }

        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2) //Sillabe
        {
            numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
            // The counter is capped by listaSillabe.Count in the same min-based way as above.
            listaDiParole.GetChild(0).GetComponent<Text>().text = ("Sillabe" + " (" + (listaSillabe.Count < numeroElementi ? listaSillabe.Count : numeroElementi) + "/" + numeroElementi + ")");

            // Syllables show rows 0, 3 and 9.
            numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(1).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(2).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(3).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(4).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(5).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(6).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(7).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(8).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(9).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(10).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(11).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(12).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(13).gameObject.SetActive(false);
        }

        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3) //Non parole
        {
            numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text = numeroElementi.ToString();
            // The non-word header always reads numeroElementi over numeroElementi, for example
            // "(20/20)", whatever list size exists.
            listaDiParole.GetChild(0).GetComponent<Text>().text = ("Non parole" + " (" + numeroElementi + "/" + numeroElementi + ")");

            // Non-words show rows 0, 4, 5, 10 and 12, sharing rows 5 and 12 with type 0.
            numeroDiParole.parent.GetChild(0).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(1).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(2).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(3).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(4).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(5).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(6).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(7).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(8).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(9).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(10).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(11).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(12).gameObject.SetActive(true);
            numeroDiParole.parent.GetChild(13).gameObject.SetActive(false);
            numeroDiParole.parent.GetChild(12).GetChild(0).GetComponent<Text>().text = "Iniziale delle non parole";

            // Same structure-row logic as type 0, applied to strutturaOrtograficaNonParole.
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

        // Starts GeneraLista only after the panel and counter are set for the new type.
        StartCoroutine(GeneraLista());
    }

    /// <summary>
    /// Called when a count field is edited: it stores the new count in numeroElementi and redraws
    /// the header from the current type's own list.
    /// </summary>
    public void AdattaNumeroDiParole()
    {
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            // int.Parse throws on empty or non-numeric text, which leaves numeroElementi and the
            // header unchanged.
            numeroElementi = int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // A non-empty list shows min(count, requested); an empty one shows "0/n", for example
            // "(0/15)".
            if (lista.Count > 0)
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + (lista.Count < numeroElementi ? lista.Count : numeroElementi) + "/" + numeroElementi + ")");
            else
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + "0/" + numeroElementi + ")");
        }

        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
        {
            numeroElementi = int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if (listaCoppia.Count > 0)
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + (listaCoppia.Count < numeroElementi ? listaCoppia.Count : numeroElementi) + "/" + numeroElementi + ")");
            else
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + "0/" + numeroElementi + ")");
        }

        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        {
            numeroElementi = int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if (listaSillabe.Count > 0)
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + (listaSillabe.Count < numeroElementi ? listaSillabe.Count : numeroElementi) + "/" + numeroElementi + ")");
            else
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + "0/" + numeroElementi + ")");
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            numeroElementi = int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // For non-words a non-empty list always shows n/n, and only an empty listaNonParole
            // shows "0/n".
            if (listaNonParole.Count > 0)
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + numeroElementi + "/" + numeroElementi + ")");
            else
                listaDiParole.GetChild(0).GetComponent<Text>().text = (contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (" + "0/" + numeroElementi + ")");
        }
    }
}
