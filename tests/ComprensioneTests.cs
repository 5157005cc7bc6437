/*
 * Drives the reading-comprehension tool end to end through App's scripted commands, then reads
 * back screen text, the spoken-text log and toasts to check the outcome. Three of the four tests
 * start from Settings, which leaves the app on the first passage's settings. Question and Answers
 * read the live question and the on-screen options from the GestoreComprensione manager, so Answer
 * can turn a predicate into a click on the matching option's index. The scoring test reaches the
 * manager's private syllable splitter and reading-time field by reflection, so it can recompute
 * the expected syllables-per-second figure from the manager's own rules.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class ComprensioneTests
{
    /// <summary>
    /// The colour the second test expects on the correct option after a wrong pick. It is compared
    /// as Color32 so the byte values must match exactly, with no float rounding.
    /// </summary>
    private static readonly Color32 Arancio = new Color32(255, 146, 3, 255);

    /// <summary>
    /// Casts the current scene's manager. This only works once the comprehension scene is loaded;
    /// if a different manager type is active, the cast fails.
    /// </summary>
    private static GestoreComprensione Comprensione => (GestoreComprensione)Engine.Manager;

    /// <summary>
    /// Index 0 here must be the same passage as the #0 entry that Settings clicks.
    /// </summary>
    private static BraniComprensione.Brano Picnic => GestoreInterfaccia.braniComprensione.GetBranoList()[0];

    /// <summary>At the settings of the first passage ("Il picnic nel bosco").</summary>
    private static void Settings()
    {
        AtTrainingTools();
        Do("click comprensioneButton", "click contentListaBrani/#0");
        // Guards against a reordered list: if the first entry were another passage, every
        // expectation built on Picnic would be wrong.
        Assert.Contains("titoloBranoSelezionato \"Il picnic nel bosco\"", ScreenText);
        Do("click buttonUsaQuestoBrano");
    }

    /// <summary>
    /// Finds the passage question whose text is on screen. Single throws if no question or more
    /// than one question has that text, so duplicate questions in the passage data fail the test
    /// here.
    /// </summary>
    private static BraniComprensione.Brano.Domanda Question() =>
        Picnic.listaDomande.Single(d => d.testo == Comprensione.testoDomanda.text);

    /// <summary>
    /// Returns the option labels in on-screen order. The test does not assume this matches the a–d
    /// order in the data.
    /// </summary>
    private static string[] Answers() => Comprensione.testoAlternativeDomande.Select(t => t.text).ToArray();

    /// <summary>
    /// Builds a click on the child of ScenaMostraDomande/2 at the position of the first label the
    /// predicate accepts. Both tests rely on this to pick the right or a wrong option.
    /// </summary>
    private static string Answer(Func<string, bool> which) =>
        "click ScenaMostraDomande/2/" + Array.FindIndex(Answers(), a => which(a));

    [Fact]
    public void APassageIsReadAndSpokenThenFiveQuestionsAreAnsweredAndScored()
    {
        Settings();
        // Sets visual-and-audio mode with uppercase script. The one-second wait lets the passage
        // be shown and spoken before the asserts run.
        Do("pick DropdownModalitàDiPresentazione \"Visivo e uditivo\"", "pick DropdownGrafia Maiuscolo", "click iniziaButton", "wait 1");
        // The uppercase script is shown through ToUpper, while speech gets the text in its
        // original case.
        Assert.Equal(Picnic.testo.ToUpper(), Comprensione.testoBranoDaMostrare.text);
        Assert.Equal(Picnic.testo, Engine.Spoken.Last());
        // The 40-second wait sets the reading time used in the score; the range check below allows
        // up to two seconds of slack.
        Do("wait 40", "click vaiAlleDomandeButton");

        var asked = new List<string>();
        // Each of the five rounds checks the counter, checks that the shown options are the
        // question's four in any order, then picks the correct one.
        for (int i = 1; i <= 5; i++)
        {
            Assert.Contains($"\"Domanda {i}/5\"", ScreenText);
            BraniComprensione.Brano.Domanda domanda = Question();
            asked.Add(domanda.testo);
            Assert.Equal(new[] { domanda.a, domanda.b, domanda.c, domanda.d }.OrderBy(x => x), Answers().OrderBy(x => x));
            Do(Answer(a => a == domanda.corretta), "click avantiDomandaButton");
        }
        // Five distinct texts prove that no question repeats.
        Assert.Equal(5, asked.Distinct().Count());

        // Counts the syllables with the manager's own private splitter, so the expected rate
        // follows its rules. For example, 300 syllables over 40 seconds is 7.5, and the int cast
        // below makes it 7.
        int sillabe = ((List<string>)typeof(GestoreComprensione).GetMethod("dividiBranoInSillabe", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Comprensione, new object[] { Picnic.testo })).Count;
        float tempo = (float)typeof(GestoreComprensione).GetField("tempoLettura", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Comprensione);
        Assert.InRange(tempo, 40f, 42f);
        Assert.Contains($"\"Domande corrette: 5 / Domande errate: 0 / Sillabe al secondo: {(int)(sillabe / tempo)}\"", ScreenText);
        // After scoring, the passage list is back on screen.
        Assert.Contains("contentListaBrani", ScreenText);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWrongAnswerIsCountedAndTheRightOneShownAndNoAnswerHoldsTheQuiz()
    {
        Settings();
        // Moves to the questions without waiting, then presses next with no answer chosen; this
        // must be refused with a toast and stay on question 1.
        Do("click iniziaButton", "click vaiAlleDomandeButton", "click avantiDomandaButton");
        Assert.Equal("Per proseguire è necessario rispondere alla domanda", Engine.Toast);
        Assert.Contains("\"Domanda 1/5\"", ScreenText);
        for (int i = 1; i <= 5; i++)
        {
            string corretta = Question().corretta;
            // Picks the first option that is not the correct one.
            Do(Answer(a => a != corretta));
            // After the wrong pick, the Image on the correct option's parent must take the Arancio
            // colour, which marks the right answer.
            Assert.Equal(Arancio, (Color32)Comprensione.testoAlternativeDomande.Single(t => t.text == corretta).transform.parent.GetComponent<Image>().color);
            // The next button reads Termina only on the last question.
            Assert.Equal(i == 5 ? "Termina" : "Avanti", Comprensione.avantiDomandaButton.GetComponentInChildren<Text>().text);
            Do("click avantiDomandaButton");
        }
        // Checks that all five wrong answers are counted; the rest of the score line is not
        // checked.
        Assert.Contains("\"Domande corrette: 0 / Domande errate: 5", ScreenText);
    }

    [Fact]
    public void InAudioOnlyModeThePassageIsOnlySpoken()
    {
        Settings();
        Do("pick DropdownModalitàDiPresentazione \"Solo uditivo\"");
        // Audio-only mode hides the script dropdown.
        Assert.DoesNotContain("DropdownGrafia", ScreenText);
        Do("click iniziaButton", "wait 1");
        // No text is displayed, yet the passage is still spoken.
        Assert.Equal("", Comprensione.testoBranoDaMostrare.text);
        Assert.Equal(Picnic.testo, Engine.Spoken.Last());
        // Stop followed by play speaks the passage a second time. Counting exact matches keeps the
        // check independent of any other speech in the log.
        Do("click stopButton", "click playButton");
        Assert.Equal(2, Engine.Spoken.Count(s => s == Picnic.testo));
        // Play stays disabled while the replay runs.
        Assert.Contains("playButton [button, not interactable]", ScreenText);
    }

    [Fact]
    public void TheNewPassageEditorTakesATextAndQuestionsToCreateEditAndDelete()
    {
        AtTrainingTools();
        // A temporary file supplies the passage text through the pickfile command.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "Il gatto Fufi dorme sul divano.");
        // Trying to add questions before any text is loaded must be refused.
        Do("click comprensioneButton", "click nuovoBranoButton", "type PopUpNuovoBrano/3 Fufi", "click PopUpNuovoBrano/4", "click aggiungiDomandeButton");
        Assert.Equal("Inserisci il testo del brano", Engine.Toast);
        Do("click sfogliaButton", "pickfile " + file, "click aggiungiDomandeButton");
        Assert.Contains("testoAnteprimaNuovoBrano \"Il gatto Fufi dorme sul divano.\"", ScreenText);

        // A question with only its text filled in is rejected; it is accepted once the right
        // answer and three alternatives are filled.
        Do("click nuovaDomandaButton", "type campoTestoDomanda Chi dorme?", "click confermaCreaModificaDomandaButton");
        Assert.Equal("Per confermare è necessario compilare tutti i campi", Engine.Toast);
        Do("type campoRispostaCorretta Il gatto", "type campoAlternativa1 Il cane", "type campoAlternativa2 La nonna",
            "type campoAlternativa3 Nessuno", "click confermaCreaModificaDomandaButton");
        // The preview joins the question and its answers with " / " and bullet markers, with the
        // right answer first.
        Assert.Contains("\"Chi dorme? /  • Il gatto /  • Il cane /  • La nonna /  • Nessuno\"", ScreenText);

        // Reopening the question and confirming with nothing changed is refused; changing one
        // alternative is then accepted and shown.
        Do("click contentDomandeDaAggiungere/#0", "click selezionaDomandaDaAggiungere", "click confermaCreaModificaDomandaButton");
        Assert.Equal("Nessun campo è stato cambiato", Engine.Toast);
        Do("type campoAlternativa3 Il topo", "click confermaCreaModificaDomandaButton");
        Assert.Contains("\"Chi dorme? /  • Il gatto /  • Il cane /  • La nonna /  • Il topo\"", ScreenText);

        // Saving with a single question brings up the popup about the five-question minimum.
        Do("click salvaNuovoBranoButton");
        Assert.Contains("\"Per salvare il brano bisogna creare almeno 5 domande.\"", ScreenText);
        // Closes the popup, then deletes the question through its confirmation dialog.
        Do("click PopUp/0/1", "click contentDomandeDaAggiungere/#0", "click eliminaDomandaDaAggiungereButton", "click PopUpAnnullaConferma/2");
        Assert.DoesNotContain("Chi dorme?", ScreenText);
    }
}
