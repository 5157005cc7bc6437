/*
 * Runs a concept-map editor: a menu lists the user's maps from a web service, a creation flow
 * gathers school, subject, topic and page style, and an editor places, links and labels nodes on a
 * sheet that can be panned and zoomed. Update turns input into panning, zooming or node creation
 * according to mode flags, which the tool coroutines set and ClickButtonMenu or InitMenuElementi
 * clear. ListaCollegamenti and the children of ListaNodiTransform and ListaCollegamentiTransform
 * hold the map. It is saved as eleven-line text in which links name nodes by sibling index, so
 * loading must build nodes before links.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Globalization;
using UnityEngine.Networking;
using System;
using System.Linq;
using TMPro;
using Newtonsoft.Json;
using System.Text;

/// <summary>
/// Holds the UI references, set in the Inspector, and the editor state. Most transitions are
/// coroutines that turn off the EventSystem for a few hundredths of a second, so no other UI input
/// is handled while a click animation plays.
/// </summary>
public class GestoreMappeConcettuali : MonoBehaviour
{
    #region Variabili
    public Animation Toast;
    public EventSystem eventi;
    public TMP_InputField argomentoMappa;
    [SerializeField] RectTransform targetRect;
    public Dropdown dropdownOrientamento, dropdownStileFoglio, dropdownStileNodo, dropdownColoreCollegamenti, dropdownScuolaMenu, dropdownMateriaMenu, dropdownScuolaCrea, dropdownMateriaCrea;
    public Camera MainCamera, CameraSave;
    /// <summary>
    /// One entry per drawn link, pairing its two node objects with the link object. It is kept in
    /// step with the children of ListaCollegamentiTransform: CreaCollegamento, EliminaCollegamento,
    /// DestroyNodo and the scene teardown change entries and objects together.
    /// </summary>
    public List<Collegamento> ListaCollegamenti = new List<Collegamento>();
    /// <summary>
    /// Subject choices for the school dropdowns. SetMateriaMenu and SetMateriaCrea load this list
    /// for school index 0 and materieSecondaria for any other index.
    /// </summary>
    private List<string> materiePrimaria = new List<string>{"Arte", "Geografia", "Geometria", "Inglese", "Italiano", "Matematica", "Scienze", "Storia"};
    private List<string> materieSecondaria = new List<string>{"Arte", "Geografia", "Geometria", "Francese", "Inglese", "Italiano", "Matematica", "Scienze", "Spagnolo", "Storia"};
    public Scurisci ScurisciSfondoUI, ScurisciSfondoModificaMappa;
    public Transform ListaNodiTransform, ListaCollegamentiTransform, LeMieMappeTransform;
    public RectTransform MessaggioErrore, MessaggioSuggerimento;
    public Text Suggerimenti;
    public TextMeshProUGUI argomentoMappaSelezionata;
    public Image FoglioA4, LimitiFoglio;
    public Button ButtonCreaMappa, buttonAvanti, ButtonInizia,  MenuElementi, ButtonToolsNodo, ButtonToolsCollegamento, ButtonModificaTestoCollegamenti, ButtonIndietro, buttonStampa, eliminaMappaSelezionata, apriMappaSelezionata;
    public GameObject ScenaMenu, ScenaNuovaMappa, ScenaStile, ScenaModificaMappa, TopBar, Caricamento, testoLeMieMappe, testoSelezionaMappaConcettuale, PannelloAI, anteprimaMappaSelezionata, PopUpModificaMappaIndietro, PopUpNotifica, PopUpOperazioneMappa, PopUpMenu, PrefabNodo, PrefabCollegamento, PrefabMappaConcettuale, ElementoSelezionato, Nodo1Collegamento, Nodo2Collegamento, Bottombar, SitobarVerticale, SitobarOrizzontale, OrientamentoOrizzontaleAnteprima, OrientamentoVerticaleAnteprima;
    public Animation BottoniElementi, AnimazionePannelloAI;

    /// <summary>
    /// World point grabbed at the press. PanCamera moves the camera by the gap between it and the
    /// point now under the pointer.
    /// </summary>
    private Vector3 dragOrigin;
    /// <summary>
    /// offsetCreaNodo is the screen point of a press that may become a new node. dragAnnullaTools
    /// is the press point that PanCamera measures drags from.
    /// </summary>
    private Vector2 offsetCreaNodo, dragAnnullaTools;
    /// <summary>
    /// limitCameraMove holds the lowest camera y in x and the highest in y.
    /// limitCameraMoveOrizzontale holds the x range, used only for the landscape sheet.
    /// InitializeCamera sets both.
    /// </summary>
    public Vector2 limitCameraMove, limitCameraMoveOrizzontale;
    /// <summary>
    /// Text of the map as last saved or loaded. Inizia empties it for a new map, and
    /// CambiaScenaIndietro compares its part from "NODI" onward with the current map to decide
    /// whether to ask about saving.
    /// </summary>
    private string txtModificaMappa;
    /// <summary>
    /// The map being edited, or null for one not yet saved. ImpostaListenerSalva and
    /// ConfiguraPopUpMenu test it to choose between creating the map (POST) and overwriting it
    /// (PATCH).
    /// </summary>
    private Mappa mappaInModifica = null;
    /// <summary>
    /// orientamento is the orientation caption, "Orizzontale" or "Verticale", which
    /// InitializeCamera, PanCamera and printing compare against. stileNodo is a sprite name under
    /// the concept-map resources folder and is used for link labels.
    /// </summary>
    public string orientamento = "", stileNodo = "";
    private Color coloreCollegamenti;

    /// <summary>
    /// The two modifica flags mean a tool submenu is open; the other modalità flags mean an action
    /// mode is waiting for taps on the map. annullaTools becomes true once a press in an action
    /// mode has moved more than 50 pixels.
    /// </summary>
    public bool panCameraAttivo = false, modalitàModificaNodo = false, modalitàModificaCollegamento = false, modalitàCreaNodo = false, modalitàEliminaNodo = false,
        modalitàCreaCollegamento = false, modalitàEliminaCollegamento = false, modalitàModificaTestoCollegamento, annullaTools = false;
    /// <summary>
    /// posizioneZ is lowered by DecreasePosizione. numeroNodiSelezionatiPerCollegamento counts the
    /// nodes picked for the current link action and is reset to 0 whenever a link is created,
    /// deleted or relabelled.
    /// </summary>
    public int posizioneZ = 2, numeroNodiSelezionatiPerCollegamento = 0;

    public AudioSource bottoni;
    /// <summary>
    /// Highest world y at which a tapped node may be created: 1000 on the landscape sheet, 1515 on
    /// the portrait one.
    /// </summary>
    private int limiteSuperiore;
    /// <summary>
    /// Zoom range. The orthographic size may not go below minSize, the starting size stored by
    /// InitializeCamera, nor above 2200. The view can therefore be widened from its start and
    /// narrowed back to it, but not beyond.
    /// </summary>
    float minSize, maxSize = 2200f, zoomSpeed = 0.1f;
    #endregion
    #region MetodiPrincipali
    /// <summary>
    /// Wires every button and field listener once. Many handlers start coroutines by method name,
    /// which Unity resolves only at run time, so renaming one of those coroutines breaks its button
    /// without a compile error. The list of saved maps is loaded at start.
    /// </summary>
    private void Awake(){
        eventi = EventSystem.current;
        // On the AI panel, child 2 is the open button, child 0 is the close button and child 1
        // holds the suggestion text.
        PannelloAI.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("ApriPannelloAI"); });
        PannelloAI.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("ChiudiPannelloAI"); });
        ButtonCreaMappa.onClick.AddListener(() => { StartCoroutine("ClickButtonCreaMappa"); });
        argomentoMappa.onValueChanged.AddListener((a) => OnValueChangedInputFieldArgomentoMappa());
        argomentoMappa.onEndEdit.AddListener((a) => OnEndEditInputFieldArgomentoMappa());
        buttonAvanti.onClick.AddListener(() => { ClickButtonAvanti(); });
        ButtonInizia.onClick.AddListener(() => { NuovaMappaScaricaSuggerimenti(); });
        // Sets the back popup's texts and binds its Save button to creating a map, since
        // mappaInModifica is still null here.
        ConfiguraPopUpIndietro();
        PopUpMenu.SetActive(false);
        PopUpMenu.transform.Find("Horizontal/ChiudiButton").GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        PopUpNotifica.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });
        PopUpOperazioneMappa.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine("WaitChiudi"); });   
        // Both menu dropdowns reload the list. The school dropdown also refills the subject
        // options, and RiempiLeMieMappe reads those only after its first yield.
        dropdownScuolaMenu.onValueChanged.AddListener((a) => StartCoroutine("RiempiLeMieMappe"));
        dropdownMateriaMenu.onValueChanged.AddListener((a) => StartCoroutine("RiempiLeMieMappe"));
        dropdownScuolaMenu.onValueChanged.AddListener((a) => SetMateriaMenu());
        dropdownScuolaCrea.onValueChanged.AddListener((a) => SetMateriaCrea());
        MenuElementi.onClick.AddListener(() => { StartCoroutine("ClickButtonMenu"); });
        buttonStampa.onClick.AddListener(() => { StartCoroutine("ApriPopUpStampa");});
        ButtonToolsNodo.onClick.AddListener(() => { StartCoroutine("ClickButtonToolsNodo"); });
        ButtonToolsCollegamento.onClick.AddListener(() => { StartCoroutine("ClickButtonToolsCollegamento"); });
        ButtonModificaTestoCollegamenti.onClick.AddListener(() => { StartCoroutine("ClickButtonModificaTestoCollegamenti"); });
        StartCoroutine(RiempiLeMieMappe());
    }
    #region API
    /// <summary>
    /// ButtonInizia's handler. It shows the loading overlay while the suggestion request runs, then
    /// fills the AI panel with the result or shows a network toast, and starts the editor in either
    /// case.
    /// </summary>
    private async void NuovaMappaScaricaSuggerimenti(){
        Caricamento.SetActive(true);
        // School, subject and topic are read from the visible captions of the creation dropdowns
        // and from the topic field.
        string suggerimenti = await AIProxyClient.SuggerisciParoleChiaveAsync(dropdownMateriaCrea.GetComponentInChildren<Text>().text, dropdownScuolaCrea.GetComponentInChildren<Text>().text, argomentoMappa.text); ;
        if (!string.IsNullOrEmpty(suggerimenti)){
            // The reply is one ';'-separated string. A trailing period is dropped and each piece
            // becomes a bullet line: "Alpi; fiumi; laghi." becomes "- Alpi", "- fiumi" and "-
            // laghi" under a bold heading, in size 30.
            PannelloAI.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "<b>Suggerimenti</b>\n<size=30>" + string.Join("\n", suggerimenti.Trim().TrimEnd('.').Split(';').Select(s => "- " + s.Trim()));
        }else{
            MostraToast("Errore di rete");
        }
        Caricamento.SetActive(false);
        StartCoroutine(Inizia());
    }

    /// <summary>
    /// Same fetch as for a new map, but it uses the menu dropdowns and the selected map's title.
    /// The map is opened whether or not suggestions arrived.
    /// </summary>
    private async void ApriMappaScaricaSuggerimenti(Mappa mappaScelta){
        bottoni.Play();
        Caricamento.SetActive(true);

        string suggerimenti = await AIProxyClient.SuggerisciParoleChiaveAsync(dropdownMateriaMenu.GetComponentInChildren<Text>().text, dropdownScuolaMenu.GetComponentInChildren<Text>().text, argomentoMappaSelezionata.text);
        if (!string.IsNullOrEmpty(suggerimenti)){
            PannelloAI.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "<b>Suggerimenti</b>\n<size=30>" + string.Join("\n", suggerimenti.Trim().TrimEnd('.').Split(';').Select(s => "- " + s.Trim()));
        }else{
            MostraToast("Errore di rete");
        }
        Caricamento.SetActive(false);
        ApriMappaSelezionata(mappaScelta);
    }
    #endregion
    #region PannelloAI
    /// <summary>
    /// Slides the AI panel open by playing its clip forward from 0, clearing any node selection and
    /// stopping camera panning. Both panel buttons are disabled during the clip. The close button
    /// is enabled only after the clip's length has passed, so a close cannot begin while the
    /// opening is still running.
    /// </summary>
    public IEnumerator ApriPannelloAI(){
        bottoni.Play();
        if(ElementoSelezionato != null){
            DeselezionaElemento();
        }

        PannelloAI.transform.GetChild(0).GetComponent<Button>().interactable = false;
        // Lets the close button's image receive taps while the panel is open. ChiudiPannelloAI
        // turns this off again once the panel has closed.
        PannelloAI.transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
        PannelloAI.transform.GetChild(2).GetComponent<Button>().interactable = false;

        AnimazionePannelloAI["PannelloAI"].speed = 1;
        AnimazionePannelloAI["PannelloAI"].time = 0;
        AnimazionePannelloAI.Play("PannelloAI");
        DisattivaPan();
        PannelloAI.transform.GetChild(2).GetComponent<Animation>().Play("ButtonClick");

        yield return new WaitForSeconds(AnimazionePannelloAI["PannelloAI"].length);

        PannelloAI.transform.GetChild(0).GetComponent<Button>().interactable = true;
    }
    #endregion
    /// <summary>
    /// Plays the same clip backwards: a speed of -1 with time set to the clip length runs it from
    /// its end to its start. Panning resumes at once, and the close image stops receiving taps only
    /// after the reverse clip has finished.
    /// </summary>
    public IEnumerator ChiudiPannelloAI(){

        PannelloAI.transform.GetChild(0).GetComponent<Button>().interactable = false;
        PannelloAI.transform.GetChild(2).GetComponent<Button>().interactable = true;
        
        AnimazionePannelloAI["PannelloAI"].speed = -1;
        AnimazionePannelloAI["PannelloAI"].time = AnimazionePannelloAI["PannelloAI"].length;
        AnimazionePannelloAI.Play("PannelloAI");
        AttivaPan();

        yield return new WaitForSeconds(AnimazionePannelloAI["PannelloAI"].length);
        PannelloAI.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Sets the sheet rotation, content size, camera start and pan limits for the chosen
    /// orientation. The landscape sheet is the sprite rotated 90 degrees, with node and link
    /// containers sized 3508 by 2480 instead of 2480 by 3508. The camera case is picked by
    /// aspect-ratio band. An aspect of 1.3 or less, or exactly 1.4, 1.7 or 1.8, matches no band and
    /// keeps the camera's current position and size.
    /// </summary>
    void InitializeCamera(){
        if (orientamento == "Orizzontale"){
            FoglioA4.transform.eulerAngles = new Vector3(0, 0, 90);
            ListaNodiTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(3508, 2480);
            ListaCollegamentiTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(3508, 2480);
            if (MainCamera.aspect < 1.4 && MainCamera.aspect > 1.3){ // 4:3
                MainCamera.transform.position = new Vector3(-510f, 480, -10);
                MainCamera.orthographicSize = 930;
                limitCameraMove = new Vector2(-310, 480);
            }else if(MainCamera.aspect < 1.7 && MainCamera.aspect > 1.4){ // 16:9
                MainCamera.transform.position = new Vector3(-510f, 640, -10);
                MainCamera.orthographicSize = 775;
                limitCameraMove = new Vector2(-465, 640);
            }else if(MainCamera.aspect < 1.8 && MainCamera.aspect > 1.7){ // 20:9
                MainCamera.transform.position = new Vector3(-510f, 720, -10);
                MainCamera.orthographicSize = 697;
                limitCameraMove = new Vector2(-540, 720);
            }else if(MainCamera.aspect > 1.8){ // 21:9
                MainCamera.transform.position = new Vector3(-510f, 795, -10);
                MainCamera.orthographicSize = 624;
                limitCameraMove = new Vector2(-610, 795);
            }
            // The landscape sheet can also be panned sideways, between x -510 and 510.
            limitCameraMoveOrizzontale = new Vector2(-510f, 510f);
            limiteSuperiore = 1000;
        }else if (orientamento == "Verticale"){
            FoglioA4.transform.eulerAngles = new Vector3(0, 0, 0);
            ListaNodiTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(2480, 3508);
            ListaCollegamentiTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(2480, 3508);
            if (MainCamera.aspect < 1.4 && MainCamera.aspect > 1.3){ // 4:3
                MainCamera.transform.position = new Vector3(0, 998, -10);
                MainCamera.orthographicSize = 930;
                // The lowest y is 194 above the negated start. With 4:3 the camera starts at 998
                // and may pan from -804 up to 998.
                limitCameraMove = new Vector2(-MainCamera.transform.position.y + 194, 998);
            }else if(MainCamera.aspect < 1.7 && MainCamera.aspect > 1.4){ // 16:9
                MainCamera.transform.position = new Vector3(0, 1153, -10);
                MainCamera.orthographicSize = 775;
                limitCameraMove = new Vector2(-MainCamera.transform.position.y + 194, 1153);
            }else if(MainCamera.aspect < 1.8 && MainCamera.aspect > 1.7){ // 20:9
                MainCamera.transform.position = new Vector3(0, 1230, -10);
                MainCamera.orthographicSize = 697;
                limitCameraMove = new Vector2(-MainCamera.transform.position.y + 194, 1230);
            }else if(MainCamera.aspect > 1.8){ // 21:9
                MainCamera.transform.position = new Vector3(0, 1300, -10);
                MainCamera.orthographicSize = 624;
                limitCameraMove = new Vector2(-1130, 1300);
            }
        limiteSuperiore = 1515;
        }
        // The starting size becomes the lower zoom limit, so the view set above is the closest
        // zoom allowed.
        minSize = MainCamera.orthographicSize;
        panCameraAttivo = true;
    }

    #region InputUtente
    /// <summary>
    /// Per-frame input. Two touches mean pinch zoom. Otherwise it pans, handles taps according to
    /// the current mode, maps Escape to closing a popup or going back, and applies the mouse wheel.
    /// Pinches, taps and the wheel are ignored while PopUpMenu is open.
    /// </summary>
    private void Update(){
        if(Input.touchCount == 2){
            if(InterazioneNodiBloccata)
                return;
            if(ElementoSelezionato != null && eventi.currentSelectedGameObject == null){
              DeselezionaElemento();
            }
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            
            // Pinch: the change in distance between the fingers since the last frame, in pixels,
            // is subtracted from the orthographic size. Fingers moving apart from 300 to 340
            // pixels shrink the size by 40, zooming in, and the result is then clamped between
            // minSize and 2200.
            float currentDistance = Vector2.Distance(touch1.position, touch2.position);
            float previousDistance = Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
            float deltaDistance = currentDistance - previousDistance;

            MainCamera.orthographicSize -= deltaDistance;
            MainCamera.orthographicSize = Mathf.Clamp(MainCamera.orthographicSize, minSize, maxSize);

            // When one finger lifts, the pan origin moves under the remaining finger, so the next
            // one-finger drag does not make the camera jump.
            if (touch1.phase == TouchPhase.Ended){
                dragOrigin = MainCamera.ScreenToWorldPoint(touch2.position);
            }
            if (touch2.phase == TouchPhase.Ended){
                dragOrigin = MainCamera.ScreenToWorldPoint(touch1.position);
                return;
            }
        }else{
            if(panCameraAttivo && eventi.isActiveAndEnabled){
                PanCamera();
            }
            if(!PopUpModificaMappaIndietro.activeSelf && !PopUpNotifica.activeSelf && !InterazioneNodiBloccata){
                // A tap while the tool menu's dimmer is on closes the menu, unless it lands on one
                // of the menu buttons, which their own handlers process. StopAllCoroutines first
                // halts every coroutine this component is running, such as a menu animation in
                // progress.
                if (Input.GetMouseButtonDown(0) && ScurisciSfondoModificaMappa.attiva && eventi.enabled && eventi.currentSelectedGameObject != ButtonToolsNodo.gameObject && 
                eventi.currentSelectedGameObject != ButtonModificaTestoCollegamenti.gameObject && eventi.currentSelectedGameObject != ButtonToolsCollegamento.gameObject && eventi.currentSelectedGameObject != MenuElementi.gameObject){
                    StopAllCoroutines();
                    bottoni.Play();
                    StartCoroutine("InitMenuElementi");
                }else if(Input.GetMouseButtonDown(0) && modalitàCreaNodo && !annullaTools && !InterazioneNodiBloccata){
                    offsetCreaNodo = Input.mousePosition;
                }else if (Input.GetMouseButtonUp(0) && modalitàCreaNodo && !InterazioneNodiBloccata && !MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition) && 
                !TopBar.GetComponent<BoxCollider2D>().OverlapPoint(Input.mousePosition) && Vector2.Distance(Input.mousePosition, offsetCreaNodo) < 50) {
                    Vector2 worldPoint = MainCamera.ScreenToWorldPoint(Input.mousePosition);
                    // Nodes are not created above limiteSuperiore: a tap at world y 1200 on the
                    // landscape sheet places the node at y 1000.
                    if(worldPoint.y > limiteSuperiore){
                        worldPoint = new Vector2(worldPoint.x, limiteSuperiore);
                    }
                    CreaNodo(worldPoint);
                }
            }
            // Escape closes the front popup, or the menu popup that blocks node interaction,
            // through WaitChiudi. With no popup open it acts like the back button, and only when
            // that button is visible.
            if(Input.GetKeyDown(KeyCode.Escape)){
                if(ButtonIndietro.gameObject.activeSelf || PopUpOperazioneMappa.activeSelf || PopUpNotifica.activeSelf || PopUpModificaMappaIndietro.activeSelf || InterazioneNodiBloccata){
                    if(PopUpOperazioneMappa.activeSelf || PopUpNotifica.activeSelf || PopUpModificaMappaIndietro.activeSelf || InterazioneNodiBloccata)
                        StartCoroutine("WaitChiudi");
                    else if(ButtonIndietro.gameObject.activeSelf)
                        CambiaScenaIndietro();
                }
            }
            // Mouse-wheel zoom. With zoomSpeed 0.1, each wheel unit changes the size by 1000, so a
            // notch of 0.1 zooms in by 100, clamped like the pinch.
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if(scroll != 0 && !InterazioneNodiBloccata) {
                MainCamera.orthographicSize -= scroll * zoomSpeed * 10000f;
                MainCamera.orthographicSize = Mathf.Clamp(MainCamera.orthographicSize, minSize, maxSize);
            }
        }
    }

    /// <summary>
    /// Mouse or single-touch drag. A press stores the world point and the screen point under the
    /// pointer, and clears any node selection made outside the UI. While the button is held, the
    /// camera moves by the gap between the stored world point and the one now under the pointer,
    /// which keeps the grabbed spot under the finger.
    /// </summary>
    private void PanCamera(){
        if (Input.GetMouseButtonDown(0)){
            dragOrigin = MainCamera.ScreenToWorldPoint(Input.mousePosition);
            dragAnnullaTools = Input.mousePosition;
            annullaTools = false;
            if(ElementoSelezionato != null && eventi.currentSelectedGameObject == null){
              DeselezionaElemento();
            }
        }
        if (Input.GetMouseButton(0)){
            Vector3 dragDiff = dragOrigin - MainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Once a press in an action mode drifts more than 50 pixels, it is marked as a pan
            // rather than a tap on the map.
            if(modalitàCreaNodo || modalitàEliminaNodo || modalitàCreaCollegamento || modalitàEliminaCollegamento || modalitàModificaTestoCollegamento){
                if(Vector2.Distance(dragAnnullaTools, Input.mousePosition) > 50){
                    annullaTools = true;
                }
            }
            // The sheet-limits image shows only during a real drag of more than 50 pixels and
            // hides again on release.
            if(!LimitiFoglio.enabled && Vector2.Distance(dragAnnullaTools, Input.mousePosition) > 50){
                LimitiFoglio.enabled = true;
            }
            // Portrait sheets pan only vertically; the y-only overload of ClampCamera also fixes x
            // at 0.
            if (orientamento == "Orizzontale"){
                MainCamera.transform.position = ClampCamera((Vector2)(MainCamera.transform.position + dragDiff));
            }else{
                MainCamera.transform.position = ClampCamera(MainCamera.transform.position.y + dragDiff.y );
            }
        }
        if (Input.GetMouseButtonUp(0)){
            LimitiFoglio.enabled = false;
        }
    }

    /// <summary>
    /// Portrait clamp: keeps y within limitCameraMove and fixes x at 0 and z at -10, the depth
    /// InitializeCamera gives the camera.
    /// </summary>
    private Vector3 ClampCamera(float targetPosition) { // verticale
        float newPositionY = Mathf.Clamp(targetPosition, limitCameraMove.x, limitCameraMove.y);
        return new Vector3(0, newPositionY, -10);
    }

    /// <summary>
    /// Landscape clamp: x stays within limitCameraMoveOrizzontale and y within limitCameraMove.
    /// </summary>
    private Vector3 ClampCamera(Vector2 targetPosition) { // orizzontale
        float newPositionX = Mathf.Clamp(targetPosition.x, limitCameraMoveOrizzontale.x, limitCameraMoveOrizzontale.y); 
        float newPositionY = Mathf.Clamp(targetPosition.y, limitCameraMove.x, limitCameraMove.y);
        return new Vector3(newPositionX, newPositionY, -10);
    }

    /// <summary>
    /// Requires ElementoSelezionato to be set, and every caller checks this first. Redraws the
    /// links attached to the selected node so they follow its current position and size, then tells
    /// the node to deselect and clears the field.
    /// </summary>
    private void DeselezionaElemento() {
        AggiornaPosizioneCollegamenti(ElementoSelezionato, ListaCollegamenti.FindAll(x => x.Nodo1 == ElementoSelezionato || x.Nodo2 == ElementoSelezionato));
        ElementoSelezionato.GetComponent<Nodo>().DeselezionaNodo();
        ElementoSelezionato = null;
    }

    #endregion
    #region Tools
    /// <summary>
    /// Closes the tool menu after a tap outside it. It reverses the AI-button, menu-button and
    /// tool-button clips, using the three-button set if the link submenu is open and the two-button
    /// set otherwise. It then clears every mode flag and turns off the dimmer. Open hint or error
    /// messages jump to 1.4 seconds into their clips. UI events stay off for 0.1 s, after which the
    /// link-text button is hidden.
    /// </summary>
    private IEnumerator InitMenuElementi(){
        eventi.enabled = false;
        AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
        AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
        AnimazionePannelloAI.Play("NascondiBottoneAI");
        MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
        MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
        if(modalitàModificaCollegamento){
            BottoniElementi["AnimazioneBottoni3Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni3Elementi"].time = BottoniElementi["AnimazioneBottoni3Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni3Elementi");
        }else{
            BottoniElementi["AnimazioneBottoni2Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni2Elementi"].time = BottoniElementi["AnimazioneBottoni2Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");
        }
        MenuElementi.GetComponent<Animation>().Play();
        modalitàModificaCollegamento = false;
        modalitàModificaNodo = false;
        modalitàModificaTestoCollegamento = false;
        modalitàCreaNodo = false;
        modalitàCreaCollegamento = false;
        modalitàEliminaNodo = false;
        modalitàEliminaCollegamento = false;
        ScurisciSfondoModificaMappa.Attiva(false);
        if (MessaggioErrore.gameObject.activeSelf){
            MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = 1.4f;
        }
        if (MessaggioSuggerimento.gameObject.activeSelf){
           MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].time = 1.4f;
        }
        yield return new WaitForSeconds(.1f);
        ButtonModificaTestoCollegamenti.gameObject.SetActive(false);
        eventi.enabled = true;
    }

    /// <summary>
    /// Handler of the round menu button; what it does depends on the current mode. In a submenu it
    /// swaps the tools back to the two main buttons. In an action mode it leaves that mode and
    /// rotates the menu button closed. Otherwise it opens or closes the menu. Hint and error
    /// messages are first sent to the end of their clips, and any node selection is cleared at the
    /// end.
    /// </summary>
    private IEnumerator ClickButtonMenu(){
        bottoni.Play();
        eventi.enabled = false;
        MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].time = MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].length;
        MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].length;
        MenuElementi.GetComponent<Animation>().Play("ButtonClick");
        yield return new WaitForSeconds(0.15f);
        // Node submenu: the tool buttons are hidden by the reverse clip, given their main-menu
        // sprites and a white tint, then shown again.
        if(modalitàModificaNodo){
            Suggerimenti.text = "";
            BottoniElementi["AnimazioneBottoni2Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni2Elementi"].time = BottoniElementi["AnimazioneBottoni2Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");
            yield return new WaitForSeconds(.1f);

            ButtonToolsNodo.GetComponent<Image>().color = Color.white;
            ButtonToolsNodo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ButtonNodi");

            ButtonToolsCollegamento.GetComponent<Image>().color = Color.white;
            ButtonToolsCollegamento.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ButtonCollegamenti");

            ButtonModificaTestoCollegamenti.gameObject.SetActive(false);

            BottoniElementi["AnimazioneBottoni2Elementi"].speed = 1;
            BottoniElementi["AnimazioneBottoni2Elementi"].time = 0;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");

            modalitàModificaNodo = false;
            yield return new WaitForSeconds(.1f);
        }else if(modalitàModificaCollegamento){
            Suggerimenti.text = "";
            BottoniElementi["AnimazioneBottoni3Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni3Elementi"].time = BottoniElementi["AnimazioneBottoni3Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni3Elementi");
            yield return new WaitForSeconds(.1f);

            ButtonToolsNodo.GetComponent<Image>().color = Color.white;
            ButtonToolsNodo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ButtonNodi");

            ButtonToolsCollegamento.GetComponent<Image>().color = Color.white;
            ButtonToolsCollegamento.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ButtonCollegamenti");

            ButtonModificaTestoCollegamenti.gameObject.SetActive(false);

            BottoniElementi["AnimazioneBottoni2Elementi"].speed = 1;
            BottoniElementi["AnimazioneBottoni2Elementi"].time = 0;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");

            modalitàModificaCollegamento = false;

            yield return new WaitForSeconds(.1f);
        }else if(modalitàCreaNodo){
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";

            modalitàCreaNodo = false;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
            AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
            AnimazionePannelloAI.Play("NascondiBottoneAI");

            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }else if(modalitàEliminaNodo){
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";

            modalitàEliminaNodo = false;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
            AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
            AnimazionePannelloAI.Play("NascondiBottoneAI");
            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }else if(modalitàCreaCollegamento){
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";

            // The link action modes also remove the highlight from a first node already picked and
            // reset the pick count, so the next action starts with no nodes picked.
            modalitàCreaCollegamento = false;
            ButtonModificaTestoCollegamenti.gameObject.SetActive(false);
            if(Nodo1Collegamento != null){
                Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
                Nodo1Collegamento = null;
            }
            Nodo2Collegamento = null;
            numeroNodiSelezionatiPerCollegamento = 0;

            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
            AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
            AnimazionePannelloAI.Play("NascondiBottoneAI");
            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }else if(modalitàEliminaCollegamento){
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";

            modalitàEliminaCollegamento = false;
            ButtonModificaTestoCollegamenti.gameObject.SetActive(false);
            if(Nodo1Collegamento != null){
                Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
                Nodo1Collegamento = null;
            }
            Nodo2Collegamento = null;
            numeroNodiSelezionatiPerCollegamento = 0;

            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
            AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
            AnimazionePannelloAI.Play("NascondiBottoneAI");
            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }else if(modalitàModificaTestoCollegamento){
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";

            modalitàModificaTestoCollegamento = false;
            ButtonModificaTestoCollegamenti.gameObject.SetActive(false);
            if(Nodo1Collegamento != null){
                Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
                Nodo1Collegamento = null;
            }
            Nodo2Collegamento = null;
            numeroNodiSelezionatiPerCollegamento = 0;

            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
            AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
            AnimazionePannelloAI.Play("NascondiBottoneAI");
            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }else{
            // With no mode active, a quaternion z of 0 means the menu button is unrotated, and the
            // menu opens: the dimmer turns on, the tools are reset to their main sprites and
            // played forward, and the hint message restarts. Otherwise the menu closes with all
            // clips reversed.
            if(MenuElementi.transform.rotation.z == 0){
                AnimazionePannelloAI["NascondiBottoneAI"].speed = 1;
                AnimazionePannelloAI.Play("NascondiBottoneAI");
                ScurisciSfondoModificaMappa.Attiva(true);
                BottoniElementi["AnimazioneBottoni2Elementi"].speed = 1;
                BottoniElementi["AnimazioneBottoni2Elementi"].time = 0;
                ButtonToolsNodo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ButtonNodi");
                ButtonToolsCollegamento.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ButtonCollegamenti");
                ButtonToolsNodo.GetComponent<Image>().color = Color.white;
                ButtonToolsCollegamento.GetComponent<Image>().color = Color.white;
                MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = 1;
                MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = 0;
                MenuElementi.GetComponent<Animation>().Play();
                MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].time = 0;
                MessaggioSuggerimento.GetComponentInParent<Animation>().Play("AnimazioneSuggerimenti");
            }else{
                AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
                AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
                AnimazionePannelloAI.Play("NascondiBottoneAI");
                ScurisciSfondoModificaMappa.Attiva(false);
                BottoniElementi["AnimazioneBottoni2Elementi"].speed = -1;
                BottoniElementi["AnimazioneBottoni2Elementi"].time = BottoniElementi["AnimazioneBottoni2Elementi"].length;
                MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
                MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
                MenuElementi.GetComponent<Animation>().Play();
            }
            // Plays the two-button clip in whichever direction the branch above set.
            BottoniElementi.Play("AnimazioneBottoni2Elementi");
            yield return new WaitForSeconds(.1f);
        }
        if(ElementoSelezionato != null){
            DeselezionaElemento();
        }
        eventi.enabled = true;  
    }
    /// <summary>
    /// First tool button. From the main menu it opens the node submenu, becoming the add button and
    /// turning the second button into the delete button, which is grey when there are no nodes. In
    /// the node submenu it starts node creation; in the link submenu it starts link creation.
    /// </summary>
    private IEnumerator ClickButtonToolsNodo(){
        eventi.enabled = false;
        MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].time = MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].length;
        bottoni.Play();
        ButtonToolsNodo.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(.1f);
        eventi.enabled = true;
        ButtonToolsNodo.GetComponent<Animation>().Play();
        AnimationState animazioneMenu;
        animazioneMenu = BottoniElementi["AnimazioneBottoni2Elementi"];
        if(modalitàModificaNodo){
            modalitàModificaNodo = false;
            StartCoroutine("ClickButtonAggiungiNodo");
        }else if(modalitàModificaCollegamento){
            StartCoroutine("ClickButtonAggiungiCollegamento");
        }else{
            modalitàModificaNodo = true;
            animazioneMenu.speed = -1;
            animazioneMenu.time = animazioneMenu.length;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");
            yield return new WaitForSeconds(0.15f);

            // A dark tint marks an available action; grey with alpha 150 marks an unavailable one.
            ButtonToolsNodo.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            ButtonToolsNodo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/MenuElementi");

            if(ListaNodiTransform.childCount > 0){
                ButtonToolsCollegamento.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            }else{
                ButtonToolsCollegamento.GetComponent<Image>().color = new Color32(80, 80, 80, 150);
            }
            ButtonToolsCollegamento.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ToolElimina");
            animazioneMenu.speed = 1;
            animazioneMenu.time = 0;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");
            yield return new WaitForSeconds(.1f);
        }
    }
    /// <summary>
    /// Second tool button. From the main menu it opens the link submenu with three buttons: add
    /// link (grey with fewer than two nodes), delete link and edit link text (both grey with no
    /// links). In the node submenu it enters node deletion, or shows an error if there are no
    /// nodes. In the link submenu it enters link deletion, or shows an error if there are no links.
    /// </summary>
    private IEnumerator ClickButtonToolsCollegamento(){
        eventi.enabled = false;
        MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].time = MessaggioSuggerimento.GetComponentInParent<Animation>()["AnimazioneSuggerimenti"].length;
        bottoni.Play();
        ButtonToolsCollegamento.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(.1f);
        eventi.enabled = true;
        AnimationState animazioneMenu;
        animazioneMenu = BottoniElementi["AnimazioneBottoni3Elementi"];
        if(modalitàModificaNodo){
            if(ListaNodiTransform.childCount > 0){
                eventi.enabled = false;
                modalitàModificaNodo = false;
                modalitàEliminaNodo = true;
                ScurisciSfondoModificaMappa.Attiva(false);
                yield return new WaitForSeconds(.1f);
                BottoniElementi["AnimazioneBottoni2Elementi"].speed = -1;
                BottoniElementi["AnimazioneBottoni2Elementi"].time = BottoniElementi["AnimazioneBottoni2Elementi"].length;
                BottoniElementi.Play("AnimazioneBottoni2Elementi");
                yield return new WaitForSeconds(.1f);
                Bottombar.SetActive(true);
                Suggerimenti.text = "Seleziona il nodo che desideri eliminare";
                eventi.enabled = true;
            }else{
                MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = 0;
                MessaggioErrore.GetComponentInChildren<Text>().text = "Crea almeno un nodo";
                MessaggioErrore.GetComponentInParent<Animation>().Play();
                // The error bubble is placed beside the pressed button, 360 units above its local
                // y and at x -320.
                MessaggioErrore.anchoredPosition = new Vector2(-320f, ButtonToolsCollegamento.transform.localPosition.y + 360);
            }
        }else if(modalitàModificaCollegamento){
            if(ListaCollegamentiTransform.childCount > 0){
                eventi.enabled = false;
                modalitàModificaCollegamento = false;
                modalitàEliminaCollegamento = true;
                ScurisciSfondoModificaMappa.Attiva(false);
                yield return new WaitForSeconds(.1f);
                BottoniElementi["AnimazioneBottoni3Elementi"].speed = -1;
                BottoniElementi["AnimazioneBottoni3Elementi"].time = BottoniElementi["AnimazioneBottoni3Elementi"].length;
                BottoniElementi.Play("AnimazioneBottoni3Elementi");
                yield return new WaitForSeconds(.1f);
                Bottombar.SetActive(true);
                Suggerimenti.text = "Seleziona due nodi per eliminare il loro collegamento";
                eventi.enabled = true;
            }else{
                MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = 0;
                MessaggioErrore.GetComponentInChildren<Text>().text = "Crea almeno un collegamento";
                MessaggioErrore.GetComponentInParent<Animation>().Play();
                MessaggioErrore.anchoredPosition = new Vector2(-320f, ButtonToolsCollegamento.transform.localPosition.y + 360);
            }
        }else{
            ScurisciSfondoModificaMappa.Attiva(true);
            Bottombar.SetActive(false);
            Suggerimenti.text = "";
            modalitàModificaCollegamento = true;
            animazioneMenu.speed = -1;
            animazioneMenu.time = animazioneMenu.length;
            BottoniElementi["AnimazioneBottoni2Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni2Elementi"].time = BottoniElementi["AnimazioneBottoni2Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni2Elementi");
            yield return new WaitForSeconds(0.1f);
            // Linking needs at least two nodes, so the add-link button is grey with one node or
            // none.
            if(ListaNodiTransform.childCount > 1){
                ButtonToolsNodo.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            }else{
                ButtonToolsNodo.GetComponent<Image>().color = new Color32(80, 80, 80, 150);
            }
            ButtonToolsNodo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/MenuElementi");
            if(ListaCollegamentiTransform.childCount > 0){
                ButtonToolsCollegamento.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
                ButtonModificaTestoCollegamenti.GetComponent<Image>().color = new Color32(18, 53, 91, 255);
            }else{
                ButtonToolsCollegamento.GetComponent<Image>().color = new Color32(80, 80, 80, 150);
                ButtonModificaTestoCollegamenti.GetComponent<Image>().color = new Color32(80, 80, 80, 150);
            }
            ButtonToolsCollegamento.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/ToolElimina");
            ButtonModificaTestoCollegamenti.gameObject.SetActive(true);
            animazioneMenu.speed = 1;
            animazioneMenu.time = 0;
            BottoniElementi["AnimazioneBottoni3Elementi"].speed = 1;
            BottoniElementi["AnimazioneBottoni3Elementi"].time = 0;
            BottoniElementi.Play("AnimazioneBottoni3Elementi");
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Enters node-creation mode: clears the dimmer and the error, hides the tool buttons and shows
    /// the hint bar. The mode flag is set last, after UI events are back on.
    /// </summary>
    IEnumerator ClickButtonAggiungiNodo(){
        eventi.enabled = false;
        ScurisciSfondoModificaMappa.Attiva(false);
        MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].length;
        yield return new WaitForSeconds(.05f);
        BottoniElementi["AnimazioneBottoni2Elementi"].speed = -1;
        BottoniElementi["AnimazioneBottoni2Elementi"].time = BottoniElementi["AnimazioneBottoni2Elementi"].length;
        BottoniElementi.Play("AnimazioneBottoni2Elementi");
        yield return new WaitForSeconds(.1f);
        Bottombar.SetActive(true);
        Suggerimenti.text = "Tocca lo schermo per creare un nodo";
        eventi.enabled = true;
        modalitàCreaNodo = true;
    }
    /// <summary>
    /// Tap-created node. The offset of -200 and +150 is what the other overload computes for a 400
    /// by 300 node, so the tap becomes the centre of a node that size.
    /// </summary>
    void CreaNodo(Vector2 posizioneNodo){
        bottoni.Play();
        GameObject nodo = Instantiate(PrefabNodo);
        nodo.transform.localPosition = posizioneNodo + new Vector2(-200, 150);
        // The node and its resize handle, child 6, both get a reference back to this manager.
        nodo.GetComponent<Nodo>().gestoreMappeConcettuali = this;
        nodo.transform.GetChild(6).GetComponent<RidimensionaNodo>().gestoreMappeConcettuali = this;
        nodo.transform.SetParent(ListaNodiTransform);
    }
    /// <summary>
    /// Rebuilds a saved node. Saved positions are node centres and the node's origin is its
    /// top-left corner, so half the size is subtracted from x and added to y: a 400 by 300 node
    /// saved at (300, 350) is placed at (100, 500). The collider is resized to match and offset by
    /// half the size, so it covers the node from that corner.
    /// </summary>
    void CreaNodo(Vector2 posizioneNodo, Color coloreNodo, string titoloNodo, Vector2 dimensioneNodo){
        GameObject nodo = Instantiate(PrefabNodo);
        nodo.transform.localPosition = posizioneNodo + new Vector2(-dimensioneNodo.x/2, dimensioneNodo.y/2);
        nodo.GetComponent<Nodo>().gestoreMappeConcettuali = this;
        nodo.transform.GetChild(6).GetComponent<RidimensionaNodo>().gestoreMappeConcettuali = this;
        nodo.GetComponent<Nodo>().InputFieldNodo.GetComponent<Image>().color = coloreNodo;
        nodo.GetComponent<Nodo>().InputFieldNodo.text = titoloNodo;
        nodo.transform.GetComponent<RectTransform>().sizeDelta = dimensioneNodo;
        nodo.GetComponent<BoxCollider2D>().size = dimensioneNodo;
        nodo.GetComponent<BoxCollider2D>().offset = new Vector2(nodo.GetComponent<BoxCollider2D>().size.x/2, -nodo.GetComponent<BoxCollider2D>().size.y/2);
        nodo.transform.SetParent(ListaNodiTransform);
    }

    /// <summary>
    /// Enters link-creation mode if there are at least two nodes. With fewer, it shows an error
    /// beside the first tool button and stays in the submenu.
    /// </summary>
    IEnumerator ClickButtonAggiungiCollegamento(){
        if(ListaNodiTransform.childCount > 1){    
            eventi.enabled = false;
            ScurisciSfondoModificaMappa.Attiva(false);
            BottoniElementi["AnimazioneBottoni3Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni3Elementi"].time = BottoniElementi["AnimazioneBottoni3Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni3Elementi");
            modalitàModificaCollegamento = false;

            modalitàCreaCollegamento = true;

            MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].length;
            yield return new WaitForSeconds(.1f);
            Bottombar.SetActive(true);
            Suggerimenti.text = "Seleziona due nodi per creare un collegamento";
            eventi.enabled = true;
        }else{
            MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = 0;
            MessaggioErrore.GetComponentInChildren<Text>().text = "Crea almeno un due nodi";
            MessaggioErrore.GetComponentInParent<Animation>().Play();
            MessaggioErrore.anchoredPosition = new Vector2(-320f, ButtonToolsNodo.transform.localPosition.y + 360);
        }
    }

    /// <summary>
    /// Third link tool. It enters link-text mode when at least one link exists; otherwise it shows
    /// an error beside the button.
    /// </summary>
    IEnumerator ClickButtonModificaTestoCollegamenti(){
        eventi.enabled = false;
        bottoni.Play();
        ButtonModificaTestoCollegamenti.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(.1f);
        if(ListaCollegamentiTransform.childCount > 0){
            BottoniElementi["AnimazioneBottoni3Elementi"].speed = -1;
            BottoniElementi["AnimazioneBottoni3Elementi"].time = BottoniElementi["AnimazioneBottoni3Elementi"].length;
            BottoniElementi.Play("AnimazioneBottoni3Elementi");
            modalitàModificaCollegamento = false;

            modalitàModificaTestoCollegamento = true;
            yield return new WaitForSeconds(.1f);
            eventi.enabled = true;
            ScurisciSfondoModificaMappa.Attiva(false);
            Bottombar.SetActive(true);
            Suggerimenti.text = "Seleziona due nodi per modificare il titolo del loro nodo";
        }else{
            eventi.enabled = true;
            MessaggioErrore.GetComponentInParent<Animation>()["AnimazioneMessaggioErrore"].time = 0;
            MessaggioErrore.GetComponentInChildren<Text>().text = "Crea almeno un collegamento";
            MessaggioErrore.GetComponentInParent<Animation>().Play();
            MessaggioErrore.anchoredPosition = new Vector2(-320f, ButtonModificaTestoCollegamenti.transform.localPosition.y + 360);
        }
    }

    /// <summary>
    /// Completes a link-creation pick using Nodo1Collegamento and Nodo2Collegamento, which must
    /// both be set. A link is added only if none already joins the two nodes in either order. In
    /// both cases the first node's highlight is removed and both picks are cleared, while the mode
    /// stays active for the next pair.
    /// </summary>
    public void CreaCollegamento(){
        numeroNodiSelezionatiPerCollegamento = 0;
        // Find returns the default Collegamento when nothing matches, and its object is null; that
        // null is the not-found test.
        if(ListaCollegamenti.Find(x => x.Nodo1 == Nodo1Collegamento && x.Nodo2 == Nodo2Collegamento || x.Nodo1 == Nodo2Collegamento && x.Nodo2 == Nodo1Collegamento).gameObjectCollegamento == null){
            GameObject Collegamento = Instantiate(PrefabCollegamento);
            Collegamento cll = default(Collegamento);
            cll.Nodo1 = Nodo1Collegamento;
            cll.Nodo2 = Nodo2Collegamento;
            cll.gameObjectCollegamento = Collegamento;
            ListaCollegamenti.Add(cll);
            Collegamento.transform.SetParent(ListaCollegamentiTransform);
            // The label uses the node-style sprite, so labels match the chosen node look.
            Collegamento.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/" + stileNodo);
            Collegamento.transform.GetChild(0).GetComponent<Image>().pixelsPerUnitMultiplier = 1.5f;

            ricalcolaPuntiLineRenderer(cll);
            Collegamento.GetComponent<LineRenderer>().startColor = coloreCollegamenti;
            Collegamento.GetComponent<LineRenderer>().endColor = coloreCollegamenti;
            // The listeners capture this link's object, so each label's edits resize and tidy only
            // its own field.
            Collegamento.transform.GetChild(0).GetComponent<InputField>().onEndEdit.AddListener(delegate{StartCoroutine("OnEndEditTestoCollegamento", Collegamento.transform.GetChild(0).GetComponent<InputField>());});
            Collegamento.transform.GetChild(0).GetComponent<InputField>().onValueChanged.AddListener(delegate{OnValueChangedTestoCollegamento(Collegamento.transform.GetChild(0).GetComponent<RectTransform>());});
        }
        Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
        Nodo1Collegamento = null;
        Nodo2Collegamento = null;
        Suggerimenti.text = "Seleziona due nodi per creare un collegamento";
    }
    /// <summary>
    /// Loading overload. It adds the link without a duplicate check. A non-empty saved label is
    /// shown centred on the line, with a width of 100 plus 20 per character, for example 180 for a
    /// four-letter label.
    /// </summary>
    void CreaCollegamento(GameObject Nodo1, GameObject Nodo2, string titoloCollegamento){
        GameObject Collegamento = Instantiate(PrefabCollegamento);
        Collegamento cll = default(Collegamento);
        cll.Nodo1 = Nodo1;
        cll.Nodo2 = Nodo2;
        cll.gameObjectCollegamento = Collegamento;
        ListaCollegamenti.Add(cll);
        Collegamento.transform.SetParent(ListaCollegamentiTransform);
        Collegamento.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/" + stileNodo);
        Collegamento.transform.GetChild(0).GetComponent<Image>().pixelsPerUnitMultiplier = 1.5f;
        Collegamento.GetComponent<LineRenderer>().startColor = coloreCollegamenti;
        Collegamento.GetComponent<LineRenderer>().endColor = coloreCollegamenti;
        // The points are computed before the label is placed because the label goes at the
        // midpoint of those points.
        ricalcolaPuntiLineRenderer(cll);
        if(titoloCollegamento != ""){
            Collegamento.transform.GetChild(0).gameObject.SetActive(true);
            Collegamento.transform.GetChild(0).localPosition = new Vector3((Collegamento.GetComponent<LineRenderer>().GetPosition(0).x + Collegamento.GetComponent<LineRenderer>().GetPosition(1).x) / 2, (Collegamento.GetComponent<LineRenderer>().GetPosition(0).y + Collegamento.GetComponent<LineRenderer>().GetPosition(1).y) / 2, 0);
            Collegamento.GetComponentInChildren<InputField>().text = titoloCollegamento;
            Collegamento.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(100 + Collegamento.transform.GetChild(0).GetComponent<InputField>().text.Length * 20, 100);
        }
        Collegamento.transform.GetChild(0).GetComponent<InputField>().onEndEdit.AddListener(delegate{StartCoroutine("OnEndEditTestoCollegamento", Collegamento.transform.GetChild(0).GetComponent<InputField>());});
        Collegamento.transform.GetChild(0).GetComponent<InputField>().onValueChanged.AddListener(delegate{OnValueChangedTestoCollegamento(Collegamento.transform.GetChild(0).GetComponent<RectTransform>());});
    }

    /// <summary>
    /// Deletes the link between the two picked nodes, if there is one, then clears the picks. The
    /// check waits until the end of the frame so the destroyed object no longer counts among the
    /// children. When no links remain, it leaves delete mode and closes the menu.
    /// </summary>
    public IEnumerator EliminaCollegamento(){
        numeroNodiSelezionatiPerCollegamento = 0;
        Collegamento collegamentoDaEliminare = ListaCollegamenti.Find(x => x.Nodo1 == Nodo1Collegamento && x.Nodo2 == Nodo2Collegamento || x.Nodo1 == Nodo2Collegamento && x.Nodo2 == Nodo1Collegamento);
        if(collegamentoDaEliminare.gameObjectCollegamento != null){
            Destroy(collegamentoDaEliminare.gameObjectCollegamento);
            ListaCollegamenti.Remove(collegamentoDaEliminare);
        }
        Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
        Nodo1Collegamento = null;
        Nodo2Collegamento = null;
        yield return new WaitForEndOfFrame();
        if(ListaCollegamentiTransform.childCount > 0){
            Suggerimenti.text = "Seleziona due nodi per eliminare il loro collegamento";
        }else{
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";
            modalitàEliminaCollegamento = false;
            ButtonModificaTestoCollegamenti.gameObject.SetActive(false);
            if(Nodo1Collegamento != null){
                Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
                Nodo1Collegamento = null;
            }
            Nodo2Collegamento = null;
            numeroNodiSelezionatiPerCollegamento = 0;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }
    }

    /// <summary>
    /// Ends link-text mode for the two picked nodes: both highlights go off and the menu closes. If
    /// a link joins the nodes, its label is shown, made editable and focused for typing; a label
    /// that is already visible is first re-centred on the line. OnEndEditTestoCollegamento later
    /// makes it read-only again.
    /// </summary>
    public void ModificaTestoCollegamento(){
        ScurisciSfondoModificaMappa.Attiva(false);
        Bottombar.SetActive(false);
        Suggerimenti.text = "";
        numeroNodiSelezionatiPerCollegamento = 0;
        Collegamento modificaTxtCollegamento = ListaCollegamenti.Find(x => x.Nodo1 == Nodo1Collegamento && x.Nodo2 == Nodo2Collegamento || x.Nodo1 == Nodo2Collegamento && x.Nodo2 == Nodo1Collegamento);
        if(modificaTxtCollegamento.gameObjectCollegamento != null && modificaTxtCollegamento.gameObjectCollegamento.transform.GetChild(0).gameObject.activeSelf){
            modificaTxtCollegamento.gameObjectCollegamento.transform.GetChild(0).localPosition = new Vector3((modificaTxtCollegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(0).x + modificaTxtCollegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(1).x)/2, (modificaTxtCollegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(0).y + modificaTxtCollegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(1).y)/2, 0);
        }
        Nodo1Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
        Nodo2Collegamento.GetComponent<Nodo>().Illuminazione.enabled = false;
        MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
        MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
        MenuElementi.GetComponent<Animation>().Play();
        Nodo1Collegamento = null;
        Nodo2Collegamento = null;
        modalitàModificaTestoCollegamento = false;
        if(modificaTxtCollegamento.gameObjectCollegamento != null){
            modificaTxtCollegamento.gameObjectCollegamento.transform.GetChild(0).gameObject.SetActive(true);
            modificaTxtCollegamento.gameObjectCollegamento.GetComponentInChildren<InputField>().interactable = true;
            modificaTxtCollegamento.gameObjectCollegamento.GetComponentInChildren<InputField>().Select();
        }
        AnimazionePannelloAI["NascondiBottoneAI"].speed = -1;
        AnimazionePannelloAI["NascondiBottoneAI"].time = AnimazionePannelloAI["NascondiBottoneAI"].length;
        AnimazionePannelloAI.Play("NascondiBottoneAI");
    }

    /// <summary>
    /// Draws the link between the closest pair of edge points. Each node offers four points, 20
    /// units inside the midpoints of its right, left, top and bottom edges, measured from the
    /// top-left origin with y going down, and all 16 pairs are compared. For two 400 by 300 nodes
    /// at (0,0) and (600,0), the right point (380,-150) and the left point (620,-150) win at
    /// distance 240. Z is set to 0.
    /// </summary>
    public void ricalcolaPuntiLineRenderer(Collegamento coll){
        Vector3 node1Position = coll.Nodo1.transform.localPosition;
        Vector3 node2Position = coll.Nodo2.transform.localPosition;
        RectTransform rectCollegabile1 = coll.Nodo1.GetComponent<RectTransform>();
        RectTransform rectCollegabile2 = coll.Nodo2.GetComponent<RectTransform>();
        float distanzaBordi = 20f;
        Vector3[] absolutePunti1 = new Vector3[] {
            node1Position + new Vector3(rectCollegabile1.rect.width - distanzaBordi, -rectCollegabile1.rect.height/2, 0),
            node1Position + new Vector3(distanzaBordi, -rectCollegabile1.rect.height/2, 0),
            node1Position + new Vector3(rectCollegabile1.rect.width/2, -distanzaBordi, 0),
            node1Position + new Vector3(rectCollegabile1.rect.width/2, -rectCollegabile1.rect.height + distanzaBordi, 0)
        };
        Vector3[] absolutePunti2 = new Vector3[] {
            node2Position + new Vector3(rectCollegabile2.rect.width - distanzaBordi, -rectCollegabile2.rect.height/2, 0),
            node2Position + new Vector3(distanzaBordi, -rectCollegabile2.rect.height/2, 0),
            node2Position + new Vector3(rectCollegabile2.rect.width/2, -distanzaBordi, 0),
            node2Position + new Vector3(rectCollegabile2.rect.width/2, -rectCollegabile2.rect.height + distanzaBordi, 0) 
        };
        Vector3 bestPoint1 = Vector3.zero;
        Vector3 bestPoint2 = Vector3.zero;
        float minDistance = float.MaxValue;
        foreach (var punto1 in absolutePunti1){
            foreach (var punto2 in absolutePunti2){
                float distance = Vector3.Distance(punto1, punto2);
                if (distance < minDistance){
                    minDistance = distance;
                    bestPoint1 = punto1;
                    bestPoint2 = punto2;
                }
            }
        }
        coll.gameObjectCollegamento.GetComponent<LineRenderer>().SetPosition(0, new Vector3(bestPoint1.x, bestPoint1.y, 0));
        coll.gameObjectCollegamento.GetComponent<LineRenderer>().SetPosition(1, new Vector3(bestPoint2.x, bestPoint2.y, 0));
    }

    /// <summary>
    /// Redraws each link in the given list, which shadows the ListaCollegamenti field, and moves
    /// any visible label to the new midpoint of its line.
    /// </summary>
    public void AggiornaPosizioneCollegamenti(GameObject Nodo, List<Collegamento> ListaCollegamenti){
        foreach(Collegamento collegamento in ListaCollegamenti){
            ricalcolaPuntiLineRenderer(collegamento);
            if(collegamento.gameObjectCollegamento.transform.GetChild(0).gameObject.activeSelf){
                collegamento.gameObjectCollegamento.transform.GetChild(0).localPosition = new Vector3((collegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(0).x + collegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(1).x)/2, (collegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(0).y + collegamento.gameObjectCollegamento.GetComponent<LineRenderer>().GetPosition(1).y)/2, 0);
            }
        }
    }

    /// <summary>
    /// Removes a node together with every link touching it. FindAll returns a separate list, so
    /// entries can be removed from ListaCollegamenti inside the loop. At the end of the frame, once
    /// the destroyed node has left its parent, an empty sheet ends delete mode and closes the menu.
    /// </summary>
    public IEnumerator DestroyNodo(GameObject nodoDaEliminare){
        bottoni.Play();
        foreach(Collegamento collegamento in ListaCollegamenti.FindAll(x => x.Nodo1 == nodoDaEliminare || x.Nodo2 == nodoDaEliminare)){
            Destroy(collegamento.gameObjectCollegamento);
            ListaCollegamenti.Remove(collegamento);
        }
        Destroy(nodoDaEliminare);
        yield return new WaitForEndOfFrame();
        if(ListaNodiTransform.childCount == 0){
            Bottombar.SetActive(false);
            eventi.enabled = false;
            Suggerimenti.text = "";
            modalitàEliminaNodo = false;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].speed = -1;
            MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].time = MenuElementi.GetComponent<Animation>()["AnimazioneMenu"].length;
            MenuElementi.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(0.15f);
            eventi.enabled = true;
        }
    }

    /// <summary>
    /// Sets the main camera's near clip plane to two below posizioneZ, then lowers posizioneZ.
    /// Starting from 2, the first call gives a near plane of 0 and leaves 1; the next gives -1 and
    /// leaves 0.
    /// </summary>
    public void DecreasePosizione() {
        MainCamera.nearClipPlane = posizioneZ - 2;
        posizioneZ--;
    }

    public void DisattivaPan(){
        panCameraAttivo = false;
        LimitiFoglio.enabled = false;
    }

    public void AttivaPan(){
        panCameraAttivo = true;
    }

    /// <summary>
    /// True while the save/print menu popup is open. Update then ignores pinches, taps and the
    /// wheel, and Escape closes the popup.
    /// </summary>
    public bool InterazioneNodiBloccata => 
        PopUpMenu != null && PopUpMenu.activeSelf;

    /// <summary>
    /// True when the pointer is over none of the colliders of the top bar, the menu button and the
    /// three tool buttons.
    /// </summary>
    public bool CheckButtonClick(){
        if(!TopBar.GetComponent<BoxCollider2D>().OverlapPoint(Input.mousePosition) && !MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition) &&
        !ButtonToolsNodo.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition) && !ButtonToolsCollegamento.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition) && 
        !ButtonModificaTestoCollegamenti.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition)){
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// Runs when a link label is done being edited. A blank label is emptied and hidden, every
    /// label is trimmed with the caret moved to the end, and at the end of the frame the field is
    /// made read-only. It can then be edited again only through link-text mode.
    /// </summary>
    IEnumerator OnEndEditTestoCollegamento(InputField inputFieldTestoCollegamento) {
      if (string.IsNullOrWhiteSpace(inputFieldTestoCollegamento.text)) {
          inputFieldTestoCollegamento.text = "";
          inputFieldTestoCollegamento.gameObject.SetActive(false);
      }
      inputFieldTestoCollegamento.text = inputFieldTestoCollegamento.text.Trim();
      inputFieldTestoCollegamento.MoveTextEnd(false);
      yield return new WaitForEndOfFrame();
      inputFieldTestoCollegamento.interactable = false;
   }

   /// <summary>
   /// Widens the label to 100 plus 20 per character, measured before cleanup, and collapses double
   /// spaces. A single Replace pass turns three spaces into two.
   /// </summary>
   void OnValueChangedTestoCollegamento(RectTransform transformCollegamento){
        transformCollegamento.sizeDelta = new Vector2(100 + transformCollegamento.GetComponent<InputField>().text.Length * 20, 100);
        transformCollegamento.GetComponent<InputField>().text = transformCollegamento.GetComponent<InputField>().text.Replace("  ", " ");
        // ';' and '|' are removed because they separate the records and fields of the saved map text.
        transformCollegamento.GetComponent<InputField>().text = transformCollegamento.GetComponent<InputField>().text.Replace(";", "").Replace("|", "");
   }
   #endregion
    #region Stampa
    /// <summary>
    /// Prints the sheet. With no nodes it shows a notice. Otherwise it clears the selection,
    /// renders CameraSave to an image, posts it as a base64 PNG along with the orientation, and
    /// opens the URL the server returns. A failed request, or a reply that is empty or does not
    /// start with "http", shows a connection notice.
    /// </summary>
    IEnumerator ClickButtonStampa() {
        bottoni.Play();
        Debug.Log($"[Stampa] ClickButtonStampa avviato. nodi={ListaNodiTransform.childCount} " +
                  $"orientamento={orientamento}");
        yield return new WaitForSeconds(.05f);
        if(ListaNodiTransform.childCount == 0){
            Debug.LogWarning("[Stampa] Nessun nodo: stampa annullata.");
            StartCoroutine(ApriPopUpNotifica("Attenzione", "Crea almeno un nodo prima di stampare."));
        }else{
            if(ElementoSelezionato != null){
                DeselezionaElemento();
            }
            Caricamento.SetActive(true);
            // The save camera's rotation is reset and its near plane copied from the main camera,
            // so the render clips at the same near distance as the editor view.
            CameraSave.transform.rotation = Quaternion.identity;
            CameraSave.nearClipPlane = MainCamera.nearClipPlane;
            yield return new WaitForSeconds(1f);
            int larghezza, altezza;
            if (orientamento == "Orizzontale"){
                    // An orthographic size is half the view height: 1240 shows 2480 world units,
                    // the landscape sheet's height, and 1754 covers 3508, the portrait height. The
                    // image is half the sheet in pixels, 1754 by 1240 or the reverse.
                    CameraSave.orthographicSize = 1240;
                    larghezza = 1754;
                    altezza = 1240;
                    SitobarOrizzontale.SetActive(true);
            }else{
                    CameraSave.orthographicSize = 1754;
                    larghezza = 1240;
                    altezza = 1754;
                    SitobarVerticale.SetActive(true);
            }
            // The camera renders once into a render texture with a 24-bit depth buffer, which is
            // made active so ReadPixels copies it into the RGB texture. The Sitobar object for the
            // orientation is shown only during this render.
            RenderTexture rt = new RenderTexture(larghezza, altezza, 24);
            CameraSave.targetTexture = rt;
            Texture2D screenShot = new Texture2D(larghezza, altezza, TextureFormat.RGB24, false);
            CameraSave.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, larghezza, altezza), 0, 0);
            if (orientamento == "Orizzontale"){
                SitobarOrizzontale.SetActive(false);
            }else{
                SitobarVerticale.SetActive(false);
            }
            // The camera target and the active render texture are released before the texture is
            // destroyed.
            CameraSave.targetTexture = null; 
            RenderTexture.active = null;
            Destroy(rt); 
            byte[] bytes = screenShot.EncodeToPNG();

            WWWForm form = new WWWForm();
            string imagePngEncode = Convert.ToBase64String(bytes);
            form.AddField("image", imagePngEncode);
            form.AddField("orientamento", orientamento);
            Debug.Log("[Stampa] Richiesta avviata. " +
                      "url=https://print.example/app/MappeConcettuali/MappaConcettualePDF.php " +
                      $"orientamento={orientamento} " +
                      $"png={bytes.Length} byte base64={imagePngEncode.Length} caratteri");
            float inizioRichiesta = Time.realtimeSinceStartup;
            using (UnityWebRequest www = UnityWebRequest.Post("https://print.example/app/MappeConcettuali/MappaConcettualePDF.php", form)){
                // The request is allowed 120 seconds before it times out.
                www.timeout = 120;
                yield return www.SendWebRequest();
                float durataRichiesta = Time.realtimeSinceStartup - inizioRichiesta;
                Debug.Log($"[Stampa] Risposta ricevuta in {durataRichiesta:0.00}s. " +
                          $"result={www.result} code={www.responseCode} error='{www.error}' " +
                          $"contenuto={www.downloadHandler?.text?.Length ?? 0} caratteri");
                if(www.result == UnityWebRequest.Result.Success){
                    string responseText = www.downloadHandler?.text;
                    Debug.Log("[Stampa] Body risposta: '" +
                              (responseText != null && responseText.Length > 500 ? responseText.Substring(0, 500) + "..." : responseText) + "'");
                    // Only a body that starts with "http", after any leading whitespace, is opened
                    // as a link.
                    if (string.IsNullOrWhiteSpace(responseText) || !responseText.TrimStart().StartsWith("http")){
                        Debug.LogError("[Stampa] La risposta non contiene un URL valido: stampa non avviata.");
                        StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet.")); // Il server PHP ha generato un errore
                    }else{
                        Debug.Log("[Stampa] Apertura URL: " + responseText);
                        Application.OpenURL(responseText);
                    }
                }else{
                    Debug.LogError($"[Stampa] Richiesta fallita. result={www.result} " +
                                    $"code={www.responseCode} error='{www.error}' " +
                                    $"body='{www.downloadHandler?.text}'");
                    StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet.")); // C'è un errore di connessione
                }
            }
            Caricamento.SetActive(false);
        }
    }
    #endregion
    #region ScenaStile
    /// <summary>
    /// Dropdown index 0 shows the landscape preview; any other index shows the portrait one.
    /// </summary>
    public void SetOrientamentoAnteprima() {
        if(dropdownOrientamento.value == 0){
            OrientamentoVerticaleAnteprima.SetActive(false);
            OrientamentoOrizzontaleAnteprima.SetActive(true);
        }else{
            OrientamentoOrizzontaleAnteprima.SetActive(false);
            OrientamentoVerticaleAnteprima.SetActive(true);
        }
    }
    /// <summary>
    /// Sheet and node previews load sprites named after the chosen caption from the preview
    /// resources folder, so the captions must match the sprite names.
    /// </summary>
    public void SetStileFoglio() {
        OrientamentoOrizzontaleAnteprima.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/Anteprima/" + dropdownStileFoglio.GetComponentInChildren<Text>().text);
        OrientamentoVerticaleAnteprima.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/Anteprima/" + dropdownStileFoglio.GetComponentInChildren<Text>().text);
    }
    public void SetStileNodi() {
        OrientamentoOrizzontaleAnteprima.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/Anteprima/" + dropdownStileNodo.GetComponentInChildren<Text>().text);
        OrientamentoOrizzontaleAnteprima.transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/Anteprima/" + dropdownStileNodo.GetComponentInChildren<Text>().text);
        OrientamentoVerticaleAnteprima.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/Anteprima/" + dropdownStileNodo.GetComponentInChildren<Text>().text);
        OrientamentoVerticaleAnteprima.transform.GetChild(2).GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/Anteprima/" + dropdownStileNodo.GetComponentInChildren<Text>().text);
    }
    /// <summary>
    /// Indices 0 to 3 select the link colour; any other index keeps the previous one. The colour is
    /// also painted on both previews, and Inizia reads it back from the landscape preview's first
    /// child.
    /// </summary>
    public void SetColoreCollegamenti() {
        if(dropdownColoreCollegamenti.value == 0 ){
            coloreCollegamenti = new Color32(36, 110, 185, 255);
        }else if(dropdownColoreCollegamenti.value == 1){
            coloreCollegamenti = Color.black;
        }else if(dropdownColoreCollegamenti.value == 2){
            coloreCollegamenti = new Color32(114, 169, 143, 255);
        }else if(dropdownColoreCollegamenti.value == 3){
            coloreCollegamenti = new Color32(239, 35, 60, 255);
        }
        OrientamentoOrizzontaleAnteprima.transform.GetChild(0).GetComponent<Image>().color = coloreCollegamenti;
        OrientamentoVerticaleAnteprima.transform.GetChild(0).GetComponent<Image>().color = coloreCollegamenti;
    }
    /// <summary>
    /// Refills the subject options in the menu: school index 0 gets the primary list, any other
    /// index the secondary list.
    /// </summary>
    public void SetMateriaMenu() {
        dropdownMateriaMenu.ClearOptions();
        if(dropdownScuolaMenu.value == 0){
            dropdownMateriaMenu.AddOptions(materiePrimaria);
        }else{
            dropdownMateriaMenu.AddOptions(materieSecondaria);
        }
    }
    public void SetMateriaCrea() {
        dropdownMateriaCrea.ClearOptions();
        if(dropdownScuolaCrea.value == 0){
            dropdownMateriaCrea.AddOptions(materiePrimaria);
        }else{
            dropdownMateriaCrea.AddOptions(materieSecondaria);
        }
    }
    #endregion
    #region PassaggiScene
    /// <summary>
    /// Back button. From the menu it loads the Interfaccia scene; it returns from creation to the
    /// menu and from style to creation. From the editor it first leaves any action mode, then
    /// compares the map with the saved text and asks to save only if they differ or the map was
    /// never saved. An empty sheet closes without asking.
    /// </summary>
    public void CambiaScenaIndietro(){
        bottoni.Play();
        if(ScenaMenu.activeSelf){
            StartCoroutine("RitornaTerapista");
        }
        else if(ScenaNuovaMappa.activeSelf){
            StartCoroutine("ApriScenaMenu");
        }else if(ScenaStile.activeSelf){
            StartCoroutine("ChiudiScenaStileApriScenaNuovaMappa");
        }else if(ScenaModificaMappa.activeSelf){
            if(modalitàCreaNodo || modalitàEliminaNodo || modalitàCreaCollegamento || modalitàEliminaCollegamento || modalitàModificaTestoCollegamento){
                StartCoroutine("ClickButtonMenu");
            }
            if(ListaNodiTransform.childCount > 0){
                // Builds the same NODI and COLLEGAMENTI part that saving writes, with real
                // newlines, so it can be matched against txtModificaMappa from its "NODI" marker
                // onward.
                string txtMappaCorrente = "NODI\n";
                txtMappaCorrente += scriviNodi();
                txtMappaCorrente += "\nCOLLEGAMENTI\n";
                foreach (Collegamento gameOBJCollegamento in ListaCollegamenti){
                    // Each link record is first node index|second node index|label;. The indices
                    // are the nodes' sibling order under ListaNodiTransform, which loading
                    // reproduces by creating nodes in record order.
                    txtMappaCorrente += gameOBJCollegamento.Nodo1.transform.GetSiblingIndex().ToString() + "|" + gameOBJCollegamento.Nodo2.transform.GetSiblingIndex().ToString() + "|" + gameOBJCollegamento.gameObjectCollegamento.transform.GetChild(0).GetComponent<InputField>().text + ";";
                }
                if(ElementoSelezionato != null){
                    DeselezionaElemento();
                }
                // An empty txtModificaMappa marks a map that was never saved, so the popup always
                // appears for it.
                if(txtModificaMappa == "" || txtMappaCorrente != txtModificaMappa.Substring(txtModificaMappa.IndexOf("NODI"))){
                    StartCoroutine("ApriPopUpModificaMappaIndietro");
                }else{
                    StartCoroutine("ChiudiScenaModificaMappa");
                }
            }else{
                StartCoroutine("ChiudiScenaModificaMappa");
            }
        }
    }

    /// <summary>
    /// Writes one record per node in sibling order: centre x|centre y|RRGGBB
    /// colour|title|width|height;. The centre is the top-left position plus half the width and
    /// minus half the height, cast to int, so a 400 by 300 node at (100.7, 500) gives 300|350. With
    /// no nodes it returns null, which concatenates as an empty string.
    /// </summary>
    string scriviNodi(){
        string txt = null;
            foreach(RectTransform nodo in ListaNodiTransform){
                txt += ((int)(nodo.anchoredPosition.x + nodo.GetComponent<RectTransform>().rect.width/2)) + "|" + ((int)(nodo.anchoredPosition.y - nodo.GetComponent<RectTransform>().rect.height/2)) + "|" + ColorUtility.ToHtmlStringRGB(nodo.GetComponent<Nodo>().InputFieldNodo.GetComponent<Image>().color) + "|" + nodo.GetComponent<Nodo>().InputFieldNodo.text + "|" + nodo.transform.GetComponent<RectTransform>().sizeDelta.x  + "|" + nodo.transform.GetComponent<RectTransform>().sizeDelta.y + ";";
            }
        return txt;
    }

    /// <summary>
    /// Loads the Interfaccia scene after a short input pause.
    /// </summary>
    IEnumerator RitornaTerapista(){
        bottoni.Play();
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        eventi.enabled = true;
        SceneManager.LoadScene("Interfaccia");
    }

    /// <summary>
    /// Returns to the map list with a white camera background.
    /// </summary>
    IEnumerator ApriScenaMenu(){
        MainCamera.backgroundColor = new Color(1, 1, 1, 1);
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        ScenaNuovaMappa.SetActive(false);
        ScenaMenu.SetActive(true);
        eventi.enabled = true;
    }

    IEnumerator ChiudiScenaStileApriScenaNuovaMappa(){
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        ScenaStile.SetActive(false);
        ScenaNuovaMappa.SetActive(true);
        eventi.enabled = true;
    }

    /// <summary>
    /// Leaves the editor without saving. It hides the editor and its popups, destroys every node
    /// and link object, empties ListaCollegamenti, stops panning and shows the list again.
    /// </summary>
    IEnumerator ChiudiScenaModificaMappa(){
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        ScenaModificaMappa.SetActive(false);
        PopUpModificaMappaIndietro.SetActive(false);
        buttonStampa.gameObject.SetActive(false);
        MessaggioErrore.gameObject.SetActive(false);
        foreach (Transform child in ListaNodiTransform){
            Destroy(child.gameObject);
        }
        foreach (Transform child in ListaCollegamentiTransform){
            Destroy(child.gameObject);
        }
        // The list is cleared together with the destroyed link objects, so no entry is left
        // pointing at a removed object.
        ListaCollegamenti.Clear();
        panCameraAttivo = false;
        ScurisciSfondoUI.Attiva(false);
        TopBar.SetActive(false);
        ButtonIndietro.transform.parent.gameObject.SetActive(true);
        testoSelezionaMappaConcettuale.SetActive(true);
        anteprimaMappaSelezionata.SetActive(false);
        StartCoroutine("ApriScenaMenu");
    }

    IEnumerator ClickButtonCreaMappa(){
       eventi.enabled = false;
       bottoni.Play();
       yield return new WaitForSeconds(.05f);
       eventi.enabled = true;
       ApriScenaNuovaMappa();
    }

    /// <summary>
    /// Opens the editor for a new map from the style choices. The sheet sprite, orientation and
    /// node style come from dropdown captions, and the link colour comes from the preview. The AI
    /// panel is reset to closed, mappaInModifica is cleared and Save is rebound to create, and
    /// txtModificaMappa is emptied so going back asks to save whenever the sheet has nodes.
    /// </summary>
    IEnumerator Inizia(){
        eventi.enabled = false;
        bottoni.Play();
        yield return new WaitForSeconds(.05f);
        ScenaStile.SetActive(false);
        ButtonIndietro.transform.parent.gameObject.SetActive(false);
        TopBar.SetActive(true);
        FoglioA4.sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/" + dropdownStileFoglio.GetComponentInChildren<Text>().text);
        orientamento = dropdownOrientamento.GetComponentInChildren<Text>().text;
        // InitializeCamera must run after orientamento is set, because it branches on that value.
        InitializeCamera();
        stileNodo = dropdownStileNodo.GetComponentInChildren<Text>().text;
        coloreCollegamenti = OrientamentoOrizzontaleAnteprima.transform.GetChild(0).GetComponent<Image>().color;
        buttonStampa.gameObject.SetActive(true);
        ScenaModificaMappa.SetActive(true);

        // ripristino stato interazione pulsanti AI
        PannelloAI.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 0);
        PannelloAI.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
        PannelloAI.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-500f, 0);
        PannelloAI.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(55, 50);
        PannelloAI.transform.GetChild(2).GetComponent<Button>().interactable = true;

        mappaInModifica = null;
        ImpostaListenerSalva(false);
        txtModificaMappa = "";
        eventi.enabled = true;
        MainCamera.backgroundColor = new Color(0.8f, 0.8f, 0.8f, 1);
    }

    /// <summary>
    /// Accepts the topic only if it has at least 5 characters once trimmed. "  ab  " is rejected
    /// with the short-topic toast; an empty field gets its own message.
    /// </summary>
    void ClickButtonAvanti(){
        bottoni.Play();
        if(string.IsNullOrEmpty(argomentoMappa.text)){
            MostraToast("Inserisci l'argomento della mappa concettuale");
        }else if(argomentoMappa.text.Trim().Length < 5) {
            MostraToast("Per proseguire, inserisci almeno 5 caratteri che descrivano l'argomento");
        }else{
            ApriScenaStile();
        }
    }

    /// <summary>
    /// Creates a map on the service. The text is built with literal backslash-n pairs instead of
    /// newlines, so it can sit inside the JSON string and decode to line breaks there. A list entry
    /// named by the returned id is added on success. With restaNellaMappa the user stays in the
    /// editor and the map becomes mappaInModifica, so later saves overwrite it; otherwise the
    /// editor is cleared and the menu shown.
    /// </summary>
    IEnumerator ClickButtonSalva(bool restaNellaMappa = false){
        eventi.enabled = false;
        bottoni.Play();
        yield return new WaitForSeconds(.05f);
        txtModificaMappa = argomentoMappa.text + "\\n";
        txtModificaMappa += "No\\n";
        txtModificaMappa += orientamento + "\\n";
        txtModificaMappa += "STILE\\n";
        txtModificaMappa += dropdownStileFoglio.GetComponentInChildren<Text>().text + "\\n";
        txtModificaMappa += stileNodo + "\\n";
        txtModificaMappa += ColorUtility.ToHtmlStringRGB(coloreCollegamenti) + "\\n";
        txtModificaMappa += "NODI\\n";
        txtModificaMappa += scriviNodi();
        txtModificaMappa += "\\nCOLLEGAMENTI\\n";
        foreach (Collegamento gameOBJCollegamento in ListaCollegamenti){
            txtModificaMappa += gameOBJCollegamento.Nodo1.transform.GetSiblingIndex().ToString() + "|" + gameOBJCollegamento.Nodo2.transform.GetSiblingIndex().ToString() + "|" + gameOBJCollegamento.gameObjectCollegamento.transform.GetChild(0).GetComponent<InputField>().text + ";";
        }
        Caricamento.SetActive(true);
        using (UnityWebRequest www = new UnityWebRequest("https://api.example/ted/mappa/new", "POST")){
            // Creazione del payload della richiesta POST
            string json = "{\n"+
                          "    \"scuola\": \"" + dropdownScuolaCrea.options[dropdownScuolaCrea.value].text + "\"," +
                          "    \"materia\": \"" + dropdownMateriaCrea.options[dropdownMateriaCrea.value].text + "\"," +
                          "    \"email\": \"" + PlayerPrefs.GetString("emailUtente") + "\"," +
                          "    \"terapista\": \"" + PlayerPrefs.GetString("idUtente") + "\"," +
                          "    \"titolo\": " + JsonConvert.ToString(argomentoMappa.text) + "," +
                          "    \"mappa\": \"" + txtModificaMappa.Replace("\"", "\\\"") + "\" \n" +
                          "}";
            // The title is written with JsonConvert.ToString, which adds the surrounding quotes
            // and escapes it. Double quotes in the map text are escaped by Replace; school,
            // subject, email and user id are inserted as they are.
            www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json));
            www.downloadHandler = new DownloadHandlerBuffer();

            // Impostazione degli header della richiesta
            www.SetRequestHeader("Content-Type", "application/json");
            www.SetRequestHeader("x-app-ted", "");
            // The stored token is sent as the authorization header, as in every request this class
            // makes to the map service.
            www.SetRequestHeader("authorization", PlayerPrefs.GetString("token"));

            // Invio della richiesta
            yield return www.SendWebRequest();

            // Controllo dello stato della richiesta
            if (www.result != UnityWebRequest.Result.Success){
                StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet.")); // C'è un errore di connessione
            }else{
                Mappa nuovaMappa = JsonConvert.DeserializeObject<Mappa>(www.downloadHandler.text);
                GameObject MappaConcettuale = Instantiate(PrefabMappaConcettuale, LeMieMappeTransform, true);
                MappaConcettuale.SetActive(false);
                MappaConcettuale.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = nuovaMappa.titolo;
                MappaConcettuale.transform.localScale = Vector3.one;

                MappaConcettuale.GetComponent<Button>().onClick.RemoveAllListeners();
                MappaConcettuale.GetComponent<Button>().onClick.AddListener(delegate { SelezionaMappa(nuovaMappa, MappaConcettuale); });
                // Naming the entry after the map id lets ClickButtonSovrascrivi find it later with
                // Find(id).
                MappaConcettuale.name = nuovaMappa.id;
                MappaConcettuale.SetActive(true);

                if(restaNellaMappa){
                    // Turns the pairs back into newlines, so the stored text has the layout that
                    // ApriMappaSelezionata and CambiaScenaIndietro expect.
                    txtModificaMappa = txtModificaMappa.Replace("\\n", "\n");
                    nuovaMappa.mappa = txtModificaMappa;
                    // If the reply has no school or subject, they are filled from the creation
                    // dropdowns, because ClickButtonSovrascrivi sends these fields from the map.
                    if(string.IsNullOrEmpty(nuovaMappa.scuola)){
                        nuovaMappa.scuola = dropdownScuolaCrea.options[dropdownScuolaCrea.value].text;
                    }
                    if(string.IsNullOrEmpty(nuovaMappa.materia)){
                        nuovaMappa.materia = dropdownMateriaCrea.options[dropdownMateriaCrea.value].text;
                    }
                    mappaInModifica = nuovaMappa;
                    ImpostaListenerSalva(false);
                    ChiudiPopUpStampa();
                    testoLeMieMappe.SetActive(true);
                }else{
                    ScenaModificaMappa.SetActive(false);
                    PopUpModificaMappaIndietro.SetActive(false);
                    buttonStampa.gameObject.SetActive(false);
                    MessaggioErrore.gameObject.SetActive(false);
                    panCameraAttivo = false;
                    ScurisciSfondoUI.Attiva(false);
                    TopBar.SetActive(false);
                    ButtonIndietro.transform.parent.gameObject.SetActive(true);
                    foreach (Transform child in ListaNodiTransform){
                        Destroy(child.gameObject);
                    }
                    foreach (Transform child in ListaCollegamentiTransform){
                        Destroy(child.gameObject);
                    }
                    ListaCollegamenti.Clear();
                    testoLeMieMappe.SetActive(true);
                    StartCoroutine("ApriScenaMenu");
                }
            }
        }
        Caricamento.SetActive(false);
        eventi.enabled = true;
    }

    /// <summary>
    /// Overwrites an existing map with PATCH. Here the text is built with real newlines, and a
    /// separate copy escapes backslashes, quotes and newlines for the JSON body, so
    /// txtModificaMappa keeps the form that CambiaScenaIndietro compares against. School and
    /// subject come from the map, not from the dropdowns.
    /// </summary>
    IEnumerator ClickButtonSovrascrivi(Mappa mappaScelta, bool restaNellaMappa = false){
        eventi.enabled = false;
        bottoni.Play();
        yield return new WaitForSeconds(.05f);
        txtModificaMappa = argomentoMappa.text + "\n";
        txtModificaMappa += "No\n";
        txtModificaMappa += orientamento + "\n";
        txtModificaMappa += "STILE\n";
        txtModificaMappa += dropdownStileFoglio.GetComponentInChildren<Text>().text + "\n";
        txtModificaMappa += stileNodo + "\n";
        txtModificaMappa += ColorUtility.ToHtmlStringRGB(coloreCollegamenti) + "\n";
        txtModificaMappa += "NODI\n";
        txtModificaMappa += scriviNodi();
        txtModificaMappa += "\nCOLLEGAMENTI\n";
        foreach (Collegamento gameOBJCollegamento in ListaCollegamenti){
            txtModificaMappa += gameOBJCollegamento.Nodo1.transform.GetSiblingIndex().ToString() + "|" + gameOBJCollegamento.Nodo2.transform.GetSiblingIndex().ToString() + "|" + gameOBJCollegamento.gameObjectCollegamento.transform.GetChild(0).GetComponent<InputField>().text + ";";
        }

        // Backslashes are escaped first; otherwise the backslashes added for quotes and newlines
        // would be doubled again.
        string txtSalvaMappa = txtModificaMappa.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n");
        #region Salva mappa
        string json = "{\n" +
                      "    \"scuola\": \"" + mappaScelta.scuola + "\",\n" +
                      "    \"materia\": \"" + mappaScelta.materia + "\",\n" +
                      "    \"email\": \"" + PlayerPrefs.GetString("emailUtente") + "\",\n" +
                      "    \"terapista\": \"" + PlayerPrefs.GetString("idUtente") + "\",\n" +
                      "    \"titolo\": " + JsonConvert.ToString(argomentoMappa.text) + ",\n" +
                      "    \"mappa\": \"" + txtSalvaMappa + "\"\n" +
                      "}";
        Caricamento.SetActive(true);
        using (UnityWebRequest www = new UnityWebRequest("https://api.example/ted/mappa/" + mappaScelta.id, "PATCH")) {
          // Creazione del payload della richiesta PATCH
          www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json));
          www.downloadHandler = new DownloadHandlerBuffer();

          // Impostazione degli header della richiesta
          www.SetRequestHeader("Content-Type", "application/json");
          www.SetRequestHeader("x-app-ted", "");
          www.SetRequestHeader("authorization", PlayerPrefs.GetString("token"));

          // Invio della richiesta
          yield return www.SendWebRequest();

            // Controllo dello stato della richiesta
            if (www.result != UnityWebRequest.Result.Success){
                // On failure the editor is shown again and the popups hidden, leaving the unsaved
                // work in place.
                RipristinaScenaDopoPopUpModifica();
                StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet."));
            }else{
                // The list entry is found by the map id it was named with. Its listener is rebound
                // so that opening it later uses the updated text.
                GameObject MappaConcettuale = LeMieMappeTransform.Find(mappaScelta.id).gameObject;
                MappaConcettuale.SetActive(false);
                mappaScelta.mappa = txtModificaMappa;
                MappaConcettuale.GetComponent<Button>().onClick.RemoveAllListeners();
                MappaConcettuale.GetComponent<Button>().onClick.AddListener(delegate { SelezionaMappa(mappaScelta, MappaConcettuale); });
                MappaConcettuale.SetActive(true);
                if(restaNellaMappa){
                    mappaInModifica = mappaScelta;
                    ImpostaListenerSalva(false);
                    ChiudiPopUpStampa();
                }else{
                    ScenaModificaMappa.SetActive(false);
                    PopUpModificaMappaIndietro.SetActive(false);
                    buttonStampa.gameObject.SetActive(false);
                    MessaggioErrore.gameObject.SetActive(false);
                    panCameraAttivo = false;
                    ScurisciSfondoUI.Attiva(false);
                    TopBar.SetActive(false);
                    ButtonIndietro.transform.parent.gameObject.SetActive(true);
                    foreach (Transform child in ListaNodiTransform){
                        Destroy(child.gameObject);
                    }
                    foreach (Transform child in ListaCollegamentiTransform){
                        Destroy(child.gameObject);
                    }
                    ListaCollegamenti.Clear();
                    testoLeMieMappe.SetActive(true);
                    StartCoroutine(WaitChiudi());
                    testoSelezionaMappaConcettuale.SetActive(true);
                    anteprimaMappaSelezionata.SetActive(false);
                    StartCoroutine("ApriScenaMenu");
                }
            }
        }
        Caricamento.SetActive(false);
        eventi.enabled = true;
        #endregion
    }
    /// <summary>
    /// Reloads the list for the chosen school and subject. The first yield defers the work to the
    /// end of the frame, so when a school change also fires SetMateriaMenu, the subject caption
    /// read below has already been refilled. Old entries are destroyed, the captions are
    /// URL-escaped into the request path, and each returned map becomes a button, named by its id,
    /// that selects it.
    /// </summary>
    IEnumerator RiempiLeMieMappe() {
        yield return new WaitForEndOfFrame();
        eventi.enabled = false;
        Caricamento.SetActive(true);
        testoSelezionaMappaConcettuale.SetActive(true);
        anteprimaMappaSelezionata.SetActive(false);
        foreach (Transform child in LeMieMappeTransform) {
            Destroy(child.gameObject);
        }
        string url = "https://api.example/ted/mappa/" + PlayerPrefs.GetString("idUtente") + "/" + UnityWebRequest.EscapeURL(dropdownScuolaMenu.GetComponentInChildren<Text>().text) + "/" + UnityWebRequest.EscapeURL(dropdownMateriaMenu.GetComponentInChildren<Text>().text);
        using (UnityWebRequest www = UnityWebRequest.Get(url)) {
          www.SetRequestHeader("Content-Type", "application/json");
          www.SetRequestHeader("x-app-ted", "");
          www.SetRequestHeader("authorization", PlayerPrefs.GetString("token"));
          yield return www.SendWebRequest();
          if (www.result != UnityWebRequest.Result.Success){
                StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet.")); // C'è un errore di connessione
          }else{
                List<Mappa> listaMappe = JsonConvert.DeserializeObject<List<Mappa>>(www.downloadHandler.text);
                foreach(Mappa mappa in listaMappe){
                    GameObject nuovaMappa = Instantiate(PrefabMappaConcettuale, LeMieMappeTransform, true);
                    nuovaMappa.SetActive(false);
                    nuovaMappa.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = mappa.titolo;
                    nuovaMappa.name = mappa.id;
                    nuovaMappa.GetComponent<Button>().onClick.AddListener(delegate { SelezionaMappa(mappa, nuovaMappa); });
                    nuovaMappa.transform.localScale = Vector3.one;
                    nuovaMappa.SetActive(true);
                }
          }
        }
        // The heading shows only when entries exist. The earlier Destroy calls have taken effect
        // by now because the request spanned several frames.
        testoLeMieMappe.SetActive(LeMieMappeTransform.childCount != 0);
        Caricamento.SetActive(false);
        eventi.enabled = true;
    }
    #endregion
    /// <summary>
    /// Shows the preview of a tapped map and binds the delete and open buttons to it, removing the
    /// previous map's listeners. The map becomes mappaInModifica, so the back popup's Save will
    /// overwrite it.
    /// </summary>
    void SelezionaMappa(Mappa mappaScelta, GameObject goMappaSelezionata){
        bottoni.Play();
        argomentoMappaSelezionata.text = mappaScelta.titolo;
        eliminaMappaSelezionata.onClick.RemoveAllListeners();
        eliminaMappaSelezionata.onClick.AddListener(delegate {StartCoroutine(ApriPopupEliminaMappa(mappaScelta, goMappaSelezionata));});
        apriMappaSelezionata.onClick.RemoveAllListeners();
        apriMappaSelezionata.onClick.AddListener(delegate { ApriMappaScaricaSuggerimenti(mappaScelta); });
        testoSelezionaMappaConcettuale.SetActive(false);
        anteprimaMappaSelezionata.SetActive(true);
        mappaInModifica = mappaScelta;
        ImpostaListenerSalva(false);
    }

    void ApriMappaSelezionata(Mappa mappaScelta){
            string[] testo = mappaScelta.mappa.Split('\n');
            FoglioA4.sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/" + testo[4].Replace("\n", ""));
            // Saving writes the sheet style from the dropdown, so it is set to the map's own.
            dropdownStileFoglio.value = dropdownStileFoglio.options.FindIndex(x => x.text == testo[4]);
            argomentoMappa.text = testo[0];
            txtModificaMappa = mappaScelta.mappa;
            orientamento = testo[2].Replace("\n", "");
            InitializeCamera();
            stileNodo = testo[5].Replace("\n", "");
            coloreCollegamenti = HexToColor(testo[6].Replace("\n", ""));
            // The node line ends with ';', or is empty for a map saved with no nodes; empty records
            // are dropped, so neither gives a record.
            string[] nodi = testo[8].Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach(string nodo in nodi){
                // Records with six or more fields carry a saved size; shorter ones get 400 by 300.
                string[] parametri = nodo.Split('|');
                if(parametri.Length >= 6){ // se si tratta di una vecchia mappa, salta la lettura della dimensione del nodo
                    CreaNodo(new Vector2(int.Parse(parametri[0]), int.Parse(parametri[1])), HexToColor(parametri[2]), parametri[3], new Vector2(float.Parse(parametri[4]), float.Parse(parametri[5])));
                }else{
                    CreaNodo(new Vector2(int.Parse(parametri[0]), int.Parse(parametri[1])), HexToColor(parametri[2]), parametri[3], new Vector2(400, 300));
                }
            }
            if(testo[10] != ""){
                // The trailing ';' is cut before splitting, so "0|1|causa;1|2|;" gives two
                // records, and the empty third field of the second one creates a link with no
                // visible label.
                string[] collegamenti = testo[10].Substring(0, testo[10].Length-1).Split(';');
                foreach(string collegamento in collegamenti){
                    string[] parametri = collegamento.Split('|');
                    // The child indices match because CreaNodo appends the nodes in record order.
                    CreaCollegamento(ListaNodiTransform.GetChild(int.Parse(parametri[0])).gameObject, ListaNodiTransform.GetChild(int.Parse(parametri[1])).gameObject, parametri[2]);
                }
            }
            CameraSave.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            MainCamera.backgroundColor = new Color(0.8f, 0.8f, 0.8f, 1);
            ScenaMenu.SetActive(false);
            TopBar.SetActive(true);
            ButtonIndietro.transform.parent.gameObject.SetActive(false);
            ScenaModificaMappa.SetActive(true);
            // ripristino stato interazione pulsanti AI
            PannelloAI.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 0);
            PannelloAI.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
            PannelloAI.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-500f, 0);
            PannelloAI.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(55, 50);
            PannelloAI.transform.GetChild(2).GetComponent<Button>().interactable = true;

            buttonStampa.gameObject.SetActive(true);
            }

    /// <summary>
    /// Resets the creation form to the first school and subject and an empty topic.
    /// </summary>
    void ApriScenaNuovaMappa() {
        dropdownScuolaCrea.value = 0;
        dropdownMateriaCrea.value = 0;
        argomentoMappa.text = "";
        ScenaMenu.SetActive(false);
        testoSelezionaMappaConcettuale.SetActive(true);
        anteprimaMappaSelezionata.SetActive(false);
        ScenaNuovaMappa.SetActive(true);
    }

    /// <summary>
    /// Resets every style dropdown to its first option before showing the style step.
    /// </summary>
    void ApriScenaStile() {
        dropdownOrientamento.value = 0;
        dropdownStileFoglio.value = 0;
        dropdownStileNodo.value = 0;
        dropdownColoreCollegamenti.value = 0;
        ScenaNuovaMappa.SetActive(false);
        ScenaStile.SetActive(true);
    }

    /// <summary>
    /// Trims the topic when editing ends, so the length check in ClickButtonAvanti and the saved
    /// title carry no outer spaces.
    /// </summary>
    public void OnEndEditInputFieldArgomentoMappa(){
        argomentoMappa.text = argomentoMappa.text.Trim();
    }

    /// <summary>
    /// Collapses double spaces and removes ';', as the link-label handler does for labels.
    /// </summary>
    public void OnValueChangedInputFieldArgomentoMappa(){
        argomentoMappa.text = argomentoMappa.text.Replace("  ", " ");
        argomentoMappa.text = argomentoMappa.text.Replace(";", "");
    }

    /// <summary>
    /// Rebinds the back popup's Save button: a POST when no map is being edited, otherwise a PATCH.
    /// The null test runs now, but the lambda reads mappaInModifica when clicked, so it overwrites
    /// whichever map is current at that moment.
    /// </summary>
    private void ImpostaListenerSalva(bool restaNellaMappa){
        Button btnSalva = PopUpModificaMappaIndietro.transform.GetChild(2).GetComponent<Button>();
        btnSalva.onClick.RemoveAllListeners();
        if(mappaInModifica == null) {
            btnSalva.onClick.AddListener(() => StartCoroutine(ClickButtonSalva(restaNellaMappa)));
        } else {
            btnSalva.onClick.AddListener(() => StartCoroutine(ClickButtonSovrascrivi(mappaInModifica, restaNellaMappa)));
        }
    }

    /// <summary>
    /// Sets the back popup's texts and buttons. Don't Save closes the editor and discards the map;
    /// Save is bound by ImpostaListenerSalva.
    /// </summary>
    private void ConfiguraPopUpIndietro() {
        PopUpModificaMappaIndietro.transform.GetChild(0).GetComponent<Text>().text = "Hai apportato delle modifiche \nalla mappa concettuale. \nSe non le salvi, andranno perse.";
        PopUpModificaMappaIndietro.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "Non salvare";
        PopUpModificaMappaIndietro.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = "Salva";
        ImpostaListenerSalva(false);
        Button btnNonSalvare = PopUpModificaMappaIndietro.transform.GetChild(1).GetComponent<Button>();
        btnNonSalvare.onClick.RemoveAllListeners();
        btnNonSalvare.onClick.AddListener(() => {
            bottoni.Play();
            StartCoroutine("ChiudiScenaModificaMappa");
        });
    }

    /// <summary>
    /// The menu popup's Save keeps the user in the editor by passing restaNellaMappa as true. Its
    /// Print button starts StampaDaPopUp by name.
    /// </summary>
    private void ConfiguraPopUpMenu() {
        Button btnSalva = PopUpMenu.transform.GetChild(1).GetComponent<Button>();
        btnSalva.onClick.RemoveAllListeners();
        if (mappaInModifica == null) {
            btnSalva.onClick.AddListener(() => StartCoroutine(ClickButtonSalva(true)));
        } else {
            btnSalva.onClick.AddListener(() => StartCoroutine(ClickButtonSovrascrivi(mappaInModifica, true)));
        }

        Button btnStampa = PopUpMenu.transform.GetChild(2).GetComponent<Button>();
        btnStampa.onClick.RemoveAllListeners();
        btnStampa.onClick.AddListener(() => StartCoroutine("StampaDaPopUp"));
    }

    /// <summary>
    /// Rebinds the menu popup's buttons to the current map before showing it.
    /// </summary>
    IEnumerator ApriPopUpStampa() {
        bottoni.Play();
        ConfiguraPopUpMenu();
        yield return MostraPopUpMenu();
    }
    /// <summary>
    /// Closes the menu popup and brings the editor back, then starts ClickButtonStampa by name.
    /// </summary>
    IEnumerator StampaDaPopUp() {
        Debug.Log("[Stampa] Pulsante Stampa del popup premuto.");
        eventi.enabled = false;
        yield return new WaitForSeconds(.05f);
        ChiudiPopUpStampa();
        eventi.enabled = true;
        StartCoroutine("ClickButtonStampa");
    }
    /// <summary>
    /// Stops panning, waits 0.3 s, clears the selection and the error message, then shows the
    /// dimmer and the popup.
    /// </summary>
    IEnumerator MostraPopUpMenu() {
        eventi.enabled = false;
        panCameraAttivo = false;
        yield return new WaitForSeconds(.3f);
        if(ElementoSelezionato != null){
            DeselezionaElemento();
        }
        MessaggioErrore.gameObject.SetActive(false);
        ScurisciSfondoUI.Attiva(true);
        PopUpMenu.SetActive(true);
        eventi.enabled = true;
    }
    /// <summary>
    /// Like MostraPopUpMenu, but it also hides the editor, which RipristinaScenaDopoPopUpModifica
    /// shows again.
    /// </summary>
    IEnumerator MostraPopUpModificaMappa() {
        eventi.enabled = false;
        panCameraAttivo = false;
        yield return new WaitForSeconds(.3f);

        if(ElementoSelezionato != null){
            DeselezionaElemento();
        }

        MessaggioErrore.gameObject.SetActive(false);
        ScenaModificaMappa.SetActive(false);
        ScurisciSfondoUI.Attiva(true);
        PopUpModificaMappaIndietro.SetActive(true);
        eventi.enabled = true;
    }


    /// <summary>
    /// Closes the menu popup and returns to the editor with panning on.
    /// </summary>
    void ChiudiPopUpStampa() {
        PopUpMenu.SetActive(false);
        ScenaModificaMappa.SetActive(true);
        ScurisciSfondoUI.Attiva(false);
        panCameraAttivo = true;
    }

    /// <summary>
    /// Brings the editor back after the back popup: hides both popups, shows the editor, resets the
    /// AI panel to its closed layout and resumes panning.
    /// </summary>
    void RipristinaScenaDopoPopUpModifica() {
        PopUpModificaMappaIndietro.SetActive(false);
        PopUpMenu.SetActive(false);
        ScenaModificaMappa.SetActive(true);
        PannelloAI.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 0);
        PannelloAI.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
        PannelloAI.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-500f, 0);
        PannelloAI.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(55, 50);
        PannelloAI.transform.GetChild(2).GetComponent<Button>().interactable = true;
        panCameraAttivo = true;
    }

    IEnumerator ApriPopUpModificaMappaIndietro() {
        ConfiguraPopUpIndietro();
        yield return MostraPopUpModificaMappa();
    }

    /// <summary>
    /// Sets the title and message and shows the notice over the dimmer. Panning stays off until
    /// WaitChiudi closes the notice.
    /// </summary>
    IEnumerator ApriPopUpNotifica(string titolo, string frase) {
        panCameraAttivo = false;
        PopUpNotifica.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = titolo;
        PopUpNotifica.transform.GetChild(1).GetComponent<Text>().text = frase;
        ScurisciSfondoUI.Attiva(true);
        PopUpNotifica.SetActive(true);
        yield return new WaitForSeconds(.05f);

    }
    #endregion
    /// <summary>
    /// Asks for confirmation, naming the map in orange, and binds the confirm button to delete this
    /// map and its list entry.
    /// </summary>
    public IEnumerator ApriPopupEliminaMappa(Mappa mappaScelta, GameObject Bottone){
        bottoni.Play();
        ScurisciSfondoUI.Attiva(true);
        PopUpOperazioneMappa.transform.GetChild(0).GetComponent<Text>().text = "<b>ATTENZIONE</b>\nSei sicuro di voler eliminare la mappa\n<color=#FF9203>" + mappaScelta.titolo + "</color>?";
        PopUpOperazioneMappa.SetActive(true);
        PopUpOperazioneMappa.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        PopUpOperazioneMappa.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(EliminaMappa(mappaScelta, Bottone)); });
        yield return new WaitForSeconds(.05f);
    }

    /// <summary>
    /// Reads the first six characters as RRGGBB hex with full alpha: "246EB9" gives (36, 110, 185,
    /// 255), the first link colour. The string needs at least six hex characters.
    /// </summary>
    Color HexToColor(string rgb){
        byte r = Convert.ToByte(int.Parse(rgb.Substring(0,2), NumberStyles.HexNumber));
        byte g = Convert.ToByte(int.Parse(rgb.Substring(2,2), NumberStyles.HexNumber));
        byte b = Convert.ToByte(int.Parse(rgb.Substring(4,2), NumberStyles.HexNumber));
        return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// Deletes a map on the service when the device reports a network. Without one, or if the
    /// request fails, it shows a connection notice. On success the entry is destroyed; at the end
    /// of the frame, once it is gone, the heading is hidden if the list is empty and the popup is
    /// closed through WaitChiudi.
    /// </summary>
    IEnumerator EliminaMappa(Mappa mappaScelta, GameObject goMappaScelta) {
        if (Application.internetReachability != NetworkReachability.NotReachable){
            Caricamento.SetActive(true);
            using (UnityWebRequest www = UnityWebRequest.Delete("https://api.example/ted/mappa/" + mappaScelta.id)) {
                www.SetRequestHeader("Content-Type", "application/json");
                www.SetRequestHeader("x-app-ted", "");
                www.SetRequestHeader("authorization", PlayerPrefs.GetString("token"));
                yield return www.SendWebRequest();
                if (www.result != UnityWebRequest.Result.Success){
                    PopUpOperazioneMappa.SetActive(false);
                    StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet.")); // C'è un errore di connessione
                }else{
                    Destroy(goMappaScelta);
                    yield return new WaitForEndOfFrame();
                    if(LeMieMappeTransform.childCount == 0){
                        testoLeMieMappe.SetActive(false);
                    }
                    StartCoroutine("WaitChiudi");
                    testoSelezionaMappaConcettuale.SetActive(true);
                    anteprimaMappaSelezionata.SetActive(false);
                }
            }
            Caricamento.SetActive(false);
        }else{
            PopUpOperazioneMappa.SetActive(false);
            StartCoroutine(ApriPopUpNotifica("Attenzione", "Assicurati di essere connesso a internet.")); // C'è un errore di connessione
        }
    }

    /// <summary>
    /// Shared close handler. After a short input pause it closes one popup in order of priority:
    /// the back popup, then the notice, the delete confirmation and the menu popup. The dimmer is
    /// removed only when none of them is still open.
    /// </summary>
    IEnumerator WaitChiudi() {
        bottoni.Play();
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        if (PopUpModificaMappaIndietro.activeSelf){
            RipristinaScenaDopoPopUpModifica();
        }
        else if(PopUpNotifica.activeSelf){
            PopUpNotifica.SetActive(false);
            // ApriPopUpNotifica turned panning off; the editor gets it back.
            panCameraAttivo = ScenaModificaMappa.activeSelf;
        }else if(PopUpOperazioneMappa.activeSelf){
           PopUpOperazioneMappa.SetActive(false);
        }else if(PopUpMenu.activeSelf){
            ChiudiPopUpStampa();
        }

        if(!PopUpModificaMappaIndietro.activeSelf && !PopUpNotifica.activeSelf && !PopUpOperazioneMappa.activeSelf && !PopUpMenu.activeSelf){
            ScurisciSfondoUI.Attiva(false);
        }
        
        eventi.enabled = true;
    }

    #region Toast
    /// <summary>
    /// Rewinds the toast clip to 0, so a new message restarts the animation even if one is already
    /// playing.
    /// </summary>
    private void MostraToast(string messaggio){
        Toast.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = messaggio;
        Toast["AnimazioneToast"].time = 0;
        Toast.Play();
    }
    #endregion
}
