// The word tools' scenes: Tachistoscopio, Scribis and Impiccato (the training tools hub loads them).
// The managers reach most of their screen by child index, so the lines put each object where the
// code looks for it: the list builder's filter rows in the order AdattaContenutoDellaLista shows
// and hides them, the +/- buttons around their value, the popups' title, grid and buttons. They
// also wire what the inspector wires (dropdowns, +/- buttons as a press and a release, the grids
// of the structure popups) and say what starts hidden.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>A dropdown with its options, its caption (the child Text that shows the chosen
    /// option, as the code reads it) and, if given, the handler the inspector wires.</summary>
    private static IEnumerable<string> Choice(string path, string options, string handler = null)
    {
        // The options arrive as one '|'-separated string, in the same form every caller in this
        // document uses.
        yield return path + ".options = " + options;
        // Points captionText at the dropdown's child 0, the Text that the next line fills.
        yield return path + ":Dropdown.captionText = @" + path + "/0";
        // The caption starts on the first option, the one shown before any change:
        // "Tutte|Alta|Media|Bassa" starts on Tutte. A string without '|' becomes the whole
        // caption.
        yield return path + "/0:Text.text = " + options.Split('|')[0];
        // With the default null, no onValueChanged line is written. campoClasseGrammaticale, for
        // example, gets options and a caption but no handler.
        if (handler != null) yield return path + ".onValueChanged = " + handler;
    }

    /// <summary>An input field that shows its text in a child Text (the code reads either).</summary>
    private static IEnumerable<string> Field(string path, string text, bool number = false)
    {
        // The shown text lives in child 0, so both path and path/0 hold the same text.
        yield return path + ":InputField.textComponent = @" + path + "/0";
        // Only number fields are limited to integers: Counter's value child and Impiccato's four
        // count fields.
        if (number) yield return path + ".contentType = IntegerNumber";
        // Five characters let values up to 99999 be typed; the tempo counters start at 1000 and
        // 500, well inside that.
        if (number) yield return path + ".characterLimit = 5";
        // Callers pass "" for the free-text fields (initials, the minimal-pair inputs, the list
        // name), which therefore start blank.
        yield return path + ".text = " + text;
    }

    /// <summary>A "- value +" group: the buttons at children 0 and 2 (named Meno and Più, as the
    /// handlers tell them apart), the value at child 1; each button is a press and a release.</summary>
    private static IEnumerable<string> Counter(string group, string meno, string più, string value, string down, string downPiù, string up)
    {
        // Children 0 and 2 of the group become the two buttons under the caller's names. Later
        // lines use those names until the callers rename the buttons Meno and Più at the end.
        yield return meno + " @ " + group + "/0";
        yield return più + " @ " + group + "/2";
        // The value at child 1 is always an integer field with the five-character limit, starting
        // at the caller's value.
        foreach (string l in Field(group + "/1", value, true)) yield return l;
        // Each button gets two onClick lines, the press handler first and then the release; Meno's
        // press handler is down.
        yield return meno + ".onClick = " + down;
        // up holds a '*' that is replaced by the button's side: "PointerUp*" becomes PointerUpMeno
        // here and PointerUpPiù for the other button.
        yield return meno + ".onClick = " + up.Replace("*", "Meno");
        // Più has a press handler of its own, downPiù, for example PointerDownIntertempoPiù for
        // the intertempo counter.
        yield return più + ".onClick = " + downPiù;
        yield return più + ".onClick = " + up.Replace("*", "Più");
    }

    /// <summary>A popup's grid of choices: column c, row r, each a button showing its label and
    /// wired to the handler; a label is also the button's name.</summary>
    private static IEnumerable<string> Grid(string grid, string handler, params string[] columns)
    {
        // Column c is the position of each '|'-separated string among columns. Strutture gives two
        // columns of four labels, and the consonant grid gives three columns of five.
        for (int c = 0; c < columns.Length; c++)
        {
            string[] labels = columns[c].Split('|');
            // Rows run down a column: with "Tutte|B|C|D|F", row 0 is Tutte and row 4 is F.
            for (int r = 0; r < labels.Length; r++)
            {
                // The label is the text at grid/#c/#r; for Strutture, column 1 row 2 shows CCVC.
                yield return $"{grid}/#{c}/#{r}:Text.text = {labels[r]}";
                // Every button of a grid calls the same handler. The only thing that differs
                // between them is the name GridNames gives each later.
                yield return $"{grid}/#{c}/#{r}:Button.onClick = {handler}";
            }
        }
    }

    /// <summary>
    /// Walks the same columns in the same order as Grid and renames each button after its label. It
    /// runs after all Grid calls, keeping the names-last order. It must get the same columns as its
    /// Grid call, or names stop matching labels.
    /// </summary>
    private static IEnumerable<string> GridNames(string grid, params string[] columns) =>
        columns.SelectMany((col, c) => col.Split('|').Select((label, r) => $"{grid}/#{c}/#{r}.name = {label}"));

    /// <summary>The spelling structures offered by the structure popups (those of the word and
    /// syllable tables).</summary>
    private static readonly string[] Strutture = { "TUTTE|V|CV|VC", "CVC|CCV|CCVC|CCCV" };

    /// <summary>The rows of a per-syllable structure field: row i+2 is the i-th syllable (its name
    /// starts with the number, the popup's title is made from it), its button at child 1 and the
    /// chosen structure at child 1/2; they show only when the syllable bounds are equal.</summary>
    private static IEnumerable<string> SyllableRows(string field)
    {
        // Child 0 of a structure field is its title.
        yield return field + "/0:Text.text = Struttura ortografica";
        // Child 1 is the field's own button, pressable from the start.
        yield return field + "/1:Button.interactable = true";
        // Eight syllable rows, i = 1 to 8, sit at children 2 to 9 (i + 1), because children 0 and
        // 1 are the title and the button.
        for (int i = 1; i <= 8; i++)
        {
            // Each row's chosen structure, at its button's child 2, starts as Tutte.
            yield return $"{field}/#{i + 1}/#1/#2:Text.text = Tutte";
            // Only the first syllable's button starts pressable; rows 2 to 8 start with it
            // disabled.
            yield return $"{field}/#{i + 1}/#1:Button.interactable = {(i == 1 ? "true" : "false")}";
            // All eight rows start hidden, the first one included.
            yield return $"{field}/#{i + 1}.active = false";
        }
    }

    /// <summary>
    /// Renames children 2 to 9 to 1ª to 8ª. It is called after SyllableRows, so the index lines
    /// above still find the rows.
    /// </summary>
    private static IEnumerable<string> SyllableRowNames(string field) =>
        Enumerable.Range(1, 8).Select(i => $"{field}/#{i + 1}.name = {i}ª");

    /// <summary>The list builder, the saved lists and the popups that Tachistoscopio and Scribis
    /// share (their pieces were written from the same screen): the filter rows from 5 on are the
    /// syllable bounds, then the tool's own filters, the syllable, non-word and word structure
    /// fields, the initials and the minimal pairs.</summary>
    private static IEnumerable<string> ListBuilder(string lists, int sillaba, int nonParole, int struttura, int iniziale, int coppie)
    {
        // Every filter-row index below counts from this column, ScenaFiltri/0/0.
        const string f = "ScenaFiltri/0/0";
        // Rows 0 to 6 of f are the same for both tools; the five indices place the rows after each
        // tool's own filters. Tachistoscopio passes 9 to 13 after its two filters at rows 7 and 8.
        // Scribis passes 8 to 12 after its single one at row 7, so inserting a filter row shifts
        // all five. Row 5 holds the syllable bounds as two groups: from, at 5/0, has Meno first,
        // and to, at 5/1, has Più first. They start at 1 and 4, and from's Meno starts disabled.
        var lines = new List<string>
        {
            // saved lists: the list of the student's lists, the preview and its actions
            lists + " @ ScenaListePaziente/0/0", "titoloListaSelezionata @ ScenaListePaziente/1/0",
            "anteprimaListaSelezionata @ ScenaListePaziente/1/1", "buttonEliminaLista @ ScenaListePaziente/1/2/0",
            "buttonUsaQuestaLista @ ScenaListePaziente/1/2/1", "messaggioNessunaLista @ ScenaListePaziente/1/3",
            // the filter rows, in the order that AdattaContenutoDellaLista shows them
            "contenutoDellaLista @ " + f + "/0", "numeroDiParole @ " + f + "/1", "numeroDiCoppieMinime @ " + f + "/2",
            "numeroDiSillabe @ " + f + "/3", "numeroDiNonParole @ " + f + "/4",
            "valoreDaMeno @ " + f + "/5/0/0", "valoreDaPiù @ " + f + "/5/0/2", "valoreAPiù @ " + f + "/5/1/0", "valoreAMeno @ " + f + "/5/1/2",
            "campoClasseGrammaticale @ " + f + "/6", $"strutturaOrtograficaSillaba @ {f}/{sillaba}",
            $"strutturaOrtograficaNonParole @ {f}/{nonParole}", $"campoStrutturaOrtografica @ {f}/{struttura}",
            $"campoInizialeDelleParole @ {f}/{iniziale}/1", $"campoDoppieFonemi @ {f}/{coppie}/1",
            "ButtonSalva @ ScenaFiltri/1", "listaDiParole @ ScenaFiltri/2/0", "contenitoreParole @ ScenaFiltri/2/1/0",
            "ScenaListePaziente/2:Button.onClick = CambiaScenaAvanti", "ScenaListePaziente/2:Text.text = Nuova lista",
            "messaggioNessunaLista:Text.text = Seleziona una lista", "ScenaListePaziente/1/2.active = false",
            "PrefabLista/1/0:TextMeshProUGUI.text = ", "PrefabLista/2:Image.enabled = false", "PrefabLista:Button.enabled = true",
            "PrefabParola/0:Text.text = ", "PrefabParola/1:Button.interactable = true", "PrefabParola/2:Button.interactable = true",
            "ButtonAvanti:Button.onClick = CambiaScenaAvanti", "ButtonAvanti:Text.text = Avanti",
            "Indietro:Button.onClick = CambiaScenaIndietro", "Indietro:Text.text = Indietro",
            "ButtonSalva:Text.text = Salva lista", "ScenaFiltri/2/2:Text.text = Rimescola",
            "listaDiParole/0:Text.text = ", "numeroDiParole/0:Text.text = Numero di Parole",
            f + "/5/0/1:Text.text = 1", f + "/5/1/1:Text.text = 4", "valoreDaMeno.interactable = false",
            $"{f}/{iniziale}/0:Text.text = Iniziale delle parole", $"{f}/{coppie}/2:Button.interactable = true", $"{f}/{coppie}/2/0:Text.text = Tutte",
            $"{f}/{coppie}/3/3/0:Button.interactable = true", $"{f}/{coppie}/3.active = false",
            "strutturaOrtograficaSillaba/1:Button.interactable = true", "strutturaOrtograficaSillaba/1/2:Text.text = Tutte",
            "valoreDaMeno.onClick = CambiaNumeroDiSillabe", "valoreDaPiù.onClick = CambiaNumeroDiSillabe",
            "valoreAMeno.onClick = CambiaNumeroDiSillabe", "valoreAPiù.onClick = CambiaNumeroDiSillabe",
            // popups: title, grid or text, buttons
            "PopUp/0/0:Text.text = ", "PopUp/0/1:Button.interactable = true", "PopUp/1:Text.text = ",
            "PopUpSalvaLista/0:Text.text = Salva lista", "PopUpSalvaLista/2:Button.interactable = true",
            "PopUpSalvaLista/4:Button.interactable = true", "PopUpSalvaLista/4:Text.text = Salva",
            "PopUpEliminaLista/0:Text.text = ", "PopUpEliminaLista/1:Button.interactable = true", "PopUpEliminaLista/2:Button.interactable = true",
            "PopUpNSillaba/0:Text.text = ", "PopUpNSillaba/2:Button.interactable = true",
            "PopUpNonParole/0:Text.text = ", "PopUpNonParole/2:Button.interactable = true",
            "PopUpSillaba/0:Text.text = ", "PopUpSillaba/2:Button.interactable = true",
            "PopUpStrutturaSillabicaDoppie/0:Text.text = Doppia", "PopUpStrutturaSillabicaDoppie/2:Button.interactable = true",
            "popUpGesture/0/1:Button.interactable = true", "popUpGesture/1:Text.text = Per uscire: scorri in alto da sinistra a destra, poi tocca lo schermo",
            "popUpRiprova/0/1:Button.interactable = true", "popUpRiprova/1:Text.text = Invio dei risultati non riuscito", "popUpRiprova/2:Button.interactable = true",
            "Toast/0/0:Text.text = ",
            "ScenaFiltri.active = false", "ButtonAvanti.active = false", "caricamento.active = false",
            "PopUp.active = false", "PopUpNSillaba.active = false", "PopUpSillaba.active = false", "PopUpNonParole.active = false",
            "PopUpSalvaLista.active = false", "PopUpEliminaLista.active = false", "PopUpStrutturaSillabicaDoppie.active = false",
            "popUpGesture.active = false", "popUpRiprova.active = false",
            "numeroDiCoppieMinime.active = false", "numeroDiSillabe.active = false", "numeroDiNonParole.active = false",
            "strutturaOrtograficaSillaba.active = false", "strutturaOrtograficaNonParole.active = false", $"{f}/{coppie}.active = false",
        };
        // The content dropdown is child 1 of row 0. Its four options run in the same order as the
        // count rows 1 to 4, of which only numeroDiParole starts visible, matching the caption
        // Parole.
        lines.AddRange(Choice("contenutoDellaLista/1", "Parole|Coppie minime|Sillabe|Non parole", "AdattaContenutoDellaLista"));
        // The grammatical-class dropdown is given options and a caption but no handler.
        lines.AddRange(Choice("campoClasseGrammaticale", "Tutte|Nome|Verbo|Aggettivo|Avverbio"));
        // campoDoppieFonemi is child 1 of the minimal-pair row; its choice goes to
        // GestioneCampoDoppieFonemi.
        lines.AddRange(Choice("campoDoppieFonemi", "Doppie|Fonemi", "GestioneCampoDoppieFonemi"));
        // The initials field at child 1 of its row starts empty.
        lines.AddRange(Field("campoInizialeDelleParole", ""));
        // The two inputs at children 0 and 2 of the minimal-pair row's child 3 start empty; that
        // child starts hidden.
        lines.AddRange(Field($"{f}/{coppie}/3/0", ""));
        lines.AddRange(Field($"{f}/{coppie}/3/2", ""));
        // The list name typed before saving sits at child 3 of PopUpSalvaLista, between the cancel
        // button at 2 and the save button at 4.
        lines.AddRange(Field("PopUpSalvaLista/3", ""));
        // Each count row's "- value +" group is its child 1 and starts at 10: numeroDiSillabe
        // yields numeroDiSillabeMeno at numeroDiSillabe/1/0. All four rows share the same press
        // and release handlers.
        foreach (var (group, name) in new[] { ("numeroDiParole", "Parole"), ("numeroDiCoppieMinime", "CoppieMinime"), ("numeroDiSillabe", "Sillabe"), ("numeroDiNonParole", "NonParole") })
            lines.AddRange(Counter(group + "/1", "numeroDi" + name + "Meno", "numeroDi" + name + "Più", "10", "PointerDownMeno", "PointerDownPiù", "PointerUp*"));
        // The word-structure and non-word-structure fields get identical rows: a title, a button
        // and eight hidden syllable rows.
        lines.AddRange(SyllableRows("campoStrutturaOrtografica"));
        lines.AddRange(SyllableRows("strutturaOrtograficaNonParole"));
        // Each of the three structure popups gets the same two-column Strutture grid of eight
        // buttons, and each popup's buttons are wired to that popup's own handler.
        lines.AddRange(Grid("PopUpNSillaba/1", "GestioneStrutturaOrtografica", Strutture));
        lines.AddRange(Grid("PopUpNonParole/1", "GestioneStrutturaOrtograficaNonParole", Strutture));
        lines.AddRange(Grid("PopUpSillaba/1", "GestioneStrutturaOrtograficaSillaba", Strutture));
        // The double-letter popup has three columns of five: Tutte followed by fourteen
        // consonants.
        lines.AddRange(Grid("PopUpStrutturaSillabicaDoppie/1", "StrutturaSillabicaDoppie", "Tutte|B|C|D|F", "G|L|M|N|P", "R|S|T|V|Z"));
        // names, last (the lines above find objects by their first names)
        lines.AddRange(SyllableRowNames("campoStrutturaOrtografica"));
        // Non-word rows get the same 1ª to 8ª names as the word-structure rows.
        lines.AddRange(SyllableRowNames("strutturaOrtograficaNonParole"));
        // Each GridNames call repeats its Grid call's columns, so each name lands on the button
        // that shows the same label.
        lines.AddRange(GridNames("PopUpNSillaba/1", Strutture));
        lines.AddRange(GridNames("PopUpNonParole/1", Strutture));
        lines.AddRange(GridNames("PopUpSillaba/1", Strutture));
        // The consonant columns are written a second time here. Changing them in only one of the
        // two calls would leave buttons named differently from their labels.
        lines.AddRange(GridNames("PopUpStrutturaSillabicaDoppie/1", "Tutte|B|C|D|F", "G|L|M|N|P", "R|S|T|V|Z"));
        // The count buttons become Meno and Più, and the syllable-bound buttons become MenoDa,
        // PiùDa, MenoA and PiùA. Popup buttons get action names such as chiudi, salva and riprova.
        // Both prefabs are marked as prefabs last.
        lines.AddRange(new[]
        {
            "numeroDiParoleMeno.name = Meno", "numeroDiParolePiù.name = Più", "numeroDiCoppieMinimeMeno.name = Meno",
            "numeroDiCoppieMinimePiù.name = Più", "numeroDiSillabeMeno.name = Meno", "numeroDiSillabePiù.name = Più",
            "numeroDiNonParoleMeno.name = Meno", "numeroDiNonParolePiù.name = Più",
            "valoreDaMeno.name = MenoDa", "valoreDaPiù.name = PiùDa", "valoreAMeno.name = MenoA", "valoreAPiù.name = PiùA",
            "ScenaListePaziente/2.name = nuovaListaButton", "ScenaFiltri/2/2.name = rimescolaButton",
            "PopUpSalvaLista/2.name = annulla", "PopUpSalvaLista/4.name = salva", "PopUpEliminaLista/1.name = annulla",
            "PopUpEliminaLista/2.name = elimina", "PopUp/0/1.name = chiudi", "popUpGesture/0/1.name = chiudi",
            "popUpRiprova/0/1.name = chiudi", "popUpRiprova/2.name = riprova", "PopUpNSillaba/2.name = chiudi",
            "PopUpNonParole/2.name = chiudi", "PopUpSillaba/2.name = chiudi", "PopUpStrutturaSillabicaDoppie/2.name = chiudi",
            "PrefabParola/1.name = cambia", "PrefabParola/2.name = elimina", "PrefabParola.prefab = true", "PrefabLista.prefab = true",
        });
        // Returns the list itself; both callers copy it into a new list before adding their own
        // lines.
        return lines;
    }

    private static string[] Tachistoscopio()
    {
        // Copies the shared builder's lines, with the saved lists at contentListePaziente and the
        // trailing filter rows at 9 to 13. The initializer's lines are Added after them, and none
        // of them refers to an object the builder renamed. Here ButtonSalva opens PopUpSalvaLista
        // through ApriPopUpSalvaLista, and MostraLista/1 starts with an x scale of 0.
        var lines = new List<string>(ListBuilder("contentListePaziente", 9, 10, 11, 12, 13))
        {
            "GestoreTachistoscopio:Image.color = #FFFFFF00", "GestoreTachistoscopio:Image.raycastTarget = false",
            "campoFrequenza @ ScenaFiltri/0/0/7", "campoSillabaAccentata @ ScenaFiltri/0/0/8",
            "DropdownPrestimolo @ ScenaImpostazioni/1", "DropdownShuffle @ ScenaImpostazioni/2",
            "DropdownModalitàPresentazione @ ScenaImpostazioni/3/1", "DropdownMetronomo @ ScenaImpostazioni/4/1",
            "campoTempo @ ScenaImpostazioni/5", "campoIntertempo @ ScenaImpostazioni/6", "DropdownTempoManuale @ ScenaImpostazioni/7",
            "campoTempoManuale @ ScenaImpostazioni/8", "campoModalitàVerifica @ ScenaImpostazioni/9",
            "AnteprimaImpostazioni @ ScenaImpostazioni/10", "TouchSx @ ScenaImpostazioni/11", "TouchDx @ ScenaImpostazioni/12",
            "campoGrafia @ ScenaStile/0", "campoDimensione @ ScenaStile/1", "campoColoreTesto @ ScenaStile/2",
            "campoColoreSfondo @ ScenaStile/3", "AnteprimaStile @ ScenaStile/4",
            "ScenaImpostazioni/3/2/0:Button.interactable = true", "ScenaImpostazioni/4/0:Text.text = Metronomo: -",
            "AnteprimaImpostazioni/1:Text.text = Esempio", "AnteprimaStile/1:Text.text = Esempio", "AnteprimaStile/1:Text.fontSize = 54",
            "MostraLista/0:Text.text = ", "MostraLista/1:Image.enabled = true", "MostraLista/1.localScale = 0,1,1",
            "ButtonSalva:Button.onClick = ApriPopUpSalvaLista", "ScenaImpostazioni.active = false", "ScenaStile.active = false",
            "MostraLista.active = false", "campoTempoManuale.active = false", "Toast.anim AnimazioneToast = 2",
            "ScenaImpostazioni/3/2/0.name = infoPresentazione",
        };
        // Frequency and accented syllable fill rows 7 and 8, the two rows Tachistoscopio adds
        // before the syllable row at 9.
        lines.AddRange(Choice("campoFrequenza", "Tutte|Alta|Media|Bassa"));
        lines.AddRange(Choice("campoSillabaAccentata", "Tutte|Ultima|Penultima|Terzultima"));
        lines.AddRange(Choice("DropdownPrestimolo", "No|Sì"));
        lines.AddRange(Choice("DropdownShuffle", "No|Sì"));
        lines.AddRange(Choice("DropdownModalitàPresentazione", "Tradizionale|Manuale"));
        lines.AddRange(Choice("DropdownMetronomo", "No|Sì"));
        // Among the settings dropdowns, only the manual-time one is wired; the manual-time counter
        // it concerns starts hidden.
        lines.AddRange(Choice("DropdownTempoManuale", "No|Sì", "AggiornaDropdownTempoInModalitàManuale"));
        lines.AddRange(Choice("campoModalitàVerifica", "No|Sì"));
        // The four style dropdowns are each wired to their own handler and start on their first
        // option: Iniziale maiuscola, Media, Nero text and Bianco background.
        lines.AddRange(Choice("campoGrafia", "Iniziale maiuscola|Maiuscolo|Minuscolo", "GestioneGrafia"));
        lines.AddRange(Choice("campoDimensione", "Media|Piccola|Grande", "GestioneDimensione"));
        lines.AddRange(Choice("campoColoreTesto", "Nero|Bianco|Grigio|Rosso|Verde|Blu", "GestioneColoreTesto"));
        lines.AddRange(Choice("campoColoreSfondo", "Bianco|Nero|Grigio|Rosso|Verde|Blu", "GestioneColoreSfondo"));
        // campoTempo starts at 1000 and shares PointerDownMeno and PointerDownPiù with the
        // builder's four count rows. The intertempo (500) and manual-time (1000) counters have
        // press handlers of their own. All six buttons release through PointerUpMeno or
        // PointerUpPiù.
        lines.AddRange(Counter("campoTempo", "tempoMeno", "tempoPiù", "1000", "PointerDownMeno", "PointerDownPiù", "PointerUp*"));
        lines.AddRange(Counter("campoIntertempo", "intertempoMeno", "intertempoPiù", "500", "PointerDownIntertempoMeno", "PointerDownIntertempoPiù", "PointerUp*"));
        lines.AddRange(Counter("campoTempoManuale", "tempoManualeMeno", "tempoManualePiù", "1000", "PointerDownTempoManualeMeno", "PointerDownTempoManualePiù", "PointerUp*"));
        // Counter wires only the buttons. A typed value reaches its handler through onEndEdit on
        // the value child, campoTempo/1, which Counter made a five-character integer field.
        lines.Add("campoTempo/1.onEndEdit = AggiornaTempoDaInputField");
        lines.Add("campoIntertempo/1.onEndEdit = AggiornaIntertempoDaInputField");
        lines.Add("campoTempoManuale/1.onEndEdit = AggiornaTempoManualeDaInputField");
        // The tempo buttons take the same Meno and Più names as the count rows whose press
        // handlers campoTempo shares.
        lines.AddRange(new[]
        {
            "tempoMeno.name = Meno", "tempoPiù.name = Più", "intertempoMeno.name = Meno", "intertempoPiù.name = Più",
            "tempoManualeMeno.name = Meno", "tempoManualePiù.name = Più",
        });
        return lines.ToArray();
    }

    private static string[] Scribis()
    {
        // The keyboard letters come in rows of 10, 10 and 7 keys. Children 7, 8 and 9 of the third
        // row are the arrows and Fine, set up in the initializer below.
        string[] riga0 = "a|b|c|d|e|f|g|h|i|l".Split('|'), riga1 = "m|n|o|p|q|r|s|t|u|v".Split('|'), riga2 = "z|à|è|é|ì|ò|ù".Split('|');
        // Uses the shared builder with the lists at contenitoreListe and the trailing rows at 8 to
        // 12, one less than Tachistoscopio's because Scribis adds only campoAccento at row 7.
        // ButtonSalva is only made interactable here and gets no onClick line.
        var lines = new List<string>(ListBuilder("contenitoreListe", 8, 9, 10, 11, 12))
        {
            "GestoreScribis:Image.color = #FFFFFF00", "GestoreScribis:Image.raycastTarget = false",
            "campoAccento @ ScenaFiltri/0/0/7",
            "DropdownShuffle @ ScenaImpostazioni/0", "DropdownCompito @ ScenaImpostazioni/1", "campoGrafia @ ScenaImpostazioni/2",
            "campoDimensione @ ScenaImpostazioni/3/1", "AnteprimaImpostazioni @ ScenaImpostazioni/4", "video @ ScenaImpostazioni/5",
            "Treno @ ScenaGioco/0", "ScenaImpostazioni/3/0:Text.text = Dimensione", "AnteprimaImpostazioni/1:Text.text = Esempio",
            "ButtonSalva:Button.interactable = true", "Topbar/0:Text.text = ", "Topbar/1:Button.onClick = EseguiDettato",
            "Tastiera/0/2/#7:Button.onClick = GestioneFocusLettera", "Tastiera/0/2/#7:Text.text = <",
            "Tastiera/0/2/#8:Button.onClick = GestioneFocusLettera", "Tastiera/0/2/#8:Text.text = >",
            "Tastiera/0/2/#9:Button.interactable = true", "Tastiera/0/2/#9:Text.text = Fine",
            "ScenaImpostazioni.active = false", "ScenaGioco.active = false", "Topbar.active = false", "Tastiera.active = false",
            "Treno.anim AvvioTreno = 1", "Treno.anim FineTreno = 1", "Tastiera.anim ApparizioneTastiera = 0.5",
            "Topbar.anim ApparizioneTop = 0.5", "Toast.anim AnimazioneToast = 2",
        };
        // The accent filter at row 7 offers Tutte, Sì and No.
        lines.AddRange(Choice("campoAccento", "Tutte|Sì|No"));
        lines.AddRange(Choice("DropdownShuffle", "No|Sì"));
        lines.AddRange(Choice("DropdownCompito", "Copia|Dettato"));
        // Scribis offers two writings only, so its campoGrafia caption starts on Minuscolo, not on
        // Iniziale maiuscola as in Tachistoscopio.
        lines.AddRange(Choice("campoGrafia", "Minuscolo|Maiuscolo"));
        lines.AddRange(Choice("campoDimensione", "Media|Piccola|Grande"));
        // the train: ten wagons, each with its letter and a focus mark (child 0)
        for (int i = 0; i < 10; i++)
            lines.AddRange(new[] { $"Treno/0/#{i}:TextMesh.text = ", $"Treno/0/#{i}/#0.active = false" });
        // the keyboard: two rows of ten letters, the accented letters, the arrows and Fine
        foreach (var (row, keys) in new[] { (0, riga0), (1, riga1), (2, riga2) })
            for (int i = 0; i < keys.Length; i++)
                lines.AddRange(new[] { $"Tastiera/0/{row}/#{i}:Text.text = {keys[i]}", $"Tastiera/0/{row}/#{i}:Button.onClick = SceltaFocusLettere" });
        // Keys are renamed after all their text and onClick lines, so those lines still find them
        // by index. Row 2 gets seven names here; its last three keys are named below.
        foreach (var (row, keys) in new[] { (0, riga0), (1, riga1), (2, riga2) })
            for (int i = 0; i < keys.Length; i++) lines.Add($"Tastiera/0/{row}/#{i}.name = {keys[i]}");
        // The arrows are named after the symbols they show, Fine after its text, and the top bar's
        // button ascolta.
        lines.AddRange(new[]
        {
            "Tastiera/0/2/#7.name = <", "Tastiera/0/2/#8.name = >", "Tastiera/0/2/#9.name = Fine", "Topbar/1.name = ascolta",
        });
        return lines.ToArray();
    }

    private static string[] Impiccato()
    {
        // Twenty-one letters, one per key; tasti.length = 21 below has to change with this string.
        const string lettere = "abcdefghilmnopqrstuvz";
        // Impiccato builds its own list with no list builder. parolaMostrata has 18 slots in
        // UIParola. The letter bounds start at 3 and 10 with valoreDaMeno disabled.
        var lines = new List<string>
        {
            "tasti.length = 21", "parolaMostrata.length = 18",
            // the filters: letters from/to, words, errors, hints, cutoff, each "- value +"
            "valoreDaMeno @ scenaFiltri/1/0/0", "valoreDa @ scenaFiltri/1/0/1", "valoreDaPiù @ scenaFiltri/1/0/2",
            "valoreAPiù @ scenaFiltri/1/1/0", "valoreA @ scenaFiltri/1/1/1", "valoreAMeno @ scenaFiltri/1/1/2",
            "campoClasseGrammaticale @ scenaFiltri/2", "campoFrequenza @ scenaFiltri/3",
            "numeroDiParoleMeno @ scenaFiltri/4/0", "valoreNumeroDiParole @ scenaFiltri/4/1", "numeroDiParolePiù @ scenaFiltri/4/2",
            "numeroDiErroriMeno @ scenaFiltri/5/0", "valoreNumeroDiErrori @ scenaFiltri/5/1", "numeroDiErroriPiù @ scenaFiltri/5/2",
            "numeroDiSuggerimentiMeno @ scenaFiltri/6/0/0", "valoreNumeroDiSuggerimenti @ scenaFiltri/6/0/1", "numeroDiSuggerimentiPiù @ scenaFiltri/6/0/2",
            "numeroDiCutoffMeno @ scenaFiltri/7/0", "valoreNumeroDiCutoff @ scenaFiltri/7/1", "numeroDiCutoffPiù @ scenaFiltri/7/2",
            "infoCutoffButton @ scenaFiltri/7/3", "campoPrecompila @ scenaFiltri/8/0", "infoPrecompilaButton @ scenaFiltri/8/1",
            "mostraButton @ scenaFiltri/9/0", "nascondiButton @ scenaFiltri/9/1", "listaDiParole @ scenaFiltri/10",
            "contenitoreParole @ scenaFiltri/11", "shuffleButton @ scenaFiltri/12", "iniziaButton @ scenaFiltri/13",
            // the game: the word's letters, the keyboard, lives, hints, energy, and the hidden exit
            "ComandoNascostoImpiccato @ comandoNascosto/0",
            "scenaFiltri/0/0:Text.text = Indietro", "valoreDa.text = 3", "valoreA.text = 10", "valoreDaMeno.interactable = false",
            "listaDiParole/0:Text.text = ", "UIVite/0:Text.text = ", "UISuggerimenti/0:Text.text = ", "UIBarraEnergia/0:Image.fillAmount = 0",
            "mostraButton:Text.text = Mostra le parole", "nascondiButton:Text.text = Nascondi le parole",
            "iniziaButton:Text.text = Inizia", "shuffleButton:Text.text = Rimescola",
            "PopUp/0/0:Text.text = ", "PopUp/0/1:Button.interactable = true", "PopUp/1:Text.text = ",
            "popUpRiprova/0/1:Button.interactable = true", "popUpRiprova/1:Text.text = Invio dei risultati non riuscito",
            "popUpRiprova/2:Button.interactable = true", "ComandoNascostoImpiccato:Image.color = #FFFFFF00",
            "Pianeta/1:SpriteRenderer.color = #FFFFFF00", "Pianeta/0/2.active = true",
            "numeroDiParoleMeno.onClick = CambiaNumeroDiParole", "numeroDiParolePiù.onClick = CambiaNumeroDiParole",
            "numeroDiErroriMeno.onClick = CambiaNumeroDiErrori", "numeroDiErroriPiù.onClick = CambiaNumeroDiErrori",
            "valoreNumeroDiErrori.onEndEdit = CambiaNumeroDiErrori", "numeroDiSuggerimentiMeno.onClick = CambiaNumeroDiSuggerimenti",
            "numeroDiSuggerimentiPiù.onClick = CambiaNumeroDiSuggerimenti", "valoreNumeroDiSuggerimenti.onEndEdit = CambiaNumeroDiSuggerimenti",
            "numeroDiCutoffMeno.onClick = CambiaNumeroDiCutoff", "numeroDiCutoffPiù.onClick = CambiaNumeroDiCutoff",
            "valoreNumeroDiCutoff.onEndEdit = CambiaNumeroDiCutoff", "valoreDaMeno.onClick = CambiaNumeroDiLettere",
            "valoreDaPiù.onClick = CambiaNumeroDiLettere", "valoreAMeno.onClick = CambiaNumeroDiLettere", "valoreAPiù.onClick = CambiaNumeroDiLettere",
            "scenaImpiccato.active = false", "Stelle.active = false", "Pianeta.active = false", "Tastiera.active = false",
            "UIVite.active = false", "UISuggerimenti.active = false", "UIBarraEnergia.active = false", "UIParola.active = false",
            "comandoNascosto.active = false", "mostraButton.active = false", "PopUp.active = false", "popUpRiprova.active = false",
            "caricamento.active = false",
            "Tastiera.anim ApparizioneTastiera = 0.5", "UIVite.anim ApparizioneUI = 0.5", "UIVite.anim ApparizioneVita = 0.5",
            "UIVite.anim AnimazioneVita = 0.3", "UIParola.anim ApparizioneParola = 0.5",
            "Pianeta.anim AnimazioneCorrettaImpiccato = 2.5", "Pianeta.anim AnimazioneErrataImpiccato = 2.5",
        };
        lines.AddRange(Choice("campoClasseGrammaticale", "Tutte|Nome|Verbo|Aggettivo|Avverbio"));
        lines.AddRange(Choice("campoFrequenza", "Tutte|Alta|Media|Bassa"));
        // Prefill starts on No; the other choices are Iniziali and Finali.
        lines.AddRange(Choice("campoPrecompila", "No|Iniziali|Finali"));
        // Four integer fields with five-character limits, starting at 5 words, 5 errors, 2 hints
        // and a cutoff of 3.
        foreach (var (field, value) in new[] { ("valoreNumeroDiParole", "5"), ("valoreNumeroDiErrori", "5"), ("valoreNumeroDiSuggerimenti", "2"), ("valoreNumeroDiCutoff", "3") })
            lines.AddRange(Field(field, value, true));
        // the word list: 99 rows, each its word (child 0), fewer and more prefilled letters, swap, delete
        for (int i = 0; i < 99; i++)
            lines.AddRange(new[] { $"contenitoreParole/#{i}/#0:Text.text = ", $"contenitoreParole/#{i}/#1:Button.interactable = true",
                $"contenitoreParole/#{i}/#2:Button.interactable = true", $"contenitoreParole/#{i}/#3:Button.interactable = true",
                $"contenitoreParole/#{i}/#4:Button.interactable = true", $"contenitoreParole/#{i}.active = false" });
        // Slot i's letter is the Text at UIParola/i/0, and every slot starts hidden.
        for (int i = 0; i < 18; i++) lines.AddRange(new[] { $"parolaMostrata{i} @ UIParola/{i}/0", $"UIParola/#{i}.active = false" });
        // Key i shows its letter in upper case and calls LetteraScelta: i = 9 gives L, since
        // lettere[9] is 'l'.
        for (int i = 0; i < lettere.Length; i++)
            lines.AddRange(new[] { $"tasti{i} @ Tastiera/0/{i}", $"tasti{i}/0:TextMeshProUGUI.text = {char.ToUpper(lettere[i])}", $"tasti{i}.onClick = LetteraScelta" });
        // The cutoff buttons become MenoCutoff and PiùCutoff, unlike the plain Meno and Più of the
        // other counts, and the letter bounds get Da/A suffixes.
        lines.AddRange(new[]
        {
            "numeroDiParoleMeno.name = Meno", "numeroDiParolePiù.name = Più", "numeroDiErroriMeno.name = Meno", "numeroDiErroriPiù.name = Più",
            "numeroDiSuggerimentiMeno.name = Meno", "numeroDiSuggerimentiPiù.name = Più", "numeroDiCutoffMeno.name = MenoCutoff",
            "numeroDiCutoffPiù.name = PiùCutoff", "valoreDaMeno.name = MenoDa", "valoreDaPiù.name = PiùDa", "valoreAMeno.name = MenoA",
            "valoreAPiù.name = PiùA", "scenaFiltri/0/0.name = indietro", "PopUp/0/1.name = chiudi", "popUpRiprova/0/1.name = chiudi",
            "popUpRiprova/2.name = riprova",
        });
        // Renamed only after all the word rows' lines above: children 1 to 4 become meno, più,
        // cambia and elimina.
        for (int i = 0; i < 99; i++)
            lines.AddRange(new[] { $"contenitoreParole/#{i}/#1.name = meno", $"contenitoreParole/#{i}/#2.name = più",
                $"contenitoreParole/#{i}/#3.name = cambia", $"contenitoreParole/#{i}/#4.name = elimina" });
        // Each key is named after its lowercase letter while it shows the uppercase one.
        for (int i = 0; i < lettere.Length; i++) lines.Add($"tasti{i}.name = {lettere[i]}");
        return lines.ToArray();
    }

    static partial void RegisterWordTools()
    {
        // The three line lists are built once, at registration, and each is passed as an array.
        Engine.Register(
            new SceneSpec("Tachistoscopio", typeof(GestoreTachistoscopio), Tachistoscopio()),
            new SceneSpec("Scribis", typeof(GestoreScribis), Scribis()),
            new SceneSpec("Impiccato", typeof(GestoreImpiccato), Impiccato()));
    }
}
