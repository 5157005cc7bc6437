using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Coroutine that rebuilds the whole list for the mode picked in the content dropdown: 0 words,
    /// 1 minimal pairs, 2 syllables, 3 non-words. Any other value leaves the list untouched.
    /// </summary>
    public IEnumerator GeneraLista()
    {
        //PAROLE
        if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 0)
        {
            //Tutte le righe;
            lista = GestoreInterfaccia.tabella.GetRowList();
            //Randomizza le righe;
            Tabella.RandomizzaRighe(lista);
            //Seleziona le righe estraendo quelle che corrispondono all'opzione corrispondente del filtro Numero Sillabe;
            lista = lista.FindAll(x => int.Parse(x.numero_sillabe) <= int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text)).FindAll(x => int.Parse(x.numero_sillabe) >= int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text)).FindAll(x => x.classe_grammaticale != "articolo" && x.classe_grammaticale != "congiunzione" && x.classe_grammaticale != "interiezione").FindAll(x => int.Parse(x.numero_lettere) <= 10);
            //Seleziona le righe estraendo quelle che corrispondono all'opzione corrispondente del filtro Classe Grammaticale;
            if (campoClasseGrammaticale.GetComponent<Dropdown>().value != 0)
                lista = lista.FindAll(x => x.classe_grammaticale == campoClasseGrammaticale.GetComponentInChildren<Text>().text.ToLower());
            //Seleziona le righe estraendo quelle che corrispondono all'opzione corrispondente del filtro Accento;
            if (campoAccento.GetComponent<Dropdown>().value == 1)
                lista = lista.FindAll(x => x.accento == "sì");
            else if (campoAccento.GetComponent<Dropdown>().value == 2)
                lista = lista.FindAll(x => x.accento == "no");
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Parola con Iniziale;
            if (!String.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text)) 
                lista = lista.FindAll(x => x.parola.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Struttura ortografica I Sillaba (= Sillabe Aperte o Chiuse); 
            if (campoStrutturaOrtografica.GetChild(2).gameObject.activeSelf && campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") lista = lista.FindAll(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text);
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Struttura ortografica II Sillaba; 
            if (campoStrutturaOrtografica.GetChild(3).gameObject.activeSelf && campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") lista = lista.FindAll(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Struttura ortografica III Sillaba; 
            if (campoStrutturaOrtografica.GetChild(4).gameObject.activeSelf && campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") lista = lista.FindAll(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Struttura ortografica IV Sillaba; 
            if (campoStrutturaOrtografica.GetChild(5).gameObject.activeSelf && campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") lista = lista.FindAll(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Struttura ortografica V Sillaba; 
            if (campoStrutturaOrtografica.GetChild(6).gameObject.activeSelf && campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") lista = lista.FindAll(x => x.ortografia_V_sillaba == campoStrutturaOrtografica.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_I_sillaba == campoStrutturaOrtografica.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_II_sillaba == campoStrutturaOrtografica.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_III_sillaba == campoStrutturaOrtografica.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text).Where(x => x.ortografia_IV_sillaba == campoStrutturaOrtografica.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text).ToList();

            //Destroy tutti i bottoni delle parole esistenti;
            foreach (Transform child in contenitoreParole)
                Destroy(child.gameObject);

            //Genera le parole estraendole dall'elenco filtrato;
            CambiaNumeroDiParole(0);
            if(lista.Count == 1)
            {
                // With one match left, replacing or deleting the last button could not succeed.
                // This assumes CambiaNumeroDiParole created at least one child; with an empty
                // container, GetChild(-1) would throw.
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                // The button at index 2 under the list's parent is disabled too, so the single
                // entry cannot be regenerated into a different one.
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        //MINIME
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
        {
            //Coppie Minime fonemi diversi;
            if (campoDoppieFonemi.value == 0)
            {
                //Destroy tutti i bottoni delle parole esistenti;
                foreach (Transform child in contenitoreParole)
                    Destroy(child.gameObject);

                // The pair data is loaded only the first time. Later runs reuse the filled
                // listaDoppie and skip both the background work and the loading overlay.
                if (listaDoppie.Count == 0)
                {
                    caricamento.SetActive(true);
                    // Turning off the canvas raycaster blocks every click while the load runs.
                    // This keeps the list from being regenerated or edited mid-load.
                    ButtonAvanti.transform.parent.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                    // CaricaDoppie runs on a thread-pool thread. It must not touch Unity objects,
                    // since the Unity API may only be used from the main thread.
                    Task t = Task.Run(() => CaricaDoppie());
                    // WaitUntil checks the task once per frame, so the UI keeps rendering during
                    // the load. If the task faults, it still counts as completed and the flow
                    // carries on.
                    yield return new WaitUntil(() => t.IsCompleted);
                    // The raycaster is turned back on only after the task finishes. It must be
                    // restored on every path, or the screen stays unclickable.
                    ButtonAvanti.transform.parent.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
                    caricamento.SetActive(false);
                }

                // This runs after the load so that listaDoppie is filled before the pairs are
                // built.
                GestioneStrutturaSillabicaDoppie();
            }
            //Coppie Minime fonemi uguali;
            else if (campoDoppieFonemi.value == 1)
            {
                //Destroy tutti i bottoni delle parole esistenti;
                foreach (Transform child in contenitoreParole)
                    Destroy(child.gameObject);

                //Genera le PM;
                yield return StartCoroutine(GestioneStrutturaSillabicaFonemi());
            }

            // Pairs are shown only when at least one was found. An empty result leaves the
            // container empty, because the old buttons were already destroyed.
            if(listaCoppia.Count > 0)
            {
                MostraCoppieMinime();
            }

            // Same one-entry lock as for words, applied to the pair list.
            if (listaCoppia.Count == 1)
            {
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        //SILLABE
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 2)
        { 
            //Tutte le righe;
            listaSillabe = GestoreInterfaccia.sillaba.GetRowList();
            //Seleziona le righe estraendo quelle corrispondono all'opzione corrispondente del filtro Struttura ortografica (= Sillabe Aperte o Chiuse); 
            if (strutturaOrtograficaSillaba.gameObject.activeSelf && strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") listaSillabe = GestoreInterfaccia.sillaba.GetRowList().FindAll(x => x.struttura_ortografica == strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text);
            //Randomizza le righe;
            Sillabe.RandomizzaRighe(listaSillabe);

            //Destroy tutti i bottoni delle parole esistenti;
            foreach (Transform child in contenitoreParole)
                Destroy(child.gameObject);

            //Genera le sillabe estraendole dall'elenco filtrato;
            CambiaNumeroDiParoleSillabe(0);
            // A single syllable left behaves like a single word: its replace and delete buttons
            // are turned off.
            if (listaSillabe.Count == 1)
            {
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        //NON PAROLE
        else if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 3)
        {
            //Avvio la coroutine CambiaNumeroDiNonParole mostrando il caricamento.
            caricamento.SetActive(true);
            // The non-word generation can take several frames, so input is blocked until it ends.
            ButtonAvanti.transform.parent.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            // Waiting on the nested coroutine keeps the overlay up until every non-word has been
            // generated.
            yield return StartCoroutine(CambiaNumeroDiNonParole(0));
            // Input is restored only once the coroutine finishes. If it stopped early, the
            // raycaster would stay disabled.
            ButtonAvanti.transform.parent.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            caricamento.SetActive(false);
        }
    }

    //Funzione per la creazione del bottone Parola;
    public void CreaBottoneParola(string parola, int posizione, string tipologia)
    {
        //Interfaccia PAROLE: PAROLE;
        if (tipologia == "Parola" && lista.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            // The label is set through the first Text found in the prefab's children.
            Bottone_Parola.GetComponentInChildren<Text>().text = parola;
            // SetParent keeps the world transform by default, which changes localScale under a
            // scaled canvas. The next line resets the scale to 1 for that reason.
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                // The position is captured when the button is created, so it stays fixed. It will
                // not follow the button if earlier siblings are destroyed or reordered.
                StartCoroutine(CambiaElemento(posizione));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                // Deletion uses the position fixed at creation, just like the replace listener
                // above.
                StartCoroutine(EliminaElemento(posizione));
            });
                        
        }
        //Interfaccia PAROLE: SILLABE;
        else if (tipologia == "Sillaba" && listaSillabe.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            // Same build as the word button. Only the guard differs: it checks the syllable list.
            Bottone_Parola.GetComponentInChildren<Text>().text = parola;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(CambiaElemento(posizione));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(EliminaElemento(posizione));
            });
        }
        //Interfaccia PAROLE: PSEUDONON PAROLE;
        else if (listaNonParole.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            // The non-word branch is entered whenever tipologia is neither "Parola" nor "Sillaba",
            // as long as listaNonParole is not empty.
            Bottone_Parola.GetComponentInChildren<Text>().text = parola;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                // Non-words look up their index when clicked, not when created. After an earlier
                // button is removed, the click still targets the right entry.
                StartCoroutine(CambiaElemento(Bottone_Parola.transform.GetSiblingIndex()));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                // Same as the replace button: the sibling index is read at click time, so deletion
                // follows the button's current place in the container.
                StartCoroutine(EliminaElemento(Bottone_Parola.transform.GetSiblingIndex()));
            });
        }
    }

    //Funzione per la creazione del bottone Coppia Minima;
    public void CreaBottoneCoppiaMinima(string parola1, string parola2, int posizione)
    {
        //Interfaccia PAROLE: COPPIE MINIME;
        if (listaCoppia.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            // The pair is written into child 0 as "parola1/parola2", for example "pane/cane".
            Bottone_Parola.transform.GetChild(0).GetComponent<Text>().text = parola1 + "/" + parola2;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                // Pairs are replaced through CambiaElementoCoppia, but deleted through the same
                // EliminaElemento used for the other lists.
                StartCoroutine(CambiaElementoCoppia(posizione));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(EliminaElemento(posizione));
            });
        }
    }

    //Funzione per la creazione del bottone Parola quando l'utente riempie da solo il campo standardizzato;
    public void CreaBottoneParolaSingola(string parola, string tipologia)
    {
        //Interfaccia PAROLE: PAROLE;
        if (tipologia == "Parola" && lista.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            // Same build as the word button, but its handlers use index 0 instead of a passed
            // position.
            Bottone_Parola.GetComponentInChildren<Text>().text = parola;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                // The single-entry button always points at index 0, because it is meant to be the
                // only child of the container.
                StartCoroutine(CambiaElemento(0));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(EliminaElemento(0));
            });

            // The delete button is disabled so the only entry the user typed cannot be removed.
            // Replacing it stays allowed.
            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
        //Interfaccia PAROLE: SILLABE;
        else if (tipologia == "Sillaba" && listaSillabe.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            Bottone_Parola.GetComponentInChildren<Text>().text = parola;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(CambiaElemento(0));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(EliminaElemento(0));
            });

            // As for words, a lone syllable can be replaced but not deleted.
            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
        //Interfaccia PAROLE: PSEUDONON PAROLE;
        else if (listaNonParole.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            Bottone_Parola.GetComponentInChildren<Text>().text = parola;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(CambiaElemento(0));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(EliminaElemento(0));
            });

            // A lone non-word likewise keeps only its replace button active.
            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }

    //Funzione per la creazione del bottone Coppia Minima quando l'utente riempie da solo il campo standardizzato;
    public void CreaBottoneCoppiaMinimaSingola(string parola1, string parola2)
    {
        //Interfaccia PAROLE: COPPIE MINIME;
        if (listaCoppia.Count > 0)
        {
            //Creo e setto il bottone del testo della parola;
            GameObject Bottone_Parola = Instantiate(PrefabParola);
            Bottone_Parola.transform.GetChild(0).GetComponent<Text>().text = parola1 + "/" + parola2;
            Bottone_Parola.transform.SetParent(contenitoreParole);
            Bottone_Parola.transform.localScale = new Vector3(1, 1, 1);

            //Bottoni di ricerca nuova parola e cancellazione parola;
            Bottone_Parola.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                // A single pair is always at index 0, the only child in the container.
                StartCoroutine(CambiaElementoCoppia(0));
            });

            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(EliminaElemento(0));
            });

            // The delete button is disabled so the user's own pair cannot leave the list empty.
            Bottone_Parola.transform.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }
}
