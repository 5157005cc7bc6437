/*
 * Drives the popups of the word-list screen and the actions behind them. Each opener waits 0.05 s,
 * fills its popup, dims the background through ScurisciSfondo and shows the popup; WaitChiudi
 * later hides one popup and lifts the dimming. The syllable pickers filter the word table and the
 * syllable rules table and enable only the matching buttons. MostraAnteprimaListaScelta and
 * EliminaLista share listaSelezionata, the Transform of the chosen saved list whose GameObject
 * name is sent as the list id when deleting. LogOut ends the session and returns to the login
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using RestSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Builds the syllable picker for one syllable position. Words are filtered by the screen's
    /// criteria and by the syllables already chosen in earlier positions, and the distinct
    /// syllables left decide which buttons can be pressed.
    /// </summary>
    public IEnumerator ApriPopupNSillaba()
    {
        // The popup opens 0.05 s after the coroutine starts, so the selection read below is taken
        // after this wait.
        yield return new WaitForSeconds(.05f);
        List<string> sillabe = new();
        // Keeps words whose syllable count lies between the numbers shown beside valoreDaMeno and
        // valoreAMeno. With 2 and 4, words of 2, 3 and 4 syllables pass. Articles, conjunctions,
        // interjections and words over 10 letters are always dropped. Any non-numeric count or
        // bound makes int.Parse throw.
        var sillabeStrutturaOrtografica = GestoreInterfaccia.tabella
            .GetRowList()
            .FindAll(x => int.Parse(x.numero_sillabe) <=
                          int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text))
            .FindAll(x => int.Parse(x.numero_sillabe) >=
                          int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text))
            .FindAll(x => x.classe_grammaticale != "articolo" && x.classe_grammaticale != "congiunzione" &&
                          x.classe_grammaticale != "interiezione")
            .FindAll(x => int.Parse(x.numero_lettere) <= 10);
        // Dropdown index 0 means no grammatical-class filter. Otherwise the visible label,
        // lowercased, must equal the word's class exactly.
        if (campoClasseGrammaticale.GetComponent<Dropdown>().value != 0)
            sillabeStrutturaOrtografica = sillabeStrutturaOrtografica.FindAll(x =>
                x.classe_grammaticale == campoClasseGrammaticale.GetComponentInChildren<Text>().text.ToLower());
        // Accent dropdown: 0 keeps all words, 1 keeps accent "sì", 2 keeps accent "no".
        if (campoAccento.GetComponent<Dropdown>().value == 1)
            sillabeStrutturaOrtografica = sillabeStrutturaOrtografica.FindAll(x => x.accento == "sì");
        else if (campoAccento.GetComponent<Dropdown>().value == 2)
            sillabeStrutturaOrtografica = sillabeStrutturaOrtografica.FindAll(x => x.accento == "no");
        // An empty initial field skips this filter. Otherwise the word must start with the field's
        // text, lowercased.
        if (!string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text))
            sillabeStrutturaOrtografica = sillabeStrutturaOrtografica.FindAll(x =>
                x.parola.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
        // The title is the clicked button's parent name in upper case. Its first character then
        // picks which syllable position the popup lists.
        PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text =
            eventi.currentSelectedGameObject.transform.parent.name.ToUpper();
        // For position n, only words with exactly the syllable count shown beside valoreAPiù are
        // kept. Each earlier position k must match the text in child k+1 of
        // campoStrutturaOrtografica. For a title starting with '2', words whose first syllable
        // equals child 2's text are kept and their distinct second syllables are listed. A first
        // character outside '1' to '8' leaves the list empty.
        if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '1')
            sillabe = sillabeStrutturaOrtografica
                .FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Select(x => x.ortografia_I_sillaba).Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '2')
            sillabe = sillabeStrutturaOrtografica
                .FindAll(x => x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_II_sillaba)
                .Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '3')
            sillabe = sillabeStrutturaOrtografica.FindAll(x =>
                    x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_II_sillaba ==
                            campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_III_sillaba)
                .Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '4')
            sillabe = sillabeStrutturaOrtografica.FindAll(x =>
                    x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_II_sillaba ==
                            campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_III_sillaba ==
                            campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_IV_sillaba).Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '5')
            sillabe = sillabeStrutturaOrtografica.FindAll(x =>
                    x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_II_sillaba ==
                            campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_III_sillaba ==
                            campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_IV_sillaba ==
                            campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_V_sillaba).Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '6')
            sillabe = sillabeStrutturaOrtografica.FindAll(x =>
                    x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_II_sillaba ==
                            campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_III_sillaba ==
                            campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_IV_sillaba ==
                            campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_V_sillaba ==
                            campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_VI_sillaba).Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '7')
            sillabe = sillabeStrutturaOrtografica.FindAll(x =>
                    x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_II_sillaba ==
                            campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_III_sillaba ==
                            campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_IV_sillaba ==
                            campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_V_sillaba ==
                            campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_VI_sillaba ==
                            campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_VII_sillaba).Distinct().ToList();
        else if (PopUpNSillaba.transform.GetChild(0).GetComponent<Text>().text[0] == '8')
            sillabe = sillabeStrutturaOrtografica.FindAll(x =>
                    x.numero_sillabe == valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)
                .Where(x => x.ortografia_I_sillaba ==
                            campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_II_sillaba ==
                            campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_III_sillaba ==
                            campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_IV_sillaba ==
                            campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_V_sillaba ==
                            campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_VI_sillaba ==
                            campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Where(x => x.ortografia_VII_sillaba ==
                            campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text)
                .Select(x => x.ortografia_VIII_sillaba).Distinct().ToList();
        // Walks the button grid row by row. A button stays pressable only if its label is one of
        // the collected syllables or is "TUTTE", so an empty list leaves only "TUTTE" active.
        foreach (Transform riga in PopUpNSillaba.transform.GetChild(1).transform)
        foreach (Transform colonna in riga)
            if (!sillabe.Contains(colonna.GetComponentInChildren<Text>().text) &&
                colonna.GetComponentInChildren<Text>().text != "TUTTE")
                colonna.GetComponent<Button>().interactable = false;
            else
                colonna.GetComponent<Button>().interactable = true;
        // The background is dimmed before the popup appears, and WaitChiudi undoes both.
        ScurisciSfondo.Attiva(true);
        PopUpNSillaba.SetActive(true);
    }

    /// <summary>
    /// Shows the non-word popup, titled with the clicked button's parent name in upper case. No
    /// filtering is done here.
    /// </summary>
    public IEnumerator ApriPopupNonParole()
    {
        yield return new WaitForSeconds(.05f);
        PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text =
            eventi.currentSelectedGameObject.transform.parent.name.ToUpper();
        // The same dim-then-show order as the other openers, so WaitChiudi can close it the same
        // way.
        ScurisciSfondo.Attiva(true);
        PopUpNonParole.SetActive(true);
    }

    /// <summary>
    /// Enables only the syllable-structure buttons that appear in the rules table. It reads no
    /// screen filters, unlike ApriPopupNSillaba.
    /// </summary>
    public IEnumerator ApriPopupSillaba()
    {
        yield return new WaitForSeconds(.05f);
        List<string> sillaba = new();
        // Every row of the syllable rules table is read. Only its struttura_ortografica column is
        // used.
        var regole = GestoreInterfaccia.sillaba
            .GetRowList();
        PopUpSillaba.transform.GetChild(0).GetComponent<Text>().text =
            eventi.currentSelectedGameObject.transform.parent.name.ToUpper();
        // Distinct structures. Each value here enables the button with the same label.
        sillaba = regole.Select(x => x.struttura_ortografica).Distinct().ToList();
        // The same enable rule as the syllable-count picker: a listed label or "TUTTE" is
        // pressable and anything else is disabled.
        foreach (Transform riga in PopUpSillaba.transform.GetChild(1).transform)
        foreach (Transform colonna in riga)
            if (!sillaba.Contains(colonna.GetComponentInChildren<Text>().text) &&
                colonna.GetComponentInChildren<Text>().text != "TUTTE")
                colonna.GetComponent<Button>().interactable = false;
            else
                colonna.GetComponent<Button>().interactable = true;
        ScurisciSfondo.Attiva(true);
        PopUpSillaba.SetActive(true);
    }

    /// <summary>
    /// Opens the save-list dialog with an empty name field, so a name typed the last time never
    /// carries over.
    /// </summary>
    public IEnumerator ApriPopUpSalvaLista()
    {
        yield return new WaitForSeconds(.05f);
        ScurisciSfondo.Attiva(true);
        // Child 3 of the popup holds the name InputField.
        PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text = "";
        PopUpSalvaLista.SetActive(true);
    }

    /// <summary>
    /// Closes one popup and then removes the dimmed background.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        // The event system is off during the delay, so clicks in these 0.05 s are dropped.
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        eventi.enabled = true;
        // Only the first active popup in this order is hidden. If two are open, the
        // structure-duplicates popup goes first and the other stays visible.
        if (PopUpStrutturaSillabicaDoppie.activeSelf)
            PopUpStrutturaSillabicaDoppie.SetActive(false);
        else if (PopUp.activeSelf)
            PopUp.SetActive(false);
        else if (PopUpNSillaba.activeSelf)
            PopUpNSillaba.SetActive(false);
        else if (PopUpSillaba.activeSelf)
            PopUpSillaba.SetActive(false);
        else if (PopUpNonParole.activeSelf)
            PopUpNonParole.SetActive(false);
        else if (PopUpSalvaLista.activeSelf)
            PopUpSalvaLista.SetActive(false);
        else if (PopUpEliminaLista.activeSelf)
            PopUpEliminaLista.SetActive(false);
        else if (popUpGesture.activeSelf) popUpGesture.SetActive(false);
        // The dimming is cleared even when no popup was active.
        ScurisciSfondo.Attiva(false);
    }

    /// <summary>
    /// Ends the session on the server and resets the local state.
    /// </summary>
    public void LogOut()
    {
        var clientLogout = new RestClient("https://api.example/ted/session/logout");
        var requestLogout = new RestRequest("", Method.Post);
        requestLogout.AddHeader("Content-Type", "application/json");
        // The body is hand-built JSON of the form {"token": "<stored token>"}.
        var bodyLogout = @"{" + "\n" +
                         @"    ""token"": """ + PlayerPrefs.GetString("token") + @"""" + "\n" +
                         @"}";
        requestLogout.AddParameter("application/json", bodyLogout, ParameterType.RequestBody);
        // The call is synchronous and its response is ignored. Local logout goes ahead even if the
        // server call fails.
        clientLogout.Execute(requestLogout);
        // DeleteAll also removes the token, which is why the body is built before this line.
        PlayerPrefs.DeleteAll();
        // Clears the selected student so the next login starts with no student selected.
        GestoreInterfaccia.idStudenteSelezionato = null;
        SceneManager.LoadScene("Accesso");
    }

    /// <summary>
    /// Marks gameObjectListaScelta as the chosen list, shows its title and text, and stores its
    /// JSON in listaCaricata for later use.
    /// </summary>
    private void MostraAnteprimaListaScelta(string titolo, string testo, JObject lista,
        GameObject gameObjectListaScelta)
    {
        // Plays the button sound for the click.
        bottoni.Play();
        // Restores the previously chosen entry: it can be clicked again and its marker image,
        // child 2, is hidden.
        if (listaSelezionata != null)
        {
            listaSelezionata.GetComponent<Button>().enabled = true;
            listaSelezionata.GetChild(2).GetComponent<Image>().enabled = false;
        }

        // The new entry's button is disabled, so clicking the already-selected list again does
        // nothing.
        gameObjectListaScelta.GetComponent<Button>().enabled = false;
        gameObjectListaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;
        titoloListaSelezionata.text = titolo;
        anteprimaListaSelezionata.text = testo;
        // Rebuilds the preview layout at once, so its size fits the new text in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaListaSelezionata.GetComponent<RectTransform>());
        listaSelezionata = gameObjectListaScelta.transform;
        // The delete panel stays hidden until a list is chosen. The first choice shows it and
        // hides the "no list" message.
        if (!buttonEliminaLista.transform.parent.gameObject.activeSelf)
        {
            buttonEliminaLista.transform.parent.gameObject.SetActive(true);
            messaggioNessunaLista.SetActive(false);
        }

        listaCaricata = lista;
    }

    /// <summary>
    /// Deletes the selected list on the server, then removes its entry and resets the preview. It
    /// needs listaSelezionata to be set, because its name is the list id.
    /// </summary>
    private IEnumerator EliminaLista()
    {
        var connected = false;
        // The callback sets connected only on true, so a missing or false answer counts as
        // offline.
        yield return StartCoroutine(VerificaConnessioneInternet(isConnected =>
        {
            if (isConnected) connected = true;
        }));
        if (!connected)
        {
            MostraToast("Errore di rete");
        }
        else
        {
            // The loading overlay stays up during the request and is hidden in both the success
            // and failure cases.
            caricamento.SetActive(true);
            var client =
                new RestClient("https://api.example/ted-mobile/lista/" + listaSelezionata.name);
            // DELETE on the list's URL, authorised with the stored token as a Bearer value.
            var request = new RestRequest("", Method.Delete);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("x-app-ted", "");
            request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));
            request.AddParameter("lista_id", listaSelezionata.name);
            RestResponse response = null;
            // The request runs on a thread-pool task while the coroutine yields. The frame loop
            // keeps running, and response is written from that task.
            var routineTask = System.Threading.Tasks.Task.Run(async () =>
            {
                var responses = await client.ExecuteAsync(request);

                response = responses;
            });
            // Polled once per frame. Once the task is complete, response has been assigned.
            yield return new WaitUntil(() => routineTask.IsCompleted);
            if (response.IsSuccessful)
            {
                // Destroy takes effect at the end of the frame, so the fields are reset only after
                // that.
                Destroy(listaSelezionata.gameObject);
                yield return new WaitForEndOfFrame();
                titoloListaSelezionata.text = "";
                anteprimaListaSelezionata.text = "";
                // Clearing the selection means the next MostraAnteprimaListaScelta has no previous
                // entry to restore.
                listaSelezionata = null;
                buttonEliminaLista.transform.parent.gameObject.SetActive(false);
                messaggioNessunaLista.SetActive(true);
                // Closes the confirmation popup through the normal close path, which also lifts
                // the dimming.
                StartCoroutine(WaitChiudi());
            }
            else
            {
                var error = "Eliminazione lista fallita";
                // A 401 status gets its own message. Any other failure shows the generic one.
                if (response.StatusCode.ToString() == "Unauthorized") error = "Sessione scaduta, Logout.";
                MostraToast(error);
            }

            caricamento.SetActive(false);
        }
    }
}
