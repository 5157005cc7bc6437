// The scenes of the reading and writing tools (SentenceCorrector, Reader, Comprensione), reached
// from the training tools hub. Same form as Scenes.cs: where objects sit, what starts hidden,
// dropdown options, inspector-wired handlers.
using UnityStandIn;

public static partial class Scenes
{
    static partial void RegisterReadingTools()
    {
        Engine.Register(
            new SceneSpec("SentenceCorrector", typeof(GestoreSentenceCorrector),
                "contenitoreListe @ ScenaListePaziente/0/0/0", "titoloListaSelezionata @ ScenaListePaziente/1/0",
                "anteprimaListaSelezionata @ ScenaListePaziente/1/1", "buttonEliminaLista @ ScenaListePaziente/2/0",
                "buttonUsaQuestaLista @ ScenaListePaziente/2/1", "messaggioNessunaLista @ ScenaListePaziente/3",
                "DropdownContenuto @ ScenaFiltri/0/0/0/0", "DropdownTipoErrore @ ScenaFiltri/0/0/0/1", "campoCoppie @ ScenaFiltri/0/0/0/2",
                "campoLettera @ ScenaFiltri/0/0/0/3", "DropdownNumeroDiErrori @ ScenaFiltri/0/0/0/4", "numeroDiFrasi @ ScenaFiltri/0/0/0/5",
                "infoButton @ campoCoppie/3", "numeroDiFrasiMeno @ numeroDiFrasi/1/0", "numeroDiFrasiPiù @ numeroDiFrasi/1/2",
                "listaDiParole @ ScenaFiltri/2/0", "contenitoreParole @ ScenaFiltri/2/1/0/0", "ButtonSalva @ ScenaFiltri/3",
                "DropdownShuffle @ ScenaImpostazioni/0", "DropdownCompito @ ScenaImpostazioni/1/0", "DropdownDimensione @ ScenaImpostazioni/2",
                "DropdownGrafia @ ScenaImpostazioni/3", "ScenaMostraFrase @ ScenaGioco/0", "Tastiera @ ScenaGioco/1",
                "buttonConfermaFrase @ ScenaGioco/2/0", "buttonRipristinaFrase @ ScenaGioco/2/1", "StelleTransform @ ScenaGioco/3",
                "buttonInfoGesture @ ScenaImpostazioni/4", "parolaDaScrivereText @ Tastiera/1/0/0", "buttonAnnullaParolaDaScrivere @ Tastiera/2",
                "buttonConfermaParolaDaScrivere @ Tastiera/3",
                "DropdownContenuto.options = Errori fonologici|Errori non fonologici|Errori fonetici",
                "DropdownTipoErrore.options = Omissione|Sostituzione|Trasposizione|Aggiunta|Inversione|Digrammi|Trigrammi",
                "DropdownNumeroDiErrori.options = 1|2|3", "DropdownShuffle.options = No|Sì", "DropdownCompito.options = Spunta|Mostra",
                "DropdownDimensione.options = Grande|Piccola|Duchenne", "DropdownGrafia.options = Minuscolo|Maiuscolo",
                "numeroDiFrasi/#1/#1:InputField.text = 5", "numeroDiFrasi/#1/#1:InputField.contentType = IntegerNumber",
                "numeroDiFrasi/#1/#1:InputField.characterLimit = 2", "campoCoppie/#0:InputField.characterLimit = 1",
                "campoCoppie/#2:InputField.characterLimit = 1", "campoLettera/#1/#0:Text.text = Qualsiasi",
                "ButtonAvanti:Text.text = Avanti", "ButtonAvanti:Button.onClick = CambiaScenaAvanti", "Indietro:Button.onClick = CambiaScenaIndietro",
                "Tastiera/#0/#0/#{0..7}:Button.onClick = GestioneTastiera", "Tastiera/#0/#1/#{0..9}:Button.onClick = GestioneTastiera",
                "Tastiera/#0/#2/#{0..8}:Button.onClick = GestioneTastiera", "Tastiera/#4:Button.onClick = GestioneCancTastiera",
                "ScenaMostraFrase/#{0..1}/#{0..17}:Button.onClick = GestisciParolaSelezionata",
                "ScenaMostraFrase/#{0..1}/#{0..17}/#0:Text.color = #12355B", "StelleTransform/#{0..2}.active = false",
                "GestoreSentenceCorrector.listaSelezionata = none", "GestoreSentenceCorrector.ParolaSelezionataGameObject = none",
                "ScenaListePaziente/#2.active = false", "campoCoppie.active = false", "campoLettera.active = false",
                "ScenaImpostazioni.active = false", "ScenaGioco.active = false", "Tastiera.active = false", "PopUp.active = false",
                "PopUpSalvaLista.active = false", "popUpGesture.active = false", "PopUpEliminaLista.active = false",
                "PopUpStrutturaSillabicaDoppie.active = false", "popUpRiprova.active = false", "PrefabLista.prefab = true",
                "Tastiera/#4.name = Canc", "numeroDiFrasiPiù.name = Più", "numeroDiFrasiMeno.name = Meno"));
    }
}
