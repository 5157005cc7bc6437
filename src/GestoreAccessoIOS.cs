/*
 * Drives the sign-in screen. Awake wires the buttons and restores saved credentials. Login
 * validates the fields, checks connectivity, posts the credentials and stores the returned session
 * data in PlayerPrefs, then starts ScaricaStudenti, which chains into ScaricaClassi. ScaricaClassi
 * saves both lists as JSON and loads the "Interfaccia" scene once the background animation ends.
 * The idUtente and token keys written by Login are what both download coroutines read, so they
 * only work after a successful login. The same component also handles the reset request, back
 * navigation between registration steps, password visibility and toast messages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using RestSharp;
using TextSpeech;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using System.Net;

public class GestoreAccessoIOS : MonoBehaviour
{
    public Animation CaricamentoSfondo;

    public Animation Toast;

    public Toggle toggleMemorizzaCredenziali;

    public Button buttonAccedi, buttonApriDPA, buttonIndietroRegistrazione, buttonIndietroRichiediReset, occhioPasswordSignIn, occhioPassReg;

    public InputField emailSignIn, passwordSignIn, nomeReg, cognomeReg, emailReg, passReg, emailRichiediReset;

    public GameObject[] stepRegistrazione;

    public GameObject paginaLogin, paginaRichiediReset, paginaResetCompletato;

    public GameObject caricamento;

    public GameObject popUpContattaci;

    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Filled by ScaricaStudenti and read by ScaricaClassi to assign students to classes, so the
    /// student download has to finish first.
    /// </summary>
    private List<Studente> listaStudenti = new List<Studente>();

    private List<Classe> listaClassi = new List<Classe>();

    private void Awake()
    {
        // Sets text-to-speech to the Italian locale before any screen uses it.
        TextToSpeech.Instance.Setting("it-IT", 1, 1);

        Application.targetFrameRate = 60;

        // The second child of the loading background holds a button that opens an external site
        // after a short delay.
        CaricamentoSfondo.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(ApriSitoTelridor()); });

        // The field texts are read when the button is clicked, not when Awake runs, so later edits
        // are included.
        buttonAccedi.onClick.AddListener(delegate { StartCoroutine(Login(emailSignIn.text, passwordSignIn.text)); });

        buttonApriDPA.onClick.AddListener(delegate { ApriDPAOnline(); });

        buttonIndietroRegistrazione.onClick.AddListener(delegate { StartCoroutine(IndietroStep()); });

        buttonIndietroRichiediReset.onClick.AddListener(delegate { StartCoroutine(IndietroStep()); });

        occhioPasswordSignIn.onClick.AddListener(delegate { CambiaVisibilitàPassword(passwordSignIn, occhioPasswordSignIn.GetComponent<Image>()); });

        occhioPassReg.onClick.AddListener(delegate { CambiaVisibilitàPassword(passReg, occhioPassReg.GetComponent<Image>()); });

        popUpContattaci.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(WaitChiudi()); });

        // Saved fields are restored only when a password was stored, which Login does only while
        // the remember toggle is on.
        if (PlayerPrefs.HasKey("passwordUtente"))
        {
            emailSignIn.text = PlayerPrefs.GetString("emailUtente");

            passwordSignIn.text = PlayerPrefs.GetString("passwordUtente");

            toggleMemorizzaCredenziali.isOn = true;
        }

        toggleMemorizzaCredenziali.onValueChanged.AddListener(delegate { GetComponent<AudioSource>().Play(); });
    }

    void Update()
    {
        // Escape closes the contact popup only while it is open; otherwise the key is ignored.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (popUpContattaci.activeSelf)
            {
                if (popUpContattaci.activeSelf)
                {
                    StartCoroutine(WaitChiudi());
                }
            }
        }
    }

    /// <summary>
    /// Gets the signed-in user's records with the token Login stored, and turns each entry under
    /// "apps" into a Studente. RestSharp runs on a thread-pool task while the coroutine checks each
    /// frame whether it has finished, so the main thread is not blocked.
    /// </summary>
    IEnumerator ScaricaStudenti()
    {
        var client = new RestClient("https://apps.telridor.example/ted/user/" + PlayerPrefs.GetString("idUtente"));

        var request = new RestRequest("", Method.Get);

        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        Task t = Task.Run(async () => {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);

        if (response.IsSuccessful)
        {
            // The list is cleared first so a repeated login does not add duplicates.
            listaStudenti.Clear();
            foreach (JToken n in JObject.Parse(response.Content)["apps"].Children())
            {
                Studente tmp = new Studente();

                tmp.Id = n["id"].ToString();

                tmp.Nome = n["firstName"].ToString();

                tmp.Cognome = n["lastName"].ToString();

                // Maps gender to three values: empty gives 0, true gives 2, false gives 1. A JSON
                // true prints as "True", which bool.Parse accepts whatever the case.
                tmp.Sesso = String.IsNullOrEmpty(n["gender"].ToString()) ? 0 : bool.Parse(n["gender"].ToString()) ? 2 : 1;

                // Dates are reformatted for display, so "2015-03-07" becomes "07/03/2015"; an
                // empty value stays empty.
                tmp.Data_n = n["birthDate"].ToString() != "" ? DateTime.Parse(n["birthDate"].ToString()).ToString("dd/MM/yyyy") : "";

                tmp.Alunno = false;

                JArray jarray = (JArray)n["Class_Users"];

                // Only the first Class_Users entry is kept; a missing or empty array, or a missing
                // class_id, gives an empty class id.
                tmp.IdClasse = jarray?.Count > 0 ? jarray[0]["class_id"]?.ToString() ?? "" : "";

                listaStudenti.Add(tmp);
            }

            // Saved as JSON so the next scene can read the list from PlayerPrefs.
            PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));

            StartCoroutine(ScaricaClassi());
        }
        else
        {
            // On failure every PlayerPrefs key is deleted, including the token and any remembered
            // credentials, so the user has to sign in again.
            PlayerPrefs.DeleteAll();

            Debug.Log(response.Content);

            Debug.Log("Errore scarica studenti");

            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// Gets the user's classes as a top-level JSON array, adds the ids of the matching downloaded
    /// students to each class, saves the list and changes scene.
    /// </summary>
    public IEnumerator ScaricaClassi()
    {
        var client = new RestClient("https://apps.telridor.example/ted/classe/" + PlayerPrefs.GetString("idUtente"));

        var request = new RestRequest("", Method.Get);

        request.AddHeader("authorization", PlayerPrefs.GetString("token"));

        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        Task t = Task.Run(async () => {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => t.IsCompleted);

        if (response.IsSuccessful)
        {
            listaClassi.Clear();
            foreach (JToken n in JArray.Parse(response.Content))
            {
                Classe tmp = new Classe();

                tmp.Id = n["id"].ToString();

                tmp.Scuola = n["scuola"].ToString();

                tmp.Anno = n["anno"].ToString();

                tmp.Sezione = n["sezione"].ToString();

                tmp.Ordinamento = n["ordinamento"].ToString();

                tmp.ListaIdUtenti = new List<string>();

                // Compares every student with every class; with 30 students and 3 classes that is
                // 90 checks.
                foreach (Studente j in listaStudenti)
                {
                    if (j.idClasse == tmp.Id)
                    {
                        tmp.ListaIdUtenti.Add(j.Id);
                    }
                }

                listaClassi.Add(tmp);
            }

            caricamento.SetActive(false);

            // Turning off the EventSystem blocks any input while the transition animation plays
            // and the scene loads.
            EventSystem.current.enabled = false;

            CaricamentoSfondo.Play();

            PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));

            // Waits the length of the "CaricamentoSfondo" clip, so the scene changes only after
            // the animation has finished.
            yield return new WaitForSeconds(CaricamentoSfondo["CaricamentoSfondo"].length);

            SceneManager.LoadScene("Interfaccia");
        }
        else
        {
            PlayerPrefs.DeleteAll();

            Debug.Log(response.Content);

            Debug.Log("Errore scarica classi");

            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// The short delay lets the click register before the popup is hidden; the background darkening
    /// is turned off even when the popup was already closed.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.05f);

        if (popUpContattaci.activeSelf)
        {
            popUpContattaci.SetActive(false);
        }

        ScurisciSfondo.Attiva(false);
    }

    IEnumerator ApriSitoTelridor()
    {
        yield return new WaitForSeconds(0.05f);

        Application.OpenURL("https://www.telridor.example/");
    }

    /// <summary>
    /// Checks in this order: empty email, email format, empty password, then connectivity. Each
    /// failure shows its own toast and hides the loading overlay.
    /// </summary>
    public IEnumerator Login(string _email, string _password)
    {
        caricamento.SetActive(true);

        // Yielding here lets a frame draw the overlay just activated before validation and network
        // work begin.
        yield return new WaitForSeconds(0.05f);

        if (_email == "")
        {
            MostraToast("Compila il campo email");

            caricamento.SetActive(false);
        }
        else if (!EmailIsValid(_email))
        {
            MostraToast("Email non valida");

            caricamento.SetActive(false);
        }
        else if (_password == "")
        {
            MostraToast("Compila il campo password");

            caricamento.SetActive(false);
        }
        else
        {
            var connected = false;

            // The callback copies the result into a local, and yielding on the nested coroutine
            // waits until that result is set.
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

                caricamento.SetActive(false);
            }
            else
            {
                var url = "https://apps.telridor.example/ted/session/loginEduard";

                // The device identifier is sent together with the credentials; the server can
                // reply "Invalid Device", which is mapped to its own message below.
                var data = JsonConvert.SerializeObject(new { mail = _email, password = _password, device = SystemInfo.deviceUniqueIdentifier });

                using (var request = new UnityWebRequest(url, "POST"))
                {
                    var bodyRaw = Encoding.UTF8.GetBytes(data);

                    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

                    request.downloadHandler = new DownloadHandlerBuffer();

                    request.SetRequestHeader("Content-Type", "application/json");

                    yield return request.SendWebRequest();

                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        JObject jsonObject = JObject.Parse(request.downloadHandler.text);

                        // The email is stored from the server's reply, not from the typed text,
                        // and it is stored whether or not the remember toggle is on.
                        PlayerPrefs.SetInt("Loading", 1);

                        PlayerPrefs.SetString("nomeUtente", jsonObject["op"]["firstName"].ToString());

                        PlayerPrefs.SetString("cognomeUtente", jsonObject["op"]["lastName"].ToString());

                        PlayerPrefs.SetString("emailUtente", jsonObject["op"]["mail"].ToString());

                        // The remember toggle decides only whether the password is kept. Clearing
                        // the key also turns off the restore in Awake.
                        if (toggleMemorizzaCredenziali.isOn)
                        {
                            PlayerPrefs.SetString("passwordUtente", _password);
                        }
                        else
                        {
                            PlayerPrefs.DeleteKey("passwordUtente");
                        }

                        PlayerPrefs.SetString("idUtente", jsonObject["op"]["id"].ToString());

                        // A missing otherInfo or user throws NullReferenceException, and indexing
                        // a non-object token by name throws InvalidOperationException. Either case
                        // stores "-1".
                        try
                        {
                            PlayerPrefs.SetString("NBambini", jsonObject["op"]["otherInfo"]["user"].ToString());
                        }
                        catch (Exception ex) when (ex is InvalidOperationException || ex is NullReferenceException)
                        {
                            PlayerPrefs.SetString("NBambini", "-1");
                        }

                        // The authorization value is the token, then "user", then the id. For
                        // example, token "abc" and id "42" give "abcuser42", the header both
                        // download coroutines send.
                        PlayerPrefs.SetString("token", jsonObject["token"]?.ToString() + "user" + jsonObject["op"]["id"].ToString());

                        StartCoroutine(ScaricaStudenti());
                    }
                    else
                    {
                        var errore = "Accesso fallito";

                        // A 502 response always gives the server-unavailable message. Other
                        // responses are matched against the exact body text, and any text not
                        // listed keeps the generic "Accesso fallito".
                        if (request.downloadHandler.text != null)
                        {
                            if (((HttpStatusCode)request.responseCode).ToString() != "BadGateway")
                            {
                                Debug.Log(request.downloadHandler.text);

                                switch (request.downloadHandler.text)
                                {
                                    case "Invalid password":
                                        errore = "Password errata";
                                        break;
                                    case "User not found":
                                        errore = "Questo account non esiste";
                                        break;
                                    case "Invalid Credentials":
                                        errore = "Credenziali errate";
                                        break;
                                    case "Invalid Device":
                                        errore = "Le credenziali che hai inserito sono collegate ad un altro dispositivo";
                                        break;
                                    case "Account scaduto":
                                        errore = "La tua licenza è scaduta, è necessario rinnovarla";
                                        break;
                                }
                            }
                            else
                            {
                                errore = "Il server non risponde, riprova più tardi";
                            }
                        }

                        MostraToast(errore);

                        caricamento.SetActive(false);
                    }
                }
            }
        }
    }

    public void contattaci()
    {
        Application.OpenURL("mailto:info@telridor.example?subject=Messaggio da EDUard");
    }

    public void ApriDPAOnline()
    {
        Application.OpenURL("https://www.telridoredu.example/EDUard/DPA.pdf");
    }

    /// <summary>
    /// The checks run in order and only the first active panel is handled. Step 0 and the reset
    /// page go back to login and also hide their parent container; steps 1 to 3 each open the step
    /// before them.
    /// </summary>
    IEnumerator IndietroStep()
    {
        yield return new WaitForSeconds(0.05f);

        if (stepRegistrazione[0].activeSelf)
        {
            stepRegistrazione[0].SetActive(false);

            stepRegistrazione[0].transform.parent.gameObject.SetActive(false);

            paginaLogin.SetActive(true);
        }
        else if (stepRegistrazione[1].activeSelf)
        {
            stepRegistrazione[1].SetActive(false);

            stepRegistrazione[0].SetActive(true);
        }
        else if (stepRegistrazione[2].activeSelf)
        {
            stepRegistrazione[2].SetActive(false);

            stepRegistrazione[1].SetActive(true);
        }
        else if (stepRegistrazione[3].activeSelf)
        {
            stepRegistrazione[3].SetActive(false);

            stepRegistrazione[2].SetActive(true);
        }
        else if (paginaRichiediReset.activeSelf)
        {
            paginaRichiediReset.SetActive(false);

            paginaRichiediReset.transform.parent.gameObject.SetActive(false);

            paginaLogin.SetActive(true);
        }
    }

    bool EmailIsValid(string email)
    {
        string expresion = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";

        if (Regex.IsMatch(email, expresion) && Regex.Replace(email, expresion, string.Empty).Length == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Switches between password and standard content type and swaps the eye sprite to match.
    /// ForceLabelUpdate is needed for the text to redraw in the new mode straight away.
    /// </summary>
    public void CambiaVisibilitàPassword(InputField inputfield, Image occhio)
    {
        if (inputfield.contentType == InputField.ContentType.Password)
        {
            occhio.sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Visualizza2");

            inputfield.contentType = InputField.ContentType.Standard;
        }
        else
        {
            occhio.sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Visualizza1");

            inputfield.contentType = InputField.ContentType.Password;
        }

        inputfield.ForceLabelUpdate();
    }

    /// <summary>
    /// Checks the reset email and connectivity, then sends a GET with the address in the path. On
    /// success it swaps the request page for the confirmation page.
    /// </summary>
    IEnumerator RichiediReset()
    {
        yield return new WaitForSeconds(0.05f);

        if (!EmailIsValid(emailRichiediReset.text))
        {
            MostraToast("Email non valida");
        }
        else
        {
            var connected = false;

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
            }
            else
            {
                caricamento.SetActive(true);

                var client = new RestClient("https://apps.telridor.example/ted/forgotten-password-edw/" + emailRichiediReset.text);

                var request = new RestRequest("", Method.Get);

                request.AddHeader("Content-Type", "application/json");

                RestResponse response = null;

                Task t = Task.Run(async () => {
                    response = await client.ExecuteAsync(request);
                });

                yield return new WaitUntil(() => t.IsCompleted);

                if (response.IsSuccessful)
                {
                    paginaRichiediReset.SetActive(false);

                    // The confirmation shows the address before the field is cleared, so the text
                    // still holds it.
                    paginaResetCompletato.transform.GetChild(0).GetComponent<Text>().text = "Abbiamo inviato una email per il reset della password all'indirizzo:\n" + emailRichiediReset.text;

                    emailRichiediReset.text = "";

                    paginaResetCompletato.SetActive(true);
                }
                else
                {
                    Debug.Log(response.Content);

                    var errore = "Reset fallito";

                    if (response.Content != null)
                    {
                        // The detail text is compared exactly, including its trailing space; any
                        // other detail keeps "Reset fallito".
                        if (JObject.Parse(response.Content)["detail"].ToString() == "Studente Non Trovato ")
                        {
                            errore = "Questo account non esiste";
                        }
                    }

                    MostraToast(errore);
                }
            }
        }

        // Runs on every path, including the early validation failures where the overlay was never
        // shown.
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Reports the result through the callback and never by a return value. If the device is not
    /// reachable it reports false without making a request; otherwise any request error counts as
    /// offline.
    /// </summary>
    IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }
        else
        {
            var request = new UnityWebRequest("https://telridoredu.example");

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

    /// <summary>
    /// Setting the clip time to 0 restarts the animation, so a new message shown during an earlier
    /// toast plays from the beginning.
    /// </summary>
    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;

        Toast["AnimazioneToast"].time = 0;

        Toast.Play();
    }
}
