/*
 * End-to-end tests for the SentenceCorrector exercise. Sentences are shown with some words altered
 * by a chosen error type, and the player taps each wrong word, retypes it on the on-screen
 * keyboard and confirms the sentence. Enter signs in and reaches the scene, optionally limiting
 * the sentences database. Play goes from the list screen to the game, and Slots, ErrorSlots, Click
 * and Retype work on the word slots of the shown sentence. Results are read back from the server
 * with Session and Server, and private manager state with Field. Each test calls Enter before any
 * other helper, because all of them read Engine.Manager as the exercise's manager.
 */
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class SentenceCorrectorTests
{
    /// <summary>
    /// The colour of an earned star and, in Mostra mode, of a revealed word.
    /// </summary>
    private static readonly Color32 Arancio = new Color32(255, 146, 3, 255);

    /// <summary>Signed in with one student, the sentences database holding only the given
    /// sentences (all of it if none), in the SentenceCorrector through the training tools hub.</summary>
    private static void Enter(params string[] frasi)
    {
        AtTrainingTools();
        // With no sentences given, the whole database is left in place. Otherwise its rows are
        // replaced before the scene is entered, so the exercise filters only these.
        if (frasi.Length > 0)
        {
            List<Frasi.Riga> rows = GestoreInterfaccia.frasi.GetRowList();
            rows.Clear();
            rows.AddRange(frasi.Select(f => new Frasi.Riga { frase = f }));
        }
        Do("click Scrittura", "click sentenceCorrector");
        Assert.Equal("SentenceCorrector", Engine.SceneName);
    }

    /// <summary>From the lists screen through filters and settings into the game (the first
    /// time, Inizia only shows the gesture help).</summary>
    private static void Play(params string[] settings)
    {
        // Two Avanti clicks go from the lists screen past the filters to the settings, where the
        // given steps are applied.
        Do("click ButtonAvanti", "click ButtonAvanti");
        Do(settings);
        Do("click ButtonAvanti", "click popUpGesture/0/1", "click ButtonAvanti");
        Assert.True(Engine.Resolve("ScenaGioco", false).gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Reads a non-public instance field of the current manager by reflection. GetField returns
    /// null for an unknown name, so a wrong name fails with a NullReferenceException.
    /// </summary>
    private static T Field<T>(string name) =>
        (T)typeof(GestoreSentenceCorrector).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Engine.Manager);

    /// <summary>
    /// Returns the active word slots of the shown sentence, in order, looking at no more than 18
    /// children. Missing or hidden children are skipped.
    /// </summary>
    private static List<Transform> Slots() => Enumerable.Range(0, 18).Select(i => Engine.Resolve("ScenaMostraFrase/#0/#" + i, false))
        .Where(t => t != null && t.gameObject.activeSelf).ToList();

    /// <summary>
    /// Words left as they were are slots named "/". An altered word's slot keeps its intended word
    /// as the name of its first child, which the tests use as the target.
    /// </summary>
    private static List<Transform> ErrorSlots() => Slots().Where(t => t.name != "/").ToList();

    /// <summary>
    /// The "#n" path segment is the sibling index, so this addresses the same child that Slots
    /// resolved.
    /// </summary>
    private static string Click(Transform slot) => "click ScenaMostraFrase/#0/#" + slot.GetSiblingIndex();

    /// <summary>Once the keyboard is up, clears its word and types another on the on-screen keys,
    /// then confirms it and waits for the sentence to be redrawn.</summary>
    private static void Retype(string word)
    {
        // The wait lets the keyboard appear. The Canc presses then clear as many characters as the
        // current word has.
        Do("wait 1");
        int typed = ((GestoreSentenceCorrector)Engine.Manager).parolaDaScrivereText.text.Length;
        for (int i = 0; i < typed; i++) Do("click Canc");
        foreach (char c in word)
        {
            // Searches three rows of ten keys for the one whose label equals the character. The
            // match is case-sensitive, so in Maiuscolo the word must be passed in capitals, and
            // First throws if no key shows the character.
            string key = Enumerable.Range(0, 3).SelectMany(r => Enumerable.Range(0, 10).Select(k => $"Tastiera/#0/#{r}/#{k}"))
                .First(p => Engine.Resolve(p, false)?.GetComponent<Text>().text == c.ToString());
            Do("click " + key);
        }
        Do("click buttonConfermaParolaDaScrivere", "wait 1");
    }

    private static JsonElement Server(string url)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        // The token is sent as the raw authorization header value, with no scheme.
        request.Headers.TryAddWithoutValidation("authorization", PlayerPrefs.GetString("token"));
        return JsonDocument.Parse(new HttpClient().Send(request).Content.ReadAsStringAsync().Result).RootElement;
    }

    /// <summary>
    /// Single requires exactly one recorded exercise, so each test plays only one session before
    /// calling this.
    /// </summary>
    private static JsonElement Session() => Server("https://apps.example/ted/edu/sentence/esercizio").EnumerateArray().Single();

    [Fact]
    public void TheWrongWordIsRetypedOnTheKeyboardAndTheResultsArePostedAndShown()
    {
        Enter("Il gatto dorme sul divano");
        Play();
        // With the default settings, exactly one word of the sentence is altered.
        Transform slot = ErrorSlots().Single();
        string target = slot.GetChild(0).name;
        Assert.NotEqual(target, slot.GetComponentInChildren<Text>().text);

        Do(Click(slot));
        Retype(target);
        Assert.Equal(target, slot.GetComponentInChildren<Text>().text);
        Do("click buttonConfermaFrase");
        // Confirming right away colours the first star orange. The three-second wait then lets the
        // results screen appear.
        Assert.Equal(Arancio, (Color32)Engine.Resolve("StelleTransform/#0", false).GetComponent<Image>().color);
        Do("wait 3");
        Assert.Contains("\"Frasi corrette: 1/1", ScreenText);

        JsonElement session = Session();
        // These are the default content and error type when no filter is picked.
        Assert.Equal("Errori fonologici", session.GetProperty("esercizio").GetProperty("contenuto").GetString());
        Assert.Equal("Omissione", session.GetProperty("esercizio").GetProperty("tipoErrore").GetString());
        JsonElement row = session.GetProperty("dati").EnumerateArray().Single();
        Assert.Equal(target, row.GetProperty("parolaTarget").GetString());
        Assert.Equal(target, row.GetProperty("parolaProdotta").GetString());
        // accuratezza is stored as the string "True" or "False".
        Assert.Equal("True", row.GetProperty("accuratezza").GetString());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLastWordIsMendedWithoutItsFullStop()
    {
        Enter("Il nonno.");
        Play();
        // Taken before the first interaction, as the lower bound for the reaction time checked
        // below.
        float shown = Time.time;
        Transform slot = ErrorSlots().Single();
        Do(Click(slot));
        Retype("nonno");
        // Only "nonno" is retyped, yet the slot shows "nonno.": the full stop stays outside the
        // retyped part.
        Assert.Equal("nonno.", slot.GetComponentInChildren<Text>().text);
        // the sentence restored keeps its one onset and its reaction time
        Do("click buttonRipristinaFrase", "wait 3", Click(ErrorSlots().Single()));
        Retype("nonno");
        float confirmed = Time.time;
        Do("click buttonConfermaFrase", "wait 3");
        Assert.Contains("\"Frasi corrette: 1/1", ScreenText);
        JsonElement row = Session().GetProperty("dati").EnumerateArray().Single();
        Assert.Contains("Onset medio: " + row.GetProperty("onset").GetString() + "ms", ScreenText);
        // tr must be at least the milliseconds since the sentence was first shown, so restoring
        // the sentence must not restart its timer. The upper bound of 1e6 only keeps the range
        // open.
        Assert.InRange(int.Parse(row.GetProperty("tr").GetString()), (confirmed - shown) * 1000, 1e6);
    }

    [Fact]
    public void ASavedListIsPlayedWithItsOwnSentencesAndErrorAndPosted()
    {
        string[] frasi = { "Il gatto mangia la pappa", "La mamma compra il latte", "Il nonno legge un libro" };
        Enter(frasi);
        // numeroDiFrasi/1/1 is the field for the number of sentences, set here to all three.
        Do("pick DropdownContenuto \"Errori fonetici\"", "pick DropdownTipoErrore Doppie", "type numeroDiFrasi/1/1 3");
        // The list is saved as Doppie and the confirmation is closed. Leaving and re-entering the
        // exercise makes the lists screen load the saved list.
        Do("click ButtonSalva", "type PopUpSalvaLista/3 Doppie", "click PopUpSalvaLista/4", "click PopUp/0/1", "click Indietro", "click sentenceCorrector");
        Do("click contenitoreListe/#0");
        // The preview holds the three sentences, one per line, in any order.
        Assert.Equal(frasi.Order(), ((GestoreSentenceCorrector)Engine.Manager).anteprimaListaSelezionata.text.Split('\n').Order());
        Do("click buttonUsaQuestaLista", "click ButtonAvanti", "click popUpGesture/0/1", "click ButtonAvanti");
        var giocate = new List<string>();
        foreach (string _ in frasi)
        {
            Transform slot = ErrorSlots().Single();
            string target = slot.GetChild(0).name, shown = slot.GetComponentInChildren<Text>().text;
            // The altered word must be its target with one of a doubled letter removed, for
            // example "gatto" to "gato" at i = 2, where t equals the next t.
            Assert.Contains(Enumerable.Range(0, target.Length - 1), i => target[i] == target[i + 1] && target.Remove(i, 1) == shown);
            // Putting the target back into the error slot rebuilds the original sentence, which
            // shows which saved sentence was played.
            giocate.Add(string.Join(" ", Slots().Select(t => t == slot ? target : t.GetComponentInChildren<Text>().text)));
            // Only the first sentence is corrected. The other two are confirmed as shown, giving
            // 1/3 and the accuracies True, False, False.
            if (giocate.Count == 1)
            {
                Do(Click(slot));
                Retype(target);
            }
            Do("click buttonConfermaFrase", "wait 3");
        }
        Assert.Equal(frasi.Order(), giocate.Order());
        Assert.Contains("\"Frasi corrette: 1/3", ScreenText);
        JsonElement session = Session();
        Assert.Equal("Errori fonetici", session.GetProperty("esercizio").GetProperty("contenuto").GetString());
        Assert.Equal("Doppie", session.GetProperty("esercizio").GetProperty("tipoErrore").GetString());
        Assert.Equal(new[] { "True", "False", "False" }, session.GetProperty("dati").EnumerateArray().Select(r => r.GetProperty("accuratezza").GetString()));
    }

    [Fact]
    public void AListIsSavedWithANameFetchedAtTheNextEntryPreviewedAndDeleted()
    {
        Enter("Il gatto dorme sul divano", "La mamma prepara una torta");
        string student = GestoreInterfaccia.idStudenteSelezionato;
        // "ab" has two characters, fewer than the three a name needs, so the save is refused with
        // a toast.
        Do("click ButtonSalva", "type PopUpSalvaLista/3 ab", "click PopUpSalvaLista/4");
        Assert.Equal("Il nome deve essere lungo almeno tre caratteri", Engine.Toast);
        Do("type PopUpSalvaLista/3 Frasi di prova", "click PopUpSalvaLista/4");
        Assert.Contains("\"La tua lista è stata salvata correttamente con il nome Frasi di prova.\"", ScreenText);
        // The saved list is fetched for the selected student, with the sentences in its elenco
        // text.
        JsonElement lista = Server("https://apps.example/ted-mobile/liste/" + student).GetProperty("data").EnumerateArray().Single();
        Assert.Equal("Frasi di prova", lista.GetProperty("nome").GetString());
        Assert.Contains("Il gatto dorme sul divano", lista.GetProperty("elenco").GetString());
        Assert.Contains("La mamma prepara una torta", lista.GetProperty("elenco").GetString());

        // Re-entering the exercise reloads the lists, so the saved name must now appear.
        Do("click PopUp/0/1", "click Indietro", "click sentenceCorrector");
        Assert.Contains("\"Frasi di prova\"", ScreenText);
        Do("click contenitoreListe/#0");
        Assert.Contains("titoloListaSelezionata \"Frasi di prova\"", ScreenText);
        // PopUpEliminaLista/2 confirms the deletion, which must also empty the student's lists on
        // the server.
        Do("click buttonEliminaLista", "click PopUpEliminaLista/2");
        Assert.DoesNotContain("Frasi di prova", ScreenText);
        Assert.Empty(Server("https://apps.example/ted-mobile/liste/" + student).GetProperty("data").EnumerateArray());
    }

    [Fact]
    public void InCapitalsAWordLeftWrongCostsItsStarAndTheSentence()
    {
        Enter("Il gatto dorme sul divano");
        Do("pick DropdownNumeroDiErrori 2");
        Play("pick DropdownGrafia Maiuscolo");
        // In Maiuscolo the keyboard labels are capitals, so the first key reads "A".
        Assert.Equal("A", Engine.Resolve("Tastiera/#0/#0/#0", false).GetComponent<Text>().text);
        Transform[] slots = ErrorSlots().ToArray();
        Assert.Equal(2, slots.Length);
        string right = slots[0].GetChild(0).name, wrong = slots[1].GetChild(0).name;

        Do(Click(slots[0]));
        Retype(right.ToUpper());
        Do(Click(slots[1]));
        // The second word is retyped without its first letter, so it stays wrong.
        Retype(wrong.Substring(1).ToUpper());
        Do("click buttonConfermaFrase");
        Assert.Equal(Arancio, (Color32)Engine.Resolve("StelleTransform/#0", false).GetComponent<Image>().color);
        // Each altered word has its own star: the corrected one turns orange, while the one left
        // wrong stays white and makes the whole sentence count as wrong.
        Assert.Equal(Color.white, Engine.Resolve("StelleTransform/#1", false).GetComponent<Image>().color);
        Do("wait 3");
        Assert.Contains("\"Frasi corrette: 0/1", ScreenText);
        var rows = Session().GetProperty("dati").EnumerateArray().ToDictionary(r => r.GetProperty("parolaTarget").GetString());
        Assert.Equal("True", rows[right].GetProperty("accuratezza").GetString());
        Assert.Equal("False", rows[wrong].GetProperty("accuratezza").GetString());
        // The produced word is recorded as wrong.Substring(1), in the target's case, although it
        // was typed in capitals.
        Assert.Equal(wrong.Substring(1), rows[wrong].GetProperty("parolaProdotta").GetString());
    }

    [Fact]
    public void InMostraATapRevealsTheWordAndATapOnARightWordIsCountedAsWrong()
    {
        Enter("Il gatto dorme sul divano");
        Play("pick DropdownCompito Mostra");
        Transform error = ErrorSlots().Single();
        string target = error.GetChild(0).name;
        // In Mostra mode a word is fixed by tapping it rather than retyping it. The first tap hits
        // an unaltered "/" word and is counted as a wrong tap.
        Do(Click(Slots().First(t => t.name == "/")), Click(error));
        // The revealed word turns orange, shows its target, and is no longer an error slot.
        Assert.Equal(target, Slots().Single(t => t.GetComponent<Image>().color == (Color)Arancio).GetComponentInChildren<Text>().text);
        Assert.Empty(ErrorSlots());
        Do("click buttonConfermaFrase", "wait 3");
        Assert.Contains("\"Frasi corrette: 1/1", ScreenText);
        JsonElement row = Session().GetProperty("dati").EnumerateArray().Single();
        // One wrong tap is recorded, yet the sentence still counts as right.
        Assert.Equal("1", row.GetProperty("numTocchiErrati").GetString());
        Assert.Equal("True", row.GetProperty("accuratezza").GetString());
    }

    [Fact]
    public void TheApostropheTaskHasNoRetypingAndCountsTheWordsFound()
    {
        Enter("Il bambino ha bevuto un bicchiere d’acqua fresca", "L’albero del giardino ha molte foglie verdi");
        Do("pick DropdownContenuto \"Errori non fonologici\"", "pick DropdownTipoErrore Apostrofo", "type numeroDiFrasi/1/1 1");
        Do("click ButtonAvanti", "click ButtonAvanti");
        // For Apostrofo the settings offer DropdownShuffle but no DropdownCompito.
        Assert.Contains("DropdownShuffle", ScreenText);
        Assert.DoesNotContain("DropdownCompito", ScreenText);
        Do("click ButtonAvanti", "click popUpGesture/0/1", "click ButtonAvanti");
        Transform error = ErrorSlots().Single();
        Assert.DoesNotContain("’", error.GetComponentInChildren<Text>().text);
        // The apostrophe error is fixed by tapping the word alone, with no keyboard step, and the
        // sentence then counts as right.
        Do(Click(error), "click buttonConfermaFrase", "wait 3");
        Assert.Contains("\"Frasi corrette: 1/1", ScreenText);
    }

    [Fact]
    public void TheListOfSentencesGrowsShrinksSwapsAndRemovesWithinItsBounds()
    {
        Enter();
        var gestore = (GestoreSentenceCorrector)Engine.Manager;
        // Counts active rows among the first 99 children. GetChild throws if the container holds
        // fewer than 99.
        int Shown() => Enumerable.Range(0, 99).Count(i => gestore.contenitoreParole.GetChild(i).gameObject.activeSelf);
        // With the whole database, five sentences are shown by default, as the (5/5) label says.
        Assert.Equal(5, Shown());
        Assert.Contains("\"Errori fonologici (5/5)\"", ScreenText);
        Do("click Più");
        Assert.Equal(6, Shown());
        // Asking for 99 shows only the number of sentences available, and that count also disables
        // Più.
        Do("type numeroDiFrasi/1/1 99");
        int all = Field<List<string>>("listaModificata").Count;
        Assert.Equal(all, Shown());
        Assert.Contains($"\"Errori fonologici ({all}/99)\"", ScreenText);
        Assert.Contains("Più [button, not interactable]", ScreenText);

        Do("type numeroDiFrasi/1/1 3");
        string first = gestore.contenitoreParole.GetChild(0).GetComponentInChildren<Text>().text;
        string[] shown = Enumerable.Range(0, 3).Select(i => gestore.contenitoreParole.GetChild(i).GetComponentInChildren<Text>().text).ToArray();
        // The first row's button #1/#0 replaces its sentence with one that was not among those
        // shown.
        Do("click contenitoreParole/#0/#1/#0");
        Assert.DoesNotContain(gestore.contenitoreParole.GetChild(0).GetComponentInChildren<Text>().text, shown);
        // The second row's button #1/#1 removes it, so the third shown sentence moves up to row 1.
        Do("click contenitoreParole/#1/#1/#1");
        Assert.Equal(2, Shown());
        Assert.Equal(shown[2], gestore.contenitoreParole.GetChild(1).GetComponentInChildren<Text>().text);
        Assert.Equal(Field<List<string>>("listaModificata").Take(2), Enumerable.Range(0, 2).Select(i => gestore.contenitoreParole.GetChild(i).GetComponentInChildren<Text>().text));
        // Typing 0 still leaves one sentence, and Meno is disabled at that minimum.
        Do("type numeroDiFrasi/1/1 0");
        Assert.Equal(1, Shown());
        Assert.Contains("Meno [button, not interactable]", ScreenText);

        // Doppie restricted to the letter Z matches no sentence. Avanti then shows the empty-list
        // message instead of the settings.
        Do("pick DropdownContenuto \"Errori fonetici\"", "pick DropdownTipoErrore Doppie", "call GestioneCampoLetteraDoppia Z");
        Assert.Equal(0, Shown());
        Do("click ButtonAvanti", "click ButtonAvanti");
        Assert.Contains("\"La lista non ha elementi al suo interno.\"", ScreenText);
        Assert.DoesNotContain("DropdownShuffle", ScreenText);
    }

    /// <summary>For each content and error type: every sentence shown differs from its original in
    /// exactly the chosen number of words, each changed by that error.</summary>
    [Fact]
    public void EachErrorTypeChangesTheChosenNumberOfWordsByItsRule()
    {
        Enter();
        // True when removing one character, at a position accepted by which, turns longer into
        // shorter. For example, "gatto" and "gato" give true at i = 2.
        bool OneLess(string longer, string shorter, Func<int, bool> which) =>
            Enumerable.Range(0, longer.Length).Any(i => which(i) && longer.Remove(i, 1) == shorter);
        // True when e is o with the characters at i and i+distance swapped, and the two differ.
        // For example, "dorme" with distance 2 and i = 0 gives "rodme".
        bool Swap(string o, string e, int distance) => o.Length == e.Length &&
            Enumerable.Range(0, o.Length - distance).Any(i => o[i] != o[i + distance] && e == o.Substring(0, i) + o[i + distance] + o.Substring(i + 1, distance - 1) + o[i] + o.Substring(i + distance + 1));
        // True when exactly one position differs and each differing pair satisfies how.
        bool OneChanged(string o, string e, Func<char, char, bool> how) => o.Length == e.Length &&
            Enumerable.Range(0, o.Length).Count(i => o[i] != e[i]) == 1 && Enumerable.Range(0, o.Length).All(i => o[i] == e[i] || how(o[i], e[i]));
        const string vocali = "aeiouAEIOU";
        // Each case sets content, error type, extra setup steps, number of altered words and a
        // per-word rule. Sostituzione keeps vowel for vowel by default, or d for t once the D and
        // T pair is typed. Aggiunta is Omissione reversed. Accento drops an accent using the
        // matching positions in "àèéìòù" and "aeeiou". The second Doppie case limits doubles to L.
        var cases = new (string contenuto, string tipo, string[] extra, int errori, Func<string, string, bool> rule)[]
        {
            ("Errori fonologici", "Omissione", new string[0], 2, (o, e) => OneLess(o, e, i => char.IsLetter(o[i]))),
            ("Errori fonologici", "Sostituzione", new string[0], 1, (o, e) => OneChanged(o, e, (a, b) => vocali.Contains(a) == vocali.Contains(b))),
            ("Errori fonologici", "Sostituzione", new[] { "type campoCoppie/0 D", "type campoCoppie/2 T" }, 1, (o, e) => OneChanged(o, e, (a, b) => "dD".Contains(a) && "tT".Contains(b))),
            ("Errori fonologici", "Trasposizione", new string[0], 1, (o, e) => Swap(o, e, 2)),
            ("Errori fonologici", "Aggiunta", new string[0], 1, (o, e) => OneLess(e, o, i => char.IsLetter(e[i]))),
            ("Errori fonologici", "Inversione", new string[0], 1, (o, e) => Swap(o, e, 1)),
            ("Errori fonologici", "Digrammi", new string[0], 1, (o, e) => new[] { "gli", "gn", "sce", "sci", "ch", "gh", "cia", "cio", "ciu", "gia", "gio", "giu" }.Any(o.Contains) && OneLess(o, e, i => true)),
            ("Errori fonologici", "Trigrammi", new string[0], 1, (o, e) => new[] { "gli", "sci", "ghi", "chi" }.Any(o.Contains) && OneLess(o, e, i => "ih".Contains(o[i]))),
            ("Errori non fonologici", "Scambio grafema omofono", new string[0], 1, (o, e) => new[] { ("cqu", "qu"), ("qu", "cu"), ("cu", "qu") }.Any(p => Enumerable.Range(0, o.Length).Any(i => string.CompareOrdinal(o, i, p.Item1, 0, p.Item1.Length) == 0 && o.Remove(i, p.Item1.Length).Insert(i, p.Item2) == e))),
            ("Errori non fonologici", "Apostrofo", new string[0], 1, (o, e) => e == o.Replace("’", "")),
            ("Errori non fonologici", "H in eccesso", new string[0], 1, (o, e) => OneLess(e.ToLower(), o.ToLower(), i => e[i] == 'h' || e[i] == 'H')),
            ("Errori non fonologici", "H mancanti", new string[0], 1, (o, e) => OneLess(o.ToLower(), e.ToLower(), i => o[i] == 'h' || o[i] == 'H')),
            ("Errori fonetici", "Accento", new string[0], 1, (o, e) => OneChanged(o, e, (a, b) => "àèéìòù".Contains(a) && "aeeiou"["àèéìòù".IndexOf(a)] == b)),
            ("Errori fonetici", "Doppie", new string[0], 1, (o, e) => OneLess(o, e, i => i + 1 < o.Length && o[i] == o[i + 1])),
            ("Errori fonetici", "Doppie", new[] { "click campoLettera/1", "click PopUpStrutturaSillabicaDoppie/1/#1/L" }, 1, (o, e) => OneLess(o, e, i => i + 1 < o.Length && o[i] == 'l' && o[i + 1] == 'l')),
        };
        foreach (var c in cases)
        {
            // The error count is picked after the type, so each case has it set explicitly.
            Do("pick DropdownContenuto \"" + c.contenuto + "\"", "pick DropdownTipoErrore \"" + c.tipo + "\"", "pick DropdownNumeroDiErrori " + c.errori);
            Do(c.extra);
            // The filtered originals and the altered sentences are compared by index, so both
            // lists must be the same length.
            List<Frasi.Riga> originali = Field<List<Frasi.Riga>>("listaFiltrata");
            List<string> modificate = Field<List<string>>("listaModificata");
            Assert.True(modificate.Count > 0, c.tipo);
            Assert.Equal(originali.Count, modificate.Count);
            for (int i = 0; i < modificate.Count; i++)
            {
                // For Apostrofo, a space after "’" in the original is joined up, so that the words
                // line up with the altered sentence, where the apostrophe is simply removed.
                string[] o = (c.tipo == "Apostrofo" ? originali[i].frase.Replace("’ ", "’") : originali[i].frase).Split(' '), e = modificate[i].Split(' ');
                Assert.Equal(o.Length, e.Length);
                var diverse = Enumerable.Range(0, o.Length).Where(w => o[w] != e[w]).ToList();
                // Exactly the chosen number of words must differ, and each differing word must
                // satisfy the case's rule.
                Assert.True(diverse.Count == c.errori, c.tipo + ": " + modificate[i]);
                Assert.All(diverse, w => Assert.True(c.rule(o[w], e[w]), c.tipo + ": " + o[w] + " → " + e[w]));
            }
        }
    }
}
