/*
 * Sends AI requests as JSON POSTs to one proxy endpoint, either to generate learning material or
 * to suggest keywords for a concept map. Both public methods build a payload and hand it to a
 * shared sender. The sender adds the user id and authenticates with the token, both read from
 * PlayerPrefs. It returns a pair in which exactly one of reply and error message is non-null.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

// Client HTTPS verso il proxy AI EDUard. La chiave OpenAI non compare mai nell'app: il
// server valida sessione, PIN salvato e limite giornaliero prima di chiamare OpenAI.
public static class AIProxyClient
{
    private const string EndpointUrl = "https://ai-proxy.example/app/ai-chat.php";
    private const int TimeoutSeconds = 90;

    /// <summary>
    /// Returns the sender's pair unchanged, so callers receive the error text on failure.
    /// </summary>
    public static Task<(string risposta, string errore)> GeneraMaterialeAsync(string prompt, string pin) => InviaRichiestaAsync(new JObject
    {
        ["purpose"] = "learning_material",
        ["prompt"] = prompt,
        ["pin"] = pin
    });

    public static async Task<string> SuggerisciParoleChiaveAsync(string materia, string scuola, string argomento)
    {
        // The error is discarded, so any failure reaches the caller as a null result.
        var (risposta, _) = await InviaRichiestaAsync(new JObject
        {
            ["purpose"] = "concept_map",
            ["subject"] = materia,
            ["school"] = scuola,
            ["topic"] = argomento
        });
        return risposta;
    }

    private static async Task<(string risposta, string errore)> InviaRichiestaAsync(JObject payload)
    {
        string token = PlayerPrefs.GetString("token", string.Empty);
        string userId = PlayerPrefs.GetString("idUtente", string.Empty);
        // If either stored value is missing, nothing is sent and a re-login message is returned.
        if (string.IsNullOrWhiteSpace(token) || string.IsNullOrWhiteSpace(userId))
        {
            return (null, "Accedi di nuovo per utilizzare la generazione AI.");
        }

        try
        {
            // Mutates the caller's payload object before serialising it compactly as UTF-8.
            payload["user_id"] = userId;
            byte[] body = Encoding.UTF8.GetBytes(payload.ToString(Formatting.None));
            using var request = new UnityWebRequest(EndpointUrl, UnityWebRequest.kHttpVerbPOST)
            {
                uploadHandler = new UploadHandlerRaw(body),
                downloadHandler = new DownloadHandlerBuffer(),
                timeout = TimeoutSeconds,
                redirectLimit = 0
            };
            request.SetRequestHeader("Content-Type", "application/json");
            // The token is sent as the raw header value, with no scheme prefix.
            request.SetRequestHeader("Authorization", token);

            var operation = request.SendWebRequest();
            // Polls every 100 ms until the request finishes, including when the 90-second timeout
            // ends it.
            while (!operation.isDone)
            {
                await Task.Delay(100);
            }

            // Only connection errors get the network message; HTTP errors fall through so that the
            // server's JSON error can be shown.
            if (request.result == UnityWebRequest.Result.ConnectionError)
            {
                return (null, "Errore di connessione. Controlla la rete e riprova.");
            }

            string responseText = request.downloadHandler.text;
            if (!string.IsNullOrWhiteSpace(responseText))
            {
                var json = JObject.Parse(responseText);
                // Content is used only when the transport succeeded and "ok" is true; an empty
                // content falls through to the error field.
                if (request.result == UnityWebRequest.Result.Success && json.Value<bool>("ok"))
                {
                    string risposta = (string)json["content"];
                    if (!string.IsNullOrWhiteSpace(risposta)) return (risposta, null);
                }
                string errore = (string)json["error"];
                if (!string.IsNullOrWhiteSpace(errore)) return (null, errore);
            }
        }
        catch (Exception exception)
        {
            // A parse failure or any other exception logs only its type name and then falls
            // through to the generic message.
            Debug.LogWarning($"[AIProxyClient] Richiesta non completata: {exception.GetType().Name}");
        }
        // Reached on exceptions, on empty bodies, or on JSON with neither usable content nor an
        // error.
        return (null, "Impossibile generare il contenuto. Riprova più tardi.");
    }
}
