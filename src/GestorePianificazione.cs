/*
 * Drives the setup screen of the Cars exercise: it wires the buttons and info popups, restores the
 * last chosen settings and hands new settings to the game scene. Settings travel between scenes as
 * a JSON string in the Text component of a GameObject kept alive with DontDestroyOnLoad. Awake
 * reads and destroys that object when this scene opens, and IniziaRunButtonClick creates it before
 * loading the game. Results arrive through the static risultati field, are shown once in a popup
 * and are then cleared. The exercise count is held between 1 and 99, and each arrow button is
 * disabled at its bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class GestorePianificazione : MonoBehaviour
{ 
    public AudioSource bottoni;
    
    public Button iniziaButton;
    public Button numeroDiEserciziMeno; 
    public Button numeroDiEserciziPiù;
    public Button infoLunghezzaDellaSequenzaButton;
    public Button infoSuggerimentiButton;
    public Button indietroButton;
    public Button buttonInfoGesture;
    public Button istruzioniButton;

    public Dropdown dropdownLunghezzaDellaSequenza;
    public Dropdown dropDownSuggerimento;

    public InputField valoreNumeroDiEsercizi;

    public GameObject PopUp;
    public GameObject popUpGesture;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;

    private EventSystem eventi; 
    /// <summary>
    /// Static so it survives scene loads; Awake shows it once and then resets it to null.
    /// </summary>
    public static String risultati;

    
    private void Awake()
    {
        eventi = EventSystem.current;

        // ASSEGNO LE FUNZIONI AL CLICK
        iniziaButton.onClick.AddListener((() =>
        {
            IniziaRunButtonClick();
        }));
        
        indietroButton.onClick.AddListener((() =>
        { 
            StartCoroutine(Esci());
        })); 
        
        buttonInfoGesture.onClick.AddListener((() =>
        { 
            StartCoroutine(ApriPopUpGesture());
        }));

        // In each popup, the second child of the first child is used as the close button, and both
        // close buttons share WaitChiudi.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener((() =>
        { 
            StartCoroutine(WaitChiudi());
        }));

        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener((() =>
        {
            StartCoroutine(WaitChiudi());
        }));

        // Instantiate appends "(Clone)" to the name, so this finds the copy made by
        // IniziaRunButtonClick, not its template.
        var gameObj = GameObject.Find("JsonParametri(Clone)");


        //CARICAMENTO DEI PARAMETRI NEL GIOCO
        if (gameObj != null)
        {
            string json = gameObj.GetComponent<Text>().text; 
            var jo = JObject.Parse(json);

            // The values were written as JSON strings, so each is read with ToString and then
            // int.Parse; a missing key or a non-numeric value throws here.
            dropDownSuggerimento.value = int.Parse(jo["prompt"].ToString());
            valoreNumeroDiEsercizi.text = jo["quantità"].ToString();
            dropdownLunghezzaDellaSequenza.value = int.Parse(jo["difficoltà"].ToString());

            // Arrow button interactable condition
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1)
            {
                numeroDiEserciziMeno.interactable = true;
            }
            
            // Destroyed after reading so that a later visit to this scene does not find the same
            // settings object again.
            Destroy(gameObj);
            if (risultati != null)
            {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            
            // Cleared so the results popup appears only on the first return after a game.
            risultati = null;
        }


        CambiaFiltriEdAnteprimaGioco();
    }
    
    private void CambiaFiltriEdAnteprimaGioco()
    {
        infoSuggerimentiButton.onClick.AddListener((() =>
        {
            StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento, durante ogni prova è possibile ridurre il numero di distrattori."));
        }));

        infoLunghezzaDellaSequenzaButton.onClick.AddListener((() =>
        {
            StartCoroutine(ApriPopup("Informazioni", "Il numero di distrattori indica la quantità di oggetti che il bambino dovrà ignorare all’interno dello scenario. Questo, modula la difficoltà del compito. Ovvero, il carico sui processi attentivi selettivi."));
        }));
        
        istruzioniButton.onClick.AddListener((() =>
        {
            StartCoroutine(ApriPopup("Istruzioni", "In questo compito viene mostrata una mappa, sulla quale comparirà una tanica di benzina. Lo scopo è indicare, attraverso due tasti (destra e sinistra), la serie di movimenti necessari per raggiungere\u00A0la tanica\u00A0di\u00A0benzina."));
        }));
        
        // The preview video is loaded by file path from StreamingAssets rather than from an asset
        // reference.
        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, "Cars.mp4");
    }
    
    public void CambiaNumeroDiEsercizi(){ 
        bottoni.Play();
        
        if (String.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
        {
            valoreNumeroDiEsercizi.text = "1";
        }

        // The clicked arrow is recognised by the name of the currently selected GameObject; any
        // other selected object falls to the final branch, which only clamps the typed value.
        if (eventi.currentSelectedGameObject.name == "Più")
        {
            
            // Example: from 98, adding one reaches 99, so the text becomes "99" and Più is
            // disabled; a step up always leaves 1, so Meno is re-enabled.
            if (int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else{
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();
            }

            if (numeroDiEserciziMeno.interactable == false)
            {
                numeroDiEserciziMeno.interactable = true;
            }
        }
        else if (eventi.currentSelectedGameObject.name == "Meno")
        {
            // Example: from 2, subtracting one reaches 1, so the text becomes "1" and Meno is
            // disabled, while Più is re-enabled.
            if (int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + -1).ToString();
            }
                
            if (numeroDiEserciziPiù.interactable == false)
            {
                numeroDiEserciziPiù.interactable = true;
            }
        }
        else
        {
            if (String.IsNullOrEmpty(valoreNumeroDiEsercizi.text))
            {
                valoreNumeroDiEsercizi.text = "1";
            }
            
            // Clamps a typed value into 1..99 and sets both arrows to match: Più disabled at 99,
            // Meno disabled at 1, both enabled in between.
            if (int.Parse(valoreNumeroDiEsercizi.text) >= 99)
            {
                valoreNumeroDiEsercizi.text = "99";
                if (numeroDiEserciziPiù.interactable == true)
                {
                    numeroDiEserciziPiù.interactable = false;
                }
                if (numeroDiEserciziMeno.interactable == false)
                {
                    numeroDiEserciziMeno.interactable = true;
                }
            }
            else if(int.Parse(valoreNumeroDiEsercizi.text) <= 1)
            {
                valoreNumeroDiEsercizi.text = "1";
                if (numeroDiEserciziMeno.interactable == true)
                {
                    numeroDiEserciziMeno.interactable = false;
                }

                if (numeroDiEserciziPiù.interactable == false)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
            else
            {
                if (numeroDiEserciziMeno.interactable == false)
                {
                    numeroDiEserciziMeno.interactable = true;
                }

                if (numeroDiEserciziPiù.interactable == false)
                {
                    numeroDiEserciziPiù.interactable = true;
                }
            }
        }
    }

    private void IniziaRunButtonClick()
    {
         GameObject gObject = new GameObject();
         gObject.AddComponent<Text>();
         // The JSON is built by concatenation with every value quoted, matching the
         // string-then-int.Parse reading in Awake; the input field text is inserted exactly as
         // typed.
         gObject.GetComponent<Text>().text =
         "{\n    \"difficoltà\": \"" + dropdownLunghezzaDellaSequenza.value.ToString() + "\",\n    \"prompt\": \"" + dropDownSuggerimento.value.ToString() +
         "\",\n    \"quantità\": \"" +
         valoreNumeroDiEsercizi.text + "\",\n    \"valueDropDownGiocoScelto\": \"Cars\"\n}";
         gObject.gameObject.name = "JsonParametri";
         // Only the instantiated clone is kept across the scene load; the template gObject stays
         // in this scene.
         DontDestroyOnLoad(Instantiate(gObject));
         
         SceneManager.LoadScene("Cars");
    }
    
    private IEnumerator ApriPopup(String titolo, String testo)
    {
        yield return new WaitForSeconds(0.05f);
        
        // The title goes in the first child of the first child and the body in the second child,
        // the same layout Awake relies on for the close button.
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;

        // The background is darkened before the popup appears and restored in WaitChiudi.
        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }
    
    private IEnumerator ApriPopUpGesture()
    {
        yield return new WaitForSeconds(0.05f);
        
        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }
    
    private IEnumerator WaitChiudi()
    {
        yield return new WaitForSeconds(0.2f);
        
        // Each call closes only one popup, checking the generic one first, but it always removes
        // the darkened background.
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
    
    private IEnumerator Esci()
    {
        yield return new WaitForSeconds(0.05f);
        // Returns to the AbilitàStrumentali scene after a 0.05-second delay.
        SceneManager.LoadScene("AbilitàStrumentali");
    }
}
