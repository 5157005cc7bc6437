using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GestoreSchedeDidattiche : MonoBehaviour
{
    public GameObject PrefabElemento;
    public GameObject scenaListaArgomenti;
    public GameObject scenaListaSchedeDidattiche;
    public GameObject Caricamento;
    public GameObject PopUp;
    public Button indietroButton;
    public Button buttonInizia;
    public Dropdown campoAnno;
    public Dropdown campoOrdinamento;
    public Text testoNessunArgomento;
    public Text testoNessunaSchedaDidattica;
    public Text anteprimaSchedaSelezionata;
    public Transform contentListaArgomenti;
    public Transform contentListaSchedeDidattiche;
    private Transform schedaSelezionataTransform;
    public AudioSource bottoni;
    public Scurisci ScurisciSfondo;
    private List<Quesiti.Riga> listaQuesitiSchedeDidattichePrimaria;
    private List<Quesiti.Riga> listaQuesitiSchedeDidatticheSecondaria;

    public static string risultati;
    public static string valoreAnno;
    public static string valoreOrdinamento;

    private void Awake()
    {
        // Aggiunge alla funzione del pulsante "indietroButton" il suo relativo effetto:
        indietroButton.onClick.AddListener(delegate { IndietroButtonClick(); });

        // Varia testo:
        testoNessunArgomento.text += GestoreDisciplineScolastiche.ultimoPannelloScelto.ToLower();

        // Carica il database:
        CaricaDatabase();

        // Aggiunge alla funzione del pulsante "PopUp.transform.GetChild(0)" il suo relativo effetto:
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(WaitChiudi()); });

        // Aggiunge alla funzione del campo "campoAnno" il suo relativo effetto:
        campoAnno.onValueChanged.AddListener(delegate { AggiornaCampoAnno(); });

        // Aggiunge alla funzione del campo "campoOrdinamento" il suo relativo effetto:
        campoOrdinamento.onValueChanged.AddListener(delegate { AggiornaCampoOrdinamento(); });

        // The static values survive a scene reload, so a null means the screen was opened fresh
        // rather than reached on the way back from the "Scheda" scene.
        if (valoreOrdinamento == null)
        {
            // Carica elenco argomenti:
            CaricaListaArgomenti();
        }
        else
        {
            // Restores the last school level before the year, because setting campoOrdinamento
            // fires AggiornaCampoOrdinamento, which rebuilds the year options and resets the year
            // (and the saved valoreAnno) to 0; the saved year is read first.
            string annoSalvato = valoreAnno;
            campoOrdinamento.value = int.Parse(valoreOrdinamento);
            campoAnno.value = int.Parse(annoSalvato);
            // Setting a Dropdown to the value it already holds fires no onValueChanged, so a
            // restored year 0 would leave the topic list empty; the call here fills it by hand.
            if (campoAnno.value == 0)
            {
                AggiornaCampoAnno();
            }
        }

        // Ritorno dalla scena "Scheda"
        if (risultati != null)
        {
            // The results are cleared right away so they are shown once, not again on a later
            // visit.
            StartCoroutine(ApriPopup("Risultati", risultati));
            risultati = null;
        }
    }

    private void CaricaDatabase()
    {
        listaQuesitiSchedeDidattichePrimaria = GestoreInterfaccia.quesitiSchedeDidattichePrimaria.GetRowList();
        listaQuesitiSchedeDidatticheSecondaria = GestoreInterfaccia.quesitiSchedeDidatticheSecondaria.GetRowList();
    }

    public void CaricaListaArgomenti()
    {
        // Dropdown index 0 picks the primary list; years are stored as text from "1", so index 2
        // matches rows with anno "3". Distinct after OrderBy keeps each topic once, in
        // alphabetical order.
        foreach (string argomento in (campoOrdinamento.value == 0 ? listaQuesitiSchedeDidattichePrimaria : listaQuesitiSchedeDidatticheSecondaria).Where(x => x.materia == GestoreDisciplineScolastiche.ultimoPannelloScelto.ToLower() && x.anno == (campoAnno.value + 1).ToString()).OrderBy(x => x.argomento).Select(x => x.argomento).Distinct())
        {
            GameObject nuovoArgomento = Instantiate(PrefabElemento);
            nuovoArgomento.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = argomento;
            nuovoArgomento.transform.SetParent(contentListaArgomenti);
            nuovoArgomento.GetComponent<Button>().onClick.AddListener(() => { ApriScenaSchedeDidattiche(argomento); });
            nuovoArgomento.transform.localScale = Vector3.one;
        }
        // Kept as text so Awake can restore them with int.Parse after a scene change.
        valoreAnno = campoAnno.value.ToString();
        valoreOrdinamento = campoOrdinamento.value.ToString();
    }

    private void CaricaSchedeDidattiche(string argomento)
    {
        // Unlike the topic list, this ignores the year and does not sort; Distinct on the
        // anonymous type drops rows that repeat both scheda and descrizione.
        foreach (var quesito in (campoOrdinamento.value == 0 ? listaQuesitiSchedeDidattichePrimaria : listaQuesitiSchedeDidatticheSecondaria).FindAll(x => x.materia == GestoreDisciplineScolastiche.ultimoPannelloScelto.ToLower() && x.argomento == argomento).Select(x => new { scheda = x.scheda, descrizione = x.descrizione }).Distinct())
        {
            GameObject nuovaScheda = Instantiate(PrefabElemento);
            nuovaScheda.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = quesito.scheda;
            nuovaScheda.transform.SetParent(contentListaSchedeDidattiche);
            // The lambda captures this loop's own nuovaScheda and quesito, so each button previews
            // its own worksheet.
            nuovaScheda.GetComponent<Button>().onClick.AddListener(() => { MostraAnteprimaSchedaScelta(nuovaScheda, quesito.descrizione, argomento, quesito.scheda); });
            nuovaScheda.transform.localScale = Vector3.one;
        }
    }

    private void AggiornaCampoAnno()
    {
        // Pulisci la lista della disciplina precedentemente scelta:
        foreach (Transform filaTransform in contentListaArgomenti)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not skip any.
            Destroy(filaTransform.gameObject);
        }

        // Carica la lista dei quesiti della relativa disciplina a quella della disciplina scelta:
        foreach (string argomento in (campoOrdinamento.value == 0 ? listaQuesitiSchedeDidattichePrimaria : listaQuesitiSchedeDidatticheSecondaria).Where(x => x.materia == GestoreDisciplineScolastiche.ultimoPannelloScelto.ToLower() && x.anno == (campoAnno.value + 1).ToString()).OrderBy(x => x.argomento).Select(x => x.argomento).Distinct())
        {
            GameObject nuovoArgomento = Instantiate(PrefabElemento);
            nuovoArgomento.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = argomento;
            nuovoArgomento.transform.SetParent(contentListaArgomenti);
            nuovoArgomento.GetComponent<Button>().onClick.AddListener(() => { ApriScenaSchedeDidattiche(argomento); });
            nuovoArgomento.transform.localScale = Vector3.one;
        }
    }

    private void AggiornaCampoOrdinamento()
    {
        // Va in base a quale scuola è stata scelta:
        if (campoOrdinamento.value == 0)
        {
            // Pulisci il campo:
            campoAnno.options.Clear();

            // Aggiunge altre opzioni:
            campoAnno.AddOptions("I;II;III;IV;V".Split(';').ToList());
        }
        else
        {
            // Pulisci il campo:
            campoAnno.options.Clear();

            // Aggiunge altre opzioni:
            campoAnno.AddOptions("I;II;III".Split(';').ToList());
        }

        // Resets the year after the options are swapped, since the old index may not exist in the
        // shorter secondary list of three years.
        campoAnno.value = 0;
        // Kept in step by hand because the method does not go through CaricaListaArgomenti, which
        // is where the saved values are otherwise written.
        valoreAnno = "0";
        
        // Pulisci la lista della disciplina precedentemente scelta:
        foreach (Transform filaTransform in contentListaArgomenti)
        {
            Destroy(filaTransform.gameObject);
        }

        // Carica la lista dei quesiti della relativa disciplina a quella della disciplina scelta:
        foreach (string argomento in (campoOrdinamento.value == 0 ? listaQuesitiSchedeDidattichePrimaria : listaQuesitiSchedeDidatticheSecondaria).Where(x => x.materia == GestoreDisciplineScolastiche.ultimoPannelloScelto.ToLower() && x.anno == (campoAnno.value + 1).ToString()).OrderBy(x => x.argomento).Select(x => x.argomento).Distinct())
        {
            GameObject nuovoArgomento = Instantiate(PrefabElemento);
            nuovoArgomento.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = argomento;
            nuovoArgomento.transform.SetParent(contentListaArgomenti);
            nuovoArgomento.GetComponent<Button>().onClick.AddListener(() => { ApriScenaSchedeDidattiche(argomento); });
            nuovoArgomento.transform.localScale = Vector3.one;
        }
    }

    private void ApriScenaSchedeDidattiche(string argomentoScelto)
    {
        bottoni.Play();
        testoNessunaSchedaDidattica.text = "Seleziona una scheda didattica di \n\"" + argomentoScelto + "\"";

        CaricaSchedeDidattiche(argomentoScelto);

        scenaListaArgomenti.gameObject.SetActive(false);
        scenaListaSchedeDidattiche.gameObject.SetActive(true);
    }

    private void IndietroButtonClick()
    {
        bottoni.Play();
        // Controlla quale scena sia attiva e in base a quella fa qualcosa:
        if (scenaListaArgomenti.activeSelf)
        {
            // Torna alla scena "DisciplineScolastiche":
            StartCoroutine(ApriScenaDisciplineScolastiche());
        }
        else if (scenaListaSchedeDidattiche.activeSelf)
        {
            // Pulisci eventuali liste generate da suoi eventi:
            foreach (Transform filaTransform in contentListaSchedeDidattiche)
            {
                Destroy(filaTransform.gameObject);
            }

            // Ripristina eventuali parti modificate:
            testoNessunaSchedaDidattica.gameObject.SetActive(true);
            // Hides the start button's parent so the next topic opens with no worksheet preview
            // shown.
            buttonInizia.transform.parent.gameObject.SetActive(false);

            // Cambia scena:
            scenaListaSchedeDidattiche.SetActive(false);
            scenaListaArgomenti.SetActive(true);
        }
    }

    IEnumerator ApriPopup(string titolo, string testo)
    {
        // A short delay before filling the popup; in Awake this also runs the update after the
        // first frame rather than during scene load.
        yield return new WaitForSeconds((float)0.05);
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    IEnumerator ApriScenaDisciplineScolastiche()
    {
        // Clearing the saved choices makes the next visit to this screen start from the default
        // topic list.
        valoreAnno = null;
        valoreOrdinamento = null;
        // The delay lets the button sound start before the scene is unloaded.
        yield return new WaitForSeconds((float)0.05);
        SceneManager.LoadScene("DisciplineScolastiche");
    }

    IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        // Only hides the popup if it is still open, while the dark background is always turned
        // off.
        if (PopUp.activeSelf)
        {
            PopUp.SetActive(false);
        }
        ScurisciSfondo.Attiva(false);
    }

    private void MostraAnteprimaSchedaScelta(GameObject gameObjectSchedaScelta, string descrizione, string argomento, string scheda)
    {
        bottoni.Play();
        // Ripristina i parametri di prima:
        if (schedaSelezionataTransform != null)
        {
            // Re-enables the previously chosen entry and hides its highlight so only one entry is
            // selected at a time.
            schedaSelezionataTransform.GetComponent<Button>().enabled = true;
            schedaSelezionataTransform.GetChild(2).GetComponent<Image>().enabled = false;
        }

        // Modifica i parametri:
        gameObjectSchedaScelta.GetComponent<Button>().enabled = false;
        // Disabling the chosen button stops a second click from replaying the sound and rebuilding
        // the start action.
        gameObjectSchedaScelta.transform.GetChild(2).GetComponent<Image>().enabled = true;

        // Cambia testo:
        anteprimaSchedaSelezionata.text = descrizione;

        // Imposta la scheda selezionata come quella data:
        schedaSelezionataTransform = gameObjectSchedaScelta.transform;

        // Controlla che sia attivo il padre del bottone:
        if (!buttonInizia.transform.parent.gameObject.activeSelf)
        {
            buttonInizia.transform.parent.gameObject.SetActive(true);
            testoNessunaSchedaDidattica.gameObject.SetActive(false);
        }

        // Rimuove tutti gli eventi del pulsante che avvia la scena:
        buttonInizia.onClick.RemoveAllListeners();

        // Aggiunge alla funzione del pulsante "buttonInizia" il suo relativo effetto:
        buttonInizia.onClick.AddListener(() => { GestoreScheda.materia = GestoreDisciplineScolastiche.ultimoPannelloScelto; GestoreScheda.argomento = argomento; GestoreScheda.scheda = scheda; valoreAnno = campoAnno.value.ToString(); valoreOrdinamento = campoOrdinamento.value.ToString(); SceneManager.LoadSceneAsync("Scheda"); });

        // Ricostruisce intero schema:
        LayoutRebuilder.ForceRebuildLayoutImmediate(anteprimaSchedaSelezionata.GetComponent<RectTransform>());

        // Imposta scroll to up:
        anteprimaSchedaSelezionata.transform.parent.parent.parent.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }
}
