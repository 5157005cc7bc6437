/*
 * Drives the Reader tool, which highlights a passage unit by unit at a chosen pace, through App's
 * scripted commands. Reading sets up the second patient passage after one Meno click, with a
 * chosen unit and style steps. Highlighted pulls the coloured span out of the preview's rich text,
 * and ReadToTheEnd samples it every quarter second to list each distinct unit shown. The tests
 * cover styling, pause, previous and stop, the pace bounds and error counter, and the new-passage
 * editor. By reflection on uninitialized instances, they also test the private syllable splitter
 * of both GestoreReader and GestoreComprensione.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class ReaderTests
{
    /// <summary>
    /// The passage text that Reading selects; the word and sentence expectations below are derived
    /// from it.
    /// </summary>
    private const string Briciola = "Briciola è un cane piccolo con le orecchie lunghe. Ogni pomeriggio mi aspetta davanti alla porta di casa. Quando arrivo, scodinzola e mi porta la sua pallina. Andiamo insieme al parco, dove corre sull'erba e saluta tutti gli altri cani.";

    private static GestoreReader Reader => (GestoreReader)Engine.Manager;

    /// <summary>At the reading screen of "Il mio cane Briciola", at half a second a syllable.</summary>
    private static void Reading(string unit, params string[] style)
    {
        AtTrainingTools();
        // The first Avanti leads to the style fields filled by the style commands, and the second
        // Avanti in Reading opens the reading screen.
        Do("click readerButton", "click contentBraniPaziente/#1", "click usaQuestoBranoButton", "pick campoUnità " + unit, "click Meno", "click ButtonAvanti");
        Do(style);
        Do("click ButtonAvanti");
        Assert.Contains("buttonPlay [button]", ScreenText);
    }

    private static string Highlighted()
    {
        // The lazy .*? stops at the first closing tag, so only the first coloured span is taken;
        // null means nothing is highlighted.
        Match m = Regex.Match(Reader.anteprimaMostraBrano.text, "<color=[^>]+>(.*?)</color>");
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>The units highlighted one after the other while time passes, until none is.</summary>
    private static List<string> ReadToTheEnd()
    {
        var seen = new List<string>();
        // The cap of 1000 samples, or 250 simulated seconds, stops a highlight that never clears
        // from looping forever. A unit seen in several consecutive samples is recorded once, so a
        // word repeated back to back would also show once.
        for (int i = 0; i < 1000 && Highlighted() != null; i++)
        {
            if (seen.Count == 0 || seen[^1] != Highlighted()) seen.Add(Highlighted());
            Do("wait 0.25");
        }
        return seen;
    }

    [Fact]
    public void APassageIsHighlightedWordByWordInTheChosenStyleToItsEnd()
    {
        Reading("Parola", "pick campoGrafia \"Stampatello maiuscolo\"", "pick campoDimensione Grande", "pick campoColoreSfondo Nero",
            "pick campoTrasparenza 40%", "pick campoColoreTesto Blu", "pick campoColoreUnità Verde");
        // Before play, the preview holds the uppercase text with no colour tag.
        Assert.Equal(Briciola.ToUpper(), Reader.anteprimaMostraBrano.text);
        Assert.Equal(35, Reader.anteprimaMostraBrano.fontSize);
        // The alpha of 153 out of 255 is 60% opacity, which matches the 40% transparency picked.
        Assert.Equal(new Color32(83, 134, 228, 153), (Color32)Reader.anteprimaMostraBrano.color);
        // The background image is the first child three parents above the text.
        Assert.Equal(Color.black, Reader.anteprimaMostraBrano.transform.parent.parent.parent.GetChild(0).GetComponent<Image>().color);

        Do("click buttonPlay");
        // Play wraps the first word in the unit-colour tag.
        Assert.StartsWith("<color=#72A98F>BRICIOLA</color> È UN CANE", Reader.anteprimaMostraBrano.text);
        // Every run of capitals, È included, must be highlighted in order as one word. Punctuation
        // and apostrophes split words, so SULL'ERBA gives SULL and ERBA.
        Assert.Equal(Regex.Matches(Briciola.ToUpper(), "[A-ZÈ]+").Select(m => m.Value), ReadToTheEnd());
        // At the end the tag is gone, play is enabled again and stop is disabled.
        Assert.Equal(Briciola.ToUpper(), Reader.anteprimaMostraBrano.text);
        Assert.Contains("buttonPlay [button]", ScreenText);
        Assert.Contains("buttonStop [button, not interactable]", ScreenText);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseHoldsTheUnitPreviousStepsBackOneSentenceAndStopStartsAgain()
    {
        Reading("Frase");
        // Sentences as they are highlighted: split at each full stop, with the leading space kept
        // on every sentence but the first.
        string[] frasi = { "Briciola è un cane piccolo con le orecchie lunghe", " Ogni pomeriggio mi aspetta davanti alla porta di casa", " Quando arrivo, scodinzola e mi porta la sua pallina" };
        Do("click buttonPlay");
        Assert.Equal(frasi[0], Highlighted());
        // Waits up to 50 simulated seconds for the third sentence.
        for (int i = 0; i < 100 && Highlighted() != frasi[2]; i++) Do("wait 0.5");
        // Ten seconds in pause must not move the highlight.
        Do("click buttonPausa", "wait 10");
        Assert.Equal(frasi[2], Highlighted());
        // Play resumes, then Precedente steps back from the third sentence to the second.
        Do("click buttonPlay", "click buttonPrecedente");
        Assert.Equal(frasi[1], Highlighted());
        Do("click buttonStop");
        // Stop clears the highlight. Play then restarts from the first sentence, which may take up
        // to ten seconds to appear.
        Assert.Null(Highlighted());
        Do("click buttonPlay");
        for (int i = 0; i < 20 && Highlighted() == null; i++) Do("wait 0.5");
        Assert.Equal(frasi[0], Highlighted());
    }

    [Fact]
    public void ThePaceStaysWithinItsBoundsAndTheCarefulModeCountsErrors()
    {
        AtTrainingTools();
        Do("click readerButton", "click contentBraniPaziente/#0", "click usaQuestoBranoButton", "click Meno");
        // One Meno click gives 0,5, written with a decimal comma, and disables Meno.
        Assert.Equal("0,5", Reader.campoSillabeAlSec.text);
        Assert.Contains("Meno [button, not interactable]", ScreenText);
        // Eighteen steps of 0.5 from 0,5 reach 9,5, where Più becomes disabled.
        for (int i = 0; i < 18; i++) Do("click Più");
        Assert.Equal("9,5", Reader.campoSillabeAlSec.text);
        Assert.Contains("Più [button, not interactable]", ScreenText);

        // Attenta mode adds an error-count step after the settings; each counter click adds one.
        Do("pick campoModalitàDiVerifica Attenta", "click ButtonAvanti", "click ButtonAvanti");
        Assert.Contains("nErrori \"0\"", ScreenText);
        Do("click bottoneContatoreErrori", "click bottoneContatoreErrori");
        Assert.Contains("nErrori \"2\"", ScreenText);
        // Avanti from the counter leads to the style step.
        Do("click ButtonAvanti");
        Assert.Contains("campoGrafia [dropdown]", ScreenText);
        // Rapida mode skips the counter, so two Avanti clicks no longer reach nErrori.
        Do("click Indietro", "pick campoModalitàDiVerifica Rapida", "click ButtonAvanti", "click ButtonAvanti");
        Assert.DoesNotContain("nErrori", ScreenText);
    }

    [Fact]
    public void TheNewPassageEditorTakesATitleAndAText()
    {
        AtTrainingTools();
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "Il gatto Fufi dorme sul divano.");
        // Confirming the popup with an empty title is refused.
        Do("click readerButton", "click nuovoBranoButton", "click PopUpNuovoBrano/5");
        Assert.Equal("Compila il campo titolo", Engine.Toast);
        Do("type PopUpNuovoBrano/3 Fufi", "click PopUpNuovoBrano/5");
        Assert.Contains("ScenaNuovoBrano/0 \"Fufi\"", ScreenText);
        Do("click sfogliaButton");
        Assert.Contains("file chooser open", ScreenText);
        Do("pickfile " + file);
        Assert.Equal("Il gatto Fufi dorme sul divano.", Reader.testoNuovoBrano.text);
        // pickfile with no path counts as a cancelled choice and must show a toast.
        Do("click sfogliaButton", "pickfile");
        Assert.Equal("Caricamento file annullato", Engine.Toast);

        // Going back and confirming closes the editor and returns to the passage list.
        Do("click Indietro", "click PopUpAnnullaConferma/2");
        Assert.Contains("nuovoBranoButton [button]", ScreenText);
        Assert.DoesNotContain("ScenaNuovoBrano", ScreenText);
    }

    [Theory]
    [InlineData(typeof(GestoreReader))]
    [InlineData(typeof(GestoreComprensione))]
    public void WordsAreSplitIntoSyllables(Type gestore)
    {
        // Builds the manager without running any constructor or field initialiser, so no scene is
        // needed; the splitter must work on this bare instance.
        object g = RuntimeHelpers.GetUninitializedObject(gestore);
        MethodInfo dividi = gestore.GetMethod("dividiParolaInSillabe", BindingFlags.Instance | BindingFlags.NonPublic);
        string Sillabe(string parola) => string.Join("-", (List<string>)dividi.Invoke(g, new object[] { parola }));
        // The cases cover a lone consonant moving to the next syllable, s-clusters and r-clusters
        // staying together, other consonant pairs splitting, gn and doubled consonants, vowel
        // groups kept whole, capitals and accented letters.
        Assert.Equal("ca-ne", Sillabe("cane"));
        Assert.Equal("pa-sto", Sillabe("pasto"));
        Assert.Equal("man-go", Sillabe("mango"));
        Assert.Equal("pa-dre", Sillabe("padre"));
        Assert.Equal("gnoc-chi", Sillabe("gnocchi"));
        Assert.Equal("al-be-ro", Sillabe("albero"));
        Assert.Equal("a-iuo-la", Sillabe("aiuola"));
        Assert.Equal("ac-quie-ta-re", Sillabe("acquietare"));
        Assert.Equal("Bri-cio-la", Sillabe("Briciola"));
        Assert.Equal("per-ché", Sillabe("perché"));
    }
}
