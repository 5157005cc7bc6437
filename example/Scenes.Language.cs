// The scene table's part for the language screens: the English, French and Spanish word games and
// their settings screens, the story screens (Cantastorie, Epica, Letteratura), Analisi linguistica
// and Riordina la sequenza.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

public static partial class Scenes
{
    private static readonly string[] categorieInglese = { "Colori", "Numeri", "Oggetti scolastici", "Animali", "Giocattoli", "Parti del corpo", "Cibo", "Mobili", "Vestiti", "Nazionalità", "Veicoli", "Emozioni", "Famiglia", "Attività", "Sports", "Meteo", "Aspetto fisico", "Città", "Mestieri", "Paesaggi", "Salute" };
    private static readonly string[] categorieFrancese = { "Colori", "Numeri", "Oggetti scolastici", "Animali", "Materie", "Sports", "Nazionalità", "Città", "Famiglia", "Aspetto fisico", "Parti del corpo", "Emozioni", "Vestiti", "Cibo", "Mestieri" };
    private static readonly string[] categorieSpagnolo = { "Colori", "Numeri", "Oggetti scolastici", "Animali", "Aspetto fisico", "Famiglia", "Nazionalità", "Meteo", "Città", "Cibo", "Vestiti", "Parti del corpo", "Mestieri" };

    /// <summary>A word game's settings screen: the category popup holds a header (its close
    /// button at 0/1) and one group per class, named after the class's index and listing the
    /// game's categories as buttons named after their index; the category button carries the
    /// chosen index as its name (it starts on "0", Colori).</summary>
    private static string[] Parametri(int gruppi, string[] categorie, params string[] lines) => lines.Concat(new[]
    {
        "buttonCategoria @ categoria/0", "buttonCategoria:Text.text = Colori", "dropDownSuggerimento.options = No|Sì",
        "valoreNumeroDiEsercizi.text = 1", "valoreNumeroDiEsercizi.contentType = IntegerNumber", "valoreNumeroDiEsercizi.characterLimit = 2",
        "numeroDiEserciziMeno.interactable = false", "numeroDiEserciziPiù.onClick = CambiaNumeroDiEsercizi",
        "numeroDiEserciziMeno.onClick = CambiaNumeroDiEsercizi", "valoreNumeroDiEsercizi.onEndEdit = CambiaNumeroDiEsercizi",
        "PopUp.active = false", "popUpGesture.active = false", "popupCategoria.active = false",
    }).Concat(Enumerable.Range(1, gruppi).SelectMany(g => categorie.SelectMany((c, k) => new[]
    {
        $"popupCategoria/#{g}/#{k}:Text.text = {c}", $"popupCategoria/#{g}/#{k}:Button.onClick = CategoriaSelezionata",
    })).Concat(Enumerable.Range(2, gruppi - 1).Select(g => $"popupCategoria/#{g}.active = false")))
        .Concat(new[] { "popupCategoria/#0.name = intestazione", "numeroDiEserciziPiù.name = Più", "numeroDiEserciziMeno.name = Meno", "buttonCategoria.name = 0" })
        .Concat(Enumerable.Range(1, gruppi).Select(g => $"popupCategoria/#{g}.name = {g - 1}")).ToArray();

    /// <summary>A word game: ten targets in two rows, each with its picture (Oggetti) as child 0;
    /// the targets wait closed until the word is shown; the feedback sounds; the hidden exit
    /// back to the settings screen.</summary>
    private static string[] Bersagli(string parametri) => new[]
    {
        "Oggetti.length = 10", "Bersagli.length = 10", "animazioneBersaglio.length = 10", "Oggetti{0..9} @ Bersagli{i}/0",
        "Bersagli{0..9}.position = grid -8,-1.5 4,3 5", "Bersagli{0..9}:CircleCollider2D.enabled = false",
        "corretto:AudioSource.clip = Corretto", "errato:AudioSource.clip = Errato", "popUpRiprova.active = false", "caricamento.active = false",
        "scurisci/#0:ComandoNascosto.enabled = true", "scurisci/#0.name = " + parametri,
    };

    /// <summary>A story screen: the list (class, passages, preview), the passage with its
    /// narration, the five questions with their three answers and the read-aloud buttons, the
    /// owl's two frames.</summary>
    private static string[] Racconti(string gestore, string classi, string gufo) => new[]
    {
        "indietroButton @ barra/1", "contentListaBrani @ ScenaListaBrani/0/0/0", "buttonEliminaBrano @ ScenaListaBrani/1/0",
        "buttonUsaQuestoBrano @ ScenaListaBrani/1/1", "titoloBranoSelezionato @ ScenaListaBrani/1/2",
        "anteprimaBranoSelezionato @ ScenaListaBrani/1/3/0/0/0", "messaggioNessunBrano @ ScenaListaBrani/2", "campoClasse @ ScenaListaBrani/3",
        "titoloBranoDaMostrare @ ScenaMostraBrano/0/0", "playButton @ ScenaMostraBrano/1/0", "stopButton @ ScenaMostraBrano/1/1",
        "vaiAlleDomandeButton @ ScenaMostraBrano/2", "testoDomanda @ ScenaMostraDomande/1/0/0/0/0",
        "testoAlternativeDomande0 @ ScenaMostraDomande/2/0", "playA @ ScenaMostraDomande/2/1", "stopA @ ScenaMostraDomande/2/2",
        "testoAlternativeDomande1 @ ScenaMostraDomande/3/0", "playB @ ScenaMostraDomande/3/1", "stopB @ ScenaMostraDomande/3/2",
        "testoAlternativeDomande2 @ ScenaMostraDomande/4/0", "playC @ ScenaMostraDomande/4/1", "stopC @ ScenaMostraDomande/4/2",
        "playDomanda @ ScenaMostraDomande/5/0", "stopDomanda @ ScenaMostraDomande/5/1", "avantiDomandaButton @ ScenaMostraDomande/6",
        "testoAlternativeDomande.length = 3", "campoClasse.options = " + classi, "campoClasse.onValueChanged = CaricaBraniDefault",
        "Gufo:SpriteRenderer.sprite = " + gufo.Split('|')[0], gestore + ".gufo = " + gufo, "PrefabBrano/2:Image.enabled = false",
        "PrefabBrano.prefab = true", "ScenaMostraBrano.active = false", "ScenaMostraDomande.active = false", "Gufo.active = false",
        "Sfondo.active = false", "gestureUscita.active = false", "PopUp.active = false", "caricamento.active = false",
        "stopButton.active = false", "stopDomanda.active = false", "stopA.active = false", "stopB.active = false", "stopC.active = false",
    };

    static partial void RegisterLanguage()
    {
        Engine.Register(
            new SceneSpec("Reading-speakingParametri", typeof(GestoreReadingSpeakingParametri), Parametri(8, categorieInglese,
                "dropDownOrdinamento.options = Primaria|Secondaria", "dropDownClasse.options = I|II|III|IV|V")),
            new SceneSpec("Reading-speaking", typeof(GestoreReadingSpeaking), Bersagli("Reading-speakingParametri")),
            new SceneSpec("Lecture-parlerParametri", typeof(GestoreLectureParlerParametri), Parametri(3, categorieFrancese,
                "dropDownClasse.options = I|II|III")),
            new SceneSpec("Lecture-parler", typeof(GestoreLectureParler), Bersagli("Lecture-parlerParametri")),
            new SceneSpec("Lectura-hablarParametri", typeof(GestoreLecturaHablarParametri), Parametri(3, categorieSpagnolo,
                "dropDownClasse.options = I|II|III")),
            new SceneSpec("Lectura-hablar", typeof(GestoreLecturaHablar), Bersagli("Lectura-hablarParametri")),
            new SceneSpec("Cantastorie", typeof(GestoreCantastorie), Racconti(nameof(GestoreCantastorie), "I|II|III|IV|V", "Gufo1|Gufo2")),
            new SceneSpec("Epica", typeof(GestoreEpica), Racconti(nameof(GestoreEpica), "I|II|III", "Epica1|Epica2")),
            new SceneSpec("Letteratura", typeof(GestoreLetteratura), Racconti(nameof(GestoreLetteratura), "I|II|III", "Letteratura1|Letteratura2")),
            new SceneSpec("Analisi linguistica", typeof(GestoreAnalisiLinguistica), AnalisiLinguistica()),
            new SceneSpec("Riordina la sequenza", typeof(GestoreRiordinaLaSequenza), RiordinaLaSequenza()));
    }

    /// <summary>Filters (class, analysis type, element, count of sentences and the list), the game
    /// (instruction, one row of 18 word boxes that call GestisciParolaSelezionata, clear with dark
    /// blue text until selected, confirm bar, feedback).</summary>
    private static string[] AnalisiLinguistica() => new[]
    {
        "DropdownClasse @ ScenaFiltri/0/0/0/0", "DropdownTipoAnalisi @ ScenaFiltri/0/0/0/1", "DropdownElementoTestuale @ ScenaFiltri/0/0/0/2",
        "numeroDiFrasi @ ScenaFiltri/0/0/0/3", "numeroDiFrasiMeno @ numeroDiFrasi/1/0", "numeroDiFrasiPiù @ numeroDiFrasi/1/2",
        "listaDiParole @ ScenaFiltri/2/0", "contenitoreParole @ ScenaFiltri/2/1/0/0", "buttonIndietro @ Indietro/0",
        "ScenaMostraFrase @ ScenaGioco/0", "testoConsegna @ ScenaGioco/1", "buttonAscoltaConsegna @ ScenaGioco/2",
        "buttonConfermaFrase @ ScenaGioco/3/0", "FeedbackCorretto @ ScenaGioco/4", "FeedbackErrato @ ScenaGioco/5",
        "DropdownClasse.options = I|II|III", "DropdownTipoAnalisi.options = Analisi grammaticale",
        "DropdownElementoTestuale.options = Tutti|Aggettivi|Articoli|Avverbi|Congiunzioni|Nomi|Preposizioni|Pronomi|Verbi",
        "numeroDiFrasi/1/1:InputField.text = 5", "numeroDiFrasi/1/1:InputField.contentType = IntegerNumber",
        "numeroDiFrasi/1/1:InputField.characterLimit = 2", "ButtonAvanti:Text.text = Avanti",
        "ScenaMostraFrase/#0/#{0..17}:Button.onClick = GestisciParolaSelezionata", "ScenaMostraFrase/#0/#{0..17}:Image.color = #FFFFFF00",
        "ScenaMostraFrase/#0/#{0..17}/#0:Text.color = #12355B", "ScenaMostraFrase/#0/#{0..17}.active = false",
        "ScenaGioco.active = false", "ScenaMostraFrase.active = false", "ScenaGioco/3.active = false", "FeedbackCorretto.active = false",
        "FeedbackErrato.active = false", "PopUp.active = false", "popUpGesture.active = false", "popUpRiprova.active = false",
        "caricamento.active = false", "numeroDiFrasiMeno.name = Meno", "numeroDiFrasiPiù.name = Più",
    };

    /// <summary>Settings (level, order, hint, counts, the list of sequences) and the game: the
    /// train (a root object: ten wagons whose child 5 shows the number, then the engine) and the
    /// keyboard of two rows of five keys that call GestioneTastoScelto with themselves. Objects
    /// that stay on screen during a game get names that are not numbers, since the game finds a
    /// key by the number it holds (GameObject.Find).</summary>
    private static string[] RiordinaLaSequenza() => new[]
    {
        "dropDownClasse @ scenaParametri/0", "dropdownOrdinamento @ scenaParametri/1", "dropDownSuggerimento @ scenaParametri/2",
        "numeroDiEsercizi @ scenaParametri/3", "numeroDiEserciziMeno @ numeroDiEsercizi/0", "valoreNumeroDiEsercizi @ numeroDiEsercizi/1",
        "numeroDiEserciziPiù @ numeroDiEsercizi/2", "numeroDiItem @ scenaParametri/4", "numeroDiItemMeno @ numeroDiItem/0",
        "valoreNumeroDiItem @ numeroDiItem/1", "numeroDiItemPiù @ numeroDiItem/2", "contenitoreSequenze @ scenaParametri/5",
        "rigeneraListaButton @ scenaParametri/6", "iniziaButton @ scenaParametri/7", "infoSuggerimentiButton @ scenaParametri/8",
        "dropDownClasse.options = Interi e decimali|Frazioni|Numeri negativi", "dropdownOrdinamento.options = Crescente|Decrescente",
        "dropDownSuggerimento.options = No|Sì", "valoreNumeroDiEsercizi.text = 3", "valoreNumeroDiItem.text = 5",
        "valoreNumeroDiEsercizi.contentType = IntegerNumber", "valoreNumeroDiItem.contentType = IntegerNumber",
        "valoreNumeroDiEsercizi.characterLimit = 2", "valoreNumeroDiItem.characterLimit = 2",
        "animazioneSuggerimento:Button.onClick = AttivaSuggerimento", "treno:AudioSource[1].loop = false", "treno.position = -17,-1.53",
        "treno/#{0..9}/#5.active = false", "treno/#{0..9}.active = false", "scenaGioco.active = false",
        "tastiera.active = false", "topOrdinamento.active = false", "PopUp.active = false", "popUpGesture.active = false",
        "caricamento.active = false",
    }.Concat(Enumerable.Range(0, 10).Select(k => $"tastiera/#0/#{k / 5}/#{k % 5}:Button.onClick = GestioneTastoScelto @tastiera/#0/#{k / 5}/#{k % 5}"))
        .Concat(new[]
        {
            "treno/#{0..9}/#{0..4}.name = parte", "treno/#{0..9}/#5.name = numero", "treno/#{0..10}.name = vagone{i}",
            "tastiera/#0/#0/#{0..4}.name = tasto{i}", "tastiera/#0/#1/#{0..4}.name = tasto{i}", "tastiera/#0/#0.name = riga1",
            "tastiera/#0/#1.name = riga2", "tastiera/#0.name = tasti", "numeroDiEserciziMeno.name = Meno", "numeroDiEserciziPiù.name = Più",
            "numeroDiItemMeno.name = Meno", "numeroDiItemPiù.name = Più",
        }).ToArray();
}
