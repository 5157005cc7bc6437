/*
 * Tests of the training tool games: Battery and Cards under Preverbale, Token under Counting, Cars
 * under Pianificazione, and Riordina under Autonomie. Each test opens a settings scene with
 * OpenTool, sets limits, starts a game and plays it with taps and drags on objects read from the
 * game's manager. It then waits until the engine is back on the settings scene. After that it
 * checks the results popup and the sessions the server stored through StoredSessions. Until moves
 * time forward in quarter-second waits, so each check needs only as much time as the game takes.
 */
using System.Globalization;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

/// <summary>The calculation, planning and autonomy games, reached from the training tools hub.</summary>
public class CalculationGamesTests
{

    /// <summary>Signs in, adds a pupil and opens a tool of the training tools hub.</summary>
    private static void OpenTool(string panel, string tool)
    {
        // Same path as AtTrainingTools, followed by the panel and tool buttons.
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/3", "click " + panel, "click " + tool);
    }

    /// <summary>The sessions of a game that the server stored for the signed-in operator.</summary>
    private static JsonElement Sessions(string game) => JsonDocument.Parse(StoredSessions(game)).RootElement;

    /// <summary>
    /// Reads one field of row i in the session's "dati" array. Every value, even "True" or "3000",
    /// is stored as a string.
    /// </summary>
    private static string Row(JsonElement session, int i, string field) => session.GetProperty("dati")[i].GetProperty(field).GetString();

    /// <summary>Lets time pass until the condition holds (at most the given seconds).</summary>
    private static void Until(Func<bool> condition, float seconds = 15)
    {
        // Polls every quarter second: with the default 15 seconds, at most 60 waits. The final
        // assert fails if the condition never held.
        for (float t = 0; t < seconds && !condition(); t += 0.25f) Do("wait 0.25");
        Assert.True(condition());
    }

    /// <summary>
    /// Counts only the direct children that are active.
    /// </summary>
    private static int Active(Transform parent) => parent.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    private static bool Interactable(string path) => Engine.Resolve(path, false).GetComponent<Button>().interactable;

    /// <summary>
    /// The invariant culture keeps the point as decimal separator, so the comma between x and y is
    /// unambiguous in the drag command.
    /// </summary>
    private static string At(Transform t) => string.Format(CultureInfo.InvariantCulture, "{0},{1}", t.position.x, t.position.y);

    [Fact]
    public void PreverbaleSettingsKeepTheirLimitsAndAreRestoredWithTheResultsAfterTheGame()
    {
        OpenTool("Calcolo", "preverbaleButton");
        Assert.Equal("Preverbale", Engine.SceneName);
        // Four increments bring the start of the range to 10. There its plus and the end's minus
        // turn off, because the two bounds meet.
        Do("click rangeDa/PiùDa", "click rangeDa/PiùDa", "click rangeDa/PiùDa", "click rangeDa/PiùDa");
        Assert.Contains("rangeDa/1 \"10\"", ScreenText);
        Assert.False(Interactable("rangeDa/PiùDa"));
        Assert.False(Interactable("rangeA/MenoA"));
        Do("click rangeDa/MenoDa");
        Assert.True(Interactable("rangeDa/PiùDa") && Interactable("rangeA/MenoA"));

        // 50 is below the minimum, so the field clamps it to 100 and the minus button is disabled.
        Do("type campoTempo/1 50");
        Assert.Contains("campoTempo/1 [input] \"100\"", ScreenText);
        Assert.False(Interactable("campoTempo/Meno"));
        // A single click steps the time by 100, from 100 to 200.
        Do("click campoTempo/Più");
        Assert.Contains("campoTempo/1 [input] \"200\"", ScreenText);
        // While the button is held, the value climbs in steps of 500 from 200, so one second gives
        // 1200 or more, for example 1200 or 1700.
        Do("call PointerDownPiù campoTempo/Più", "wait 1", "call PointerUpPiù campoTempo/Più");
        int held = int.Parse(Engine.Resolve("campoTempo/1", false).GetComponent<InputField>().text);
        Assert.True(held >= 1200 && (held - 200) % 500 == 0, held.ToString());
        // 20000 is clamped to the maximum of 12000.
        Do("type campoTempo/1 20000");
        Assert.Contains("campoTempo/1 [input] \"12000\"", ScreenText);
        Assert.False(Interactable("campoTempo/Più"));

        // Cards has no numeric range; it shows a difficulty dropdown instead.
        Do("pick dropDownListaGiochi Cards");
        Assert.DoesNotContain("PiùDa", ScreenText);
        Assert.Contains("dropDownDifficoltà", ScreenText);
        // 150 exercises is clamped to 99.
        Do("pick dropDownListaGiochi Battery", "pick dropDownDifferenza 2", "type valoreNumeroDiEsercizi 150");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"99\"", ScreenText);
        Do("type valoreNumeroDiEsercizi 1", "type campoTempo/1 1500", "pick dropDownSuggerimento Sì", "click iniziaButton");
        Assert.Equal("Battery", Engine.SceneName);
        // The settings reach the game as JSON in a Text on the spawned parameters object. min is 9
        // after the earlier decrement, and "Sì" becomes "1".
        JObject sent = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        Assert.Equal(("2", "9", "10", "1500", "1"), ((string)sent["differenza"], (string)sent["minNumeroStimoli"],
            (string)sent["maxNumeroStimoli"], (string)sent["tempo"], (string)sent["prompt"]));

        // Nobody taps, so the single trial times out and its reaction time equals the 1500 ms
        // limit.
        Until(() => Engine.SceneName == "Preverbale");
        Assert.Contains("PopUp/1 \"Esercizi corretti: 0/1 / Tempo di reazione medio: 1500ms\"", ScreenText);
        // On return, the settings scene restores every value chosen before the game.
        Assert.Contains("dropDownDifferenza [dropdown] \"2\"", ScreenText);
        Assert.Contains("rangeDa/1 \"9\"", ScreenText);
        Assert.Contains("campoTempo/1 [input] \"1500\"", ScreenText);
        Assert.Contains("dropDownSuggerimento [dropdown] \"Sì\"", ScreenText);
    }

    [Fact]
    public void BatteryScoresTheLargerGroupRightTheSmallerWrongAndATimeoutWrongAndEveryTrialCanBeAnswered()
    {
        OpenTool("Calcolo", "preverbaleButton");
        // One second lets the first round appear.
        Do("type valoreNumeroDiEsercizi 3", "click iniziaButton", "wait 1");
        var g = (GestoreBattery)Engine.Manager;
        // The group whose first child is named "Maggiore" is the larger one.
        string Larger() => g.Batteria[0].transform.GetChild(0).name == "Maggiore" ? "Batteria0" : "Batteria1";
        string Smaller() => Larger() == "Batteria0" ? "Batteria1" : "Batteria0";
        // The larger group always shows exactly 4 more active items than the smaller.
        Assert.Equal(4, Active(g.Batteria[Larger() == "Batteria0" ? 0 : 1].transform) - Active(g.Batteria[Smaller() == "Batteria0" ? 0 : 1].transform));

        Image feedback = Engine.Resolve("mascotteBatteria/1", false).GetComponent<Image>();
        Do("tap " + Larger());
        Assert.Equal("Corretto", feedback.sprite.name);
        // 1.5 seconds lets the next round start.
        Do("wait 1.5");
        Do("tap " + Smaller());
        Assert.Equal("Errato", feedback.sprite.name);
        // The third trial is never answered and times out.
        Until(() => Engine.SceneName == "Preverbale");
        Assert.Contains("Esercizi corretti: 1/3 / Tempo di reazione medio:", ScreenText);

        JsonElement session = Sessions("battery")[0];
        Assert.Equal("3", session.GetProperty("esercizio").GetProperty("quantita").GetString());
        Assert.Equal(new[] { "True", "False", "False" }, Enumerable.Range(0, 3).Select(i => Row(session, i, "corretto")));
        // The timed-out third trial is stored with a reaction time of 3000.
        Assert.Equal("3000", Row(session, 2, "tr"));
    }

    [Fact]
    public void CardsDealsFaceUpHandsAndScoresTheCardWithTheStimulusCount()
    {
        OpenTool("Calcolo", "preverbaleButton");
        // Difficulty 4 deals four cards, and the stored numCarte confirms it.
        Do("pick dropDownListaGiochi Cards", "pick dropDownDifficoltà 4", "type valoreNumeroDiEsercizi 2", "click iniziaButton");
        var g = (GestoreCards)Engine.Manager;
        // The cards are playable only once every active card in the hand has its collider enabled.
        Until(() => Active(g.Mano) == 4 && g.Mano.Cast<Transform>().All(c => !c.gameObject.activeSelf || c.GetComponent<BoxCollider2D>().enabled));
        // A y rotation of 0 means the card faces up.
        Assert.All(g.Mano.Cast<Transform>().Where(c => c.gameObject.activeSelf), c => Assert.Equal(0f, c.rotation.eulerAngles.y));
        // The stimulus card's name is its count, and the hand card with that name shows the same
        // number of items.
        Assert.Equal(int.Parse(g.Carta.name), Active(g.Carta));
        Assert.Equal(int.Parse(g.Carta.name), Active(g.Mano.Find(g.Carta.name)));

        Do("tap Mano/" + g.Carta.name);
        // Emoticon sprite 0 marks a won deal.
        Assert.Contains("Emoticons/0 [sprite imgEmoticon0", ScreenText);

        // The second deal is left to time out: the opponent turns over the card that matched.
        Until(() => g.Avversario.Cast<Transform>().Any(c => c.gameObject.activeSelf && c.GetChild(0).gameObject.activeSelf), 20);
        Until(() => g.Emoticons.activeSelf);
        // Emoticon sprite 1 marks a deal lost to the opponent.
        Assert.Contains("Emoticons/0 [sprite imgEmoticon1", ScreenText);
        Until(() => Engine.SceneName == "Preverbale");
        Assert.Contains("Esercizi corretti: 1/2 / Tempo di reazione medio:", ScreenText);
        JsonElement session = Sessions("cards")[0];
        Assert.Equal("4", session.GetProperty("esercizio").GetProperty("numCarte").GetString());
        Assert.Equal(("True", "False", "3000"), (Row(session, 0, "corretto"), Row(session, 1, "corretto"), Row(session, 1, "tr")));
    }

    [Fact]
    public void CountingKeepsTheStartRangeBelowTheTargetRangeAndBalloonsIsNotInTheBuild()
    {
        OpenTool("Calcolo", "countingButton");
        Assert.Equal("Counting", Engine.SceneName);
        // At the defaults the start range's upper bound already touches the target range, so it
        // cannot grow.
        Assert.False(Interactable("partenzaA/PiùA"));
        Do("click partenzaA/MenoA");
        Assert.True(Interactable("partenzaA/PiùA") && Interactable("stimoliDa/MenoDa"));
        // Lowering the target's lower bound to 2, its minimum, pushes the start bound back down
        // and disables its plus again.
        Do("click stimoliDa/MenoDa");
        Assert.Contains("stimoliDa/1 \"2\"", ScreenText);
        Assert.False(Interactable("stimoliDa/MenoDa"));
        Assert.False(Interactable("partenzaA/PiùA"));
        Do("click stimoliA/PiùA", "click stimoliA/MenoA");
        Assert.Contains("stimoliA/1 \"10\"", ScreenText);

        // The Balloons scene is not in the build, so the load fails with an engine error and the
        // settings scene stays.
        Do("pick dropDownListaGiochi Balloons", "click iniziaButton");
        Assert.Equal("Counting", Engine.SceneName);
        Assert.Contains(Engine.Errors, e => e.Contains("Scene 'Balloons' couldn't be loaded"));
    }

    [Fact]
    public void TokenCountsTheAddedTokensAgainstTheTargetAndTheHintSpeaksTheTarget()
    {
        OpenTool("Calcolo", "countingButton");
        // Four seconds lets the first round of Token start.
        Do("type valoreNumeroDiEsercizi 2", "pick dropDownSuggerimento Sì", "click iniziaButton", "wait 4");
        Assert.Equal("Token", Engine.SceneName);
        var g = (GestoreToken)Engine.Manager;
        Do("click animazioneSuggerimento");
        // The hint speaks the target, which is the count of active items in the right grid.
        Assert.Equal(Active(g.grigliaDx).ToString(), Engine.Spoken.Last());
        // Pulsante0 adds a token on the left until it matches the target, and Pulsante1 confirms.
        int target = Active(g.grigliaDx), start = Active(g.grigliaSx);
        while (Active(g.grigliaSx) < target) Do("tap Pulsante0");
        // Six seconds lets the second round start.
        Do("tap Pulsante1", "wait 6");
        Do("tap Pulsante1");        // the next target is never below the start: confirming at once is wrong
        Until(() => Engine.SceneName == "Counting");
        Assert.Contains("PopUp/1 \"Esercizi corretti: 1/2 / Onset medio:", ScreenText);

        JsonElement session = Sessions("token")[0];
        // The stored row records the start count, the target, the result and the use of the hint.
        Assert.Equal((start.ToString(), target.ToString(), "True", "True"),
            (Row(session, 0, "stimoliPartenza"), Row(session, 0, "totStimoli"), Row(session, 0, "corretto"), Row(session, 0, "suggerimentoUsato")));
        // The hint was used in the first trial only, and it is not carried over.
        Assert.Equal(("False", "False"), (Row(session, 1, "corretto"), Row(session, 1, "suggerimentoUsato")));
    }

    [Fact]
    public void TokenAndBatteryTakeNoTapOutsideARound()
    {
        OpenTool("Calcolo", "countingButton");
        // The tap before the round counts for nothing. Of the two taps after it, only one answer
        // is stored, as the single row shows.
        Do("type valoreNumeroDiEsercizi 1", "click iniziaButton", "tap Pulsante1", "wait 4", "tap Pulsante1", "tap Pulsante1");
        Until(() => ScreenText.Contains("PopUp/1 \"Esercizi corretti: 0/1"));
        Assert.Equal(1, Sessions("token")[0].GetProperty("dati").GetArrayLength());

        // Back on the hub, Battery also ignores a tap made before its first round.
        Do("click indietroButton", "click preverbaleButton", "type valoreNumeroDiEsercizi 2", "click iniziaButton", "tap Batteria0", "wait 1");
        var g = (GestoreBattery)Engine.Manager;
        // The larger group is read again each round, since its side can change.
        for (int i = 0; i < 2; i++) Do("tap Batteria" + (g.Batteria[0].transform.GetChild(0).name == "Maggiore" ? 0 : 1), "wait 1.5");
        Until(() => Engine.SceneName == "Preverbale");
        Assert.Contains("Esercizi corretti: 2/2", ScreenText);
        // No stored reaction time is 0, so the early tap did not answer a trial.
        Assert.DoesNotContain("0", Enumerable.Range(0, 2).Select(i => Row(Sessions("battery")[0], i, "tr")));
    }

    [Fact]
    public void CarsDrivesTheTappedRouteToTheFuelAndAWrongTurnEndsTheRound()
    {
        OpenTool("ProblemSolving", "carsButton");
        // A sequence length of 3 makes the route three turns deep.
        Do("pick dropdownLunghezzaDellaSequenza 3", "type valoreNumeroDiEsercizi 2", "click iniziaButton", "wait 3");
        Assert.Equal("Cars", Engine.SceneName);
        var g = (GestoreCars)Engine.Manager;
        // For this length, the road tree hangs under the first child of Step[2].
        Transform root = g.Step[2].transform.GetChild(0);
        var route = new List<int>();
        // Walks up from the fuel's branch to the root and collects sibling indexes in order from
        // the root: 0 is a left turn, 1 a right turn.
        for (Transform t = g.carburante.transform.parent; t != root; t = t.parent) route.Insert(0, t.GetSiblingIndex());
        Assert.Equal(3, route.Count);

        foreach (int turn in route) Do("tap " + (turn == 0 ? "TastoSx" : "TastoDx"));
        Until(() => !g.carburante.activeSelf);
        // After driving the route, the car ends near (0, -7).
        Assert.True(Vector2.Distance(g.macchina.transform.position, new Vector2(0, -7)) < 0.5f);

        // The next round is ready once the fuel is shown again and the turn buttons take taps.
        Until(() => g.carburante.activeSelf && g.bottoni[0].GetComponent<CircleCollider2D>().enabled);
        // Three levels up from the fuel is the first branch, whose index is the right first turn.
        int first = g.carburante.transform.parent.parent.parent.GetSiblingIndex();
        Do("tap " + (first == 0 ? "TastoDx" : "TastoSx"));
        // The wrong turn paints the first arrow red.
        Assert.Contains("boxFreccia0/0 [sprite Freccia #FF0000", ScreenText);
        Until(() => Engine.SceneName == "Pianificazione");
        Assert.Contains("Esercizi corretti: 1/2 / Onset medio:", ScreenText);
        JsonElement session = Sessions("cars")[0];
        Assert.Equal("3", session.GetProperty("esercizio").GetProperty("lunghezzaSequenza").GetString());
        Assert.Equal(("True", "False"), (Row(session, 0, "corretto"), Row(session, 1, "corretto")));
    }

    [Fact]
    public void RiordinaRoundIsRightWhenEveryRoomIsTidiedInTurn()
    {
        OpenTool("Autonomie", "riordinaButton");
        Do("type valoreNumeroDiEsercizi 1", "click iniziaButton", "wait 1");
        Assert.Equal("Riordina", Engine.SceneName);
        var g = (GestoreRiordina)Engine.Manager;
        string[] signs = { "CartelloBagno", "CartelloCucina", "CartelloLetto" };
        // The sprite's number divided by 50 gives the room of the object. For example, 120 / 50 =
        // 2 gives CartelloLetto.
        string SignOf(Transform o) => signs[int.Parse(o.GetComponent<SpriteRenderer>().sprite.name) / 50];
        for (int room = 0; room < 3; room++)
        {
            // Tapping a sign enters that room.
            Do("tap " + signs[room], "wait 1");
            Assert.True(g.scenari[room].activeSelf);
            // The targets are copied to a list before dragging, and each one is dragged onto the
            // sign of its own room.
            foreach (Transform o in g.scenari[room].transform.Cast<Transform>().Where(t => t.name == "Target").ToList())
                Do("drag " + At(o) + " " + SignOf(o), "wait 2");
        }
        Until(() => Engine.SceneName == "Autonomie");
        Assert.Contains("PopUp/1 \"Esercizi corretti: 1/1 / Onset medio:", ScreenText);
        Assert.Equal("True", Row(Sessions("autonomie")[0], 0, "corretto"));
    }

    // ---- the scoring rules ----

    [Fact]
    public void RiordinaLeavingAnUntidiedRoomOrMovingAnObjectThatBelongsIsWrongAndEachRoundHasItsOwnOnset()
    {
        OpenTool("Autonomie", "riordinaButton");
        Do("type valoreNumeroDiEsercizi 2", "click iniziaButton", "wait 1");
        var g = (GestoreRiordina)Engine.Manager;
        // The first round goes to the bathroom and leaves it untouched.
        Do("tap StanzaCentrale", "wait 1", "tap CartelloBagno", "wait 3");
        // The round ends on the wait, and the second round starts by going back to the central
        // room.
        Do("wait 3", "tap StanzaCentrale", "wait 1");
        // A distractor in the bedroom already belongs there, so moving it to the bathroom is
        // wrong.
        Transform belongs = g.scenari[2].transform.Cast<Transform>().First(t => t.name == "Distrattore");
        Do("drag " + At(belongs) + " CartelloBagno");
        Until(() => Engine.SceneName == "Autonomie");

        JsonElement session = Sessions("autonomie")[0];
        Assert.Equal(("False", "False"), (Row(session, 0, "corretto"), Row(session, 1, "corretto")));
        // The second onset is counted from the start of its own round, so the 3 seconds waited
        // before acting show in it.
        Assert.True(int.Parse(Row(session, 1, "onset")) >= 3000, Row(session, 1, "onset"));
        Assert.True(int.Parse(Row(session, 0, "onset")) < 3000, Row(session, 0, "onset"));
    }

    [Fact]
    public void TheHintsAreRecordedForTheirTrialOnly()
    {
        OpenTool("Calcolo", "preverbaleButton");
        Do("type valoreNumeroDiEsercizi 2", "pick dropDownSuggerimento Sì", "click iniziaButton", "wait 1");
        var g = (GestoreBattery)Engine.Manager;
        int larger = g.Batteria[0].transform.GetChild(0).name == "Maggiore" ? 0 : 1;
        int before = Active(g.Batteria[1 - larger].transform);
        Do("click animazioneSuggerimento");
        // The hint hides half (rounded down) of the smaller group, for example 7 - 3 = 4.
        Assert.Equal(before - before / 2, Active(g.Batteria[1 - larger].transform));
        // The gap of 4 between the groups still holds after the hint.
        Assert.Equal(4, Active(g.Batteria[larger].transform) - Active(g.Batteria[1 - larger].transform));
        Do("tap Batteria" + larger, "wait 1.5");
        // The second round is answered without any hint.
        Do("tap Batteria" + (g.Batteria[0].transform.GetChild(0).name == "Maggiore" ? 0 : 1));
        Until(() => Engine.SceneName == "Preverbale");
        JsonElement session = Sessions("battery")[0];
        Assert.Equal("True", session.GetProperty("esercizio").GetProperty("suggerimentiConcessi").GetString());
        Assert.Equal(("True", "False"), (Row(session, 0, "suggerimentoUsato"), Row(session, 1, "suggerimentoUsato")));
    }

    [Fact]
    public void AFailedPostShowsTheRetryPopupAndRetryingSavesTheSessionOnce()
    {
        OpenTool("ProblemSolving", "carsButton");
        Do("pick dropdownLunghezzaDellaSequenza 0", "type valoreNumeroDiEsercizi 1", "click iniziaButton", "wait 3");
        var g = (GestoreCars)Engine.Manager;
        // The real token is kept aside, and a bad one makes the server refuse the post.
        string token = PlayerPrefs.GetString("token");
        PlayerPrefs.SetString("token", "scaduto");
        // With sequence length 0 there is one turn only; tapping away from the fuel's branch is
        // wrong.
        Do("tap " + (g.carburante.transform.parent.GetSiblingIndex() == 0 ? "TastoDx" : "TastoSx"));
        Until(() => g.popUpRiprova.activeSelf);
        // Retrying with the bad token fails again and brings the popup back.
        Do("click popUpRiprova/2");
        Until(() => g.popUpRiprova.activeSelf);
        PlayerPrefs.SetString("token", token);
        // Neither failed attempt stored anything.
        Assert.Equal(0, Sessions("cars").GetArrayLength());

        // With the token restored, one retry saves the session exactly once.
        Do("click popUpRiprova/2");
        Until(() => Engine.SceneName == "Pianificazione");
        Assert.Contains("Esercizi corretti: 0/1", ScreenText);
        Assert.Equal(1, Sessions("cars").GetArrayLength());
        Assert.Equal("False", Row(Sessions("cars")[0], 0, "corretto"));
    }
}
