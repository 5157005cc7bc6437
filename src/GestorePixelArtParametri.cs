/*
 * Sets up the Pixel Art parameter scene. A dropdown picks one of the PNG models under
 * StreamingAssets/PixelArt, and each choice is previewed on the 16x16 Quadro grid of UI images.
 * The chosen name is written to GestorePixelArt.immagine, so the activity scene loads the same
 * model. Awake wires the popups, shows the result message left by the activity in the static
 * risultati, and then clears it. Start wires the start button and the dropdown and previews model
 * "0".
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Classe che gestisce la scena dell'attività di Pixel Art dove si possono impostare i parametri
/// </summary>
public class GestorePixelArtParametri : MonoBehaviour
{
    public Dropdown Disegni;
    public GameObject Quadro;
    public GameObject PopUp;
    public GameObject PopUpGesture;
    // Editor
    public Button iniziaButton;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Scurisci ScurisciSfondo;
    /// <summary>
    /// Written by GestorePixelArt.verificaCorrettezza before it reloads this scene; static so it
    /// outlives the scene change.
    /// </summary>
    public static string risultati;


    private void Awake()
    {
        indietroButton.onClick.AddListener(() => { StartCoroutine(Esci()); });
        buttonInfoGesture.onClick.AddListener(() =>
        {
            StartCoroutine(ApriPopUpGesture());

        });
        PopUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());

        });
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(WaitChiudi());

        });
        istruzioniButton.onClick.AddListener(() => {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito il bambino colora le immagini copiando i modelli proposti, sfidando la propria creatività e precisione."));
        });

        // Shown once, then cleared, so a later load of this scene without a new result opens no
        // popup.
        if (risultati != null)
        {
            StartCoroutine(ApriPopup("Risultati", risultati));
        }
        risultati = null;
    }
    private void Start()
    {
        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });
        Disegni.onValueChanged.AddListener((a)=> {
            // The option's text is used as the file name, so the dropdown labels must match the
            // PNG names.
            StartCoroutine(caricaIMG(Disegni.options[Disegni.value].text));
        });
        // Previews the initial model before the user touches the dropdown.
        StartCoroutine(caricaIMG("0"));
    }
    
    private IEnumerator caricaIMG(string immagine)
    {
        // Assigned before the request finishes, so the activity loads the latest selection even if
        // its preview failed to load.
        GestorePixelArt.immagine = immagine;
        string url = Path.Combine(Application.streamingAssetsPath, "PixelArt/" + immagine + ".png");
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();

            if (string.IsNullOrEmpty(uwr.error))
            {
                Texture2D texture = new Texture2D(16, 16);

                texture.LoadImage(uwr.downloadHandler.data);
                for (int i = 0; i < 16; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        // Same mapping as in GestorePixelArt: texture row j goes to row child 15 -
                        // j, so the image appears upright. For example, pixel (3, 15) lands in row
                        // child 0, column child 3.
                        Quadro.transform.GetChild(15 - j).GetChild(15 - i).GetComponent<Image>().color = texture.GetPixel(15 - i, j); ;
                    }
                }
            }
            else
            {
                // On a failed load the grid keeps the previous preview's colours.
                Debug.Log(uwr.error);
            }
        }
    }
    /// <summary>
    /// Metodo per gestire l'apertura del popup delle istruzioni
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApriPopup(string titolo, string testo)
    {
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;

        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
    private IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(0.05f);

        ScurisciSfondo.Attiva(true);
        PopUpGesture.SetActive(true);
    }
    private IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        // Closes the message popup first if both are open; the overlay is hidden either way.
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (PopUpGesture.activeSelf)
        {
            PopUpGesture.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }


    /// <summary>
    /// Metodo che avvia l'attività di Pixel Art.
    /// </summary>
    private void IniziaRunButtonClick()
    {
        // Only the scene is loaded here; the model name already travels through
        // GestorePixelArt.immagine.
        SceneManager.LoadScene("PixelArt");
    }
    private IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
