/*
 * Keeps a list-building screen in step with the count a user asks for, across four modes chosen by
 * the index of the dropdown under contenutoDellaLista: 0 uses lista and numeroDiParole, 1 uses
 * listaCoppia and numeroDiCoppieMinime, 2 uses listaSillabe and numeroDiSillabe, and 3 uses
 * listaNonParole and numeroDiNonParole. The requested count is always read back from the text of
 * an InputField, so that text is the source of truth between calls. Press and release handlers set
 * or clear the per-mode hold flags, reset timertocco and apply a single step unless raggiunto is
 * set. A from/to stepper resizes the orthographic-structure panels and restarts GeneraLista. The
 * button list itself is rebuilt from a freshly shuffled list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = System.Random;
using Unity.Mathematics;
using UnityEngine.Video;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine.Scripting;
using System.IO.Compression;

public partial class GestoreScribis : MonoBehaviour {
    /// <summary>
    /// Sets numeroElementi from the current mode's InputField and writes the header "label
    /// (shown/requested)", taking the label from the selected option of the dropdown at child 1 of
    /// contenutoDellaLista. int.Parse throws on empty or non-numeric text, so the field must
    /// already hold digits. Example: with a request of 10, a list of 4 items gives "(4/10)" and a
    /// list of 15 gives "(10/10)".
    /// </summary>
    public void AdattaNumeroDiParole() {
        bool flag = this.ButtonSalva.activeSelf;
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0) {
            this.numeroElementi = int.Parse(this.numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // The shown count is the smaller of list size and request. An empty list takes the
            // shorter "(0/n)" form below.
            if (this.lista.Count > 0) {
                this.listaDiParole.GetChild(0).GetComponent<Text>().text = string.Concat(new string[] {
                    this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text,
                    " (",
                    ((this.lista.Count < this.numeroElementi) ? this.lista.Count : this.numeroElementi).ToString(),
                    "/",
                    this.numeroElementi.ToString(),
                    ")"
                });
                // Each branch returns once the header is written, so only the first matching mode
                // index is handled.
                return;
            }
            this.listaDiParole.GetChild(0).GetComponent<Text>().text = this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + this.numeroElementi.ToString() + ")";
            return;
        }
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1) {
            // In mode 1 the request comes from the minimal-pairs field, and the cap is the size of
            // listaCoppia.
            this.numeroElementi = int.Parse(this.numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if (this.listaCoppia.Count > 0) {
                this.listaDiParole.GetChild(0).GetComponent<Text>().text = string.Concat(new string[] {
                    this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text,
                    " (",
                    ((this.listaCoppia.Count < this.numeroElementi) ? this.listaCoppia.Count : this.numeroElementi).ToString(),
                    "/",
                    this.numeroElementi.ToString(),
                    ")"
                });
                return;
            }
            this.listaDiParole.GetChild(0).GetComponent<Text>().text = this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + this.numeroElementi.ToString() + ")";
            return;
        }
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2) {
            // In mode 2 the request comes from the syllables field, and the cap is the size of
            // listaSillabe.
            this.numeroElementi = int.Parse(this.numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if (this.listaSillabe.Count > 0) {
                this.listaDiParole.GetChild(0).GetComponent<Text>().text = string.Concat(new string[] {
                    this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text,
                    " (",
                    ((this.listaSillabe.Count < this.numeroElementi) ? this.listaSillabe.Count : this.numeroElementi).ToString(),
                    "/",
                    this.numeroElementi.ToString(),
                    ")"
                });
                return;
            }
            this.listaDiParole.GetChild(0).GetComponent<Text>().text = this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + this.numeroElementi.ToString() + ")";
            return;
        }
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3) {
            this.numeroElementi = int.Parse(this.numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // Unlike modes 0 to 2, a non-empty listaNonParole shows numeroElementi on both sides
            // of the slash. For example, 3 items and a request of 10 give "(10/10)", not "(3/10)".
            if (this.listaNonParole.Count > 0) {
                this.listaDiParole.GetChild(0).GetComponent<Text>().text = string.Concat(new string[] {
                    this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text,
                    " (",
                    this.numeroElementi.ToString(),
                    "/",
                    this.numeroElementi.ToString(),
                    ")"
                });
                return;
            }
            this.listaDiParole.GetChild(0).GetComponent<Text>().text = this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[this.contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + this.numeroElementi.ToString() + ")";
        }
    }

    /// <summary>
    /// Handles the four buttons of a from/to range stepper, identified by the name of the object
    /// selected in the EventSystem eventi. A selected object must exist when this runs. Each
    /// button's parent has, at child index 1, a Text holding the number that the buttons step. The
    /// "from" value stops at 1 and the "to" value stops at 5. The plus-from and minus-to buttons
    /// are disabled whenever the two values meet, so "from" can never pass "to".
    /// </summary>
    public void CambiaNumeroDiSillabe() {
        if (this.eventi.currentSelectedGameObject.name == "PiùDa") {
            // Adds 1 to "from". Minus-from is then re-enabled, since "from" is now at least 2.
            this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            if (!this.valoreDaMeno.GetComponent<Button>().interactable) {
                this.valoreDaMeno.GetComponent<Button>().interactable = true;
            }
            // The "to" value is read from valoreAPiù's sibling Text. Example: from 2 and to 3, one
            // press makes 3 == 3, so plus-from and minus-to are both locked.
            if (int.Parse(this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) {
                this.valoreDaPiù.GetComponent<Button>().interactable = false;
                this.valoreAMeno.GetComponent<Button>().interactable = false;
            }
        } else if (this.eventi.currentSelectedGameObject.name == "MenoDa") {
            // Subtracts 1 from "from". The lower bound is checked as the text "1", and at that
            // value the pressed button disables itself.
            this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            if (this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "1") {
                this.eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            // Since "from" is now below "to", the two buttons that lock when the values meet are
            // both re-enabled.
            if (!this.valoreDaPiù.GetComponent<Button>().interactable) {
                this.valoreDaPiù.GetComponent<Button>().interactable = true;
            }
            if (!this.valoreAMeno.GetComponent<Button>().interactable) {
                this.valoreAMeno.GetComponent<Button>().interactable = true;
            }
        } else if (this.eventi.currentSelectedGameObject.name == "PiùA") {
            // Adds 1 to "to". The upper bound is checked as the text "5", at which point plus-to
            // disables itself.
            this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + 1).ToString();
            if (this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text == "5") {
                this.eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            // Raising "to" pulls it away from "from", so the lock set by equal values is lifted.
            if (!this.valoreAMeno.GetComponent<Button>().interactable) {
                this.valoreAMeno.GetComponent<Button>().interactable = true;
            }
            if (!this.valoreDaPiù.GetComponent<Button>().interactable) {
                this.valoreDaPiù.GetComponent<Button>().interactable = true;
            }
        } else if (this.eventi.currentSelectedGameObject.name == "MenoA") {
            // Subtracts 1 from "to" and re-enables the first child of the same row, the row's
            // other button, which may have been disabled at 5.
            this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text = (int.Parse(this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) + -1).ToString();
            if (!this.eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable) {
                this.eventi.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Button>().interactable = true;
            }
            // When "to" comes down to equal "from", both buttons that could cross the values are
            // disabled. Example: from 3 and to 4, one press gives 3 == 3.
            if (int.Parse(this.eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(this.valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) {
                this.valoreAMeno.GetComponent<Button>().interactable = false;
                this.valoreDaPiù.GetComponent<Button>().interactable = false;
            }
        }
        // After any step, mode 0 lays out campoStrutturaOrtografica based on whether the range has
        // collapsed to a single value.
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0) {
            // A single value n expands the panel. It hides child 1, sets the height to 30*n + 10*n
            // (n = 3 gives 120, with width 283), shows children 2 to n+1, and enables the button
            // of the first of those rows.
            if (int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(this.valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) {
                this.campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(false);
                this.campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283f, (float)(30 * int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)));
                // The rows start at child index 2, so the loop bound is n + 2.
                for (int i = 2; i < int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++) {
                    this.campoStrutturaOrtografica.GetChild(i).gameObject.SetActive(true);
                }
                this.campoStrutturaOrtografica.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
            } else {
                // A real range collapses the panel to a height of 30 and shows child 1 again.
                this.campoStrutturaOrtografica.GetComponent<RectTransform>().sizeDelta = new Vector2(283f, 30f);
                this.campoStrutturaOrtografica.GetChild(1).gameObject.SetActive(true);
                // Children 2 to "to"+1 get their label reset to "Tutte", are hidden and have their
                // button disabled. Rows past the current "to" value are not touched.
                for (int j = 2; j < int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; j++) {
                    this.campoStrutturaOrtografica.GetChild(j).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    this.campoStrutturaOrtografica.GetChild(j).gameObject.SetActive(false);
                    this.campoStrutturaOrtografica.GetChild(j).GetComponentInChildren<Button>().interactable = false;
                }
                // The same reset is applied to the mode-3 panel, so neither panel keeps choices
                // made while the range was a single value.
                for (int k = 2; k < int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; k++) {
                    this.strutturaOrtograficaNonParole.GetChild(k).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    this.strutturaOrtograficaNonParole.GetChild(k).gameObject.SetActive(false);
                    this.strutturaOrtograficaNonParole.GetChild(k).GetComponentInChildren<Button>().interactable = false;
                }
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3) {
            if (int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) == int.Parse(this.valoreDaPiù.transform.parent.GetChild(1).GetComponent<Text>().text)) {
                this.strutturaOrtograficaNonParole.GetChild(1).gameObject.SetActive(false);
                this.strutturaOrtograficaNonParole.GetComponent<RectTransform>().sizeDelta = new Vector2(283f, (float)(30 * int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 10 * int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)));
                for (int l = 2; l < int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; l++) {
                    this.strutturaOrtograficaNonParole.GetChild(l).gameObject.SetActive(true);
                }
                this.strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetComponent<Button>().interactable = true;
            } else {
                this.strutturaOrtograficaNonParole.GetComponent<RectTransform>().sizeDelta = new Vector2(283f, 30f);
                this.strutturaOrtograficaNonParole.GetChild(1).gameObject.SetActive(true);
                for (int m = 2; m < int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; m++) {
                    this.strutturaOrtograficaNonParole.GetChild(m).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    this.strutturaOrtograficaNonParole.GetChild(m).gameObject.SetActive(false);
                    this.strutturaOrtograficaNonParole.GetChild(m).GetComponentInChildren<Button>().interactable = false;
                }
                // Here the mode-0 panel is the one reset alongside, the reverse of the mode-0
                // branch.
                for (int n = 2; n < int.Parse(this.valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; n++) {
                    this.campoStrutturaOrtografica.GetChild(n).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    this.campoStrutturaOrtografica.GetChild(n).gameObject.SetActive(false);
                    this.campoStrutturaOrtografica.GetChild(n).GetComponentInChildren<Button>().interactable = false;
                }
            }
        }
        // The list is regenerated after every call, including when the selected name matches none
        // of the four buttons.
        base.StartCoroutine(this.GeneraLista());
    }

    /// <summary>
    /// Sets only the current mode's hold flag, and only while ScenaFiltri is active and that mode's
    /// minus button is interactable. The flags stay set until the matching release handler clears
    /// them.
    /// </summary>
    public void PointerDownMeno() {
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiParoleMeno.GetComponent<Button>().interactable) {
                this.tocco = true;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable) {
                this.toccoCoppia = true;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiSillabeMeno.GetComponent<Button>().interactable) {
                this.toccoSillaba = true;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && this.ScenaFiltri.activeSelf && this.numeroDiNonParoleMeno.GetComponent<Button>().interactable) {
            this.toccoNonParole = true;
        }
    }

    /// <summary>
    /// On release, clears the mode's hold flag and resets timertocco. If raggiunto is false it
    /// applies one step. If raggiunto is true it clears raggiunto and applies no step, so each
    /// raised raggiunto is used up by one release.
    /// </summary>
    public void PointerUpMeno() {
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiParoleMeno.GetComponent<Button>().interactable) {
                this.tocco = false;
                this.timertocco = 0f;
                if (!this.raggiunto) {
                    // The argument passed is 1 in both the minus and plus release handlers.
                    this.CambiaNumeroDiParole(1);
                    return;
                }
                this.raggiunto = false;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable) {
                this.toccoCoppia = false;
                this.timertocco = 0f;
                if (!this.raggiunto) {
                    this.CambiaNumeroDiCoppieMinime(1);
                    return;
                }
                this.raggiunto = false;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiSillabeMeno.GetComponent<Button>().interactable) {
                this.toccoSillaba = false;
                this.timertocco = 0f;
                if (!this.raggiunto) {
                    this.CambiaNumeroDiParoleSillabe(1);
                    return;
                }
                this.raggiunto = false;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && this.ScenaFiltri.activeSelf && this.numeroDiNonParoleMeno.GetComponent<Button>().interactable) {
            this.toccoNonParole = false;
            this.timertocco = 0f;
            if (!this.raggiunto) {
                // The mode-3 change is a coroutine. It is started here and not awaited, so the
                // handler returns before it finishes.
                base.StartCoroutine(this.CambiaNumeroDiNonParole(1));
                return;
            }
            this.raggiunto = false;
        }
    }

    /// <summary>
    /// Same gating as the minus press handler, but checked against each mode's plus button.
    /// </summary>
    public void PointerDownPiù() {
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiParolePiù.GetComponent<Button>().interactable) {
                this.tocco = true;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiCoppieMinimePiù.GetComponent<Button>().interactable) {
                this.toccoCoppia = true;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiSillabePiù.GetComponent<Button>().interactable) {
                this.toccoSillaba = true;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && this.ScenaFiltri.activeSelf && this.numeroDiNonParolePiù.GetComponent<Button>().interactable) {
            this.toccoNonParole = true;
        }
    }

    /// <summary>
    /// Release for the plus buttons, with the same flag, timer and raggiunto handling as the minus
    /// release and the same call with argument 1.
    /// </summary>
    public void PointerUpPiù() {
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiParolePiù.GetComponent<Button>().interactable) {
                this.tocco = false;
                this.timertocco = 0f;
                if (!this.raggiunto) {
                    this.CambiaNumeroDiParole(1);
                    return;
                }
                this.raggiunto = false;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiCoppieMinimePiù.GetComponent<Button>().interactable) {
                this.toccoCoppia = false;
                this.timertocco = 0f;
                if (!this.raggiunto) {
                    this.CambiaNumeroDiCoppieMinime(1);
                    return;
                }
                this.raggiunto = false;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2 && this.ScenaFiltri.activeSelf) {
            if (this.numeroDiSillabePiù.GetComponent<Button>().interactable) {
                this.toccoSillaba = false;
                this.timertocco = 0f;
                if (!this.raggiunto) {
                    this.CambiaNumeroDiParoleSillabe(1);
                    return;
                }
                this.raggiunto = false;
                return;
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3 && this.ScenaFiltri.activeSelf && this.numeroDiNonParolePiù.GetComponent<Button>().interactable) {
            this.toccoNonParole = false;
            this.timertocco = 0f;
            if (!this.raggiunto) {
                base.StartCoroutine(this.CambiaNumeroDiNonParole(1));
                return;
            }
            this.raggiunto = false;
        }
    }

    /// <summary>
    /// Applies a value typed into the current mode's InputField by calling its change method with
    /// argument 0. An empty field is first replaced with "1", so the int.Parse calls inside get
    /// digits. Text made only of spaces is not empty and is passed through.
    /// </summary>
    public IEnumerator AggiornaNumeroDaInputField() {
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0) {
            if (string.IsNullOrEmpty(this.numeroDiParole.GetChild(1).GetChild(1).GetComponent<InputField>().text)) {
                this.numeroDiParole.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            this.CambiaNumeroDiParole(0);
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1) {
            if (string.IsNullOrEmpty(this.numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponent<InputField>().text)) {
                this.numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            this.CambiaNumeroDiCoppieMinime(0);
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2) {
            if (string.IsNullOrEmpty(this.numeroDiSillabe.GetChild(1).GetChild(1).GetComponent<InputField>().text)) {
                this.numeroDiSillabe.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            this.CambiaNumeroDiParoleSillabe(0);
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3) {
            if (string.IsNullOrEmpty(this.numeroDiNonParole.GetChild(1).GetChild(1).GetComponent<InputField>().text)) {
                this.numeroDiNonParole.GetChild(1).GetChild(1).GetComponent<InputField>().text = "1";
            }
            // Only mode 3 waits for its change. During the wait the caricamento overlay is shown
            // and the GraphicRaycaster on ButtonAvanti's parent is disabled, so the canvas ignores
            // clicks. Both are restored in reverse order once the inner coroutine finishes.
            this.caricamento.SetActive(true);
            this.ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
            yield return base.StartCoroutine(this.CambiaNumeroDiNonParole(0));
            this.ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
            this.caricamento.SetActive(false);
        }
        // Modes 0 to 2 finish synchronously, so the coroutine ends within the first step.
        yield break;
    }

    /// <summary>
    /// Clears the existing buttons under contenitoreParole, shuffles the current mode's list and
    /// builds new buttons from it. Unity's Destroy takes effect at the end of the frame, so the old
    /// children are still present while the new ones are created.
    /// </summary>
    public IEnumerator CambiaListaDiParole() {
        foreach (object obj in this.contenitoreParole) {
            UnityEngine.Object.Destroy(((Transform)obj).gameObject);
        }
        int num = 0;
        if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0) {
            // Shuffling first means the first n items form a new random selection on each call.
            Tabella.RandomizzaRighe(this.lista);
            num = int.Parse(this.numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // For a request above 1, buttons are created for indices 0 up to min(count, request) -
            // 1. Example: 7 items and a request of 5 create buttons 0 to 4.
            if (num > 1) {
                for (int i = 0; i < ((this.lista.Count < num) ? this.lista.Count : num); i++) {
                    this.CreaBottoneParola(this.lista[i].parola, i, "Parola");
                }
            } else if (this.lista.Count > 0) {
                // A count of 1 or less uses the single-button layout, when the list holds an item.
                this.CreaBottoneParolaSingola(this.lista[0].parola, "Parola");
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1) {
            // Mode 1 shuffles the pairs and leaves the multi-item layout to MostraCoppieMinime.
            num = int.Parse(this.numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            Tabella.RandomizzaCoppie(this.listaCoppia);
            if (num > 1) {
                this.MostraCoppieMinime();
            } else {
                // A request of 1 or less reads index 0 of listaCoppia directly, so the list must
                // hold at least one pair here.
                this.CreaBottoneCoppiaMinimaSingola(this.listaCoppia[0].prima, this.listaCoppia[0].seconda);
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2) {
            // Mode 2 follows the mode-0 pattern on the syllable list, tagging buttons "Sillaba"
            // instead of "Parola".
            Sillabe.RandomizzaRighe(this.listaSillabe);
            num = int.Parse(this.numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if (num > 1) {
                for (int j = 0; j < ((this.listaSillabe.Count < num) ? this.listaSillabe.Count : num); j++) {
                    this.CreaBottoneParola(this.listaSillabe[j].sillaba, j, "Sillaba");
                }
            } else {
                // Unlike mode 0, there is no empty-list check before reading index 0 of
                // listaSillabe.
                this.CreaBottoneParolaSingola(this.listaSillabe[0].sillaba, "Sillaba");
            }
        } else if (this.contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3) {
            // Mode 3 builds no buttons here. It blocks input behind the loading overlay and waits
            // for CambiaNumeroDiNonParole(0) to rebuild the list.
            this.caricamento.SetActive(true);
            this.ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
            yield return base.StartCoroutine(this.CambiaNumeroDiNonParole(0));
            this.ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
            this.caricamento.SetActive(false);
        }
        bool flag = this.ButtonSalva.activeSelf;
        yield break;
    }
}
