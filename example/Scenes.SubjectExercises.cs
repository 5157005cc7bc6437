// The scene table of the subject exercises reached from DisciplineScolastiche: each settings screen
// ("…Parametri") and its game. The games are 2D worlds: the lines give the places of the objects
// the pupil drags or taps, their colliders, the inspector references of the draggable pieces, the
// sprite lists whose names the code reads, and what starts hidden. OrientamentoParametri and
// EsploraLaBiologiaParametri are here; their games ("Orientamento", "EsploraLaBiologia") have no
// manager in src/ and are not in the table, so their start button loads nothing, as Unity does for
// a scene missing from the build.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>
    /// The two colours Picker gives a choice's button: Arancione while the choice's index is below
    /// the selected count, Blu from there on. A count equal to the list's length turns every button
    /// orange, and a count of 0 turns every one blue.
    /// </summary>
    private const string Arancione = "#FF9203", Blu = "#12355B";

    /// <summary>
    /// Twenty regions, read by position both by the picker page popupTerritori/#1/#0 and by the
    /// italia map, so child j of each carries regioni[j] as its name. On the map, colliders of 1.5
    /// by 1 on steps of 2.2 by 1.6 leave gaps of 0.7 and 0.6. Both are wider than the 0.3 diameter
    /// of the pin's tip, whose radius is 0.15.
    /// </summary>
    private static readonly string[] regioni =
    {
        "Abruzzo", "Basilicata", "Calabria", "Campania", "Emilia-Romagna", "Friuli-Venezia Giulia", "Lazio", "Liguria",
        "Lombardia", "Marche", "Molise", "Piemonte", "Puglia", "Sardegna", "Sicilia", "Toscana", "Trentino-Alto Adige",
        "Umbria", "Valle D'Aosta", "Veneto",
    };

    /// <summary>
    /// Forty-two nations for picker page popupTerritori/#2/#0 and for the nazioniEuropee map, again
    /// matched by index, so adding a name adds a button and a map child at the same position.
    /// Colliders of 1.4 by 0.8 on steps of 2 by 1.3 leave gaps of 0.6 and 0.5, still wider than the
    /// pin tip's 0.3.
    /// </summary>
    private static readonly string[] nazioni =
    {
        "Albania", "Armenia", "Austria", "Azerbaijan", "Belgio", "Bielorussia", "Bosnia", "Bulgaria", "Corsica", "Croazia",
        "Danimarca", "Estonia", "Finlandia", "Francia", "Georgia", "Germania", "Grecia", "Irlanda", "Islanda", "Italia",
        "Kosovo", "Lettonia", "Lituania", "Lussemburgo", "Macedonia", "Moldavia", "Montenegro", "Norvegia", "Paesi Bassi",
        "Polonia", "Portogallo", "Regno Unito", "Repubblica Ceca", "Romania", "Russia", "Serbia", "Slovenia", "Spagna",
        "Svezia", "Svizzera", "Ucraina", "Ungheria",
    };

    /// <summary>
    /// Seven continents for the third picker page and the continenti map; their 2.5 by 2 colliders
    /// on steps of 3.5 by 3 leave gaps of 1 unit both ways.
    /// </summary>
    private static readonly string[] continenti =
        { "Africa", "America del nord", "America del sud", "Antartide", "Asia", "Europa", "Oceania" };

    /// <summary>The lines of a settings screen: the text and gesture popups start hidden, the gesture
    /// video sits in its popup, the hint dropdown offers No|Sì, and the count field and its Più/Meno
    /// buttons call the count handler (which tells them apart by the names Più and Meno).</summary>
    private static string[] Settings(string field, string meno, string più, string handler, string start, params string[] lines) =>
        new[]
        {
            "PopUp.active = false", "popUpGesture.active = false", "video @ popUpGesture/1", "dropDownSuggerimento.options = No|Sì",
            field + ".text = " + start, field + ".contentType = IntegerNumber", field + ".characterLimit = 2",
            field + ".onEndEdit = " + handler, più + ".onClick = " + handler, meno + ".onClick = " + handler,
        }.Concat(lines).Concat(new[] { più + ".name = Più", meno + ".name = Meno" }).ToArray();

    /// <summary>The hidden exit of a game (child 0 of the dimmer) leads back to its settings screen.</summary>
    private static string[] Exit(string settings) =>
        new[] { "scurisci/#0:ComandoNascosto.enabled = true", "scurisci/#0.name = " + settings };

    /// <summary>A picker popup page: one button per choice (child 1 its colour, child 2 its name),
    /// the first <paramref name="selected"/> orange and the rest blue, each named after its choice.</summary>
    private static IEnumerable<string> Picker(string group, string handler, string[] names, int selected) =>
        names.SelectMany((n, j) => new[]
        {
            $"{group}/#{j}:Button.onClick = {handler}", $"{group}/#{j}/#1:Image.color = {(j < selected ? Arancione : Blu)}",
            $"{group}/#{j}/#2:Text.text = {n}",
        }).Concat(names.Select((n, j) => $"{group}/#{j}.name = {n}"));

    /// <summary>A map of territories: one child per name, in a grid with gaps wider than the pin's tip.</summary>
    private static IEnumerable<string> Mappa(string map, string[] names, float x0, float y0, float dx, float dy, int cols, string size) =>
        new[]
        {
            $"{map}/#{{0..{names.Length - 1}}}.position = grid {F(x0)},{F(y0)} {F(dx)},{F(dy)} {cols}",
            $"{map}/#{{0..{names.Length - 1}}}:PolygonCollider2D.size = {size}",
            $"{map}/#{{0..{names.Length - 1}}}:SpriteRenderer.sprite = Escluso", $"{map}/#{{0..{names.Length - 1}}}:SpriteRenderer.enabled = false",
            $"{map}/#{{0..{names.Length - 1}}}/#0:SpriteRenderer.sprite = Evidenziato", $"{map}/#{{0..{names.Length - 1}}}/#0:SpriteRenderer.enabled = false",
        }.Concat(names.Select((n, j) => $"{map}/#{j}.name = {n}"));

    /// <summary>
    /// Writes a number with the invariant culture, so the decimal mark is always a dot: 3.2f gives
    /// "3.2" and never "3,2", which would clash with the comma that separates the two coordinates
    /// in a grid line. PixelArt's row offsets pass through it as well; for Quadro row r = 3 it
    /// gives 4 - 0.5 × 3 = "2.5".
    /// </summary>
    private static string F(float f) => f.ToString(System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Builds every line list when called and hands all the specs to a single Engine.Register, with
    /// each game's spec right after its settings screen's. Where a game's lines end in Exit, the
    /// string passed repeats the settings scene's name, so renaming a settings scene means changing
    /// both strings. Indexed names are bound in loops: in LaLineaDelTempo, for i = 2, caselle2 is
    /// lineaDelTempo/2, date2 is its child 2 and cards2 is mazzo/2. That card's title, image and
    /// description are its children 0, 1 and 2.
    /// </summary>
    static partial void RegisterSubjectExercises()
    {
        // Settings starts each count field at 5 (6 for the artworks) with a two-character limit,
        // so at most 99 can be typed. It appends the Più/Meno renames after the caller's extra
        // lines, so those lines can still use the first names. Each Picker count matches its
        // screen's opening summary. Figures and the first epoch list pass 3, so only the three
        // choices shown in buttonFigure or buttonEpoca start orange. The second list on page k,
        // with 2, 5 or 10 names for k = 1, 2, 3, passes 0 and starts all blue. Territories pass
        // the full length, matching Tutte.
        Engine.Register(
            new SceneSpec("ClassificaGliAnimaliParametri", typeof(GestoreClassificaGliAnimaliParametri),
                Settings("valoreNumeroDiEsercizi", "numeroDiEserciziMeno", "numeroDiEserciziPiù", "CambiaNumeroDiEsercizi", "5",
                    "dropDownClassificazione.options = Vertebrati - Invertebrati|Polmoni - Branchie|Mammiferi - Ovipari")),
            new SceneSpec("ClassificaGliAnimali", typeof(GestoreClassificaGliAnimali), new[]
            {
                "popUpRiprova.active = false", "caricamento.active = false", "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "GestoreClassificaGliAnimali.animali = VPMCane,VPMDelfino,VPOAquila,VPOCoccodrillo,VBOTrota,IBOPolpo,IBOGranchio,IPOLumaca",
                "GestoreClassificaGliAnimali.listaNuvolette = Vertebrato,Invertebrato,Polmoni,Branchie,Mammifero,Oviparo",
                "testo1 @ scatolaSx/0", "testo2 @ scatolaDx/0",
                "scatolaSx.position = -6.3,-1.5", "scatolaDx.position = 6.3,-1.5", "scatolaSx:SpriteRenderer.sprite = Scatola",
                "scatolaDx:SpriteRenderer.sprite = Scatola", "nuvoletta.position = 2.5,3",
                "animale.position = 0,1", "animale:CircleCollider2D.radius = 1", "animale:CircleCollider2D.enabled = false",
                "animale:TrailRenderer.enabled = false", "animale:Animale.gestore = @GestoreClassificaGliAnimali",
                "animale:Animale.scatolaSx = @scatolaSx", "animale:Animale.scatolaDx = @scatolaDx", "animale:Animale.nuvoletta = @nuvoletta",
                "animale:Animale.animazioneSuggerimento = @animazioneSuggerimento", "animale:Animale.enabled = false",
            }.Concat(Exit("ClassificaGliAnimaliParametri")).ToArray()),

            new SceneSpec("EsprimersiEComunicareParametri", typeof(GestoreEsprimersiEComunicareParametri),
                Settings("valoreNumeroDiEsercizi", "numeroDiEserciziMeno", "numeroDiEserciziPiù", "CambiaNumeroDiEsercizi", "5",
                    "dropDownClasse.options = Primaria|Secondaria")),
            new SceneSpec("EsprimersiEComunicare", typeof(GestoreEsprimersiEComunicare), new[]
            {
                "bottoni.length = 2", "quadratiVuoti.length = 5", "etichettePrompt.length = 2",
                "popUpRiprova.active = false", "caricamento.active = false", "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "animazioneSuggerimento:Button.onClick = AttivaSuggerimento", "display.position = 0,2.2",
                "bottoni0.position = -4,-1.5", "bottoni1.position = 4,-1.5", "bottoni{0..1}:BoxCollider2D.size = 3,3",
                "quadratiVuoti{0..4}.position = grid -4,4 2,0 5", "etichettePrompt0.position = -4,0.6", "etichettePrompt1.position = 4,0.6",
                "etichettePrompt{0..1}.active = false",
            }.Concat(Exit("EsprimersiEComunicareParametri")).ToArray()),

            new SceneSpec("LaLineaDelTempoParametri", typeof(GestoreLaLineaDelTempoParametri),
                "PopUp.active = false", "popUpGesture.active = false", "dropDownSuggerimento.options = No|Sì", "dropDownClasse.options = I|II|III",
                "dropDownEpoca.options = Preistoria|Età antica|Età medievale", "titoloEventiSelezionati.text = Seleziona 4 eventi (0/4)",
                "PrefabEvento/2:Image.enabled = false", "PrefabEvento.prefab = true"),
            new SceneSpec("LaLineaDelTempo", typeof(GestoreLaLineaDelTempo), new[]
            {
                "caselle.length = 4", "date.length = 4", "descrizioneCard.length = 4", "titoloCard.length = 4", "immagine.length = 4", "cards.length = 4",
                "popUpRiprova.active = false",
            }.Concat(Enumerable.Range(0, 4).SelectMany(i => new[]
            {
                $"caselle{i} @ lineaDelTempo/{i}", $"date{i} @ caselle{i}/2", $"cards{i} @ mazzo/{i}", $"titoloCard{i} @ cards{i}/0",
                $"immagine{i} @ cards{i}/1", $"descrizioneCard{i} @ cards{i}/2",
            })).Concat(new[]
            {
                "caselle{0..3}.position = grid -6,1.5 4,0 4", "caselle{0..3}:SpriteRenderer.sprite = Casella",
                "caselle{0..3}/#0.active = false", "caselle{0..3}/#1.active = false",
                "cards{0..3}.position = 0,-2.5", "cards{0..3}:SpriteRenderer.sprite = Carta", "cards{0..3}:BoxCollider2D.size = 2,2.5",
                "cards{0..3}:Card.gestore = @GestoreLaLineaDelTempo", "cards{0..3}:Card.caselle = @caselle0,@caselle1,@caselle2,@caselle3",
                "cards{0..3}.active = false",
            }).ToArray()),

            new SceneSpec("RiconosciITerritoriParametri", typeof(GestoreRiconosciITerritoriParametri), new[]
            {
                "PopUp.active = false", "popUpGesture.active = false", "popupTerritori.active = false", "video @ popUpGesture/1",
                "dropDownSuggerimento.options = No|Sì", "dropDownClasse.options = Regioni italiane|Nazioni europee|Continenti",
                "buttonTerritori/#2:TextMeshProUGUI.text = Tutte", "titoloCampoTerritori.text = Regioni italiane",
                "popupTerritori/#0/#0:Text.text = Regioni italiane", "popupTerritori/#2.active = false", "popupTerritori/#3.active = false",
            }.Concat(Picker("popupTerritori/#1/#0", "TerritorioSelezionata", regioni, regioni.Length))
             .Concat(Picker("popupTerritori/#2/#0", "TerritorioSelezionata", nazioni, nazioni.Length))
             .Concat(Picker("popupTerritori/#3/#0", "TerritorioSelezionata", continenti, continenti.Length)).ToArray()),
            new SceneSpec("RiconosciITerritori", typeof(GestoreRiconosciITerritori), new[]
            {
                "popUpRiprova.active = false", "italia.active = false", "nazioniEuropee.active = false", "continenti.active = false",
                "nuvoletta.position = 6.5,-1.5", "pin.position = 7.5,-3.6", "pin:SpriteRenderer.sprite = Pin", "pin:BoxCollider2D.size = 1,1",
                "pin:BoxCollider2D.offset = 0,0.3", "pin:Pin.gestore = @GestoreRiconosciITerritori", "pin:Pin.nuvoletta = @nuvoletta",
                "pin/#0.localPosition = 0,-0.9", "pin/#0:CircleCollider2D.radius = 0.15", "pin/#0:CircleCollider2D.enabled = false",
                "pin/#0:Indicatore.enabled = true", "pin/#0/#0.active = false", "pin/#{1..4}.active = false",
            }.Concat(Mappa("italia", regioni, -6.5f, 3.2f, 2.2f, -1.6f, 5, "1.5,1"))
             .Concat(Mappa("nazioniEuropee", nazioni, -8f, 3.6f, 2f, -1.3f, 7, "1.4,0.8"))
             .Concat(Mappa("continenti", continenti, -6f, 3f, 3.5f, -3f, 4, "2.5,2")).ToArray()),

            new SceneSpec("RiconosciLeFigureParametri", typeof(GestoreRiconosciLeFigureParametri),
                Settings("valoreNumeroDiEsercizi", "numeroDiEserciziMeno", "numeroDiEserciziPiù", "CambiaNumeroDiEsercizi", "5", new[]
                {
                    "popupFigure.active = false", "dropDownClasse.options = I|II|III", "dropDownClasse.onValueChanged = CambiaClasse",
                    "dropDownNumeroDiItem.options = 1|2|3", "buttonFigure/#2:TextMeshProUGUI.text = Cerchio, Esagono, Pentagono",
                    "popupFigure/#2.active = false", "popupFigure/#3.active = false",
                }.Concat(Picker("popupFigure/#1/#0", "FiguraSelezionata", new[] { "Cerchio", "Esagono", "Pentagono", "Quadrato", "Rettangolo" }, 3))
                 .Concat(Picker("popupFigure/#2/#0", "FiguraSelezionata", new[] { "Cilindro", "Cono", "Cubo", "Piramide", "Prisma" }, 3))
                 .Concat(Picker("popupFigure/#3/#0", "FiguraSelezionata", new[]
                     { "Cerchio", "Esagono", "Pentagono", "Quadrato", "Rettangolo", "Cilindro", "Cono", "Cubo", "Piramide", "Prisma" }, 3)).ToArray())),
            new SceneSpec("RiconosciLeFigure", typeof(GestoreRiconosciLeFigure),
                "popUpRiprova.active = false", "livelli.length = 3",
                "GestoreRiconosciLeFigure.TutteLeFigure = cerchio,esagono,pentagono,quadrato,rettangolo,cilindro,cono,cubo,piramide,prisma",
                "Cassino1 @ pezzo1/0/0", "Cassino2 @ pezzo2/0/0", "Cassino3 @ pezzo3/0/0",
                "livelli0/#{0..8}.position = grid -2,3.5 2,-2 3", "livelli1/#{0..15}.position = grid -2.4,3.5 1.6,-1.6 4",
                "livelli2/#{0..24}.position = grid -3,3.5 1.5,-1.5 5", "livelli{0..2}.active = false",
                "pezzo1.position = -4,-4", "pezzo2.position = 0,-4", "pezzo3.position = 4,-4", "pezzo{1..3}/#0:SpriteRenderer.sprite = Cassino",
                "pezzo{1..3}:CircleCollider2D.radius = 0.6", "pezzo{1..3}:Cassino.gestore = @GestoreRiconosciLeFigure",
                "pezzo{1..3}:Cassino.step = @livelli0,@livelli1,@livelli2", "pezzo{1..3}:Cassino.cassino = @pezzo{i}"),

            new SceneSpec("RiconosciLeOpereDarteParametri", typeof(GestoreRiconosciLeOpereDarteParametri),
                Settings("valoreNumeroDiOpere", "numeroDiEserciziMeno", "numeroDiEserciziPiù", "CambiaNumeroDiOpere", "6", new[]
                {
                    "popupEpoca.active = false", "dropDownClasse.options = I|II|III", "buttonEpoca @ campoEpoca/1",
                    "campoEpoca/#0:Text.text = Epoca (3/3)", "buttonEpoca/#2:TextMeshProUGUI.text = Etrusca, Greca, Mesopotamica",
                    "popupEpoca/#2.active = false", "popupEpoca/#3.active = false",
                }.Concat(Enumerable.Range(1, 3).SelectMany(k => Picker($"popupEpoca/#{k}/#0", "EpocaSelezionata", new[] { "Etrusca", "Greca", "Mesopotamica" }, 3)
                    .Concat(Picker($"popupEpoca/#{k}/#1", "EpocaSelezionata", new[]
                    {
                        new[] { "Preistorica", "Romana" }, new[] { "Preistorica", "Romana", "Medievale", "'400", "'500" },
                        new[] { "Preistorica", "Romana", "Medievale", "'400", "'500", "'600", "'700", "'800", "'900", "Contemporanea" },
                    }[k - 1], 0)))).ToArray())),
            new SceneSpec("RiconosciLeOpereDarte", typeof(GestoreRiconosciLeOpereDarte), new[]
            {
                "serrande.length = 3", "epoca.length = 3", "popUpRiprova.active = false", "caricamento.active = false",
                "animazioneSuggerimento:Button.onClick = AttivaSuggerimento", "immagineOpera @ piattaforma/0",
                "epoca0 @ museo/0/0", "epoca1 @ museo/1/0", "epoca2 @ museo/2/0", "serrande0 @ museo/0/4", "serrande1 @ museo/1/4", "serrande2 @ museo/2/4",
                "museo/#{0..2}.position = grid -3.5,2.8 0,-2.5 1", "museo/#{0..2}:BoxCollider2D.size = 8,2.2",
                "museo/#{0..2}/#{1..3}:SpriteRenderer.color = #FFFFFF00",
                "piattaforma.position = 6,-2.5", "insegnaOpera.position = 6,-0.8", "immagineOpera:BoxCollider2D.size = 1.5,1.5",
                "immagineOpera:Opera.gestore = @GestoreRiconosciLeOpereDarte", "immagineOpera:Opera.piani = @museo/0,@museo/1,@museo/2",
                "immagineOpera:Opera.enabled = false", "GestoreRiconosciLeOpereDarte.Opera = @immagineOpera",
                "GestoreRiconosciLeOpereDarte.primo = Primavera,Nascita di Venere,Annunciazione",
                "GestoreRiconosciLeOpereDarte.secondo = Gioconda,David,Scuola di Atene",
                "GestoreRiconosciLeOpereDarte.terzo = Ronda di notte,Vocazione di San Matteo,Ragazza con l'orecchino di perla",
                "GestoreRiconosciLeOpereDarte.quarto = Il Canal Grande,Amore e Psiche,Il giuramento degli Orazi",
                "GestoreRiconosciLeOpereDarte.quinto = Notte stellata,La libertà che guida il popolo,Impressione levar del sole",
                "GestoreRiconosciLeOpereDarte.sesto = Guernica,Il Quarto Stato,La persistenza della memoria",
                "GestoreRiconosciLeOpereDarte.settimo = Balloon Dog,Cretto di Burri,Concetto spaziale",
                "GestoreRiconosciLeOpereDarte.ottavo = Sarcofago degli Sposi,Chimera di Arezzo,Apollo di Veio",
                "GestoreRiconosciLeOpereDarte.nono = Discobolo,Partenone,Venere di Milo",
                "GestoreRiconosciLeOpereDarte.decimo = Mosaici di Ravenna,Cappella degli Scrovegni,Maestà di Duccio",
                "GestoreRiconosciLeOpereDarte.undicesimo = Porta di Ishtar,Stele di Hammurabi,Ziggurat di Ur",
                "GestoreRiconosciLeOpereDarte.dodicesimo = Grotta di Lascaux,Venere di Willendorf,Stonehenge",
                "GestoreRiconosciLeOpereDarte.tredicesimo = Colosseo,Ara Pacis,Pantheon",
            }.Concat(Enumerable.Range(0, 3).Select(k => $"museo/#{k}/#{{1..3}}.localPosition = grid -2.5,0 2.5,0 3"))
             .Concat(Exit("RiconosciLeOpereDarteParametri")).ToArray()),

            new SceneSpec("RiordinaLeFotoParametri", typeof(GestoreRiordinaLeFotoParametri),
                Settings("valoreNumeroDiEsercizi", "numeroDiEserciziMeno", "numeroDiEserciziPiù", "CambiaNumeroDiEsercizi", "5",
                    "dropDownNumeroDiFoto.options = 2|3|4")),
            new SceneSpec("RiordinaLeFoto", typeof(GestoreRiordinaLeFoto), new[]
            {
                "Cornice.length = 4", "Foto.length = 4", "popUpRiprova.active = false", "caricamento.active = false",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "animazioneSuggerimento:Button.onClick = AttivaSuggerimento",
                "Cornice0 @ cornici/0", "Cornice1 @ cornici/1", "Cornice2 @ cornici/2", "Cornice3 @ cornici/3",
                "Foto0 @ album/0", "Foto1 @ album/1", "Foto2 @ album/2", "Foto3 @ album/3",
                "Cornice{0..3}:SpriteRenderer.sprite = Cornice", "Cornice{0..3}.active = false", "Foto{0..3}.active = false",
                "Foto{0..3}:BoxCollider2D.size = 2,2", "Foto{0..3}:TrailRenderer.enabled = false", "Foto{0..3}:Foto.gestore = @GestoreRiordinaLeFoto",
                "Foto{0..3}:Foto.Cornice = @Cornice0,@Cornice1,@Cornice2,@Cornice3", "Foto{0..3}/#0.active = false",
                "bambina.position = 6.5,-2", "album.anim AnimazioneSuggerimento = 2", "Foto{0..3}/#0.name = Posto",
            }.Concat(Exit("RiordinaLeFotoParametri")).ToArray()),

            new SceneSpec("NumeriParametri", typeof(GestoreNumeriParametri), new[]
            {
                "PopUp.active = false", "popUpGesture.active = false", "video @ popUpGesture/1", "dropDownSuggerimento.options = No|Sì",
                "dropDownClasse.options = I|II|III|IV|V",
                "numeroDiEserciziMeno @ esercizi/0", "valoreNumeroDiEsercizi @ esercizi/1", "numeroDiEserciziPiù @ esercizi/2",
                "numeroMinimoMeno @ minimo/0", "valoreNumeroMinimo @ minimo/1", "numeroMinimoPiù @ minimo/2",
                "numeroMassimoMeno @ massimo/0", "valoreNumeroMassimo @ massimo/1", "numeroMassimoPiù @ massimo/2",
                "valoreNumeroDiEsercizi.text = 5", "valoreNumeroMinimo.text = 0", "valoreNumeroMassimo.text = 20",
                "valoreNumeroDiEsercizi.contentType = IntegerNumber", "valoreNumeroMinimo.contentType = IntegerNumber",
                "valoreNumeroMassimo.contentType = IntegerNumber", "valoreNumeroDiEsercizi.characterLimit = 2",
                "valoreNumeroMinimo.characterLimit = 7", "valoreNumeroMassimo.characterLimit = 7",
                "numeroMinimoMeno.interactable = false", "numeroMassimoPiù.interactable = false",
                "valoreNumeroDiEsercizi.onEndEdit = CambiaNumeroDiEsercizi", "numeroDiEserciziPiù.onClick = CambiaNumeroDiEsercizi",
                "numeroDiEserciziMeno.onClick = CambiaNumeroDiEsercizi", "valoreNumeroMinimo.onEndEdit = CambiaNumeroMinimo",
                "numeroMinimoPiù.onClick = CambiaNumeroMinimo", "numeroMinimoMeno.onClick = CambiaNumeroMinimo",
                "valoreNumeroMassimo.onEndEdit = CambiaNumeroMassimo", "numeroMassimoPiù.onClick = CambiaNumeroMassimo",
                "numeroMassimoMeno.onClick = CambiaNumeroMassimo",
                "numeroDiEserciziPiù.name = Più", "numeroMinimoPiù.name = Più", "numeroMassimoPiù.name = Più",
                "numeroDiEserciziMeno.name = Meno", "numeroMinimoMeno.name = Meno", "numeroMassimoMeno.name = Meno",
            }),
            new SceneSpec("Numeri", typeof(GestoreNumeri), new[]
            {
                "numeroPesetti.length = 2", "popUpRiprova.active = false", "caricamento.active = false",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "astaBilancia @ bilancia/0", "numeroPesetti0 @ astaBilancia/0/0", "numeroPesetti1 @ astaBilancia/1/0",
                "bilancia.position = -2.03,0", "astaBilancia/#0.position = -5.5,-0.5", "astaBilancia/#1.position = 1.5,-0.5",
                "astaBilancia/#0/#0.active = false", "astaBilancia/#1/#0.active = false",
                "astaBilancia/#2.position = -2.03,0.74", "astaBilancia/#2:SpriteRenderer.sprite = Cerchietto",
                "bilancia.anim AnimazioneBilanciaPromptSx = 1.5", "bilancia.anim AnimazioneBilanciaPromptDx = 1.5",
                "simboliMatematici/#{0..2}.position = grid 6.5,2 0,-2 1", "simboliMatematici/#{0..2}:CircleCollider2D.radius = 0.7",
                "simboliMatematici/#{0..2}:TrailRenderer.enabled = false", "simboliMatematici/#{0..2}:SimboloMatematico.gestore = @GestoreNumeri",
                "simboliMatematici/#0:SpriteRenderer.sprite = Maggiore", "simboliMatematici/#1:SpriteRenderer.sprite = Minore",
                "simboliMatematici/#2:SpriteRenderer.sprite = Uguale", "simboliMatematici.active = false",
                "astaBilancia/#2.name = cerchietto", "simboliMatematici/#0.name = >", "simboliMatematici/#1.name = <",
                "simboliMatematici/#2.name = =",
            }.Concat(Exit("NumeriParametri")).ToArray()),

            new SceneSpec("PixelArtParametri", typeof(GestorePixelArtParametri),
                "PopUp.active = false", "PopUpGesture.active = false", "Disegni.options = 0|1|2"),
            new SceneSpec("PixelArt", typeof(GestorePixelArt), new[]
            {
                "GestorePixelArt.eventi = @EventSystem", "verificaButton:Button.onClick = verificaCorrettezza",
                "tavolozza/#{0..5}:Button.onClick = ScegliColore", "tavolozza/#0:Image.color = #FFFFFF", "tavolozza/#1:Image.color = #000000",
                "tavolozza/#2:Image.color = #E53935", "tavolozza/#3:Image.color = #FDD835", "tavolozza/#4:Image.color = #43A047",
                "tavolozza/#5:Image.color = #795548",
            }.Concat(Enumerable.Range(0, 16).SelectMany(r => new[]
            {
                $"Quadro/#{r}/#{{0..15}}.position = grid 0.5,{F(4 - 0.5f * r)} 0.5,0 16", $"Quadro/#{r}/#{{0..15}}:SpriteRenderer.sprite = Pixel",
                $"Quadro/#{r}/#{{0..15}}:BoxCollider2D.size = 0.5,0.5", $"Quadro/#{r}/#{{0..15}}:Pixel.gestore = @GestorePixelArt",
                $"Esempio/#{r}/#{{0..15}}.position = grid -8.5,{F(4 - 0.3f * r)} 0.3,0 16", $"Esempio/#{r}/#{{0..15}}:SpriteRenderer.sprite = Pixel",
            })).Concat(new[]
            {
                "tavolozza/#0.name = Bianco", "tavolozza/#1.name = Nero", "tavolozza/#2.name = Rosso", "tavolozza/#3.name = Giallo",
                "tavolozza/#4.name = Verde", "tavolozza/#5.name = Marrone",
            }).ToArray()),

            new SceneSpec("OrientamentoParametri", typeof(GestoreOrientamentoParametri),
                Settings("valoreNumeroDiEsercizi", "numeroDiEserciziMeno", "numeroDiEserciziPiù", "CambiaNumeroDiEsercizi", "5",
                    "valoreDaPiù @ edificiDa/0", "valoreDaMeno @ edificiDa/2", "valoreAPiù @ edificiA/0", "valoreAMeno @ edificiA/2",
                    "edificiDa/#1:Text.text = 1", "edificiA/#1:Text.text = 25", "valoreDaMeno.interactable = false", "valoreAPiù.interactable = false",
                    "valoreDaPiù.onClick = CambiaNumeroDiEdifici", "valoreDaMeno.onClick = CambiaNumeroDiEdifici",
                    "valoreAPiù.onClick = CambiaNumeroDiEdifici", "valoreAMeno.onClick = CambiaNumeroDiEdifici",
                    "valoreDaPiù.name = PiùDa", "valoreDaMeno.name = MenoDa", "valoreAPiù.name = PiùA", "valoreAMeno.name = MenoA")),
            new SceneSpec("EsploraLaBiologiaParametri", typeof(GestoreEsploraLaBiologiaParametri),
                Settings("valoreNumeroDiElementi", "numeroDiElementiMeno", "numeroDiElementiPiù", "CambiaNumeroDiEsercizi", "5",
                    "dropDownClasse.options = I|II|III")));
    }
}
