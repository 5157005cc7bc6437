/*
 * Uploads the results of a finished exercise session in two chained requests and then shows a
 * summary popup. PostTE posts the exercise header, which holds the student, the item count, the
 * chosen filters, the writing style and the task. On success it hands the returned id to PostDE,
 * which posts one record per shown item. Either step that fails hides the loading overlay and
 * opens a retry popup whose button restarts that same step. Both steps read shared fields of the
 * partial class: the mode string, the shown list and the parallel per-item result lists. A
 * separate coroutine fills the same popup with guidance text for the orthographic-structure
 * option.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using Newtonsoft.Json.Linq;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Builds the JSON body by string concatenation, so every value, numbers such as quantita
    /// included, is sent as a JSON string.
    /// </summary>
    IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.scribis-service.example/ted/edu/scribis/esercizio");
        var request = new RestRequest() { Method = Method.Post };
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        string body = "{\n";
        body += "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n" +
               "    \"quantita\": \"" + listaDaMostrare.Count.ToString() + "\",\n";

        // Filter fields are added only in Crea mode; in any other mode the body carries just
        // userId, quantita, grafia and compito.
        if (modalità == "Crea")
        {
            body += "    \"contenuto\": \"" + contenutoDellaLista.GetComponentInChildren<Dropdown>().options[contenutoDellaLista.GetComponentInChildren<Dropdown>().value].text + "\",\n";
            // Content index 0 sends the full word filter set, 1 sends a spelling structure and 3
            // sends only the syllable range; any other index adds nothing here.
            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                body +=
                    "    \"classeGrammaticale\": \"" + campoClasseGrammaticale.GetComponentInChildren<Dropdown>().options[campoClasseGrammaticale.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                    "    \"sillabaAccentata\": \"" + campoAccento.GetComponentInChildren<Dropdown>().options[campoAccento.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                    "    \"inizialeParola\": \"" + campoInizialeDelleParole.GetComponentInChildren<Text>().text + "\",\n" +
                    "    \"minSillabe\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n" +
                    "    \"maxSillabe\": \"" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n";
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Index 0 here means double letters, read from the text under child 2; any other
                // index means phonemes, built from two InputFields under child 3 joined by a
                // slash, so "a" and "b" give "a/b".
                if (campoDoppieFonemi.GetComponentInChildren<Dropdown>().value == 0)
                {
                    body += "    \"tipoStruttura\": \"Doppie\",\n";
                    body +=
                        "    \"stringaStruttura\": \"" + campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text + "\",\n";
                }
                else
                {
                    body += "    \"tipoStruttura\": \"Fonemi\",\n";
                    body +=
                        "    \"stringaStruttura\": \"" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text + "/" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text + "\",\n";
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                body +=
                        "    \"minSillabe\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n" +
                        "    \"maxSillabe\": \"" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n";
            }
        }
        // compito has no trailing comma, so the object ends correctly whichever branch ran above.
        body += "    \"grafia\": \"" + campoGrafia.GetComponent<Dropdown>().options[campoGrafia.GetComponent<Dropdown>().value].text + "\",\n" +
                "    \"compito\": \"" + DropdownCompito.options[DropdownCompito.value].text + "\"\n" +
                 "}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse response = null;
        // ExecuteAsync runs on a thread-pool task while the coroutine checks for completion each
        // frame, so the main thread is not blocked and response is read only after the task
        // finishes.
        var t = System.Threading.Tasks.Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            // The id field of the success response becomes part of the URL for the per-item
            // upload.
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // PostTE() creates a fresh enumerator, so a retry rebuilds the body from the current
            // UI state.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // The same button serves both retry steps, so old listeners are cleared first; otherwise
        // one press would also restart earlier failed requests.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }

    IEnumerator PostDE(string idTE) { 
        caricamento.SetActive(true);
        // The exercise id returned by PostTE is embedded in the path.
        string url = "https://apps.scribis-service.example/ted/edu/scribis/dati/" + idTE + "/new";
        var client = new RestClient(url);
        var request = new RestRequest() { Method = Method.Post };
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");


        RestResponse response = null;

        string body = "  [\n";
        // Index i of listaOnset, listaTreazione, listaParolaProdotta and accuratezzaBody is paired
        // with listaDaMostrare[i], so those lists need at least as many entries as the shown list.
        for (int i = 0; i < listaDaMostrare.Count; i++)
        {
            body += "    {\n" +
                    "    \"parola\": \"" + listaDaMostrare[i] + "\",\n";
            // Counts are sent only for single syllables (as 1) or for words found in the table;
            // content 3 in "Crea", and any loaded content other than "Sillabe" or "Parole",
            // send no numSillabe.
            if (modalità == "Crea")
            {
                if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
                {
                    body += "    \"numSillabe\": \"1\",\n";
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value != 3)
                {
                    // The syllable count is the first row in GestoreInterfaccia.tabella whose
                    // parola exactly matches the shown item.
                    body += "    \"numSillabe\": \"" + GestoreInterfaccia.tabella.GetRowList().Find(x => x.parola == listaDaMostrare[i]).numero_sillabe + "\",\n";
                }

            }
            else if (modalità == "Carica")
            {
                if (listaCaricata["contenuto"].ToString() == "Sillabe")
                {
                    body += "    \"numSillabe\": \"1\",\n";
                }
                else if (listaCaricata["contenuto"].ToString() == "Parole")
                {
                    body += "    \"numSillabe\": \"" + GestoreInterfaccia.tabella.GetRowList().Find(x => x.parola == listaDaMostrare[i]).numero_sillabe + "\",\n";
                }
            }




            // A comma follows every element but the last; with three items, separators follow
            // elements 0 and 1 only.
            body +=
                    "    \"onset\": \"" + listaOnset[i] +
                    "\",\n    \"tr\": \"" + listaTreazione[i] +
                    "\",\n    \"parolaProdotta\": \"" + listaParolaProdotta[i] +
                    "\",\n    \"accuratezza\": \"" + accuratezzaBody[i] +
                    "\"\n    }" + (i != listaDaMostrare.Count - 1 ? "," : "" ) +
                    "\n";
        }
        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        var t = System.Threading.Tasks.Task.Run(async () => { response = await client.ExecuteAsync(request); });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            popUpRiprova.SetActive(false);
            // Crea mode goes back to the filter scene and Carica mode to the menu, with the
            // summary popup shown over it.
            if (modalità == "Crea")
            {
                StartCoroutine("ApriScenaFiltri");
            }
            else if (modalità == "Carica")
            {
                StartCoroutine(ApriScenaMenu());
            }
            PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Risultati";
            PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
            Text testo = PopUp.transform.GetChild(1).gameObject.GetComponent<Text>();
            // For example, corretti 7 and errati 3 give "Parole corrette: 7/10", and onsets of 400
            // and 600 give an average onset of 500ms.
            testo.text = "Parole corrette: " + corretti + "/" + (corretti + errati) + "\nOnset medio: " + (listaOnset.Sum() / listaOnset.Count) + "ms" +
                "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms";
            // The popup appears 0.2 seconds after the scene coroutine starts, and only then is the
            // loading overlay hidden.
            yield return new WaitForSeconds(0.2f);
            PopUp.SetActive(true);
            caricamento.SetActive(false);
        }
        else
        {
            caricamento.SetActive(false);
            // The retry keeps the same idTE, so it re-sends only the item data and does not post
            // the exercise header again.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }


    /// <summary>
    /// The message depends on content index 0 or 3; for any other index the popup's previous text
    /// is left in place, but the popup still opens.
    /// </summary>
    public IEnumerator ApriPopupStrutturaOrtografica()
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Informazioni";
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Per selezionare la struttura ortografica delle sillabe che compongono le parole seleziona un campo unico di sillabe nell’apposita sezione (es. da 3 a 3).";
        }
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Per selezionare la struttura ortografica delle non parole seleziona un campo unico di sillabe nell’apposita sezione (es. da 3 a 3).";
        }
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
}
