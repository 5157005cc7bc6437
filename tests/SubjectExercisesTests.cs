/*
 * Drives the school-subject tools end to end through the simulated engine. Each test signs in,
 * adds a student and walks the menus to one tool's settings scene. It then changes settings
 * through the text commands given to Do, starts the exercise and plays it by reading ScreenText,
 * the dump that lists each object with its sprite, text, position and interactability. The private
 * helpers pull sprites, texts and positions out of that dump with multiline regular expressions,
 * and Until advances simulated time in quarter-second steps until a condition holds. Most tests
 * end by waiting for the return to the settings scene, then check the results popup text and the
 * settings shown again.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

/// <summary>
/// Every test here begins with InTheTool, so each one sets up its own teacher and student before it
/// touches any tool screen.
/// </summary>
public class SubjectExercisesTests
{
    /// <summary>A signed-in teacher with one student, in a tool's settings screen of the school subjects.</summary>
    private static void InTheTool(string subject, string tool, string scene)
    {
        // The student is added after signing in and before the clicks below, because those clicks
        // open entry #0 of the student list, which is the student just added.
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // The "#0" form picks a child by index rather than by name. The subject and tool are
        // button names, clicked in that order after the selected-student popup's child 2.
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/2", "click " + subject, "click " + tool);
        // Checking the scene name here makes a wrong menu path fail at once, instead of letting
        // later commands run against the wrong screen.
        Assert.Equal(scene, Engine.SceneName);
    }

    /// <summary>Runs in small steps until the condition holds (at most a simulated minute).</summary>
    private static void Until(Func<bool> done)
    {
        // The 240 steps of 0.25 s give at most 60 simulated seconds. The condition is checked
        // before each step, so a condition that already holds costs no time.
        for (int i = 0; i < 240 && !done(); i++) Engine.Run(0.25f);
        // The condition is checked once more after the loop, so a timeout fails with the whole
        // screen dump and every engine error as its message.
        Assert.True(done(), ScreenText + "\n" + string.Join("\n", Engine.Errors));
    }

    /// <summary>The sprite of a listed object (its path as `show` prints it), or null.</summary>
    private static string Sprite(string path, string screen = null) =>
        Match(screen, @"^\s+" + Regex.Escape(path) + @" \[sprite (.*?)(?: #[0-9A-F]{6,8})? at \(") is { Success: true } m ? m.Groups[1].Value : null;

    /// <summary>The text of a listed object, or null.</summary>
    private static string Text(string path, string screen = null) =>
        Match(screen, @"^\s+" + Regex.Escape(path) + " \"(.*)\"$") is { Success: true } m ? m.Groups[1].Value : null;

    /// <summary>
    /// A null screen falls back to the live ScreenText, so callers pass a saved dump only to read
    /// an earlier screen. Multiline lets ^ and $ match at each listed object's line.
    /// </summary>
    private static Match Match(string screen, string pattern) => Regex.Match(screen ?? ScreenText, pattern, RegexOptions.Multiline);

    /// <summary>
    /// Returns the sprite position as a tuple, so callers can compare it directly with tuple
    /// literals such as (7.5f, -3.6f).
    /// </summary>
    private static (float x, float y) At(string path)
    {
        // Only lines with a sprite match. When the path is not listed, the groups are empty and
        // float.Parse throws, so the pin wait below checks Sprite first, which short-circuits the
        // call.
        Match m = Match(null, @"^\s+" + Regex.Escape(path) + @" \[sprite .*? at \(([-\d.]+), ([-\d.]+)\)\]");
        // InvariantCulture reads the dot as the decimal separator, so "-3.6" parses as -3.6
        // whatever the current culture is.
        return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The results text is child 1 of PopUp. It is null while no popup is listed, and Finished
    /// waits on exactly that.
    /// </summary>
    private static string Results => Text("PopUp/1");

    /// <summary>Waits until the game has gone back to its settings screen and the results popup shows.</summary>
    private static void Finished(string settings) => Until(() => Engine.SceneName == settings && Results != null);

    /// <summary>
    /// Casts the engine's current manager to the game's type. The cast throws if the running
    /// scene's manager has another type, so it is only called once the game scene is active.
    /// </summary>
    private static T Manager<T>() where T : MonoBehaviour => (T)Engine.Manager;

    /// <summary>
    /// Checks the bounds of the exercise count, the help, info and video popups, and that the
    /// choices made before starting are shown again when the game returns to settings.
    /// </summary>
    [Fact]
    public void ASettingsScreenCountsExercisesShowsItsHelpAndVideoAndKeepsTheChoicesForTheReturn()
    {
        InTheTool("Scienze", "ClassificaGliAnimaliButton", "ClassificaGliAnimaliParametri");
        Do("click Meno");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"4\"", ScreenText);
        // Typing 98 and then clicking Più gives 99 and disables Più, so 99 is the top. Typing 0 is
        // raised to 1 and disables Meno, so 1 is the bottom.
        Do("type valoreNumeroDiEsercizi 98", "click Più");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"99\"", ScreenText);
        Assert.Contains("Più [button, not interactable]", ScreenText);
        Do("type valoreNumeroDiEsercizi 0");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"1\"", ScreenText);
        Assert.Contains("Meno [button, not interactable]", ScreenText);

        // Each popup is closed through PopUp/0/1 before the next button is clicked, so the title
        // read at PopUp/0/0 belongs to the popup just opened.
        Do("click istruzioniButton");
        Assert.Equal("Istruzioni", Text("PopUp/0/0"));
        Do("click PopUp/0/1", "click infoSuggerimentiButton");
        Assert.Equal("Informazioni", Text("PopUp/0/0"));
        Do("click PopUp/0/1", "click buttonInfoGesture");
        // The gesture popup lists the tool's video. After it is closed, no line of the dump
        // contains "[video" at all.
        Assert.Contains("video [video ClassificaGliAnimali.mp4]", ScreenText);
        Do("click popUpGesture/0/1");
        Assert.DoesNotContain("[video", ScreenText);

        // These choices are made just before starting, so the final assertions can check that the
        // reloaded settings scene shows them again.
        Do("pick dropDownClassificazione \"Polmoni - Branchie\"", "pick dropDownSuggerimento Sì", "click iniziaButton");
        Assert.Equal("ClassificaGliAnimali", Engine.SceneName);
        // The animal sprite appears only after the game scene runs, so the drag waits for it.
        Until(() => Sprite("animale") != null);
        // The drag goes to scatolaSx without looking at the animal, so the answer may be right or
        // wrong. That is why the score pattern accepts both 0/1 and 1/1.
        Do("wait 2", "drag animale scatolaSx");
        Finished("ClassificaGliAnimaliParametri");
        Assert.Matches(@"^Esercizi corretti: [01]/1$", Results);
        Assert.Contains("dropDownClassificazione [dropdown] \"Polmoni - Branchie\"", ScreenText);
        Assert.Contains("dropDownSuggerimento [dropdown] \"Sì\"", ScreenText);
        // The count is 1 because the typed 0 was raised to 1 earlier, and that value is kept for
        // the return.
        Assert.Contains("valoreNumeroDiEsercizi [input] \"1\"", ScreenText);
    }

    /// <summary>
    /// Plays two rounds with the hint on. Round one drops the animal in its own box and round two
    /// in the other box, so exactly one of the two is scored right.
    /// </summary>
    [Fact]
    public void ClassificaGliAnimaliScoresTheBoxFromTheAnimalAndTheHintNamesItsGroup()
    {
        InTheTool("Scienze", "ClassificaGliAnimaliButton", "ClassificaGliAnimaliParametri");
        Do("type valoreNumeroDiEsercizi 2", "pick dropDownSuggerimento Sì", "click iniziaButton");
        Assert.Equal("VERTEBRATI", Text("testo1"));
        // previous holds the last round's sprite, so the wait below only passes once a different
        // animal is shown.
        string previous = null;
        for (int round = 0; round < 2; round++)
        {
            Until(() => Sprite("animale") is string s && s != previous);
            previous = Sprite("animale");
            Do("wait 2");
            // The test treats a sprite name beginning with 'V' as a vertebrate. The hint bubble in
            // round 0 is checked against the same rule.
            bool vertebrate = previous[0] == 'V';
            if (round == 0)
            {
                Do("click animazioneSuggerimento");
                Assert.Equal(vertebrate ? "Vertebrato" : "Invertebrato", Sprite("nuvoletta"));
            }
            // Example: in round 0 a vertebrate gives true == true, so scatolaSx. In round 1 a
            // vertebrate gives true == false, so scatolaDx. The choice flips between rounds, which
            // makes the second drop wrong and the total 1/2.
            Do("drag animale " + (vertebrate == (round == 0) ? "scatolaSx" : "scatolaDx"), "wait 2");
        }
        Finished("ClassificaGliAnimaliParametri");
        Assert.Equal("Esercizi corretti: 1/2", Results);
    }

    /// <summary>
    /// Wins round one with five taps on the button that matches the spoken name, then loses round
    /// two with one tap on the other button.
    /// </summary>
    [Fact]
    public void EsprimersiEComunicareSpeaksTheNameAndARoundIsWonByFiveRightTaps()
    {
        InTheTool("Arte", "EsprimersiEComunicareButton", "EsprimersiEComunicareParametri");
        Do("type valoreNumeroDiEsercizi 2", "pick dropDownSuggerimento Sì", "click iniziaButton", "wait 2");
        // Matching asserts that the text in display was the last word spoken. It returns 0 when
        // bottoni0/0's sprite equals that text, otherwise 1, which is the index of the matching
        // button set.
        int Matching()
        {
            string asked = Text("display");
            Assert.Equal(asked, Engine.Spoken.Last());
            return Sprite("bottoni0/0") == asked ? 0 : 1;
        }
        Do("click animazioneSuggerimento");
        // The hint label shows the second space-separated word of bottoni0/0's sprite name. For
        // example, a sprite named "a b" gives the label "b".
        Assert.Equal(Sprite("bottoni0/0").Split(' ')[1], Text("etichettePrompt0/0"));
        // Each right tap is followed by a 3-second wait so that the next item is shown before
        // Matching reads it again.
        for (int item = 0; item < 5; item++)
            Do("tap bottoni" + Matching(), "wait 3");
        // 1 - Matching() turns 0 into 1 and 1 into 0, so the single tap of round two goes to the
        // wrong button.
        Do("wait 1", "tap bottoni" + (1 - Matching()));
        Finished("EsprimersiEComunicareParametri");
        // StartsWith is used because the average onset that follows the score depends on timing.
        Assert.StartsWith("Esercizi corretti: 1/2 / Onset medio: ", Results);
    }

    /// <summary>
    /// First shows that starting is refused with three events. It then plays four events, dealing
    /// cards from #3 down to #0 and sending card 2 to a wrong slot.
    /// </summary>
    [Fact]
    public void LaLineaDelTempoOrdersTheYearsBeforeChristAndMovesAWrongCardToItsSlot()
    {
        InTheTool("Storia", "LaLineaDelTempoButton", "LaLineaDelTempoParametri");
        // Three events, at children 6 to 8, are one fewer than the four required, so iniciaButton
        // only fills the results popup and the game is not loaded.
        Do("pick dropDownEpoca \"Età antica\"", "click contentListaEventi/6", "click contentListaEventi/7", "click contentListaEventi/8", "click iniziaButton");
        Assert.Equal("Per proseguire è necessario selezionare 4 eventi.", Results);
        Do("click PopUp/0/1", "click contentListaEventi/10");
        Assert.Equal("Seleziona 4 eventi (4/4)", Text("titoloEventiSelezionati"));
        Do("click iniziaButton", "wait 1");
        // The date labels date0 to date3 show the four chosen events in ascending time order.
        Assert.Equal(new[] { "2.560 a.C.", "776 a.C.", "753 a.C.", "476" }, Enumerable.Range(0, 4).Select(i => Text("date" + i)));

        // order lists the event titles by slot, so Array.IndexOf of a card's title gives its right
        // slot.
        var order = new[] { "Piramide di Cheope", "Prime Olimpiadi", "Fondazione di Roma", "Caduta dell'Impero romano d'Occidente" };
        var game = Manager<GestoreLaLineaDelTempo>();
        for (int card = 3; card >= 0; card--)
        {
            int c = card;
            Until(() => Text("titoloCard" + c) != null);
            int right = Array.IndexOf(order, Text("titoloCard" + card));
            // For card 2 the slot is the first index that is neither its right slot nor a slot
            // tagged Finish. Every other card goes straight to its right slot.
            int slot = card == 2 ? Enumerable.Range(0, 4).First(s => s != right && !game.caselle[s].CompareTag("Finish")) : right;
            Do($"drag mazzo/#{card} lineaDelTempo/#{slot}", "wait 2");
            // Whatever slot a card was dropped on, it ends at its right slot's position, so the
            // card dropped wrong is moved there.
            Assert.Equal(game.caselle[right].transform.position, game.cards[card].transform.position);
        }
        Finished("LaLineaDelTempoParametri");
        // Three right out of four: the wrong drop of card 2 is counted even though the card is
        // then placed correctly.
        Assert.Equal("Esercizi corretti: 3/4", Results);
    }

    /// <summary>
    /// Plays two rounds on the two territories left in the picker. Round one drops the pin on the
    /// asked territory and round two on the other one, which makes the right one highlighted.
    /// </summary>
    [Fact]
    public void RiconosciITerritoriFindsTheTerritoryUnderThePinAndShowsTheRightOneAfterAMiss()
    {
        InTheTool("Geografia", "RiconosciITerritoriButton", "RiconosciITerritoriParametri");
        // After these five clicks the picker's label lists only the two Americas, so those two are
        // the territories played.
        Do("pick dropDownClasse Continenti", "click buttonTerritori", "click Africa", "click Antartide", "click Asia", "click Europa",
            "click Oceania", "click popupTerritori/0/1");
        Assert.Equal("America del nord, America del sud", Text("buttonTerritori/2"));
        Do("pick dropDownSuggerimento Sì", "click iniziaButton", "wait 2");
        for (int round = 0; round < 2; round++)
        {
            // Each round waits for the prompt, the pin sprite and the pin being back at (7.5,
            // -3.6) before it drags.
            Until(() => Text("nuvoletta") != null && Sprite("pin") != null && At("pin") == (7.5f, -3.6f));
            // The asked name is the prompt after the fixed "Collocami su " prefix. Because only
            // two territories are played, the other name follows from it.
            string asked = Text("nuvoletta")["Collocami su ".Length..];
            string other = asked == "America del nord" ? "America del sud" : "America del nord";
            if (round == 0)
            {
                Do("click animazioneSuggerimento");
                // With the hint on, exactly two sprites whose names begin with Escluso appear in
                // the dump.
                Assert.Equal(2, Regex.Matches(ScreenText, @"\[sprite Escluso").Count);
            }
            Do($"drag pin \"continenti/{(round == 0 ? asked : other)}\"");
            if (round == 1)
            {
                // After the miss, the asked territory's child 0 shows Evidenziato, while the
                // territory that was dropped on has no sprite there.
                Assert.Equal("Evidenziato", Sprite(asked + "/0"));
                Assert.Null(Sprite(other + "/0"));
            }
            Do("wait 1");
        }
        Finished("RiconosciITerritoriParametri");
        Assert.Equal("Esercizi corretti: 1/2", Results);
        // The territory choice is shown again on the settings after the run.
        Assert.Equal("America del nord, America del sud", Text("buttonTerritori/2"));
    }

    /// <summary>
    /// Wins round one by filling every circle target, then loses round two with one drop on a
    /// non-circle target.
    /// </summary>
    [Fact]
    public void RiconosciLeFigureWinsARoundWithEveryTargetAndLosesItWithOneWrongPiece()
    {
        InTheTool("Geometria", "RiconosciLeFigureButton", "RiconosciLeFigureParametri");
        // Clicking Esagono and Pentagono leaves only Cerchio in the picker label, so circles are
        // the target shape.
        Do("click buttonFigure", "click Esagono", "click Pentagono", "click popupFigure/0/1");
        Assert.Equal("Cerchio", Text("buttonFigure/2"));
        Do("type valoreNumeroDiEsercizi 2", "click iniziaButton", "wait 1");
        Assert.Equal("CERCHIO", Text("Cassino1"));
        // Exactly three of the first level's children show one of the four other shapes.
        Assert.Equal(3, Regex.Matches(ScreenText, @"livelli0/\d \[sprite (quadrato|esagono|pentagono|rettangolo) ").Count);
        // Each drag re-reads the screen and takes the first livelli0 child that still shows a
        // cerchio sprite, so a filled target has to stop matching. Six drags complete round one.
        for (int piece = 0; piece < 6; piece++)
            Do("drag pezzo1 " + Match(null, @"(livelli0/\d) \[sprite cerchio ").Groups[1].Value, "wait 1");
        // The negative lookahead picks the first child whose sprite is not cerchio, so round two's
        // only drag is wrong.
        Do("wait 1", "drag pezzo1 " + Match(null, @"(livelli0/\d) \[sprite (?!cerchio)").Groups[1].Value);
        Finished("RiconosciLeFigureParametri");
        Assert.Equal("Esercizi corretti: 1/2", Results);
    }

    /// <summary>
    /// Plays three works. A drop on the floor closed by the hint is not scored, one work is sent
    /// one floor too far, and every work still ends on its right floor.
    /// </summary>
    [Fact]
    public void RiconosciLeOpereDarteSendsAWrongWorkToItsFloorAndTheHintClosesAnotherFloor()
    {
        InTheTool("Arte", "RiconosciLeOpereDarte", "RiconosciLeOpereDarteParametri");
        Do("click Meno", "click Meno", "click Meno", "pick dropDownSuggerimento Sì", "click iniziaButton", "wait 2");
        // The three floors are labelled in this order, and the floors array below follows the same
        // order.
        Assert.Equal(new[] { "ARTE / ETRUSCA", "ARTE / GRECA", "ARTE / MESOPOTAMICA" }, Enumerable.Range(0, 3).Select(i => Text("epoca" + i)));
        // Each entry holds one floor's works separated by '|', so the floor index of a work is the
        // index of the entry that contains its name.
        var floors = new[] { "Sarcofago degli Sposi|Chimera di Arezzo|Apollo di Veio", "Discobolo|Partenone|Venere di Milo", "Porta di Ishtar|Stele di Hammurabi|Ziggurat di Ur" };
        for (int work = 0; work < 3; work++)
        {
            // The wait covers both the sprite and the enabled Opera component, so that a drag is
            // not sent before the work takes it.
            Until(() => Sprite("immagineOpera") != null && Manager<GestoreRiconosciLeOpereDarte>().immagineOpera.GetComponent<Opera>().enabled);
            string name = Sprite("immagineOpera");
            int right = Array.FindIndex(floors, f => f.Split('|').Contains(name));
            if (work == 0)
            {
                Do("click animazioneSuggerimento");
                // pianoChiuso is read from the manager after the hint, and it must differ from the
                // right floor.
                int closed = Manager<GestoreRiconosciLeOpereDarte>().pianoChiuso;
                Assert.NotEqual(right, closed);
                // Dropped on the closed floor, the work returns to (6, -2.4) and stays in play for
                // the scored drop below.
                Do("drag immagineOpera museo/#" + closed, "wait 2");
                Assert.Equal((6f, -2.4f), At("immagineOpera"));
            }
            // Work 1 goes one floor past its right one, wrapping from 2 to 0. Works 0 and 2 go to
            // the right floor.
            int floor = work == 1 ? (right + 1) % 3 : right;
            Do("drag immagineOpera museo/#" + floor, "wait 2");
            // After every drop, right or wrong, the work's sprite appears as child 1 of its right
            // floor.
            Assert.Contains($"museo/{right}/1 [sprite {name} ", ScreenText);
        }
        Finished("RiconosciLeOpereDarteParametri");
        // 2/3 shows that the drop on the closed floor was not counted as an answer; only work 1
        // was wrong.
        Assert.Equal("Esercizi corretti: 2/3", Results);
    }

    /// <summary>
    /// Round one places three photos in ascending order of their numeric sprites, and round two in
    /// reverse. The place labels are then checked.
    /// </summary>
    [Fact]
    public void RiordinaLeFotoScoresThePhotosInTimeOrderAndShowsThePlacesAfterAMistake()
    {
        InTheTool("Storia", "RiordinaLeFotoButton", "RiordinaLeFotoParametri");
        Do("pick dropDownNumeroDiFoto 3", "type valoreNumeroDiEsercizi 2", "pick dropDownSuggerimento Sì", "click iniziaButton", "wait 2");
        // ByTime returns album child indexes sorted by their numeric sprite names. For example,
        // sprites 30, 10, 20 at album/0, 1, 2 give ["1", "2", "0"].
        string[] ByTime() => Regex.Matches(ScreenText, @"album/(\d) \[sprite (\d+) ").OrderBy(m => int.Parse(m.Groups[2].Value)).Select(m => m.Groups[1].Value).ToArray();
        string[] photos = ByTime();
        Do("click animazioneSuggerimento");
        Assert.True(GameObject.Find("album").transform.Find("0").GetComponent<Animation>().IsPlaying("AnimazioneSuggerimento"));
        // first records every numeric sprite on screen, so the wait below can tell when a fresh
        // set of photos has replaced it.
        string first = string.Join(",", Regex.Matches(ScreenText, @"\[sprite (\d+) ").Select(m => m.Groups[1].Value));
        // Frame k receives the k-th photo by time, which scores round one right.
        for (int frame = 0; frame < 3; frame++) Do($"drag album/{photos[frame]} cornici/#{frame}");
        // The next round is recognised by exactly three numeric sprites at y = -2, none of them
        // shared with the first set.
        Until(() => string.Join(",", Regex.Matches(ScreenText, @"\[sprite (\d+) at \([-\d.]+, -2\)").Select(m => m.Groups[1].Value)) is string now
            && now.Split(',').Length == 3 && !now.Split(',').Intersect(first.Split(',')).Any());
        photos = ByTime();
        // photos[2 - frame] puts the highest number in frame 0, reversing the order so round two
        // is wrong.
        for (int frame = 0; frame < 3; frame++) Do($"drag album/{photos[2 - frame]} cornici/#{frame}");
        // After the mistake the place labels show 1° on album/0 and 3° on album/2.
        Assert.Equal("1°", Text("album/0/Posto"));
        Assert.Equal("3°", Text("album/2/Posto"));
        Finished("RiordinaLeFotoParametri");
        Assert.StartsWith("Esercizi corretti: 1/2 / Onset medio: ", Results);
    }

    /// <summary>
    /// Round one drops the right comparison symbol after the hint; round two drops a wrong one. The
    /// class and range are then checked on the reloaded settings.
    /// </summary>
    [Fact]
    public void NumeriJudgesTheSymbolOnTheBalanceAndTheHintTiltsIt()
    {
        InTheTool("Matematica", "numeriButton", "NumeriParametri");
        // The range 21 to 30 and class II typed here are checked again after the run.
        Do("type valoreNumeroDiEsercizi 2", "pick dropDownSuggerimento Sì", "pick dropDownClasse II", "type valoreNumeroMassimo 30", "type valoreNumeroMinimo 21",
            "click iniziaButton", "wait 2");
        for (int round = 0; round < 2; round++)
        {
            Until(() => Sprite("cerchietto") != null && Text("numeroPesetti0") != null);
            int left = int.Parse(Text("numeroPesetti0")), right = int.Parse(Text("numeroPesetti1"));
            // The right symbol compares the two pan counts. For example, 23 and 27 give "<", and
            // equal counts give "=".
            string symbol = left < right ? "<" : left > right ? ">" : "=";
            if (round == 0)
            {
                Do("click animazioneSuggerimento");
                var balance = GameObject.Find("bilancia").GetComponent<Animation>();
                // Equal counts skip the animation check. Otherwise the hint plays
                // AnimazioneBilanciaPromptDx when the right count is larger and
                // AnimazioneBilanciaPromptSx when the left is larger.
                Assert.True(left == right || balance.IsPlaying(left < right ? "AnimazioneBilanciaPromptDx" : "AnimazioneBilanciaPromptSx"));
                Do("wait 2");
            }
            else symbol = symbol == "=" ? "<" : "=";
            // In round two the symbol was swapped for a wrong one: "=" becomes "<", and any other
            // symbol becomes "=". The 6-second wait covers the time before the next round or the
            // return.
            Do($"drag simboliMatematici/{symbol} cerchietto", "wait 6");
        }
        Finished("NumeriParametri");
        Assert.StartsWith("Esercizi corretti: 1/2 / Onset medio: ", Results);
        // the class and range of the run come back
        Assert.Contains("dropDownClasse [dropdown] \"II\"", ScreenText);
        Assert.Contains("valoreNumeroMinimo [input] \"21\"", ScreenText);
        Assert.Contains("valoreNumeroMassimo [input] \"30\"", ScreenText);
    }

    /// <summary>
    /// Checks two colours of model 1's preview, then plays model 0. One stray red cell is judged
    /// wrong, while a copy of every red cell of the model is judged right.
    /// </summary>
    [Fact]
    public void PixelArtPaintsTheGridAndOnlyAnExactCopyOfTheModelIsRight()
    {
        InTheTool("Arte", "PixelArtButton", "PixelArtParametri");
        Do("pick Disegni 1");
        Transform preview = Manager<GestorePixelArtParametri>().Quadro.transform;
        // The preview is read by child index: row 1 and row 4, both at column 5.
        Assert.Equal(new Color32(253, 216, 53, 255), (Color32)preview.GetChild(1).GetChild(5).GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(new Color32(0, 0, 0, 255), (Color32)preview.GetChild(4).GetChild(5).GetComponent<UnityEngine.UI.Image>().color);
        Do("pick Disegni 0", "click iniziaButton");
        Assert.Equal("PixelArt", Engine.SceneName);
        // A single red cell followed by verificaButton gives the wrong-result message.
        Do("click Rosso", "tap Quadro/2/#3", "click verificaButton");
        Assert.Equal("Esercizio svolto in modo errato", Results);

        Do("click iniziaButton", "click Rosso");
        // Every red cell of the model Esempio is read as a (row, column) pair. The model has
        // exactly 70.
        var red = Regex.Matches(ScreenText, @"Esempio/(\d+)/(\d+) \[sprite Pixel #E53935 ").Select(m => (r: int.Parse(m.Groups[1].Value), c: int.Parse(m.Groups[2].Value))).ToList();
        Assert.Equal(70, red.Count);
        foreach (var row in red.GroupBy(p => p.r))
        {
            // Runs of up to ten cells are dragged over, single cells tapped.
            var cells = row.Select(p => p.c).ToList();
            for (int i = 0; i < cells.Count;)
            {
                // j extends while the next listed column is the previous one plus one and the run
                // holds at most ten cells. For example, columns 3, 4, 5, 8 give a drag over 3..5
                // and a tap on 8. This relies on the dump listing each row's cells in ascending
                // column order.
                int j = i;
                while (j + 1 < cells.Count && cells[j + 1] == cells[j] + 1 && j + 1 - i < 10) j++;
                Do(i == j ? $"tap Quadro/{row.Key}/#{cells[i]}" : $"drag Quadro/{row.Key}/#{cells[i]} Quadro/{row.Key}/#{cells[j]}");
                // i jumps past the run, so each cell is painted exactly once.
                i = j + 1;
            }
        }
        // The grid then has exactly the model's 70 red cells, so the drags painted no extra ones.
        Assert.Equal(70, Regex.Matches(ScreenText, @"Quadro/\d+/\d+ \[sprite Pixel #E53935 ").Count);
        Do("click verificaButton");
        Assert.Equal("Esercizio svolto in modo corretto", Results);
    }

    [Fact]
    public void OrientamentoSetsItsRangeAndItsGameIsNotInTheBuild()
    {
        InTheTool("Geografia", "OrientamentoButton", "OrientamentoParametri");
        // PiùDa raises the lower bound to 2, and MenoA lowers the upper bound to 24.
        Do("click PiùDa", "click MenoA");
        Assert.Equal("2", Text("edificiDa/1"));
        Assert.Equal("24", Text("edificiA/1"));
        // Back at 1, MenoDa is no longer interactable, so 1 is the lowest lower bound.
        Do("click MenoDa");
        Assert.Contains("MenoDa [button, not interactable]", ScreenText);
        Do("click buttonInfoGesture");
        Assert.Contains("video [video Orientamento.mp4]", ScreenText);
        Do("click popUpGesture/0/1", "click iniziaButton");
        // Starting leaves the engine on the settings scene and logs a load error for the game
        // scene.
        Assert.Equal("OrientamentoParametri", Engine.SceneName);
        Assert.Contains(Engine.Errors, e => e.Contains("Scene 'Orientamento' couldn't be loaded"));
        // The cloned parameters object records the range as "1|24", lower bound first.
        Assert.Contains("\"numeroEdifici\": \"1|24\"", GameObject.Find("JsonParametri(Clone)").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void EsploraLaBiologiaParametriListsTheTopicsOfTheClassButNothingOpensIt()
    {
        // InTheTool is used only to get a signed-in teacher and a student; the settings scene
        // below is loaded directly.
        InTheTool("Scienze", "ClassificaGliAnimaliButton", "ClassificaGliAnimaliParametri");
        UnityEngine.SceneManagement.SceneManager.LoadScene("EsploraLaBiologiaParametri");
        Engine.Run(1);
        // The dropdown dump shows the current value, then after "of" the options separated by '|'.
        Assert.Contains("dropDownArgomenti [dropdown] \"Cellula animale\" of Cellula animale|Cellula vegetale|Batteri|Piante|Fiori", ScreenText);
        // Picking class III swaps in that class's topics and resets the value to the first of
        // them.
        Do("pick dropDownClasse III");
        Assert.Contains("dropDownArgomenti [dropdown] \"Sistema nervoso\" of Sistema nervoso|Organi di senso|Apparato riproduttivo", ScreenText);
        Do("pick dropDownArgomenti \"Organi di senso\"", "click iniziaButton");
        Assert.Equal("EsploraLaBiologiaParametri", Engine.SceneName);
        Assert.Contains(Engine.Errors, e => e.Contains("Scene 'EsploraLaBiologia' couldn't be loaded"));
        // back on the settings, the class and topic chosen come back
        UnityEngine.SceneManagement.SceneManager.LoadScene("EsploraLaBiologiaParametri");
        Engine.Run(1);
        // Reloading the scene shows class III's list with the topic that was picked.
        Assert.Contains("dropDownArgomenti [dropdown] \"Organi di senso\" of Sistema nervoso|Organi di senso|Apparato riproduttivo", ScreenText);
    }

    /// <summary>
    /// Checks that the category of one tool and the era and events of another are shown again after
    /// each run.
    /// </summary>
    [Fact]
    public void TheCategoryOfEsprimersiAndTheEraOfLaLineaDelTempoComeBackWithTheirClass()
    {
        InTheTool("Arte", "EsprimersiEComunicareButton", "EsprimersiEComunicareParametri");
        Do("pick dropDownClasse Secondaria", "pick dropDownCategoria \"Colore Primario/Secondario\"", "type valoreNumeroDiEsercizi 1", "click iniziaButton", "wait 2");
        // The tap goes to the button that does not match the display, so the single exercise is
        // wrong. Only the category's return is checked.
        Do("tap bottoni" + (Sprite("bottoni0/0") == Text("display") ? 1 : 0));
        Finished("EsprimersiEComunicareParametri");
        Assert.Contains("dropDownCategoria [dropdown] \"Colore Primario/Secondario\"", ScreenText);

        Do("click indietroButton", "click Storia", "click LaLineaDelTempoButton", "pick dropDownClasse III", "pick dropDownEpoca \"Età contemporanea\"");
        // Events 19 to 22 are picked by child name.
        foreach (string e in new[] { "19", "20", "21", "22" }) Do("click contentListaEventi/" + e);
        Do("click iniziaButton");
        for (int card = 3; card >= 0; card--)
            Do("wait 1", $"drag mazzo/#{card} lineaDelTempo/#{Manager<GestoreLaLineaDelTempo>().caselle.ToList().FindIndex(c => c.name == Manager<GestoreLaLineaDelTempo>().cards[card].name)}");
        Finished("LaLineaDelTempoParametri");
        Assert.Equal("Esercizi corretti: 4/4", Results);
        Assert.Contains("dropDownEpoca [dropdown] \"Età contemporanea\" of Preistoria|Età antica|Età medievale|Età moderna|Età contemporanea", ScreenText);
        // Each picked event shows its mark through the enabled Image on child 2.
        Assert.All(new[] { "19", "20", "21", "22" }, e => Assert.True(GameObject.Find("contentListaEventi").transform.Find(e).GetChild(2).GetComponent<UnityEngine.UI.Image>().enabled));
        Assert.Equal("Seleziona 4 eventi (4/4)", Text("titoloEventiSelezionati"));
    }

    [Fact]
    public void ThePickersKeepOneTerritoryAtMostThreeFiguresAndExactlyThreeEras()
    {
        InTheTool("Geografia", "RiconosciITerritoriButton", "RiconosciITerritoriParametri");
        Do("pick dropDownClasse Continenti", "click buttonTerritori");
        // All seven continents are clicked, but only the last one, Oceania, stays chosen.
        foreach (string c in new[] { "Africa", "America del nord", "America del sud", "Antartide", "Asia", "Europa", "Oceania" }) Do($"click \"{c}\"");
        Do("click popupTerritori/0/1");
        Assert.Equal("Oceania", Text("buttonTerritori/2"));

        Do("click indietroButton", "click Geometria", "click RiconosciLeFigureButton", "click buttonFigure", "click Quadrato", "click popupFigure/0/1");
        // The figure label still lists three figures without Quadrato.
        Assert.Equal("Cerchio, Esagono, Pentagono", Text("buttonFigure/2"));

        Do("click indietroButton", "click Arte", "click RiconosciLeOpereDarte", "click buttonEpoca", "click Romana", "click popupEpoca/0/1");
        // Adding Romana makes the era counter read 4/3, and starting is refused with a message
        // while the engine stays on the settings scene.
        Assert.Equal("Epoca (4/3)", Text("campoEpoca/0"));
        Do("click iniziaButton");
        Assert.Equal("Seleziona 3 epoche prima di iniziare.", Results);
        Assert.Equal("RiconosciLeOpereDarteParametri", Engine.SceneName);
    }
}
