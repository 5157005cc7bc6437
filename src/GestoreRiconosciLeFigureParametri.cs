/*
 * Runs the settings screen for a shape-recognition exercise: dropdowns, a plus/minus count field
 * and a popup of figure tiles collect the options. IniziaRunButtonClick packs them into a JSON
 * string on a Text component kept alive with DontDestroyOnLoad, then loads the exercise scene.
 * When this screen loads again, Awake finds that object, restores every control from it, destroys
 * it and shows any pending results. Figure tiles count as selected while their image is orange
 * (255,146,3) and unselected while dark blue (18,53,91). FiguraSelezionata and Awake change those
 * colours, and WaitChiudi reads them back into the figure button's label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;
using TMPro;
using UnityEngine.Video;
using System.IO;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class GestoreRiconosciLeFigureParametri : MonoBehaviour
{
    //Definizione dei GameObjects
    public AudioSource bottoni;
    public Button iniziaButton, infoSuggerimentiButton, indietroButton, buttonInfoGesture, numeroDiEserciziMeno, numeroDiEserciziPiù, istruzioniButton, buttonFigure;
    public Dropdown dropDownSuggerimento, dropDownClasse, dropDownNumeroDiItem;
    public InputField valoreNumeroDiEsercizi;
    public GameObject PopUp, popUpGesture, popupFigure;
    public Scurisci ScurisciSfondo;
    public VideoPlayer video;

    /// <summary>
    /// Static, so a value set before a scene load is still here when Awake runs again. It is shown
    /// and cleared only when saved parameters are found.
    /// </summary>
    public static string risultati;
    
    private EventSystem eventi;


    void Awake()
    {
        // Cached for CambiaNumeroDiEsercizi, which reads the pressed button from it;
        // FiguraSelezionata reads EventSystem.current directly instead.
        eventi = EventSystem.current;

        //Aggiunta dei Listener
        iniziaButton.onClick.AddListener(() => IniziaRunButtonClick());
        indietroButton.onClick.AddListener(() => StartCoroutine(Esci()));
        buttonInfoGesture.onClick.AddListener(() => StartCoroutine(ApriPopUpGesture()));
        buttonFigure.onClick.AddListener(() => StartCoroutine(ApriPopUpCategoria()));
        // The three close buttons, each at child 0 → child 1 of their popup, share WaitChiudi,
        // which closes whichever popup is open.
        PopUp.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popupFigure.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        popUpGesture.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => StartCoroutine(WaitChiudi()));
        infoSuggerimentiButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Informazioni", "Richiedendo il suggerimento durante ogni prova, le figure della stessa tipologia si coloreranno di un colore\u00A0specifico.")));
        istruzioniButton.onClick.AddListener(() => StartCoroutine(ApriPopup("Istruzioni", "In questo compito verrà richiesto di colpire il bersaglio corretto rispettando la richiesta della stringa in basso.")));


        //Controllo dei valori del Json
        video.url = Path.Combine(Application.streamingAssetsPath, "RiconosciLeFigure.mp4");

        // Instantiate appends "(Clone)" to the name, so this matches the copy made in
        // IniziaRunButtonClick, not the template it was cloned from.
        GameObject parametri = GameObject.Find("JsonParametri(Clone)");
        if (parametri != null) {
            JObject jsonDati = JObject.Parse(parametri.GetComponent<Text>().text);

            // Every value was written as a quoted string, so each is turned back to text and
            // parsed. The dropdown indices must still be in range for the current options.
            dropDownSuggerimento.value = int.Parse(jsonDati["prompt"].ToString());
            dropDownClasse.value = int.Parse(jsonDati["classe"].ToString());
            valoreNumeroDiEsercizi.text = jsonDati["quantità"].ToString();
            dropDownNumeroDiItem.value = int.Parse(jsonDati["item"].ToString());
            // Child 2 of buttonFigure holds the label that WaitChiudi later rewrites; here it gets
            // the saved comma-separated list back.
            buttonFigure.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =  jsonDati["figure"].ToString();
            
            // Children 1..3 of popupFigure are the per-class categories, so class index 0 maps to
            // child 1. Each category holds rows, and each row holds tiles with an Image at child 1
            // and a Text name at child 2.
            Transform categoria = popupFigure.transform.GetChild(dropDownClasse.value + 1);
            
            // Recolours tiles so that exactly the names in the saved list are orange. For example,
            // with "Cubo, Cono", those two tiles turn orange and an orange Cilindro turns blue.
            // Tiles already in the right colour are left alone.
            for(int i = 0; i < categoria.childCount; i++) {
                for(int j = 0; j < categoria.GetChild(i).childCount; j++) {

                    if(categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255) && !jsonDati["figure"].ToString().Split(", ").ToList().Contains(categoria.GetChild(i).GetChild(j).GetChild(2).GetComponent<Text>().text)) {
                            categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                        
                    } else if(categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(18, 53, 91, 255) && jsonDati["figure"].ToString().Split(", ").ToList().Contains(categoria.GetChild(i).GetChild(j).GetChild(2).GetComponent<Text>().text)) {
                            categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                    }

                }
            }

            
            // A restored count above 1 must leave the minus button usable, since the count can
            // still go down.
            if (int.Parse(valoreNumeroDiEsercizi.text) > 1) {
                numeroDiEserciziMeno.interactable = true;
            }

            // Destroyed once read, so a later search finds only the copy made by the next start
            // press.
            Destroy(parametri);

            if(risultati != null) {
                StartCoroutine(ApriPopup("Risultati", risultati));
            }
            // Cleared so the same results are not shown a second time.
            risultati = null;
        }
    }


    // Al cambio della classe si aggiorna il testo del Button
    // e si mostra la categoria di figure corrispondente
    public void CambiaClasse() {
        // Sets the default figure list shown for each class; classes 0 and 2 share the same list.
        if(dropDownClasse.value == 0) {
            buttonFigure.GetComponentInChildren<TextMeshProUGUI>().text = "Cerchio, Esagono, Pentagono";
        
        } else if(dropDownClasse.value == 1) {
            buttonFigure.GetComponentInChildren<TextMeshProUGUI>().text = "Cilindro, Cono, Cubo";

        } else if(dropDownClasse.value == 2) {
            buttonFigure.GetComponentInChildren<TextMeshProUGUI>().text = "Cerchio, Esagono, Pentagono";
        }

        // Hides all three category panels, then shows only the one for the chosen class (value +
        // 1).
        for (int x = 1; x <= 3; x++){
            popupFigure.transform.GetChild(x).gameObject.SetActive(false);
        }

        popupFigure.transform.GetChild(dropDownClasse.value + 1).gameObject.SetActive(true);

    }



    /// <summary>
    /// Toggles the pressed tile while keeping between one and three tiles selected in the current
    /// category. An orange tile turns blue only if another orange tile exists. A blue tile turns
    /// orange only if fewer than three others are orange; with three already selected, a fourth
    /// press does nothing. The click sound plays only when the colour changes.
    /// </summary>
    public void FiguraSelezionata() {
        bool figuraSelezionata = false;
        
        // Aggiungo o tolgo la selezione della caratteristica
        if(EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255)) {
            Transform categoria = popupFigure.transform.GetChild(dropDownClasse.value + 1);
            for(int i = 0; i < categoria.childCount; i++) {
                for(int j = 0; j < categoria.GetChild(i).childCount; j++) {

                    // Più di una caratteristica selezionata
                    if(EventSystem.current.currentSelectedGameObject.transform != categoria.GetChild(i).GetChild(j) && categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255)) {
                        figuraSelezionata = true;
                        // Exits only the inner loop, but one other selected tile is enough to
                        // allow the deselection.
                        break;
                    }
                }
            }

            if(figuraSelezionata) {
                EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                bottoni.Play();
            }


            
        }  else {
            // Counts other orange tiles, not the pressed one, so the limit check below is "fewer
            // than 3 besides this one".
            int selezionate = 0;
            Transform categoria = popupFigure.transform.GetChild(dropDownClasse.value + 1);
            for(int i = 0; i < categoria.childCount; i++) {
                for(int j = 0; j < categoria.GetChild(i).childCount; j++) {

                    // Conteggio delle altre caratteristiche selezionate
                    if(EventSystem.current.currentSelectedGameObject.transform != categoria.GetChild(i).GetChild(j) && categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255)) {
                        selezionate ++;
                    }
                }
            }
            if(selezionate < 3) {
                EventSystem.current.currentSelectedGameObject.transform.GetChild(1).GetComponent<Image>().color = new Color32(255, 146, 3, 255);
                bottoni.Play();
            }
        }
    }


    // Funzione dei bottoni + e - che modifica il numero degli item
    public void CambiaNumeroDiEsercizi() {
        
        bottoni.Play();

        // controllo sul valore del numero di esercizi, per non ritrovarsi in un situazione in cui ci sono 0 esercizi e bloccata
        if(string.IsNullOrEmpty(valoreNumeroDiEsercizi.text)) {
            valoreNumeroDiEsercizi.text = "1";
        }



        // Controllo se il bottone premuto è Più o Meno
        if(eventi.currentSelectedGameObject.name == "Più") {

            // Aggiunge il valore 1 e controlla il limite massimo di esercizi
            if(int.Parse(valoreNumeroDiEsercizi.text) + 1 >= 99) {
                valoreNumeroDiEsercizi.text = "99";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            } else {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + 1).ToString();
            }

            // Aggiorna il bottone - per evitare che sia false quando il valore non è 1
            if(numeroDiEserciziMeno.interactable == false) {
                numeroDiEserciziMeno.interactable = true;
            }
            
        } else if(eventi.currentSelectedGameObject.name == "Meno") {

            // Sottrae il valore 1 e controlla il limite minimo di esercizi
            if(int.Parse(valoreNumeroDiEsercizi.text) - 1 <= 1) {
                valoreNumeroDiEsercizi.text = "1";
                eventi.currentSelectedGameObject.GetComponent<Button>().interactable = false;
            } else {
                valoreNumeroDiEsercizi.text = (int.Parse(valoreNumeroDiEsercizi.text) + -1).ToString();
            }

            // Aggiorna il bottone + per evitare che sia false quando il valore non è 99
            if(numeroDiEserciziPiù.interactable == false) {
                numeroDiEserciziPiù.interactable = true;
            }
            
        } else {

            // Controllo sul valore del numero di esercizi, per non ritrovarsi in un situazione in cui ci sono 0 esercizi e bloccata
            if(string.IsNullOrEmpty(valoreNumeroDiEsercizi.text)) {
                valoreNumeroDiEsercizi.text = "1";
            }

            // Controlla il limite massimo e minimo di esercizi e modifica lo stato del bottone di incremento e decremento - 
            if(int.Parse(valoreNumeroDiEsercizi.text) >= 99) {
                valoreNumeroDiEsercizi.text = "99";
                if(numeroDiEserciziPiù.interactable == true) {
                    numeroDiEserciziPiù.interactable = false;
                }
                if(numeroDiEserciziMeno.interactable == false) {
                    numeroDiEserciziMeno.interactable = true;
                }

            } else if(int.Parse(valoreNumeroDiEsercizi.text) <= 1) {
                valoreNumeroDiEsercizi.text = "1";
                if(numeroDiEserciziMeno.interactable == true) {
                    numeroDiEserciziMeno.interactable = false;
                }
                if(numeroDiEserciziPiù.interactable == false) {
                    numeroDiEserciziPiù.interactable = true;
                }

            } else {
                if(numeroDiEserciziMeno.interactable == false){
                    numeroDiEserciziMeno.interactable = true;
                }
                if(numeroDiEserciziPiù.interactable == false){
                    numeroDiEserciziPiù.interactable = true;
                }
            }
        }
    }




    /* Funzione richiamata ogni volta che si fa partire l'esercizio,
    serve a salvare i valori selezionati e li passa alla scena dell'esercizio*/


    private void IniziaRunButtonClick() {
        
        //Handling dei dati json
        GameObject jsonDaPassare = new GameObject();
        // Builds the parameter JSON by string concatenation with the same keys Awake reads, each
        // value quoted as a string. Only the instantiated clone is marked DontDestroyOnLoad; this
        // template stays in the current scene.
        jsonDaPassare.AddComponent<Text>();

        jsonDaPassare.GetComponent<Text>().text = "{\n    \"prompt\": \"" + dropDownSuggerimento.value.ToString() + "\"," +
                                                  "\n    \"figure\": \"" + buttonFigure.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text + "\"," +
                                                  "\n    \"classe\": \"" + dropDownClasse.value.ToString() + "\"," + 
                                                  "\n    \"item\": \"" + dropDownNumeroDiItem.value.ToString() + "\"," +
                                                  "\n    \"quantità\": \"" + valoreNumeroDiEsercizi.text +"\"," +
                                                  "\n}";

        // The name matters: Awake searches for it with "(Clone)" appended.
        jsonDaPassare.gameObject.name = "JsonParametri";

        //Notazione del json che verrà passato da una scena all'altra
        DontDestroyOnLoad(Instantiate(jsonDaPassare));
        
        SceneManager.LoadScene("RiconosciLeFigure");


    }




    IEnumerator ApriPopup(string titolo, string testo) {

        // Each popup opener waits 0.05 s, then dims the background and activates its panel.
        yield return new WaitForSeconds(0.05f);

        // Reuses one generic popup for info, instructions and results by filling its title (child
        // 0 → child 0) and body (child 1).
        PopUp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUp.transform.GetChild(1).GetComponent<Text>().text = testo;

        ScurisciSfondo.Attiva(true);
        PopUp.SetActive(true);
    }

    IEnumerator ApriPopUpGesture() {

        yield return new WaitForSeconds(0.05f);

        ScurisciSfondo.Attiva(true);
        popUpGesture.SetActive(true);
    }


    IEnumerator ApriPopUpCategoria() {
        yield return new WaitForSeconds(0.05f);

        ScurisciSfondo.Attiva(true);
        popupFigure.SetActive(true);
    }



    /// <summary>
    /// Waits 0.2 s, then closes only the first active popup, checked in the order PopUp,
    /// popUpGesture, popupFigure. It always turns the dimmed background off.
    /// </summary>
    IEnumerator WaitChiudi() {

        yield return new WaitForSeconds(0.2f);

        if(PopUp.activeSelf == true) {
            PopUp.SetActive(false);
        } else if(popUpGesture.activeSelf == true) {
            popUpGesture.SetActive(false);
        }
        else if(popupFigure.activeSelf == true) {
            popupFigure.SetActive(false);

            // On closing the figure popup, collects orange tile names into the button label. For
            // example, Cubo and Cono orange with Cilindro blue gives "Cubo, Cono, ", and the
            // trailing ", " is cut off.
            string caratteristiche = "";
            Transform categoria = popupFigure.transform.GetChild(dropDownClasse.value + 1);
            // True once any tile is not orange. If every tile is orange, the label becomes "Tutte"
            // instead of a full list.
            bool selezione = false;

            //Meccanismo di aggiunta delle caratteristiche selezionate in un unica stringa
            for(int i = 0; i < categoria.childCount; ++i) {
                for(int j = 0; j < categoria.GetChild(i).childCount; ++j) {
                    if(categoria.GetChild(i).GetChild(j).GetChild(1).GetComponent<Image>().color == new Color32(255, 146, 3, 255)) {
                        caratteristiche += categoria.GetChild(i).GetChild(j).GetChild(2).GetComponent<Text>().text + ", ";
                    } else if(!selezione) {
                        selezione = true;
                    }
                    
                }
            }

            if(selezione) {
                buttonFigure.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = caratteristiche.Substring(0, caratteristiche.Length - 2);
            } else {
                buttonFigure.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "Tutte";
            }


            
        }
        
        ScurisciSfondo.Attiva(false);
    }



    IEnumerator Esci() {
        yield return new WaitForSeconds(0.05f);

        // Returns to the "DisciplineScolastiche" scene without saving parameters, so any pending
        // results stay unshown.
        SceneManager.LoadScene("DisciplineScolastiche");
    }

}
