/*
 * Drives a Unity screen for listing, previewing, creating, printing and deleting QR codes that
 * point to video links, filtered by a school dropdown and a subject dropdown. At startup it
 * downloads the user's records from a REST endpoint into listaQr. Later filter changes rebuild the
 * list buttons from that cached list without calling the server again. Saving posts a new record
 * and downloads the list again, while deleting removes the record both on the server and from the
 * cache. Each request runs on a thread-pool task while the coroutine polls every frame for
 * completion, then updates Unity objects back on the main thread.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RestSharp;
using System.Threading.Tasks;
using UnityEngine.Video;
using System.Linq;
using TMPro;
using Newtonsoft.Json;
using ZXing;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.IO;
using System;
using UnityEngine.EventSystems;

public class GestoreCodiciQR : MonoBehaviour
{
    public Animation Toast;
    public GameObject scenaAnteprima;
    public GameObject ScenaListaCodiciQR;
    public GameObject ScenaNuovoCodiceQR;
    public GameObject PopUpSalvaCodice;
    public GameObject PopUpEliminaCodice;
    public GameObject TestoNessunCodiceQR;
    public GameObject Caricamento;
    public GameObject PopUpNotifica;
    public GameObject PrefabCodiceQR;
    public GameObject testoIMieiCodiciQr;
    public EventSystem eventi;

    public AudioSource bottoni;

    public Image texture;
    public Scurisci ScurisciSfondoUI;

    public Button ButtonNuovoCodiceQR;
    public Button ButtonIndietro;
    public Button ButtonSalva;
    public Button ButtonStampa;
    public Button buttonEliminaCodice;

    public InputField link;
    public InputField campoDescrizione;
    public InputField campoTitolo;
    public InputField campoLinkYoutube;

    public Text AnteprimaTitolo;
    public TextMeshProUGUI Descrizione1;
    public TextMeshProUGUI Descrizione2;

    public Transform ContenitoreCodici;
    public Dropdown dropdownScuolaMenu;
    public Dropdown dropdownMateriaMenu;
    public Dropdown dropdownMateriaCrea;
    public Dropdown dropdownScuolaCrea;

    /// <summary>
    /// Every record from the last successful download. RiempiContenitoreCodiciQR fills it,
    /// DownloadCodiciQRSalvati reads it to rebuild the list, and EliminaCodice removes deleted
    /// entries so they do not reappear.
    /// </summary>
    private List<JObject> listaQr;
    /// <summary>
    /// Subject options used when a school dropdown is at index 0. Stored records are matched by
    /// this exact display text, so renaming an entry hides existing records saved under the old
    /// name.
    /// </summary>
    List<string> materiePrimaria = new List<string> { "Arte", "Geografia", "Geometria", "Inglese", "Italiano", "Matematica", "Scienze", "Storia"};
    /// <summary>
    /// Subject options used for every school dropdown index other than 0.
    /// </summary>
    List<string> materieSecondaria = new List<string> {"Arte", "Geografia", "Geometria", "Francese", "Inglese", "Italiano", "Matematica", "Scienze", "Spagnolo","Storia"};

    /// <summary>
    /// Only wires listeners and starts the first download. Coroutines started by name here can
    /// later be stopped by name, while the ones started with an IEnumerator cannot.
    /// </summary>
    private void Awake()
    {
        ButtonNuovoCodiceQR.onClick.AddListener(() => StartCoroutine("NuovoCodiceQR"));
        PopUpEliminaCodice.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine("WaitChiudi"));
        PopUpSalvaCodice.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine("WaitChiudi"));
        // The preview QR is regenerated on every keystroke in the link field. Clearing the field
        // removes the sprite instead of encoding an empty string.
        link.onValueChanged.AddListener(a => GeneraQR(link.text));

        dropdownScuolaMenu.onValueChanged.AddListener(a => SetMateriaMenu());
        dropdownScuolaCrea.onValueChanged.AddListener(a => SetMateriaCrea());
        // Changing the subject refilters from the cached list; it does not fetch again.
        dropdownMateriaMenu.onValueChanged.AddListener(a => StartCoroutine("DownloadCodiciQRSalvati"));

        campoDescrizione.onValueChanged.AddListener(a => StartCoroutine("RiempiDescrizione"));
        PopUpNotifica.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        ButtonSalva.onClick.AddListener(() => StartCoroutine(SalvaQR()));

        StartCoroutine("RiempiContenitoreCodiciQR");
    }

    /// <summary>
    /// An empty string clears the preview sprite. Any other text is encoded into the 256×256
    /// texture from generateQR. The rect must match that size, with a centred pivot and 1 pixel per
    /// unit.
    /// </summary>
    private void GeneraQR(string testo)
    {
        if (testo != "")
        {
            Rect rect = new Rect(0, 0, 256, 256);
            texture.sprite = Sprite.Create(generateQR(testo), rect, new Vector2(0.5f, 0.5f), 1f);            
        }
        else
        {
            texture.sprite = null;
        }
    }

    /// <summary>
    /// Lays the description out in one justified box first. It then waits until the end of the
    /// frame so TextMeshPro has measured it and isTextOverflowing is valid. If the text overflows,
    /// the excess is linked into Descrizione2. The text stays transparent until this decision, so
    /// the one-frame unlinked layout is never visible.
    /// </summary>
    IEnumerator MostraAnteprima(string descrizione, string link, string titolo)
    {
        Descrizione1.color = new Color(0,0,0, 0);
        Descrizione1.text = "";
        Descrizione2.text = "";
        Descrizione1.overflowMode = TextOverflowModes.Overflow;
        Descrizione1.horizontalAlignment = HorizontalAlignmentOptions.Justified;

        TestoNessunCodiceQR.SetActive(false);
        AnteprimaTitolo.text = titolo;

        Descrizione1.text = descrizione;

        yield return new WaitForEndOfFrame();

        
        if (Descrizione1.isTextOverflowing)
        {
            Descrizione1.overflowMode = TextOverflowModes.Linked;
            Descrizione1.linkedTextComponent = Descrizione2;
            Descrizione1.horizontalAlignment = HorizontalAlignmentOptions.Flush;
        }

        Descrizione1.color = new Color32(0, 0, 0, 255);

        GeneraQR(link);

        TestoNessunCodiceQR.SetActive(false);
        scenaAnteprima.SetActive(true);
    }

    /// <summary>
    /// Refills the subject options for the chosen school, then rebuilds the filtered list from the
    /// cache.
    /// </summary>
    public void SetMateriaMenu()
    {       
        dropdownMateriaMenu.ClearOptions();
        dropdownMateriaMenu.AddOptions(dropdownScuolaMenu.value == 0 ? materiePrimaria : materieSecondaria);
        StartCoroutine("DownloadCodiciQRSalvati");
    }

    /// <summary>
    /// Same option swap for the creation form; nothing is reloaded here.
    /// </summary>
    public void SetMateriaCrea()
    {
        dropdownMateriaCrea.ClearOptions();
        dropdownMateriaCrea.AddOptions(dropdownScuolaCrea.value == 0 ? materiePrimaria : materieSecondaria);
    }

    /// <summary>
    /// Rebuilds the list buttons from listaQr with no network call. Destroy is deferred, so waiting
    /// until the end of the frame lets the old buttons disappear before childCount is checked at
    /// the end.
    /// </summary>
    private IEnumerator DownloadCodiciQRSalvati()
    {
        scenaAnteprima.SetActive(false);
        TestoNessunCodiceQR.SetActive(true);

        GeneraQR("");
        Descrizione1.text = "";
        foreach (Transform i in ContenitoreCodici)
        {
            Destroy(i.gameObject);
        }

        yield return new WaitForEndOfFrame();


        foreach (JObject QR in listaQr)
        {
            // A record is shown only when both its subject and school equal the current option
            // texts. For example, a record whose scuola differs from the selected school text is
            // skipped even if the subject matches.
            if (QR["materia"].ToString() == dropdownMateriaMenu.options[dropdownMateriaMenu.value].text && QR["scuola"].ToString() == dropdownScuolaMenu.options[dropdownScuolaMenu.value].text)
            {
                GameObject Codice = Instantiate(PrefabCodiceQR, ContenitoreCodici);

                Codice.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = QR["titolo"].ToString();

                // Each closure captures its own QR record and button, because the foreach variable
                // is fresh per iteration. On click, the print and delete buttons are rebound with
                // RemoveAllListeners first, so only the last selected code is acted on.
                Codice.GetComponent<Button>().onClick.AddListener(() =>
                {                    
                    ButtonStampa.gameObject.SetActive(true);
                    buttonEliminaCodice.gameObject.SetActive(true);
                    StartCoroutine(MostraAnteprima(QR["descrizione"].ToString(), QR["link"].ToString(), QR["titolo"].ToString()));

                    buttonEliminaCodice.onClick.RemoveAllListeners();
                    buttonEliminaCodice.onClick.AddListener(() => StartCoroutine(ApriPopupEliminaCodice(QR["id"].ToString(), QR["titolo"].ToString(), Codice)));

                    ButtonStampa.onClick.RemoveAllListeners();
                    ButtonStampa.onClick.AddListener(() => stampaCodice(QR["link"].ToString()));
                });
            }
            
        }
        // The header is shown only if at least one button was created.
        testoIMieiCodiciQr.SetActive(ContenitoreCodici.childCount != 0);

    }

    /// <summary>
    /// Same two-box layout as MostraAnteprima, but fed from the description input field on each
    /// edit.
    /// </summary>
    private IEnumerator RiempiDescrizione()
    {
        Descrizione1.color = new Color(0, 0, 0, 0);
        Descrizione1.text = "";
        Descrizione2.text = "";
        Descrizione1.overflowMode = TextOverflowModes.Overflow;
        Descrizione1.horizontalAlignment = HorizontalAlignmentOptions.Justified;

        TestoNessunCodiceQR.SetActive(false);

        Descrizione1.text = campoDescrizione.text;

        yield return new WaitForEndOfFrame();


        if (Descrizione1.isTextOverflowing)
        {
            Descrizione1.overflowMode = TextOverflowModes.Linked;
            Descrizione1.linkedTextComponent = Descrizione2;
            Descrizione1.horizontalAlignment = HorizontalAlignmentOptions.Flush;
        }

        Descrizione1.color = new Color32(0, 0, 0, 255);
    }

    /// <summary>
    /// Returns the hash as lowercase hex with two characters per byte, so 20 bytes give 40
    /// characters. For example, byte 10 becomes "0a" thanks to the x2 padding.
    /// </summary>
    public string SHA1(string s)
    {
        var sha1 = System.Security.Cryptography.SHA1.Create();
        var inputBytes = System.Text.Encoding.UTF8.GetBytes(s);
        var hash = sha1.ComputeHash(inputBytes);
        var sb = new StringBuilder();
        foreach (byte hashByte in hash)
        {
            string hex = hashByte.ToString("x2");
            sb.Append(hex);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Fetches the user's records, with the user id taken from PlayerPrefs and appended to the URL.
    /// UI input is disabled and the loader is shown for the whole request. Both are restored at the
    /// end whether or not the call succeeded.
    /// </summary>
    private IEnumerator RiempiContenitoreCodiciQR()
    {
        GeneraQR("");
        Descrizione1.text = "";
        foreach (Transform i in ContenitoreCodici)
        {
            Destroy(i.gameObject);
        }

        yield return new WaitForEndOfFrame();

        eventi.enabled = false;
        Caricamento.SetActive(true);

        var client = new RestClient("https://apps.example/ted/eduard_qr/" + PlayerPrefs.GetString("idUtente"));
        var request = new RestRequest("", Method.Get);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("x-app-ted", "");

        RestResponse response = null;
        // The request runs off the main thread. WaitUntil checks the task once per frame, so the
        // Unity calls below still happen on the main thread.
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);


        if (response.IsSuccessful)
        {
            // Replaces the whole cache, so a record deleted elsewhere disappears after the next
            // download.
            listaQr = JsonConvert.DeserializeObject<List<JObject>>(response.Content);

            foreach (JObject QR in listaQr)
            {

                if (QR["materia"].ToString() == dropdownMateriaMenu.options[dropdownMateriaMenu.value].text && QR["scuola"].ToString() == dropdownScuolaMenu.options[dropdownScuolaMenu.value].text)
                {
                    GameObject Codice = Instantiate(PrefabCodiceQR, ContenitoreCodici);

                    Codice.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = QR["titolo"].ToString();

                    Codice.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ButtonStampa.gameObject.SetActive(true);
                        buttonEliminaCodice.gameObject.SetActive(true);
                        StartCoroutine(MostraAnteprima(QR["descrizione"].ToString(), QR["link"].ToString(), QR["titolo"].ToString()));

                        buttonEliminaCodice.onClick.RemoveAllListeners();
                        buttonEliminaCodice.onClick.AddListener(() => StartCoroutine(ApriPopupEliminaCodice(QR["id"].ToString(), QR["titolo"].ToString(), Codice)));

                        ButtonStampa.onClick.RemoveAllListeners();
                        ButtonStampa.onClick.AddListener(() => stampaCodice(QR["link"].ToString()));

                    });
                }

            }

            testoIMieiCodiciQr.SetActive(ContenitoreCodici.childCount != 0);
        }

        Caricamento.SetActive(false);
        eventi.enabled = true;
    }

    /// <summary>
    /// JsonConvert.ToString returns a quoted JSON literal with escapes applied; removing the first
    /// and last characters leaves the escaped content for splicing between quotes. For example,
    /// ab"c becomes "ab\"c" and then ab\"c, and null becomes an empty result.
    /// </summary>
    private static string TestoJson(string testo)
    {
        string json = JsonConvert.ToString(testo ?? "");
        return json.Substring(1, json.Length - 2);
    }

    /// <summary>
    /// Checks are done in order: title, link present, then link shape. The first failure shows a
    /// notification and ends the coroutine before any request is made.
    /// </summary>
    public IEnumerator SalvaQR()
    {
        if (string.IsNullOrEmpty(campoTitolo.text))
        {
            StartCoroutine(ApriPopUpNotifica("Attenzione", "Controlla di aver inserito il titolo."));
            yield break;
        }

        if (string.IsNullOrEmpty(campoLinkYoutube.text))
        {
            StartCoroutine(ApriPopUpNotifica("Attenzione", "Controlla di aver inserito il link Youtube."));
            yield break;
        }

        // Accepts the link if either substring appears anywhere in it. The rest of the address is
        // not parsed.
        if (!campoLinkYoutube.text.Contains("youtube.com/watch?") && !campoLinkYoutube.text.Contains("youtu.be/"))
        {
            StartCoroutine(ApriPopUpNotifica("Attenzione", "Puoi inserire solo link di video presenti sulla piattaforma Youtube"));
            yield break;
        }

        Caricamento.SetActive(true);

        var client = new RestClient("https://apps.example/ted/eduard_qr");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));



        // Title, link and description pass through TestoJson so that quotes or backslashes typed
        // by the user keep the JSON valid. The user id comes from PlayerPrefs and school and
        // subject come from the dropdown option texts.
        var body = @"{
    ""titolo"": """ + TestoJson(campoTitolo.text) + @""",
    ""terapista"": """ + PlayerPrefs.GetString("idUtente") + @""",
    ""link"": """ + TestoJson(campoLinkYoutube.text) + @""",
    ""scuola"": """ + dropdownScuolaCrea.options[dropdownScuolaCrea.value].text + @""",
    ""materia"": """ + dropdownMateriaCrea.options[dropdownMateriaCrea.value].text + @""",
    ""descrizione"": """ + TestoJson(campoDescrizione.text) + @"""
}";
        request.AddParameter(@"application/json", body, ParameterType.RequestBody);
        RestResponse response = null;
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);


        // CambiaScenaIndietro starts ApriScenaListaCodiceQR, which clears campoTitolo only after
        // its 0.05 s wait. So the notification built a few lines later still reads the saved
        // title.
        if (response.IsSuccessful)
        {
            CambiaScenaIndietro();
            StartCoroutine("RiempiContenitoreCodiciQR");
            Caricamento.SetActive(false);
            StartCoroutine(ApriPopUpNotifica("Operazione completata", "Il tuo codice QR è stato salvato correttamente con il nome <color=#FF9203>" + campoTitolo.text + "</color>"));
        }
        else
        {
            Debug.Log(response.Content);
            Caricamento.SetActive(false);
            string messaggio = "Salvataggio fallito";
            // StatusCode is compared by enum name. An HTTP 401 yields "Unauthorized" and switches
            // the toast to the session message.
            if (response.StatusCode.ToString() == "Unauthorized")
            {
                messaggio = "Sessione scaduta, Logout.";
            }

            MostraToast(messaggio);
        }
    }

    /// <summary>
    /// Rewinding the named clip to zero makes a toast shown during another one restart from the
    /// beginning.
    /// </summary>
    private void MostraToast(string messaggio)
    {
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0f;
        Toast.Play();
    }

    /// <summary>
    /// Only the confirm button (child 2) is rebound per call so it deletes this id and removes this
    /// list button. The cancel button (child 1) was wired once in Awake to WaitChiudi.
    /// </summary>
    public IEnumerator ApriPopupEliminaCodice(string id, string titolo, GameObject bottone)
    {
        bottoni.Play();
        ScurisciSfondoUI.Attiva(true);
        PopUpEliminaCodice.transform.GetChild(0).GetComponent<Text>().text = "<b>ATTENZIONE</b>\nSei sicuro di voler eliminare il codice <color=#FF9203>" + titolo + "</color>?";
        PopUpEliminaCodice.SetActive(true);

        PopUpEliminaCodice.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpEliminaCodice.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaCodice(id, bottone)));

        yield return new WaitForSeconds(0.05f);
    }

    /// <summary>
    /// Fills the title and message, darkens the background and shows the popup. It is closed later
    /// by its own button or by Escape through WaitChiudi.
    /// </summary>
    private IEnumerator ApriPopUpNotifica(string titolo, string frase)
    {
        PopUpNotifica.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUpNotifica.transform.GetChild(1).GetComponent<Text>().text = frase;
        ScurisciSfondoUI.Attiva(true);
        PopUpNotifica.SetActive(true);
        yield return new WaitForSeconds(0.05f);
    }

    /// <summary>
    /// Opens an external QR image service in the browser with the link percent-encoded as the text
    /// parameter at 150 pixels. A null link becomes an empty parameter.
    /// </summary>
    private void stampaCodice(string link)
    {
        Debug.Log("https://quickchart.io/qr?text=" + Uri.EscapeDataString(link ?? "") + "&size=150");
        Application.OpenURL("https://quickchart.io/qr?text=" + Uri.EscapeDataString(link ?? "") + "&size=150");
    }

    /// <summary>
    /// Checks reachability before any request; when offline it shows a notification instead.
    /// </summary>
    private IEnumerator EliminaCodice(string id, GameObject bottone)
    {
        Caricamento.SetActive(true);
        yield return new WaitForSeconds(0.05f);

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            var client = new RestClient("https://apps.example/ted/eduard_qr/" + id);
            var request = new RestRequest("", Method.Delete);            
            request.AddHeader("x-app-ted", "");
            request.AddHeader("authorization", PlayerPrefs.GetString("token"));

            RestResponse response = null;
            Task t = Task.Run(async () =>
            {
                response = await client.ExecuteAsync(request);
            });
            yield return new WaitUntil(() => t.IsCompleted);


            Debug.Log( response.Content);
            if (response.IsSuccessful)
            {
                GeneraQR("");
                Descrizione1.text = "";
                ButtonStampa.gameObject.SetActive(false);
                buttonEliminaCodice.gameObject.SetActive(false);
                Destroy(bottone.gameObject);
                Caricamento.SetActive(false);
                string messaggio = "Eliminazione avvenuta con successo";
                // Removes the record from the cache by id so a later filter change does not
                // recreate the deleted button.
                listaQr.Remove(listaQr.Find(qr => qr["id"].ToString() == id));

                MostraToast(messaggio);
            }
            else
            {
                Debug.Log(response.Content);

                Caricamento.SetActive(false);

                string messaggio = "Eliminazione fallita";
                if (response.StatusCode.ToString() == "Unauthorized")
                {
                    messaggio = "Sessione scaduta, Logout.";
                }

                MostraToast(messaggio);
            }
        }
        else
        {
            StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet."));
            Caricamento.SetActive(false);
        }

        // Runs in every branch. WaitChiudi closes the first active popup in the order save,
        // delete, notification. When offline, both the delete popup and the notification are open,
        // so only the delete popup closes and the notification stays visible.
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Escape first closes an open popup. If none is open, it behaves like the back button, but
    /// only while that button is visible.
    /// </summary>
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PopUpSalvaCodice.activeSelf || PopUpEliminaCodice.activeSelf || PopUpNotifica.activeSelf)
            {
                StartCoroutine("WaitChiudi");
            }
            else if (ButtonIndietro.gameObject.activeSelf)
            {
                CambiaScenaIndietro();

            }
        }
    }

    /// <summary>
    /// Blocks input for 0.05 s, then loads the "Interfaccia" scene by name.
    /// </summary>
    private IEnumerator RitornaTerapista()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("Interfaccia");
    }

    /// <summary>
    /// From the list panel it leaves the scene; from the creation panel it returns to the list. If
    /// neither panel is active, only the click sound plays.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        bottoni.Play();
        if (ScenaListaCodiciQR.activeSelf)
        {
            StartCoroutine(RitornaTerapista());
            return;
        }
        else if (ScenaNuovoCodiceQR.activeSelf)
        {
            StartCoroutine("ApriScenaListaCodiceQR");
            return;
        }

    }

    /// <summary>
    /// The ZXing writer returns width × height pixels, which matches the texture size passed in by
    /// generateQR.
    /// </summary>
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        BarcodeWriter writer = new BarcodeWriter
        {
            Format = ZXing.BarcodeFormat.QR_CODE,
            Options = new ZXing.QrCode.QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }

    /// <summary>
    /// 256 × 256 = 65,536 pixels, the same count Encode returns, so SetPixels32 fills the whole
    /// texture. Apply uploads it to the GPU.
    /// </summary>
    public Texture2D generateQR(string text)
    {
        Texture2D encoded = new Texture2D(256, 256);
        var color32 = Encode(text, encoded.width, encoded.height);
        encoded.SetPixels32(color32);
        encoded.Apply();
        return encoded;
    }

    /// <summary>
    /// Resets the preview and form fields, then shows the creation panel with an empty preview and
    /// the placeholder text.
    /// </summary>
    public IEnumerator NuovoCodiceQR()
    {
        eventi.enabled = false;
        bottoni.Play();
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        AnteprimaTitolo.text = "Anteprima";
        ButtonStampa.gameObject.SetActive(false);
        buttonEliminaCodice.gameObject.SetActive(false);
        Descrizione1.text = "";
        campoTitolo.text = "";
        campoDescrizione.text = "";
        link.text = "";
        GeneraQR("");
        TestoNessunCodiceQR.SetActive(true);


        ScenaListaCodiciQR.SetActive(false);
        ScenaNuovoCodiceQR.SetActive(true);
        scenaAnteprima.SetActive(true);
    }

    /// <summary>
    /// Hides the preview and swaps back to the list panel, clearing the creation fields. Setting
    /// the school dropdown to 0 fires SetMateriaCrea when the value actually changes, which refills
    /// the subject options before the subject index is reset.
    /// </summary>
    public IEnumerator ApriScenaListaCodiceQR()
    {
        TestoNessunCodiceQR.SetActive(true);
        eventi.enabled = false;
        bottoni.Play();
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;

        scenaAnteprima.SetActive(false);
        TestoNessunCodiceQR.SetActive(true);

        ScenaNuovoCodiceQR.SetActive(false);
        ScenaListaCodiciQR.SetActive(true);


        campoTitolo.text = "";
        campoLinkYoutube.text = "";

        Descrizione1.text = "";
        Descrizione2.text = "";

        dropdownScuolaCrea.value = 0;
        dropdownMateriaCrea.value = 0;
        GeneraQR("");
    }

    /// <summary>
    /// Closes at most one popup per call, in priority order save, delete, notification. It then
    /// removes the darkened background and re-enables input.
    /// </summary>
    private IEnumerator WaitChiudi()
    {
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);

        if (PopUpSalvaCodice.activeSelf)
        {
            PopUpSalvaCodice.SetActive(false);
        }
        else if (PopUpEliminaCodice.activeSelf)
        {
            PopUpEliminaCodice.SetActive(false);
        }
        else if (PopUpNotifica.activeSelf)
        {
            PopUpNotifica.SetActive(false);

        }

        ScurisciSfondoUI.Attiva(false);
        eventi.enabled = true;
    }
}
