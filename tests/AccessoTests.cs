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
        Do("click buttonAccedi");
        Assert.Equal("Compila il campo email", Engine.Toast);
        Do("type emailSignIn anna@scuola", "click buttonAccedi");
        Assert.Equal("Email non valida", Engine.Toast);
        Do("type emailSignIn " + mail, "click buttonAccedi");
        Assert.Equal("Compila il campo password", Engine.Toast);
        SignIn("nessuno@scuola.example");
        Assert.Equal("Questo account non esiste", Engine.Toast);
        SignIn(mail, "sbagliata");
        Assert.Equal("Password errata", Engine.Toast);
        SignIn(Register(expires: DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
        Assert.Equal("La tua licenza è scaduta, è necessario rinnovarla", Engine.Toast);
        Assert.Equal("Accesso", Engine.SceneName);

        SignIn(mail);
        Assert.Equal("Interfaccia", Engine.SceneName);
        NewDevice();
        Launch();
        SignIn(mail);
        Assert.Equal("Le credenziali che hai inserito sono collegate ad un altro dispositivo", Engine.Toast);
        Assert.Equal("Accesso", Engine.SceneName);
    }

    [Fact]
    public void SignInOpensTheRegisterWithTheTeachersName()
    {
        string mail = Register("Maria", "Bruni");
        NewDevice();
        Launch();
        Do("type emailSignIn " + mail, "type passwordSignIn " + Password);
        Assert.Contains("passwordSignIn [input] ********", ScreenText);
        Do("click occhioPasswordSignIn");
        Assert.Contains("passwordSignIn [input] \"segreta1\"", ScreenText);
        Do("click occhioPasswordSignIn", "toggle toggleMemorizzaCredenziali on", "click buttonAccedi");

        Assert.Equal("Interfaccia", Engine.SceneName);
        Assert.Contains("infoProfilo/0/0 \"MB\"", ScreenText);
        Assert.Contains("\"Maria Bruni\"", ScreenText);
        Assert.Contains("\"" + mail + "\"", ScreenText);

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
        NewDevice(RuntimePlatform.IPhonePlayer);
        Launch();
        Assert.IsType<GestoreAccessoIOS>(Engine.Manager);
        SignIn(mail, "sbagliata");
        Assert.Equal("Password errata", Engine.Toast);
        SignIn(mail);
        Assert.Equal("Interfaccia", Engine.SceneName);
        Assert.Contains("\"Paolo Conti\"", ScreenText);
    }
}
