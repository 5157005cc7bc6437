// The scene table's part for concept maps, QR codes and the learning-style questionnaire (the
// tools panel and the student popup of Interfaccia lead here).
using UnityStandIn;

public static partial class Scenes
{
    private const string MateriePrimaria = "Arte|Geografia|Geometria|Inglese|Italiano|Matematica|Scienze|Storia";

    static partial void RegisterMaps()
    {
        Engine.Register(
            new SceneSpec("MappeConcettuali", typeof(GestoreMappeConcettuali),
                // the menu: school and subject of the saved maps, the list, the selected map's preview
                "dropdownScuolaMenu @ ScenaMenu/0", "dropdownMateriaMenu @ ScenaMenu/1", "ButtonCreaMappa @ ScenaMenu/2",
                "testoLeMieMappe @ ScenaMenu/3", "LeMieMappeTransform @ ScenaMenu/4", "testoSelezionaMappaConcettuale @ ScenaMenu/5",
                "anteprimaMappaSelezionata @ ScenaMenu/6", "argomentoMappaSelezionata @ anteprimaMappaSelezionata/0",
                "apriMappaSelezionata @ anteprimaMappaSelezionata/1", "eliminaMappaSelezionata @ anteprimaMappaSelezionata/2",
                // a new map: topic, then its style. The school, subject and style dropdowns stay out of
                // these panels: their captions are read after the panels are hidden.
                "argomentoMappa @ ScenaNuovaMappa/0", "buttonAvanti @ ScenaNuovaMappa/1", "OrientamentoOrizzontaleAnteprima @ ScenaStile/0",
                "OrientamentoVerticaleAnteprima @ ScenaStile/1", "ButtonInizia @ ScenaStile/2",
                // the editor's tool buttons, hint bar and AI side panel. The sheet, nodes and links stay out
                // of it (in the world the camera shows): a reopened map is built while it is hidden.
                "MenuElementi @ ScenaModificaMappa/0", "ButtonToolsNodo @ ScenaModificaMappa/1", "ButtonToolsCollegamento @ ScenaModificaMappa/2",
                "ButtonModificaTestoCollegamenti @ ScenaModificaMappa/3", "Bottombar @ ScenaModificaMappa/4", "Suggerimenti @ Bottombar/0",
                "PannelloAI @ ScenaModificaMappa/5", "MessaggioErrore @ ScenaModificaMappa/6", "MessaggioSuggerimento @ ScenaModificaMappa/7",
                "buttonStampa @ TopBar/0",
                "Horizontal @ PopUpMenu/0", "ChiudiButton @ Horizontal/0",
                "dropdownScuolaMenu.options = Primaria|Secondaria", "dropdownScuolaCrea.options = Primaria|Secondaria",
                "dropdownMateriaMenu.options = " + MateriePrimaria, "dropdownMateriaCrea.options = " + MateriePrimaria,
                "dropdownOrientamento.options = Orizzontale|Verticale", "dropdownStileFoglio.options = Foglio1|Foglio2|Foglio3",
                "dropdownStileNodo.options = Nodo1|Nodo2|Nodo3", "dropdownColoreCollegamenti.options = Blu|Nero|Verde|Rosso",
                "dropdownScuolaMenu.captionText = @dropdownScuolaMenu/0", "dropdownMateriaMenu.captionText = @dropdownMateriaMenu/0",
                "dropdownScuolaCrea.captionText = @dropdownScuolaCrea/0", "dropdownMateriaCrea.captionText = @dropdownMateriaCrea/0",
                "dropdownOrientamento.captionText = @dropdownOrientamento/0", "dropdownStileFoglio.captionText = @dropdownStileFoglio/0",
                "dropdownStileNodo.captionText = @dropdownStileNodo/0", "dropdownColoreCollegamenti.captionText = @dropdownColoreCollegamenti/0",
                "ButtonIndietro.onClick = CambiaScenaIndietro", "dropdownOrientamento.onValueChanged = SetOrientamentoAnteprima",
                "dropdownStileFoglio.onValueChanged = SetStileFoglio", "dropdownStileNodo.onValueChanged = SetStileNodi",
                "dropdownColoreCollegamenti.onValueChanged = SetColoreCollegamenti",
                // the preview's link shows the first colour of the dropdown (Inizia reads it from there)
                "OrientamentoOrizzontaleAnteprima/0:Image.color = #246EB9", "OrientamentoVerticaleAnteprima/0:Image.color = #246EB9",
                // the error and hint bubbles carry their animations; the print camera draws on white
                "MessaggioErrore:Animation.enabled = true", "MessaggioSuggerimento:Animation.enabled = true",
                "CameraSave.backgroundColor = #FFFFFF",
                // references left empty in the inspector (the code tests them against null)
                "GestoreMappeConcettuali.ElementoSelezionato = null", "GestoreMappeConcettuali.Nodo1Collegamento = null",
                "GestoreMappeConcettuali.Nodo2Collegamento = null",
                "ScenaNuovaMappa.active = false", "ScenaStile.active = false", "ScenaModificaMappa.active = false", "TopBar.active = false",
                "Caricamento.active = false", "PopUpModificaMappaIndietro.active = false", "PopUpNotifica.active = false",
                "PopUpOperazioneMappa.active = false", "anteprimaMappaSelezionata.active = false", "testoLeMieMappe.active = false",
                "buttonStampa.active = false", "Bottombar.active = false", "SitobarVerticale.active = false", "SitobarOrizzontale.active = false",
                "ButtonModificaTestoCollegamenti.active = false", "OrientamentoVerticaleAnteprima.active = false",
                // a node: 400 x 300 from its top-left corner; 0 its text, 1 its glow, 2 edit text, 3 colours,
                // 4 the palette, 6 the resize handle at the bottom-right corner
                "PrefabNodo.sizeDelta = 400,300", "PrefabNodo.pivot = 0,1", "PrefabNodo:BoxCollider2D.size = 400,300",
                "PrefabNodo:BoxCollider2D.offset = 200,-150", "PrefabNodo:Nodo.gestoreMappeConcettuali = @GestoreMappeConcettuali",
                "PrefabNodo:Nodo.InputFieldNodo = @PrefabNodo/0", "PrefabNodo:Nodo.Illuminazione = @PrefabNodo/1",
                "PrefabNodo:Nodo.ModificaTestoNodoButton = @PrefabNodo/2", "PrefabNodo:Nodo.CambiaColoreSfondoButton = @PrefabNodo/3",
                "PrefabNodo:Nodo.PaletteColori = @PrefabNodo/4/0|@PrefabNodo/4/1|@PrefabNodo/4/2|@PrefabNodo/4/3|@PrefabNodo/4/4",
                "PrefabNodo:Nodo.RidimensionaNodoButton = @PrefabNodo/6", "PrefabNodo/0:TMP_InputField.placeholder = @PrefabNodo/0/0",
                "PrefabNodo/0:TMP_InputField.interactable = false", "PrefabNodo/1:Image.enabled = false",
                "PrefabNodo/4/0:Image.color = #FFFFFF", "PrefabNodo/4/1:Image.color = #FF9203", "PrefabNodo/4/2:Image.color = #72A98F",
                "PrefabNodo/4/3:Image.color = #246EB9", "PrefabNodo/4/4:Image.color = #EF233C",
                "PrefabNodo/6.localPosition = 400,-300", "PrefabNodo/6:BoxCollider2D.size = 60,60",
                "PrefabNodo/6:RidimensionaNodo.modificaTestoNodo = @PrefabNodo/2", "PrefabNodo/6:RidimensionaNodo.CambiaColoreSfondo = @PrefabNodo/3",
                "PrefabNodo/6:RidimensionaNodo.gestoreMappeConcettuali = @GestoreMappeConcettuali",
                // a link: a line, and its label (child 0) hidden until it has a text
                "PrefabCollegamento/0:InputField.interactable = false", "PrefabCollegamento/0.active = false",
                "PrefabNodo.prefab = true", "PrefabCollegamento.prefab = true", "PrefabMappaConcettuale.prefab = true"),
            new SceneSpec("CodiciQR", typeof(GestoreCodiciQR),
                "dropdownScuolaMenu @ ScenaListaCodiciQR/0", "dropdownMateriaMenu @ ScenaListaCodiciQR/1", "ButtonNuovoCodiceQR @ ScenaListaCodiciQR/2",
                "testoIMieiCodiciQr @ ScenaListaCodiciQR/3", "ContenitoreCodici @ ScenaListaCodiciQR/4",
                "campoTitolo @ ScenaNuovoCodiceQR/0", "campoLinkYoutube @ ScenaNuovoCodiceQR/1", "dropdownScuolaCrea @ ScenaNuovoCodiceQR/2",
                "dropdownMateriaCrea @ ScenaNuovoCodiceQR/3", "campoDescrizione @ ScenaNuovoCodiceQR/4", "ButtonSalva @ ScenaNuovoCodiceQR/5",
                "AnteprimaTitolo @ scenaAnteprima/0", "texture @ scenaAnteprima/1", "Descrizione1 @ scenaAnteprima/2",
                "Descrizione2 @ scenaAnteprima/3", "ButtonStampa @ scenaAnteprima/4", "buttonEliminaCodice @ scenaAnteprima/5",
                "dropdownScuolaMenu.options = Primaria|Secondaria", "dropdownScuolaCrea.options = Primaria|Secondaria",
                "dropdownMateriaMenu.options = " + MateriePrimaria, "dropdownMateriaCrea.options = " + MateriePrimaria,
                // the QR preview follows the YouTube link field: `link` and `campoLinkYoutube` are one field
                "link.active = false", "GestoreCodiciQR.link = @campoLinkYoutube", "GestoreCodiciQR.eventi = @EventSystem",
                "ButtonIndietro.onClick = CambiaScenaIndietro",
                "ScenaNuovoCodiceQR.active = false", "scenaAnteprima.active = false", "PopUpSalvaCodice.active = false",
                "PopUpEliminaCodice.active = false", "PopUpNotifica.active = false", "Caricamento.active = false",
                "testoIMieiCodiciQr.active = false", "ButtonStampa.active = false", "buttonEliminaCodice.active = false",
                "PrefabCodiceQR.prefab = true"),
            new SceneSpec("ValutazioneStileApprendimento", typeof(GestoreValutazioneStileApprendimento),
                "testoAlternativeDomande.length = 4",
                "titoloValutazione @ scenaValutazione/0", "testoNessunQuestionario @ scenaValutazione/1",
                "contentPercentualiValutazioni @ scenaValutazione/2", "testoPercentualiValutazione @ contentPercentualiValutazioni/0",
                "svolgiQuestionario @ scenaValutazione/3", "generaMaterialeDidattico @ scenaValutazione/4",
                // a question: counter (0), text in a scroll view (1), the four alternatives "0"-"3" (2), Avanti, Indietro
                "ScenaMostraDomande @ scenaQuestionario/0", "testoDomanda @ ScenaMostraDomande/1/0/0/0",
                "testoAlternativeDomande0 @ ScenaMostraDomande/2/0/0", "testoAlternativeDomande1 @ ScenaMostraDomande/2/1/0",
                "testoAlternativeDomande2 @ ScenaMostraDomande/2/2/0", "testoAlternativeDomande3 @ ScenaMostraDomande/2/3/0",
                "avantiDomandaButton @ ScenaMostraDomande/3", "indietroButton @ ScenaMostraDomande/4",
                "dropdownMateria @ scenaGeneraMaterialeDidattico/0", "dropdownDifficolta @ scenaGeneraMaterialeDidattico/1",
                "inputfieldArgomento @ scenaGeneraMaterialeDidattico/2", "generaRichiestaChatGPTButton @ scenaGeneraMaterialeDidattico/3",
                "testoCompilaICampi @ scenaGeneraMaterialeDidattico/4", "contentMaterialeDidattico @ scenaGeneraMaterialeDidattico/5",
                "testoMaterialeDidattico @ contentMaterialeDidattico/0",
                "testoAlternativeDomande0.text = Per niente", "testoAlternativeDomande1.text = Poco",
                "testoAlternativeDomande2.text = Abbastanza", "testoAlternativeDomande3.text = Molto",
                "dropdownMateria.options = Arte|Geografia|Geometria|Francese|Inglese|Italiano|Matematica|Scienze|Spagnolo|Storia",
                "dropdownDifficolta.options = Facile|Media|Difficile",
                "scenaQuestionario.active = false", "scenaGeneraMaterialeDidattico.active = false", "PopUpAnnullaConferma.active = false",
                "PopUpPin.active = false", "PopUpRiprova.active = false", "contentPercentualiValutazioni.active = false",
                "contentMaterialeDidattico.active = false", "caricamento.active = false"));
    }
}
