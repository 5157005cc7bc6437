/*
 * Opens, fills and closes the modal popups of the tachistoscope settings screen, and handles
 * presentation mode, the metronome readout, logout and list selection. The opener coroutines each
 * wait 0.05 seconds, then read the clicked button through the shared EventSystem field eventi and
 * copy its parent's name into the popup title. They dim the background through ScurisciSfondo
 * before showing the popup. WaitChiudi reverses this: it closes the first open popup in a fixed
 * order and always clears the dim. Presentation-mode and metronome changes stop and restart the
 * preview coroutines by string name, so only one preview loop runs at a time.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using RestSharp;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    // FINESTRE

    // Finestra n sillaba
    public IEnumerator ApriPopupNSillaba()
    {
        // The rest of the method runs 0.05 seconds after it starts, and it still reads
        // eventi.currentSelectedGameObject at that point.
        yield return new WaitForSeconds(0.05f);

        List<string> parole = new List<string>();

        // The word list is narrowed step by step by the settings fields. Each FindAll returns a
        // new list, so the shared table is never changed.
        List<Tabella.Riga> rows = GestoreInterfaccia.tabella.GetRowList();
        // The syllable-count range bounds come from the text of the "A" and "Da" fields' sibling
        // labels. int.Parse throws if a label or a row's numero_sillabe is not an integer.
        rows = rows.FindAll(x => int.Parse(x.numero_sillabe) <= int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text));
        rows = rows.FindAll(x => int.Parse(x.numero_sillabe) >= int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text));

        // Dropdown index 0 means no filter. Otherwise the visible caption, lower-cased, must equal
        // the row field exactly.
        if (campoClasseGrammaticale.GetComponent<Dropdown>().value != 0)
        {
            rows = rows.FindAll(x => x.classe_grammaticale == campoClasseGrammaticale.GetComponentInChildren<Text>().text.ToLower());
        }
        if (campoFrequenza.GetComponent<Dropdown>().value != 0)
        {
            rows = rows.FindAll(x => x.frequenza == campoFrequenza.GetComponentInChildren<Text>().text.ToLower());
        }
        if (campoSillabaAccentata.GetComponent<Dropdown>().value != 0)
        {
            rows = rows.FindAll(x => x.accento_tonico == campoSillabaAccentata.GetComponentInChildren<Text>().text.ToLower());
        }
        // Keeps only words that start with the typed initial, lower-cased, when one is entered.
        if (campoInizialeDelleParole.GetComponentInChildren<Text>().text != null && campoInizialeDelleParole.GetComponentInChildren<Text>().text != "")
        {
            rows = rows.FindAll(x => x.parola.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
        }

        // The upper-cased parent name becomes the popup title. Its first character picks which
        // syllable position the popup lists.
        PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text = eventi.currentSelectedGameObject.transform.parent.name.ToUpper();

        // The title's first character is the position. Each branch keeps rows whose numero_sillabe
        // string equals valoreAPiù's label, then fixes every earlier syllable to the value already
        // chosen in campoStrutturaOrtografica. Example: for '3', rows must match syllable I (child
        // 2) and syllable II (child 3), and the distinct syllable III values are collected. A
        // title with no digit 1 to 8 leaves parole empty.
        if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '1')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Select(x => x.ortografia_I_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '2')
        {
            // Child index is position plus one: GetChild(2) holds syllable I's current choice. The
            // text sits at GetChild(1).GetChild(2) inside each position.
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_II_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '3')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_III_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '4')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_IV_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '5')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_V_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '6')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_VI_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '7')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_VI_sillaba == campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_VII_sillaba).ToList().Distinct().ToList();
        }
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '8')
        {
            parole = rows.FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_VI_sillaba == campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_VII_sillaba == campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text).Select(x => x.ortografia_VIII_sillaba).ToList().Distinct().ToList();
        }
        // The popup's second child holds columns of syllable buttons. A button is clickable only
        // if its label is among the collected syllables. The "TUTTE" button is always clickable.
        foreach (Transform columns in PopUpNSillaba.transform.GetChild(1).transform)
        {
            foreach (Transform row in columns)
            {
                if (parole.Contains(row.GetComponentInChildren<Text>().text) || row.GetComponentInChildren<Text>().text == "TUTTE")
                {
                    row.GetComponent<Button>().interactable = true;
                }
                else
                {
                    row.GetComponent<Button>().interactable = false;
                }
            }
        }
        // The background is dimmed before the popup appears. WaitChiudi later undoes this.
        ScurisciSfondo.Attiva(true);
        PopUpNSillaba.SetActive(true);
    }

    // Finestra non ci sono parole
    public IEnumerator ApriPopupNonParole()
    {
        // Shows the no-words popup, titled with the clicked button's parent name after the same
        // 0.05-second wait.
        yield return new WaitForSeconds(0.05f);

        PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text = eventi.currentSelectedGameObject.transform.parent.name.ToUpper();

        ScurisciSfondo.Attiva(true);
        PopUpNonParole.SetActive(true);
    }

    // Finestra sillaba
    public IEnumerator ApriPopupSillaba()
    {
        yield return new WaitForSeconds(0.05f);

        List<string> parole = new List<string>();

        // Unlike the word popup, no settings filter is applied here. Every distinct
        // struttura_ortografica in the syllable table enables its button.
        List<Sillabe.Riga> rows = GestoreInterfaccia.sillaba.GetRowList();

        PopUpSillaba.transform.GetChild(0).GetComponent<Text>().text = eventi.currentSelectedGameObject.transform.parent.name.ToUpper();

        parole = rows.Select(x => x.struttura_ortografica).ToList().Distinct().ToList();

        // Same enabling rule as the word popup. A label matches only if it equals a table value
        // exactly, and "TUTTE" stays clickable.
        foreach (Transform columns in PopUpSillaba.transform.GetChild(1).transform)
        {
            foreach (Transform row in columns)
            {
                if (parole.Contains(row.GetComponentInChildren<Text>().text) || row.GetComponentInChildren<Text>().text == "TUTTE")
                {
                    row.GetComponent<Button>().interactable = true;
                }
                else
                {
                    row.GetComponent<Button>().interactable = false;
                }
            }
        }

        ScurisciSfondo.Attiva(true);
        PopUpSillaba.SetActive(true);
    }

    // Finestra di salvataggio lista
    public IEnumerator ApriPopUpSalvaLista()
    {
        yield return new WaitForSeconds(0.05f);

        ScurisciSfondo.Attiva(true);
        // Clears the list-name field (child 3) so each opening starts empty.
        PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text = "";
        PopUpSalvaLista.SetActive(true);
    }

    /// <summary>
    /// Switches the gesture help panel and the preview loop between dropdown value 0 and any other
    /// value. The other value is the manual mode, since it starts AvviaAnteprimaManuale.
    /// </summary>
    private void CambiaModalitàPresentazione()
    {
        // Gesture
        Transform SfondoGesture = ScenaImpostazioni.transform.GetChild(0).GetChild(0).GetChild(0);

        // Alpha 0 makes both touch areas invisible whichever mode is chosen.
        TouchSx.GetComponent<Image>().color = new Color(242, 242, 242, 0f);
        TouchDx.GetComponent<Image>().color = new Color(242, 242, 242, 0f);

        // StopCoroutine with a string stops only coroutines started by that same name. Both loops
        // are started that way below, so stopping both first leaves exactly one running.
        StopCoroutine("AvviaAnteprima");
        StopCoroutine("AvviaAnteprimaManuale");

        if (DropdownModalitàPresentazione.value == 0)
        {
            // Value 0 shows gesture hints 0 to 6 and hides hint 7.
            for (int i = 0; i < 7; i++)
            {
                SfondoGesture.GetChild(i).gameObject.SetActive(true);
            }
            SfondoGesture.GetChild(7).gameObject.SetActive(false);

            StartCoroutine("AvviaAnteprima");
        }
        else
        {
            // The non-zero mode resets the verification and metronome dropdowns to 0. It shows
            // hints 0, 5, 6 and 7 and hides 1 to 4.
            campoModalitàVerifica.GetComponent<Dropdown>().value = 0;
            DropdownMetronomo.value = 0;
            SfondoGesture.GetChild(0).gameObject.SetActive(true);
            SfondoGesture.GetChild(1).gameObject.SetActive(false);
            SfondoGesture.GetChild(2).gameObject.SetActive(false);
            SfondoGesture.GetChild(3).gameObject.SetActive(false);
            SfondoGesture.GetChild(4).gameObject.SetActive(false);
            SfondoGesture.GetChild(5).gameObject.SetActive(true);
            SfondoGesture.GetChild(6).gameObject.SetActive(true);
            SfondoGesture.GetChild(7).gameObject.SetActive(true);

            StartCoroutine("AvviaAnteprimaManuale");
        }

    }

    /// <summary>
    /// Recomputes the beats-per-minute label from the tempo and intertempo fields, in milliseconds
    /// per item.
    /// </summary>
    private void CambiaVisualizzazioneMetronomo()
    {

        // These fields update the shared tempo and intertempo values before any branch. int.Parse
        // throws on empty or non-numeric input.
        tempo = int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text);
        intertempo = int.Parse(campoIntertempo.GetChild(1).GetComponent<InputField>().text);

        if (DropdownMetronomo.value == 0)
        {
            DropdownMetronomo.transform.parent.GetChild(0).GetComponent<Text>().text = "Metronomo: -";
        }
        else
        {
            if (DropdownPrestimolo.value == 0)
            {
                // One beat per item. Example: tempo 500 and intertempo 500 give 60000 / 1000 = 60
                // BPM.
                ritmoMetronomo = (int)System.Math.Round(60000f / (tempo + intertempo));
            }
            else
            {
                // With a prestimulus, each cycle adds 500 ms. Example: 500 + 500 + 500 gives 60000
                // / 1500 = 40 BPM.
                ritmoMetronomo = ritmoMetronomo = (int)System.Math.Round(60000f / (tempo + intertempo + 500));
            }
            DropdownMetronomo.transform.parent.GetChild(0).GetComponent<Text>().text = "Metronomo:  <color=#FF9203>" + ritmoMetronomo + "BPM</color>";
            // Restarting the preview makes it run with the new rhythm. It is started by string so
            // the name-based stops elsewhere can halt it.
            StopCoroutine("AvviaAnteprima");
            StartCoroutine("AvviaAnteprima");

        }

    }

    public void AggiornaDropdownTempoInModalitàManuale()
    {
        // Dropdown value 0 hides the manual time field. Any other value shows it.
        if (DropdownTempoManuale.value == 0)
        {
            campoTempoManuale.gameObject.SetActive(false);
        }
        else
        {
            campoTempoManuale.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Input is disabled for 0.05 seconds before closing, so the closing click cannot reach
    /// whatever lies under the popup.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        // Only the first active popup in this order is closed, so stacked popups close one per
        // call.
        if (PopUpStrutturaSillabicaDoppie.activeSelf)
        {
            PopUpStrutturaSillabicaDoppie.SetActive(false);
        }
        else if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (PopUpNSillaba.activeSelf)
        {
            PopUpNSillaba.SetActive(false);
        }
        else if (PopUpSillaba.activeSelf)
        {
            PopUpSillaba.SetActive(false);
        }
        else if (PopUpNonParole.activeSelf)
        {
            PopUpNonParole.SetActive(false);
        }
        else if (PopUpSalvaLista.activeSelf)
        {
            PopUpSalvaLista.SetActive(false);
        }
        else if (PopUpEliminaLista.activeSelf)
        {
            PopUpEliminaLista.SetActive(false);
        }
        else if (popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }
        // The dim is cleared even when no popup was open.
        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// Sends a logout request carrying the stored token. It then wipes local state and returns to
    /// the "Accesso" scene.
    /// </summary>
    public void LogOut()
    {
        var client = new RestClient("https://apps.studio.example/ted/session/logout");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        // The JSON body is built by string concatenation. The token must be read here, before
        // DeleteAll below removes it.
        request.AddParameter("application/json", "{\n    \"token\": \"" + PlayerPrefs.GetString("token") + "\"\n}", ParameterType.RequestBody);
        // Execute is synchronous, so the frame waits for the reply. Its result is not checked, so
        // logout continues even if the request fails.
        client.Execute(request);
        // Deletes every stored PlayerPrefs key, not just the token.
        PlayerPrefs.DeleteAll();
        GestoreInterfaccia.idStudenteSelezionato = null;
        SceneManager.LoadScene("Accesso");
    }

    /// <summary>
    /// Marks one saved list as selected. It shows that list's title and preview text and stores its
    /// JObject in listaCaricata.
    /// </summary>
    private void MostraAnteprimaListaScelta(string titolo, string testo, JObject lista, GameObject gameObjectListaScelta)
    {
        bottoni.Play();
        // Returns the previous selection to normal: its button works again and its marker image
        // (child 2) is hidden.
        if (listaSelezionata != null)
        {
            listaSelezionata.GetComponent<Button>().enabled = true;
            listaSelezionata.GetChild(2).GetComponent<Image>().enabled = false;
        }
        // Disabling the chosen button prevents re-selecting it while its marker is shown.
        gameObjectListaScelta.GetComponent<Button>().enabled = false;
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;

        titoloListaSelezionata.text = titolo;
        anteprimaListaSelezionata.text = testo;
        // Rebuilds the layout now, so the preview box matches the new text size in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaListaSelezionata.GetComponent<RectTransform>());
        listaSelezionata = gameObjectListaScelta.transform;
        // The delete controls appear and the "no list" message hides only on the first selection,
        // while the delete controls are still hidden.
        if (!buttonEliminaLista.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaLista.transform.parent.gameObject.SetActive(true);
            messaggioNessunaLista.SetActive(false);
        }
        listaCaricata = lista;
    }

}
