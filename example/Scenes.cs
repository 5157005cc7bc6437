// The scene table: what each scene of the app holds that the scripts alone don't say. Each scene
// names its manager; the lines say where an object sits in the scene's hierarchy ("A @ B/1"),
// which objects start hidden, inspector values, dropdown options and clip lengths. A scene whose
// scripts are not in the build yet has no manager: it loads, empty.
using System.Linq;
using UnityEngine;
using UnityStandIn;

public static partial class Scenes
{
    // The scenes of each later part, in a file of its own (Scenes.<Part>.cs).
    static partial void RegisterWordTools();
    /// <summary>
    /// A partial method with no body here and a void return, as C# requires of one that may be left
    /// without an implementation. If no declaration of Scenes gives it a body, C# drops the call to
    /// it at the end of Register, so no scenes get registered for that part and no error is raised.
    /// The same holds for each registrar declared beside it.
    /// </summary>
    static partial void RegisterReadingTools();
    static partial void RegisterLanguage();
    static partial void RegisterSubjectExercises();
    /// <summary>
    /// Its body, in Scenes.Worksheets.cs, makes one Engine.Register call of its own for five
    /// scenes: SchedeDidattiche, Scheda, DisciplineScolasticheSfida, SchedeDidatticheSfida and
    /// SchedaSfida. Scheda's lines are built by chaining Quesito, SceltaSingola and Collegamenti,
    /// one call per question type. For example, Collegamenti("CTT42", 2) expands its right column
    /// to #{0..1} and renames those two toggles 5 and 6. Squadra("ScenaQuesitiRosso", "Rossi")
    /// wires the four answer buttons to rispostaRossi and names them 1 to 4.
    /// </summary>
    static partial void RegisterWorksheets();
    static partial void RegisterMaps();
    static partial void RegisterCalculationGames();

    /// <summary>
    /// The lines of the Accesso scene, kept in a field so that the same array serves whichever
    /// manager type Register picks for that scene. The forgotten-password button gets three onClick
    /// lines, and all three are needed. The login page is hidden, and both pagineReset and its
    /// child paginaRichiediReset are shown, because each of those two starts with active = false.
    /// Without either SetActive true, the request page would stay invisible.
    /// "stepRegistrazione.length = 4" sizes the array that the four {0..3} lines after it fill.
    /// </summary>
    private static readonly string[] accesso =
    {
        "popUpContattaci.active = false", "paginaRichiediReset.active = false", "paginaResetCompletato.active = false",
        "caricamento.active = false", "passwordSignIn.contentType = Password", "passReg.contentType = Password",
        "imageScheda.anim AnimazioneScheda = 3.5", "CaricamentoSfondo.anim CaricamentoSfondo = 0.5",
        // The login page; its "forgotten password" button opens the reset page, which sends the request.
        "emailSignIn @ paginaLogin/0", "passwordSignIn @ paginaLogin/1", "occhioPasswordSignIn @ paginaLogin/2",
        "toggleMemorizzaCredenziali @ paginaLogin/3", "buttonAccedi @ paginaLogin/4", "buttonPasswordDimenticata @ paginaLogin/5",
        "paginaRichiediReset @ pagineReset/0", "paginaResetCompletato @ pagineReset/1", "pagineReset.active = false",
        "emailRichiediReset @ paginaRichiediReset/0", "buttonInviaRichiestaReset @ paginaRichiediReset/1",
        "buttonIndietroRichiediReset @ paginaRichiediReset/2",
        "buttonPasswordDimenticata:Button.onClick = @paginaLogin SetActive false",
        "buttonPasswordDimenticata:Button.onClick = @pagineReset SetActive true",
        "buttonPasswordDimenticata:Button.onClick = @paginaRichiediReset SetActive true",
        "buttonInviaRichiestaReset:Button.onClick = StartCoroutine RichiediReset",
        // The registration's steps, each on a page of its own, all hidden.
        "stepRegistrazione.length = 4", "stepRegistrazione{0..3} @ pagineRegistrazione/{i}", "stepRegistrazione{0..3}.active = false",
        "pagineRegistrazione.active = false", "nomeReg @ stepRegistrazione0/0", "cognomeReg @ stepRegistrazione0/1",
        "emailReg @ stepRegistrazione1/0", "passReg @ stepRegistrazione1/1", "occhioPassReg @ stepRegistrazione1/2",
        "buttonIndietroRegistrazione @ pagineRegistrazione/4",
    };

    /// <summary>What every timed game's scene holds besides its own lines: the results post's
    /// retry popup and loading overlay start hidden, the hint button calls AttivaSuggerimento,
    /// and the hidden exit (child 0 of the dimmer) leads back to the settings screen.</summary>
    private static string[] Game(string settings, params string[] lines) => lines.Concat(new[]
    {
        "popUpRiprova.active = false", "caricamento.active = false", "animazioneSuggerimento:Button.onClick = AttivaSuggerimento",
        "scurisci/#0:ComandoNascosto.enabled = true", "scurisci/#0.name = " + settings,
    }).ToArray();

    /// <summary>
    /// Builds the whole scene table in two stages. The first stage is a single Engine.Register call
    /// with the base scenes. The second stage calls the part registrars one after another, each
    /// adding its own scenes. Register should run once: nothing here guards against running it
    /// twice, which would hand Engine every scene again.
    /// </summary>
    public static void Register()
    {
        // Each SceneSpec takes a scene name, its manager type and then its lines, either as
        // separate arguments or as one array. The Accesso manager is chosen by Device.Platform
        // once, when this call runs: GestoreAccessoIOS on IPhonePlayer, GestoreAccesso anywhere
        // else. The four timed games wrap their lines in Game, which appends the five shared lines
        // after the game's own. For example, Game("FunzioneEsecutiva", ...) ends Ninja's list with
        // "scurisci/#0.name = FunzioneEsecutiva", the exit back to the settings scene registered
        // just before them. The Snowman and Sweets step ranges differ in size per step. Snowman
        // has 20, 28, 40 and 57 children, and every per-step line must repeat the same range for
        // that step.
        Engine.Register(
            new SceneSpec("Accesso", Device.Platform == RuntimePlatform.IPhonePlayer ? typeof(GestoreAccessoIOS) : typeof(GestoreAccesso), accesso),
            new SceneSpec("Interfaccia", typeof(GestoreInterfaccia),
                "pannelloStudentiButton @ pannelli/0", "pannelloToolsButton @ pannelli/1", "pannelloSfideButton @ pannelli/2",
                "contentStudenti @ scenaStudenti/0/0/0", "nuovoStudenteButton @ contentStudenti/0",
                "contentClassi @ scenaSfide/1/0/0/0", "nuovaClasseButton @ contentClassi/0", "nuovaClasseButton.name = Nuova classe",
                "codiciQRButton @ scenaTools/0", "mappeConcettualiButton @ scenaTools/1",
                "modificaStudenteButton @ popUpStudenteSelezionato/4", "eliminaStudenteButton @ popUpStudenteSelezionato/5",
                "valutaStileDiApprendimentoButton @ popUpStudenteSelezionato/6",
                "modificaClasseButton @ popUpClasseSelezionata/2", "eliminaClasseButton @ popUpClasseSelezionata/3",
                "iniziaSfidaButton @ popUpClasseSelezionata/4",
                "titoloScenaCreaModificaStudente @ scenaCreaModificaStudente/0", "campoNome @ scenaCreaModificaStudente/1",
                "campoCognome @ scenaCreaModificaStudente/2", "campoSesso @ scenaCreaModificaStudente/3",
                "campoDataDiNascita @ scenaCreaModificaStudente/4", "confermaCreaModificaStudenteButton @ scenaCreaModificaStudente/5",
                "titoloScenaCreaModificaClasse @ scenaCreaClasse/0", "campoScuola @ scenaCreaClasse/1", "campoAnno @ scenaCreaClasse/2",
                "campoSezione @ scenaCreaClasse/3", "campoOrdinamento @ scenaCreaClasse/4", "contentStudentiNuovaClasse @ scenaCreaClasse/5/0/0/0",
                "confermaClasseButton @ scenaCreaClasse/6", "confermaSquadreButton @ scenaCreaSquadre/3",
                "primariaButton.name = Primaria", "secondariaButton.name = Secondaria",
                "campoSesso.options = -|Maschio|Femmina", "campoAnno.options = -|I|II|III|IV|V", "campoOrdinamento.options = -|Primaria|Secondaria",
                "campoDataDiNascita.characterLimit = 10", "pannelloStudentiButton.interactable = false",
                "scenaTools.active = false", "scenaSfide.active = false", "scenaCreaModificaStudente.active = false",
                "scenaCreaClasse.active = false", "scenaCreaSquadre.active = false", "popUpEliminazioneRimozione.active = false",
                "popUpStudenteSelezionato.active = false", "popUpClasseSelezionata.active = false", "popUpProfilo.active = false",
                "popUpOrdina.active = false", "caricamentoEDUard.active = false", "indietroButton.active = false",
                "assegnazioneCasualeButton.active = false", "Primaria.active = false", "Secondaria.active = false",
                "pannelloStudentiButton.anim AnimazioneBottoniPannello = 0.3",
                "PrefabStudente/2:Image.enabled = false", "PrefabClasse/2:Image.enabled = false",
                "PrefabClasse/1/4/0:Text.text = 1",
                "PrefabStudente.prefab = true", "PrefabStudenteSquadra.prefab = true", "PrefabClasse.prefab = true"),
            new SceneSpec("DisciplineScolastiche", typeof(GestoreDisciplineScolastiche),
                "pannelloArteButton @ pannelli/0", "scenaArte @ scene/0", "pannelloGeografiaButton @ pannelli/1",
                "scenaGeografia @ scene/1", "pannelloItalianoButton @ pannelli/2", "scenaItaliano @ scene/2",
                "pannelloFranceseButton @ pannelli/3", "scenaFrancese @ scene/3", "pannelloGeometriaButton @ pannelli/4",
                "scenaGeometria @ scene/4", "pannelloSpagnoloButton @ pannelli/5", "scenaSpagnolo @ scene/5",
                "pannelloIngleseButton @ pannelli/6", "scenaInglese @ scene/6", "pannelloMatematicaButton @ pannelli/7",
                "scenaMatematica @ scene/7", "pannelloScienzeButton @ pannelli/8", "scenaScienze @ scene/8",
                "pannelloStoriaButton @ pannelli/9", "scenaStoria @ scene/9", "RiconosciLeOpereDarte @ scenaArte/1/0/0/0/0",
                "PixelArtButton @ scenaArte/1/0/0/0/1", "EsprimersiEComunicareButton @ scenaArte/1/0/0/0/2",
                "RiconosciITerritoriButton @ scenaGeografia/1/0/0/0/0", "OrientamentoButton @ scenaGeografia/1/0/0/0/1",
                "CantastorieButton @ scenaItaliano/1/0/0/0/0", "EpicaButton @ scenaItaliano/1/0/0/0/1",
                "letteraturaButton @ scenaItaliano/1/0/0/0/2", "analisiLinguisticaButton @ scenaItaliano/1/0/0/0/3",
                "LectureParlerButton @ scenaFrancese/1/0/0/0/0", "RiconosciLeFigureButton @ scenaGeometria/1/0/0/0/0",
                "LecturaHablarButton @ scenaSpagnolo/1/0/0/0/0", "ReadingSpeakingButton @ scenaInglese/1/0/0/0/0",
                "numeriButton @ scenaMatematica/1/0/0/0/0", "riordinaLaSequenzaButton @ scenaMatematica/1/0/0/0/1",
                "ClassificaGliAnimaliButton @ scenaScienze/1/0/0/0/0", "LaLineaDelTempoButton @ scenaStoria/1/0/0/0/0",
                "RiordinaLeFotoButton @ scenaStoria/1/0/0/0/1", "RiconosciLeOpereDarte/#2/#0:Text.text = 1",
                "RiconosciLeOpereDarte/#3/#0:Text.text = 2", "PixelArtButton/#2/#0:Text.text = 1",
                "EsprimersiEComunicareButton/#2/#0:Text.text = 1", "RiconosciITerritoriButton/#2/#0:Text.text = 1",
                "RiconosciITerritoriButton/#3/#0:Text.text = 2", "OrientamentoButton/#2/#0:Text.text = 1",
                "CantastorieButton/#2/#0:Text.text = 1", "EpicaButton/#2/#0:Text.text = 2", "letteraturaButton/#2/#0:Text.text = 2",
                "analisiLinguisticaButton/#2/#0:Text.text = 1", "analisiLinguisticaButton/#3/#0:Text.text = 2",
                "LectureParlerButton/#2/#0:Text.text = 2", "RiconosciLeFigureButton/#2/#0:Text.text = 1",
                "LecturaHablarButton/#2/#0:Text.text = 2", "ReadingSpeakingButton/#2/#0:Text.text = 1",
                "ReadingSpeakingButton/#3/#0:Text.text = 2", "numeriButton/#2/#0:Text.text = 1",
                "riordinaLaSequenzaButton/#2/#0:Text.text = 1", "riordinaLaSequenzaButton/#3/#0:Text.text = 2",
                "ClassificaGliAnimaliButton/#2/#0:Text.text = 1", "LaLineaDelTempoButton/#2/#0:Text.text = 1",
                "LaLineaDelTempoButton/#3/#0:Text.text = 2", "RiordinaLeFotoButton/#2/#0:Text.text = 1",
                "pannelloArteButton.interactable = false", "caricamento.active = false", "scenaGeografia.active = false",
                "scenaItaliano.active = false", "scenaFrancese.active = false", "scenaGeometria.active = false",
                "scenaSpagnolo.active = false", "scenaInglese.active = false", "scenaMatematica.active = false",
                "scenaScienze.active = false", "scenaStoria.active = false", "pannelloArteButton.anim AnimazioneBottoniPannello = 0.3",
                "primariaButton.name = Primaria", "secondariaButton.name = Secondaria", "pannelloArteButton.name = Arte",
                "pannelloGeografiaButton.name = Geografia", "pannelloItalianoButton.name = Italiano",
                "pannelloFranceseButton.name = Francese", "pannelloGeometriaButton.name = Geometria",
                "pannelloSpagnoloButton.name = Spagnolo", "pannelloIngleseButton.name = Inglese",
                "pannelloMatematicaButton.name = Matematica", "pannelloScienzeButton.name = Scienze", "pannelloStoriaButton.name = Storia",
                "scenaArte.name = ScenaArte", "scenaGeografia.name = ScenaGeografia", "scenaItaliano.name = ScenaItaliano",
                "scenaFrancese.name = ScenaFrancese", "scenaGeometria.name = ScenaGeometria", "scenaSpagnolo.name = ScenaSpagnolo",
                "scenaInglese.name = ScenaInglese", "scenaMatematica.name = ScenaMatematica", "scenaScienze.name = ScenaScienze",
                "scenaStoria.name = ScenaStoria"),
            new SceneSpec("AbilitàStrumentali", typeof(GestoreAbilitàStrumentali),
                "pannelloLetturaButton @ pannelli/0", "pannelloScritturaButton @ pannelli/1", "pannelloCalcoloButton @ pannelli/2",
                "pannelloProblemSolvingButton @ pannelli/3", "pannelloMetacognizioneButton @ pannelli/4", "pannelloAutonomieButton @ pannelli/5",
                "pannelloFunzioniEsecutiveButton @ pannelli/6", "pannelloRiassuntoButton @ pannelli/7",
                "scenaLettura @ scene/0", "scenaScrittura @ scene/1", "scenaCalcolo @ scene/2", "scenaProblemSolving @ scene/3",
                "scenaMetacognizione @ scene/4", "scenaAutonomie @ scene/5", "scenaFunzioniEsecutive @ scene/6", "scenaRiassunto @ scene/7",
                "tachistoscopioButton @ scenaLettura/0", "comprensioneButton @ scenaLettura/1", "readerButton @ scenaLettura/2",
                "impiccatoButton @ scenaScrittura/0", "scribisButton @ scenaScrittura/1", "sentenceCorrector @ scenaScrittura/2",
                "preverbaleButton @ scenaCalcolo/0", "countingButton @ scenaCalcolo/1", "carsButton @ scenaProblemSolving/0",
                "riordinaButton @ scenaAutonomie/0", "memoriaDiLavoroButton @ scenaFunzioniEsecutive/0", "attenzioneButton @ scenaFunzioniEsecutive/1",
                "pannelloLetturaButton.interactable = false", "caricamento.active = false", "scenaScrittura.active = false",
                "scenaCalcolo.active = false", "scenaProblemSolving.active = false", "scenaMetacognizione.active = false",
                "scenaAutonomie.active = false", "scenaFunzioniEsecutive.active = false", "scenaRiassunto.active = false",
                "pannelloLetturaButton.anim AnimazioneBottoniPannello = 0.3",
                "pannelloLetturaButton.name = Lettura", "pannelloScritturaButton.name = Scrittura", "pannelloCalcoloButton.name = Calcolo",
                "pannelloProblemSolvingButton.name = ProblemSolving", "pannelloMetacognizioneButton.name = Metacognizione",
                "pannelloAutonomieButton.name = Autonomie", "pannelloFunzioniEsecutiveButton.name = FunzioniEsecutive",
                "pannelloRiassuntoButton.name = Riassunto", "scenaLettura.name = ScenaLettura", "scenaScrittura.name = ScenaScrittura",
                "scenaCalcolo.name = ScenaCalcolo", "scenaProblemSolving.name = ScenaProblemSolving", "scenaMetacognizione.name = ScenaMetacognizione",
                "scenaAutonomie.name = ScenaAutonomie", "scenaFunzioniEsecutive.name = ScenaFunzioniEsecutive", "scenaRiassunto.name = ScenaRiassunto"),
            new SceneSpec("FunzioneEsecutiva", typeof(GestoreFunzioneEsecutiva),
                "dropdownLunghezzaDellaSequenza @ lunghezzaDellaSequenza/1", "dropDownSuggerimento.options = No|Sì", "valoreNumeroDiEsercizi.text = 5", "valoreNumeroDiEsercizi.contentType = IntegerNumber",
                "valoreNumeroDiEsercizi.characterLimit = 3", "PopUp.active = false", "popUpGesture.active = false",
                "numeroDiEserciziPiù.onClick = CambiaNumeroDiEsercizi", "numeroDiEserciziMeno.onClick = CambiaNumeroDiEsercizi",
                "valoreNumeroDiEsercizi.onEndEdit = CambiaNumeroDiEsercizi", "numeroDiEserciziPiù.name = Più", "numeroDiEserciziMeno.name = Meno"),
            new SceneSpec("Ninja", typeof(GestoreNinja), Game("FunzioneEsecutiva",
                "rocce.length = 12", "rocce{0..9}.position = grid -6,-2 3,2.5 5", "rocce{0..9}.active = false",
                "rocce{0..9}:CircleCollider2D.enabled = false", "rocce10.position = -8.5,-3.5", "rocce11.position = 8.5,-3.5",
                "rocciaSupporto.position = -8.5,-3.5", "ninja.position = -8.5,-2.85", "rocce10:SpriteRenderer.sprite = RisorsaSx",
                "rocce11:SpriteRenderer.sprite = RisorsaDx", "rocciaSupporto:SpriteRenderer.sprite = RisorsaSx",
                "ninja:Ninja.gestore = @GestoreNinja", "ramen.active = false")),
            new SceneSpec("Plane", typeof(GestorePlane), Game("FunzioneEsecutiva",
                "bottoni.length = 9", "bottoni{0..8}.active = false", "bottoni{1..8}:BoxCollider2D.enabled = false",
                "bottoni0/#0:SpriteRenderer.sprite = Striscione", "bottoni{1..8}/#0:SpriteRenderer.sprite = Casa",
                "mongolfiera.position = 0,7")),
            new SceneSpec("Snowman", typeof(GestoreSnowman), Game("FunzioneEsecutiva",
                "step.length = 4", "step{0..3}.active = false", "coperchio.position = 7.08,-2", "freccia.active = false",
                "step0/#{0..19}.position = grid -8,3 1.6,-1.6 7", "step1/#{0..27}.position = grid -8,3.5 1.6,-1.6 7",
                "step2/#{0..39}.position = grid -8.3,3.6 1.3,-1.3 9", "step3/#{0..56}.position = grid -8.5,3.8 1.1,-1.1 10",
                "step0/#{0..19}:Robot.gestore = @GestoreSnowman", "step1/#{0..27}:Robot.gestore = @GestoreSnowman",
                "step2/#{0..39}:Robot.gestore = @GestoreSnowman", "step3/#{0..56}:Robot.gestore = @GestoreSnowman",
                "step0/#{0..19}:Robot.coperchio = @coperchio", "step1/#{0..27}:Robot.coperchio = @coperchio",
                "step2/#{0..39}:Robot.coperchio = @coperchio", "step3/#{0..56}:Robot.coperchio = @coperchio",
                "step0/#{0..19}:Robot.freccia = @freccia", "step1/#{0..27}:Robot.freccia = @freccia",
                "step2/#{0..39}:Robot.freccia = @freccia", "step3/#{0..56}:Robot.freccia = @freccia",
                "step0/#{0..19}:SpriteRenderer.sprite = Toys0", "step1/#{0..27}:SpriteRenderer.sprite = Toys0",
                "step2/#{0..39}:SpriteRenderer.sprite = Toys0", "step3/#{0..56}:SpriteRenderer.sprite = Toys0",
                "step0/#{0..19}:BoxCollider2D.enabled = false", "step1/#{0..27}:BoxCollider2D.enabled = false",
                "step2/#{0..39}:BoxCollider2D.enabled = false", "step3/#{0..56}:BoxCollider2D.enabled = false",
                "coperchio/#0:SpriteRenderer.enabled = false")),
            new SceneSpec("Sweets", typeof(GestoreSweets), Game("FunzioneEsecutiva",
                "step.length = 4", "caramelle.length = 13", "step{0..3}.active = false", "bambino.position = 5.5,0",
                "blur.active = false", "freccia.active = false",
                "step0/#{0..24}.position = grid -8,3.5 1.6,-1.6 5", "step1/#{0..31}.position = grid -8,3.5 1.3,-1.5 8",
                "step2/#{0..49}.position = grid -8.3,3.6 1.1,-1.3 10", "step3/#{0..69}.position = grid -8.5,3.8 1.05,-1.1 10",
                "step0/#{0..24}:Caramella.gestore = @GestoreSweets", "step1/#{0..31}:Caramella.gestore = @GestoreSweets",
                "step2/#{0..49}:Caramella.gestore = @GestoreSweets", "step3/#{0..69}:Caramella.gestore = @GestoreSweets",
                "step0/#{0..24}:Caramella.bambino = @bambino", "step1/#{0..31}:Caramella.bambino = @bambino",
                "step2/#{0..49}:Caramella.bambino = @bambino", "step3/#{0..69}:Caramella.bambino = @bambino",
                "step0/#{0..24}:Caramella.freccia = @freccia", "step1/#{0..31}:Caramella.freccia = @freccia",
                "step2/#{0..49}:Caramella.freccia = @freccia", "step3/#{0..69}:Caramella.freccia = @freccia",
                "satellite.position = 7.5,3", "satellite:SatelliteDetector.target = @bambino/#0",
                "satellite:SatelliteDetector.step = @step0|@step1|@step2|@step3")));
        // The part registrars run after the base scenes, in this fixed order. Each one contributes
        // through its own Engine.Register call, as RegisterWorksheets does.
        RegisterWordTools();
        RegisterReadingTools();
        RegisterLanguage();
        RegisterSubjectExercises();
        RegisterWorksheets();
        RegisterMaps();
        // Last in the chain. Once it returns, Engine has been given the base scenes above plus
        // whatever each implemented registrar added.
        RegisterCalculationGames();
    }
}
