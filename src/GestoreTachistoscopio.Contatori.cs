/*
 * Handles the counter controls of the tachistoscope screen: the steppers for the syllable range,
 * the press and release handlers of the minus and plus buttons, and the input fields that set the
 * same counters. A press handler only raises a touch flag for the counter picked by the list
 * dropdown, or for a timing counter. The matching release handler clears that flag, resets
 * timertocco and, unless raggiunto is set, applies one step through a Cambia method. Input-field
 * edits reach the same methods with argument 0. Changes to the syllable range also show or hide
 * the spelling-structure rows and always end by starting GeneraLista.
 */
using TMPro;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Steps one bound of the syllable range, chosen by the name of the object the EventSystem
    /// reports as selected, so it has to be called from a button named PiùDa, MenoDa, PiùA or
    /// MenoA. Each bound is kept only as the Text at child 1 of its button's parent. The lower
    /// bound stops at 1 and the upper at 8. When the two bounds are equal, the buttons that would
    /// let them cross are disabled.
    /// </summary>
    public void CambiaNumeroDiSillabe()
    {
        if (eventi.currentSelectedGameObject.name == "PiùDa")
        {
            // Parses the shown number, adds one and writes it back. The text must hold an integer
            // or int.Parse throws.
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = ((int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text)) + 1).ToString();
            // Raising the lower bound lifts it off 1, so its minus button is enabled again.
            if (!valoreDaMeno.GetComponent<Button>().interactable)
            {
                valoreDaMeno.GetComponent<Button>().interactable = true;
            }
            // Once the lower bound reaches the upper one (for example, both 4), raising the lower
            // bound and lowering the upper bound are both blocked. This keeps the lower bound no
            // higher than the upper.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreDaPiù.GetComponent<Button>().interactable = false;
                valoreAMeno.GetComponent<Button>().interactable = false;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoDa")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = ((int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text)) - 1).ToString();
            // 1 is the floor for the lower bound, so its own minus button is disabled on reaching
            // it.
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "1")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            // Lowering the lower bound opens a gap below the upper bound, so both controls blocked
            // at equality are enabled again.
            if (!valoreDaPiù.GetComponent<Button>().interactable)
            {
                valoreDaPiù.GetComponent<Button>().interactable = true;
            }
            if (!valoreAMeno.GetComponent<Button>().interactable)
            {
                valoreAMeno.GetComponent<Button>().interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "PiùA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = ((int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text)) + 1).ToString();
            // 8 is the ceiling for the upper bound, so its plus button is disabled on reaching it.
            if (eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "8")
            {
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            if (!valoreAMeno.GetComponent<Button>().interactable)
            {
                valoreAMeno.GetComponent<Button>().interactable = true;
            }
            if (!valoreDaPiù.GetComponent<Button>().interactable)
            {
                valoreDaPiù.GetComponent<Button>().interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "MenoA")
        {
            eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = ((int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text)) - 1).ToString();
            // After a decrease, the button at child 0 of the same parent is enabled again if it
            // was disabled.
            if (!eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable)
            {
                eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            }
            // Lowering the upper bound onto the lower one blocks both moves that would make the
            // bounds cross.
            if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                valoreAMeno.GetComponent<Button>().interactable = false;
                valoreDaPiù.GetComponent<Button>().interactable = false;
            }
        }

        // Dropdown value 0 lays out campoStrutturaOrtografica and value 3 lays out
        // strutturaOrtograficaNonParole. Any other value skips the row layout and goes straight to
        // GeneraLista.
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            // Per-syllable rows are offered only when the range is a single count, meaning the two
            // bounds hold the same number.
            if (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(false);
                // The height is 40 per syllable (30n + 10n). With 3 syllables the panel becomes
                // 283 by 120.
                campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283, ((30 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))));
                // Children from index 2 onward are one row per syllable, so indices 2 to n+1 are
                // shown. With n = 3 those are children 2, 3 and 4.
                for (int i = 2; i < (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(true);
                }
                // Only the button in the first row is enabled here. The other rows keep whatever
                // interactable state they had.
                campoStrutturaOrtografica.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
            }
            else
            {
                // With a range wider than one count, the panel shrinks to a height of 30 and child
                // 1 is shown in place of the rows.
                campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30);
                campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(true);
                // For each of the first A rows, where A is the current upper bound, the label is
                // reset to Tutte, the row is hidden and its button is disabled. This way no
                // per-syllable choice survives the widening.
                for (int i = 2; i < (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(false);
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
                // The non-word panel is reset the same way over the same number of rows. Both
                // panels therefore leave this branch with no per-syllable selection.
                for (int i = 2; i < (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).gameObject.SetActive(false);
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            // Mirror of the value-0 branch with the two panels swapped. The non-word panel gets
            // the 40-per-syllable layout, and the word panel is the one reset alongside it.
            if (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text))
            {
                strutturaOrtograficaNonParole.GetChild(1).gameObject.SetActive(false);
                strutturaOrtograficaNonParole.GetComponent<RectTransform>().sizeDelta = new Vector2(283, ((30 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text))));
                for (int i = 2; i < (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).gameObject.SetActive(true);
                }
                strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetComponent<RectTransform>().sizeDelta = new Vector2(283, 30);
                strutturaOrtograficaNonParole.GetChild(1).gameObject.SetActive(true);
                for (int i = 2; i < (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).gameObject.SetActive(false);
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
                for (int i = 2; i < (int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) + 2; i++)
                {
                    campoStrutturaOrtografica.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(false);
                    campoStrutturaOrtografica.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
        }
        // The list is regenerated after every call, whichever button fired and whatever the
        // dropdown value is.
        StartCoroutine(GeneraLista());
    }

    /// <summary>
    /// Marks that a minus button is being held. While ScenaFiltri is active, dropdown values 0 to 3
    /// pick the word, minimal-pair, syllable or non-word counter. The flag is raised only if that
    /// counter's minus button is interactable. If ScenaFiltri is inactive, or the value is outside
    /// 0 to 3, the tempo counter is checked instead.
    /// </summary>
    public void PointerDownMeno()
    {
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && ScenaFiltri.activeSelf)
        {
            // A disabled button raises no flag, and the tempo check at the end is not reached
            // either, because this branch of the chain already matched.
            if (numeroDiParoleMeno.GetComponent<Button>().interactable)
            {
                tocco = true;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && ScenaFiltri.activeSelf)
        {
            if (numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
            {
                toccoCoppia = true;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && ScenaFiltri.activeSelf)
        {
            if (numeroDiSillabeMeno.GetComponent<Button>().interactable)
            {
                toccoSillaba = true;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && ScenaFiltri.activeSelf)
        {
            if (numeroDiNonParoleMeno.GetComponent<Button>().interactable)
            {
                toccoNonParole = true;
            }
        }
        else if (tempoMeno.GetComponent<Button>().interactable)
        {
            toccoTempo = true;
        }
    }

    /// <summary>
    /// Holding the intertempo minus raises its own flag. The release goes through PointerUpMeno,
    /// which reaches that flag only when no filter-counter branch matches and toccoTempo is clear.
    /// </summary>
    public void PointerDownIntertempoMeno()
    {
        if (intertempoMeno.GetComponent<Button>().interactable)
        {
            toccoIntertempo = true;
        }
    }

    /// <summary>
    /// Same pattern for the manual tempo: the flag is raised only while its minus button is
    /// interactable.
    /// </summary>
    public void PointerDownTempoManualeMeno()
    {
        if (tempoManualeMeno.GetComponent<Button>().interactable)
        {
            toccoTempoManuale = true;
        }
    }

    /// <summary>
    /// Ends a hold begun by a PointerDown handler, picking its branch with the same dropdown and
    /// scene tests as the press. It clears the flag and resets timertocco to 0. It then either
    /// applies one step or, when raggiunto is set, applies none and clears raggiunto instead. A
    /// release with raggiunto set therefore adds no extra step.
    /// </summary>
    public void PointerUpMeno()
    {
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && ScenaFiltri.activeSelf)
        {
            if (numeroDiParoleMeno.GetComponent<Button>().interactable)
            {
                tocco = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    // A release with raggiunto clear on the word counter applies a single step
                    // with argument 1.
                    CambiaNumeroDiParole(1);
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && ScenaFiltri.activeSelf)
        {
            if (numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
            {
                toccoCoppia = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    // Same single step for the minimal-pair counter.
                    CambiaNumeroDiCoppieMinime(1);
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && ScenaFiltri.activeSelf)
        {
            if (numeroDiSillabeMeno.GetComponent<Button>().interactable)
            {
                toccoSillaba = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    // Same single step for the syllable counter, through
                    // CambiaNumeroDiParoleSillabe rather than CambiaNumeroDiSillabe.
                    CambiaNumeroDiParoleSillabe(1);
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && ScenaFiltri.activeSelf)
        {
            if (numeroDiNonParoleMeno.GetComponent<Button>().interactable)
            {
                toccoNonParole = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    // The non-word change runs as a coroutine, so its work can continue over later
                    // frames after this handler returns.
                    StartCoroutine(CambiaNumeroDiNonParole(1));
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (toccoTempo == true)
        {
            // The timing branches test the flag set at press time rather than the button state.
            // Only the first set flag is handled, in the order tempo, intertempo, manual tempo.
            toccoTempo = false;
            timertocco = 0f;
            if (raggiunto == false)
            {
                // Timing counters are stepped with argument 100, while the filter counters use 1.
                CambiaTempo(100);
            }
            else if (raggiunto == true)
            {
                raggiunto = false;
            }
        }
        else if (toccoIntertempo == true)
        {
            toccoIntertempo = false;
            timertocco = 0f;
            if (raggiunto == false)
            {
                CambiaIntertempo(100);
            }
            else if (raggiunto == true)
            {
                raggiunto = false;
            }
        }
        else if (toccoTempoManuale == true)
        {
            toccoTempoManuale = false;
            timertocco = 0f;
            if (raggiunto == false)
            {
                CambiaTempoManuale(100);
            }
            else if (raggiunto == true)
            {
                raggiunto = false;
            }
        }
    }

    /// <summary>
    /// Counterpart of PointerDownMeno for the plus buttons. It raises the same flags, but only when
    /// the matching plus button is interactable.
    /// </summary>
    public void PointerDownPiù()
    {
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && ScenaFiltri.activeSelf)
        {
            if (numeroDiParolePiù.GetComponent<Button>().interactable)
            {
                tocco = true;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && ScenaFiltri.activeSelf)
        {
            if (numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
            {
                toccoCoppia = true;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && ScenaFiltri.activeSelf)
        {
            if (numeroDiSillabePiù.GetComponent<Button>().interactable)
            {
                toccoSillaba = true;
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && ScenaFiltri.activeSelf)
        {
            if (numeroDiNonParolePiù.GetComponent<Button>().interactable)
            {
                toccoNonParole = true;
            }
        }
        else if (tempoPiù.GetComponent<Button>().interactable)
        {
            toccoTempo = true;
        }
    }

    /// <summary>
    /// Raises the intertempo flag only while its plus button is interactable.
    /// </summary>
    public void PointerDownIntertempoPiù()
    {
        if (intertempoPiù.GetComponent<Button>().interactable)
        {
            toccoIntertempo = true;
        }
    }

    public void PointerDownTempoManualePiù()
    {
        if (tempoManualePiù.GetComponent<Button>().interactable)
        {
            toccoTempoManuale = true;
        }
    }

    /// <summary>
    /// Release for the plus buttons. It calls the Cambia methods with the same arguments as
    /// PointerUpMeno, so the direction of the step is not carried by these arguments.
    /// </summary>
    public void PointerUpPiù()
    {
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && ScenaFiltri.activeSelf)
        {
            if (numeroDiParolePiù.GetComponent<Button>().interactable)
            {
                tocco = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    CambiaNumeroDiParole(1);
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && ScenaFiltri.activeSelf)
        {
            if (numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
            {
                toccoCoppia = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    CambiaNumeroDiCoppieMinime(1);
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && ScenaFiltri.activeSelf)
        {
            if (numeroDiSillabePiù.GetComponent<Button>().interactable)
            {
                toccoSillaba = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    CambiaNumeroDiParoleSillabe(1);
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && ScenaFiltri.activeSelf)
        {
            if (numeroDiNonParolePiù.GetComponent<Button>().interactable)
            {
                toccoNonParole = false;
                timertocco = 0f;
                if (raggiunto == false)
                {
                    // As in the minus release, the non-word step is started as a coroutine and not
                    // awaited.
                    StartCoroutine(CambiaNumeroDiNonParole(1));
                }
                else if (raggiunto == true)
                {
                    raggiunto = false;
                }
            }
        }
        else if (toccoTempo == true)
        {
            toccoTempo = false;
            timertocco = 0f;
            if (raggiunto == false)
            {
                CambiaTempo(100);
            }
            else if (raggiunto == true)
            {
                raggiunto = false;
            }
        }
        else if (toccoIntertempo == true)
        {
            toccoIntertempo = false;
            timertocco = 0f;
            if (raggiunto == false)
            {
                CambiaIntertempo(100);
            }
            else if (raggiunto == true)
            {
                raggiunto = false;
            }
        }
        else if (toccoTempoManuale == true)
        {
            toccoTempoManuale = false;
            timertocco = 0f;
            if (raggiunto == false)
            {
                CambiaTempoManuale(100);
            }
            else if (raggiunto == true)
            {
                raggiunto = false;
            }
        }
    }

    /// <summary>
    /// Applies a typed count to the counter chosen by the dropdown. An empty field is first set to
    /// 1, and then the matching Cambia method runs with argument 0. Only the non-word branch
    /// yields; the others complete in the frame that starts the coroutine, and values outside 0 to
    /// 3 do nothing.
    /// </summary>
    public IEnumerator AggiornaNumeroDaInputField()
    {
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            if (string.IsNullOrEmpty(numeroDiParole.GetChild(1).GetChild(1).GetComponent<InputField>().text))
            {
                // An empty field becomes 1 before the change runs, so the Cambia method never sees
                // blank text from this path.
                numeroDiParole.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            CambiaNumeroDiParole(0);
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
        {
            if (string.IsNullOrEmpty(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponent<InputField>().text))
            {
                numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            CambiaNumeroDiCoppieMinime(0);
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        {
            if (string.IsNullOrEmpty(numeroDiSillabe.GetChild(1).GetChild(1).GetComponent<InputField>().text))
            {
                numeroDiSillabe.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            CambiaNumeroDiParoleSillabe(0);
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            if (string.IsNullOrEmpty(numeroDiNonParole.GetChild(1).GetChild(1).GetComponent<InputField>().text))
            {
                numeroDiNonParole.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            // The loading indicator is shown, and raycasts on the canvas holding ButtonAvanti are
            // turned off. This blocks clicks there until the nested coroutine finishes.
            caricamento.SetActive(true);
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
            // yield return on StartCoroutine waits for CambiaNumeroDiNonParole to complete before
            // raycasts are restored and the indicator is hidden.
            yield return StartCoroutine(CambiaNumeroDiNonParole(0));
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// A typed tempo goes through CambiaTempo with 0, where button releases pass 100.
    /// </summary>
    public void AggiornaTempoDaInputField()
    {
        CambiaTempo(0);
    }

    /// <summary>
    /// A typed intertempo goes through CambiaIntertempo with 0, where releases pass 100.
    /// </summary>
    public void AggiornaIntertempoDaInputField()
    {
        CambiaIntertempo(0);
    }

    /// <summary>
    /// A typed manual tempo goes through CambiaTempoManuale with 0, where releases pass 100.
    /// </summary>
    public void AggiornaTempoManualeDaInputField()
    {
        CambiaTempoManuale(0);
    }
}
