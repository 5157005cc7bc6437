using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using RestSharp;
using Newtonsoft.Json.Linq;
using NativeFilePickerNamespace;

public partial class GestoreTachistoscopio : MonoBehaviour
{
    // Gestione di un elemento selezionato dal PopUp dei filtri.
    public void GestioneStrutturaOrtograficaNonParole()
    {
        // Controllo se il PopUp riguarda il menu a tendina.
        if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '1'){
            // Controllo se è stata eseguita una selezione effettiva.
            if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                // Controllo se il tachistoscopio è impostato per le lettere generiche.
                if(strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                    // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                    for(int i=3; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                        // Every selector after the one just changed is reset to "Tutte". The upper
                        // bound is the number read from the label beside valoreAPiù plus 2. For
                        // example, a label of "5" resets children 3 through 6. If that label is
                        // not an integer, int.Parse throws before anything is reset.
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        // Later selectors are disabled along with the reset, so a later position
                        // can only be picked again after the earlier one has a value.
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }
                // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                strutturaOrtograficaNonParole.GetChild(3).GetComponentInChildren<Button>().interactable = true;
            }
            else{
                // Riporto il tachistoscopio ad impostazioni di default.
                strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                // Choosing "TUTTE" clears this selector and every later one. This keeps a later
                // position from holding a value while the one before it is empty.
                for(int i=3; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                    // The reset value is "Tutte" in mixed case, while the popup's clear option is
                    // "TUTTE". The checks above compare against these exact strings, so both
                    // spellings matter.
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            // Forzo l'aggiornamento delle parole del tachistoscopio.
            StartCoroutine(GeneraLista());
            // GeneraLista is started first, then the popup is closed through WaitChiudi. Both are
            // coroutines, so neither waits for the other to finish.
            StartCoroutine(WaitChiudi());
        }
        else{
            // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
            if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '2'){
                // Controllo se è stata eseguita una selezione effettiva.
                if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                    // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                    strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                    // Controllo se il tachistoscopio è impostato per le lettere generiche.
                    if(strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                        // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                        for(int i=4; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                            // This has the same cascade as the first branch, shifted by one child.
                            // Selector 2 lives at child 3, so the reset starts at child 4.
                            strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                            // Only the selector right after the one just set is re-enabled below.
                            // Every later one stays locked.
                            strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                        }
                    }
                    // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                    strutturaOrtograficaNonParole.GetChild(4).GetComponentInChildren<Button>().interactable = true;
                }
                else{
                    // Riporto il tachistoscopio ad impostazioni di default.
                    strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    // Clearing selector 2 leaves selector 1 (child 2) as it is and resets only
                    // children 4 and beyond.
                    for(int i=4; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                }
                // Forzo l'aggiornamento delle parole del tachistoscopio.
                StartCoroutine(GeneraLista());
                // The word list is rebuilt after every popup choice, even when the choice only
                // clears a value.
                StartCoroutine(WaitChiudi());
            }
            else{
                // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
                if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '3'){
                    // Controllo se è stata eseguita una selezione effettiva.
                    if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                        // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                        strutturaOrtograficaNonParole.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                        // Controllo se il tachistoscopio è impostato per le lettere generiche.
                        if(strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                            // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                            for(int i=5; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                // This is the same pattern for selector 3 (child 4): the reset
                                // starts at child 5.
                                strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                            }
                        }
                        // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                        strutturaOrtograficaNonParole.GetChild(5).GetComponentInChildren<Button>().interactable = true;
                    }
                    else{
                        // Riporto il tachistoscopio ad impostazioni di default.
                        strutturaOrtograficaNonParole.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        // The selector at child 4 is cleared along with everything after it.
                        for(int i=5; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                            strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                            strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                        }
                    }
                    // Forzo l'aggiornamento delle parole del tachistoscopio.
                    StartCoroutine(GeneraLista());
                    // The list is regenerated, then the popup is closed.
                    StartCoroutine(WaitChiudi());
                }
                else{
                    // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
                    if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '4'){
                        // Controllo se è stata eseguita una selezione effettiva.
                        if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                            // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                            strutturaOrtograficaNonParole.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                            // Controllo se il tachistoscopio è impostato per le lettere generiche.
                            if(strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                                // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                                for(int i=6; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                    // This is the same pattern for selector 4 (child 5): the reset
                                    // starts at child 6.
                                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                }
                            }
                            // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                            strutturaOrtograficaNonParole.GetChild(6).GetComponentInChildren<Button>().interactable = true;
                        }
                        else{
                            // Riporto il tachistoscopio ad impostazioni di default.
                            strutturaOrtograficaNonParole.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                            // The selector at child 5 is cleared along with everything after it.
                            for(int i=6; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                            }
                        }
                        // Forzo l'aggiornamento delle parole del tachistoscopio.
                        StartCoroutine(GeneraLista());
                        // The list is regenerated, then the popup is closed.
                        StartCoroutine(WaitChiudi());
                    }
                    else{
                        // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
                        if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '5'){
                            // Controllo se è stata eseguita una selezione effettiva.
                            if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                                // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                                strutturaOrtograficaNonParole.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                                // Controllo se il tachistoscopio è impostato per le lettere generiche.
                                if(strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                                    // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                                    for(int i=7; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                        // This is the same pattern for selector 5 (child 6): the
                                        // reset starts at child 7.
                                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                    }
                                }
                                // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                                strutturaOrtograficaNonParole.GetChild(7).GetComponentInChildren<Button>().interactable = true;
                            }
                            else{
                                // Riporto il tachistoscopio ad impostazioni di default.
                                strutturaOrtograficaNonParole.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                // The selector at child 6 is cleared along with everything after
                                // it.
                                for(int i=7; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                }
                            }
                            // Forzo l'aggiornamento delle parole del tachistoscopio.
                            StartCoroutine(GeneraLista());
                            // The list is regenerated, then the popup is closed.
                            StartCoroutine(WaitChiudi());
                        }
                        else{
                            // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
                            if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '6'){
                                // Controllo se è stata eseguita una selezione effettiva.
                                if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                                    // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                                    strutturaOrtograficaNonParole.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                                    // Controllo se il tachistoscopio è impostato per le lettere generiche.
                                    if(strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                                        // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                                        for(int i=8; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                            // This is the same pattern for selector 6 (child 7):
                                            // the reset starts at child 8.
                                            strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                            strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                        }   
                                    }
                                    // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                                    strutturaOrtograficaNonParole.GetChild(8).GetComponentInChildren<Button>().interactable = true;
                                }
                                else{
                                    // Riporto il tachistoscopio ad impostazioni di default.
                                    strutturaOrtograficaNonParole.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                    // The selector at child 7 is cleared along with everything
                                    // after it.
                                    for(int i=8; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                    }  
                                }
                                // Forzo l'aggiornamento delle parole del tachistoscopio.
                                StartCoroutine(GeneraLista());
                                // The list is regenerated, then the popup is closed.
                                StartCoroutine(WaitChiudi());
                            }
                            else{
                                // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
                                if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '7'){
                                    // Controllo se è stata eseguita una selezione effettiva.
                                    if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                                        // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                                        strutturaOrtograficaNonParole.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                                        // Controllo se il tachistoscopio è impostato per le lettere generiche.
                                        if(strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte"){
                                            // Gestione della disponibilità dei menu a tendina delle lettere generiche.
                                            for(int i=9; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                                // For selector 7 (child 8), the reset starts at
                                                // child 9. The loop only runs when the label count
                                                // plus 2 is greater than 9.
                                                strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                                strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                            }
                                        }
                                        // Rendo possibile la selezione dei valori di selezione delle lettere generiche.
                                        strutturaOrtograficaNonParole.GetChild(9).GetComponentInChildren<Button>().interactable = true;
                                    }
                                    else{
                                        // Riporto il tachistoscopio ad impostazioni di default.
                                        strutturaOrtograficaNonParole.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                        // The selector at child 8 is cleared along with everything
                                        // after it.
                                        for(int i=9; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text)+2; i++){
                                            strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                            strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                                        }
                                    }
                                    // Forzo l'aggiornamento delle parole del tachistoscopio.
                                    StartCoroutine(GeneraLista());
                                    // The list is regenerated, then the popup is closed.
                                    StartCoroutine(WaitChiudi());
                                }
                                else{
                                    // Controllo se il PopUp riguarda il menu a tendina di posizione delle lettere generiche del nonparola.
                                    if(PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '8'){
                                        // Controllo se è stata eseguita una selezione effettiva.
                                        if(eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE"){
                                            // Aggiorno il valore del menu a tendina inerente alla posizione della lettera del nonparola.
                                            strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                                        }
                                        else{
                                            // Riporto il tachistoscopio ad impostazioni di default.
                                            strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                                        }
                                        // Forzo l'aggiornamento delle parole del tachistoscopio.
                                        StartCoroutine(GeneraLista());
                                        // Selector 8 is the last one, so there are no later
                                        // selectors to reset or unlock. Only its own value changes
                                        // before the list is rebuilt.
                                        StartCoroutine(WaitChiudi());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This fills the patient-list panel with one button per list returned by the server. The
    /// spinner stays visible for the whole call.
    /// </summary>
    private async void CaricaListe(){
        // The loading overlay is shown first. It is hidden again at the end on both the success
        // path and the failure path.
        caricamento.SetActive(true);
        // Creazione della richiesta verso il server per la recezione dell'elenco delle liste del paziente.
        RestClient client = new RestClient("https://api.example/ted-mobile/liste/" + GestoreInterfaccia.idStudenteSelezionato);
        // The path is empty because the full address, including the selected student's id, is
        // already part of the client's base URL.
        RestRequest request = new RestRequest("", Method.Get);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        // The bearer token comes from PlayerPrefs. If the key is missing, GetString returns an
        // empty string and the server decides how to answer.
        request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));
        // The request is awaited, so frames keep running until the server replies or the request
        // fails.
        RestResponse response = await client.ExecuteAsync(request);

        // Any non-success status falls through to the toast branch below, and no list buttons are
        // created.
        if(response.IsSuccessful){
            // Recezione dei dati del paziente dalla risposta del server.
            foreach(JToken child in JObject.Parse(response.Content)["data"].Children()){
                // Each entry under "data" becomes one button built from PrefabLista.
                GameObject nuovaLista = GameObject.Instantiate(PrefabLista);
                // The GameObject is named after the list id, so the selected list can be found
                // again by its name.
                nuovaLista.name = child["id"].ToString();
                // The visible label is the list's "nome" field, shown through the TextMeshPro text
                // inside the prefab.
                nuovaLista.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = child["nome"].ToString();
                
                // SetParent without a worldPositionStays argument keeps the world transform. This
                // is why the scale is reset afterwards.
                nuovaLista.transform.SetParent(contentListePaziente);
                // Assegnazione al pulsante della funzionalità di permettere la selezione della lista visualizzata all'interno del campo descrittivo.
                nuovaLista.GetComponent<Button>().onClick.AddListener(()=>MostraAnteprimaListaScelta(child["nome"].ToString(), 
                child["elenco"].ToString().Replace(' ', '\n'), JObject.Parse(child.ToString()), nuovaLista));
                
                // The scale is forced back to one, because reparenting under a scaled layout can
                // change the local scale of the new button.
                nuovaLista.transform.localScale = Vector3.one;
            }
        }
        else{
            // This is the default failure message, used for every unsuccessful status except
            // Unauthorized.
            string message = "Caricamento liste fallito";
            // The status enum is compared by its name. A 401 produces "Unauthorized", which tells
            // an expired session apart from other errors.
            if(response.StatusCode.ToString() == "Unauthorized"){
                // An expired session gets its own message, so the user knows to log in again.
                message = "Sessione scaduta, Logout.";
            }
            // The overlay is still hidden below after the toast is shown.
            MostraToast(message);
        }
        // This runs on both paths, so the spinner never stays on after the call.
        caricamento.SetActive(false);
    }

    // Gestito il comportamento del tasto Avanti, presente in ogni scena.
    public void CambiaScenaAvanti()
    {
        // Gestisco il passaggio alla scena riguardante i filtri.
        if (ScenaListePaziente.activeSelf)
        {
            // The scene is started by name, which allows it to be stopped by the same string
            // elsewhere.
            StartCoroutine("ApriScenaFiltri");
        }
        // Gestisco il passaggio alla scena riguardante le impostazioni.
        else if(ScenaFiltri.activeSelf){
            // The settings screen is reached only when the filters produced at least one word
            // under contenitoreParole. An empty list shows a warning instead of moving forward.
            if(contenitoreParole.childCount > 0){
                // The scene is started by name, like the other scene transitions in this handler.
                StartCoroutine("ApriScenaImpostazioni");
            }
            else{
                // PopUp di errore di lista vuota.
                StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
            }
        }
        // Gestisco il passaggio alla scena riguardante lo stile con il quale verrano presentate le parole.
        else if(ScenaImpostazioni.activeSelf){
            // Settings lead to the style screen. No check is made here.
            StartCoroutine("ApriScenaStile");
        }
        // Gestisco l'avanzamento nel tachistoscopio vero e proprio, verso l'inizio della presentazione delle parole.
        else if(ScenaStile.activeSelf){
            // From the style screen, the forward button starts the actual word presentation.
            StartCoroutine("AvviaMostraLista");
        }
    }

    // Gestione dell'utilizzo delle liste già esistenti
    private void UsaQuestaLista()
    {
        // The "Carica" mode makes the back button on the settings screen return to the menu
        // instead of the filters.
        modalità = "Carica";
        // The filters screen is skipped, because an existing list already holds its words.
        StartCoroutine("ApriScenaImpostazioni");
    }

    // Aggiorno l'anteprima dello stile in base alle impostazioni scelte.
    public void GestioneGrafia()
    {
        // The dropdown index picks the letter case shown in the preview. 0 is mixed case, 1 is
        // upper case and 2 is lower case. Any other index leaves the preview as it was.
        if (campoGrafia.GetComponent<Dropdown>().value == 0)
        {
            // The sample word keeps the same spelling and changes only its case.
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().text = "Esempio";
        }
        else if (campoGrafia.GetComponent<Dropdown>().value == 1)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().text = "ESEMPIO";
        }
        else if (campoGrafia.GetComponent<Dropdown>().value == 2)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().text = "esempio";
        }
    }

    /// <summary>
    /// This maps the size dropdown to a font size for the preview. The order is not increasing:
    /// index 0 gives 54, 1 gives 44 and 2 gives 64.
    /// </summary>
    public void GestioneDimensione()
    {
        // An index outside 0–2 leaves the current font size unchanged.
        if (campoDimensione.GetComponent<Dropdown>().value == 0)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().fontSize = 54;
        }
        else if (campoDimensione.GetComponent<Dropdown>().value == 1)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().fontSize = 44;
        }
        else if (campoDimensione.GetComponent<Dropdown>().value == 2)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().fontSize = 64;
        }
    }

    /// <summary>
    /// This maps the text-colour dropdown (indices 0–5) to the preview text colour.
    /// </summary>
    public void GestioneColoreTesto()
    {
        // Indices 3 to 5 use Color32 values with full alpha. The background dropdown below uses
        // the same three values, so the two option lists line up.
        if (campoColoreTesto.GetComponent<Dropdown>().value == 0)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color = Color.black;
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 1)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color = Color.white;
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 2)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color = Color.grey;
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 3)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color = new Color32(239, 83, 80, 255);
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 4)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color = new Color32(114, 169, 143, 255);
        }
        else if (campoColoreTesto.GetComponent<Dropdown>().value == 5)
        {
            AnteprimaStile.transform.GetChild(1).GetComponent<Text>().color = new Color32(83, 134, 228, 255);
        }
    }

    /// <summary>
    /// This maps the background-colour dropdown to the preview Image. Index 0 is white and index 1
    /// is black, the reverse of the text-colour order. The defaults therefore contrast.
    /// </summary>
    public void GestioneColoreSfondo()
    {
        // Text and background can be set to the same colour, because nothing here prevents it.
        if (campoColoreSfondo.GetComponent<Dropdown>().value == 0)
        {
            AnteprimaStile.GetComponent<Image>().color = Color.white;
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 1)
        {
            AnteprimaStile.GetComponent<Image>().color = Color.black;
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 2)
        {
            AnteprimaStile.GetComponent<Image>().color = Color.grey;
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 3)
        {
            AnteprimaStile.GetComponent<Image>().color = new Color32(239, 83, 80, 255);
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 4)
        {
            AnteprimaStile.GetComponent<Image>().color = new Color32(114, 169, 143, 255);
        }
        else if (campoColoreSfondo.GetComponent<Dropdown>().value == 5)
        {
            AnteprimaStile.GetComponent<Image>().color = new Color32(83, 134, 228, 255);
        }
    }

    // Gestisco il comportamento del tasto "Indietro/Esci", presente in ogni scena.
    public void CambiaScenaIndietro()
    {
        // Going back from the list screen or the filters screen leaves the tachistoscope.
        if (ScenaListePaziente.activeSelf)
        {
            StartCoroutine("Esci");
        }
        else if (ScenaFiltri.activeSelf)
        {
            StartCoroutine("Esci");
        }
        // Gestisco l'azione di uscita in base alla modalità scelta di azione col tachistoscopio.
        else if (ScenaImpostazioni.activeSelf)
        {
            // Both preview coroutines are stopped by name before leaving settings, so the preview
            // does not keep running on a hidden screen. This only works because they were started
            // with the string overload.
            StopCoroutine("AvviaAnteprima");
            StopCoroutine("AvviaAnteprimaManuale");
            // The previous screen depends on how settings was reached. "Crea" goes back to the
            // filters and "Carica" goes back to the menu. Any other value leaves the screen as it
            // is.
            if (modalità == "Crea")
            {
                StartCoroutine("ApriScenaFiltri");
            }
            else if (modalità == "Carica")
            {
                // ApriScenaMenu is started through its IEnumerator, so it cannot be stopped by
                // name.
                StartCoroutine(ApriScenaMenu());
            }
        }
        // Gestisco l'esci dalla scena riguardante le impostazioni di stile.
        else if (ScenaStile.activeSelf)
        {
            // The style screen always returns to settings.
            StartCoroutine("ApriScenaImpostazioni");
        }
    }

    // Metodi atti ad aprire la relativa scena.
    public IEnumerator ApriScenaImpostazioni()
    {
        // The EventSystem is disabled for a moment, so the tap that opened this screen cannot also
        // hit a control on the new one.
        eventi.enabled = false;
        // The pause is 0.05 seconds of scaled time, so it would never finish while Time.timeScale
        // is zero.
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        // The forward label is reset to "Avanti", because another screen may have changed it.
        ButtonAvanti.GetComponentInChildren<Text>().text = "Avanti";
        // The forward and back buttons are shown again in case an earlier screen hid them.
        if (!ButtonAvanti.activeSelf)
        {
            ButtonAvanti.SetActive(true);
        }
        if (!Indietro.activeSelf)
        {
            Indietro.SetActive(true);
        }

        // The other screens are hidden before settings is shown, so only one screen is active at a
        // time. The forward and back handlers rely on this because they branch on activeSelf.
        ScenaListePaziente.SetActive(false);
        ScenaFiltri.SetActive(false);
        ScenaStile.SetActive(false);
        ScenaImpostazioni.SetActive(true);
        // This runs after activation, so the presentation-mode controls are refreshed on a visible
        // screen.
        CambiaModalitàPresentazione();
    }    
}
