/*
 * Drives the setup screen of the timeline task: the user picks a hint mode, a class, an era and
 * exactly four events. Starting writes these choices as JSON text into a Text component on an
 * object kept across scene loads, then loads LaLineaDelTempo. When this screen loads again, Awake
 * finds that object by its clone name, restores the dropdowns and the selection, shows any results
 * left in the static risultati, and destroys the object. Listeners are added only after the
 * restore, so setting the dropdown values there does not trigger the rebuild handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;
using TMPro;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

public class GestoreLaLineaDelTempoParametri : MonoBehaviour
{
    [Header("Suoni")]
    public AudioSource bottoni;

    [Header("Gestore")]
    public Button iniziaButton;
    public Button infoSuggerimentiButton;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;
    public Dropdown dropDownSuggerimento;
    public Dropdown dropDownClasse;
    public Dropdown dropDownEpoca;
    public GameObject PopUp;
    public GameObject popUpGesture;
    public GameObject PrefabEvento;
    public Scurisci ScurisciSfondo;

    /// <summary>
    /// Set from outside this class; Awake shows it once in a popup when parameters are restored,
    /// then clears it.
    /// </summary>
    public static string risultati;

    public Transform contentListaEventi;
    public TextMeshProUGUI titoloEventiSelezionati;

    /// <summary>
    /// Ids of the chosen events, at most four; it survives era changes, so events from different
    /// eras can be combined, and is emptied only when the class changes.
    /// </summary>
    private List<string> eventiSelezionati = new List<string>();

    private GameObject JsonParametri;

    private void Awake()
    {
        // Instantiate names its copy with a "(Clone)" suffix, so this finds the object kept by
        // IniziaRunButtonClick; the original it was copied from is not kept across the load.
        JsonParametri = GameObject.Find("JsonParametri(Clone)");

        if (JsonParametri != null)
        {
            JObject parameter = JObject.Parse(JsonParametri.GetComponent<Text>().text);

            // Each value was written as a quoted string, so it is read back through ToString and
            // parsed as an integer.
            dropDownSuggerimento.value = Int32.Parse((parameter["prompt"]).ToString());
            dropDownClasse.value = Int32.Parse((parameter["classe"]).ToString());
            // The listeners are not added yet: the eras of the restored class are put in the list
            // here, before the era is restored.
            CambiaClasse();
            dropDownEpoca.value = Int32.Parse((parameter["epoca"]).ToString());
            // This must follow CambiaClasse, which empties the selection; ids are split on commas,
            // so an id containing a comma would come back as two.
            eventiSelezionati = (parameter["eventi"]).ToString().Split(',').ToList();
            // Parameters are saved only with four events chosen, so the count is set to 4
            // directly.
            titoloEventiSelezionati.text = "Seleziona 4 eventi (4/4)";

            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            risultati = null;
            Destroy(JsonParametri);
        }

        iniziaButton.onClick.AddListener(() => IniziaRunButtonClick());
        indietroButton.onClick.AddListener(() => StartCoroutine(Esci()));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine(ApriPopUpGesture()));
        dropDownClasse.onValueChanged.AddListener((int a) => CambiaClasse());
        dropDownEpoca.onValueChanged.AddListener((int a) => CaricaEventi());
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        infoSuggerimentiButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, si illuminerà una card e la data\u00A0corrispondente.")));
        istruzioniButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Istruzioni", "In questo compito si presenteranno eventi appartenenti ad epoche storiche. Lo studente dovrà spostare correttamente la data presente sulla linea temporale sull'evento\u00A0corrispondente.")));

        CaricaEventi();
    }

    public void CambiaClasse()
    {
        eventiSelezionati = new List<string>();
        titoloEventiSelezionati.text = "Seleziona 4 eventi (" + eventiSelezionati.Count().ToString() + "/4)";

        dropDownEpoca.ClearOptions();
        List<string> epoche = new List<string>();
        // Class index 0 offers three eras, 1 offers four and any higher index all five.
        if (dropDownClasse.value == 0)
            epoche = new List<string> { "Preistoria", "Età antica", "Età medievale" };
        else if (dropDownClasse.value == 1)
            epoche = new List<string> { "Preistoria", "Età antica", "Età medievale", "Età moderna" };
        else
            epoche = new List<string> { "Preistoria", "Età antica", "Età medievale", "Età moderna", "Età contemporanea" };
        dropDownEpoca.AddOptions(epoche);
        dropDownEpoca.value = 0;
        // Called directly because assigning 0 raises no change event when the era was already 0,
        // and before Awake adds listeners no event is raised at all.
        CaricaEventi();
    }
    public void CaricaEventi()
    {
        foreach (Transform child in contentListaEventi.transform)
        {
            Destroy(child.gameObject);
        }

        // Events are matched on the shown era text, so the labels above must equal the epoca
        // values in the rows exactly.
        var eventi = GestoreInterfaccia.eventiLineaDelTempo.GetRowList().Where(x => x.epoca == dropDownEpoca.options[dropDownEpoca.value].text).ToList();

        foreach (var evento in eventi)
        {
            GameObject nuovoEvento = Instantiate(PrefabEvento);

            nuovoEvento.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = evento.evento;

            nuovoEvento.transform.SetParent(contentListaEventi);
            nuovoEvento.transform.localScale = Vector3.one;

            nuovoEvento.name = evento.id;
            // A chosen event is marked as it is made: a list rebuilt in the frame that destroys
            // the old one would have Find reach the old item of the same name.
            nuovoEvento.transform.GetChild(2).GetComponent<Image>().enabled = eventiSelezionati.Contains(evento.id);

            nuovoEvento.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Up to four events can be marked; with four chosen, clicking an unmarked event
                // changes nothing, while clicking a marked one always unmarks it.
                if (eventiSelezionati.Count() < 4 && !nuovoEvento.transform.GetChild(2).GetComponent<Image>().enabled)
                {
                    nuovoEvento.transform.GetChild(2).GetComponent<Image>().enabled = true;
                    eventiSelezionati.Add(evento.id);
                }
                else if (nuovoEvento.transform.GetChild(2).GetComponent<Image>().enabled)
                {
                    nuovoEvento.transform.GetChild(2).GetComponent<Image>().enabled = false;
                    eventiSelezionati.Remove(evento.id);
                }
                titoloEventiSelezionati.text = "Seleziona 4 eventi (" + eventiSelezionati.Count().ToString() + "/4)";

            });
        }

        if(eventiSelezionati.Count > 0)
        {
            for (int i = 0; i < eventiSelezionati.Count; i++)
            {
                if (contentListaEventi.Find(eventiSelezionati[i]))
                {
                    contentListaEventi.Find(eventiSelezionati[i]).transform.GetChild(2).GetComponent<Image>().enabled = true;
                }
            }
        }
    }

    private void IniziaRunButtonClick()
    {
        if (eventiSelezionati.Count() == 4)
        {
            GameObject parameter = new GameObject();
            parameter.AddComponent<Text>();

            parameter.GetComponent<Text>().text = "{\n" +
                        "    \"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\",\n" +
                        "    \"classe\": \"" + dropDownClasse.value.ToString() + "\",\n" +
                        "    \"epoca\": \"" + dropDownEpoca.value.ToString() + "\",\n" +
                        "    \"eventi\": \"" + string.Join(",", eventiSelezionati) + "\",\n" +
                        "}";

            parameter.name = "JsonParametri";

            // Only the clone survives loading LaLineaDelTempo, carrying the parameters there.
            DontDestroyOnLoad(Instantiate(parameter));
            SceneManager.LoadScene("LaLineaDelTempo");
        }
        else
        {
            StartCoroutine(ApriPopup("Attenzione","Per proseguire è necessario selezionare 4 eventi."));
        }
    }


    IEnumerator ApriPopup(string titolo, string testo)
    {
        // Text is filled after a 0.05 s wait: child 0's first child takes the title and child 1
        // the body.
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

    /// <summary>
    /// Shared by both close buttons: after 0.2 s it hides PopUp if it is open, otherwise the
    /// gesture popup, and in either case clears the dimmed background.
    /// </summary>
    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        else if (popUpGesture.activeSelf)
        {
            popUpGesture.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

    IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        SceneManager.LoadScene("DisciplineScolastiche");
    }
}
