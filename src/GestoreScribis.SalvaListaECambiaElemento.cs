/*
 * Saves the list the user has built to a remote service and regenerates single entries of that
 * list in place. SalvaLista checks the name field, tests the connection with
 * VerificaConnessioneInternet, and rejects names already shown in contenitoreListe via
 * NomeListaGiàEsistente. It then flattens the shown items into one space-separated string, posts
 * them as JSON, and on success adds a new list button. CambiaElemento replaces one shown entry,
 * either by swapping it with a reserve item or by building a fresh non-word from the syllable
 * table. Errors go to MostraToast, which also triggers LogOut for the session-expired message.
 */
using System.Threading.Tasks;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using NativeFilePickerNamespace;
using Newtonsoft.Json.Linq;
using RestSharp;
using Unity.VisualScripting;
using TMPro;
using UnityEngine.Networking;

public partial class GestoreScribis : MonoBehaviour
{
    #region Dati Scribis
    List<Tabella.Coppia> listaDoppie = new List<Tabella.Coppia>();
    List<Tabella.Coppia> listaFonemi = new List<Tabella.Coppia>();
    #endregion

    #region Variabili
    /// <summary>
    /// Seeded with the current tick count cast to int, so separate runs get different sequences.
    /// </summary>
    System.Random rnd = new System.Random((int)DateTime.Now.Ticks);
    List<int> listaTreazione = new List<int>();
    List<int> listaOnset = new List<int>();
    string modalità = "Crea";
    private float timer = 0.02f;
    private float vecchiaposizione = -1f;
    #endregion

    /// <summary>
    /// Coroutine; the name is always read from the popup's fourth child (index 3), which must stay
    /// the InputField for every check and for the request body.
    /// </summary>
    private IEnumerator SalvaLista()
    {
        yield return new WaitForSeconds(0.05f);

        if (string.IsNullOrEmpty(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text))
        {
            MostraToast("Compila il campo nome");
            yield break;
        }

        if (PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text.Length < 3)
        {
            MostraToast("Il nome deve essere lungo almeno tre caratteri");
            yield break;
        }

        bool connected = false;
        // The callback only ever sets true, so connected stays false when the check reports no
        // connection; yielding on StartCoroutine waits for the check to finish.
        yield return StartCoroutine(VerificaConnessioneInternet((bool isConnected) => { if (isConnected) connected = true; }));

        if (!connected)
        {
            MostraToast("Errore di rete");
            yield break;
        }

        List<string> listaCoreDaSalvare = new List<string>();
        List<string> listaOnsetDaSalvare = new List<string>();

        List<string> listaDaSalvare = new List<string>();
        if (contenitoreParole.childCount > 0)
        {
            // Blocks clicks on the panel holding ButtonAvanti while saving; each later exit path
            // inside this branch turns it back on.
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;

            DateTimeOffset timeZoneDate = DateTime.Now;
            long secs = timeZoneDate.ToUnixTimeSeconds();
            string number = secs.ToString();

            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                // Iterates over the shown items (contenitoreParole.childCount), not the full list,
                // so lista must hold at least that many entries; extra entries beyond that are not
                // saved.
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    listaDaSalvare.Add(lista[i].parola);
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                // Pairs are interleaved first-then-second: pairs (a,b) and (c,d) become a, b, c,
                // d, and later "a b c d" once joined.
                listaCoreDaSalvare = listaCoppia.Select(x => x.prima).ToList();
                listaOnsetDaSalvare = listaCoppia.Select(x => x.seconda).ToList();
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    listaDaSalvare.Add(listaCoreDaSalvare[i]);
                    listaDaSalvare.Add(listaOnsetDaSalvare[i]);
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

            #region Verifica ulteriore che non ci siano liste salvate con lo stesso nome

            // Exact, case-sensitive match against the names of lists already on screen; a name
            // differing only in letter case passes.
            if (NomeListaGiàEsistente())
            {
                MostraToast("Hai già salvato una lista con questo nome");
                ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
                yield break;
            }

            #endregion

            caricamento.SetActive(true);

            #region Salvataggio Lista

            var client = new RestClient($"https://apps.ted-server.example/ted-mobile/paziente/{GestoreInterfaccia.idStudenteSelezionato}/lista");
            var request = new RestRequest("", Method.Post);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("x-app-ted", $"");
            request.AddHeader("authorization", $"Bearer {PlayerPrefs.GetString("token")}");
            // The JSON is built as text. Each optional block ends with a comma and newline, so
            // paziente_id, always appended last without a comma, closes the object; any new field
            // must follow the same pattern.
            string body = @"{
    ""nome"": """ + PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text + @""",
    ""contenuto"": """ + contenutoDellaLista.GetComponentInChildren<Dropdown>().options[contenutoDellaLista.GetComponentInChildren<Dropdown>().value].text + @""",
    ""elenco"": """ + string.Join(" ", listaDaSalvare) + @""",
";
            //Caso parola
            if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
            {
                // For words, min and max syllables are read from the label next to each stepper
                // button, sent as strings.
                body += @"    ""classe_grammaticale"": """ + campoClasseGrammaticale.GetComponentInChildren<Dropdown>().options[campoClasseGrammaticale.GetComponentInChildren<Dropdown>().value].text + @""",
    ""min_sillabe"": """ + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + @""",
    ""max_sillabe"": """ + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + @""",
";
            }

            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
            {
                if (campoDoppieFonemi.GetComponentInChildren<Dropdown>().value == 0)
                {
                    body += @"    ""tipo_struttura"": ""Doppie"",
";

                    // Doubles send the label text of the parent's third child; phonemes instead
                    // join the two input fields with a slash, so "p" and "b" give "p/b".
                    body += @"    ""stringa_struttura"": """ + campoDoppieFonemi.transform.parent.GetChild(2).GetComponentInChildren<Text>().text + @""",
";
                }
                else
                {
                    body += @"    ""tipo_struttura"": ""Fonemi"",
";

                    body += @"    ""stringa_struttura"": """ + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text + "/" + campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text + @""",
";
                }
            }
            else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
            {
                // Non-words send the syllable range but no grammatical class.
                body += @"    ""min_sillabe"": """ + valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text + @""",
    ""max_sillabe"": """ + valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text + @""",
";
            }

            body += @"    ""paziente_id"": """ + GestoreInterfaccia.idStudenteSelezionato + @"""
}";

            request.AddParameter("application/json", body, ParameterType.RequestBody);
            RestResponse response = null;
            // The request runs on a thread-pool task so the main thread keeps rendering; response
            // is only read after WaitUntil sees the task completed, polled once per frame.
            var t = Task.Run(async () =>
            {
                response = await client.ExecuteAsync(request);
            });

            yield return new WaitUntil(() => t.IsCompleted);

            if (response.IsSuccessful)
            {
                // The reply is expected to hold an object Lista with an id; that id becomes the
                // name of the new list button.
                var jsonResponse = JObject.Parse(response.Content);

                caricamento.SetActive(false);

                PopUpSalvaLista.SetActive(false);
                ButtonSalva.SetActive(false);

                StartCoroutine(ApriPopup("Operazione completata", "La tua lista è stata salvata correttamente con il nome <color=#FF9203>" + PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text + "</color>.", true));

                GameObject nuovaLista = Instantiate(PrefabLista);

                nuovaLista.name = jsonResponse["Lista"]["id"].ToString();
                nuovaLista.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text;

                // The listener reads the popup's name field when clicked, not when saved, and
                // reuses the sent body, parsed back into a JObject, as the list's details; spaces
                // in the joined entries become line breaks for the preview.
                nuovaLista.GetComponent<Button>().onClick.AddListener(() => MostraAnteprimaListaScelta(PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text, string.Join(" ", listaDaSalvare).Replace(' ', '\n'), JObject.Parse(body), nuovaLista));

                nuovaLista.transform.SetParent(contenitoreListe);
                // SetParent keeps world scale by default, which can alter the local scale under a
                // scaled canvas, so it is reset to one.
                nuovaLista.transform.localScale = Vector3.one;
            }

            else
            {
                caricamento.SetActive(false);

                string toastMessage = "Salvataggio lista fallita";

                // Compares the enum name of the HTTP status, so only a 401 maps to the session
                // message, which MostraToast then turns into a logout.
                if (response.StatusCode.ToString() == "Unauthorized")
                {
                    toastMessage = "Sessione scaduta, Logout.";
                }

                MostraToast(toastMessage);
            }

            #endregion

            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
        }

        else
        {
            PopUpSalvaLista.SetActive(false);

            // With no shown items nothing is sent; the popup closes and a warning dialog opens
            // instead.
            StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
        }
    }

    /// <summary>
    /// Returns true on the first list whose title text, at child 1 then child 0 of each entry,
    /// equals the typed name; false when the container is empty.
    /// </summary>
    private bool NomeListaGiàEsistente()
    {
        string nomeDaOttenere = PopUpSalvaLista.transform.GetChild(3).GetComponent<InputField>().text;

        foreach (Transform child in contenitoreListe)
        {
            if (child.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text == nomeDaOttenere)
            {
                return true;
            }
        }

        return false;
    }

    #region Deseleziona la Lista selezionata
    /// <summary>
    /// Requires listaSelezionata to be set. Re-enables its button and hides its highlight image,
    /// clears the preview texts, then hides the delete button's panel and shows the empty-selection
    /// message.
    /// </summary>
    private void DeselezionaLista()
    {
        listaSelezionata.GetComponent<Button>().enabled = true;
        listaSelezionata.GetChild(2).GetComponent<Image>().enabled = false;
        titoloListaSelezionata.text = "";
        anteprimaListaSelezionata.text = "";

        listaSelezionata = null;

        buttonEliminaLista.transform.parent.gameObject.SetActive(false);
        messaggioNessunaLista.SetActive(true);
    }
    #endregion

    #region Verifica che ci sia connessione
    /// <summary>
    /// Coroutine reporting through the callback exactly once. When the device reports no
    /// reachability it answers false right away without any request; otherwise any request error
    /// counts as offline.
    /// </summary>
    private IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }

        else
        {
            UnityWebRequest request = new UnityWebRequest("https://www.ted-server.example");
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
    #endregion

    /// <summary>
    /// Predicate for FindAll: the filter text is lowercased but the syllable is not, and StartsWith
    /// without options compares using the current culture.
    /// </summary>
    private bool SillabaIniziaCon(Sillabe.Riga x)
    {
        return x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower());
    }

    /// <summary>
    /// Coroutine; plays the button sound first. In word and syllable mode the shown items are the
    /// first N entries of the list, and the rest act as a reserve.
    /// </summary>
    private IEnumerator CambiaElemento(int posizione)
    {
        bottoni.Play();

        // This local WaitForSeconds hides the timer field of the same name within this method.
        WaitForSeconds timer = new WaitForSeconds(0.05f);
        yield return timer;

        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            // Acts only when the list has more items than the requested count, so the reserve is
            // never empty.
            if (lista.Count > int.Parse(numeroDiParole.GetChild(1).GetComponentInChildren<InputField>().text))
            {
                valoreNumeroDiParole = int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);

                Tabella.Riga temp = lista[posizione];
                // Picks from the reserve only: with 10 items and N = 4, scelta is 4 to 9. The swap
                // moves the replaced word into the reserve, where it can be drawn again later.
                int scelta = UnityEngine.Random.Range(lista.Count < valoreNumeroDiParole ? lista.Count : valoreNumeroDiParole, lista.Count);

                lista[posizione] = lista[scelta];
                lista[scelta] = temp;

                // Only the text of the shown item at posizione is updated; its order among
                // siblings matches the list index.
                contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = lista[posizione].parola;
            }
        }

        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        {
            // Same reserve swap as for words, applied to listaSillabe and driven by the syllable
            // count field.
            if (listaSillabe.Count > int.Parse(numeroDiSillabe.GetChild(1).GetComponentInChildren<InputField>().text))
            {
                valoreNumeroDiParole = int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);

                #region Scegli l'elemento casuale
                Sillabe.Riga temp = listaSillabe[posizione];
                int scelta = UnityEngine.Random.Range(listaSillabe.Count < valoreNumeroDiParole ? listaSillabe.Count : valoreNumeroDiParole, listaSillabe.Count);
                #endregion

                #region Swap degli elementi in mezzo alla posizione scelta
                listaSillabe[posizione] = listaSillabe[scelta];
                listaSillabe[scelta] = temp;
                #endregion

                #region Aggiornamento del testo del cookie
                contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = listaSillabe[posizione].sillaba;
                #endregion
            }
        }

        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            //Popolo le variabili
            valoreNumeroDiParole = int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // Non-words are rebuilt from scratch rather than swapped, using the full syllable
            // table and the word table as the set of strings to avoid.
            List<Sillabe.Riga> listaSillabeTutte = GestoreInterfaccia.sillaba.GetRowList().ToList();
            // Refers to the same list as listaSillabeTutte; FindAll below returns a new list, so
            // the full table is not changed by filtering.
            List<Sillabe.Riga> listaDiFiltroPerSillabeNonInclusiInParole = listaSillabeTutte;
            List<string> listaParole = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();
            List<string> listaAppoggioPerSillabeDiPartenza;


            #region Scegliere la lunghezza della sillaba
            // The maximum is exclusive here, so one is added and with values 2 and 4 the length
            // is 2, 3 or 4. When both values are equal, the result is that value.
            int lunghezza = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);
            #endregion


            //Se il campo non è vuoto filtro la lista di sillabe sulla base della prima parola
            if (!string.IsNullOrEmpty((campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower())))
            {
                // The starting-letter filter is used only for the first syllable, whatever its
                // structure. Later syllables always draw from the full table.
                listaDiFiltroPerSillabeNonInclusiInParole = listaSillabeTutte.FindAll(SillabaIniziaCon);
            }

            //Costruzione non parola partendo dalla prima sillaba
            string strutturaOrtograficaNonParola;
            // The structure for syllable k is read from child k+2 of
            // strutturaOrtograficaNonParole; the value "Tutte" allows any structure.
            string NonParola = "";
            strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text;

            #region Prima sillaba
            if (strutturaOrtograficaNonParola != "Tutte")
            {
                listaAppoggioPerSillabeDiPartenza = listaDiFiltroPerSillabeNonInclusiInParole.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();

                // Draws one syllable of the chosen structure from the possibly letter-filtered
                // list.
                NonParola = NonParola + listaAppoggioPerSillabeDiPartenza[UnityEngine.Random.Range(0, listaAppoggioPerSillabeDiPartenza.Count)];
            }
            else
            {
                NonParola = NonParola + listaDiFiltroPerSillabeNonInclusiInParole[UnityEngine.Random.Range(0, listaDiFiltroPerSillabeNonInclusiInParole.Count)].sillaba;
            }

            #endregion
            #region Terzina di sillabe (esclusa la prima)
            // With length 1 this loop does not run, so a one-syllable result is not compared with
            // the word table.
            for (int i = 1; i < lunghezza; i++)
            {
                // The check looks at the whole string built so far; while it equals a word from
                // the table, this syllable is drawn again on the prefix built before it.
                string prefisso = NonParola;
                do
                {
                    NonParola = prefisso;
                    strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(i + 2).GetChild(1).GetChild(2).GetComponent<Text>().text;
                    if (strutturaOrtograficaNonParola != "Tutte")
                    {
                        // The index bound counts the same structure filter as the list being
                        // indexed, so the pick stays in range.
                        NonParola = NonParola + listaSillabeTutte.Where(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList()[UnityEngine.Random.Range(0, listaSillabeTutte.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Count)];
                    }
                    else
                    {
                        NonParola = NonParola + listaSillabeTutte[UnityEngine.Random.Range(0, listaSillabeTutte.Count)].sillaba;
                    }
                }
                while (listaParole.Contains(NonParola));
            }
            // Replaces only this position; other non-words in listaNonParole stay as they were.
            listaNonParole[posizione] = NonParola;
            #endregion
            //Aggiorno la grafica di gioco
            contenitoreParole.GetChild(posizione).GetComponentInChildren<Text>().text = listaNonParole[posizione];
        }
    }

    #region Mostra il Toast
    /// <summary>
    /// Rewinding the animation to time 0 before Play restarts the toast even if one is still
    /// showing.
    /// </summary>
    void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();

        // This exact text is also produced by SalvaLista on a 401; changing either string breaks
        // the automatic logout.
        if (messaggio == "Sessione scaduta, Logout.")
        {
            LogOut();
        }
    }
    #endregion
}
