/*
 * Runs the sign-in screen: it wires the buttons, rotates three feature cards and signs the user
 * in, then downloads that user's students and classes before the main scene opens. Awake connects
 * every listener, refills remembered credentials and starts a card coroutine that chains to the
 * next card for as long as the screen is open. Login checks the input and the connection, posts
 * the credentials, stores the returned profile and token in PlayerPrefs, then starts
 * ScaricaStudenti. ScaricaStudenti fills listaStudenti and starts ScaricaClassi, which groups
 * those students into classes, saves both lists and loads the "Interfaccia" scene. A failed
 * download deletes all PlayerPrefs and hides the loading indicator.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RestSharp;
using TextSpeech;
using System.Net;

/// <summary>
/// Awake calls GetComponent&lt;AudioSource&gt;() for the toggle sound, so an AudioSource is
/// expected on this same GameObject.
/// </summary>
public class GestoreAccesso : MonoBehaviour
{
    // Animazione di caricamento sfondo
    public Animation CaricamentoSfondo;
    // Animazione della finestra pop-up
    public Animation Toast;

    /// <summary>
    /// Filled by ScaricaStudenti and then read by ScaricaClassi to put student ids into classes. It
    /// is cleared before each fill, so a repeated login does not add duplicates.
    /// </summary>
    private List<Studente> listaStudenti = new List<Studente>();

    /// <summary>
    /// Rebuilt from scratch on every successful ScaricaClassi and saved under the "listaClassi" key
    /// before the scene change.
    /// </summary>
    private List<Classe> listaClassi = new List<Classe>();

    // Toggle memorizza credenziali
    public Toggle toggleMemorizzaCredenziali;

    #region Registrazione
    // Pulsante per selezionare la scheda 1
    public Button buttonScheda1;
    // Pulsante per selezionare la scheda 2
    public Button buttonScheda2;
    // Pulsante per selezionare la scheda 3
    public Button buttonScheda3;
    // Pulsante per eseguire il login
    public Button buttonAccedi;
    // Pulsante per scaricare il DPA
    public Button buttonApriDPA;
    // Pulsante per fare un passo indietro nella schermata di registrazione
    public Button buttonIndietroRegistrazione;
    // Pulsante per fare un passo indietro nella schermata di richiedi reset
    public Button buttonIndietroRichiediReset;
    // Pulsante per mostrare/nascondere la password nella pagina di login
    public Button occhioPasswordSignIn;
    // Pulsante per mostrare/nascondere la password nella pagina di registrazione
    public Button occhioPassReg;
    // Coroutine della scheda in esecuzione nella sezione caratteristiche
    private Coroutine coroutineScheda;
    // Immagine di sfondo della scheda selezionata
    public Image imageScheda;
    #endregion

    #region Login
    // Input field per email (sign in)
    public InputField emailSignIn;
    // Input field per la password (sign in)
    public InputField passwordSignIn;
    // Input field per il nome (registrazione)
    public InputField nomeReg;
    // Input field per il cognome (registrazione)
    public InputField cognomeReg;
    // Input field per l'email (registrazione)
    public InputField emailReg;
    // Input field per la password (registrazione)
    public InputField passReg;
    // Input field per l'email nella richiesta reset
    public InputField emailRichiediReset;
    // I GameObject contenenti le infomazioni per i vari step della registrazione
    public GameObject[] stepRegistrazione;
    // Il GameObject contenente tutti gli elementi per il login
    public GameObject paginaLogin;
    // Il GameObject contenente tutti gli elementi per la richiesta reset
    public GameObject paginaRichiediReset;
    // Il GameObject contenente tutti gli elementi per il reset completato
    public GameObject paginaResetCompletato;
    // Il GO che mostra l'animazione di caricamento
    public GameObject caricamento;
    // Il GameObject contenente tutte le informazioni del pop-up contattaci
    public GameObject popUpContattaci;
    // Lo script per mostrare il pop-up in maniera fluida
    public Scurisci ScurisciSfondo;
    #endregion

    // Il testo nella scheda descrittiva
    public Text textScheda;
 
    void Awake()
    {
        //Setting the language for TextToSpeech to Italian
        TextToSpeech.Instance.Setting("it-IT", 1, 1);

        // Setta fps
        Application.targetFrameRate = 60;

        //Event listener per i bottoni della sezione caratteristiche
        buttonScheda1.onClick.AddListener(() =>
        {
            // Stopping the running card coroutine first keeps a single rotation chain alive;
            // without it, two chains would overwrite each other's sprite and text. Each ApriScheda
            // reassigns coroutineScheda when it chains, so this handle always points at the
            // current link.
            StopCoroutine(coroutineScheda);
            coroutineScheda = StartCoroutine(ApriScheda1());
        });
        buttonScheda2.onClick.AddListener(() =>
        {
            StopCoroutine(coroutineScheda);
            coroutineScheda = StartCoroutine(ApriScheda2());
        });
        buttonScheda3.onClick.AddListener(() =>
        {
            StopCoroutine(coroutineScheda);
            coroutineScheda = StartCoroutine(ApriScheda3());
        });

        //Event listener per i bottoni della schermata di transizione
        CaricamentoSfondo.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // The button is found by child index 1 of the transition background, so reordering
            // that hierarchy breaks this lookup.
            StartCoroutine(ApriSitoTelridor());
        });

        //Event listener sui pulsanti del login
        buttonAccedi.onClick.AddListener(() => 
        {
            // The field texts are read at click time, so the current contents are sent, including
            // credentials that Awake restored.
            StartCoroutine(Login(emailSignIn.text, passwordSignIn.text));
        });

        //Event lisener per il DPA
        buttonApriDPA.onClick.AddListener(() =>
        {
            ApriDPAOnline();
        });

        //Event listener per il pulsante indietro della registrazione
        buttonIndietroRegistrazione.onClick.AddListener(() =>
        {
            // Both back buttons share IndietroStep, which works out from the active GameObjects
            // whether a registration step or the reset page is showing.
            StartCoroutine(IndietroStep());
        });

        //Event listener per il pulsante indietro della pagina richiedi reset
        buttonIndietroRichiediReset.onClick.AddListener(() =>
        {
            StartCoroutine(IndietroStep());
        });

        //Event listener per i toggle mostra/nasconde password
        occhioPasswordSignIn.onClick.AddListener(() =>
        {
            // The eye button passes its own Image, so CambiaVisibilitàPassword can swap the icon
            // on the button that was pressed.
            CambiaVisibilitàPassword(passwordSignIn, occhioPasswordSignIn.GetComponent<Image>());
        });
        occhioPassReg.onClick.AddListener(() =>
        {
            CambiaVisibilitàPassword(passReg, occhioPassReg.GetComponent<Image>());
        });

        // Event listener per il pulsante chiudi pop-up
        popUpContattaci.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());
        });

        // Apri la scheda 1 all'avvio
        coroutineScheda = StartCoroutine(ApriScheda1());

        // The password is only present when a previous Login ran with the remember toggle on, so
        // both fields are refilled only in that case. The email alone is saved on every login but
        // is not restored without the password.
        if (PlayerPrefs.HasKey("passwordUtente"))
        {
            emailSignIn.text = PlayerPrefs.GetString("emailUtente");
            passwordSignIn.text = PlayerPrefs.GetString("passwordUtente");
            // Setting isOn here comes before the onValueChanged listener is added below, so
            // restoring the toggle at startup plays no sound.
            toggleMemorizzaCredenziali.isOn = true;
        }

        // Inizializza suono toggle
        toggleMemorizzaCredenziali.onValueChanged.AddListener((bool a) =>
        {
            GetComponent<AudioSource>().Play();
        });
    }

    private void Update()
    {
        // "Back Button" o Esc, chiudi il pop-up contattaci
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (popUpContattaci.activeSelf && popUpContattaci.activeSelf == true)
            {
                // WaitChiudi hides the pop-up and undims the background after a short delay, the
                // same path the pop-up's close button takes.
                StartCoroutine(WaitChiudi());
            }
        }
    }

    //Funzione per scaricare la lista degli studenti
    IEnumerator ScaricaStudenti()
    {
        // The user id and token come from the PlayerPrefs keys that Login writes, so this must run
        // only after a successful Login.
        var client = new RestClient("https://apps.telridor.example/ted/user/" + PlayerPrefs.GetString("idUtente"));
        var request = new RestRequest("", Method.Get);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        // The RestSharp call runs on a thread-pool task. The coroutine polls IsCompleted once per
        // frame through WaitUntil, so the main thread is never blocked, and response is read only
        // after the task has finished.
        var a = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => a.IsCompleted);

        if (response.IsSuccessful)
        {
            var json = JObject.Parse(response.Content);

            listaStudenti.Clear();
            // Each element of the "apps" array becomes one Studente; the list is cleared first so
            // it matches the latest server reply exactly.
            foreach (JToken child in json["apps"].Children())
            {
                // Sesso is 0 when gender is empty, 2 when it parses as true and 1 when false; for
                // example "False" gives bool.Parse false, so 1. Data_n turns a value such as
                // "2015-03-07" into "07/03/2015", or stays "" when birthDate is empty. IdClasse
                // takes only the first Class_Users entry's class_id, and becomes "" when the array
                // is missing or empty.
                Studente s = new Studente
                {
                    Id = child["id"].ToString(),
                    Nome = child["firstName"].ToString(),
                    Cognome = child["lastName"].ToString(),
                    Sesso = (String.IsNullOrEmpty(child["gender"].ToString()) ? 0 : (bool.Parse(child["gender"].ToString()) ? 2 : 1)),
                    Data_n = (child["birthDate"].ToString() != "" ? DateTime.Parse(child["birthDate"].ToString()).ToString("dd/MM/yyyy") : ""),
                    Alunno = false,
                    IdClasse = ((JArray)child["Class_Users"])?.Count > 0 ? child["Class_Users"][0]["class_id"]?.ToString() ?? "" : ""
                };

                listaStudenti.Add(s);
            }

            //Salva la lista degli studenti nel dispositivo
            PlayerPrefs.SetString("listaStudenti", JsonConvert.SerializeObject(listaStudenti));

            //scarica la lista delle classi
            StartCoroutine(ScaricaClassi());
        }
        else
        {
            // Any failure wipes every PlayerPrefs key, including the token and any remembered
            // credentials, so the next attempt starts from a full login.
            PlayerPrefs.DeleteAll();
            Debug.Log(response.Content);
            Debug.Log("Errore scarica studenti");

            //resetta lo schermo
            caricamento.SetActive(false);
        }
    }

    //Funzione per scaricare la lista delle classi
    public IEnumerator ScaricaClassi()
    {
        // Uses the same token and user id as ScaricaStudenti, and the same thread-pool plus
        // WaitUntil pattern.
        var client = new RestClient("https://apps.telridor.example/ted/classe/" + PlayerPrefs.GetString("idUtente"));
        var request = new RestRequest("", Method.Get);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("x-app-ted", "");

        RestResponse response = null;

        var a = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => a.IsCompleted);

        if (response.IsSuccessful)
        {
            // Unlike the student reply, this response is a top-level JSON array of classes.
            JArray json = JArray.Parse(response.Content);
            listaClassi.Clear();

            foreach (JToken child in json)
            {
                Classe c = new Classe
                {
                    Id = child["id"].ToString(),
                    Scuola = child["scuola"].ToString(),
                    Anno = child["anno"].ToString(),
                    Sezione = child["sezione"].ToString(),
                    Ordinamento = child["ordinamento"].ToString(),
                    ListaIdUtenti = new List<string>()
                };

                //Inserisce tutti gli alunni nella classe giusta
                foreach (Studente s in listaStudenti)
                {
                    // Ids are compared as strings; a student whose class id is "12" goes into the
                    // class whose Id is "12". A student with no class is matched only if a class
                    // Id is also empty.
                    if(s.idClasse == c.Id)
                    {
                        c.ListaIdUtenti.Add(s.Id);
                    }
                }

                listaClassi.Add(c);
            }

            //resetta lo schermo
            caricamento.SetActive(false);

            //Disattiva input durante transizione
            EventSystem.current.enabled = false;

            // Gestione transizione scena
            CaricamentoSfondo.Play();
            // The class list is saved before the wait, so it is already in PlayerPrefs when the
            // new scene starts.
            PlayerPrefs.SetString("listaClassi", JsonConvert.SerializeObject(listaClassi));

            // Waiting for the full length of the "CaricamentoSfondo" clip makes the scene change
            // happen only after the animation ends.
            yield return new WaitForSeconds(CaricamentoSfondo["CaricamentoSfondo"].length);

            SceneManager.LoadScene("Interfaccia");
        }
        else
        {
            PlayerPrefs.DeleteAll();
            Debug.Log(response.Content);
            Debug.Log("Errore scarica classi");

            //resetta lo schermo
            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// The pop-up is deactivated only if it is active, but the background dimming is always turned
    /// off.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.05f);

        //Chiudi pop-up contattaci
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

    //Funzione Login
    public IEnumerator Login(string _email, string _password)
    {
        // The loading indicator appears first, and every early exit below hides it again.
        caricamento.SetActive(true);
        yield return new WaitForSeconds(0.05f);

        // The checks run in order: empty email, email format, empty password. The first failure
        // shows its toast and ends the coroutine.
        if (_email == "")
        {
            MostraToast("Compila il campo email");
            caricamento.SetActive(false);
            yield break;
        }
        if (!EmailIsValid(_email))
        {
            MostraToast("Email non valida");
            caricamento.SetActive(false);
            yield break;
        }
        if (_password == "")
        {
            MostraToast("Compila il campo password");
            caricamento.SetActive(false);
            yield break;
        }

        //Verifica se c'è connessione
        bool connected = false;
        // The nested check runs to completion before this line moves on; connected stays false
        // unless the callback reports true.
        yield return StartCoroutine(VerificaConnessioneInternet((bool isConnected) =>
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
            yield break;
        }

        var url = "https://apps.telridor.example/ted/session/loginEduard";
        // The device identifier is sent with the credentials, and the server can reject the login
        // with "Invalid Device", which the error switch below maps to its own message.
        var jsonBody = new JObject
        {
            ["mail"] = _email,
            ["password"] = _password,
            ["device"] = SystemInfo.deviceUniqueIdentifier
        }.ToString(Formatting.None);

        // The using block disposes the request only after the coroutine resumes and the response
        // has been handled.
        using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
        {
            var encoding = new UTF8Encoding();
            byte[] bodyRaw = encoding.GetBytes(jsonBody);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();

            // Set content type header
            request.SetRequestHeader("Content-Type", "application/json");

            // Send the request and wait for a response
            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success)
            {
                // The request was successful, handle the response here
                var json = JObject.Parse(request.downloadHandler.text);

                //Inserisce i dati salvati
                PlayerPrefs.SetInt("Loading", 1);
                PlayerPrefs.SetString("nomeUtente", json["op"]["firstName"].ToString());
                PlayerPrefs.SetString("cognomeUtente", json["op"]["lastName"].ToString());
                PlayerPrefs.SetString("emailUtente", json["op"]["mail"].ToString());

                // The password is stored only with the toggle on; otherwise any earlier copy is
                // removed, so Awake will not refill it on the next launch.
                if (toggleMemorizzaCredenziali.isOn)
                {
                    PlayerPrefs.SetString("passwordUtente", _password);
                }
                else
                {
                    PlayerPrefs.DeleteKey("passwordUtente");
                }

                PlayerPrefs.SetString("idUtente", json["op"]["id"].ToString());
                // If otherInfo is missing, indexing null throws NullReferenceException. If it is a
                // plain value, indexing a JValue throws InvalidOperationException. If user is
                // missing, ToString on null also throws NullReferenceException. Each case stores
                // "-1".
                try
                {
                    PlayerPrefs.SetString("NBambini", json["op"]["otherInfo"]["user"].ToString());
                }
                catch (Exception e) when (e is InvalidOperationException || e is NullReferenceException)
                {
                    PlayerPrefs.SetString("NBambini", "-1");
                }
                // Combines the token, the word "user" and the id: token "abc" with id "42" gives
                // "abcuser42". Both downloads send this combined string as their authorization
                // header.
                PlayerPrefs.SetString("token", json["token"] + "user" + json["op"]["id"]);

                //scarica la lista degli studenti
                StartCoroutine(ScaricaStudenti());
            }
            else
            {
                // The request failed, handle the error here
                string messaggioToast = "Accesso fallito";
                // A 502 Bad Gateway gives the server-down message. Any other status has its body
                // text matched exactly and case-sensitively against the known texts, and an
                // unknown text keeps "Accesso fallito".
                if (request.downloadHandler.text != null)
                {
                    if (request.responseCode != (long)HttpStatusCode.BadGateway)
                    {
                        Debug.Log(request.downloadHandler.text);

                        // Toast dell'errore
                        switch (request.downloadHandler.text)
                        {
                            case "Invalid password":
                                messaggioToast = "Password errata";
                                break;
                            case "User not found":
                                messaggioToast = "Questo account non esiste";
                                break;
                            case "Invalid Credentials":
                                messaggioToast = "Credenziali errate";
                                break;
                            case "Invalid Device":
                                messaggioToast = "Le credenziali che hai inserito sono collegate ad un altro dispositivo";
                                break;
                            case "Account scaduto":
                                messaggioToast = "La tua licenza è scaduta, è necessario rinnovarla";
                                break;
                        }
                    }
                    else
                    {
                        messaggioToast = "Il server non risponde, riprova più tardi";
                    }
                }
                MostraToast(messaggioToast);
                caricamento.SetActive(false);
            }
        }
    }

    //Funzione per contattare il supporto
    public void contattaci()
    {
        // Opens the device's default mail app with the subject filled in.
        Application.OpenURL("mailto:info@telridor.example?subject=Messaggio da EDUard");
    }

    //Funzione per aprire la scheda1
    IEnumerator ApriScheda1()
    {
        // After a short delay, the card button is disabled so the card already showing cannot be
        // picked again. The checks below read the playhead of the "AnimazioneScheda" clip on the
        // image's parent. Between 0.25 and 3.25 s it jumps to 3.25 and waits 0.25 s. Between 0 and
        // 0.25 s it waits to reach 0.25, then jumps; at 0.1 that wait is 0.15 s. From 3.25 s on it
        // waits out the rest of the clip. At exactly 0 it does not wait.
        yield return new WaitForSeconds(0.05f);
        buttonScheda1.interactable = false;
        buttonScheda2.interactable = true;
        buttonScheda3.interactable = true;

        if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time >= 0.25f &&
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time < 3.25f)
        {
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time = 3.25f;
            yield return new WaitForSeconds(0.25f);
        }
        else if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time > 0 &&
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time < 0.25f)
        {
            yield return new WaitForSeconds(0.25f - imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time);
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time = 3.25f;
            yield return new WaitForSeconds(0.25f);
        }
        else if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time >= 3.25f)
        {
            yield return new WaitForSeconds(imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].length -
                imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time);
        }

        // Play restarts the clip from the start for the new card, and the content is swapped at
        // that moment.
        imageScheda.transform.parent.GetComponent<Animation>().Play();
        // The active card's icon, child 0 of its button, turns orange and the other two turn
        // white.
        buttonScheda1.transform.GetChild(0).GetComponent<Image>().color = new Color32(236, 102, 27, 255);
        buttonScheda2.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        buttonScheda3.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        // The sprite is loaded by path from a Resources folder; a wrong path leaves the image with
        // a null sprite.
        imageScheda.sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Scheda1");
        // The bold and size tags render only if rich text is enabled on textScheda.
        textScheda.text = "<b><size=20>LE CLASSI</size></b>\nOrganizza i tuoi\nalunni per classe.";

        // After one full clip the next card starts on its own, and the handle is updated so a
        // click can stop this new link.
        yield return new WaitForSeconds(imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].length);
        coroutineScheda = StartCoroutine(ApriScheda2());
    }

    //Funzione per aprire la scheda2
    IEnumerator ApriScheda2()
    {
        // Same timing logic as ApriScheda1, with the second card highlighted and chaining on to
        // the third.
        yield return new WaitForSeconds(0.05f);
        buttonScheda1.interactable = true;
        buttonScheda2.interactable = false;
        buttonScheda3.interactable = true;

        if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time >= 0.25f &&
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time < 3.25f)
        {
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time = 3.25f;
            yield return new WaitForSeconds(0.25f);
        }
        else if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time > 0 &&
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time < 0.25f)
        {
            yield return new WaitForSeconds(0.25f - imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time);
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time = 3.25f;
            yield return new WaitForSeconds(0.25f);
        }
        else if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time >= 3.25f)
        {
            yield return new WaitForSeconds(imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].length -
                imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time);
        }

        imageScheda.transform.parent.GetComponent<Animation>().Play();
        buttonScheda1.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        buttonScheda2.transform.GetChild(0).GetComponent<Image>().color = new Color32(236, 102, 27, 255);
        buttonScheda3.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        imageScheda.sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Scheda2");
        textScheda.text = "<b><size=20>TRAINING COGNITIVO</size></b>\nLavora sulle abilità\nstrumentali per i\ntuoi alunni con BES.";

        yield return new WaitForSeconds(imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].length);
        coroutineScheda = StartCoroutine(ApriScheda3());
    }

    //Funzione per aprire la scheda3
    IEnumerator ApriScheda3()
    {
        // Same timing logic as ApriScheda1 for the third card; its chain back to ApriScheda1
        // closes the rotation loop.
        yield return new WaitForSeconds(0.05f);
        buttonScheda1.interactable = true;
        buttonScheda2.interactable = true;
        buttonScheda3.interactable = false;

        if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time >= 0.25f &&
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time < 3.25f)
        {
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time = 3.25f;
            yield return new WaitForSeconds(0.25f);
        }
        else if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time > 0 &&
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time < 0.25f)
        {
            yield return new WaitForSeconds(0.25f - imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time);
            imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time = 3.25f;
            yield return new WaitForSeconds(0.25f);
        }
        else if (imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time >= 3.25f)
        {
            yield return new WaitForSeconds(imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].length -
                imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].time);
        }

        imageScheda.transform.parent.GetComponent<Animation>().Play();
        buttonScheda1.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        buttonScheda2.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        buttonScheda3.transform.GetChild(0).GetComponent<Image>().color = new Color32(236, 102, 27, 255);
        imageScheda.sprite = Resources.Load<Sprite>("Immagini/Interfaccia/Scheda3");
        textScheda.text = "<b><size=20>MATERIE</size></b>\nMigliora gli apprendimenti\nnelle diverse discipline.";

        yield return new WaitForSeconds(imageScheda.transform.parent.GetComponent<Animation>()["AnimazioneScheda"].length);
        coroutineScheda = StartCoroutine(ApriScheda1());
    }

    //Funzione per aprire il DPA Online
    public void ApriDPAOnline()
    {
        // Opens the DPA document in the external browser or viewer.
        Application.OpenURL("https://www.telridoredu.example/EDUard/DPA.pdf");
    }

    //Funzione per tornare indietro nella pagina di registrazione
    IEnumerator IndietroStep()
    {
        // The steps are scanned in array order, and only the first active one is handled. On step
        // 0 the whole registration container, the step's parent, is closed and the login page
        // shown. On a later step the previous one is shown; for example, with step 2 active it
        // hides step 2 and shows step 1.
        yield return new WaitForSeconds(0.05f);

        for(int i = 0; i < stepRegistrazione.Length; i++)
        {
            if (stepRegistrazione[i].activeSelf)
            {
                if(i == 0)
                {
                    stepRegistrazione[i].SetActive(false);
                    stepRegistrazione[i].transform.parent.gameObject.SetActive(false);
                    paginaLogin.SetActive(true);
                }
                else
                {
                    stepRegistrazione[i].SetActive(false);
                    stepRegistrazione[i - 1].SetActive(true);
                }
                yield break;
            }
        }

        // This is reached only when no registration step is active, and it closes the reset page
        // the same way step 0 is closed.
        if (paginaRichiediReset.activeSelf)
        {
            paginaRichiediReset.SetActive(false);
            paginaRichiediReset.transform.parent.gameObject.SetActive(false);
            paginaLogin.SetActive(true);
        }
    }

    //Verifica se l'email inserita è nel formato giusto
    private bool EmailIsValid(string email)
    {
        string pattern = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
        string replacement = "";

        Regex expression = new Regex(pattern);
        if (expression.IsMatch(email) && expression.Replace(email, replacement).Length == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //Cambia la visibilità del testo nell'input field della password
    public void CambiaVisibilitàPassword(InputField inputfield, Image occhio)
    {
        // The field switches between masked and plain text, and the icon swaps with it.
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
        // ForceLabelUpdate redraws the displayed text at once, so the new masked or plain form
        // shows without waiting for an edit.
        inputfield.ForceLabelUpdate();
    }

    //Funzione per richiedere il reset della password
    IEnumerator RichiediReset()
    {
        yield return new WaitForSeconds(0.05f);

        // Only the format is checked here; an empty field fails the regex and gives the same
        // "Email non valida" toast.
        if (!EmailIsValid(emailRichiediReset.text))
        {
            MostraToast("Email non valida");
            caricamento.SetActive(false);
            yield break;
        }

        //Verifica se c'è connessione
        bool connected = false;
        yield return StartCoroutine(VerificaConnessioneInternet((bool isConnected) =>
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
            yield break;
        }

        // Unlike Login, the loading indicator appears only after validation and the connectivity
        // check have passed.
        caricamento.SetActive(true);

        // The email typed into the field becomes the last segment of the request path.
        var client = new RestClient("https://apps.telridor.example/ted/forgotten-password-edw/" + emailRichiediReset.text);
        var request = new RestRequest("", Method.Get);
        request.AddHeader("Content-Type", "application/json");

        RestResponse response = null;

        var a = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });

        yield return new WaitUntil(() => a.IsCompleted);

        if (response.IsSuccessful)
        {
            //Attivo pagina email inviata
            paginaRichiediReset.SetActive(false);
            // The message is built before the field is cleared, because it copies the address from
            // emailRichiediReset.
            paginaResetCompletato.transform.GetChild(0).GetComponent<Text>().text = "Abbiamo inviato una email per il reset della password all'indirizzo:\n" + emailRichiediReset.text;

            //Reset campo email
            emailRichiediReset.text = "";

            paginaResetCompletato.SetActive(true);
        }
        else
        {
            Debug.Log(response.Content);

            string messaggioToast = "Reset fallito";

            // On failure the body is parsed as JSON, and only an exact "detail" match, including
            // its trailing space, gives the account-not-found toast. Any other detail keeps "Reset
            // fallito".
            if (response.Content != null)
            {
                var json = JObject.Parse(response.Content);

                if (json["detail"].ToString() == "Studente Non Trovato ")
                {
                    messaggioToast = "Questo account non esiste";
                }
            }

            MostraToast(messaggioToast);
        }

        // Hides the loading indicator on both the success and the failure path.
        caricamento.SetActive(false);
    }

    //Funzione per verificare se c'è la connessione a internet
    IEnumerator VerificaConnessioneInternet(Action<bool> action)
    {
        // The reachability check needs no request and ends at once when there is no network.
        // Otherwise a real request decides, since a reachable network may still have no internet
        // access.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            action(false);
        }
        else
        {
            using (UnityWebRequest request = new UnityWebRequest("https://telridoredu.example"))
            {
                yield return request.SendWebRequest();

                // Only the error field is checked, so any completed request, whatever its body,
                // counts as connected.
                if (request.error == null)
                {
                    action(true);
                }
                else
                {
                    action(false);
                }
            }
        }
    }

    //Funzione per mostrare il messaggio nella finestra pop-up
    private void MostraToast(string messaggio)
    {
        // The message goes into the Text at child 0 of child 0 of the toast.
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        // Resetting time to 0 makes each new toast replay "AnimazioneToast" from the start, even
        // if a previous one is still playing.
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
    }
}
