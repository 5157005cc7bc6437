using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System;
using System.Linq;

/// <summary>
/// Classe GestoreScribis che serve per gestire elementi della scena scribi
/// 
/// ultima modifica: 05/04/2024
/// </summary>

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Changes how many minimal pairs are shown, depending on which button is selected. A positive
    /// amount (1 or 10) steps the counter up or down within 1 to 99. Zero clears the container and
    /// rebuilds the rows from the current counter value. The branch is chosen by the selected
    /// button's name, so this only works when it is called from a button named "Più" or "Meno".
    /// </summary>
    private void CambiaNumeroDiCoppieMinime(int quantità)
    {
        // se la quantità di coppie minime di cui si vuole incrementare il valore
        // è maggiore di zero vuol dire che ci sono coppie
        // minime da far vedere e quindi la funzione le elabora nella parte sottostante
        if (quantità > 0)
        {
            // se il bottone selezionato è il bottone di incremento del valore
            // del primo campo di testo vuol dire che bisogna incrementare il valore stesso
            if (eventi.currentSelectedGameObject.name == "Più")
            {
                // controllo se quindi applicandolo supera 99
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità >= 99)
                {
                    // The check uses >= 99, so landing exactly on 99 also disables the increment
                    // button. For example 95 + 10 = 105 is clamped to 99, and 98 + 1 = 99 also
                    // disables it.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "99";

                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

                    // Both flags are reset whenever the upper limit is reached.
                    toccoCoppia = false;
                    raggiunto = false;
                }
                else
                {
                    // altrimenti incremento in base alla quantità passata come parametro
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text =
                        (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }

                // verifico se il bottone per decrementare invece risulta disabilitato
                // se così è allora lo abilito
                if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
                {
                    // Any increase leaves room to go back down, so the decrement button is always
                    // enabled again here.
                    numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
                }

                // verifico se nella scena è visibile solo una parola minima
                if (listaCoppia.Count >= int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) && quantità == 1)
                {
                    // The counter already holds the new value, so the row added is the one at
                    // index value - 1. With a counter of 5, listaCoppia[4] is created at position
                    // 4. The condition above makes sure that index exists in the list.
                    CreaBottoneCoppiaMinima(listaCoppia[int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1].prima,
                    listaCoppia[int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1].seconda,
                    int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) - 1);

                    // When the counter equals the number of stored pairs, every pair is on screen.
                    // The select-all button and each row's button at child 1 are then disabled,
                    // because there is nothing more to show.
                    if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) == listaCoppia.Count)
                    {
                        // Child 2 of the parent of listaDiParole is the select-all button that is
                        // turned on and off throughout this method.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                        // Child 1 of each row is disabled in the same pass, so rows and the
                        // select-all button stay in step.
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                        }
                    }
                }
                // verifico se la quantità inserita è 10
                else if (quantità == 10)
                {

                    // verifico se nel contenitore delle parole c'è almeno una parola minima
                    if (contenitoreParole.childCount > 0 && !(contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable))
                    {
                        // Child 2 of the first row is enabled once more rows are about to be
                        // added, because the first row is then no longer the only one.
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                    }

                    // verifico se il contatore delle parole minime + 10 risulta minore di tutta la collezione
                    // di parole minime possibili
                    if (contenitoreParole.childCount + 10 < listaCoppia.Count)
                    {
                        // ciclo da 0 a 10 in base alla quantità scelta
                        for (int i = 0; i < 10 && contenitoreParole.childCount + 1 < 100; i++)
                        {
                            // vado a far vedere le coppie minime valutando di volta in volta quelle successive
                            CreaBottoneCoppiaMinima(listaCoppia[contenitoreParole.childCount].prima,
                            listaCoppia[contenitoreParole.childCount].seconda,
                            contenitoreParole.childCount);
                        }
                    }
                    else
                    {
                        // vado a far vedere le coppie minime partendo da quelle mancanti fino al numero massimo disponibile
                        for (int i = contenitoreParole.childCount; i < listaCoppia.Count; i++)
                        {
                            // This runs when fewer than 10 pairs remain unshown. It fills only
                            // from the current row count up to the end of the list, so the rows
                            // never outnumber the stored pairs.
                            CreaBottoneCoppiaMinima(listaCoppia[i].prima,
                            listaCoppia[i].seconda,
                            i);
                        }
                    }

                    // verifico nel valore massimo è uguale al massimo delle parole minime possibile
                    if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
                    {
                        // blocco le possibilità e successiva interazione con il bottone che permette di selezionare
                        // tutte le parole minime utilizzate
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                        // ciclo nel contenitore delle parole minime 
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            // in quanto si è raggiunto il massimo di parole minime possibili quindi
                            // si disabilita la possibilità di interazione con il bottone del contenitore
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                        }
                    }
                    else
                    {
                        // è possibile selezionare ancora parole minime, quindi si può utilizzare
                        // il bottone che seleziona tutte le parole minime utilizzate

                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                        // Every row's child 1 button is re-enabled because the counter is still
                        // below the list size.
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }

                    // metto in confronto la lista intera delle coppie minime ed il valore
                    // del campo di testo quindi il numero di parole minime presenti
                }
                else if (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text))
                {
                    // blocco le possibilità e successiva interazione con il bottone che permette di selezionare
                    // tutte le parole minime utilizzate
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                    // ciclo nel contenitore delle parole minime 
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        // in quanto la lista possiede meno coppie del valore massimo vuol dire
                        // che si è raggiunto il massimo di parole minime possibili quindi
                        // si disabilita la possibilità di interazione con il bottone del contenitore
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }

                // verifico se il campo di testo contenete le coppie minime
                // risulta uguele a 2 cioè le coppie minime risultano poste a 2 attraverso
                // il comando che si attua da Trova 
                if (listaCoppia.Count > 0 && int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                {
                    // A counter of 2 means a second row now exists, so the first row's child 2
                    // button becomes usable.
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
                }

            }
            // altrimenti si ha selezionato il bottone di decremento del valore del campo di testo
            else if (eventi.currentSelectedGameObject.name == "Meno")
            {
                // se applicando il decremento si ha un risultato minore di 1 allora
                // si pone il campo di testo a 1 in quanto si è raggiunto il limite minimo
                // consentito e si disabilita l'interazione con il bottone di decremento
                if (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) - quantità <= 1)
                {
                    // The check uses <= 1, so reaching exactly 1 also disables the decrement
                    // button. For example 8 - 10 = -2 is clamped to 1, and 2 - 1 = 1 also disables
                    // it.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "1";

                    // The selected object is the "Meno" button in this branch, so it disables
                    // itself.
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

                    // The flags are reset at the lower limit just as they are at the upper one.
                    toccoCoppia = false;
                    raggiunto = false;

                    // verifico se verrà rimosso più di un campo
                    if ((contenitoreParole.childCount <= 11) && quantità == 10)
                    {
                        // verifico se esiste almeno uno spazio di coppia minima oltre a quella predefinita
                        for (int i = contenitoreParole.childCount - 1; i > 0; i--)
                        {
                            // se esiste procedo a distruggere tutti tranne quello predefinito
                            Destroy(contenitoreParole.GetChild(i).gameObject);
                        }

                        // Unity's Destroy only takes effect at the end of the frame. childCount
                        // therefore still counts the rows destroyed just above, and child 0
                        // remains the first row.
                        if (contenitoreParole.childCount > 0)
                        {
                            // blocco il bottone di rimozione del campo visto che adesso c'è solo il campo predefinito
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                        }
                    }
                    else if (contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        // Stepping down by one at the lower limit removes only the last row.
                        Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);

                        // With a single row left, its child 2 button is disabled.
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }

                    // With more than one stored pair there are still pairs to move to, so the
                    // selection buttons are enabled again.
                    if (listaCoppia.Count > 1)
                    {
                        // Only the first row's child 1 is enabled here, since it is the row that
                        // remains.
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                    }
                }
                else
                {
                    // Adding -quantità subtracts the step. The result is above 1 here, because the
                    // branch above handles anything at 1 or below.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text =
                        (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();

                    // Rows are removed only while the list holds more pairs than the new counter.
                    if (listaCoppia.Count > int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text))
                    {
                        // se si decrementa di uno si rimuove solo l'ultimo campo
                        if (quantità == 1)
                        {
                            // A step of 1 removes just the last row.
                            Destroy(contenitoreParole.GetChild(contenitoreParole.childCount - 1).gameObject);
                        }
                        else
                        {
                            // The loop walks from the last row down to the counter value and
                            // destroys the child at i - 1. With 15 rows and a counter of 5, it
                            // destroys indices 14 through 5 and leaves 5 rows.
                            for (int i = contenitoreParole.childCount; i > int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i--)
                            {
                                // Because Destroy is deferred, childCount does not shrink during
                                // this loop. That is why the loop bound does not shift while rows
                                // are being destroyed.
                                Destroy(contenitoreParole.GetChild(i - 1).gameObject);
                            }
                        }

                        // Fewer rows than stored pairs remain, so the select-all button is
                        // enabled.
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                        // Each remaining row's child 1 button is enabled for the same reason.
                        for (int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }


                // siccome il valore massimo viene decrementato verifico se il bottone di incremento dle valore
                // è disabilitato in modo da renderlo nuovamente selezionabile
                if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                {
                    // Any decrease leaves room to go back up, so the increment button is always
                    // enabled again.
                    numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                }
            }

            // verifico se il layout del contenuto della lista delle parole minime risulta pieno oppure tutti i campi
            // risulteranno bloccati
            // metodo di controllo dello spazio dedicato alle parole minime
            AdattaNumeroDiParole();
        }
        // altrimenti la quantità di coppie minime visionabili risulta 0
        else
        {
            // quindi il contenitore delle parole minime viene svuotato
            foreach (Transform parola in contenitoreParole)
            {
                // The old rows are still counted in childCount until the end of the frame. This is
                // why the rows built below receive their index i explicitly instead of relying on
                // the container's count.
                Destroy(parola.gameObject);
            }

            // verifico se il campo di testo delle parole minime risulta maggiore di 99
            if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
            {
                // The counter is clamped to 99. The loop below then creates min(list size,
                // counter) rows; with 40 stored pairs and a counter of 99, it creates 40 rows.
                numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "99";

                // At 99 the increment button is disabled and the decrement button is made usable.
                numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = false;

                if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
                {
                    // Decrement stays usable because 99 is above the lower limit.
                    numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
                }

                // ciclo dal primo all'ultimo elemento presente nella lista delle parole minime
                // oppure ciclo il numero massimo di parole minime che vengono messe a disposizione
                for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)
                ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); ++i)
                {
                    // chiamo il metodo che crea il campo contenente la parola minima del blocco che copre
                    // il valore massimo del campo del numero delle parole minime
                    CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                }

                // verifico se il numero massimo di parole minime è uguale alla lista delle coppie minime memorizzata
                if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
                {
                    // in quanto il numero massimo di parole minime risulta uguale alla lista delle coppie minime memorizzata
                    // quindi si blocca la possibilità di interazione con il bottone che permette di selezionare tutte le spole minime utilizzate
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                    // vanno bloccati i bottoni di rimozione in quanto impossibile vedere altre coppie minime
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        // in quanto la lista possiede meno coppie del valore massimo vuol dire
                        // che si è raggiunto il massimo di parole minime possibili quindi
                        // si disabilita la possibilità di interazione con il bottone del contenitore
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    // The counter is still below the number of stored pairs, so selection stays
                    // possible.
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                    // Every row's child 1 button is enabled to match the select-all button.
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        // Child 1 of each row is the button that is toggled in step with the
                        // select-all button.
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                    }
                }
            }
            // verifico se il campo del numero minimo di parole minime risulta minore di 1
            else if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
            {
                // pongo il contatore per la selezione delle coppie minime a 1
                // in quanto il minimo possibile è 1
                numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "1";

                // disabilito il bottone di decremento del campo del valore per le parole minime
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = false;

                // verifico se il bottone di incremento è disabilitato e quindi lo abilito
                if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                {
                    // At the lower limit the increment button must be usable, since going up is
                    // the only possible move.
                    numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                }

                // verifico se la lista delle coppie minime non è vuota
                if (listaCoppia.Count > 0)
                {
                    // In this path the single row is created only when the dropdown in
                    // contenutoDellaLista is on option 1. With any other option no row is created
                    // at the lower limit.
                    if (contenutoDellaLista.GetComponentInChildren<Dropdown>().value == 1)
                    {
                        // vado a creare il bottone del campo che va a visualizzare la singola
                        // parola minima possibile
                        CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima, listaCoppia[0].seconda);
                    }
                }
                // verifico se il numero massimo di parole minime è uguale alla lista delle coppie minime memorizzata
                if (listaCoppia.Count == 1)
                {
                    // in quanto non ci si possono spostare tra le parole minime vuol dire che sono indisponibili
                    // sia il bottone di rimozione sia il bottone che permette di selezionare tutte le parole minime disponibili

                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                    // With exactly one stored pair, both buttons of the last row are disabled,
                    // because there is no other pair to switch to.
                    contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                    // The select-all button is disabled too, since the only pair is already shown.
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            // metodo di verifica dell'incremento e decremento del campo di testo delle parole minime
            else
            {
                // verifico se il bottone si decremento è disabilitato
                if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
                {
                    // e lo abilito
                    numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
                }

                // verifico se il bottone di incremento è disabilitato
                if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
                {
                    // e lo abilito
                    numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
                }

                // ciclo dal primo all'ultimo elemento presente nella lista delle parole minime
                // oppure ciclo il numero massimo di parole minime che vengono messe a disposizione
                for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)
                ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); ++i)
                {
                    // chiamo il metodo che crea il campo contenente la parola minima del blocco che copre
                    // il valore massimo del campo del numero delle parole minime
                    CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
                }

                // verifico se il numero massimo di parole minime è uguale alla lista delle coppie minime memorizzata
                if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
                {
                    // in quanto il numero massimo di parole minime risulta uguale alla lista delle coppie minime memorizzata
                    // quindi si blocca la possibilità di interazione con il bottone che permette di selezionare tutte le spole minime utilizzate
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                    // vanno bloccati i bottoni di rimozione in quanto impossibile vedere altre coppie minime
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        // in quanto la lista possiede meno coppie del valore massimo vuol dire
                        // che si è raggiunto il massimo di parole minime possibili quindi
                        // si disabilita la possibilità di interazione con il bottone del contenitore
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    // è possibile selezionare ancora parole minime, quindi si può utilizzare
                    // il bottone che seleziona tutte le parole minime utilizzate
                    listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                    // The counter is still below the list size, so the rows' child 1 buttons stay
                    // usable.
                    for (int i = 0; i < contenitoreParole.childCount; i++)
                    {
                        // Child 1 of each row is kept in step with the select-all button, which
                        // was just enabled.
                        contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                    }
                }
            }

            // metodo di controllo dello spazio dedicato alle parole minime
            AdattaNumeroDiParole();
        }

        // verifico nel caso ci sia una sola parola minima, se disabilitare l'interazione con i bottoni creati
        // indipendentemente dalla distribuzione disgiunta
        // in modo da avere sempre il campo dedicato alla parola minima e successivamente il campo di testo che
        // pone le lettere della coppia attraverso lo stile del carattere del secondo campo nell'ordine dal primo in base all'ordine
        // etchè da errori
        if (listaCoppia.Count == 1)
        {
            // in quanto non ci si possono spostare tra le parole minime vuol dire che sono indisponibili
            // sia il bottone di rimozione sia il bottone che permette di selezionare tutte le parole minime disponibili
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            // This final check runs after every branch. With a single stored pair, it forces the
            // last row's buttons and the select-all button off whatever path was taken above.
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            // It also disables the select-all button for the single-pair case.
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Rebuilds the rows from the current counter, following the same rules as the zero-amount
    /// path. The difference is that at the lower limit the single row is created without checking
    /// the dropdown.
    /// </summary>
    private void MostraCoppieMinime()
    {
        // quindi il contenitore delle parole minime viene svuotato
        foreach (Transform parola in contenitoreParole)
        {
            // The rows destroyed here are still counted until the end of the frame, so the rebuild
            // below passes explicit indices.
            Destroy(parola.gameObject);
        }

        // verifico se il campo di testo delle parole minime risulta maggiore di 99
        if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
        {
            // The counter is clamped to 99, and the loop below creates min(list size, counter)
            // rows.
            numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "99";

            // At 99 the increment button is disabled.
            numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = false;

            if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
            {
                // The decrement button is enabled because 99 leaves room to go down.
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
            }

            // ciclo dal primo all'ultimo elemento presente nella lista delle parole minime
            // oppure ciclo il numero massimo di parole minime che vengono messe a disposizione
            for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)
            ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); ++i)
            {
                // chiamo il metodo che crea il campo contenente la parola minima del blocco che copre
                // il valore massimo del campo del numero delle parole minime
                CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
            }

            // verifico se il numero massimo di parole minime è uguale alla lista delle coppie minime memorizzata
            if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
            {
                // in quanto il numero massimo di parole minime risulta uguale alla lista delle coppie minime memorizzata
                // quindi si blocca la possibilità di interazione con il bottone che permette di selezionare tutte le spole minime utilizzate
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                // vanno bloccati i bottoni di rimozione in quanto impossibile vedere altre coppie minime
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    // in quanto la lista possiede meno coppie del valore massimo vuol dire
                    // che si è raggiunto il massimo di parole minime possibili quindi
                    // si disabilita la possibilità di interazione con il bottone del contenitore
                    contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // The counter is below the list size, so the select-all button stays usable.
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                // Each row's child 1 button is enabled to match the select-all button.
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    // Child 1 of each row is the button toggled together with the select-all
                    // button.
                    contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                }
            }
        }
        // verifico se il campo del numero minimo di parole minime risulta minore di 1
        else if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
        {
            // pongo il contatore per la selezione delle coppie minime a 1
            // in quanto il minimo possibile è 1
            numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text = "1";

            // disabilito il bottone di decremento del campo del valore per le parole minime
            numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = false;

            // verifico se il bottone di incremento è disabilitato e quindi lo abilito
            if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
            {
                // At the lower limit the increment button must be usable.
                numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
            }

            // verifico se la lista delle coppie minime non è vuota
            if (listaCoppia.Count > 0)
            {
                // vado a creare il bottone del campo che va a visualizzare la singola
                // parola minima possibile
                CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima, listaCoppia[0].seconda);
            }

            // verifico se il numero massimo di parole minime è uguale alla lista delle coppie minime memorizzata
            if (listaCoppia.Count == 1)
            {
                // in quanto non ci si possono spostare tra le parole minime vuol dire che sono indisponibili
                // sia il bottone di rimozione sia il bottone che permette di selezionare tutte le parole minime disponibili

                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
                // With exactly one stored pair, both buttons of the last row are disabled, because
                // there is nothing to switch to.
                contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
                // The select-all button is disabled as well, since the only pair is already
                // visible.
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }
        // metodo di verifica dell'incremento e decremento del campo di testo delle parole minime
        else
        {
            // verifico se il bottone si decremento è disabilitato
            if (!numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable)
            {
                // e lo abilito
                numeroDiCoppieMinimeMeno.GetComponent<Button>().interactable = true;
            }

            // verifico se il bottone di incremento è disabilitato
            if (!numeroDiCoppieMinimePiù.GetComponent<Button>().interactable)
            {
                // e lo abilito
                numeroDiCoppieMinimePiù.GetComponent<Button>().interactable = true;
            }

            // ciclo dal primo all'ultimo elemento presente nella lista delle parole minime
            // oppure ciclo il numero massimo di parole minime che vengono messe a disposizione
            for (int i = 0; i < (listaCoppia.Count < int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)
            ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)); ++i)
            {
                // chiamo il metodo che crea il campo contenente la parola minima del blocco che copre
                // il valore massimo del campo del numero delle parole minime
                CreaBottoneCoppiaMinima(listaCoppia[i].prima, listaCoppia[i].seconda, i);
            }

            // verifico se il numero massimo di parole minime è uguale alla lista delle coppie minime memorizzata
            if (int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= listaCoppia.Count)
            {
                // in quanto il numero massimo di parole minime risulta uguale alla lista delle coppie minime memorizzata
                // quindi si blocca la possibilità di interazione con il bottone che permette di selezionare tutte le spole minime utilizzate
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;

                // vanno bloccati i bottoni di rimozione in quanto impossibile vedere altre coppie minime
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    // in quanto la lista possiede meno coppie del valore massimo vuol dire
                    // che si è raggiunto il massimo di parole minime possibili quindi
                    // si disabilita la possibilità di interazione con il bottone del contenitore
                    contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // è possibile selezionare ancora parole minime, quindi si può utilizzare
                // il bottone che seleziona tutte le parole minime utilizzate
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;

                // The counter is below the list size, so every row's child 1 button is enabled.
                for (int i = 0; i < contenitoreParole.childCount; i++)
                {
                    // Child 1 of each row is kept in step with the select-all button.
                    contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                }
            }
        }

        // verifico se il layout del contenuto della lista delle parole minime risulta pieno oppure tutti i campi
        // risulteranno bloccati
        // metodo di controllo dello spazio dedicato alle parole minime
        AdattaNumeroDiParole();

        // verifico nel caso ci sia una sola parola minima, se disabilitare l'interazione con i bottoni creati
        // indipendentemente dalla distribuzione disgiunta
        // in modo da avere sempre il campo dedicato alla parola minima e successivamente il campo di testo che
        // pone le lettere della coppia attraverso lo stile del carattere del secondo campo nell'ordine dal primo in base all'ordine
        // etchè da errori
        if (listaCoppia.Count == 1)
        {
            // in quanto non ci si possono spostare tra le parole minime vuol dire che sono indisponibili
            // sia il bottone di rimozione sia il bottone che permette di selezionare tutte le parole minime disponibili
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(1).GetComponent<Button>().interactable = false;
            // The single-pair check runs after AdattaNumeroDiParole, so it overrides whatever
            // state that method left on the last row.
            contenitoreParole.GetChild(contenitoreParole.childCount - 1).GetChild(2).GetComponent<Button>().interactable = false;
            // It also disables the select-all button when only one pair is stored.
            listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Gestore dei campi di testo da porre per il filtro dei fonemi
    /// </summary>
    public void GestioneStrutturaOrtograficaSillaba()
    {
        // Compares against the exact uppercase label "TUTTE". Any other label is copied as it is
        // into the main text field.
        if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
        { 
            // il testo posto sul campo di testo principale è quello del campo di testo miniatura
            // in questo caso è AA e quindi uno tra i fonemi
            strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
        }
        else
        {
            // The "TUTTE" button is shown in the main field with the different casing "Tutte".
            strutturaOrtograficaSillaba.GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
        }

        // Both coroutines start in the same frame and then run side by side. GeneraLista is
        // started first, but this does not make WaitChiudi wait for it to finish.
        StartCoroutine(GeneraLista());
        StartCoroutine(WaitChiudi());
    }

    /// <summary>
    /// Gestore del campo di testo che gestisce l'elaborazioni dei fonemi che possono contenere più lettere
    /// </summary>
    public void GestioneCampoDoppieFonemi()
    {
        // verifico se il campo ricerca è vuoto
        // se lo è allora posso considerare la parte del primo blocco con il singolo campo di testo di ricerca pulito
        // oppure la parte del secondo blocco quando l'utente vuole verificare la presenza di elementi con doppi fonemi
        if (campoDoppieFonemi.value == 0)
        {
            // rendo invisibile il campo del blocco dei fonemi speciali
            campoDoppieFonemi.transform.parent.GetChild(3).gameObject.SetActive(false);

            // rendo visibile il blocco del campo dedicato alla ricerca di un singolo fonema
            campoDoppieFonemi.transform.parent.GetChild(2).gameObject.SetActive(true);

            // svuoto il primo campo di ricerca del blocco dei fonemi speciali
            campoDoppieFonemi.transform.parent.GetChild(3).GetChild(0).GetComponent<InputField>().text = "";

            // e svuoto il secondo campo di ricerca del blocco dei fonemi speciali
            campoDoppieFonemi.transform.parent.GetChild(3).GetChild(2).GetComponent<InputField>().text = "";
        }
        // altrimenti si è scelto di filtrare l'elenco con i fonemi speciali
        else if (campoDoppieFonemi.value == 1)
        {
            // Option 1 hides the single-sound block at child 2 and shows the multi-letter block at
            // child 3. Unlike option 0, it does not clear any field, and dropdown values other
            // than 0 or 1 change nothing.
            campoDoppieFonemi.transform.parent.GetChild(2).gameObject.SetActive(false);

            campoDoppieFonemi.transform.parent.GetChild(3).gameObject.SetActive(true);
        }
    }
}
