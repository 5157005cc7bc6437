/*
 * Tests the narrated passages of the Italiano subject. Open picks a passage from a list, reads its
 * title off the screen and finds the matching Brano in the collection GestoreInterfaccia holds for
 * that list and class. Later steps can then compare the screen with the passage's own text and
 * questions. Shown pulls the quoted text after an element path out of ScreenText, and Correct uses
 * it to turn the question on screen into the place of its right answer.
 */
using System.Text.RegularExpressions;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class StoriesTests
{
    /// <summary>
    /// The greedy capture runs to the last quote on that line of the screen text. When the path is
    /// absent, the result is an empty string.
    /// </summary>
    private static string Shown(string path) => Regex.Match(ScreenText, Regex.Escape(path) + " \"(.*)\"").Groups[1].Value;

    /// <summary>Opens the passage at the given place of the list of a class.</summary>
    private static BraniCantastorie.Brano Open(string button, string classe, int index)
    {
        AtSubjects();
        Do("click Italiano", "click " + button, "pick campoClasse " + classe, "click contentListaBrani/#" + index);
        string title = Shown("titoloBranoSelezionato");
        Do("click buttonUsaQuestoBrano");
        // The button and class choose the collection. Any button other than the two named ones
        // falls to the literature list, whatever class is given.
        BraniCantastorie brani = button switch
        {
            "CantastorieButton" => classe == "II" ? GestoreInterfaccia.BraniCantastorieIiElementare : GestoreInterfaccia.BraniCantastorieVElementare,
            "EpicaButton" => GestoreInterfaccia.braniEpicaIIIMedia,
            _ => GestoreInterfaccia.braniLetteraturaII,
        };
        // Single fails the test if no passage, or more than one, has the title shown.
        return brani.GetBranoList().Single(b => b.titolo == title);
    }

    /// <summary>The place (0 to 2) of the correct answer of the question on screen.</summary>
    private static int Correct(BraniCantastorie.Brano brano)
    {
        string corretta = brano.listaDomande.Single(d => d.testo == Shown("testoDomanda")).corretta;
        // Matches the stored correct answer against the three alternatives on screen. Single fails
        // if it appears in none of them or in several.
        return Enumerable.Range(0, 3).Single(i => Shown("testoAlternativeDomande" + i) == corretta);
    }

    [Theory]
    [InlineData("CantastorieButton", "Cantastorie", "V", "Gufo")]
    [InlineData("EpicaButton", "Epica", "III", "Epica")]
    [InlineData("letteraturaButton", "Letteratura", "II", "Letteratura")]
    public void APassageIsNarratedThenItsQuizIsReadAloudAndScored(string button, string scene, string classe, string owl)
    {
        BraniCantastorie.Brano brano = Open(button, classe, 1);
        Assert.Equal(scene, Engine.SceneName);
        Assert.Contains($"titoloBranoDaMostrare \"{brano.titolo}\"", ScreenText);
        Assert.Contains(brano.testo, ScreenText);
        Do("click playButton");
        Assert.Contains("played: " + brano.titolo, ScreenText);
        Assert.Contains("Gufo [sprite " + owl, ScreenText);

        Do("click vaiAlleDomandeButton", "click playDomanda", "click playB");
        Assert.Contains("\"Domanda 1/5\"", ScreenText);
        // playDomanda and then playB speak the question and then alternative 1, which become the
        // last two entries of the spoken log.
        Assert.Equal(new[] { Shown("testoDomanda"), Shown("testoAlternativeDomande1") }, Engine.Spoken.TakeLast(2));
        var asked = new List<string>();
        for (int q = 0; q < 5; q++)
        {
            asked.Add(Shown("testoDomanda"));
            // The answer buttons are children 2 to 4 of the question scene, so the alternative
            // index is offset by 2.
            Do($"click ScenaMostraDomande/{2 + Correct(brano)}", "click avantiDomandaButton");
        }
        // Five distinct texts show that no question repeats within one quiz.
        Assert.Equal(5, asked.Distinct().Count());
        Assert.Contains("PopUp/1 \"Domande corrette: 5 / Domande errate: 0\"", ScreenText);
        Assert.Contains("contentListaBrani/Default [button]", ScreenText);
    }

    [Fact]
    public void EachQuestionTakesOneAnswerBeforeGoingOnAndAWrongAnswerMarksTheRightOne()
    {
        BraniCantastorie.Brano brano = Open("CantastorieButton", "II", 0);
        Do("click vaiAlleDomandeButton", "click avantiDomandaButton");
        Assert.Equal("Per proseguire è necessario rispondere alla domanda", Engine.Toast);
        Assert.Contains("\"Domanda 1/5\"", ScreenText);
        for (int q = 0; q < 5; q++)
        {
            // wrong is the next place after the right one, wrapping from 2 to 0.
            int right = Correct(brano), wrong = (right + 1) % 3;
            Assert.Equal("", Do($"click ScenaMostraDomande/{2 + wrong}"));
            Assert.Contains($"ScenaMostraDomande/{2 + wrong} [button, not interactable] [image #FF0000]", ScreenText);
            // After a wrong answer every button is locked. Clicking the right one returns the
            // not-interactable message instead of an empty string, and the right answer is marked
            // with its colour and its icon image.
            Assert.Equal("not interactable: ScenaMostraDomande/" + (2 + right), Do($"click ScenaMostraDomande/{2 + right}"));
            Assert.Contains($"ScenaMostraDomande/{2 + right} [button, not interactable] [image #12355B]", ScreenText);
            Assert.True(Engine.Resolve($"testoAlternativeDomande{right}/#0", false).GetComponent<Image>().enabled);
            Assert.Contains(q == 4 ? "avantiDomandaButton [button] \"Termina\"" : "\"Avanti\"", ScreenText);
            Do("click avantiDomandaButton");
        }
        Assert.Contains("PopUp/1 \"Domande corrette: 0 / Domande errate: 5\"", ScreenText);
    }
}
