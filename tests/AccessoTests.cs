/*
 * Tests of the sign-in scene "Accesso", driven through the App helpers. Each test registers an
 * account on the local server, gives the app a fresh device with NewDevice, starts it with Launch,
 * then types and clicks by object name and checks the toast, the scene name or the screen text.
 * NewDevice must come before Launch so that the app starts with a new device id and a prefs file
 * of its own. A second NewDevice and Launch plays another phone signing in with the same account.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

public class AccessoTests
{
    [Fact]
    public void SignInRefusalsShowTheirToasts()
    {
        string mail = Register();
        NewDevice();
        Launch();
        // Both fields are still empty, so the email check is the one that answers first.
        Do("click buttonAccedi");
        Assert.Equal("Compila il campo email", Engine.Toast);
        // The app refuses this address as malformed, which is a different toast from an unknown
        // account.
        Do("type emailSignIn anna@scuola", "click buttonAccedi");
        Assert.Equal("Email non valida", Engine.Toast);
        // With a valid mail but no password typed, the password toast shows, so the checks run
        // email first, then password.
        Do("type emailSignIn " + mail, "click buttonAccedi");
        Assert.Equal("Compila il campo password", Engine.Toast);
        SignIn("nessuno@scuola.example");
        Assert.Equal("Questo account non esiste", Engine.Toast);
        SignIn(mail, "sbagliata");
        Assert.Equal("Password errata", Engine.Toast);
        // A second account whose expiry date is yesterday, passed to the server as yyyy-MM-dd.
        SignIn(Register(expires: DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
        Assert.Equal("La tua licenza è scaduta, è necessario rinnovarla", Engine.Toast);
        // None of the refusals leaves the sign-in scene.
        Assert.Equal("Accesso", Engine.SceneName);

        // The first account still signs in after all the refusals, and this ties the account to
        // the current device.
        SignIn(mail);
        Assert.Equal("Interfaccia", Engine.SceneName);
        NewDevice();
        Launch();
        SignIn(mail);
        // Same account, new device: the sign-in is refused because the account is bound to the
        // first device.
        Assert.Equal("Le credenziali che hai inserito sono collegate ad un altro dispositivo", Engine.Toast);
        Assert.Equal("Accesso", Engine.SceneName);
    }

    [Fact]
    public void APasswordResetIsAskedFromTheLoginPage()
    {
        string mail = Register();
        NewDevice();
        Launch();
        Do("click buttonPasswordDimenticata", "type emailRichiediReset x@y", "click buttonInviaRichiestaReset");
        Assert.Equal("Email non valida", Engine.Toast);
        // While the reset request page is shown, the sign-in button is not on screen.
        Assert.DoesNotContain("buttonAccedi", ScreenText);
        Do("type emailRichiediReset nessuno@scuola.example", "click buttonInviaRichiestaReset");
        Assert.Equal("Questo account non esiste", Engine.Toast);
        Do("click buttonIndietroRichiediReset");
        Assert.Contains("buttonAccedi [button]", ScreenText);
        Do("click buttonPasswordDimenticata", "type emailRichiediReset " + mail, "click buttonInviaRichiestaReset");
        Assert.Contains("paginaResetCompletato/0 \"Abbiamo inviato una email per il reset della password all'indirizzo: / " + mail + "\"", ScreenText);
    }

    [Fact]
    public void SignInOpensTheRegisterWithTheTeachersName()
    {
        string mail = Register("Maria", "Bruni");
        NewDevice();
        Launch();
        Do("type emailSignIn " + mail, "type passwordSignIn " + Password);
        // Until the eye button is clicked, the password field shows only asterisks.
        Assert.Contains("passwordSignIn [input] ********", ScreenText);
        Do("click occhioPasswordSignIn");
        Assert.Contains("passwordSignIn [input] \"segreta1\"", ScreenText);
        // The second eye click hides the password again, and the toggle asks the app to store the
        // credentials.
        Do("click occhioPasswordSignIn", "toggle toggleMemorizzaCredenziali on", "click buttonAccedi");

        Assert.Equal("Interfaccia", Engine.SceneName);
        // The profile badge is built from the initials of the first and last name.
        Assert.Contains("infoProfilo/0/0 \"MB\"", ScreenText);
        Assert.Contains("\"Maria Bruni\"", ScreenText);
        Assert.Contains("\"" + mail + "\"", ScreenText);

        // Launch without NewDevice reuses the same prefs file, so the stored mail and the toggle
        // come back. Since Accedi alone then signs in, the password is restored as well.
        Launch();
        Assert.Contains("emailSignIn [input] \"" + mail + "\"", ScreenText);
        Assert.Contains("toggleMemorizzaCredenziali [toggle on]", ScreenText);
        Do("click buttonAccedi");
        Assert.Equal("Interfaccia", Engine.SceneName);
    }

    [Fact]
    public void TheIosBuildSignsInToo()
    {
        string mail = Register("Paolo", "Conti");
        // On this platform the sign-in scene uses GestoreAccessoIOS as its manager, as the next
        // assert checks.
        NewDevice(RuntimePlatform.IPhonePlayer);
        Launch();
        Assert.IsType<GestoreAccessoIOS>(Engine.Manager);
        Do("click buttonPasswordDimenticata");
        Assert.DoesNotContain("buttonAccedi", ScreenText);
        Do("click buttonIndietroRichiediReset");
        Assert.Contains("buttonAccedi [button]", ScreenText);
        SignIn(mail, "sbagliata");
        Assert.Equal("Password errata", Engine.Toast);
        SignIn(mail);
        Assert.Equal("Interfaccia", Engine.SceneName);
        Assert.Contains("\"Paolo Conti\"", ScreenText);
    }
}
