/*
 * Turns the user's picks in a filter panel into the shared pair list (listaCoppia, listaFonemi)
 * and into per-syllable spelling slots. For double letters, a letter label selects one of fourteen
 * prebuilt groups in GestoreInterfaccia.tabella, and "Tutte" copies listaDoppie. For two entered
 * phonemes, the pairs are computed on a worker task while a loading object is shown and raycasts
 * on ButtonAvanti's canvas are off. Each method ends, when its branch applies, by calling
 * AdattaNumeroDiParole or by starting GeneraLista and WaitChiudi, so the lists and labels are set
 * before those run. UI elements are found by child index, so the hierarchy's child order is part
 * of the contract.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Acts only when the dropdown campoDoppieFonemi is on option 0. It replaces listaCoppia
    /// according to the letter label beside the dropdown, then calls AdattaNumeroDiParole.
    /// </summary>
    public void GestioneStrutturaSillabicaDoppie()
    {
        if (campoDoppieFonemi.value == 0)
        {
            // The label is the Text under sibling index 2 of the dropdown's parent, the same label
            // that StrutturaSillabicaDoppie writes from the clicked button.
            if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "Tutte")
            {
                // new List<T>(source) builds a separate list, so later adds or removals on
                // listaCoppia leave listaDoppie and the table's groups untouched.
                listaCoppia = new List<Tabella.Coppia>(listaDoppie);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "B")
            {
                // Letters map in order to group indices: B→0, C→1, D→2, F→3, G→4, L→5, M→6, N→7,
                // P→8, R→9, S→10, T→11, V→12, Z→13. For example, "L" loads
                // listaCoppieMinimeDoppie[5].
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[0]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "C")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[1]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "D")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[2]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "F")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[3]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "G")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[4]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "L")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[5]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "M")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[6]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "N")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[7]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "P")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[8]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "R")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[9]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "S")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[10]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "T")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[11]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "V")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[12]);
            }
            else if (campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text == "Z")
            {
                listaCoppia = new List<Tabella.Coppia>(GestoreInterfaccia.tabella.listaCoppieMinimeDoppie[13]);
            }

            // If the label matches none of the cases, listaCoppia keeps its previous contents and
            // is still passed through AdattaNumeroDiParole.
            AdattaNumeroDiParole();
        }

    }

    // metodo per gestire le strutture sillabiche dei Fonemi
    public IEnumerator GestioneStrutturaSillabicaFonemi()
    {
        // Runs only for dropdown option 1. The two phoneme fields are children 0 and 2 of sibling
        // index 3.
        if (campoDoppieFonemi.value == 1)
        {
            // Pairs are computed only when both fields show text and the two texts differ.
            if (!String.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text) && !String.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponentInChildren<Text>().text)
            && campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text != campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponentInChildren<Text>().text)
            {
                // The loading object stays visible and clicks on ButtonAvanti's canvas stay
                // blocked until the task finishes, so the user can't advance while listaCoppia is
                // being replaced.
                caricamento.SetActive(true);

                ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;

                // The InputField values are read here, on the main thread, because the task body
                // below uses only these captured strings and touches no Unity objects.
                var c1 = campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text;
                var c2 = campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text;

                // GetRowList and CoppieMinimeFonemi run on a thread-pool thread, so the frame loop
                // keeps rendering the loading object meanwhile.
                Task t = Task.Run(() =>
                {
                    listaFonemi = GestoreInterfaccia.tabella.CoppieMinimeFonemi(GestoreInterfaccia.tabella.GetRowList(), c1, c2);
                    // listaCoppia is set to the same list object as listaFonemi, not a copy.
                    // Clearing one of them later also empties the other.
                    listaCoppia = listaFonemi;
                });

                // WaitUntil checks t.IsCompleted once per frame. The lines after it run only after
                // the task has ended.
                yield return new WaitUntil(() => t.IsCompleted);

                ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;

                caricamento.SetActive(false);
            }
            else if (String.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponentInChildren<Text>().text) || String.IsNullOrEmpty(campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponentInChildren<Text>().text))
            {
                // Both lists are cleared when either field is empty. If both fields hold the same
                // text, neither branch runs and the old lists are kept.
                listaFonemi.Clear();
                listaCoppia.Clear();
            }

            // Runs on all three outcomes above (computed, cleared or unchanged), as long as the
            // dropdown is on option 1.
            AdattaNumeroDiParole();
        }
    }

    /// <summary>
    /// Click handler for a letter button. It copies the button's caption into the label that
    /// GestioneStrutturaSillabicaDoppie reads, then starts the two coroutines.
    /// </summary>
    public void StrutturaSillabicaDoppie()
    {
        // eventi.currentSelectedGameObject is the clicked button, so its child Text is the chosen
        // letter or "Tutte".
        campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        // The label is written before GeneraLista starts, so the coroutine sees the new choice.
        StartCoroutine(GeneraLista());
        StartCoroutine(WaitChiudi());
    }

    // gestisce i valori immessi dall'utente per le strutture ortografiche
    public void GestioneStrutturaOrtografica()
    {
        // The first character of the popup title gives the syllable number n, from '1' to '5'.
        // Syllable n's row is child n+1 of campoStrutturaOrtografica, and its value label is at
        // GetChild(1).GetChild(2).
        if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '1')
        {
            // The button caption "TUTTE" is uppercase, while the row labels store "Tutte". This
            // comparison tells a specific choice apart from the reset option.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Stores the chosen value in syllable 1's row (child 2).
                campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;

                // Every branch tests row 3, the syllable-2 row, before resetting the following
                // rows.
                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                {
                    // The upper bound is the syllable count N, shown beside valoreAPiù, plus 2.
                    // Rows run from child 2 up to child N+1. For example, with N = 4 the loop
                    // resets children 3, 4 and 5, which are syllables 2 to 4.
                    for (int i = 3; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        // Reset rows also get their button disabled, so a later syllable can't be
                        // chosen before the one before it.
                        campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }

                // Unlocks only the next syllable's row (syllable 2), so choices are made one
                // syllable at a time.
                campoStrutturaOrtografica.GetChild(3).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                // Choosing TUTTE sets this syllable back to "Tutte" and resets and locks every
                // following row without condition.
                campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";


                for (int i = 3; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }

        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '2')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // This writes row 3, the row the next check reads, so the reset runs unless the
                // stored text is exactly "Tutte".
                campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;

                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                {
                    for (int i = 4; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }

                campoStrutturaOrtografica.GetChild(4).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";


                for (int i = 4; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }

        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '3')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;

                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                {
                    for (int i = 5; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }

                campoStrutturaOrtografica.GetChild(5).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";


                for (int i = 5; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }

        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '4')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;

                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                {
                    for (int i = 6; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }

                campoStrutturaOrtografica.GetChild(6).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";


                for (int i = 6; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }

        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '5')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;

                if (campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                {
                    // The loop starts at child 7. With N = 5, the bound is 7 and nothing is reset.
                    // It resets rows only when N is above 5.
                    for (int i = 7; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }
            }
            else
            {
                // Choosing TUTTE for syllable 5 only resets its own row, because there is no later
                // row handled here.
                campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
            }

            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
    }
}
