using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using System.Linq;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Builds the practice list for the content type chosen in the dropdown: 0 real words, 1
    /// minimal pairs, 2 syllables, 3 non-words. Any previous buttons are destroyed before new ones
    /// are made.
    /// </summary>
    public IEnumerator GeneraLista()
    {
        // Dropdown index 0 means no filter on each criterion below, so a criterion applies only
        // when its index is above 0.
        if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            // Keeps rows whose syllable count lies between the two displayed bounds, inclusive.
            // With bounds 2 and 4, words of 2, 3 or 4 syllables pass. int.Parse throws if a label
            // or numero_sillabe is not an integer.
            lista = GestoreInterfaccia.tabella.GetRowList().FindAll(x => int.Parse(x.numero_sillabe) <= int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text)).FindAll(x => int.Parse(x.numero_sillabe) >= int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text));
            Tabella.RandomizzaRighe(lista);
            if(campoClasseGrammaticale.GetComponent<Dropdown>().value != 0)
            {
                // The comparison uses the lowercased label, so class values in the table must be
                // stored in lowercase to match.
                lista = lista.FindAll(x => x.classe_grammaticale == campoClasseGrammaticale.GetComponentInChildren<Text>().text.ToLower());
            }

            if(campoFrequenza.GetComponent<Dropdown>().value != 0)
            {
                // Frequency labels are matched in lowercase, the same as grammatical class.
                lista = lista.FindAll(x => x.frequenza == campoFrequenza.GetComponentInChildren<Text>().text.ToLower());
            }

            if(campoSillabaAccentata.GetComponent<Dropdown>().value != 0)
            {
                // Stressed-syllable labels are matched in lowercase too.
                lista = lista.FindAll(x => x.accento_tonico == campoSillabaAccentata.GetComponentInChildren<Text>().text.ToLower());
            }

            if(!string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text))
            {
                // The typed prefix is lowercased, while parola is not, so StartsWith matches only
                // table words stored in lowercase.
                lista = lista.FindAll(x => x.parola.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
            }
            
            // Children 2 to 9 of campoStrutturaOrtografica are the first to eighth syllable
            // fields, in order. A field counts only when it is active and its label is not
            // "Tutte".
            if(campoStrutturaOrtografica.GetChild(2).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                lista = lista.FindAll(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text);
            }

            if(campoStrutturaOrtografica.GetChild(3).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // A second-syllable filter also requires the first-syllable value shown in child
                // 2, even when that field reads "Tutte" or is hidden. Each deeper level below
                // repeats this for every earlier level.
                lista = lista.FindAll(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            if(campoStrutturaOrtografica.GetChild(4).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // Matches the third-syllable spelling and also the first and second values as
                // displayed, so all three must agree for a word to survive.
                lista = lista.FindAll(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            if(campoStrutturaOrtografica.GetChild(5).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // Same cumulative rule: the fourth-syllable match also needs the first three
                // displayed values.
                lista = lista.FindAll(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            if(campoStrutturaOrtografica.GetChild(6).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // The fifth-syllable match also needs the four earlier displayed values.
                lista = lista.FindAll(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            if(campoStrutturaOrtografica.GetChild(7).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // The sixth-syllable match also needs the five earlier displayed values.
                lista = lista.FindAll(x => x.ortografia_VI_sillaba == campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            if(campoStrutturaOrtografica.GetChild(8).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // The seventh-syllable match also needs the six earlier displayed values.
                lista = lista.FindAll(x => x.ortografia_VII_sillaba == campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_VI_sillaba == campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            if(campoStrutturaOrtografica.GetChild(9).gameObject.activeSelf == true && campoStrutturaOrtografica.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                // The eighth-syllable match also needs all seven earlier displayed values.
                lista = lista.FindAll(x => x.ortografia_VIII_sillaba == campoStrutturaOrtografica.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_VI_sillaba == campoStrutturaOrtografica.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_VII_sillaba == campoStrutturaOrtografica.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            }

            // Destroy takes effect at the end of the frame, so the old buttons are still children
            // while the new ones are added.
            foreach (Transform parola in contenitoreParole)
            {
                Destroy(parola.gameObject);
            }

            //Comincio da 0 perchè qui non verrà tolta nessuna parola dato che è la lista base su cui si ragiona
            CambiaNumeroDiParole(0);

            // With a single word there is nothing to swap or delete, so both buttons of the last
            // entry and the button at child 2 of the list's parent are disabled.
            if(lista.Count == 1)
            {
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;

                // Child 2 of the list's parent is disabled together with the row buttons when only
                // one entry remains.
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
        {
            if(campoDoppieFonemi.value == 0)
            {
                foreach (Transform parola in contenitoreParole)
                {
                    Destroy(parola.gameObject);
                }

                // Pairs are loaded only on first use. Later calls reuse listaDoppie.
                if(listaDoppie.Count == 0)
                {
                    // The loading panel is shown and the raycaster is turned off so no input
                    // reaches the panel while the pairs load on a worker thread.
                    caricamento.SetActive(true);
                    ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
                    // CaricaDoppie runs off the main thread. It must not touch Unity objects,
                    // which are usable only from the main thread.
                    Task t = Task.Run(() => {CaricaDoppie();});
                    // The coroutine polls once per frame until the task ends. It continues the
                    // same way whether the task finished or faulted.
                    yield return new WaitUntil(() => t.IsCompleted);
                    ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
                    caricamento.SetActive(false);
                }

                
                GestioneStrutturaSillabicaDoppie();
            }
            else if(campoDoppieFonemi.value == 1)
            {
                foreach (Transform parola in contenitoreParole)
                {
                    Destroy(parola.gameObject);
                }

                // Waits for the phoneme-based pair search to finish before listaCoppia is read
                // below.
                yield return StartCoroutine(GestioneStrutturaSillabicaFonemi());
            }

            // Pairs are shown only when the search produced at least one.
            if(listaCoppia.Count > 0)
            {
                MostraCoppieMinime();
            }

            // A lone pair gets the same disabled swap and delete controls as a lone word.
            if(listaCoppia.Count == 1)
            {
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;

                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        {
            //Le parole sillaba hanno solo la struttura ortografica come parametro
            // Starts from the full syllable table, so no criterion other than spelling structure
            // applies.
            listaSillabe = GestoreInterfaccia.sillaba.GetRowList();

            // Only a single spelling-structure field exists for syllables. "Tutte" or a hidden
            // field keeps the full table.
            if(strutturaOrtograficaSillaba.gameObject.activeSelf == true && strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
            {
                listaSillabe = GestoreInterfaccia.sillaba.GetRowList().FindAll(x => x.struttura_ortografica == strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text);
                
            }
            Sillabe.RandomizzaRighe(listaSillabe);

            foreach (Transform parola in contenitoreParole)
            {
                Destroy(parola.gameObject);
            }

            //Comincio da 0 perchè qui non verrà tolta nessuna parola dato che è la lista base su cui si ragiona
            CambiaNumeroDiParoleSillabe(0);

            // A single syllable leaves nothing to swap or delete.
            if(listaSillabe.Count == 1)
            {
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;

                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            // Input is blocked while the non-word list is generated, because that generation spans
            // several frames.
            caricamento.SetActive(true);
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
            //Comincio da 0 perchè qui non verrà tolta nessuna parola dato che è la lista base su cui si ragiona
            yield return StartCoroutine(CambiaNumeroDiNonParole(0));
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
            caricamento.SetActive(false);
        }
    }

    /// <summary>
    /// Adds one entry button to contenitoreParole. tipologia selects which list must be non-empty.
    /// Any value other than "Parola" or "Sillaba" is treated as a non-word.
    /// </summary>
    public void CreaBottoneParola(string parola, int posizione, string tipologia)
    {
        // No button is made when the matching list is empty, so a call with nothing to show adds
        // nothing.
        if(tipologia == "Parola" && lista.Count > 0)
        {
            //Qui viene creato il bottone di ogni singola parola
            GameObject bottone_Parola = Instantiate(PrefabParola);
            bottone_Parola.GetComponentInChildren<Text>().text = parola;
            // SetParent keeps world position by default. The scale is reset after it, because
            // re-parenting under a scaled canvas changes localScale.
            bottone_Parola.transform.SetParent(contenitoreParole);
            bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            
            //Ogni bottone ha una funzione per rimuovere la parola dalla lista delle parole da fare
            //Attenzione, il pulsation viene aggiunto solo se lista contiene delle parole, altrimenti il programma crasha
            //Questo succede quando si cerca di rimuovere una parola dopo che l'utente ha scritto parole a caso e si fa la ricerca
            bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElemento(posizione)));
            // Child 1 swaps and child 2 deletes the entry. The prefab must keep that child order.
            // posizione is fixed when the button is made.
            bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
        }
        else if(tipologia == "Sillaba" && listaSillabe.Count > 0)
        {
            //Qui viene creato il bottone di ogni singola parola
            GameObject bottone_sillaba = Instantiate(PrefabParola);
            bottone_sillaba.GetComponentInChildren<Text>().text = parola;
            bottone_sillaba.transform.SetParent(contenitoreParole);
            bottone_sillaba.transform.localScale = new Vector3(1, 1, 1);

            //Ogni bottone ha una funzione per rimuovere la parola dalla lista delle parole da fare
            //Attenzione, il pulsation viene aggiunto solo se lista contiene delle parole, altrimenti il programma crasha
            //Questo succede quando si cerca di rimuovere una parola dopo che l'utente ha scritto parole a caso e si fa la ricerca
            bottone_sillaba.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElemento(posizione)));
            // The fixed posizione is the index the caller gave when this button was made.
            bottone_sillaba.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
        }
        else if(listaNonParole.Count > 0)
        {
            //Qui viene creato il bottone di ogni singola parola
            GameObject bottone_Parola = Instantiate(PrefabParola);
            bottone_Parola.GetComponentInChildren<Text>().text = parola;
            bottone_Parola.transform.SetParent(contenitoreParole);
            bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            
            //Ogni bottone ha una funzione per rimuovere la parola dalla lista delle parole da fare
            //Attenzione, il pulsation viene aggiunto solo se lista contiene delle parole, altrimenti il programma crasha
            //Questo succede quando si cerca di rimuovere una parola dopo che l'utente ha scritto parole a caso e si fa la ricerca
            bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElemento(bottone_Parola.transform.GetSiblingIndex())));
            bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(bottone_Parola.transform.GetSiblingIndex())));
        }
    }

    /// <summary>
    /// A minimal pair is shown on one button as "parola1/parola2", for example "pane/cane".
    /// </summary>
    public void CreaBottoneCoppiaMinima(string parola1, string parola2, int posizione)
    {
        if(listaCoppia.Count > 0)
        {
            //Qui viene creato il bottone di ogni coppia di parole minime
            GameObject bottone_Parola = Instantiate(PrefabParola);
            bottone_Parola.transform.GetChild(0).GetComponent<Text>().text = parola1 + "/" + parola2;
            bottone_Parola.transform.SetParent(contenitoreParole);
            bottone_Parola.transform.localScale = new Vector3(1, 1, 1);
            
            //Ogni bottone ha una funzione per rimuovere la parola dalla lista delle parole da fare
            //Attenzione, il pulsation viene aggiunto solo se lista contiene delle parole, altrimenti il programma crasha
            //Questo succede quando si cerca di rimuovere una parola dopo che l'utente ha scritto parole a caso e si fa la ricerca
            bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(CambiaElementoCoppia(posizione)));
            // Swapping replaces the whole pair through CambiaElementoCoppia, while deletion uses
            // the same EliminaElemento as single entries.
            bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EliminaElemento(posizione)));
        }
    }
}
