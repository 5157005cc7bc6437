/*
 * Turns UI selections into the pair list listaCoppia and into per-slot text labels, then calls
 * AdattaNumeroDiParole or starts GeneraLista and WaitChiudi. All state is read from and written to
 * UI components found by fixed child indexes, so reordering children in the hierarchy changes
 * which label or button each line touches. campoDoppieFonemi.value picks which pair source is
 * live: 0 for the letter label handled by GestioneStrutturaSillabicaDoppie, and 1 for the two text
 * fields handled by the GestioneStrutturaSillabicaFonemi coroutine. StrutturaSillabicaDoppie
 * writes the very label that GestioneStrutturaSillabicaDoppie later reads, so it must run first
 * for a new letter to take effect.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Chooses listaCoppia from the letter shown on the label at child 2 of campoDoppieFonemi's
    /// parent, then lets AdattaNumeroDiParole react to the new list.
    /// </summary>
    public void GestioneStrutturaSillabicaDoppie()
    {
        // Does nothing at all unless the value is 0, so with value 1 neither listaCoppia nor the
        // word count is touched here.
        if (campoDoppieFonemi.value == 0)
        {
            // "Tutte" takes listaDoppie, and each letter takes listaCoppieMinimeDoppie at its
            // position in the sequence B, C, D, F, G, L, M, N, P, R, S, T, V, Z; for example "D"
            // is third and maps to index 2. The comparison is exact and case-sensitive, and text
            // matching none of these leaves listaCoppia as it was.
            if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "Tutte") listaCoppia = new(listaDoppie);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "B") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[0]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "C") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[1]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "D") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[2]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "F") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[3]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "G") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[4]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "L") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[5]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "M") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[6]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "N") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[7]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "P") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[8]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "R") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[9]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "S") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[10]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "T") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[11]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "V") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[12]);
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "Z") listaCoppia = new
(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[13]);
            // Runs even when no label text matched, so the word count is adjusted against whatever
            // list was already there.
            AdattaNumeroDiParole();
        }
    }

    /// <summary>
    /// Coroutine that must be started with StartCoroutine; it builds the pair list from two typed
    /// entries on a worker thread, so the UI keeps drawing while the loading indicator shows.
    /// </summary>
    public IEnumerator GestioneStrutturaSillabicaFonemi()
    {
        // Only value 1 enters; any other value ends the coroutine at once without calling
        // AdattaNumeroDiParole.
        if (campoDoppieFonemi.value == 1)
        {
            // Computes only when both entries are non-empty and differ. Two equal non-empty
            // entries match neither this branch nor the clearing one below, so both lists keep
            // their previous contents.
            if (!string.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text) && !string.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponentInChildren<Text>().text) &&
campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text != campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponentInChildren<Text>().text)
            {
                // Shows the loading object before starting the work so the user sees that a result
                // is pending.
                caricamento.SetActive(true);
                // Turning off this GraphicRaycaster stops clicks on every element under that
                // canvas, ButtonAvanti included, until the result is in.
                ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
                // Both strings are read here, on the main thread, because Unity objects must not
                // be touched from the task below; only these plain strings cross into it.
                var c1 = campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text;
                var c2 = campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text;
                // GetRowList and CoppieMinimeFonemi both run on a thread-pool thread, so they must
                // not touch Unity objects.
                var t = System.Threading.Tasks.Task.Run(() =>
                {
                    listaFonemi = GestoreInterfaccia.tabella.CoppieMinimeFonemi(GestoreInterfaccia.tabella.GetRowList(), c1, c2);
                    // After this, listaCoppia and listaFonemi are the same object, so clearing
                    // either one later empties both.
                    listaCoppia = listaFonemi;
                });
                // Checked once per frame. A task that threw also counts as completed, its
                // exception is not rethrown here, and the lists keep their earlier values.
                yield return new WaitUntil(() => t.IsCompleted);
                // Input and the loading indicator are restored only after the wait, so the user
                // cannot press ButtonAvanti while the lists are half-built.
                ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
                caricamento.SetActive(false);
            }
            else if (string.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text) ||
                     string.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponentInChildren<Text>().text))
            {
                // Either empty entry wipes both lists, so an incomplete pair never leaves an old
                // result in place.
                listaFonemi.Clear();
                listaCoppia.Clear();
            }

            // In the computing case this runs only after the worker has finished, so it always
            // sees the new list.
            AdattaNumeroDiParole();
        }
    }

    /// <summary>
    /// Button handler: copies the clicked button's caption into the letter label, then starts list
    /// regeneration and closing.
    /// </summary>
    public void StrutturaSillabicaDoppie()
    {
        // The EventSystem's current selection is the button just clicked, so its caption becomes
        // the value GestioneStrutturaSillabicaDoppie compares against.
        campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        // StartCoroutine runs GeneraLista up to its first yield before returning, so it begins
        // before WaitChiudi is started on the next line.
        StartCoroutine(GeneraLista());

        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Button handler for one syllable slot. The first character of PopUpNSillaba's label, a digit
    /// n from 1 to 8, selects the slot at child n+1 of campoStrutturaOrtografica; the clicked
    /// caption is written to that slot's label. A specific value unlocks the slot after it, and
    /// TUTTE locks the slots after it. Each digit repeats the same steps with indexes shifted by
    /// one; any other first character does nothing, and an empty label throws on text[0].
    /// </summary>
    public void GestioneStrutturaOrtografica()
    {
        // Digit 1 edits the slot at child 2.
        if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '1')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // The slot's value lives only in this Text at child path 1/2, so it is the state
                // that later code reads back.
                campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                // Later slots are reset only when the label at child 3 does not read "Tutte";
                // "Tutte" is compared in mixed case, unlike the "TUTTE" button caption.
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 3; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        // The loop runs from the slot after the edited one up to child count+1,
                        // where count is parsed from the text at child 1 of valoreAPiù's parent on
                        // every iteration; with count 4 and digit 1, children 3, 4 and 5 are reset
                        // and locked. Text that is not a number makes int.Parse throw.
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                // Unlocks only the next slot, so slots are filled in order, one at a time.
                campoStrutturaOrtografica.GetChild(3).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                // TUTTE stores "Tutte" in mixed case, the spelling the checks above look for.
                campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                // Here the reset runs without any condition, so every later slot up to count+1
                // goes back to "Tutte" and stays locked.
                for (var a = 3; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            // Starts list regeneration and closing; this happens whichever caption was chosen.
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '2')
        {
            // Digit 2 edits child 3, resets from child 4 and unlocks child 4. The guard reads
            // child 3, the label just written, so it skips the reset only if the caption itself
            // was "Tutte".
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 4; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                campoStrutturaOrtografica.GetChild(4).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                for (var a = 4; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '3')
        {
            // Digit 3 edits child 4, resets from child 5 and unlocks child 5.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 5; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                campoStrutturaOrtografica.GetChild(5).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                for (var a = 5; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '4')
        {
            // Digit 4 edits child 5, resets from child 6 and unlocks child 6.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 6; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                campoStrutturaOrtografica.GetChild(6).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                for (var a = 6; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '5')
        {
            // Digit 5 edits child 6, resets from child 7 and unlocks child 7.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 7; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                campoStrutturaOrtografica.GetChild(7).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                for (var a = 7; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '6')
        {
            // Digit 6 edits child 7, resets from child 8 and unlocks child 8.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 8; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                campoStrutturaOrtografica.GetChild(8).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                for (var a = 8; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '7')
        {
            // Digit 7 edits child 8 and unlocks child 9.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                // Unlike digits 1 to 6, this guard reads child 9, the slot being reset; a loop
                // from 9 touches child 9 only when count is at least 8.
                if (campoStrutturaOrtografica.GetChild(9).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text != "Tutte")
                    for (var a = 9; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                             .GetComponent<Text>().text) + 2; a++)
                    {
                        campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                                .GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                    }

                campoStrutturaOrtografica.GetChild(9).GetComponentInChildren<Button>().interactable = true;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
                for (var a = 9; a < int.Parse(valoreAPiù.transform.parent.GetChild(1)
                         .GetComponent<Text>().text) + 2; a++)
                {
                    campoStrutturaOrtografica.GetChild(a).GetChild(1).GetChild(2)
                            .GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(a).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '8')
        {
            // Digit 8 edits child 9, the last slot, so nothing after it is reset or unlocked.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(9).GetChild(1).GetChild(2)
                        .GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
            }

            else if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text == "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(9).GetChild(1).GetChild(2)
                    .GetComponent<Text>().text = "Tutte";
            }
            // Regeneration and closing start here too, so even a last-slot change refreshes the
            // list.
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
    }
}
