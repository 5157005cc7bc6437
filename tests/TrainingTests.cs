/*
 * Tests the training hub and its executive-function games by watching the screen while they run.
 * InTheHub and Play reach a game with chosen settings. Sprites parses the sprite lines of
 * ScreenText into path, colour and position, and Until steps the engine a quarter second at a time
 * until a condition holds. Each game test waits for its stimuli, plays one round right and one
 * wrong, or one without and one with the hint. It then waits for the result popup and reads back,
 * as JSON, the sessions the server stored for that game, comparing their rows in round order.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

public class TrainingTests
{
    /// <summary>A signed-in teacher with one student, in the training tools hub.</summary>
    private static void InTheHub()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/3");
        Assert.Equal("AbilitàStrumentali", Engine.SceneName);
    }

    /// <summary>Starts a game of the executive-function screen with the given choices.</summary>
    private static void Play(string panel, string game, int rounds, bool hint = false)
    {
        InTheHub();
        // The hint dropdown always gets a value, No when hint is false, and everything is set
        // before iniziaButton starts the game.
        Do("click FunzioniEsecutive", "click " + panel, "pick dropDownListaGiochi " + game,
            "type valoreNumeroDiEsercizi " + rounds, "pick dropDownSuggerimento " + (hint ? "Sì" : "No"), "click iniziaButton");
        Assert.Equal(game, Engine.SceneName);
    }

    /// <summary>
    /// Group 1 is the element path, group 2 the optional #colour after the sprite name, and groups
    /// 3 and 4 the x and y position. name is a regex fragment, so callers pass patterns such as
    /// Risorsa \\d or \\S+ for any sprite.
    /// </summary>
    private static IEnumerable<Match> Sprites(string name) =>
        Regex.Matches(ScreenText, @"^\s+(\S+) \[sprite " + name + @"(?: (#\w+))? at \(([-\d.]+), ([-\d.]+)\)\]", RegexOptions.Multiline);

    /// <summary>
    /// The invariant culture keeps the dot as the decimal separator whatever the machine's locale.
    /// </summary>
    private static (float x, float y) At(Match m) => (float.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture),
        float.Parse(m.Groups[4].Value, System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>Waits, in small steps, until the screen shows what is asked (at most a minute).</summary>
    private static void Until(Func<bool> done)
    {
        // 240 steps of 0.25 seconds make the minute. done is checked once more after the loop, and
        // on failure the message carries the screen and the engine's errors.
        for (int i = 0; i < 240 && !done(); i++) Engine.Run(0.25f);
        Assert.True(done(), ScreenText + "\n" + string.Join("\n", Engine.Errors));
    }

    /// <summary>
    /// Empty until a popup text is on screen, which is why the tests wait for a non-empty value.
    /// </summary>
    private static string Results => Regex.Match(ScreenText, "PopUp/1 \"(.*)\"").Groups[1].Value;

    /// <summary>The sessions the server stored for a game, with their rows.</summary>
    private static JArray Stored(string game) => JArray.Parse(StoredSessions(game));

    [Fact]
    public void TheHubShowsTheStudentAndRemembersThePanel()
    {
        InTheHub();
        Assert.Contains("siglaProfiloPaziente \"LB\"", ScreenText);
        Assert.Contains("nomeECognomeProfiloPaziente/0 \"Luca\"", ScreenText);
        Do("click Calcolo");
        // The Calcolo panel lists its own buttons and not those of other panels.
        Assert.Contains("preverbaleButton [button]", ScreenText);
        Assert.DoesNotContain("tachistoscopioButton", ScreenText);
        Do("click FunzioniEsecutive", "click attenzioneButton");
        Assert.Equal("FunzioneEsecutiva", Engine.SceneName);
        Do("click indietroButton");
        Assert.Equal("AbilitàStrumentali", Engine.SceneName);
        // Back from a game, the executive-function panel is still the open one, shown by its
        // button being not interactable.
        Assert.Contains("FunzioniEsecutive [button, not interactable]", ScreenText);
        Assert.Contains("attenzioneButton [button]", ScreenText);
        Do("click indietroButton");
        Assert.Equal("Interfaccia", Engine.SceneName);
    }

    [Fact]
    public void TheSettingsOfferTheGamesOfThePanelAndCountExercises()
    {
        InTheHub();
        Do("click FunzioniEsecutive", "click memoriaDiLavoroButton");
        Assert.Contains("dropDownListaGiochi [dropdown] \"Ninja\" of Ninja|Plane", ScreenText);
        // The count starts at 5, as one Meno gives 4. Typed values are clamped to 1 to 99, and the
        // button at the reached bound is disabled.
        Do("click Meno");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"4\"", ScreenText);
        Do("type valoreNumeroDiEsercizi 150");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"99\"", ScreenText);
        Assert.Contains("Più [button, not interactable]", ScreenText);
        Do("type valoreNumeroDiEsercizi 0");
        Assert.Contains("valoreNumeroDiEsercizi [input] \"1\"", ScreenText);
        Assert.Contains("Meno [button, not interactable]", ScreenText);
        Do("pick dropDownListaGiochi Plane", "pick dropdownLunghezzaDellaSequenza 5", "click iniziaButton");
        Assert.Equal("Plane", Engine.SceneName);
        // The parameters text of this Plane game carries difficulty 1 for length 5. The drag and
        // the FunzioneEsecutiva click below bring back the settings screen after each game.
        Assert.Contains("\"difficoltà\": \"1\"", GameObject.Find("JsonParametri(Clone)").GetComponent<UnityEngine.UI.Text>().text);
        Do("drag -8.5,4.5 8.5,4.5", "click FunzioneEsecutiva", "pick dropDownListaGiochi Ninja", "pick dropdownLunghezzaDellaSequenza 4",
            "click iniziaButton", "drag -8.5,4.5 8.5,4.5", "click FunzioneEsecutiva");
        // The sequence length picked last is kept when the settings screen opens again, and Ninja
        // with length 4 then starts with difficulty 2.
        Assert.Contains("dropdownLunghezzaDellaSequenza [dropdown] \"4\"", ScreenText);
        Do("click iniziaButton");
        Assert.Contains("\"difficoltà\": \"2\"", GameObject.Find("JsonParametri(Clone)").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void NinjaScoresTheReversedJumpsAndStoresTheRounds()
    {
        Play("memoriaDiLavoroButton", "Ninja", 2);
        for (int round = 0; round < 2; round++)
        {
            var seen = new List<string>();
            Until(() =>
            {
                // A rock counts as visited when it shares the ninja's x and sits 0.65 below it. A
                // rock is added only when it differs from the last one, so seen keeps the order of
                // the two jumps. The wait ends once the ninja reaches x 8.5.
                var ninja = Sprites("\\S+").FirstOrDefault(m => m.Groups[1].Value == "ninja");
                var rock = ninja == null ? null : Sprites("Risorsa \\d").FirstOrDefault(r => At(r).x == At(ninja).x && Math.Abs(At(r).y + 0.65f - At(ninja).y) < 0.01f);
                if (rock != null && (seen.Count == 0 || seen[^1] != rock.Groups[1].Value)) seen.Add(rock.Groups[1].Value);
                return seen.Count == 2 && ninja != null && At(ninja).x == 8.5f;
            });
            Engine.Run(2);
            // Round 0 taps the rocks in reverse order and is scored right. Round 1 taps only the
            // first rock and is scored wrong, giving 1/2 and the rows True, False.
            if (round == 0) Do("tap " + seen[1], "wait 1", "tap " + seen[0]);
            else Do("tap " + seen[0]);
            Engine.Run(6);
        }
        Until(() => Engine.SceneName == "FunzioneEsecutiva" && Results != "");
        Assert.StartsWith("Esercizi corretti: 1/2", Results);
        JToken session = Stored("ninja").Single();
        // With two jumps per round, the stored sequence length is 2.
        Assert.Equal("2", session["esercizio"]["lunghezzaSequenza"].ToString());
        Assert.Equal(new[] { "True", "False" }, session["dati"].Select(r => r["corretto"].ToString()));
    }

    [Fact]
    public void PlaneScoresTheHouseOfTheAskedPlanesColour()
    {
        Play("memoriaDiLavoroButton", "Plane", 2);
        for (int round = 0; round < 2; round++)
        {
            var colours = new List<string>();
            Until(() =>
            {
                var plane = Sprites("Striscione").FirstOrDefault();
                // Each new banner colour is recorded once, in order of appearance. The wait ends
                // when three houses are shown and no banner is left.
                if (plane != null && (colours.Count == 0 || colours[^1] != plane.Groups[2].Value)) colours.Add(plane.Groups[2].Value);
                return Sprites("Casa").Count() == 3 && plane == null;
            });
            Engine.Run(2);
            // The balloon shows which plane, counted from 1, is asked about. Round 0 taps the
            // house of that plane's colour, and round 1 taps a house of another colour.
            int asked = int.Parse(Regex.Match(ScreenText, "mongolfiera/0 \"(\\d)\"").Groups[1].Value);
            var house = Sprites("Casa").First(h => (h.Groups[2].Value == colours[asked - 1]) == (round == 0));
            Do("tap " + house.Groups[1].Value);
            Engine.Run(5);
        }
        Until(() => Engine.SceneName == "FunzioneEsecutiva" && Results != "");
        Assert.StartsWith("Esercizi corretti: 1/2", Results);
        Assert.Equal(new[] { "True", "False" }, Stored("plane").Single()["dati"].Select(r => r["corretto"].ToString()));
    }

    [Fact]
    public void SnowmanScoresTheRealToyAndTheHintHidesShadows()
    {
        Play("attenzioneButton", "Snowman", 2, hint: true);
        Until(() => Sprites("Toys[1-9]\\d?").Any());
        // Round one drags a Toys0 sprite to the lid and is scored wrong, with no hint used.
        Do("wait 1", "drag " + Sprites("Toys0").First().Groups[1].Value + " coperchio", "wait 4");
        // The second round is recognised by a numbered toy with x below 7.
        Until(() => Sprites("Toys[1-9]\\d?").Any(m => At(m).x < 7));
        Do("wait 1", "click animazioneSuggerimento");
        // The hint turns ten Toys0 sprites to colour #FFFFFF00, leaving a single numbered toy to
        // drag, so the hint rows read False, True.
        Assert.True(10 == Sprites("Toys0").Count(m => m.Groups[2].Value == "#FFFFFF00"), ScreenText);
        Do("drag " + Sprites("Toys[1-9]\\d?").Single().Groups[1].Value + " coperchio");
        Until(() => Engine.SceneName == "FunzioneEsecutiva" && Results != "");
        Assert.StartsWith("Esercizi corretti: 1/2", Results);
        Assert.Equal(new[] { "False", "True" }, Stored("snowman").Single()["dati"].Select(r => r["suggerimentoUsato"].ToString()));
    }

    [Fact]
    public void SweetsCountsTheMatchingCandiesAndAWrongOneEndsTheRound()
    {
        Play("attenzioneButton", "Sweets", 2, hint: true);
        // The sample is the sprite name of the first child of bambino, the candy to match.
        string Sample() => Sprites("\\S+").First(m => m.Groups[1].Value == "bambino/0").Value.Split("[sprite ")[1].Split(' ')[0];
        Until(() => Sprites("\\S+").Any(m => m.Groups[1].Value == "bambino/0"));
        // Seven candies with the sample's sprite under step0 are dragged to the child, one second
        // apart, for a full right round.
        for (int found = 0; found < 7; found++)
        {
            Do("drag " + Sprites(Sample()).First(m => m.Groups[1].Value.StartsWith("step0/")).Groups[1].Value + " bambino");
            Engine.Run(1);
        }
        // The next round is recognised by a sample shown again with seven matching candies under
        // step0.
        Until(() => Sprites("\\S+").Any(m => m.Groups[1].Value == "bambino/0") && Sprites(Sample()).Count(m => m.Groups[1].Value.StartsWith("step0/")) == 7);
        string sample = Sample();
        Do("click animazioneSuggerimento");
        // After the hint, a candy whose sprite differs from the sample is dragged, which ends the
        // round wrong. The trailing space keeps a name that only begins with the sample from
        // counting as the same sprite.
        Do("drag " + Sprites("caramelle\\d+").First(m => m.Groups[1].Value.StartsWith("step0/") && !m.Value.Contains(sample + " ")).Groups[1].Value + " bambino");
        Until(() => Engine.SceneName == "FunzioneEsecutiva" && Results != "");
        Assert.StartsWith("Esercizi corretti: 1/2", Results);
        Assert.Equal(new[] { "False", "True" }, Stored("sweets").Single()["dati"].Select(r => r["suggerimentoUsato"].ToString()));
    }

    [Fact]
    public void AFailedPostOffersARetryThatPostsAgain()
    {
        Play("attenzioneButton", "Snowman", 1);
        string token = PlayerPrefs.GetString("token");
        // Swapping the stored token makes the session post fail, so the retry popup appears.
        // Nothing is stored until the real token is back and popUpRiprova/2 posts again.
        PlayerPrefs.SetString("token", "scaduto");
        Until(() => Sprites("Toys[1-9]\\d?").Any());
        Do("wait 1", "drag " + Sprites("Toys[1-9]\\d?").First().Groups[1].Value + " coperchio");
        Until(() => ScreenText.Contains("popUpRiprova"));
        PlayerPrefs.SetString("token", token);
        Assert.Empty(Stored("snowman"));
        Do("click popUpRiprova/2");
        Until(() => Engine.SceneName == "FunzioneEsecutiva" && Results != "");
        Assert.StartsWith("Esercizi corretti: 1/1", Results);
        Assert.Single(Stored("snowman"));
    }
}
