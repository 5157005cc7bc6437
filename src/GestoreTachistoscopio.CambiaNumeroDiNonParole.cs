/*
 * Changes how many generated non-words are shown, and generates their strings. A positive quantità
 * steps the count up or down through the Più and Meno buttons, and
 * eventi.currentSelectedGameObject tells which one was pressed. Zero or below throws the list away
 * and rebuilds it from the count field. Each non-word joins syllables from
 * GestoreInterfaccia.sillaba, with each slot's orthographic structure read from children of
 * strutturaOrtograficaNonParole, and it must not match a word in GestoreInterfaccia.tabella.
 * listaNonParole holds the strings and contenitoreParole holds the buttons that CreaBottoneParola
 * makes; each path trims or extends both, keeps the count within 1 to 99, and ends with
 * AdattaNumeroDiParole.
 */
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;
using TMPro;
using Unity.VisualScripting;
using System.Linq;
using System;
using UnityEngine.UI;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// Only the rebuild path yields, so a step finishes inside the coroutine's first MoveNext. In
    /// the Più branch, strings are generated only when quantità is exactly 1 or 10. Any other
    /// positive step only changes the field and the button states.
    /// </summary>
    IEnumerator CambiaNumeroDiNonParole(int quantità)
    {
        if(quantità > 0)
        {
            //Aggiunto
            if(eventi.currentSelectedGameObject.name == "Più")
            {
                // The count lives in the InputField at sibling 1 of the pressed button's parent.
                // Reaching or passing 99 sets it to 99 and disables Più, so 95 + 10 gives 99.
                // int.Parse throws a FormatException if the field holds text that is not a number.
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità >= 99)
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "99";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
                    // Both flags are cleared whenever the count hits a bound, here and again in
                    // the Meno branch.
                    toccoNonParole = false;
                    raggiunto = false;
                }
                else
                {
                    // Under the cap the field grows by the full step, so 4 + 1 gives 5.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + quantità).ToString();
                }
                

                // After any increase the count can go down again, so Meno is enabled here.
                if(!numeroDiNonParoleMeno.GetComponent<Button>().interactable)
                    numeroDiNonParoleMeno.GetComponent<Button>().interactable = true;

                // The field already holds the new value at this point, and the single-step index
                // below is taken from it.
                if(quantità == 1)
                {
                    // copia is a new list of syllable rows. copiaSillabeDaMostrare starts as that
                    // same list and is replaced by a filtered one only when starting text is set.
                    // So the starting text limits the first syllable only, and later slots draw
                    // from all of copia.
                    List<Sillabe.Riga> copia = GestoreInterfaccia.sillaba.GetRowList().ToList();
                    List<Sillabe.Riga> copiaSillabeDaMostrare = copia;
                    // Only the word strings are kept, for the Contains checks that turn away real
                    // words.
                    List<string> listaParole = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();

                    //Istruzioni se il campo inizXOX non è vuoto
                    if(!string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
                    {
                        // The first slot keeps only the syllables whose text starts with the
                        // field's lowercased text.
                        copiaSillabeDaMostrare = copia.FindAll(x => x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
                    }


                    //Istruzioni se sono state usate nel nome e sono usabili per generare nonparole
                    if((copiaSillabeDaMostrare.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Count > 0 && !string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") || (string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) || copiaSillabeDaMostrare.Count > 0 && !string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text == "Tutte"))
                    {
                        // The guard above passes in three cases. The first is that the starting
                        // field is empty. The second is that starting text is set, some syllable
                        // begins with it, and the first structure is Tutte. The third is that
                        // starting text is set and some syllable begins with it and carries the
                        // first slot's chosen structure. Operator precedence groups the && terms
                        // before the inner ||.
                        string nonParola = "";
                        // UnityEngine.Random.Range with int arguments excludes the maximum, so one
                        // is added to let num run from the "da" value up to the "a" value. For
                        // example, 2 and 4 give 2, 3 or 4 syllables. num is drawn once, so every
                        // non-word in this batch shares the same length.
                        int num = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);
                        // quantità is 1 in this branch, so one non-word is built.
                        for(int i = 0; i < quantità; i++)
                        {
                            // Each new non-word starts from an empty string.
                            nonParola = "";
                            //Aggiungiamo la prima sillaba usando quelle possibili con la struttura1 se usare la struttura1 è possibile, se no l'aggiungiamo a caso
                            string strutturaOrtograficaNonParola;
                            // Slot 0 reads its structure from child 2, and slot a reads child a +
                            // 2, so the slots map to children 2, 3, 4 and so on. Tutte means any
                            // structure.
                            if((strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                            {
                                // The index bound counts the same filtered rows that the Where
                                // projects, so the drawn index lands inside that projected list.
                                nonParola += copiaSillabeDaMostrare.Where(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList()[UnityEngine.Random.Range(0, copiaSillabeDaMostrare.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Count)];                            
                            }
                            else
                            {
                                // With Tutte, any candidate that matches the starting text can be
                                // the first syllable.
                                nonParola += copiaSillabeDaMostrare[UnityEngine.Random.Range(0, copiaSillabeDaMostrare.Count)].sillaba;
                            }
        
                            // Slots 1 through num - 1 follow, so num 3 adds two syllables after
                            // the first. When num is 1 this loop does not run, and the single
                            // syllable is added without the word-table check.
                            for(int a = 1; a < num; a++)
                            {
                                // prefisso keeps the string from before this slot, so a retry
                                // swaps out only the syllable just added.
                                string prefisso = nonParola;
                                // Later slots draw from the whole copia, not from the subset that
                                // matches the starting text.
                                if((strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(a + 2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                                {
                                    //Concatenazione delle altre sillabe con le strutture ortografiche scelte
                                    List<String> copiaSillabe = copia.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();
                                    nonParola += copiaSillabe[UnityEngine.Random.Range(0, copiaSillabe.Count)];
                                }
                                else
                                {
                                    // Under Tutte, any row of copia can fill this slot.
                                    nonParola += copia[UnityEngine.Random.Range(0, copia.Count)].sillaba;
                                }

                                // The retry redraws this slot's syllable on the prefix built
                                // before it until the string is not in the word table, so the
                                // non-word keeps num syllables.
                                while(listaParole.Contains(nonParola))
                                {
                                    // Each retry reads the slot's structure again from the same
                                    // child and draws again from the matching rows.
                                    if((strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(a + 2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                                    {
                                        //Concatenazione delle altre sillabe con le strutture ortografiche scelte
                                        List<String> copiaSillabe = copia.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();
                                        nonParola = prefisso + copiaSillabe[UnityEngine.Random.Range(0, copiaSillabe.Count)];
                                    }
                                    else
                                    {
                                        nonParola = prefisso + copia[UnityEngine.Random.Range(0, copia.Count)].sillaba;
                                    }
                                }
                            }
                        
                            //Aggiungo la nonparola alla lista
                            listaNonParole.Add(nonParola);
                            // The index is the count field minus one. A field of 5 reads
                            // listaNonParole[4] and passes 4 to CreaBottoneParola.
                            CreaBottoneParola(listaNonParole[int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text)-1],int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text)-1, "NonParola");
                        }
                    }
                    //Istruzioni se non sono disponibili sillabe per generare le nonparole
                    else
                    {
                        // When no syllable fits the start and structure settings, every button is
                        // destroyed. The list title then shows the selected dropdown option
                        // followed by zero out of the requested count, as in "<option> (0/5)".
                        foreach(Transform child in contenitoreParole)
                        {
                            GameObject.Destroy(child.gameObject);
                        }
                        listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + ")";
                    }
                }
                else if(quantità == 10)
                {
                    // A ten-step enables the child-2 button of the first entry, which the Meno
                    // branch disables when only one entry remains.
                    if(contenitoreParole.childCount > 0)
                        if(!contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable)
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;

                    // The step shrinks so the buttons stay at 99 or fewer. With 93 buttons,
                    // quantità becomes 99 - 93 = 6. This uses the number of buttons, not the field
                    // value.
                    if(contenitoreParole.childCount + 10 > 99)
                    {
                        quantità = 99 - contenitoreParole.childCount;
                    }

                    // The setup matches the single-step branch: a fresh row list, an alias that
                    // the starting text may narrow, and the list of word strings.
                    List<Sillabe.Riga> copia = GestoreInterfaccia.sillaba.GetRowList().ToList();
                    List<Sillabe.Riga> copiaSillabeDaMostrare = copia;
                    List<string> listaParole = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();
                    if(!string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
                    {
                        // Only syllables starting with the lowercased starting text can open a
                        // non-word.
                        copiaSillabeDaMostrare = copia.FindAll(x => x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
                    }


                    if((copiaSillabeDaMostrare.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Count > 0 && !string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") || (string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) || copiaSillabeDaMostrare.Count > 0 && !string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text == "Tutte"))
                    {
                        // The three-way guard above is the same as in the single-step branch.
                        string nonParola = "";
                        // Drawn once before the loop, so all up to ten new non-words get the same
                        // syllable count, with the upper bound included.
                        int num = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);
                        // The loop runs for the step after capping, so six times in the 93-button
                        // example.
                        for(int i = 0; i < quantità; i++)
                        {
                            nonParola = "";
                            //Aggiungiamo la prima sillaba usando quelle possibili con la struttura1 se usare la struttura1 è possibile, se no l'aggiungiamo a caso
                            string strutturaOrtograficaNonParola;
                            // The first slot again reads child 2, and Tutte there lets any
                            // candidate that matches the starting text be picked.
                            if((strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                            {
                                nonParola += copiaSillabeDaMostrare.Where(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList()[UnityEngine.Random.Range(0, copiaSillabeDaMostrare.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Count)];
                            }
                            else
                            {
                                nonParola += copiaSillabeDaMostrare[UnityEngine.Random.Range(0, copiaSillabeDaMostrare.Count)].sillaba;
                            }
        
                            // Later slots read child a + 2 and draw from all rows, as in the
                            // single-step branch.
                            for(int a = 1; a < num; a++)
                            {
                                string prefisso = nonParola;
                                if((strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(a + 2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                                {
                                    //Concatenazione delle altre sillabe con le strutture ortografiche scelte
                                    List<String> copiaSillabe = copia.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();
                                    nonParola += copiaSillabe[UnityEngine.Random.Range(0, copiaSillabe.Count)];
                                }
                                else
                                {
                                    nonParola += copia[UnityEngine.Random.Range(0, copia.Count)].sillaba;
                                }

                                // Same retry as the single-step branch: a clash with a real word
                                // redraws this slot's syllable on the prefix instead of adding
                                // one more.
                                while(listaParole.Contains(nonParola))
                                {
                                    if((strutturaOrtograficaNonParola = strutturaOrtograficaNonParole.GetChild(a + 2).GetChild(1).GetChild(2).GetComponent<Text>().text) != "Tutte")
                                    {
                                        //Concatenazione delle altre sillabe con le strutture ortografiche scelte
                                        List<String> copiaSillabe = copia.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();
                                        nonParola = prefisso + copiaSillabe[UnityEngine.Random.Range(0, copiaSillabe.Count)];
                                    }
                                    else
                                    {
                                        nonParola = prefisso + copia[UnityEngine.Random.Range(0, copia.Count)].sillaba;
                                    }
                                }
                            }
                        
                            //Aggiungo la nonparola alla lista
                            listaNonParole.Add(nonParola);
                            // The new string is the last entry, and the list count after the add
                            // is passed as the index, so the eighth entry passes 8.
                            CreaBottoneParola(listaNonParole[listaNonParole.Count-1],listaNonParole.Count, "NonParola");
                        }
                    }
                    else
                    {
                        // This is the same fallback as before: every button is removed and the
                        // title shows zero out of the count.
                        foreach(Transform child in contenitoreParole)
                        {
                            GameObject.Destroy(child.gameObject);
                        }
                        listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + ")";
                    }
                }
                

                // With non-words present and a count of exactly 2, the first entry's child-2
                // button is enabled again, undoing the state left when the count was 1.
                if(listaNonParole.Count > 0 && int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) == 2)
                    contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = true;
            }
            //Diminuito
            else if(eventi.currentSelectedGameObject.name == "Meno")
            {
                // Dropping to 1 or below sets the field to 1 and disables Meno, so 7 - 10 gives 1.
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità <= 1 )
                {
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = "1";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;

                    toccoNonParole = false;
                    raggiunto = false;
                    
                    // A ten-step with 11 or fewer buttons destroys every button except the first.
                    // GameObject.Destroy is carried out at the end of the frame, so childCount
                    // stays fixed during the loop and the indices stay valid.
                    if(contenitoreParole.childCount <= 11 && quantità == 10)
                    {
                        for(int i = 1; i < contenitoreParole.childCount; i++)
                            GameObject.Destroy(contenitoreParole.GetChild(i).gameObject);

                        // The one remaining entry gets its child-2 button disabled, the same state
                        // the rebuild path sets at a count of 1.
                        if(contenitoreParole.childCount > 0)
                            contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }
                    else if(contenitoreParole.childCount > 1 && quantità == 1)
                    {
                        // A one-step removes only the last button, and only when more than one
                        // exists.
                        GameObject.Destroy(contenitoreParole.GetChild(contenitoreParole.childCount-1).gameObject);
                        
                        contenitoreParole.GetChild(0).GetChild(2).GetComponent<Button>().interactable = false;
                    }
                    
                    // The stored list keeps only the word still shown, so a later increase shows
                    // the words it adds.
                    if(listaNonParole.Count > 1)
                    {
                        // The child-1 button of the first entry and the button at sibling 2 of the
                        // list's parent are enabled before the list is cut down.
                        contenitoreParole.GetChild(0).GetChild(1).GetComponent<Button>().interactable = true;
                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        // RemoveRange(1, Count - 1) keeps only index 0, so 6 entries lose 5.
                        listaNonParole.RemoveRange(1, listaNonParole.Count - 1);
                    }
                    
                }
                else
                {
                    // This adds -quantità, which subtracts. The clamp branch took every result of
                    // 1 or less, so the value here is at least 2.
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text = (int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text) + -quantità).ToString();
                    // Buttons are trimmed only when the list holds more entries than the new
                    // count. listaNonParole is shortened with them, so re-increasing shows the
                    // entries it appends.
                    int numeroDiNonParoleRimaste = int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
                    if(listaNonParole.Count > numeroDiNonParoleRimaste)
                    {
                        // With 12 stored entries and a field now at 2, RemoveRange(2, 10) keeps
                        // the first two.
                        listaNonParole.RemoveRange(numeroDiNonParoleRimaste, listaNonParole.Count - numeroDiNonParoleRimaste);
                        if(quantità == 1)
                        {
                            // A one-step destroys only the last button.
                            GameObject.Destroy(contenitoreParole.GetChild(contenitoreParole.childCount-1).gameObject);
                        }
                        else
                        {
                            // The loop walks down from the last button until the field's count
                            // remains, so 12 buttons and a field of 2 destroy indices 11 through
                            // 2. Destroy is deferred, so childCount stays at its starting value
                            // while the loop runs.
                            for(int i = contenitoreParole.childCount; i > int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i--)
                            {
                                GameObject.Destroy(contenitoreParole.GetChild(i-1).gameObject);
                            }
                        }

                        listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                        // Destroyed buttons still count as children until the frame ends, so this
                        // loop also enables the ones being removed.
                        for(int i = 0; i < contenitoreParole.childCount; i++)
                        {
                            contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                        }
                    }
                }


                // After any decrease the count can go up again, so Più is enabled.
                if(!numeroDiNonParolePiù.GetComponent<Button>().interactable)
                    numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
            }




            // This runs after both step paths, including steps that generated nothing.
            AdattaNumeroDiParole();
        }
        else
        {
            // The rebuild path starts by clearing every button.
            foreach(Transform child in contenitoreParole)
            {
                GameObject.Destroy(child.gameObject);
            }
            // The list is replaced, and the task below adds to the new instance.
            listaNonParole = new List<string>();
            if(int.Parse(numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text) < 1)
            {
                numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
            }

            // The count is read as text here on the main thread, and the task parses the captured
            // string.
            string valoreNumeroDiNonParole = numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text;

            string NonParola = "";
            // Drawn once, so every non-word in a full rebuild has the same syllable count, and the
            // upper bound is included.
            int lunghezza = UnityEngine.Random.Range(int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text), int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text) + 1);
            // These hold the same two range bounds that the lunghezza draw above parses.
            int lunghezzaMinima = int.Parse(valoreDaMeno.transform.parent.GetChild(1).GetComponent<Text>().text);
            int lunghezzaMassima = int.Parse(valoreAMeno.transform.parent.GetChild(1).GetComponent<Text>().text);

            // These play the same roles as copia, copiaSillabeDaMostrare and listaParole in the
            // step paths.
            List<Sillabe.Riga> listaSupporto = GestoreInterfaccia.sillaba.GetRowList().ToList();
            List<Sillabe.Riga> listaSupportoIniziaCon = listaSupporto;
            List<string> ListaParole = GestoreInterfaccia.tabella.GetRowList().Select(x => x.parola).ToList();
            
            //Istruzioni se il campo inizXOX non è vuoto
            if(!string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()))
            {
                // Only syllables starting with the lowercased starting text can fill the first
                // slot.
                listaSupportoIniziaCon = listaSupporto.FindAll(x => x.sillaba.StartsWith(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()));
            }


            // The guard is the same three-way check as in the step paths.
            if((listaSupportoIniziaCon.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text).Count > 0 && !string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte") || (string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) || listaSupportoIniziaCon.Count > 0 && !string.IsNullOrEmpty(campoInizialeDelleParole.GetComponentInChildren<Text>().text.ToLower()) && strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text == "Tutte"))
            {
                // Eight structure labels, from children 2 through 9, are copied before the task
                // starts. Slot a reads index a, so lunghezza can be at most 8 before the index
                // goes past the array.
                string[] arrayStrutturaOrtrograficaNonParola = {
                    strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text,
                    strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text, 
                    strutturaOrtograficaNonParole.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text,
                    strutturaOrtograficaNonParole.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text,
                    strutturaOrtograficaNonParole.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text,
                    strutturaOrtograficaNonParole.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text,
                    strutturaOrtograficaNonParole.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text,
                    strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text
                };

                // The whole generation loop runs on a thread-pool task, and the coroutine polls it
                // once per frame until it finishes. Inside the task, every structure choice is read
                // from the array snapshot taken before the task starts and the draws come from rnd,
                // since Unity objects and UnityEngine.Random work only on the main thread.
                Task t = Task.Run(() => {
                    // The loop condition parses the captured count string on every pass.
                    for(int i = 0; i < int.Parse(valoreNumeroDiNonParole); i++)
                    {
                        NonParola = "";
                        //Aggiungiamo la prima sillaba usando quelle possibili con la struttura1 se usare la struttura1 è possibile, se no l'aggiungiamo a caso
                        string strutturaOrtograficaNonParola;
                        // Slot 0 uses the first label. Tutte allows any candidate that matches the
                        // starting text, and any other value limits the draw to rows with that
                        // structure.
                        if((strutturaOrtograficaNonParola = arrayStrutturaOrtrograficaNonParola[0]) != "Tutte")
                        {
                            NonParola += listaSupportoIniziaCon.Where(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList()[rnd.Next(0, listaSupportoIniziaCon.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Count)];
                            
                        }
                        else
                        {
                            NonParola += listaSupportoIniziaCon[rnd.Next(0, listaSupportoIniziaCon.Count)].sillaba;
                        }
                        

                        // Later slots draw from all of listaSupporto using each slot's copied
                        // label. When lunghezza is 1 this loop does not run and the word check is
                        // skipped.
                        for(int a = 1; a < lunghezza; a++)
                        {
                            string prefisso = NonParola;
                            if((strutturaOrtograficaNonParola = arrayStrutturaOrtrograficaNonParola[a]) != "Tutte")
                            {
                                //Concatenazione delle altre sillabe con le strutture ortografiche scelte
                                List<String> listaSillabe = listaSupporto.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();
                                NonParola += listaSillabe[rnd.Next(0, listaSillabe.Count)];
                            }
                            else
                            {
                                NonParola += listaSupporto[rnd.Next(0, listaSupporto.Count)].sillaba;
                            }
                            

                            // As in the step branches, a clash with a real word redraws this
                            // slot's syllable on the prefix built before it, so the result keeps
                            // lunghezza syllables.
                            while(ListaParole.Contains(NonParola))
                            {
                                if((strutturaOrtograficaNonParola = arrayStrutturaOrtrograficaNonParola[a]) != "Tutte")
                                {
                                    //Concatenazione delle altre sillabe con le strutture ortografiche scelte
                                    List<String> listaSillabe = listaSupporto.FindAll(x => x.struttura_ortografica == strutturaOrtograficaNonParola).Select(x => x.sillaba).ToList();
                                    NonParola = prefisso + listaSillabe[rnd.Next(0, listaSillabe.Count)];
                                }
                                else
                                {
                                    NonParola = prefisso + listaSupporto[rnd.Next(0, listaSupporto.Count)].sillaba;
                                }
                            }
                        }
                        
                        //Aggiungo la nonparola alla lista
                        listaNonParole.Add(NonParola);
                    }
                });

                // WaitUntil checks t.IsCompleted once per frame. A task that throws also counts as
                // completed, so the coroutine then goes on with whatever entries were added.
                yield return new WaitUntil(() => t.IsCompleted);
            }
            else
            {
                // When no syllable fits, only the title changes to zero out of the count, because
                // the buttons were already cleared.
                listaDiParole.GetChild(0).GetComponent<Text>().text = contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().options[contenutoDellaLista.GetChild(1).GetComponent<Dropdown>().value].text + " (0/" + int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) + ")";
            }


            // Both step buttons are enabled first, and the bound checks below disable one of them
            // again when the count sits at a limit.
            if(!numeroDiNonParoleMeno.GetComponent<Button>().interactable)
                numeroDiNonParoleMeno.GetComponent<Button>().interactable = true;

            if(!numeroDiNonParolePiù.GetComponent<Button>().interactable)
                numeroDiNonParolePiù.GetComponent<Button>().interactable = true;


            
            // Buttons are made only after the task has finished, one per index below the count
            // field. The task added that many strings, read from the same field text.
            if(listaNonParole.Count > 0)
            {
                for(int i = 0; i < int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text); i++)
                {
                    CreaBottoneParola(listaNonParole[i],i, "NonParola");
                }
                // The button at sibling 2 of the list's parent and each entry's child-1 button are
                // enabled once the list is filled.
                listaDiParole.parent.GetChild(2).GetComponent<Button>().interactable = true;
                for(int i = 0; i < contenitoreParole.childCount; i++)
                {
                    contenitoreParole.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                }

                // At 99 or more the field is set to 99 and Più is disabled, which matches the cap
                // in the Più branch.
                if(int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) >= 99)
                {
                    numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = "99";
                    numeroDiNonParolePiù.GetComponent<Button>().interactable = false;
                    if(!numeroDiNonParoleMeno.GetComponent<Button>().interactable)
                        numeroDiNonParoleMeno.GetComponent<Button>().interactable = true;
                }
                else if(int.Parse(numeroDiNonParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) <= 1)
                {
                    numeroDiNonParole.GetChild(1).GetComponentInChildren<InputField>().text = "1";
                    numeroDiNonParoleMeno.GetComponent<Button>().interactable = false;
                    if(!numeroDiNonParolePiù.GetComponent<Button>().interactable)
                        numeroDiNonParolePiù.GetComponent<Button>().interactable = true;
                    contenitoreParole.GetChild(contenitoreParole.childCount-1).GetChild(2).GetComponent<Button>().interactable = false;
                }
            }
            // This runs at the end of every rebuild, whether or not any non-word was generated.
            AdattaNumeroDiParole();
        }
    }
}
