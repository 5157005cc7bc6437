/*
 * Tests the team challenge. Squadre builds a class of two students, puts them in opposite teams
 * and reaches the challenge's subject screen. The tests then compare the question lists that
 * GestoreSchedeDidatticheSfida keeps for the red and blue teams with what the cards on screen
 * show. Each question is a string of fields joined by |: the helpers read field 1 as the text on a
 * card and field 6 as the place of the right answer, and the fifty-question test expects field 0
 * to differ between questions. Round plays a whole challenge for both teams, so the scores can be
 * checked over several rounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class SfidaTests
{
    /// <summary>A class (primary III unless told) of two students, one in each team: the challenge starts.</summary>
    private static void Squadre(string ordinamento = "Primaria", string anno = "III")
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        AddStudent("Giulia", "Verdi", "Femmina", "05112015");
        // The two toggles put the first and second student in different team columns. Level and
        // year are parameters so that the theory below can reach the challenges of other classes.
        Do("click pannelloSfideButton", "click \"Nuova classe\"", "type campoScuola Manzoni", "pick campoAnno " + anno, "type campoSezione A",
            "pick campoOrdinamento " + ordinamento, "click contentStudentiNuovaClasse/#0", "click contentStudentiNuovaClasse/#1", "click confermaClasseButton",
            "click contentClassi/#0", "click iniziaSfidaButton", "toggle pannelli/#3/1 on", "toggle pannelli/#4/2 on", "click confermaSquadreButton");
        Assert.Equal("DisciplineScolasticheSfida", Engine.SceneName);
    }

    /// <summary>
    /// Field 6 is used both as the last path segment of the answer button to click and, minus one,
    /// as that button's child index.
    /// </summary>
    private static string Corretta(List<string> domande, int i) => domande[i].Split('|')[6];
    /// <summary>
    /// Returns 1, or 2 when 1 is the right answer, so it always differs from Corretta.
    /// </summary>
    private static string Sbagliata(List<string> domande, int i) => Corretta(domande, i) == "1" ? "2" : "1";
    /// <summary>
    /// Card i of a team's column: 0 is the red column and 1 the blue one, as the tests pair
    /// Carta(0, …) with domandeRossa and Carta(1, …) with domandeAzzurra.
    /// </summary>
    private static string Carta(int squadra, int i) => Engine.Resolve("contenitoreDomande/" + squadra + "/0/0/#" + i + "/0", false).GetComponent<Text>().text;

    /// <summary>One round of the storia challenge: each team answers its questions (right or wrong).</summary>
    private static void Round(bool rossiGiusti, bool azzurriGiusti)
    {
        // Each round starts from the subject screen, takes the first Storia challenge with the
        // default count of questions and waits for the teams' question scenes.
        Do("click Storia", "click contenitoreBottoni/#0", "click iniziaButton", "wait 4");
        var rossa = GestoreSchedeDidatticheSfida.domandeRossa;
        var azzurra = GestoreSchedeDidatticheSfida.domandeAzzurra;
        // Both lists always have the same count, so the red count bounds the loop for both teams.
        for (int i = 0; i < rossa.Count; i++)
        {
            // From the second question on, each team first presses its forward button.
            if (i > 0) Do("click ScenaQuesitiRosso/0/1/0", "click ScenaQuesitiAzzurro/0/1/0");
            Do("click ScenaQuesitiRosso/0/0/3/" + (rossiGiusti ? Corretta(rossa, i) : Sbagliata(rossa, i)));
            Do("click ScenaQuesitiAzzurro/0/0/3/" + (azzurriGiusti ? Corretta(azzurra, i) : Sbagliata(azzurra, i)));
        }
    }

    [Fact]
    public void TheChallengeShowsScoresAndSubjectsAndASubjectListsItsChallenges()
    {
        Squadre();
        // A new class starts at zero points, and only some subjects are listed, without Francese.
        Assert.Contains("puntiRosso \"0\"", ScreenText);
        Assert.Contains("\"I colori\"", ScreenText);
        Assert.Contains("Storia [button]", ScreenText);
        Assert.DoesNotContain("Francese", ScreenText);
        Do("click mostraRiepilogoSquadre");
        Assert.Contains("\"Luca Bianchi\"", ScreenText);
        Assert.Contains("\"Giulia Verdi\"", ScreenText);
        Do("click popUpRiepilogoSquadre/0/1", "click Storia");
        Assert.Contains("titoloEsercizi \"Esercizi di Storia\"", ScreenText);
        Assert.Contains("prefabBottone(Clone)/1/1 \"I primi uomini\"", ScreenText);
        Assert.DoesNotContain("I colori", ScreenText);
        Do("click contenitoreBottoni/#0");
        Assert.Equal("SchedeDidatticheSfida", Engine.SceneName);
        Assert.Contains("titoloScheda \"La preistoria\"", ScreenText);
    }

    [Fact]
    public void TheQuestionsOfEachTeamAreDrawnSwappedAndRedrawnBeforeTheStart()
    {
        Squadre();
        Do("click Storia", "click contenitoreBottoni/#0");
        // The count starts at 1. Each Più press adds one question to both teams' lists, so two
        // presses give 3.
        Assert.Contains("ValoreNumeroDiDomande [input] \"1\"", ScreenText);
        Assert.Single(GestoreSchedeDidatticheSfida.domandeAzzurra);
        Do("click Più", "click Più");
        Assert.Contains("ValoreNumeroDiDomande [input] \"3\"", ScreenText);
        Assert.Equal(3, GestoreSchedeDidatticheSfida.domandeRossa.Count);
        Assert.Equal(3, GestoreSchedeDidatticheSfida.domandeAzzurra.Count);

        string prima = GestoreSchedeDidatticheSfida.domandeRossa[1];
        // Clicking a card swaps its question for another one in the same place, and the card text
        // follows field 1 of the new question.
        Do("click contenitoreDomande/0/0/0/#1");
        Assert.NotEqual(prima, GestoreSchedeDidatticheSfida.domandeRossa[1]);
        Assert.Contains(GestoreSchedeDidatticheSfida.domandeRossa[1].Split('|')[1], Carta(0, 1));

        var vecchie = GestoreSchedeDidatticheSfida.domandeRossa;
        // Regenerating replaces the list object itself and keeps the count. The hint dropdown sets
        // aiuti to 2.
        Do("click rigeneraButton", "pick dropdownAiuti 2");
        Assert.NotSame(vecchie, GestoreSchedeDidatticheSfida.domandeRossa);
        Assert.Equal(3, GestoreSchedeDidatticheSfida.domandeRossa.Count);
        Assert.Equal(2, GestoreSchedeDidatticheSfida.aiuti);
        Do("click iniziaButton");
        Assert.Equal("SchedaSfida", Engine.SceneName);
    }

    [Fact]
    public void TheCountStaysBetweenTheTeamSizeAndFiftyAndASwappedCardKeepsItsPlace()
    {
        Squadre();
        // Held for a second, plus goes up by ten every half second.
        Do("click Matematica", "click contenitoreBottoni/#0", "call PointerDownPiù Più", "call PointerUpPiù Più");
        Assert.Contains("ValoreNumeroDiDomande [input] \"21\"", ScreenText);
        // Typed values are clamped to the range: 60 becomes 50 and disables Più, and 0 becomes 1
        // and disables Meno. The team lists follow the clamped count.
        Do("type ValoreNumeroDiDomande 60");
        Assert.Contains("ValoreNumeroDiDomande [input] \"50\"", ScreenText);
        Assert.Contains("Più [button, not interactable]", ScreenText);
        Assert.Equal(50, GestoreSchedeDidatticheSfida.domandeAzzurra.Count);
        Do("type ValoreNumeroDiDomande 0");
        Assert.Contains("ValoreNumeroDiDomande [input] \"1\"", ScreenText);
        Assert.Contains("Meno [button, not interactable]", ScreenText);
        Assert.Single(GestoreSchedeDidatticheSfida.domandeRossa);

        // After card 1 is swapped and Meno is pressed, the swapped question is still at place 1
        // and the two cards still match the list.
        Do("type ValoreNumeroDiDomande 3", "click contenitoreDomande/0/0/0/#1", "click Meno");
        Assert.Equal(2, GestoreSchedeDidatticheSfida.domandeRossa.Count);
        for (int i = 0; i < 2; i++)
            Assert.Contains(GestoreSchedeDidatticheSfida.domandeRossa[i].Split('|')[1], Carta(0, i));
    }

    [Theory]
    [InlineData("Primaria", "III", "Arte")]
    [InlineData("Primaria", "III", "Storia")]
    [InlineData("Secondaria", "II", "Matematica")]
    public void EveryChallengeHoldsFiftyQuestionsAndMoreToSwapIn(string ordinamento, string anno, string materia)
    {
        Squadre(ordinamento, anno);
        // Typing 50 fills both lists to the upper bound before any swap.
        Do("click " + materia, "click contenitoreBottoni/#0", "type ValoreNumeroDiDomande 50");
        var azzurra = GestoreSchedeDidatticheSfida.domandeAzzurra;
        string prima = azzurra[49];
        Do("click contenitoreDomande/1/0/0/#49");
        // azzurra was read before the swap and still shows the new question, so a swap changes the
        // list in place, unlike rigenera, which replaces it. All fifty field-0 values are
        // distinct, and swapping the last card still brings in a different question.
        Assert.Equal(50, azzurra.Select(d => d.Split('|')[0]).Distinct().Count());
        Assert.NotEqual(prima, azzurra[49]);
        Assert.Contains(azzurra[49].Split('|')[1], Carta(1, 49));
    }

    [Fact]
    public void BothTeamsAnswerTheHintDropsWrongOptionsAndTheWinnerScores()
    {
        Squadre();
        // One Più gives each team two questions, and hint level 2 is chosen before the start.
        Do("click Storia", "click contenitoreBottoni/#0", "click Più", "pick dropdownAiuti 2", "click iniziaButton", "wait 4");
        var rossa = GestoreSchedeDidatticheSfida.domandeRossa;
        Do("click animazioneSuggerimentoRossi");
        var risposte = Engine.Resolve("ScenaQuesitiRosso/0/0/3", false);
        // After the red hint, two of the four answer buttons stay active, and the right one is
        // among them.
        Assert.Equal(2, Enumerable.Range(0, 4).Count(i => risposte.GetChild(i).gameObject.activeSelf));
        Assert.True(risposte.GetChild(int.Parse(Corretta(rossa, 0)) - 1).gameObject.activeSelf);

        Do("click ScenaQuesitiRosso/0/0/3/" + Corretta(rossa, 0), "click ScenaQuesitiRosso/0/1/0", "click ScenaQuesitiRosso/0/0/3/" + Corretta(rossa, 1));
        // The red team's finished panel shows 2/2 once both its answers are right.
        Assert.Contains("ScenaRossiFinito/2/1/1 \"2/2\"", ScreenText);
        var azzurra = GestoreSchedeDidatticheSfida.domandeAzzurra;
        Do("click ScenaQuesitiAzzurro/0/0/3/" + Sbagliata(azzurra, 0), "click ScenaQuesitiAzzurro/0/1/0",
            "click ScenaQuesitiAzzurro/0/0/3/" + Corretta(azzurra, 1));
        // Blue gets one right of two, so red wins and the victory screen shows 1/2.
        Assert.Contains("ScenaVittoria/1 \"Vince la squadra rossa!\"", ScreenText);
        Assert.Contains("ScenaVittoria/2/1/1/0/1 \"1/2\"", ScreenText);

        // The summary replays blue's answers: it starts on question 1, and button 2 moves to
        // question 2.
        Do("click riepilogo");
        Assert.Contains("ScenaQuesitiAzzurro/0/0/0/1 \"1/2\"", ScreenText);
        Assert.Contains("ScenaQuesitiAzzurro/0/0/2 \"" + azzurra[0].Split('|')[1] + "\"", ScreenText);
        Do("click ScenaQuesitiAzzurro/0/0/0/2");
        Assert.Contains("ScenaQuesitiAzzurro/0/0/2 \"" + azzurra[1].Split('|')[1] + "\"", ScreenText);
        // Going back leaves the drawn questions on the cards. Leaving the challenge screen then
        // shows red's point and blue's zero.
        Do("click buttonIndietroVittoria", "click tornaAlMenu");
        Assert.Equal("SchedeDidatticheSfida", Engine.SceneName);
        Assert.Contains(rossa[1].Split('|')[1], Carta(0, 1));
        Do("click indietroButton");
        Assert.Contains("puntiRosso \"1\"", ScreenText);
        Assert.Contains("puntiAzzurro \"0\"", ScreenText);
    }

    [Fact]
    public void ADrawScoresNothingAndTheWinsAddUp()
    {
        Squadre();
        // A round where both teams are right is a draw and adds nothing. The two later blue wins
        // give blue 2, while red stays at 0.
        Round(true, true);
        Assert.Contains("ScenaVittoria/1 \"Pareggio!\"", ScreenText);
        Do("click tornaAlMenu", "click indietroButton");
        Assert.Contains("puntiRosso \"0\"", ScreenText);
        Round(false, true);
        Assert.Contains("ScenaVittoria/1 \"Vince la squadra azzurra!\"", ScreenText);
        Do("click tornaAlMenu", "click indietroButton");
        Round(false, true);
        Do("click tornaAlMenu", "click indietroButton");
        Assert.Contains("puntiAzzurro \"2\"", ScreenText);
        Assert.Contains("puntiRosso \"0\"", ScreenText);
    }
}
