/*
 * Drives the teacher register through App's scripted commands against a server. Students and
 * classes are created, edited, sorted, filtered and deleted, then read again after a fresh Launch
 * and SignIn with the same mail, which shows they were stored remotely. Other tests start a team
 * challenge, sign out, and check with a direct HTTP request that the saved token is refused.
 * Another ends the session outside the app so its next request signs it out, and a theory checks
 * the scene each remaining navigation button loads. SignedIn returns the account's mail, which is
 * kept where a later re-login needs it.
 */
using System.Net;
using System.Net.Http.Json;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

public class InterfacciaTests
{
    [Fact]
    public void StudentsAreCreatedEditedSortedDeletedAndComeBackFromTheServer()
    {
        string mail = SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        AddStudent("Giulia", "Verdi", "Femmina", "05112015");
        Assert.Contains("\"Luca Bianchi\"", ScreenText);
        Assert.Contains("\"Sesso Femmina\"", ScreenText);

        // Changing only the first name shows the new full name in the list.
        Do("click contentStudenti/#0", "click modificaStudenteButton", "type campoNome Lucas", "click confermaCreaModificaStudenteButton");
        Assert.Contains("\"Lucas Bianchi\"", ScreenText);
        // Sort options 1 and 0 put the two students in opposite orders; only the relative position
        // of the names in the screen text is checked.
        Do("click ordinaButton", "click popUpOrdina/1/1");
        Assert.True(ScreenText.IndexOf("Lucas Bianchi") < ScreenText.IndexOf("Giulia Verdi"));
        Do("click ordinaButton", "click popUpOrdina/1/0");
        Assert.True(ScreenText.IndexOf("Giulia Verdi") < ScreenText.IndexOf("Lucas Bianchi"));
        AddStudent("Marco", "Neri", "Maschio", "01022017");
        Do("click ordinaButton", "click popUpOrdina/1/5");   // by age, the oldest first
        Assert.True(ScreenText.IndexOf("Giulia Verdi") < ScreenText.IndexOf("Lucas Bianchi"));
        Assert.True(ScreenText.IndexOf("Lucas Bianchi") < ScreenText.IndexOf("Marco Neri"));
        // After the age sort, row #2 is the youngest student, Marco Neri, so he is the one
        // deleted.
        Do("click contentStudenti/#2", "click eliminaStudenteButton", "click popUpEliminazioneRimozione/2");

        Do("click contentStudenti/#0");
        // With Marco gone, the first row is Giulia, so the second deletion removes her.
        Assert.Contains("popUpStudenteSelezionato/0 \"Giulia Verdi\"", ScreenText);
        Do("click eliminaStudenteButton", "click popUpEliminazioneRimozione/2");
        Assert.DoesNotContain("Giulia", ScreenText);

        // Relaunching and signing in again reloads the students, so the rename and both deletions
        // must have reached the server.
        Launch();
        SignIn(mail);
        Assert.Contains("\"Lucas Bianchi\"", ScreenText);
        Assert.DoesNotContain("Giulia", ScreenText);
    }

    [Fact]
    public void ClassesAreMadeFromStudentsWithoutAClassEditedFilteredAndDeleted()
    {
        string mail = SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        AddStudent("Giulia", "Verdi", "Femmina", "05112015");
        AddStudent("Marco", "Neri", "Maschio", "01022016");
        // New classes are made in the challenges panel. Selecting a single student must be
        // refused.
        Do("click pannelloSfideButton", "click \"Nuova classe\"", "type campoScuola Manzoni", "pick campoAnno III",
            "type campoSezione B", "pick campoOrdinamento Primaria", "click contentStudentiNuovaClasse/#0", "click confermaClasseButton");
        Assert.Equal("È necessario selezionare almeno due studenti", Engine.Toast);
        Do("click contentStudentiNuovaClasse/#1", "click confermaClasseButton");
        // The class label joins year and section, so III and B give IIIB.
        Assert.Contains("\"Classe IIIB\"", ScreenText);
        Assert.Contains("\"Studenti 2\"", ScreenText);

        Do("click contentClassi/#0", "click modificaClasseButton", "type campoSezione C", "click confermaClasseButton");
        Assert.Contains("\"Classe IIIC\"", ScreenText);
        // Two calls with Primaria hide and then show the Primaria class. After the relaunch, a
        // single call hides it again, so the filter starts with that level shown.
        Do("call ApplicaFiltro Primaria");
        Assert.DoesNotContain("Classe IIIC", ScreenText);
        Do("call ApplicaFiltro Primaria");
        Assert.Contains("\"Classe IIIC\"", ScreenText);
        Launch();
        SignIn(mail);
        Do("click pannelloSfideButton", "call ApplicaFiltro Primaria");
        Assert.DoesNotContain("Classe IIIC", ScreenText);
        Do("call ApplicaFiltro Primaria");

        // An edit left with the back button keeps the class's members.
        Do("click contentClassi/#0", "click modificaClasseButton", "click contentStudentiNuovaClasse/#0", "click indietroButton",
            "click pannelloStudentiButton", "click contentStudenti/#0", "click eliminaStudenteButton");
        // The warning that the class will be deleted too shows the student is still a member of
        // IIIC after the abandoned edit.
        Assert.Contains("Verrà eliminata anche la classe: IIIC", ScreenText);
        // Option 1 backs out of the deletion, so the student and the class both remain for the
        // class deletion that follows.
        Do("click popUpEliminazioneRimozione/1", "click pannelloSfideButton");

        Do("click contentClassi/#0", "click eliminaClasseButton", "click popUpEliminazioneRimozione/2");
        Assert.DoesNotContain("Classe IIIC", ScreenText);
        // Once the class is deleted, its former students, such as Giulia, are offered again for a
        // new class.
        Do("click \"Nuova classe\"");
        Assert.Contains("contentStudentiNuovaClasse", ScreenText);
        Assert.Contains("\"Giulia Verdi\"", ScreenText);
    }

    [Fact]
    public void TeamsStartAChallengeAndTheClassKeepsItsStudentsAfterIt()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        AddStudent("Giulia", "Verdi", "Femmina", "05112015");
        Do("click pannelloSfideButton", "click \"Nuova classe\"", "type campoScuola Manzoni", "pick campoAnno II",
            "type campoSezione A", "pick campoOrdinamento Secondaria", "click contentStudentiNuovaClasse/#0",
            "click contentStudentiNuovaClasse/#1", "click confermaClasseButton");
        // Confirming the teams with nobody placed is refused.
        Do("click contentClassi/#0", "click iniziaSfidaButton", "click confermaSquadreButton");
        Assert.Equal("Ogni squadra deve contenere almeno uno studente", Engine.Toast);
        // Puts one student in each team panel. The challenge scene then carries the class's
        // Secondaria level.
        Do("toggle pannelli/#3/1 on", "toggle pannelli/#4/2 on", "click confermaSquadreButton");
        Assert.Equal("DisciplineScolasticheSfida", Engine.SceneName);
        Assert.Equal("Secondaria", GestoreDisciplineScolasticheSfida.ordinamento);

        // Backing out and confirming the cancel popup returns to Interfaccia with the class
        // intact, so the challenge can start again.
        Do("click indietroButton", "click popUpAnnullaSfida/2");
        Assert.Equal("Interfaccia", Engine.SceneName);
        // Random assignment splits the two students one per team list.
        Do("click pannelloSfideButton", "click contentClassi/#0", "click iniziaSfidaButton", "click assegnazioneCasualeButton");
        Assert.Contains("\"Luca Bianchi\"", ScreenText);
        Assert.Equal(1, GestoreInterfaccia.listaStudentiSquadraRossa.Count);
        Assert.Equal(1, GestoreInterfaccia.listaStudentiSquadraAzzurra.Count);
        Do("click confermaSquadreButton");
        Assert.Equal("DisciplineScolasticheSfida", Engine.SceneName);
    }

    [Fact]
    public void SigningOutReturnsToAccessoAndTheServerDropsTheToken()
    {
        SignedIn();
        // Uses the token and user id saved in PlayerPrefs at sign-in for a direct request to the
        // server's user endpoint, which succeeds while signed in.
        string token = PlayerPrefs.GetString("token"), id = PlayerPrefs.GetString("idUtente");
        Assert.Equal(HttpStatusCode.OK, Get("https://apps.telridor.example/ted/user/" + id, token));
        Do("click infoProfilo", "click popUpProfilo/2");
        Assert.Equal("Accesso", Engine.SceneName);
        // After sign-out the same token gets 401, so the server no longer accepts it.
        Assert.Equal(HttpStatusCode.Unauthorized, Get("https://apps.telridor.example/ted/user/" + id, token));
    }

    [Fact]
    public void AnExpiredSessionSignsOut()
    {
        SignedIn();
        // Logs the token out directly, without the app knowing. Adding a student then makes the
        // app's next server request run into the ended session.
        new HttpClient().PostAsJsonAsync("https://apps.school-app.example/ted/session/logout", new { token = PlayerPrefs.GetString("token") }).Wait();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // Checks only the last toast, since other toasts may come before it.
        Assert.Equal("Sessione scaduta, Logout.", Engine.Toasts.Last());
        Assert.Equal("Accesso", Engine.SceneName);
    }

    [Theory]
    [InlineData("click pannelloToolsButton|click codiciQRButton", "CodiciQR")]
    [InlineData("click pannelloToolsButton|click mappeConcettualiButton", "MappeConcettuali")]
    [InlineData("click contentStudenti/#0|click popUpStudenteSelezionato/2", "DisciplineScolastiche")]
    [InlineData("click contentStudenti/#0|click popUpStudenteSelezionato/3", "AbilitàStrumentali")]
    [InlineData("click contentStudenti/#0|click valutaStileDiApprendimentoButton", "ValutazioneStileApprendimento")]
    public void EveryOtherScreenButtonLoadsItsScene(string clicks, string scene)
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // Each case is a |-separated click sequence. A student is added first so that
        // contentStudenti/#0 exists.
        Do(clicks.Split('|'));
        Assert.Equal(scene, Engine.SceneName);
    }
}
