/*
 * Drives the word tools of the hub for a new student, covering building lists with filters, saving
 * them, playing them and posting results. Parole is loaded once from testo.csv so that lists can
 * be compared against the whole word table. Items and Shown read the screen dump, while Saved and
 * Stored query the server directly to check what was kept. Each test opens its tool through Open,
 * issues Do commands, and waits with Until for the results popup before reading stored sessions.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

/// <summary>The word tools reached from the training tools hub: Tachistoscopio, Scribis and
/// Impiccato, on the word and syllable tables of Assets/.</summary>
public class WordToolsTests
{
    /// <summary>
    /// Skip(1) drops the header row. The fourth comma-separated field of each line is taken as the
    /// word, using a plain comma split.
    /// </summary>
    private static readonly string[] Parole = File.ReadAllLines(Path.Combine(Device.AssetsPath, "testo.csv")).Skip(1)
        .Select(l => l.Split(',')[3]).ToArray();

    /// <summary>A signed-in teacher with one student opens a tool of the hub.</summary>
    private static void Open(string tool)
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // Child 3 of the selected-student popup leads to the hub. Every tool except the
        // tachistoscope is reached through the Scrittura button first.
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/3");
        if (tool != "tachistoscopioButton") Do("click Scrittura");
        Do("click " + tool);
    }

    /// <summary>The items of the list being built, as shown.</summary>
    private static List<string> Items => Regex.Matches(ScreenText, @"PrefabParola\(Clone\)/0 ""(.*)""").Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// Matches only lines indented by exactly two spaces. A path that is not listed gives an empty
    /// string, not null.
    /// </summary>
    private static string Shown(string path) => Regex.Match(ScreenText, "^  " + Regex.Escape(path) + " \"(.*)\"$", RegexOptions.Multiline).Groups[1].Value;

    /// <summary>The sessions the server stored for a game, with their rows.</summary>
    private static JArray Stored(string game) => JArray.Parse(StoredSessions(game));

    /// <summary>The student's saved lists on the server.</summary>
    private static JArray Saved()
    {
        // The saved lists are fetched for the student id held in
        // GestoreInterfaccia.idStudenteSelezionato.
        var request = new HttpRequestMessage(HttpMethod.Get, "https://apps.example/ted-mobile/liste/" + GestoreInterfaccia.idStudenteSelezionato);
        // The bearer token is the one the app keeps in PlayerPrefs, so this query sees the same
        // account as the app.
        request.Headers.TryAddWithoutValidation("authorization", "Bearer " + PlayerPrefs.GetString("token"));
        // The request is sent synchronously, and the reply's data array is returned.
        return (JArray)JObject.Parse(new HttpClient().Send(request).Content.ReadAsStringAsync().Result)["data"];
    }

    private static void Until(Func<bool> done)
    {
        // Stops after 120 quarter-second steps, 30 simulated seconds, then reports the dump and
        // errors on failure.
        for (int i = 0; i < 120 && !done(); i++) Engine.Run(0.25f);
        Assert.True(done(), ScreenText + "\n" + string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void TachistoscopioBuildsListsOfWordsPairsSyllablesAndNonWords()
    {
        Open("tachistoscopioButton");
        // A count of 4 builds four distinct words.
        Do("click nuovaListaButton", "type numeroDiParole/1/1 4");
        Assert.Equal(4, Items.Distinct().Count());
        // Only three adjectives match, so the title shows 3 of the 4 asked for.
        Do("pick campoClasseGrammaticale Aggettivo");
        Assert.Equal(new[] { "caro", "sette", "verde" }, Items.OrderBy(x => x));
        Assert.Equal("Parole (3/4)", Shown("listaDiParole/0"));
        // Tutte lifts the filter, and Più raises the count to five.
        Do("pick campoClasseGrammaticale Tutte", "click Più");
        Assert.Equal(5, Items.Count);
        List<string> before = Items;
        // cambia replaces only entry 0, with a word not already in the list; the other entries
        // keep their order.
        Do("click contenitoreParole/#0/cambia");
        Assert.DoesNotContain(Items[0], before);
        Assert.Equal(before.Skip(1), Items.Skip(1));
        before = Items;
        // elimina removes entry 1, and the entries after it move up.
        Do("click contenitoreParole/#1/elimina");
        Assert.Equal(before.Where((x, i) => i != 1), Items);
        Do("click rimescolaButton");
        Assert.Equal(4, Items.Distinct().Count());

        // Pairs are shown as "a/b". Asking for ten still gives only five, compared here by their
        // second words.
        Do("pick contenutoDellaLista/1 \"Coppie minime\"", "type numeroDiCoppieMinime/1/1 10");
        Assert.Equal(new[] { "carro", "cassa", "notte", "palla", "sette" }, Items.Select(x => x.Split('/')[1]).OrderBy(x => x));
        // These two clicks in the structure filter narrow the pairs to two.
        Do("click ScenaFiltri/0/0/13/2", "click PopUpStrutturaSillabicaDoppie/1/#2/T");
        Assert.Equal(new[] { "note/notte", "sete/sette" }, Items.OrderBy(x => x));
        // Switching to Fonemi with k and p leaves the single pair cane/pane.
        Do("pick campoDoppieFonemi Fonemi", "type ScenaFiltri/0/0/13/3/0 k", "type ScenaFiltri/0/0/13/3/2 p");
        Assert.Equal(new[] { "cane/pane" }, Items);

        // The CCV syllable option leaves five syllables.
        Do("pick contenutoDellaLista/1 Sillabe", "click strutturaOrtograficaSillaba/1", "click PopUpSillaba/1/#1/CCV");
        Assert.Equal(new[] { "bra", "cre", "fla", "pri", "tro" }, Items.OrderBy(x => x));
        // Ten non-words are listed, and none of them is a word of Parole.
        Do("pick contenutoDellaLista/1 \"Non parole\"", "click PiùDa", "click MenoA", "click MenoA");
        Assert.Equal(10, Items.Count);
        Assert.DoesNotContain(Items, Parole.Contains);
        // one fewer, then ten more twice: the list saved is the one shown
        Do("click Meno", "call PointerDownPiù Più", "call PointerUpPiù Più");
        // nonWords is taken after the hold, and Saved must return it joined by single spaces.
        List<string> nonWords = Items;
        Do("click ButtonSalva", "type PopUpSalvaLista/3 Non parole", "click salva", "click chiudi");
        Assert.Equal(string.Join(" ", nonWords), (string)Saved().Single()["elenco"]);
        // a changed non-word begins with the typed start, which is longer than some syllables
        Do("type campoInizialeDelleParole bra", "click contenitoreParole/#0/cambia");
        Assert.StartsWith("bra", Items[0]);
        // Typing no value clears the start. CV for the first syllable and CVC for the second make
        // every new non-word consonant, vowel, consonant, vowel, consonant.
        Do("type campoInizialeDelleParole", "click 1ª/1", "click PopUpNonParole/1/#0/CV", "click 2ª/1", "click PopUpNonParole/1/#1/CVC", "click contenitoreParole/#0/cambia");
        Assert.All(Items, x => Assert.Matches("^[^aeiou][aeiou][^aeiou][aeiou][^aeiou]$", x));

        // the pairs of a new visit are the table's, once
        Do("click Indietro", "click tachistoscopioButton", "click nuovaListaButton", "pick contenutoDellaLista/1 \"Coppie minime\"");
        // A fresh visit offers the table's five pairs again, without duplicates.
        Assert.Equal(5, Items.Count);
        // reshuffling a list that no word matches shows it empty
        Do("pick contenutoDellaLista/1 Parole", "type numeroDiParole/1/1 1", "type campoInizialeDelleParole zzq", "click rimescolaButton");
        // A start that no word has empties the list without logging any error.
        Assert.Empty(Items);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TachistoscopioSavesListsAndShowsUsesAndDeletesTheSavedOnes()
    {
        Open("tachistoscopioButton");
        // With no saved list, the placeholder messaggioNessunaLista is listed.
        Assert.Contains("messaggioNessunaLista", ScreenText);
        // held for a second, + adds ten twice: every word of the table, each once
        Do("click nuovaListaButton", "call PointerDownPiù Più", "call PointerUpPiù Più");
        // After the hold the list holds every word of Parole exactly once, in any order.
        List<string> shown = Items;
        Assert.Equal(Parole.OrderBy(x => x), shown.OrderBy(x => x));
        Do("click ButtonSalva", "type PopUpSalvaLista/3 Prima lista", "click salva");
        // Saving shows its confirmation as the title PopUp/0/0.
        Assert.Equal("Operazione completata", Shown("PopUp/0/0"));
        Assert.Equal(string.Join(" ", shown), (string)Saved().Single()["elenco"]);

        Do("click chiudi", "click Indietro", "click tachistoscopioButton");
        Assert.Contains("/1/0 \"Prima lista\"", ScreenText);
        Do("click contentListePaziente/#0");
        // The preview joins the saved words with " / " in the order they were saved.
        Assert.Equal(string.Join(" / ", shown), Shown("anteprimaListaSelezionata"));
        Do("click buttonUsaQuestaLista", "type campoTempo/1 100", "type campoIntertempo/1 0", "click ButtonAvanti", "click ButtonAvanti",
            "click chiudi", "click ButtonAvanti");
        Until(() => ScreenText.Contains("Risultati"));
        // One tachi session is stored, and its rows follow the list order.
        JToken rows = Stored("tachi").Single()["dati"];
        Assert.Equal(shown, rows.Select(r => (string)r["parola"]));
        // The regex finds the csv line whose fourth field is the word and takes the single digit
        // after five more fields, which is the tenth column. Each row's numSillabe must equal that
        // digit.
        Assert.All(rows, r => Assert.Equal(Regex.Match(File.ReadAllText(Path.Combine(Device.AssetsPath, "testo.csv")),
            @"\n[^,]*,[^,]*,[^,]*," + (string)r["parola"] + @",(?:[^,]*,){5}(\d)").Groups[1].Value, (string)r["numSillabe"]));
        // Deleting removes the list both from the screen and from the server.
        Do("click chiudi", "click buttonEliminaLista", "click elimina");
        Assert.DoesNotContain("Prima lista", ScreenText);
        Assert.Empty(Saved());
    }

    [Fact]
    public void ListNamesNeedThreeLettersAndMustNotBeTaken()
    {
        Open("tachistoscopioButton");
        // An empty name is refused with a toast, and so is a two-character name.
        Do("click nuovaListaButton", "click ButtonSalva", "click salva");
        Assert.Equal("Compila il campo nome", Engine.Toast);
        Do("type PopUpSalvaLista/3 ab", "click salva");
        Assert.Equal("Il nome deve essere lungo almeno tre caratteri", Engine.Toast);
        // The same name is saved a second time from a new visit; the toast refuses it, and the
        // server keeps a single list.
        Do("type PopUpSalvaLista/3 Animali", "click salva", "click chiudi", "click Indietro", "click tachistoscopioButton",
            "click nuovaListaButton", "click ButtonSalva", "type PopUpSalvaLista/3 Animali", "click salva");
        Assert.Equal("Hai già salvato una lista con questo nome", Engine.Toast);
        Assert.Single(Saved());
    }

    [Fact]
    public void TachistoscopioShowsEachWordForItsTimeAndPostsTheResults()
    {
        Open("tachistoscopioButton");
        Do("click nuovaListaButton", "type numeroDiParole/1/1 2");
        List<string> words = Items;
        // With verification on and the Maiuscolo spelling chosen, the words are shown upper-cased.
        Do("click ButtonAvanti", "pick campoModalitàVerifica Sì", "click ButtonAvanti", "pick campoGrafia Maiuscolo", "click ButtonAvanti");
        Assert.Contains("popUpGesture", ScreenText);
        // Half a second after starting, MostraLista/0 shows "2".
        Do("click chiudi", "click ButtonAvanti", "wait 0.5");
        Assert.Equal("2", Shown("MostraLista/0"));
        Do("wait 2.5");
        Assert.Equal(words[0].ToUpper(), Shown("MostraLista/0"));
        // The tap at 0,0 comes while the first word is shown, and 0.6 s later the second word is.
        Do("tap 0,0", "wait 0.6");
        Assert.Equal(words[1].ToUpper(), Shown("MostraLista/0"));
        Until(() => ScreenText.Contains("Risultati"));
        // With two words the summary reports 3000 ms and one right. The stored rows mark the first
        // word False and the second True.
        Assert.Equal("Segna i risultati / Tempo impiegato: 3000ms / Numero di parole: 2 / Corrette: 1", Shown("PopUp/1"));
        var session = (JObject)Stored("tachi").Single();
        Assert.Equal("True", (string)session["esercizio"]["verifica"]);
        Assert.Equal(words, session["dati"].Select(r => (string)r["parola"]));
        Assert.Equal(new[] { "False", "True" }, session["dati"].Select(r => (string)r["accuratezza"]));
    }

    [Fact]
    public void ShuffledMinimalPairsRunAsPairsAndArePostedWithTheirSyllables()
    {
        Open("tachistoscopioButton");
        // The pairs are filtered to k and p, and shuffling is turned on before the run.
        Do("click nuovaListaButton", "pick contenutoDellaLista/1 \"Coppie minime\"", "pick campoDoppieFonemi Fonemi",
            "type ScenaFiltri/0/0/13/3/0 k", "type ScenaFiltri/0/0/13/3/2 p", "click ButtonAvanti", "pick DropdownShuffle Sì",
            "click ButtonAvanti", "click ButtonAvanti", "click chiudi", "click ButtonAvanti");
        Until(() => ScreenText.Contains("Risultati"));
        var session = (JObject)Stored("tachi").Single();
        // The structure is stored as "k/p", and the pair is posted as two rows, cane then pane,
        // each with two syllables.
        Assert.Equal("k/p", (string)session["esercizio"]["stringaStruttura"]);
        Assert.Equal(new[] { "cane", "pane" }, session["dati"].Select(r => (string)r["parola"]));
        Assert.Equal(new[] { "2", "2" }, session["dati"].Select(r => (string)r["numSillabe"]));
    }

    [Fact]
    public void TachistoscopioManualModeStepsOnTapsAndTheHiddenExitLeavesUnposted()
    {
        Open("tachistoscopioButton");
        Do("click nuovaListaButton", "type numeroDiParole/1/1 3");
        List<string> words = Items;
        // In Manuale mode the shown word changes only on taps.
        Do("click ButtonAvanti", "pick DropdownModalitàPresentazione Manuale", "click ButtonAvanti", "click ButtonAvanti",
            "click chiudi", "click ButtonAvanti", "wait 3");
        // Words are shown with only the first letter upper-cased.
        Assert.Equal(words[0].ToUpper()[0] + words[0][1..], Shown("MostraLista/0"));
        // A tap right of centre moves forward, and a tap left of centre moves back.
        Do("tap 5,0");
        Assert.Equal(words[1].ToUpper()[0] + words[1][1..], Shown("MostraLista/0"));
        Do("tap -5,0");
        Assert.Equal(words[0].ToUpper()[0] + words[0][1..], Shown("MostraLista/0"));
        // The drag between (-8.5, 4.5) and (8.5, 4.5), followed by a click on
        // GestoreTachistoscopio, returns to the list screen, and no session is stored.
        Do("drag -8.5,4.5 8.5,4.5", "click GestoreTachistoscopio", "wait 2");
        Assert.Contains("rimescolaButton", ScreenText);
        Assert.DoesNotContain("MostraLista/0", ScreenText);
        Assert.Empty(Stored("tachi"));
    }

    [Fact]
    public void AFailedPostOffersARetryThatSendsTheResults()
    {
        Open("tachistoscopioButton");
        Do("click nuovaListaButton", "type numeroDiParole/1/1 1", "click ButtonAvanti", "click ButtonAvanti", "click ButtonAvanti", "click chiudi");
        // The real token is saved first, then replaced before the post, so the post fails and a
        // riprova button is listed.
        string token = PlayerPrefs.GetString("token");
        PlayerPrefs.SetString("token", "scaduto");
        Do("click ButtonAvanti", "wait 6");
        Assert.Contains("riprova [button]", ScreenText);
        // Putting the real token back before riprova lets the retry store exactly one session.
        PlayerPrefs.SetString("token", token);
        Do("click riprova");
        Until(() => ScreenText.Contains("Risultati"));
        Assert.Single(Stored("tachi"));
    }

    [Fact]
    public void TachistoscopioFiltersWordsBySyllablesAndTheirSpelling()
    {
        Open("tachistoscopioButton");
        // Twenty words are asked for, the syllable range is narrowed, and the first-syllable
        // picker is opened.
        Do("click nuovaListaButton", "type numeroDiParole/1/1 20", "click PiùDa", "click MenoA", "click MenoA", "click 1ª/1");
        // In that picker CVC is clickable, while VC is listed but not interactable.
        Assert.Contains("\n  CVC \"CVC\" [button]\n", ScreenText);
        Assert.Contains("\n  VC \"VC\" [button, not interactable]", ScreenText);
        Do("click PopUpNSillaba/1/#1/CVC");
        // A CVC first syllable keeps eight words; adding the start "p" keeps two of them.
        Assert.Equal(new[] { "carro", "cassa", "città", "notte", "palla", "parla", "sette", "verde" }, Items.OrderBy(x => x));
        Do("type campoInizialeDelleParole p");
        Assert.Equal(new[] { "palla", "parla" }, Items.OrderBy(x => x));
        // Clearing the start and picking TUTTE lift those filters; Bassa frequency then leaves two
        // words.
        Do("type campoInizialeDelleParole", "click 1ª/1", "click PopUpNSillaba/1/#0/TUTTE", "pick campoFrequenza Bassa");
        Assert.Equal(new[] { "carro", "pala" }, Items.OrderBy(x => x));
        Do("pick campoSillabaAccentata Ultima");
        // Stress on the last syllable matches none of them, so the title shows 0 of 20.
        Assert.Equal("Parole (0/20)", Shown("listaDiParole/0"));
    }

    [Fact]
    public void ScribisSavesAListAndPlaysItByDictation()
    {
        Open("scribisButton");
        Do("click nuovaListaButton", "pick contenutoDellaLista/1 \"Coppie minime\"");
        // The pairs option lists five items containing '/'.
        Assert.Equal(5, Items.Count(x => x.Contains('/')));
        Do("pick contenutoDellaLista/1 Parole", "type numeroDiParole/1/1 1", "type campoInizialeDelleParole zzq", "click rimescolaButton");
        Assert.Empty(Items);
        Assert.Empty(Engine.Errors);
        // The start "tr" leaves one word, which is saved as Treni and previewed as treno.
        Do("type campoInizialeDelleParole tr", "click ButtonSalva",
            "type PopUpSalvaLista/3 Treni", "click salva", "click chiudi", "click Indietro", "click scribisButton", "click contenitoreListe/#0");
        Assert.Equal("treno", Shown("anteprimaListaSelezionata"));
        // In Dettato mode the word is spoken rather than shown.
        Do("click buttonUsaQuestaLista", "pick DropdownCompito Dettato", "click ButtonAvanti", "click chiudi", "click ButtonAvanti", "wait 1");
        Assert.Equal("treno", Engine.Spoken.Last());
        Do("click t", "click r", "click e", "click n", "click o");
        // The typed letters fill children 5 to 9 of Treno/0, one letter each.
        Assert.Equal("treno", string.Concat(Enumerable.Range(5, 5).Select(i => Shown("Treno/0/" + i))));
        Do("click Fine");
        Until(() => ScreenText.Contains("Risultati"));
        Assert.StartsWith("Parole corrette: 1/1", Shown("PopUp/1"));
        // The dictated word is stored with two syllables.
        Assert.Equal("2", (string)Stored("scribis").Single()["dati"][0]["numSillabe"]);
        Do("click chiudi", "click buttonEliminaLista", "click elimina");
        Assert.Empty(Saved());
    }

    [Fact]
    public void ScribisSavesTheNonWordsItShowsAndMakesThemOfOneSyllable()
    {
        Open("scribisButton");
        // Meno followed by a held Più sets the list, and the saved list must equal what is shown
        // after the hold.
        Do("click nuovaListaButton", "pick contenutoDellaLista/1 \"Non parole\"", "click Meno", "call PointerDownPiù Più", "call PointerUpPiù Più");
        List<string> shown = Items;
        Do("click ButtonSalva", "type PopUpSalvaLista/3 Non parole", "click salva", "click chiudi");
        Assert.Equal(string.Join(" ", shown), (string)Saved().Single()["elenco"]);
        // one syllable, and a start that only a real word of the table has (the list was rebuilt
        // for ever)
        Do("click MenoA", "click MenoA", "click MenoA", "type campoInizialeDelleParole la");
        // After three MenoA clicks and the start "la", shown.Count of the items begin with "la".
        Assert.Equal(shown.Count, Items.Count(x => x.StartsWith("la")));
    }

    [Fact]
    public void ScribisPostsTheSyllablesOfASavedSyllableOrNonWordList()
    {
        Open("scribisButton");
        // The loop saves a one-item syllable list and then a one-item non-word list, each named
        // after its count field, and plays each one.
        string[] counts = { "numeroDiSillabe", "numeroDiNonParole" };
        foreach (string count in counts)
        {
            // contenitoreListe/#index opens the list just saved: index 0 on the first pass and 1
            // on the second.
            Do("click nuovaListaButton", "pick contenutoDellaLista/1 " + (count == counts[0] ? "Sillabe" : "\"Non parole\""), $"type {count}/1/1 1",
                "click ButtonSalva", "type PopUpSalvaLista/3 " + count, "click salva", "click chiudi", "click Indietro", "click scribisButton",
                "click contenitoreListe/#" + Array.IndexOf(counts, count), "click buttonUsaQuestaLista", "click ButtonAvanti", "click popUpGesture/0/1",
                "click ButtonAvanti", "wait 1");
            // Every character in the top bar is clicked, which copies the item exactly.
            foreach (char c in Shown("Topbar/0")) Do("click " + c);
            Do("click Fine");
            Until(() => ScreenText.Contains("Risultati"));
            Do("click chiudi");
        }
        // The syllable session stores numSillabe "1", while the non-word session stores no value.
        Assert.Equal(new[] { "1", null }, Stored("scribis").Select(r => (string)r["dati"][0]["numSillabe"]));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ScribisChecksTheCopiedWordsAndPostsEachGamesOwnTimes()
    {
        Open("scribisButton");
        Do("click nuovaListaButton", "type numeroDiParole/1/1 2", "click ButtonAvanti", "pick campoGrafia Maiuscolo",
            "click ButtonAvanti", "click chiudi", "click ButtonAvanti", "wait 1");
        // The top bar shows the word upper-cased but the keys are lower-case, so each character is
        // lowered before clicking.
        string first = Shown("Topbar/0");
        foreach (char c in first) Do("click " + char.ToLower(c));
        // The second word gets only "a", which is stored as "A" and scored wrong.
        Do("click Fine", "wait 3", "click a", "click Fine");
        Until(() => ScreenText.Contains("Risultati"));
        Assert.StartsWith("Parole corrette: 1/2", Shown("PopUp/1"));
        JToken rows = Stored("scribis").Single()["dati"];
        Assert.Equal(new[] { first, "A" }, rows.Select(r => (string)r["parolaProdotta"]));
        Assert.Equal(new[] { "True", "False" }, rows.Select(r => (string)r["accuratezza"]));

        // A second run answers both words after waits. Its session has two rows whose first onset
        // differs from the first session's.
        Do("click chiudi", "click ButtonAvanti", "click ButtonAvanti", "wait 3", "click a", "click Fine", "wait 3", "click Fine");
        Until(() => Stored("scribis").Count == 2);
        JToken second = Stored("scribis")[1]["dati"];
        Assert.Equal(2, second.Count());
        Assert.NotEqual((string)rows[0]["onset"], (string)second[0]["onset"]);
    }

    [Fact]
    public void ImpiccatoIsWonWithHintsAndLostWhenLivesRunOut()
    {
        Open("impiccatoButton");
        // With 2 errors allowed, one wrong letter leaves UIVite at 1.
        Do("type valoreNumeroDiParole 1", "type valoreNumeroDiErrori 2", "type valoreNumeroDiCutoff 1");
        string word = Regex.Match(ScreenText, @"contenitoreParole/\d+/0 ""(\w+)""").Groups[1].Value.ToLower();
        // wrong is the first letter of this set that the word lacks, so clicking it is a miss.
        char wrong = "zqvhfbdg".First(c => !word.Contains(c));
        Do("click iniziaButton", "wait 4", "click " + wrong);
        Assert.Equal("1", Shown("UIVite/0"));
        // Using one hint shows 1 on UISuggerimenti.
        Do("click UISuggerimenti");
        Assert.Equal("1", Shown("UISuggerimenti/0"));
        // Each distinct letter is clicked once, including any the hint already revealed.
        foreach (char c in word.Distinct()) Do("click " + c);
        Until(() => ScreenText.Contains("Risultati"));
        Assert.Equal("Totale parole indovinate: 1/1 / Aiuti utilizzati: 1", Shown("PopUp/1"));
        Assert.True(Engine.Resolve("Pianeta/0/2", false).gameObject.activeSelf);
        JToken row = Stored("impiccato").Single()["dati"][0];
        Assert.Equal(word, (string)row["parola"]);
        Assert.Equal("True", (string)row["accuratezza"]);
        // The stored row keeps the wrong letter and exactly one hinted letter.
        Assert.Equal(wrong.ToString(), (string)row["lettereErrate"][0]);
        Assert.Single(row["lettereSuggerite"]);

        // The second game clicks the same wrong letter and then the last letter of the set that
        // the word lacks, which uses up the lives and loses the word.
        Do("click chiudi", "click iniziaButton", "wait 4", "click " + wrong, "click " + "zqvhfbdg".Last(c => !word.Contains(c)));
        Until(() => ScreenText.Contains("Risultati"));
        Assert.StartsWith("Totale parole indovinate: 0/1", Shown("PopUp/1"));
        Assert.False(Engine.Resolve("Pianeta/0/2", false).gameObject.activeSelf);
        Assert.Equal("False", (string)Stored("impiccato")[1]["dati"][0]["accuratezza"]);
    }

    [Fact]
    public void ImpiccatoTakesNoLetterWhileItMovesToTheNextWord()
    {
        Open("impiccatoButton");
        // parla and cantare: the a, found last, fills two cells; the second word's is hinted
        Do("pick campoClasseGrammaticale Verbo", "type valoreNumeroDiParole 2");
        // Both words are read in list order and lower-cased.
        string[] words = Regex.Matches(ScreenText, @"contenitoreParole/\d+/0 ""(\w+)""").Select(m => m.Groups[1].Value.ToLower()).ToArray();
        Do("click iniziaButton", "wait 4");
        // OrderBy(c == 'a') sorts false before true, so 'a' is clicked last and completes the
        // first word.
        foreach (char c in words[0].Distinct().OrderBy(c => c == 'a')) Do("click " + c);
        // z is clicked right after the winning letter, while the game moves to the next word.
        Do("click z");
        foreach (char c in words[1].Distinct().Where(c => c != 'a')) Do("click " + c);
        // The hint fills the second word's 'a', and z follows again at once.
        Do("click UISuggerimenti", "click z");
        Until(() => ScreenText.Contains("Risultati"));
        Assert.Empty(Engine.Errors);
        // No stored row has z among its tastiScelti.
        Assert.All(Stored("impiccato").Single()["dati"], r => Assert.DoesNotContain("z", r["tastiScelti"].Values<string>()));
    }

    [Fact]
    public void ImpiccatoPrefillsTheFirstLettersAndHidesTheHints()
    {
        Open("impiccatoButton");
        // With Iniziali prefill chosen and più clicked on entry 0, the single word is read from
        // the list.
        Do("type valoreNumeroDiParole 1", "pick campoPrecompila Iniziali", "click contenitoreParole/#0/più");
        string word = Regex.Match(ScreenText, @"contenitoreParole/\d+/0 ""(\w+)""").Groups[1].Value.ToLower();
        Do("pick campoPrecompila No", "pick campoPrecompila Iniziali", "click contenitoreParole/#0/più", "click iniziaButton", "wait 4");
        // The first two cells show the word's first two letters upper-cased, and the third shows
        // "_".
        Assert.Equal(word[..2].ToUpper(), Shown("parolaMostrata0") + Shown("parolaMostrata1"));
        Assert.Equal("_", Shown("parolaMostrata2"));
        // With prefill on, no UISuggerimenti object is listed.
        Assert.DoesNotContain("UISuggerimenti", ScreenText);
        Assert.Empty(Engine.Errors);
    }
}
