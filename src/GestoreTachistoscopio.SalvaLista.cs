/*
 * Lets the user save or delete word lists for the selected patient through a remote REST service,
 * and keeps the on-screen list panel in step with the server. Both network coroutines first run
 * VerificaConnessioneInternet and stop with a toast when it reports no connection. They then show
 * the `caricamento` spinner and run the RestSharp call on a thread-pool task, which the coroutine
 * polls each frame. Only after that does it touch Unity objects on the main thread. Saved list
 * entries are named with the server id, and EliminaLista uses that name in its URL. MostraToast
 * logs the user out when given the session-expired message that both coroutines produce on a 401.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;
using TMPro;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// The explicit cast keeps only the low 32 bits of the tick count as the seed, in an unchecked
    /// context.
    /// </summary>
    private System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);

    // ACCURATEZZA
    private List<bool> listaAccuratezza = new List<bool>();
    private List<Tabella.Coppia> listaDoppie = new List<Tabella.Coppia>();
    private List<Tabella.Coppia> listaFonemi = new List<Tabella.Coppia>();
    private String modalità = "Crea";

    private IEnumerator EliminaLista()
    {
        // `connected` is set only inside the callback, which runs before the nested coroutine
        // ends, so it is final once the yield returns.
        bool connected = false;
        // Controlla connessione internet
        yield return StartCoroutine(VerificaConnessioneInternet((isConnected) =>
        {
            if (isConnected)
            {
                connected = true;
            }
        }));
        if (!connected)
        {
            MostraToast("Errore di rete");
            yield break;
        }

        caricamento.SetActive(true);

        // The selected list's GameObject name is the server id that SalvaLista assigns from the
        // save response.
        var client = new RestClient("https://apps.tachi.example/ted-mobile/lista/" + listaSelezionata.name);
        var request = new RestRequest("", Method.Delete);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));
        request.AddParameter("lista_id", listaSelezionata.name);

        RestResponse response = null;
        // The request runs off the main thread and only assigns `response`; the coroutine reads it
        // only after the task completes.
        Task t = Task.Run(async () => response = await client.ExecuteAsync(request));

        yield return new WaitUntil(() => t.IsCompleted);

        if (response.IsSuccessful)
        {
            // Unity destroys objects after the current update, so the end-of-frame wait lets the
            // entry disappear before the panel is reset.
            Destroy(listaSelezionata.gameObject);
            yield return new WaitForEndOfFrame();

            titoloListaSelezionata.text = "";
            anteprimaListaSelezionata.text = "";
            // Clearing the selection keeps DeselezionaLista and other callers from reaching the
            // destroyed entry.
            listaSelezionata = null;
            buttonEliminaLista.transform.parent.gameObject.SetActive(false);
            messaggioNessunaLista.SetActive(true);
            StartCoroutine(WaitChiudi());

        }
        else
        {
            string messaggio = "Eliminazione lista fallita";
            // Compares the enum name, so a 401 gives "Unauthorized"; the message text must match
            // the one MostraToast checks to trigger LogOut.
            if (response.StatusCode.ToString() == "Unauthorized")
            {
                messaggio = "Sessione scaduta, Logout.";
            }
            MostraToast(messaggio);
        }
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Validates the name, checks the connection, then builds and posts the list and its filter
    /// settings. On success it adds a new selectable entry under `contentListePaziente`.
    /// </summary>
    private IEnumerator SalvaLista()
    {
        bool connected;

        yield return new WaitForSeconds(0.05f);
        // The name field is child 3 of the popup, read here and again below. An empty name and
        // names under three characters are rejected: "ab" fails, "abc" passes.
        if (string.IsNullOrEmpty(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text))
        {
            MostraToast("Compila il campo nome");
            yield break;
        }
        else if (PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text.Length < 3)
        {
            MostraToast("Il nome deve essere lungo almeno tre caratteri");
            yield break;
        }

        // Controlla connessione internet
        connected = false;
        yield return StartCoroutine(VerificaConnessioneInternet((isConnected) =>
        {
            if (isConnected)
            {
                connected = true;
            }
        }));
        if (!connected)
        {
            MostraToast("Errore di rete");
            yield break;
        }

        List<string> campoDx = new List<string>();
        List<string> campoSx = new List<string>();

        List<string> listaDaSalvare = new List<string>();

        // The count of displayed items drives every loop below. Each source list must therefore
        // hold at least `childCount` entries.
        if (contenitoreParole.childCount > 0)
        {
            // Blocks input on the Avanti canvas while saving. Every later exit re-enables it: the
            // duplicate-name return and the end of this branch.
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
            // The content dropdown index selects the source: 0 words, 1 pairs, 2 syllables, 3
            // non-words.
            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    listaDaSalvare.Add(lista[i].parola);
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Each pair adds its first then its second element, so pairs (a,b),(c,d) give "a b
                // c d".
                campoDx = listaCoppia.Select(x => x.prima).ToList();
                campoSx = listaCoppia.Select(x => x.seconda).ToList();
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    listaDaSalvare.Add(campoDx[i]);
                    listaDaSalvare.Add(campoSx[i]);
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
            {
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    listaDaSalvare.Add(listaSillabe[i].sillaba);
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    listaDaSalvare.Add(listaNonParole[i]);
                }
            }

            // Checked against the lists already shown, before the spinner appears and any request
            // is made.
            if(NomeListaGiàEsistente())
            {
                MostraToast("Hai già salvato una lista con questo nome");
                ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
                yield break;
            }

            caricamento.SetActive(true);

            var client = new RestClient("https://apps.tachi.example/ted-mobile/paziente/" + GestoreInterfaccia.idStudenteSelezionato + "/lista");
            var request = new RestRequest("", Method.Post);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("x-app-ted", "");
            request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));

            // Values are inserted verbatim into JSON text and items are joined by single spaces.
            // Each optional block below must end with ",\n", because only `paziente_id` closes the
            // object.
            string body = "{\n" +
                          "    \"nome\": \"" + PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text + "\",\n" +
                          "    \"contenuto\": \"" + contenutoDellaLista.GetComponentInChildren<Dropdown>().options[contenutoDellaLista.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                          "    \"elenco\": \"" + string.Join(" ", listaDaSalvare) + "\",\n";
            // Campi specifici
            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                // Accuratezza lessicale
                body += "    \"frequenza\": \"" + campoFrequenza.GetComponentInChildren<Dropdown>().options[campoFrequenza.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                        "    \"classe_grammaticale\": \"" + campoClasseGrammaticale.GetComponentInChildren<Dropdown>().options[campoClasseGrammaticale.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                        "    \"sillaba_accentata\": \"" + campoSillabaAccentata.GetComponentInChildren<Dropdown>().options[campoSillabaAccentata.GetComponentInChildren<Dropdown>().value].text + "\",\n" +
                        "    \"min_sillabe\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n" +
                        "    \"max_sillabe\": \"" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n";
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Accuratezza fonologica
                if (campoDoppieFonemi.GetComponentInChildren<Dropdown>().value == 0)
                {
                    // For doubles, the structure string is the text under child 2 next to the
                    // dropdown.
                    body += "    \"tipo_struttura\": \"Doppie\",\n";
                    body += "    \"stringa_struttura\": \"" + campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text + "\",\n";
                }
                else
                {
                    body += "    \"tipo_struttura\": \"Fonemi\",\n";
                    // For phonemes, two input fields are joined with a slash, e.g. "p" and "b"
                    // give "p/b".
                    body += "    \"stringa_struttura\": \"" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text + "/" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text + "\",\n";
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                // Non-words send the syllable range as lexical lists do; syllable lists (index 2)
                // add no extra fields.
                body += "    \"min_sillabe\": \"" + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n" +
                        "    \"max_sillabe\": \"" + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + "\",\n";
            }

            body += "    \"paziente_id\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\"\n" +
                    "}";

            // Sent as the raw request body with content type application/json.
            request.AddParameter("application/json", body, ParameterType.RequestBody);

            RestResponse response = null;
            Task t = Task.Run(async () => response = await client.ExecuteAsync(request));

            yield return new WaitUntil(() => t.IsCompleted);

            if (response.IsSuccessful)
            {
                // The response's `Lista.id` becomes the new entry's name, which EliminaLista later
                // sends to the server.
                JObject json_response = JObject.Parse(response.Content);

                caricamento.SetActive(false);
                PopUpSalvaLista.SetActive(false);
                ButtonSalva.SetActive(false);
                StartCoroutine(ApriPopup("Operazione completata", "La tua lista è stata salvata correttamente con il nome <color=#FF9203>" + PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text + "</color>.", true));

                GameObject nuovaLista = GameObject.Instantiate(PrefabLista);
                nuovaLista.name = json_response["Lista"]["id"].ToString();

                nuovaLista.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text;
                // The listener reads the name field when clicked, not at save time. The preview
                // shows one item per line, e.g. "cane gatto" becomes "cane\ngatto". The sent body
                // is re-parsed into a JObject for the preview.
                nuovaLista.GetComponent<Button>().onClick.AddListener(() => MostraAnteprimaListaScelta(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text,
                    string.Join(" ", listaDaSalvare).Replace(' ', '\n'), JObject.Parse(body), nuovaLista));
                
                // After reparenting, the local scale is reset to one so the entry keeps its prefab
                // size inside the scroll content.
                nuovaLista.transform.SetParent(contentListePaziente);
                nuovaLista.transform.localScale = Vector3.one;
            }
            else
            {
                caricamento.SetActive(false);
                string messaggio = "Salvataggio lista fallita";
                if (response.StatusCode.ToString() == "Unauthorized")
                {
                    messaggio = "Sessione scaduta, Logout.";
                }
                MostraToast(messaggio);
            }
            // Reached after both success and failure, so the canvas never stays blocked after a
            // response.
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
        }
        else
        {
            // With no items, nothing is sent and the popup is replaced by a warning.
            PopUpSalvaLista.SetActive(false);
            StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
        }
    }

    /// <summary>
    /// Exact, case-sensitive match of the name field against each entry's title text (child 1, then
    /// child 0).
    /// </summary>
    private bool NomeListaGiàEsistente()
    {
        string nomeLista = PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text;

        foreach (Transform child in contentListePaziente)
        {
            if (child.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text == nomeLista)
            {
                return true;
            }
        }

        return false;
    }

    public void PlayAudioButton()
    {
        bottoni.Play();
    }


    /// <summary>
    /// Requires a current selection. It restores the entry's button, hides its highlight image
    /// (child 2) and shows the "no list" message.
    /// </summary>
    private void DeselezionaLista()
    {
        titoloListaSelezionata.text = "";
        anteprimaListaSelezionata.text = "";

        listaSelezionata.GetComponent<Button>().enabled = true;
        listaSelezionata.GetChild(2).GetComponent<Image>().enabled = false;

        listaSelezionata = null;

        buttonEliminaLista.transform.parent.gameObject.SetActive(false);
        messaggioNessunaLista.SetActive(true);
    }

    /// <summary>
    /// The callback is invoked exactly once on every path. If the device reports no reachability,
    /// it gets false with no request. Otherwise it gets true only if a request to a fixed host
    /// finishes without error.
    /// </summary>
    private IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }
        else
        {
            // No download handler is attached, so only the error state of the request is used.
            UnityWebRequest request = new UnityWebRequest("https://edu.tachi.example");
            yield return request.SendWebRequest();
            if (request.error != null)
            {
                action(false);
            }
            else
            {
                action(true);
            }
        }
    }

    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        // Rewinding the clip lets a new toast restart the animation even while a previous one is
        // playing.
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
        // Exact text match; any change to the session-expired message in the callers must be
        // mirrored here.
        if(messaggio == "Sessione scaduta, Logout.")
        {
            LogOut();
        }
    }

    float timer = 0.02f;

    Vector2 posizioneBarraMostraLista = new Vector2(0, 1);
    float vecchiaposizione = -1;

    /// <summary>
    /// Lowercases only the typed prefix, so a field "CA" matches "casa" but not "Casa".
    /// </summary>
    bool SillabaIniziaCon(Sillabe.Riga x)
    {
        return x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower());
    }
}
