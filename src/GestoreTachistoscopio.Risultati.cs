/*
 * Sends the results of a finished tachistoscope session to a REST service in two steps, then shows
 * a results popup. PostTE builds a JSON description of the exercise, either from the on-screen
 * dropdowns and fields ("Crea") or from the loaded JObject listaCaricata ("Carica"). It posts that
 * description and passes the "id" from the reply to PostDE, which posts one entry per shown item
 * to a URL built from that id. When PostDE succeeds it starts MostraRisultati, which works out
 * time and correct count, starts a scene change and fills PopUp. A failed post hands a fresh copy
 * of itself to ApriPopupRiprova, so the user can retry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RestSharp;
using System;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// The body is built by plain string concatenation, and every value, numbers and booleans
    /// included, is written as a quoted JSON string.
    /// </summary>
    private IEnumerator PostTE()
    {
        // The loading indicator stays visible through PostDE on success; here it is hidden only on
        // failure.
        caricamento.SetActive(true);

        var client = new RestClient("https://apps.tachi.example/ted/edu/tachi/esercizio");
        var request = new RestRequest("", Method.Post);

        request.AddHeader("Content-Type", "application/json");
        // The app key comes from GestoreInterfaccia.keyServer and the authorization value from the
        // "token" PlayerPrefs entry, which reads as an empty string if it was never stored.
        request.AddHeader("x-app-ted", GestoreInterfaccia.keyServer);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        // Every field line added by the branches below must end with a comma, because the shared
        // tail at the end writes the last field without one and then closes the object.
        string postData = "{\n";
        postData += "    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n" +
                    "    \"quantita\": \"" + listaDaMostrare.Count.ToString() + "\",\n";
        
        // In "Crea" mode the index of the content dropdown picks the extra fields: 0 adds word
        // filters, 1 adds pair structure, 3 adds only the syllable range, and 2 adds nothing
        // beyond "contenuto".
        if (modalità == "Crea")
        {
            postData += "    \"contenuto\": \"" + contenutoDellaLista.GetComponentInChildren<Dropdown>().options[contenutoDellaLista.GetComponentInChildren<Dropdown>().value].text + "\",\n";

            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                postData += "    \"frequenza\": \"" + campoFrequenza.GetComponentInChildren<Dropdown>().options[campoFrequenza.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                            "    \"classeGrammaticale\": \"" + campoClasseGrammaticale.GetComponentInChildren<Dropdown>().options[campoClasseGrammaticale.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                            "    \"sillabaAccentata\": \"" + campoSillabaAccentata.GetComponentInChildren<Dropdown>().options[campoSillabaAccentata.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                            "    \"minSillabe\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n" +
                            "    \"maxSillabe\": \"" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n";
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Index 0 of this dropdown sends "Doppie" with the text under sibling 2. Any other
                // index sends "Fonemi" with the two input fields of sibling 3 joined by a slash,
                // so "p" and "b" become "p/b".
                if (campoDoppieFonemi.GetComponentInChildren<Dropdown>().value == 0)
                {
                    postData += "    \"tipoStruttura\": \"Doppie\",\n";
                    postData += "    \"stringaStruttura\": \"" + campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text + "\",\n";
                }
                else
                {
                    postData += "    \"tipoStruttura\": \"Fonemi\",\n";
                    postData += "    \"stringaStruttura\": \"" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text + "/" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text + "\",\n";
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                postData += "    \"minSillabe\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n" +
                            "    \"maxSillabe\": \"" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n";
            }
        }
        else if (modalità == "Carica")
        {
            // "contenuto" must exist in the loaded list, since ToString is called on it directly.
            // The other keys use ?., so a missing key becomes an empty string in the body.
            string contenuto = listaCaricata["contenuto"].ToString();
            
            postData += "    \"contenuto\": \"" + contenuto + "\",\n";

            if (contenuto == "Parole")
            {
                postData += "    \"frequenza\": \"" + listaCaricata["frequenza"]?.ToString() + "\",\n" +
                            "    \"classeGrammaticale\": \"" + listaCaricata["classe_grammaticale"]?.ToString() + "\",\n" +
                            "    \"sillabaAccentata\": \"" + listaCaricata["sillaba_accentata"]?.ToString() + "\",\n" +
                            "    \"inizialeParola\": \"" + campoInizialeDelleParole.GetComponentInChildren<Text>().text + "\",\n" +
                            "    \"minSillabe\": \"" + listaCaricata["min_sillabe"]?.ToString() + "\",\n" +
                            "    \"maxSillabe\": \"" + listaCaricata["max_sillabe"]?.ToString() + "\",\n";
            }
            else if (contenuto == "Coppie minime")
            {
                postData += "    \"tipoStruttura\": \"" + listaCaricata["tipo_struttura"]?.ToString()+ "\",\n" +
                            "    \"stringaStruttura\": \"" + listaCaricata["stringa_struttura"]?.ToString() + "\",\n";
            }
            else if (contenuto == "Non parole")
            {
                postData += "    \"minSillabe\": \"" + listaCaricata["min_sillabe"]?.ToString() + "\",\n" +
                            "    \"maxSillabe\": \"" + listaCaricata["max_sillabe"]?.ToString() + "\",\n";
            }
        }

        // Shared tail for both modes. The booleans come from bool.ToString, so they are sent as
        // "True" or "False" with a capital letter.
        postData += "    \"tempo\": \"" + campoTempo.GetChild(1).GetComponent<InputField>().text + "\",\n" +
                    "    \"intertempo\": \"" + campoIntertempo.GetChild(1).GetComponent<InputField>().text + "\",\n" +
                    "    \"presentazione\": \"" + DropdownModalitàPresentazione.options[DropdownModalitàPresentazione.value].text + "\",\n" +
                    "    \"metronomoAbilitato\": \"" + (DropdownMetronomo.value == 1).ToString() + "\",\n" +
                    "    \"quantita\": \"" + listaDaMostrare.Count.ToString() + "\",\n" +
                    "    \"grafia\": \"" + campoGrafia.GetComponent<Dropdown>().options[campoGrafia.GetComponent<Dropdown>().value].text + "\",\n" +
                    "    \"prestimoloAbilitato\": \"" + (DropdownPrestimolo.value == 1).ToString() + "\",\n" +
                    "    \"verifica\": \"" + (campoModalitàVerifica.GetComponent<Dropdown>().value == 1).ToString() + "\"\n" +
                    "}";

        Debug.Log(postData);

        // The prebuilt string becomes the raw request body with an application/json content type.
        request.AddParameter("application/json", postData, ParameterType.RequestBody);

        RestResponse response = null;
        // The request runs on a thread-pool task so the main thread keeps rendering. WaitUntil
        // checks IsCompleted once per frame, and response is read only after that.
        var restCall = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => restCall.IsCompleted); // wait until background task ends

        Debug.Log(response.Content);

        if (response.IsSuccessful)
        {
            // The reply is parsed as a JSON object, and its "id" becomes the path segment of the
            // data post.
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // Calling PostTE() creates a new enumerator, so a retry rebuilds the body from the
            // current UI state.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    /// <summary>
    /// Shows the retry popup and makes its button (child 2) hide the popup and start the coroutine
    /// it was given. Listeners are cleared first so that repeated failures do not pile up handlers,
    /// each of which would start another post.
    /// </summary>
    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { popUpRiprova.SetActive(false); StartCoroutine(coroutinePost); });

        // The short delay comes before the background is darkened and the popup is shown.
        yield return new WaitForSeconds(0.05f);

        ScurisciSfondo.Attiva(true);
        popUpRiprova.SetActive(true);
    }

    private IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);

        // The exercise id returned by PostTE is embedded in the path, followed by "/new".
        var client = new RestClient("https://apps.tachi.example/ted/edu/tachi/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);

        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", GestoreInterfaccia.keyServer);

        RestResponse response = null;

        // Builds a JSON array with one object per entry of listaDaMostrare. With three items,
        // objects 0 and 1 end in "}," and object 2 ends in "}".
        string postData = "  [\n";

        for (int i = 0; i < listaDaMostrare.Count; i++)
        {
            postData += "    {\n";

            if (modalità == "Crea")
            {
                if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
                {
                    // The syllable count comes from the row of GestoreInterfaccia.tabella whose
                    // parola equals the item. If no row matches, Find yields null and reading
                    // numero_sillabe throws.
                    postData += "    \"numSillabe\": \"" + GestoreInterfaccia.tabella.GetRowList().Find(x => (x.parola == listaDaMostrare[i])).numero_sillabe + "\",\n";
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
                {
                    // For double-consonant pairs, even indices are looked up by the word without
                    // the double and odd indices by the full word, so the list is taken to
                    // alternate the two forms of each pair; both words of a phoneme pair are
                    // words of the table. A failed Find returns null, and reading numero_sillabe
                    // would then throw.
                    postData += "    \"numSillabe\": \"" + ((i % 2 == 0 && campoDoppieFonemi.value == 0) ? GestoreInterfaccia.tabella.GetRowList().Find(x => (x.senza_doppia == listaDaMostrare[i])).numero_sillabe : GestoreInterfaccia.tabella.GetRowList().Find(x => (x.parola == listaDaMostrare[i])).numero_sillabe) + "\",\n";
                }
                else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
                {
                    // Dropdown index 2 sends a fixed count of 1 per item. Index 3 in "Crea", and
                    // content other than "Sillabe" or "Parole" in "Carica", send no numSillabe at
                    // all.
                    postData += "    \"numSillabe\": \"1\",\n";
                }
            }
            else if (modalità == "Carica")
            {
                if (listaCaricata["contenuto"].ToString() == "Sillabe")
                {
                    postData += "    \"numSillabe\": \"1\",\n";
                }
                else if (listaCaricata["contenuto"].ToString() == "Parole")
                {
                    postData += "    \"numSillabe\": \"" + GestoreInterfaccia.tabella.GetRowList().Find(x => (x.parola == listaDaMostrare[i])).numero_sillabe + "\",\n";
                }
            }

            // Accuracy is added only when verification is on. listaAccuratezza is indexed with the
            // same i, so it needs at least as many entries as listaDaMostrare.
            if (campoModalitàVerifica.GetComponent<Dropdown>().value == 1)
            {
                postData += "    \"accuratezza\": \"" + listaAccuratezza[i].ToString() + "\",\n";
            }

            postData += "    \"parola\": \"" + listaDaMostrare[i] + "\"\n" +
                        "    }" + ((i != listaDaMostrare.Count - 1) ? "," : "") + "\n";
        }
        postData += "  ]";

        Debug.Log(postData);

        request.AddParameter("application/json", postData, ParameterType.RequestBody);

        var restCall = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => restCall.IsCompleted); // wait until background task ends
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            // On success both overlays are hidden before the results are shown.
            popUpRiprova.SetActive(false);
            caricamento.SetActive(false);
            StartCoroutine(MostraRisultati());
        }
        else
        {
            caricamento.SetActive(false);
            // A retry runs PostDE again with the same idTE, so the exercise is not posted a second
            // time.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    /// <summary>
    /// Computes the correct count and total time, starts the scene change, fills PopUp and shows it
    /// after 0.2 seconds.
    /// </summary>
    private IEnumerator MostraRisultati()
    {
        float tempoTotale;
        float aggiuntivoPrestimolo = 0f;
        int corretti;

        // The correct count is clamped at zero. With 10 items and 3 errors it is 7; with 4 items
        // and 6 errors it is 0.
        if (listaDaMostrare.Count > errati)
        {
            corretti = listaDaMostrare.Count - errati;
        }
        else
        {
            corretti = 0;
        }

        if (DropdownPrestimolo.value == 1)
        {
            aggiuntivoPrestimolo = 500f;
        }

        // In automatic mode each item takes intertempo plus tempo, plus 500 when the prestimulus
        // is on. For example, tempo 300 and intertempo 200 with the prestimulus on over 10 items
        // gives (200+300+500)*10 = 10000.
        if (DropdownModalitàPresentazione.value == 0) // Presentazione automatica
        {
            tempoTotale = (intertempo + tempo + aggiuntivoPrestimolo) * listaDaMostrare.Count;
        }
        else // Presentazione manuale
        {
            // In manual mode the recorded tempoModalitàManuale is multiplied by 1000, rounded, and
            // shown with the ms label.
            tempoTotale = (float)Math.Round(tempoModalitàManuale * 1000);
        }

        // The scene coroutine is started before the popup text is set, so the two run alongside
        // each other. ApriScenaFiltri is started by its name string.
        if (modalità == "Crea")
            StartCoroutine("ApriScenaFiltri");
        else if (modalità == "Carica")
            StartCoroutine(ApriScenaMenu());
        
        PopUp.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = "Risultati";
        PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        // With verification off (0) the popup shows only time and item count; with verification on
        // (1) it also shows the correct count.
        if (campoModalitàVerifica.GetComponent<Dropdown>().value == 0)
        {
            PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Segna i risultati\n<color=#FF9203>Tempo impiegato:</color> " + tempoTotale.ToString() + "ms\n<color=#FF9203>Numero di parole:</color> " + listaDaMostrare.Count.ToString();
        }
        else if (campoModalitàVerifica.GetComponent<Dropdown>().value == 1)
        {
            PopUp.transform.GetChild(1).gameObject.GetComponent<Text>().text = "Segna i risultati\n<color=#FF9203>Tempo impiegato:</color> " + tempoTotale.ToString() + "ms\n<color=#FF9203>Numero di parole:</color> " + listaDaMostrare.Count.ToString() + "\n<color=#FF9203>Corrette:</color> " + corretti.ToString();
        }

        yield return new WaitForSeconds(0.2f);

        PopUp.SetActive(true);
    }

    /// <summary>
    /// Shows an info popup about choosing an orthographic structure. Only content indices 0 (words)
    /// and 3 (non-words) set new text; any other index leaves the popup's previous text in place.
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
