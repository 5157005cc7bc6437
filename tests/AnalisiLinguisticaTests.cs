/*
 * Tests of the linguistic analysis exercise reached from the Italian subject. Open picks class,
 * analysis type, element and sentence count, dismisses the gesture popup and starts the game.
 * Boxes reads the active word boxes of the sentence on screen straight from the engine. The tests
 * then select boxes, confirm, and check colours, the spoken instruction, the sound played and the
 * result popup. They also compare the boxes against the sentence tables held by
 * GestoreInterfaccia.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class AnalisiLinguisticaTests
{
    /// <summary>The word boxes on screen: their code (the box's name) and their words.</summary>
    private static List<(string code, string words)> Boxes()
    {
        // The first child of the sentence scene is the row that holds one box per word group.
        Transform row = Engine.Resolve("ScenaMostraFrase/#0", false);
        // Inactive boxes are left out. Each box's first child carries a Text with the words of its
        // group.
        return Enumerable.Range(0, row.childCount).Select(row.GetChild).Where(b => b.gameObject.activeSelf)
            .Select(b => (b.name, b.GetChild(0).GetComponent<Text>().text)).ToList();
    }

    private static void Open(string classe, string tipo, string elemento, string frasi)
    {
        // Leaves the app on DisciplineScolastiche with one pupil selected.
        AtSubjects();
        Do("click Italiano", "click analisiLinguisticaButton", "pick DropdownClasse " + classe, "pick DropdownTipoAnalisi " + tipo,
            "pick DropdownElementoTestuale " + elemento, "type numeroDiFrasi/1/1 " + frasi, "click ButtonAvanti");
        // The first Avanti opens a gesture popup. Its button has to be clicked before a second
        // Avanti starts the game.
        Assert.Contains("popUpGesture/0/1 [button]", ScreenText);
        Do("click popUpGesture/0/1", "click ButtonAvanti");
    }

    [Fact]
    public void ThePupilSelectsTheGroupsAskedForAndTheyTurnGreen()
    {
        Open("II", "Analisi logica", "Soggetto", "1");
        Assert.Equal("Seleziona tutti i soggetti", Engine.Spoken.Last());
        var boxes = Boxes();
        // This class II, one-sentence setup yields exactly one subject group.
        Assert.Equal(1, boxes.Count(b => b.code == "so"));
        int so = boxes.FindIndex(b => b.code == "so");
        // "#" plus a number clicks a child by index. Listening to the instruction again repeats
        // the same spoken text, while the selected box shows orange.
        Do("click ScenaMostraFrase/0/#" + so, "click buttonAscoltaConsegna");
        Assert.Contains("[button] [image #FF9203]", ScreenText);
        Assert.Equal("Seleziona tutti i soggetti", Engine.Spoken.Last());
        Do("click buttonConfermaFrase");
        // After confirming, the right group turns green. Nothing is red, because no wrong box was
        // chosen.
        Assert.Contains("ScenaMostraFrase/0/so [button] [image #00FF00]", ScreenText);
        Assert.DoesNotContain("#FF0000", ScreenText);
        // The result sound comes within 2 seconds, and the popup comes after 3 more.
        Do("wait 2");
        Assert.Equal("Corretto", Engine.Played.Last());
        Do("wait 3");
        // The timing figures vary from run to run, so they are matched as digits.
        Assert.Matches("PopUp/1 \"Frasi corrette: 1/1 / Onset medio: \\d+ms / Tempo di reazione medio: \\d+ms\"", ScreenText);
        Assert.Contains("ButtonAvanti \"Avanti\" [button]", ScreenText);
    }

    [Fact]
    public void AWrongGroupTurnsRedAndAMissedOneMakesTheSentenceWrong()
    {
        Open("I", "Analisi grammaticale", "Verbi", "1");
        var boxes = Boxes();
        // The first box that is not a verb group, used as the wrong choice.
        int wrong = boxes.FindIndex(b => b.code != "ve");
        Do("click ScenaMostraFrase/0/#" + wrong, "click buttonConfermaFrase");
        Assert.Contains("[image #FF0000]", ScreenText);
        // The verb group that was missed is still shown in green.
        Assert.Contains("ve [button] [image #00FF00]", ScreenText);
        Do("wait 5");
        Assert.Equal("Errato", Engine.Played.Last());
        // One missed group makes the whole sentence wrong: 0 out of 1.
        Assert.Contains("\"Frasi corrette: 0/1", ScreenText);
    }

    [Theory]
    [InlineData("I", "Analisi grammaticale", 9)]
    [InlineData("II", "Analisi logica", 9)]
    [InlineData("III", "Analisi del periodo", 7)]
    public void EachSentenceIsCutIntoTheGroupsOfItsStructureAndAskedForAnElementItHas(string classe, string tipo, int frasi)
    {
        // The element "Tutti" lets every sentence of the type be drawn.
        Open(classe, tipo, "Tutti", frasi.ToString());
        var seen = new HashSet<string>();
        for (int i = 0; i < frasi; i++)
        {
            var boxes = Boxes();
            // The sentence is rebuilt from the boxes joined by spaces. It must equal exactly one
            // table row, or Single throws.
            string frase = string.Join(" ", boxes.Select(b => b.words));
            seen.Add(frase);
            // For "Analisi del periodo" the structure comes from the period table. The other two
            // types read their own column of the shared grammar and logic table.
            string structure = tipo == "Analisi del periodo"
                ? GestoreInterfaccia.frasiAnalisiPeriodo.GetRowList().Single(r => r.frase == frase).struttura
                : GestoreInterfaccia.frasiAnalisiGrammaticaleLogica.GetRowList().Single(r => r.frase == frase) is var r
                    ? (tipo == "Analisi logica" ? r.strutturaAnalisiLogica : r.strutturaAnalisiGrammaticale) : null;
            // The structure is read as pairs of two lowercase letters and one digit. For example,
            // "so2ve1" becomes (so,2),(ve,1): a box code and that box's word count.
            var groups = Regex.Matches(structure, "([a-z]{2})(\\d)").Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value))).ToList();
            Assert.Equal(groups.Select(g => g.Item1), boxes.Select(b => b.code));
            Assert.Equal(groups.Select(g => g.Item2), boxes.Select(b => b.words.Split(' ').Length));
            // The group the pupil is asked for is read from the code in the game's instruction
            // label, and it must be one of the sentence's groups.
            string asked = Regex.Match(ScreenText, "ScenaGioco/(\\w\\w) \"Seleziona tutt").Groups[1].Value;
            Assert.Contains(asked, groups.Select(g => g.Item1));
            // Confirming with nothing selected and waiting 4 seconds moves on to the next
            // sentence, so every sentence scores wrong.
            Do("click buttonConfermaFrase", "wait 4");
        }
        // Every sentence drawn in the session is a different one.
        Assert.Equal(frasi, seen.Count);
        Assert.Contains($"\"Frasi corrette: 0/{frasi}", ScreenText);
    }

    [Fact]
    public void TheClassLimitsTheAnalysisTypesAndEachTypeHasItsElements()
    {
        AtSubjects();
        Do("click Italiano", "click analisiLinguisticaButton");
        // With the default class, the type dropdown offers a single option.
        Assert.Contains("DropdownTipoAnalisi [dropdown] \"Analisi grammaticale\" of Analisi grammaticale\n", ScreenText);
        Do("pick DropdownClasse III", "pick DropdownTipoAnalisi Analisi del periodo");
        // Class III adds the logic and period analyses.
        Assert.Contains("of Analisi grammaticale|Analisi logica|Analisi del periodo", ScreenText);
        Assert.Contains("\"Tutti\" of Tutti|Proposizione principale|Subordinata causale", ScreenText);
        Do("pick DropdownElementoTestuale Subordinata relativa");
        // Picking an element lists the matching sentences with a running count.
        Assert.Contains("listaDiParole/0 \"Frasi (1/5)\"", ScreenText);
        Assert.Contains("\"Il ragazzo che corre è mio cugino\"", ScreenText);
        Do("pick DropdownClasse I");
        Assert.Contains("DropdownTipoAnalisi [dropdown] \"Analisi grammaticale\" of Analisi grammaticale\n", ScreenText);
        Assert.Contains("\"Tutti\" of Tutti|Aggettivi|", ScreenText);
    }
}
