// The scene table of the calculation, planning and autonomy games: the settings screens
// Preverbale, Counting, Pianificazione and Autonomie, reached from the training tools hub, and
// their games Battery, Cards, Token, Cars and Riordina. ("Balloons", the other game of Counting,
// has no manager in src/: it is not in the build, so choosing it stays on Counting.)
using System.Linq;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>
    /// Adds nine scenes in one Engine.Register call. The four settings screens (Preverbale,
    /// Counting, Pianificazione, Autonomie) are each built as
    /// Calculation.Join(Calculation.Settings, …), so each opens with the same eight exercise-count
    /// lines, followed by its own counters and lines. The five games (Battery, Cards, Token, Cars,
    /// Riordina) are built by Game. Game's first argument is the name of the settings screen the
    /// game belongs to, and each of those names is registered in this same call. As a partial
    /// method returning void, it runs only where the class calls it.
    /// </summary>
    static partial void RegisterCalculationGames()
    {
        // Preverbale's counters come from Calculation.Counter. For example, Counter("rangeDa",
        // "valoreDaPiù", "valoreDaMeno", "6", "CambiaNumeroStimoli") yields five lines: the + goes
        // at rangeDa/0 and the − at rangeDa/2, rangeDa/#1's Text is set to 6, and both buttons are
        // wired to CambiaNumeroStimoli. The from counter's − and the to counter's + then start
        // non-interactable. In each settings screen the .name lines come after every other line
        // that mentions those objects. Several objects end up sharing a name: numeroDiEserciziPiù
        // and tempoPiù both become Più, and in Counting valorePartenzaDaPiù and valoreDaPiù both
        // become PiùDa.
        Engine.Register(
            new SceneSpec("Preverbale", typeof(GestorePreverbale), Calculation.Join(Calculation.Settings,
                Calculation.Counter("rangeDa", "valoreDaPiù", "valoreDaMeno", "6", "CambiaNumeroStimoli"),
                Calculation.Counter("rangeA", "valoreAPiù", "valoreAMeno", "10", "CambiaNumeroStimoli"),
                Calculation.Lines("rangeDa @ rangeStimoli/0", "rangeA @ rangeStimoli/1", "valoreDaMeno.interactable = false", "valoreAPiù.interactable = false",
                    "dropDownListaGiochi.options = Battery|Cards", "dropDownDifferenza.options = 4|3|2|1", "dropDownDifficoltà.options = 2|3|4|5",
                    "dropDownDimensioneStimoli.options = Uguale|Diversa",
                    "tempoPiù @ campoTempo/0", "tempoMeno @ campoTempo/2", "campoTempo/#1:InputField.text = 3000",
                    "campoTempo/#1:InputField.contentType = IntegerNumber", "campoTempo/#1:InputField.onEndEdit = AggiornaTempoDaInputField",
                    // A tap on a time button is its pointer going down and up (its EventTrigger);
                    // holding it is `call PointerDownPiù campoTempo/#0`, `wait`, `call PointerUpPiù …`.
                    "tempoPiù.onClick = PointerDownPiù", "tempoPiù.onClick = PointerUpPiù",
                    "tempoMeno.onClick = PointerDownMeno", "tempoMeno.onClick = PointerUpMeno",
                    "numeroDiEserciziPiù.name = Più", "numeroDiEserciziMeno.name = Meno", "tempoPiù.name = Più", "tempoMeno.name = Meno",
                    "valoreDaPiù.name = PiùDa", "valoreDaMeno.name = MenoDa", "valoreAPiù.name = PiùA", "valoreAMeno.name = MenoA"))),
            new SceneSpec("Battery", typeof(GestoreBattery), Game("Preverbale",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "Batteria.length = 2", "Batteria{0..1}/#{0..9}.active = false", "Batteria{0..1}/#{0..9}:SpriteRenderer.sprite = Elemento",
                "Batteria0.position = -4,0", "Batteria1.position = 4,0", "Batteria{0..1}:BoxCollider2D.size = 5,6")),
            new SceneSpec("Cards", typeof(GestoreCards), Game("Preverbale",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "imgSemi.length = 3", "imgEmoticon.length = 2", "Mazzo.position = 7,0", "Mazzo/#{0..4}.localPosition = 0,0", "Emoticons.active = false",
                "Carta/#{0..4}.active = false", "Mano/#{0..4}/#{0..4}.active = false", "Avversario/#{0..4}/#0/#{0..4}.active = false", "Avversario/#{0..4}/#0.active = false",
                "Mano/#{0..4}:BoxCollider2D.size = 1.5,2", "Mano/#{0..4}:BoxCollider2D.enabled = false",
                "Mano/#{0..4}:Carta.Emoticons = @Emoticons", "Avversario/#{0..4}/#0:Carta.Emoticons = @Emoticons")),
            new SceneSpec("Counting", typeof(GestoreCounting), Calculation.Join(Calculation.Settings,
                Calculation.Counter("partenzaDa", "valorePartenzaDaPiù", "valorePartenzaDaMeno", "0", "CambiaNumeroStimoliPartenza"),
                Calculation.Counter("partenzaA", "valorePartenzaAPiù", "valorePartenzaAMeno", "2", "CambiaNumeroStimoliPartenza"),
                Calculation.Counter("stimoliDa", "valoreDaPiù", "valoreDaMeno", "3", "CambiaNumeroStimoli"),
                Calculation.Counter("stimoliA", "valoreAPiù", "valoreAMeno", "10", "CambiaNumeroStimoli"),
                Calculation.Lines("dropDownListaGiochi.options = Token|Balloons", "valorePartenzaDaMeno.interactable = false",
                    "valorePartenzaAPiù.interactable = false", "valoreDaMeno.interactable = false",
                    "numeroDiEserciziPiù.name = Più", "numeroDiEserciziMeno.name = Meno",
                    "valorePartenzaDaPiù.name = PiùDa", "valorePartenzaDaMeno.name = MenoDa", "valorePartenzaAPiù.name = PiùA",
                    "valorePartenzaAMeno.name = MenoA", "valoreDaPiù.name = PiùDa", "valoreDaMeno.name = MenoDa",
                    "valoreAPiù.name = PiùA", "valoreAMeno.name = MenoA"))),
            new SceneSpec("Token", typeof(GestoreToken), Game("Counting",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "Pulsante.length = 2", "Pulsante0.position = -6,-3.5", "Pulsante1.position = 6,-3.5", "Pulsante{0..1}:CircleCollider2D.radius = 1",
                "Pulsante0:SpriteRenderer.sprite = Aggiungi", "Pulsante1:SpriteRenderer.sprite = Conferma",
                "grigliaSx/#{0..24}.active = false", "grigliaSx/#{0..24}:SpriteRenderer.sprite = Gettone",
                "grigliaDx/#{0..24}.active = false", "grigliaDx/#{0..24}:SpriteRenderer.sprite = Gettone",
                "grigliaSx.position = -4,0", "grigliaDx.position = 4,0")),
            new SceneSpec("Pianificazione", typeof(GestorePianificazione), Calculation.Join(Calculation.Settings,
                Calculation.Lines("dropdownLunghezzaDellaSequenza.options = 1|2|3|4", "numeroDiEserciziPiù.name = Più", "numeroDiEserciziMeno.name = Meno"))),
            new SceneSpec("Cars", typeof(GestoreCars), Game("Pianificazione",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "bottoni.length = 2", "Step.length = 4", "boxFreccia.length = 4",
                "bottoni0.position = -6,-3.5", "bottoni1.position = 6,-3.5", "bottoni{0..1}:CircleCollider2D.radius = 1",
                "bottoni{0..1}:CircleCollider2D.enabled = false", "bottoni0:SpriteRenderer.sprite = TastoSx", "bottoni1:SpriteRenderer.sprite = TastoDx",
                // Each difficulty's route tree: child 0 is its root, each node's children 0 and 1
                // the left and right branches, at the angles the car turns to (65°, 55°, 35°, 15°);
                // a leaf's child 0 is its highlight.
                "Step{0..3}.active = false", "Step{0..3}/#0.position = 0,-5",
                "Step{0..3}/#0/#0.localPosition = -3.63,1.69", "Step{0..3}/#0/#1.localPosition = 3.63,1.69",
                "Step{1..3}/#0/#{0..1}/#0.localPosition = -2.05,1.43", "Step{1..3}/#0/#{0..1}/#1.localPosition = 2.05,1.43",
                "Step{2..3}/#0/#{0..1}/#{0..1}/#0.localPosition = -0.86,1.23", "Step{2..3}/#0/#{0..1}/#{0..1}/#1.localPosition = 0.86,1.23",
                "Step3/#0/#{0..1}/#{0..1}/#{0..1}/#0.localPosition = -0.26,0.97", "Step3/#0/#{0..1}/#{0..1}/#{0..1}/#1.localPosition = 0.26,0.97",
                "Step0/#0/#{0..1}/#0.localPosition = 0,0", "Step1/#0/#{0..1}/#{0..1}/#0.localPosition = 0,0",
                "Step2/#0/#{0..1}/#{0..1}/#{0..1}/#0.localPosition = 0,0", "Step3/#0/#{0..1}/#{0..1}/#{0..1}/#{0..1}/#0.localPosition = 0,0",
                "boxFreccia{0..3}/#0:SpriteRenderer.sprite = Freccia",
                "macchina.position = 0,-7", "macchina:SpriteRenderer.sprite = Macchina", "macchina:CircleCollider2D.radius = 0.3",
                "macchina:Collisione.GestoreCars = @GestoreCars", "macchina:Collisione.carburante = @carburante",
                "carburante.active = false", "carburante:SpriteRenderer.sprite = Carburante", "carburante:CircleCollider2D.radius = 0.3",
                "carburante:CircleCollider2D.isTrigger = true", "bottoni0.name = TastoSx", "bottoni1.name = TastoDx")),
            new SceneSpec("Autonomie", typeof(GestoreAutonomie), Calculation.Join(Calculation.Settings,
                Calculation.Lines("dropdownLunghezzaDellaSequenza.options = 8|9|12|18", "numeroDiEserciziPiù.name = Più", "numeroDiEserciziMeno.name = Meno"))),
            new SceneSpec("Riordina", typeof(GestoreRiordina), Game("Autonomie",
                "maincamera.position = 0,0,-10", "maincamera:Camera.orthographicSize = 5",
                "stanze.length = 4", "target.length = 8", "distra.length = 10", "scenari.length = 3",
                "stanze{0..3}:BoxCollider2D.enabled = true", "stanze3.position = 0,-0.5", "stanze3:BoxCollider2D.size = 2,7",
                "stanze0:SpriteRenderer.sprite = CartelloBagno", "stanze1:SpriteRenderer.sprite = CartelloCucina",
                "stanze2:SpriteRenderer.sprite = CartelloLetto", "stanze3:SpriteRenderer.sprite = StanzaCentrale",
                "scenari{0..2}.active = false", "blur.active = false",
                "target{0..7}.active = false", "target{0..7}:CircleCollider2D.radius = 0.6", "target{0..7}/#1:SpriteRenderer.sprite = Alone",
                "target{0..7}:Oggetto.gestore = @GestoreRiordina", "target{0..7}:Oggetto.cartello = @stanze0|@stanze1|@stanze2",
                "distra{0..9}.active = false", "distra{0..9}:CircleCollider2D.radius = 0.6",
                "distra{0..9}:Oggetto.gestore = @GestoreRiordina", "distra{0..9}:Oggetto.cartello = @stanze0|@stanze1|@stanze2",
                "stanze0.name = CartelloBagno", "stanze1.name = CartelloCucina", "stanze2.name = CartelloLetto", "stanze3.name = StanzaCentrale",
                "target{0..7}.name = Target", "distra{0..9}.name = Distrattore")));
    }

    /// <summary>The lines that these screens share.</summary>
    private static class Calculation
    {
        /// <summary>A settings screen's exercise count: its +/− buttons and field, and the popups that start hidden.</summary>
        public static readonly string[] Settings =
        {
            "valoreNumeroDiEsercizi.text = 5", "valoreNumeroDiEsercizi.contentType = IntegerNumber", "dropDownSuggerimento.options = No|Sì",
            "numeroDiEserciziPiù.onClick = CambiaNumeroDiEsercizi", "numeroDiEserciziMeno.onClick = CambiaNumeroDiEsercizi",
            "valoreNumeroDiEsercizi.onEndEdit = CambiaNumeroDiEsercizi", "PopUp.active = false", "popUpGesture.active = false",
        };

        /// <summary>A "from / to" counter: the + button, the value and the − button side by side.</summary>
        public static string[] Counter(string box, string plus, string minus, string value, string method) => new[]
        {
            plus + " @ " + box + "/0", minus + " @ " + box + "/2", box + "/#1:Text.text = " + value,
            plus + ".onClick = " + method, minus + ".onClick = " + method,
        };

        /// <summary>
        /// Returns the params array itself. A list of strings becomes a new array built at the
        /// call, and a string[] passed whole comes back as that same array. This lets loose lines
        /// sit beside Settings and the Counter arrays as one more part for Join.
        /// </summary>
        public static string[] Lines(params string[] lines) => lines;
        /// <summary>
        /// Flattens the parts in argument order into a new array, so a screen's lines keep the
        /// order in which they are written. The shared Settings array is copied into each screen
        /// rather than handed over itself. For Preverbale, Settings gives 8 lines and each Counter
        /// gives 5, so the first 18 lines are the exercise count and then the two counters, with
        /// the Lines part after them. Join() with no parts returns an empty array.
        /// </summary>
        public static string[] Join(params string[][] parts) => parts.SelectMany(p => p).ToArray();
    }
}
