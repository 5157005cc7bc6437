/*
 * Walks the school-subjects screen through App's scripted commands and asserts on screen text and
 * the loaded scene name. The tests cover the tool buttons each subject panel shows, the
 * per-subject worksheet counter, how the level filter hides tools, the round trip from each tool
 * back to its subject, and that leaving and coming back opens on Arte.
 */
using UnityStandIn;
using Xunit;
using static App;

public class DisciplineScolasticheTests
{
    [Fact]
    public void SubjectPanelsShowTheirToolsAndCountTheirWorksheets()
    {
        AtSubjects();
        // Before any click, the Arte panel is the active one, with one worksheet and the pixel-art
        // tool.
        Assert.Contains("\"Schede didattiche (1)\"", ScreenText);
        Assert.Contains("PixelArtButton [button]", ScreenText);
        Do("click Storia");
        Assert.Contains("\"Schede didattiche (2)\"", ScreenText);
        Assert.Contains("LaLineaDelTempoButton [button]", ScreenText);
        Assert.DoesNotContain("PixelArtButton", ScreenText);
        // The selected subject's button is disabled, which marks it as the current subject.
        Assert.Contains("Storia [button, not interactable]", ScreenText);
        Do("click Inglese");
        Assert.Contains("\"Schede didattiche (0)\"", ScreenText);
        Assert.Contains("ReadingSpeakingButton [button]", ScreenText);
        Assert.DoesNotContain("LaLineaDelTempoButton", ScreenText);
    }

    [Fact]
    public void TheLevelFilterHidesTheToolsOfALevelTurnedOff()
    {
        AtSubjects();
        // As the later calls show, ApplicaFiltro with a level name turns that level off on the
        // first call and back on on the second.
        Do("click Italiano", "call ApplicaFiltro Primaria");
        Assert.DoesNotContain("CantastorieButton", ScreenText);
        Assert.Contains("EpicaButton [button]", ScreenText);
        Assert.Contains("analisiLinguisticaButton [button]", ScreenText);
        // With both levels off, analisiLinguistica disappears too, so it stays visible while
        // either level is on.
        Do("call ApplicaFiltro Secondaria");
        Assert.DoesNotContain("EpicaButton", ScreenText);
        Assert.DoesNotContain("analisiLinguisticaButton", ScreenText);
        Do("call ApplicaFiltro Primaria");
        Assert.Contains("CantastorieButton [button]", ScreenText);
        Assert.Contains("analisiLinguisticaButton [button]", ScreenText);
        Assert.DoesNotContain("EpicaButton", ScreenText);
        // With Secondaria still off, both Matematica tools checked here are still shown.
        Do("click Matematica");
        Assert.Contains("numeriButton [button]", ScreenText);
        Assert.Contains("riordinaLaSequenzaButton [button]", ScreenText);
    }

    [Fact]
    public void EachLanguageToolOpensItsScreenAndComingBackReopensItsSubject()
    {
        AtSubjects();
        // Each row gives a subject, its tool button, the scene that button opens and that scene's
        // back button; only analisi linguistica uses a differently named back button.
        foreach (var (subject, button, scene, back) in new[]
        {
            ("Inglese", "ReadingSpeakingButton", "Reading-speakingParametri", "indietroButton"),
            ("Francese", "LectureParlerButton", "Lecture-parlerParametri", "indietroButton"),
            ("Spagnolo", "LecturaHablarButton", "Lectura-hablarParametri", "indietroButton"),
            ("Italiano", "CantastorieButton", "Cantastorie", "indietroButton"),
            ("Italiano", "EpicaButton", "Epica", "indietroButton"),
            ("Italiano", "letteraturaButton", "Letteratura", "indietroButton"),
            ("Italiano", "analisiLinguisticaButton", "Analisi linguistica", "buttonIndietro"),
            ("Matematica", "riordinaLaSequenzaButton", "Riordina la sequenza", "indietroButton"),
        })
        {
            Do("click " + subject, "click " + button);
            Assert.Equal(scene, Engine.SceneName);
            Do("click " + back);
            Assert.Equal("DisciplineScolastiche", Engine.SceneName);
            // Coming back must reselect the same subject and show the tool's button again.
            Assert.Contains(subject + " [button, not interactable]", ScreenText);
            Assert.Contains(button + " [button]", ScreenText);
        }
    }

    [Fact]
    public void BackReturnsToTheRegisterAndTheNextVisitOpensOnArte()
    {
        AtSubjects();
        // Back from the subjects returns to the Interfaccia register.
        Do("click Scienze", "click indietroButton");
        Assert.Equal("Interfaccia", Engine.SceneName);
        // Reopening through the first student's popup lands on Arte again, not on the Scienze
        // panel left earlier.
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/2");
        Assert.Contains("Arte [button, not interactable]", ScreenText);
        Assert.Contains("\"Schede didattiche (1)\"", ScreenText);
        Assert.DoesNotContain("ClassificaGliAnimaliButton", ScreenText);
    }
}
