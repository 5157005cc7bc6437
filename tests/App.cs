// Runs the app as the start does (scene table, engine stand-in, typed commands) against the
// local server, with a device and PlayerPrefs file of the test's own.
using System.Net;
using System.Net.Http.Json;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class App
{
    private static readonly HttpClient http = new HttpClient();
    private static int accounts;

    public const string Password = "segreta1";

    /// <summary>Registers a new account on the local server and returns its mail.</summary>
    public static string Register(string firstName = "Anna", string lastName = "Rossi", int? maxStudents = null,
        string expires = null)
    {
        string mail = $"t{Environment.ProcessId}x{++accounts}x{DateTime.UtcNow.Ticks}@scuola.example";
        HttpResponseMessage r = http.PostAsJsonAsync("https://apps.telridor.example/_register",
            new { mail, password = Password, firstName, lastName, pin = "4321", maxStudents,
                expires = expires ?? DateTime.Today.AddYears(1).ToString("yyyy-MM-dd") }).Result;
        Assert.True(r.IsSuccessStatusCode, r.ToString());
        return mail;
    }

    /// <summary>A new device: its own id and PlayerPrefs, and the platform given.</summary>
    public static void NewDevice(RuntimePlatform platform = RuntimePlatform.Android)
    {
        Device.Id = Guid.NewGuid().ToString();
        Device.PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Device.Id + ".json");
        Device.Platform = platform;
    }

    /// <summary>Starts the app at its first scene, as the start does.</summary>
    public static void Launch()
    {
        Scenes.Register();
        Engine.Start("Accesso");
        Engine.Run(Commands.Settle);
    }

    public static string Do(params string[] commands)
    {
        string output = "";
        foreach (string c in commands) output += Commands.Execute(c);
        return output;
    }

    public static string ScreenText => Show.Screen();

    /// <summary>A new account signed in on a new device: the app shows Interfaccia.</summary>
    public static string SignedIn(string firstName = "Anna", string lastName = "Rossi")
    {
        string mail = Register(firstName, lastName);
        NewDevice();
        Launch();
        SignIn(mail);
        Assert.Equal("Interfaccia", Engine.SceneName);
        return mail;
    }

    public static void SignIn(string mail, string password = Password) =>
        Do("type emailSignIn " + mail, "type passwordSignIn " + password, "click buttonAccedi");

    public static void AddStudent(string name, string surname, string sex, string birth) =>
        Do("click nuovoStudenteButton", "type campoNome " + name, "type campoCognome " + surname,
            "pick campoSesso " + sex, "type campoDataDiNascita " + birth, "click confermaCreaModificaStudenteButton");

    public static HttpStatusCode Get(string url, string token)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        request.Headers.TryAddWithoutValidation("authorization", token);
        return http.Send(request).StatusCode;
    }

    /// <summary>The sessions of a game that the server stored for the signed-in operator, with
    /// their rows (a call of the server's own).</summary>
    public static string StoredSessions(string game) => Server.Send(HttpMethod.Get, "https://apps.example/ted/edu/" + game + "/esercizio");

    /// <summary>A new account with one student, at that student's school subjects.</summary>
    public static void AtSubjects()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/2");
        Assert.Equal("DisciplineScolastiche", Engine.SceneName);
    }

    /// <summary>A new account with one student, at the training tools hub (AbilitàStrumentali).</summary>
    public static void AtTrainingTools()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        Do("click contentStudenti/#0", "click popUpStudenteSelezionato/3");
        Assert.Equal("AbilitàStrumentali", Engine.SceneName);
    }
}

public static class Server
{
    private static readonly HttpClient http = new HttpClient();

    /// <summary>Sends a call to the local server with the app's authorization header (and a JSON
    /// body if given); returns the answer's text.</summary>
    public static string Send(HttpMethod method, string url, object body = null)
    {
        var request = new HttpRequestMessage(method, url);
        request.Headers.TryAddWithoutValidation("authorization", PlayerPrefs.GetString("token"));
        if (body != null) request.Content = JsonContent.Create(body);
        return http.Send(request).Content.ReadAsStringAsync().Result;
    }
}
