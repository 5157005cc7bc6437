/*
 * Drives the reading-speaking word games end to end through text commands, then checks the screen
 * dump, the sounds played and the scene names. Each test opens a game with given settings through
 * Start, reads the target word and the pictures from ScreenText, taps targets and asserts on the
 * outcome. Word and Pictures parse ScreenText again on every access, so they show the screen as it
 * is at that moment.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class WordGamesTests
{
    /// <summary>
    /// Takes the quoted text after "display"; if nothing matches, Groups[1].Value is an empty
    /// string.
    /// </summary>
    private static string Word => Regex.Match(ScreenText, "display \"(.*)\"").Groups[1].Value;

    /// <summary>The pictures on the targets, by target number.</summary>
    private static Dictionary<int, string> Pictures => Regex.Matches(ScreenText, @"Oggetti(\d) \[sprite (.*) at")
        .ToDictionary(m => int.Parse(m.Groups[1].Value), m => m.Groups[2].Value);

    /// <summary>
    /// The settings commands run after the game button is clicked and before iniziaButton, so they
    /// act on the settings screen; the wait 3 lets the first exercise appear before a test reads
    /// Word.
    /// </summary>
    private static void Start(string subject, string button, params string[] settings)
    {
        AtSubjects();
        Do("click " + subject, "click " + button);
        Do(settings);
        Do("click iniziaButton", "wait 3");
    }

    [Theory]
    [InlineData("Inglese", "ReadingSpeakingButton", "Reading-speaking")]
    [InlineData("Francese", "LectureParlerButton", "Lecture-parler")]
    [InlineData("Spagnolo", "LecturaHablarButton", "Lectura-hablar")]
    public void TappingThePictureOfTheWordScoresAndTheSummaryReachesTheSettings(string subject, string button, string game)
    {
        // Asks for two exercises from item 3 of group 0; the summary checks below expect that
        // category to read "Animali" and the count to read "2".
        Start(subject, button, "click categoria/#0", "click popupCategoria/0/3", "type valoreNumeroDiEsercizi 2");
        Assert.Equal(game, Engine.SceneName);
        string word = Word;
        Assert.Contains("played: " + word, ScreenText);
        // Ten distinct picture names means no two targets show the same picture.
        Assert.Equal(10, Pictures.Values.Distinct().Count());
        Do("tap Oggetti" + Pictures.First(p => p.Value == word).Key);
        Assert.Equal("Corretto", Engine.Played.Last());

        // After the wait the second exercise has started; its word is read again through Word and
        // must be the last line announced.
        Do("wait 8");
        Assert.Equal("played: " + Word, ScreenText.Split('\n').Last());
        // Picks any target whose picture is not the word, so the tap is wrong; being the second of
        // two exercises, it ends the game and returns to the settings scene.
        Do("tap Oggetti" + Pictures.First(p => p.Value != Word).Key, "wait 6");
        Assert.Equal("Errato", Engine.Played.Last());
        Assert.Equal(game + "Parametri", Engine.SceneName);
        // One correct and one wrong tap give the 1/2 score.
        Assert.Matches("PopUp/1 \"Esercizi corretti: 1/2 / Tempo di reazione medio: \\d+ms\"", ScreenText);
        Assert.Contains("categoria/3 [button] \"Animali\"", ScreenText);
        Assert.Contains("valoreNumeroDiEsercizi [input] \"2\"", ScreenText);
    }

    [Fact]
    public void TheHintKnocksDownFiveTargetsThatAreNotTheWord()
    {
        Start("Inglese", "ReadingSpeakingButton", "pick dropDownSuggerimento Sì");
        // The correct target is recorded before the hint, so it can be checked against the targets
        // knocked down.
        int right = Pictures.First(p => p.Value == Word).Key;
        Engine.Resolve("animazioneSuggerimento", false).GetComponent<Button>().onClick.Invoke();
        // A target counts as knocked down while its Animation is playing the "Colpo" clip.
        var down = Enumerable.Range(0, 10).Where(i => Engine.Resolve("Bersagli" + i, false).GetComponent<Animation>().IsPlaying("Colpo")).ToList();
        Assert.Equal(5, down.Count);
        Assert.DoesNotContain(right, down);
        Do("tap Oggetti" + right);
        Assert.Equal("Corretto", Engine.Played.Last());
    }

    [Theory]
    [InlineData("Primaria", "Water Milk Meat Cake Salad Cheese Sandwiches Chips Apple Ice_cream Chocolate Biscuit Carrot Tomato Jam Strawberry Fruit_juice Egg")]
    [InlineData("Secondaria", "Apple Apricot Artichoke Bread Broccoli Carrot Cheese Chicken Chips Courgette Egg Grapes Icecream Lemon Melon Milk Orange_juice Orange Peach Pear Pineapple Potato Salad Salmon Sweetcorn Tomato Tuna Water Watermelon")]
    public void FoodPicturesComeFromTheListOfTheSchoolOrdering(string ordering, string foods)
    {
        // The group in the category popup depends on the ordering, 0 for Primaria and 5 for
        // Secondaria, with item 6 in both.
        Start("Inglese", "ReadingSpeakingButton", "pick dropDownOrdinamento " + ordering, "click categoria/#0",
            "click popupCategoria/" + (ordering == "Primaria" ? 0 : 5) + "/6");
        Assert.Equal(10, Pictures.Count);
        // Spaces become underscores to match the list, so "Ice cream" is checked as "Ice_cream".
        Assert.All(Pictures.Values, p => Assert.Contains(p.Replace(' ', '_'), foods.Split(' ')));
    }

    [Theory]
    [InlineData("Francese", "LectureParlerButton", "Un Deux Trois Quatre Cinq Six Sept Huit Neuf Dix Onze Douze Treize Quatorze Quinze Seize Dix-sept Dix-huit Dix-neuf Vingt")]
    [InlineData("Spagnolo", "LecturaHablarButton", "Uno Dos Tres Cuatro Cinco Seis Siete Ocho Nueve Diez Once Doce Trece Catorce Quince Dieciseis Diecisiete Dieciocho Diecinueve Veinte")]
    public void NumbersOfClassOneGoFromOneToTwenty(string subject, string button, string numbers)
    {
        Start(subject, button, "click categoria/#0", "click popupCategoria/0/1");
        Assert.Equal(10, Pictures.Count);
        Assert.All(Pictures.Values, p => Assert.Contains(p, numbers.Split(' ')));
    }

    [Theory]
    [InlineData("Francese", "LectureParlerButton")]
    [InlineData("Spagnolo", "LecturaHablarButton")]
    public void TheCategoryPopupListsOnlyTheGroupOfTheChosenClass(string subject, string button)
    {
        AtSubjects();
        // After a category is chosen, switching to class III leaves the category button reading
        // "Colori".
        Do("click " + subject, "click " + button, "click categoria/#0", "click popupCategoria/0/1", "pick dropDownClasse III");
        Assert.Contains("categoria/0 [button] \"Colori\"", ScreenText);
        Do("pick dropDownClasse I", "click categoria/#0");
        Assert.Contains("popupCategoria/0/0 \"Colori\" [button]", ScreenText);
        Assert.DoesNotContain("popupCategoria/2/", ScreenText);
    }
}
