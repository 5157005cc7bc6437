/*
 * Drives the stepper controls for three timing values and rebuilds the on-screen list of words,
 * minimal pairs, syllables or non-words. Each Cambia* timing method works in one of two modes. A
 * positive quantità applies a step from whichever Più or Meno button is selected. Zero or less
 * instead validates the text typed into the field. Either way it clamps the value, fixes which of
 * the two buttons can be pressed, parses the field into its backing field, and restarts a preview
 * coroutine. CambiaListaDiParole clears contenitoreParole and refills it according to the content
 * dropdown. CambiaElementoCoppia swaps one shown pair for one that is not shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using System;
using TMPro;

using Newtonsoft.Json;
using NativeFilePickerNamespace;
using Random = UnityEngine.Random;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    /// <summary>
    /// The input field is found relative to the pressed button: it is child 1 of the button's
    /// parent. If the selected object is named neither Più nor Meno, the field is left unchanged,
    /// but it is still parsed and the preview still restarts.
    /// </summary>
    public void CambiaIntertempo(int quantità){

        if(quantità>0){
            
            if(eventi.currentSelectedGameObject.name=="Più"){
                
                // The ceiling is 12000. For example, a field holding 11900 plus a step of 200
                // gives 12100, so the field is set to "12000" and the pressed Più button is
                // disabled. The flags toccoIntertempo and raggiunto are both cleared only when a
                // limit is hit.
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità >=12000){
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text="12000";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable=false;
                    toccoIntertempo=false;
                    raggiunto=false;
                }else{
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text=(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità).ToString();

                }

                // Any upward step moves the value off the floor, so Meno is re-enabled if it had
                // been disabled.
                if(!intertempoMeno.GetComponent<Button>().interactable){
                    intertempoMeno.GetComponent<Button>().interactable=true;
                }
            }else if(eventi.currentSelectedGameObject.name=="Meno"){
                // The floor for this value is 0. For example, 50 minus 100 gives -50, which is
                // written as "0" and disables the pressed Meno button.
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità <=0){
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text="0";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable=false;
                    toccoIntertempo=false;
                    raggiunto=false;
                }else{
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text=(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità).ToString();
                }
                if(!intertempoPiù.GetComponent<Button>().interactable){
                    intertempoPiù.GetComponent<Button>().interactable=true;
                }
            }
        }else {
            // This is the typed-entry path. An empty field becomes "0", the floor, so only Più
            // stays usable.
            if(string.IsNullOrEmpty(campoIntertempo.GetChild(1).GetComponent<InputField>().text)){
                campoIntertempo.GetChild(1).GetComponentInChildren<InputField>().text="0";
                intertempoMeno.GetComponent<Button>().interactable=false;
                if(!intertempoPiù.GetComponent<Button>().interactable){
                    intertempoPiù.GetComponent<Button>().interactable=true;
                }
            }else{
                // int.Parse expects the text to be an integer. Values at or beyond either limit
                // are rewritten to the limit, and the matching button is disabled.
                if(int.Parse(campoIntertempo.GetChild(1).GetComponent<InputField>().text)>=12000){
                    campoIntertempo.GetChild(1).GetComponentInChildren<InputField>().text="12000";
                    intertempoPiù.GetComponent<Button>().interactable=false;
                    if(!intertempoMeno.GetComponent<Button>().interactable){
                        intertempoMeno.GetComponent<Button>().interactable=true;
                    }
                }else if(int.Parse(campoIntertempo.GetChild(1).GetComponent<InputField>().text)<=0){
                    campoIntertempo.GetChild(1).GetComponentInChildren<InputField>().text="0";
                    intertempoMeno.GetComponent<Button>().interactable=false;
                    if(!intertempoPiù.GetComponent<Button>().interactable){
                        intertempoPiù.GetComponent<Button>().interactable=true;
                    }
                }else{
                    // A value strictly between the limits leaves both buttons enabled.
                    if(!intertempoMeno.GetComponent<Button>().interactable){
                        intertempoMeno.GetComponent<Button>().interactable=true;
                    }
                    if(!intertempoPiù.GetComponent<Button>().interactable){
                        intertempoPiù.GetComponent<Button>().interactable=true;
                    }
                }
            }
        }

        // The value is read after clamping, so intertempo always holds the corrected number. The
        // metronome display is refreshed before the preview restarts. The coroutine is stopped and
        // started by its string name, and Unity only lets StopCoroutine(string) stop coroutines
        // that were started with that same string form.
        intertempo=int.Parse(campoIntertempo.GetChild(1).GetComponent<InputField>().text);
        CambiaVisualizzazioneMetronomo();
        StopCoroutine("AvviaAnteprima");
        StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// Same scheme as CambiaIntertempo, but the floor is 100 instead of 0 and the ceiling is still
    /// 12000. It updates tempoManuale and the toccoTempoManuale flag.
    /// </summary>
    public void CambiaTempoManuale(int quantità){

        if(quantità>0){
            
            if(eventi.currentSelectedGameObject.name=="Più"){
                
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità >=12000){
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text="12000";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable=false;
                    toccoTempoManuale=false;
                    raggiunto=false;
                }else{
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text=(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità).ToString();

                }

                if(!tempoManualeMeno.GetComponent<Button>().interactable){
                    tempoManualeMeno.GetComponent<Button>().interactable=true;
                }
            }else if(eventi.currentSelectedGameObject.name=="Meno"){
                // For example, 150 minus 100 gives 50, which is at or below 100, so the field
                // becomes "100" and Meno is disabled.
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità <=100){
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text="100";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable=false;
                    toccoTempoManuale=false;
                    raggiunto=false;
                }else{
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text=(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità).ToString();
                }
                if(!tempoManualePiù.GetComponent<Button>().interactable){
                    tempoManualePiù.GetComponent<Button>().interactable=true;
                }
            }
        }else {
            // An empty typed field falls back to the floor of 100 rather than 0.
            if(string.IsNullOrEmpty(campoTempoManuale.GetChild(1).GetComponent<InputField>().text)){
                campoTempoManuale.GetChild(1).GetComponentInChildren<InputField>().text="100";
                tempoManualeMeno.GetComponent<Button>().interactable=false;
                if(!tempoManualePiù.GetComponent<Button>().interactable){
                    tempoManualePiù.GetComponent<Button>().interactable=true;
                }
            }else{
                if(int.Parse(campoTempoManuale.GetChild(1).GetComponent<InputField>().text)>=12000){
                    campoTempoManuale.GetChild(1).GetComponentInChildren<InputField>().text="12000";
                    tempoManualePiù.GetComponent<Button>().interactable=false;
                    if(!tempoManualeMeno.GetComponent<Button>().interactable){
                        tempoManualeMeno.GetComponent<Button>().interactable=true;
                    }
                }else if(int.Parse(campoTempoManuale.GetChild(1).GetComponent<InputField>().text)<=100){
                    campoTempoManuale.GetChild(1).GetComponentInChildren<InputField>().text="100";
                    tempoManualeMeno.GetComponent<Button>().interactable=false;
                    if(!tempoManualePiù.GetComponent<Button>().interactable){
                        tempoManualePiù.GetComponent<Button>().interactable=true;
                    }
                }else{
                    if(!tempoManualeMeno.GetComponent<Button>().interactable){
                        tempoManualeMeno.GetComponent<Button>().interactable=true;
                    }
                    if(!tempoManualePiù.GetComponent<Button>().interactable){
                        tempoManualePiù.GetComponent<Button>().interactable=true;
                    }
                }
            }
        }

        // Unlike the other two timing methods, this one does not refresh the metronome display. It
        // restarts AvviaAnteprimaManuale instead of AvviaAnteprima.
        tempoManuale=int.Parse(campoTempoManuale.GetChild(1).GetComponent<InputField>().text);

        // An alpha of 0 makes both touch images fully transparent before the manual preview starts
        // again.
        TouchSx.GetComponent<Image>().color=new Color(242,242,242,0);
        TouchDx.GetComponent<Image>().color=new Color(242,242,242,0);
        StopCoroutine("AvviaAnteprimaManuale");
        StartCoroutine("AvviaAnteprimaManuale");
    }

    /// <summary>
    /// Same scheme as CambiaTempoManuale, with a range of 100 to 12000. It updates tempo and
    /// toccoTempo, then refreshes the metronome and restarts AvviaAnteprima like CambiaIntertempo.
    /// </summary>
    public void CambiaTempo(int quantità){

        if(quantità>0){
            
            if(eventi.currentSelectedGameObject.name=="Più"){
                
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità >=12000){
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text="12000";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable=false;
                    toccoTempo=false;
                    raggiunto=false;
                }else{
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text=(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)+quantità).ToString();

                }

                if(!tempoMeno.GetComponent<Button>().interactable){
                    tempoMeno.GetComponent<Button>().interactable=true;
                }
            }else if(eventi.currentSelectedGameObject.name=="Meno"){
                // For example, 180 minus 100 gives 80, which is clamped to "100" and disables the
                // pressed Meno button.
                if(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità <=100){
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text="100";
                    eventi.currentSelectedGameObject.GetComponent<Button>().interactable=false;
                    toccoTempo=false;
                    raggiunto=false;
                }else{
                    eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text=(int.Parse(eventi.currentSelectedGameObject.transform.parent.GetChild(1).GetComponent<InputField>().text)-quantità).ToString();
                }
                if(!tempoPiù.GetComponent<Button>().interactable){
                    tempoPiù.GetComponent<Button>().interactable=true;
                }
            }
        }else {
            if(string.IsNullOrEmpty(campoTempo.GetChild(1).GetComponent<InputField>().text)){
                campoTempo.GetChild(1).GetComponentInChildren<InputField>().text="100";
                tempoMeno.GetComponent<Button>().interactable=false;
                if(!tempoPiù.GetComponent<Button>().interactable){
                    tempoPiù.GetComponent<Button>().interactable=true;
                }
            }else{
                if(int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text)>=12000){
                    campoTempo.GetChild(1).GetComponentInChildren<InputField>().text="12000";
                    tempoPiù.GetComponent<Button>().interactable=false;
                    if(!tempoMeno.GetComponent<Button>().interactable){
                        tempoMeno.GetComponent<Button>().interactable=true;
                    }
                }else if(int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text)<=100){
                    campoTempo.GetChild(1).GetComponentInChildren<InputField>().text="100";
                    tempoMeno.GetComponent<Button>().interactable=false;
                    if(!tempoPiù.GetComponent<Button>().interactable){
                        tempoPiù.GetComponent<Button>().interactable=true;
                    }
                }else{
                    if(!tempoMeno.GetComponent<Button>().interactable){
                        tempoMeno.GetComponent<Button>().interactable=true;
                    }
                    if(!tempoPiù.GetComponent<Button>().interactable){
                        tempoPiù.GetComponent<Button>().interactable=true;
                    }
                }
            }
        }
        // Here too the field is parsed only after clamping, so tempo never falls outside 100 to
        // 12000 after this method runs.
        tempo=int.Parse(campoTempo.GetChild(1).GetComponent<InputField>().text);
        CambiaVisualizzazioneMetronomo();
        StopCoroutine("AvviaAnteprima");
        StartCoroutine("AvviaAnteprima");
    }

    /// <summary>
    /// Runs as a coroutine so that the non-word branch can wait for its loader. The other branches
    /// finish within the first step.
    /// </summary>
    public IEnumerator CambiaListaDiParole(){
        
        // Unity's Destroy takes effect at the end of the frame. The old children therefore still
        // exist while the new buttons below are created.
        foreach(Transform element in contenitoreParole){
            Destroy(element.gameObject);
        }

        int contaParole=0;

        // Dropdown values 0 to 3 select words, minimal pairs, syllables and non-words. Any other
        // value leaves the container empty.
        if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value==0){
            // The list is shuffled in place before the requested count is read, so each rebuild
            // shows a different random subset.
            Tabella.RandomizzaRighe(lista);
            contaParole=int.Parse(numeroDiParole.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            // A count of 1 or less shows a single item from index 0, when the list holds one.
            if(contaParole>1){
                // The loop shows the smaller of the list size and the requested count. For
                // example, 8 words with a request of 10 create 8 buttons, indexed 0 to 7.
                for(int i=0;i<(lista.Count<contaParole ? lista.Count : contaParole);i++){
                    CreaBottoneParola(lista[i].parola,i,"Parola");
                }

                
            }else if(lista.Count>0){
                CreaBottoneParolaSingola(lista[0].parola,"Parola");
            }
            
        }else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value==1){
            // For pairs, the count is read from numeroDiCoppieMinime. Counts above 1 are handed to
            // MostraCoppieMinime.
            contaParole=int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            Tabella.RandomizzaCoppie(listaCoppia);
            if(contaParole>1){
                MostraCoppieMinime();
            }else{
                // The single-pair case reads listaCoppia[0] directly, so listaCoppia must hold at
                // least one pair here.
                CreaBottoneCoppiaMinimaSingola(listaCoppia[0].prima,listaCoppia[0].seconda);
            }
        }else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value==2){
            // Syllables follow the same shuffle-then-take pattern as words. The single case reads
            // index 0 without checking the count, so listaSillabe must not be empty.
            Sillabe.RandomizzaRighe(listaSillabe);
            contaParole=int.Parse(numeroDiSillabe.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text);
            if(contaParole>1){
                for(int i=0;i<(listaSillabe.Count<contaParole ? listaSillabe.Count : contaParole);i++){
                    CreaBottoneParola(listaSillabe[i].sillaba,i,"Sillaba");
                }

                
            }else{
                CreaBottoneParolaSingola(listaSillabe[0].sillaba,"Sillaba");
            }
        }else if(contenutoDellaLista.GetComponentInChildren<Dropdown>().value==3){
            // The loading indicator is shown, and the GraphicRaycaster on ButtonAvanti's parent is
            // disabled, which blocks clicks while non-words load. Both are restored only after
            // CambiaNumeroDiNonParole(0) has finished, because of the yield.
            caricamento.SetActive(true);
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled=false;
            yield return StartCoroutine(CambiaNumeroDiNonParole(0));
            ButtonAvanti.transform.parent.GetComponent<GraphicRaycaster>().enabled=true;
            caricamento.SetActive(false);
            
        }
    }

    /// <summary>
    /// Plays the button sound, waits 0.05 seconds, then replaces the pair at posizione with a
    /// randomly chosen pair from outside the shown range.
    /// </summary>
    private IEnumerator CambiaElementoCoppia(int posizione){
        bottoni.Play();
        yield return new WaitForSeconds(0.05f);
        // The swap happens only when the list holds more pairs than are shown. Otherwise there is
        // nothing unseen to bring in.
        if(listaCoppia.Count>int.Parse(numeroDiCoppieMinime.GetChild(1).GetComponentInChildren<InputField>().text)){
            Tabella.Coppia elemento = listaCoppia[posizione];
            // The integer overload of Random.Range excludes its upper bound, so fix falls between
            // the shown count and Count - 1. For example, with 10 pairs and 4 shown, fix is 4 to
            // 9, so the pair that comes in was not on screen.
            int fix = UnityEngine.Random.Range(listaCoppia.Count<int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text) ? listaCoppia.Count : int.Parse(numeroDiCoppieMinime.GetChild(1).GetChild(1).GetComponentInChildren<InputField>().text)  ,listaCoppia.Count);
            // The two entries are swapped rather than overwritten, so the outgoing pair stays in
            // the list and can be drawn again later.
            listaCoppia[posizione]=listaCoppia[fix];
            listaCoppia[fix]=elemento;
            // Only the label is rewritten, as "prima/seconda". This relies on child posizione of
            // contenitoreParole still matching list index posizione.
            contenitoreParole.GetChild(posizione).GetChild(0).GetComponent<Text>().text=listaCoppia[posizione].prima+"/"+listaCoppia[posizione].seconda;
        }
    }
}
