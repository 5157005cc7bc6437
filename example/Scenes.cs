// The scene table: what each scene of the app holds that the scripts alone don't say. Each scene
// names its manager; the lines say where an object sits in the scene's hierarchy ("A @ B/1"),
// which objects start hidden, inspector values, dropdown options and clip lengths. A scene whose
// scripts are not in the build yet has no manager: it loads, empty.
using UnityEngine;
using UnityStandIn;

public static class Scenes
{
    private static readonly string[] accesso =
    {
        "popUpContattaci.active = false", "paginaRichiediReset.active = false", "paginaResetCompletato.active = false",
        "caricamento.active = false", "passwordSignIn.contentType = Password", "passReg.contentType = Password",
        "imageScheda.anim AnimazioneScheda = 3.5", "CaricamentoSfondo.anim CaricamentoSfondo = 0.5",
    };

    public static void Register()
    {
        Engine.Register(
            new SceneSpec("Accesso", Device.Platform == RuntimePlatform.IPhonePlayer ? typeof(GestoreAccessoIOS) : typeof(GestoreAccesso), accesso),
            new SceneSpec("Interfaccia", typeof(GestoreInterfaccia),
                "pannelloStudentiButton @ pannelli/0", "pannelloToolsButton @ pannelli/1", "pannelloSfideButton @ pannelli/2",
                "contentStudenti @ scenaStudenti/0/0/0", "nuovoStudenteButton @ contentStudenti/0",
                "contentClassi @ scenaSfide/1/0/0/0", "nuovaClasseButton @ contentClassi/0", "nuovaClasseButton.name = Nuova classe",
                "codiciQRButton @ scenaTools/0", "mappeConcettualiButton @ scenaTools/1",
                "modificaStudenteButton @ popUpStudenteSelezionato/4", "eliminaStudenteButton @ popUpStudenteSelezionato/5",
                "valutaStileDiApprendimentoButton @ popUpStudenteSelezionato/6",
                "modificaClasseButton @ popUpClasseSelezionata/2", "eliminaClasseButton @ popUpClasseSelezionata/3",
                "iniziaSfidaButton @ popUpClasseSelezionata/4",
                "titoloScenaCreaModificaStudente @ scenaCreaModificaStudente/0", "campoNome @ scenaCreaModificaStudente/1",
                "campoCognome @ scenaCreaModificaStudente/2", "campoSesso @ scenaCreaModificaStudente/3",
                "campoDataDiNascita @ scenaCreaModificaStudente/4", "confermaCreaModificaStudenteButton @ scenaCreaModificaStudente/5",
                "titoloScenaCreaModificaClasse @ scenaCreaClasse/0", "campoScuola @ scenaCreaClasse/1", "campoAnno @ scenaCreaClasse/2",
                "campoSezione @ scenaCreaClasse/3", "campoOrdinamento @ scenaCreaClasse/4", "contentStudentiNuovaClasse @ scenaCreaClasse/5/0/0/0",
                "confermaClasseButton @ scenaCreaClasse/6", "confermaSquadreButton @ scenaCreaSquadre/3",
                "primariaButton.name = Primaria", "secondariaButton.name = Secondaria",
                "campoSesso.options = -|Maschio|Femmina", "campoAnno.options = -|I|II|III|IV|V", "campoOrdinamento.options = -|Primaria|Secondaria",
                "campoDataDiNascita.characterLimit = 10", "pannelloStudentiButton.interactable = false",
                "scenaTools.active = false", "scenaSfide.active = false", "scenaCreaModificaStudente.active = false",
                "scenaCreaClasse.active = false", "scenaCreaSquadre.active = false", "popUpEliminazioneRimozione.active = false",
                "popUpStudenteSelezionato.active = false", "popUpClasseSelezionata.active = false", "popUpProfilo.active = false",
                "popUpOrdina.active = false", "caricamentoEDUard.active = false", "indietroButton.active = false",
                "assegnazioneCasualeButton.active = false", "Primaria.active = false", "Secondaria.active = false",
                "pannelloStudentiButton.anim AnimazioneBottoniPannello = 0.3",
                "PrefabStudente/2:Image.enabled = false", "PrefabClasse/2:Image.enabled = false",
                "PrefabStudente.prefab = true", "PrefabStudenteSquadra.prefab = true", "PrefabClasse.prefab = true"),
            new SceneSpec("DisciplineScolasticheSfida", typeof(GestoreDisciplineScolasticheSfida)),
            new SceneSpec("SchedeDidatticheSfida", typeof(GestoreSchedeDidatticheSfida)),
            new SceneSpec("SchedaSfida", typeof(GestoreSchedaSfide)),
            new SceneSpec("DisciplineScolastiche", null),
            new SceneSpec("AbilitàStrumentali", null),
            new SceneSpec("MappeConcettuali", null),
            new SceneSpec("CodiciQR", null),
            new SceneSpec("ValutazioneStileApprendimento", null));
    }
}
