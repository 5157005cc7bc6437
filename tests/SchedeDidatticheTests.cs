/*
 * Walks the register's worksheet screens through the App helpers. SchedeDidattiche signs in, adds
 * one student and reaches a subject's worksheet list. Scheda builds on it to open the first
 * worksheet of a chosen year, and Avanti moves to the next question. Every test starts from one of
 * these helpers. The assertions read the current scene name and ScreenText, where an element's
 * path is followed by the quoted text it shows.
 */
using UnityStandIn;
using Xunit;
using static App;

public class SchedeDidatticheTests
{
    /// <summary>From the register to the worksheets of a subject of the school subjects hub.</summary>
    private static void SchedeDidattiche(string materia)
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // Option 2 of the student popup leads to the subjects hub. The subject is then clicked by
        // name, so materia must match a button shown there.
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/2", "click " + materia, "click schedeDidatticheButton");
        Assert.Equal("SchedeDidattiche", Engine.SceneName);
    }

    /// <summary>Opens the first worksheet of the first topic of a year and waits for its first question.</summary>
    private static void Scheda(string materia, string anno)
    {
        SchedeDidattiche(materia);
        // The #0 indexes take the first topic and the first sheet of the list filtered by anno.
        // The wait 4 lets the worksheet scene load and show its first question before the caller
        // asserts on it.
        Do("pick campoAnno " + anno, "click contentListaArgomenti/#0", "click contentListaSchedeDidattiche/#0", "click buttonInizia", "wait 4");
        Assert.Equal("Scheda", Engine.SceneName);
    }

    /// <summary>
    /// Each move to the next question is followed by a wait, because the next question, or the
    /// return to the list after the last one, takes time to appear.
    /// </summary>
    private static void Avanti() => Do("click avantiQuesitoButton", "wait 4");

    [Fact]
    public void ATopicListsItsWorksheetsAndTheChosenOneStarts()
    {
        SchedeDidattiche("Storia");
        // Before a year is picked, the list does not show the year III topic; picking III fills
        // it.
        Assert.DoesNotContain("La preistoria", ScreenText);
        Do("pick campoAnno III");
        Assert.Contains("\"La preistoria\"", ScreenText);
        Do("click contentListaArgomenti/#0", "click contentListaSchedeDidattiche/#0");
        Assert.Contains("anteprimaSchedaSelezionata \"Vero o falso, scelta multipla e risposte multiple sulla vita degli uomini nella preistoria.\"", ScreenText);
        Do("click buttonInizia", "wait 4");
        Assert.Equal("Scheda", Engine.SceneName);
        // The counter reads 1/3, so this sheet has three questions, which the next test answers
        // one screen each.
        Assert.Contains("titoloScenaQuesiti \"Quesito 1/3\"", ScreenText);
        Assert.Contains("\"I dinosauri e gli uomini primitivi vissero nello stesso periodo.\"", ScreenText);
    }

    [Fact]
    public void AWorksheetDoneRightShowsItsResultBackInTheList()
    {
        Scheda("Storia", "III");
        // The first question is true/false with three statements. The last path index chooses the
        // answer of each statement, and these choices are the ones that lead to the full score
        // below.
        Do("click VF(Clone)/#1/1/0", "click VF(Clone)/#2/1/1", "click VF(Clone)/#3/1/0");
        Avanti();
        Assert.Contains("\"Che cosa imparano a usare gli uomini del Paleolitico?\"", ScreenText);
        Do("click SMTT(Clone)/#2/#0/0");
        Avanti();
        // On the last question the forward button reads Termina instead of Avanti.
        Assert.Contains("avantiQuesitoButton/0 \"Termina\"", ScreenText);
        Do("click RMTT(Clone)/#2/#0/0", "click RMTT(Clone)/#2/#2/0", "click RMTT(Clone)/#2/#3/0");
        Avanti();
        Assert.Equal("SchedeDidattiche", Engine.SceneName);
        // Three questions give five points: each of the three true/false statements counts one,
        // plus one for each of the other two questions.
        Assert.Contains("PopUp/1 \"Hai svolto correttamente / 5 quesiti su 5.\"", ScreenText);
        // Closing the result popup removes its text from the screen.
        Do("click PopUp/0/1");
        Assert.DoesNotContain("Hai svolto", ScreenText);
    }

    [Theory]
    // True/false counts each statement; a multiple choice with one option too many is wrong.
    [InlineData("Storia", "III", "click VF(Clone)/#1/1/0|click VF(Clone)/#2/1/0|click VF(Clone)/#3/1/0|avanti|click SMTT(Clone)/#2/#0/0|avanti"
        + "|click RMTT(Clone)/#2/#0/0|click RMTT(Clone)/#2/#1/0|click RMTT(Clone)/#2/#2/0|click RMTT(Clone)/#2/#3/0", "3 quesiti su 5")]
    // Two options shown of four; four-by-four matching, linked from either column; eight options.
    [InlineData("Matematica", "II", "click SMTT(Clone)/#2/#0/0|avanti|click CTT44(Clone)/2/#0/#0/0|click CTT44(Clone)/2/#1/#2/0"
        + "|click CTT44(Clone)/2/#0/#1/0|click CTT44(Clone)/2/#1/#0/0|click CTT44(Clone)/2/#1/#3/0|click CTT44(Clone)/2/#0/#2/0"
        + "|click CTT44(Clone)/2/#0/#3/0|click CTT44(Clone)/2/#1/#1/0|avanti|click RMTT(Clone)/#2/#0/0|click RMTT(Clone)/#2/#2/0"
        + "|click RMTT(Clone)/#2/#4/0|click RMTT(Clone)/#2/#6/0", "3 quesiti su 3")]
    // Image question, image answers (a wrong one), matching to images with one link wrong.
    [InlineData("Geografia", "IV", "click SMIT(Clone)/#2/#0/0|avanti|click SMTI(Clone)/#2/#0/0|avanti|click CTI42(Clone)/2/#0/#0/0"
        + "|click CTI42(Clone)/2/#1/#0/0|click CTI42(Clone)/2/#0/#1/0|click CTI42(Clone)/2/#1/#1/0|click CTI42(Clone)/2/#0/#2/0"
        + "|click CTI42(Clone)/2/#1/#1/0|click CTI42(Clone)/2/#0/#3/0|click CTI42(Clone)/2/#1/#1/0", "1 quesiti su 3")]
    public void EachQuestionTypeIsMarkedByItsOwnRule(string materia, string anno, string risposte, string risultato)
    {
        Scheda(materia, anno);
        // The answers arrive as one string split on |. The word avanti becomes a call to Avanti,
        // and any other piece is sent to Do as a single command.
        foreach (string risposta in risposte.Split('|'))
            if (risposta == "avanti") Avanti();
            else Do(risposta);
        // One more Avanti after the last answer ends the sheet and leads to the result popup.
        Avanti();
        // Worked example for the Storia row: statement #2 answered with 1/1/0 instead of 1/1/1
        // loses one point, so true/false gives 2. The multiple choice matches the full run and
        // gives 1. The multiple answer picks #0 to #3 against the right #0, #2 and #3, so it gives
        // 0. The total is 3 of 5.
        Assert.Contains("PopUp/1 \"Hai svolto correttamente / " + risultato + ".\"", ScreenText);
    }

    [Fact]
    public void LeavingASecondarySheetKeepsItsLevelAndYear()
    {
        SchedeDidattiche("Matematica");
        Do("pick campoOrdinamento Secondaria", "pick campoAnno II", "click contentListaArgomenti/#0", "click contentListaSchedeDidattiche/#0",
            "click buttonInizia", "wait 4", "click indietroScenaButton");
        Assert.Contains("\"Sei sicuro di voler perdere / tutti i tuoi progressi?\"", ScreenText);
        // Button 1 of the confirmation popup keeps the sheet open; button 2 leaves it.
        Do("click PopUpAnnullaConferma/1");
        Assert.Equal("Scheda", Engine.SceneName);
        Do("click indietroScenaButton", "click PopUpAnnullaConferma/2");
        Assert.Equal("SchedeDidattiche", Engine.SceneName);
        Assert.Contains("campoAnno [dropdown] \"II\" of I|II|III", ScreenText);
        Assert.Contains("\"Le frazioni\"", ScreenText);
        // Leaving a sheet midway shows no result popup.
        Assert.DoesNotContain("Hai svolto", ScreenText);
    }
}
