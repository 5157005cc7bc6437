/*
 * Runs a settings screen that collects a suggestion level, a classe and a set of territories, then
 * starts the RiconosciITerritori scene with them. Awake wires the buttons to handlers and popup
 * coroutines. If it finds the parameter object made by IniziaRunButtonClick, it restores the
 * dropdowns and territory colours from it and shows any stored risultati. The territory selection
 * is held only in the colours of entry images inside popupTerritori. WaitChiudi turns those
 * colours into the label on buttonTerritori, and IniziaRunButtonClick reads that label back into
 * the JSON it passes to the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
public class GestoreRiconosciITerritoriParametri : MonoBehaviour
{
    public AudioSource bottoni;
    public Button iniziaButton;
    public Button infoSuggerimentiButton;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Button buttonTerritori;

    public Dropdown dropDownSuggerimento, dropDownClasse;
    public GameObject PopUp, popUpGesture, popupTerritori;
    public Scurisci ScurisciSfondo;


    public VideoPlayer video;

    /// <summary>
    /// Static, so it outlives scene loads; it is shown in a popup and cleared only by an Awake that
    /// finds the parameter object.
    /// </summary>
    public static string risultati;

    void Awake()
    {
        iniziaButton.onClick.AddListener(() => { IniziaRunButtonClick(); });
        indietroButton.onClick.AddListener(() => { StartCoroutine(Esci()); });
        buttonInfoGesture.onClick.AddListener(() => { StartCoroutine(ApriPopUpGesture()); });
        buttonTerritori.onClick.AddListener(() => { StartCoroutine(ApriPopUpCategoria()); });
        dropDownClasse.onValueChanged.AddListener((a) => { CambiaClasse(); });
        // Each popup's close button is child 1 of its header (child 0); all three share
        // WaitChiudi, which closes whichever popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        popupTerritori.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });
        infoSuggerimentiButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, verranno resi non selezionabili alcuni distrattori.")); });
        istruzioniButton.onClick.AddListener(() => { StartCoroutine(ApriPopup("Istruzioni", "In questo compito verrà richiesto di collocare il pin in una specifica area geografica rispettando la richiesta fornita.")); });

        // Imposta il percorso del video nell'oggetto VideoPlayer
        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, "RiconosciITerritori.mp4");
       

        // Instantiate appends "(Clone)" to the name, so this finds the persistent object that
        // IniziaRunButtonClick creates.
        GameObject parametri = GameObject.Find("JsonParametri(Clone)");
        if (parametri != null)
        {
            JObject a = JObject.Parse(parametri.GetComponent<Text>().text);

            // The JSON stores every value as a string, hence the int.Parse on its text.
            dropDownSuggerimento.value = int.Parse(a["prompt"].ToString());
            dropDownClasse.value = int.Parse(a["classe"].ToString());
            buttonTerritori.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = a["territori"].ToString();

            // Child 0 of popupTerritori is the header and children 1 to 3 hold one group per
            // classe, so dropdown value 0 maps to child 1. Each group holds rows, and each entry
            // in a row has an Image at child 1 whose colour marks selection and a Text label at
            // child 2.
            Transform padre = popupTerritori.transform.GetChild(dropDownClasse.value + 1);

            // With a specific list, an entry turns orange if its label occurs anywhere in the
            // stored comma-separated text, and dark blue otherwise; with "Tutte" the colours are
            // left as they are.
            if (a["territori"].ToString() != "Tutte")
            {
                for (int i = 0; i < padre.childCount; i++)
                {
                    for (int l = 0; l < padre.GetChild(i).childCount; l++)
                    {
                        if (a["territori"].ToString().Contains(padre.GetChild(i).GetChild(l).GetChild(2).GetComponent<Text>().text))
                            padre.GetChild(i).GetChild(l).GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                        else
                            padre.GetChild(i).GetChild(l).GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                    }
                }
            }
            // Destroyed after reading, so a later Find sees only a newly created object.
            Destroy(parametri);

            if(risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
            
        }
    }


    /// <summary>
    /// Resets the label to "Tutte", shows only the group for the chosen classe among children 1 to
    /// 3, then sets both titles; any value other than 0 or 1 takes the last branch.
    /// </summary>
    public void CambiaClasse()
    {
        buttonTerritori.GetComponentInChildren<TextMeshProUGUI>().text = "Tutte";
        for (int i = 1; i <= 3; i++)
            popupTerritori.transform.GetChild(i).gameObject.SetActive(false);
           

        popupTerritori.transform.GetChild(dropDownClasse.value+1).gameObject.SetActive(true);

        if (dropDownClasse.value == 0)
        {
            titoloCampoTerritori.text = "Regioni italiane";
            popupTerritori.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Regioni italiane";
        }
        else if (dropDownClasse.value == 1)
        {
            titoloCampoTerritori.text = "Nazioni europee";
            popupTerritori.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Nazioni europee";
        }
        else
        {
            titoloCampoTerritori.text = "Continenti";
            popupTerritori.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Continenti" ; 
        }
    }
    public Text titoloCampoTerritori; 
    /// <summary>
    /// Toggles the clicked entry, where orange means selected. A selected entry is turned off only
    /// if another entry in the current group is also orange, so at least one stays selected. The
    /// sound plays only when the colour changes.
    /// </summary>
    public void TerritorioSelezionata()
    {
        bool altro = false;
        if(EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
        {
            Transform padre = popupTerritori.transform.GetChild(dropDownClasse.value + 1);
            for (int i = 0; i < padre.childCount; i++)
            {
                for(int j= 0; j < padre.GetChild(i).childCount; j++)
                {
                    if(EventSystem.current.currentSelectedGameObject.transform != padre.GetChild(i).GetChild(j))
                    {
                        if (padre.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
                        {
                            altro = true;
                            break;
                        }
                    }
                }
            }
            if (altro)
            {
                EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                bottoni.Play(); 

            }
        }
        else
        {
            EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
            bottoni.Play();
        }
    }

    private void IniziaRunButtonClick()
    {
        // The parameters travel to the next scene as JSON text in a Text component whose
        // GameObject survives the load.
        GameObject parametri = new GameObject();
        parametri.AddComponent<Text>();

        // For example, suggestion 1, classe 0 and label "A, B" give prompt "1", territori "A, B"
        // and classe "0", all as strings, with a comma after the last pair.
        parametri.GetComponent<Text>().text = "{\n" +
            "    \"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\"," +
            "\n" + "    \"territori\": \"" + buttonTerritori.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text+ "\"," +
            "\n" + "    \"classe\": \"" + dropDownClasse.value.ToString() +  "\"," + 
             "\n}";

        parametri.name = "JsonParametri";
        // The clone, not parametri itself, is kept across the load, and its name becomes
        // "JsonParametri(Clone)", the name Awake searches for.
        DontDestroyOnLoad(Instantiate(parametri));
        SceneManager.LoadScene("RiconosciITerritori");
    }

    IEnumerator ApriPopup(string titolo, string testo)
    {
        // Each opener waits 0.05 s. This one then fills the header title (child 0 of child 0) and
        // the body text (child 1) and darkens the background.
        yield return new WaitForSeconds(0.05f);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }

    IEnumerator ApriPopUpCategoria()
    {
        yield return new WaitForSeconds(0.05f);
        ScurisciSfondo.Attiva(true);
        popupTerritori.SetActive(true);
    }

    IEnumerator WaitChiudi()
    {
        // After a 0.2 s pause, closes only the first open popup in the order PopUp, popUpGesture,
        // popupTerritori.
        yield return new WaitForSeconds(0.2f);
        if (PopUp.activeSelf)
            PopUp.SetActive(false);
        else if (popUpGesture.activeSelf)
            popUpGesture.SetActive(false);
        else if (popupTerritori.activeSelf)
        {
            popupTerritori.SetActive(false);
            string stringa = "";
            Transform padre = popupTerritori.transform.GetChild(dropDownClasse.value + 1);
            // ver turns true as soon as any entry is not orange, which means the selection is
            // partial.
            bool ver = false;
            for (int i = 0; i < padre.childCount; i++)
            {
                for (int l = 0; l < padre.GetChild(i).childCount; l++)
                {
                    if (padre.GetChild(i).GetChild(l).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255))
                    {
                        stringa += padre.GetChild(i).GetChild(l).GetChild(2).GetComponent<Text>().text + ", ";
                    }
                    else if (!ver)
                        ver = true;
                }
            }
            // For example, orange A and B with C unselected build "A, B, ", and Substring drops
            // the trailing ", " to give "A, B". If every entry is orange, the label becomes
            // "Tutte".
            if (ver)
                buttonTerritori.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = stringa.Substring(0, stringa.Length - 2);
            else
                buttonTerritori.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =  "Tutte";
            
            popupTerritori.SetActive(false);
        }
        // The background is restored in every case, even when no popup was open.
        ScurisciSfondo.Attiva(false);
    }

    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        // Returns to the DisciplineScolastiche scene after the same 0.05 s delay the popups use.
        SceneManager.LoadScene("DisciplineScolastiche");
    }

}
