/*
 * Plays the Matematica sequence-ordering game through App's scripted commands and checks that
 * tapping the numbers in value order is scored as correct. Keys reads every visible key label from
 * two rows of five. Value turns a label into a number, and InOrder sorts the key paths by that
 * value, so tests can tap the right sequence without knowing the generated numbers. Start sets
 * level, order, hint and item count for a single exercise and waits before anything is read.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class RiordinaLaSequenzaTests
{
    /// <summary>The keys on screen (path, label as shown).</summary>
    private static List<(string path, string label)> Keys() =>
        new[] { "riga1", "riga2" }.SelectMany(r => Enumerable.Range(0, 5).Select(k => $"{r}/tasto{k}"))
            .Select(p => (p, t: Engine.Resolve(p, false))).Where(k => k.t != null && k.t.gameObject.activeInHierarchy)
            .Select(k => (k.p, k.t.GetChild(0).GetComponent<Text>().text)).ToList();

    /// <summary>A label's value as a reader takes it: "3 / ― / 4" is three quarters, a minus
    /// before the bar makes the fraction negative, decimals have a comma.</summary>
    private static double Value(string label)
    {
        // A label without the bar is parsed with Italian culture, so "2,5" gives 2.5.
        if (!label.Contains('―')) return double.Parse(label, new CultureInfo("it-IT"));
        string[] parts = label.Split('\n');
        // A fraction label has three lines: numerator, bar line and denominator. A minus in the
        // bar line negates the result, so "3", "-―", "4" gives -0.75.
        return (parts[1].Contains('-') ? -1 : 1) * double.Parse(parts[0]) / double.Parse(parts[2]);
    }

    private static void Start(string level, string order, string items, string hint = "No")
    {
        AtSubjects();
        // Plays one exercise with the given item count; the 4-second wait comes before any keys or
        // screen text are read.
        Do("click Matematica", "click riordinaLaSequenzaButton", "pick dropDownClasse " + level, "pick dropdownOrdinamento " + order,
            "pick dropDownSuggerimento " + hint, "type valoreNumeroDiEsercizi 1", "type valoreNumeroDiItem " + items, "click iniziaButton", "wait 4");
        Assert.Contains("topOrdinamento \"" + order.ToUpper() + "\"", ScreenText);
    }

    private static List<string> InOrder(string order)
    {
        var keys = Keys().OrderBy(k => Value(k.label)).Select(k => k.path).ToList();
        // OrderBy is stable, so keys with equal values keep their screen order, and Reverse flips
        // them as well.
        if (order == "Decrescente") keys.Reverse();
        return keys;
    }

    [Fact]
    public void TappingTheNumbersInOrderLoadsTheTrainAndScores()
    {
        Start("Frazioni", "Crescente", "5");
        // The light starts red and turns green once all five numbers are placed.
        Assert.Contains("[sprite Semaforo rosso", ScreenText);
        var keys = Keys();
        Assert.Equal(5, keys.Count);
        Assert.Contains(keys, k => k.label.Contains('―'));
        List<string> order = InOrder("Crescente");
        for (int i = 0; i < 5; i++)
        {
            Do("click " + order[i]);
            Assert.Equal("Corretto", Engine.Played.Last());
            // Each correct tap shows the label in a numero slot, with line breaks written as " /
            // ", optionally under vagone9 for the first tap down to vagone5 for the fifth.
            Assert.Matches($"(vagone{9 - i}/)?numero \"{Regex.Escape(keys.Single(k => k.path == order[i]).label.Replace("\n", " / "))}\"", ScreenText);
        }
        Assert.Contains("[sprite Semaforo verde", ScreenText);
        Do("wait 9");
        // After nine seconds, the summary shows 1/1 and the average onset and reaction times in
        // milliseconds.
        Assert.Matches("PopUp/1 \"Esercizi corretti: 1/1 / Onset medio: \\d+ms / Tempo di reazione medio: \\d+ms\"", ScreenText);
        Assert.Contains("iniziaButton [button]", ScreenText);
    }

    [Theory]
    [InlineData("Interi e decimali", "Decrescente")]
    [InlineData("Frazioni", "Decrescente")]
    [InlineData("Numeri negativi", "Crescente")]
    [InlineData("Numeri negativi", "Decrescente")]
    public void IntegersDecimalsFractionsAndNegativesAreOrderedByValue(string level, string order)
    {
        Start(level, order, "10");
        var labels = Keys().Select(k => k.label).ToList();
        Assert.Equal(10, labels.Count);
        // Each level must produce its own kind of label: a comma for decimals, the bar for
        // fractions, a minus for negatives.
        Assert.Contains(labels, l => level == "Interi e decimali" ? l.Contains(',') : level == "Frazioni" ? l.Contains('―') : l.Contains('-'));
        Do(InOrder(order).Select(k => "click " + k).ToArray());
        // One Corretto sound per tap, ten in all.
        Assert.Equal(10, Engine.Played.Count(p => p == "Corretto"));
        Do("wait 9");
        Assert.Contains("\"Esercizi corretti: 1/1", ScreenText);
    }

    [Fact]
    public void AWrongTapEndsTheSequenceAndTheNextOneStarts()
    {
        AtSubjects();
        // No order is picked, so the default order must be Crescente for InOrder to match.
        Do("click Matematica", "click riordinaLaSequenzaButton", "type valoreNumeroDiEsercizi 2", "click iniziaButton", "wait 4");
        List<string> order = InOrder("Crescente");
        // Skipping the second number plays Errato, and the skipped key is then disabled, as Do's
        // reply shows.
        Do("click " + order[0], "click " + order[2]);
        Assert.Equal("Errato", Engine.Played.Last());
        Assert.Equal("not interactable: " + order[1], Do("click " + order[1]));
        // Twelve seconds let the failed sequence close and the second exercise show five new keys.
        Do("wait 12");
        Assert.Equal(5, Keys().Count);
        Do(InOrder("Crescente").Select(k => "click " + k).ToArray());
        Do("wait 9");
        // Only the second exercise counts as correct, which gives 1/2.
        Assert.Contains("\"Esercizi corretti: 1/2", ScreenText);
    }

    [Fact]
    public void TheHintPlacesTheNextNumber()
    {
        Start("Interi e decimali", "Crescente", "3", "Sì");
        List<string> order = InOrder("Crescente");
        string first = Keys().Single(k => k.path == order[0]).label;
        // The hint places the smallest value in the train and disables its key, so the two
        // remaining taps complete the sequence.
        Do("click animazioneSuggerimento");
        Assert.Contains("numero \"" + first + "\"", ScreenText);
        Assert.Equal("not interactable: " + order[0], Do("click " + order[0]));
        Do("click " + order[1], "click " + order[2], "wait 9");
        Assert.Contains("\"Esercizi corretti: 1/1", ScreenText);
    }
}
