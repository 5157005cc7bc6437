// The scene table of the worksheets (SchedeDidattiche, Scheda) and of the team challenge
// (DisciplineScolasticheSfida, SchedeDidatticheSfida, SchedaSfida). The question prefabs of
// "Scheda" are named after their Tipologia, which Resources.Load finds among the scene's prefabs.
using System.Linq;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>A question prefab: it starts out of the scene, with its Quesito on the root.</summary>
    private static string[] Quesito(string tipo, params string[] lines) =>
        new[] { tipo + ".active = false", tipo + ":Quesito.enabled = true" }.Concat(lines).Append(tipo + ".prefab = true").ToArray();

    /// <summary>Single choice: one toggle per answer (child 0 of each of the four answers under
    /// child 2), in one group; child 1 of an answer shows the right one after a wrong choice. The
    /// answer images of SMTI (child 0/1) are their zoom buttons.</summary>
    private static string[] SceltaSingola(string tipo, params string[] righe) => Quesito(tipo, new[]
        { tipo + "/2/#{0..3}/1.active = false", tipo + "/2/#{0..3}/0:Toggle.group = @" + tipo + "/2" }.Concat(righe).ToArray());

    /// <summary>Matching: four items on the left (column "ToggleGroup1") and 2 or 4 on the right
    /// ("ToggleGroup2", its toggles named 5 to 8); each column is a toggle group and every toggle
    /// calls the question's GestoreCollegamenti. The right images of CTI42 are their zoom buttons.</summary>
    private static string[] Collegamenti(string tipo, int destra, params string[] righe) => Quesito(tipo, new[]
        {
            tipo + "/2/0/#{0..3}/0:Toggle.group = @" + tipo + "/2/0",
            tipo + "/2/0/#{0..3}/0:Toggle.onValueChanged = GestoreCollegamenti",
            tipo + "/2/1/#{0.." + (destra - 1) + "}/0:Toggle.group = @" + tipo + "/2/1",
            tipo + "/2/1/#{0.." + (destra - 1) + "}/0:Toggle.onValueChanged = GestoreCollegamenti",
        }.Concat(Enumerable.Range(0, destra).Select(i => tipo + "/2/1/#" + i + "/0.name = " + (i + 5)))
        .Concat(righe).Concat(new[] { tipo + "/2/#0.name = ToggleGroup1", tipo + "/2/#1.name = ToggleGroup2" }).ToArray());

    /// <summary>A team's side of SchedaSfida: its question panel (child 0/0: review arrows,
    /// hint button, question, the four answers named 1 to 4) and the "next" panel (child 0/1).</summary>
    private static string[] Squadra(string scena, string squadra) => new[]
    {
        scena + ".active = false", scena + "/0/0/0.active = false", scena + "/0/1.active = false",
        scena + "/0/0/0/#0:Button.onClick = cambiaDomandaRiepilogo" + squadra,
        scena + "/0/0/0/#2:Button.onClick = cambiaDomandaRiepilogo" + squadra,
        scena + "/0/0/3/#{0..3}:Button.onClick = risposta" + squadra, scena + "/0/0/3/#{0..3}/0/0.active = false",
        scena + "/0/1/0:Button.onClick = prossima" + squadra,
    }.Concat(Enumerable.Range(0, 4).Select(i => scena + "/0/0/3/#" + i + ".name = " + (i + 1)))
     .Append(scena + "/0/0/0/#0.name = ButtonIndietro").ToArray();

    static partial void RegisterWorksheets()
    {
        Engine.Register(
            new SceneSpec("SchedeDidattiche", typeof(GestoreSchedeDidattiche),
                "contentListaArgomenti @ scenaListaArgomenti/0/0/0", "testoNessunArgomento @ scenaListaArgomenti/1",
                "contentListaSchedeDidattiche @ scenaListaSchedeDidattiche/0/0/0", "testoNessunaSchedaDidattica @ scenaListaSchedeDidattiche/1",
                "anteprimaSchedaSelezionata @ anteprimaScheda/0/0/0", "buttonInizia @ anteprimaScheda/1",
                "anteprimaScheda @ scenaListaSchedeDidattiche/2",
                "campoOrdinamento.options = Primaria|Secondaria", "campoAnno.options = I|II|III|IV|V",
                "scenaListaSchedeDidattiche.active = false", "anteprimaScheda.active = false", "PopUp.active = false",
                "Caricamento.active = false", "PrefabElemento/2:Image.enabled = false", "PrefabElemento.prefab = true"),
            new SceneSpec("Scheda", typeof(GestoreScheda), new[]
                {
                    "PopUpAnnullaConferma.active = false", "FeedbackCorretto.active = false", "FeedbackErrato.active = false",
                    "indietroQuesitoButton.active = false", "avantiQuesitoButton/0:Text.text = Avanti", "Zoom:Button.onClick = DisattivaZoom",
                }
                .Concat(Quesito("VF", "VF/#{1..6}.active = false", "VF/#{1..6}/1/#{0..1}:Toggle.group = @VF/#{i}/1"))
                .Concat(SceltaSingola("SMTT")).Concat(SceltaSingola("SMTI", "SMTI/2/#{0..3}/0/1:Button.interactable = true"))
                .Concat(SceltaSingola("SMIT"))
                .Concat(Quesito("RMTT", "RMTT/2/#{0..7}/1.active = false", "RMTT/2/#{0..7}/0:Toggle.interactable = true"))
                .Concat(Collegamenti("CTT44", 4)).Concat(Collegamenti("CTT42", 2))
                .Concat(Collegamenti("CTI42", 2, "CTI42/2/1/#{0..1}/0/0/0:Button.interactable = true")).ToArray()),
            new SceneSpec("DisciplineScolasticheSfida", typeof(GestoreDisciplineScolasticheSfida),
                "contenitoreBottoni @ pannelloEsercizi/0/0/0", "pannelloArteButton @ pannelloBottoni/0", "Geografia @ pannelloBottoni/1",
                "Francese @ pannelloBottoni/2", "Italiano @ pannelloBottoni/3", "Geometria @ pannelloBottoni/4", "Spagnolo @ pannelloBottoni/5",
                "Inglese @ pannelloBottoni/6", "Matematica @ pannelloBottoni/7", "Scienze @ pannelloBottoni/8", "Storia @ pannelloBottoni/9",
                "pannelloBottoni/#{0..9}:Button.onClick = ScegliMateria", "pannelloArteButton.interactable = false",
                "popUpAnnullaSfida.active = false", "popUpRiepilogoSquadre.active = false", "ultimoBottonePannelloPremuto.active = false",
                "prefabBottone.prefab = true", "PrefabStudente.prefab = true", "pannelloArteButton.name = Arte"),
            new SceneSpec("SchedeDidatticheSfida", typeof(GestoreSchedeDidatticheSfida),
                "numeroDiDomandeMeno @ numeroDiDomande/0", "ValoreNumeroDiDomande @ numeroDiDomande/1", "numeroDiDomandePiù @ numeroDiDomande/2",
                "numeroDiDomandeMeno:Button.interactable = false", "numeroDiDomandeMeno:Button.onClick = PointerUpMeno",
                "numeroDiDomandePiù:Button.onClick = PointerUpPiù", "rigeneraButton:Button.onClick = rigeneraLista",
                "ValoreNumeroDiDomande.contentType = IntegerNumber", "ValoreNumeroDiDomande.characterLimit = 2",
                "dropdownAiuti.options = Nessun aiuto|Aiuto meno incisivo|Aiuto più incisivo",
                "PopUp.active = false", "caricamento.active = false", "prefabDomanda.prefab = true",
                "numeroDiDomandeMeno.name = Meno", "numeroDiDomandePiù.name = Più"),
            new SceneSpec("SchedaSfida", typeof(GestoreSchedaSfide), new[]
                {
                    "Istruzioni @ video/1", "animazioneSuggerimentoRossi @ ScenaQuesitiRosso/0/0/1",
                    "animazioneSuggerimentoAzzurri @ ScenaQuesitiAzzurro/0/0/1", "riepilogo @ ScenaVittoria/3", "tornaAlMenu @ ScenaVittoria/4",
                    "video/0:Text.enabled = true", "Istruzioni:CanvasGroup.alpha = 0", "robottino.length = 2",
                    "ScenaRossiFinito.active = false", "ScenaAzzuriFinito.active = false", "ScenaVittoria.active = false",
                    "buttonIndietroVittoria.active = false",
                }
                .Concat(Squadra("ScenaQuesitiRosso", "Rossi")).Concat(Squadra("ScenaQuesitiAzzurro", "Azzurri")).ToArray()));
    }
}
