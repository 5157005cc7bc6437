/*
 * Tests a student's learning-style questionnaire and the teaching material built from its result.
 * The tests either answer the forty questions through the UI and read the saved result straight
 * from the server with Saved, or seed a result by posting it. Values travel as strings holding
 * percentages times one hundred, so 27,45% is stored as 2745, and the screen shows them with a
 * decimal comma.
 */
using System.Text.Json;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

public class ValutazioneStileApprendimentoTests
{
    private const string Url = "https://apps.scuola.example/ted/eduard/questionario";

    private static void OpenForANewStudent()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        Do("click contentStudenti/#0", "click valutaStileDiApprendimentoButton");
    }

    private static string StudentId => GestoreInterfaccia.listaStudenti.Single().Id;

    /// <summary>
    /// Assert.Single also fails when the server holds more than one result for the student.
    /// </summary>
    private static JsonElement Saved() => Assert.Single(JsonSerializer.Deserialize<JsonElement[]>(Server.Send(HttpMethod.Get, Url + "/" + StudentId)));

    /// <summary>Answers the 40 questions, question n (from 1) with the alternative answer(n).</summary>
    private static void Answer(Func<int, int> answer)
    {
        // The answer buttons are the children of ScenaMostraDomande/2, chosen by answer(n) for
        // each question n from 1 to 40.
        for (int n = 1; n <= 40; n++) Do("click ScenaMostraDomande/2/" + answer(n), "click avantiDomandaButton");
    }

    [Fact]
    public void TheQuestionnaireIsAnsweredScoredSavedAndRepeated()
    {
        OpenForANewStudent();
        Assert.Contains("\"Luca Bianchi / non ha ancora svolto / il questionario\"", ScreenText);
        // Going on without an answer shows a toast and stays on question 1.
        Do("click svolgiQuestionario", "click avantiDomandaButton");
        Assert.Equal("Per proseguire è necessario scegliere una tra le alternative proposte", Engine.Toast);
        Assert.Contains("ScenaMostraDomande/0 \"Domanda 1/40\"", ScreenText);

        // (n - 1) % 4 cycles through 0, 1, 2, 3, so each answer place gets ten of the forty
        // questions.
        Answer(n => (n - 1) % 4);
        Assert.Contains("testoPercentualiValutazione \"Area A: / Visivo verbale: 27,45% / Visivo non verbale: 23,53% / Uditivo: 29,41% / "
            + "Cinestetico: 19,61% /  / Area B: / Analitico: 57,69% / Globale: 42,31% /  / Area C: / Individuale: 47,83% / Di gruppo: 52,17%\"", ScreenText);
        JsonElement first = Saved();
        Assert.Equal("2745", first.GetProperty("stile_visivo_verbale").GetString());
        // area_a holds the area's total of 51. Visivo verbale at 27,45% is 14 of those 51, which
        // is stored as 2745.
        Assert.Equal("51", first.GetProperty("area_a").GetString());

        Do("click svolgiQuestionario");
        // Repeating the questionnaire with place 3 everywhere keeps the saved id and overwrites
        // the values, giving 25,00% and 50,00%.
        Answer(n => 3);
        Assert.Contains("Visivo verbale: 25,00%", ScreenText);
        Assert.Contains("Di gruppo: 50,00%", ScreenText);
        JsonElement repeated = Saved();
        Assert.Equal(first.GetProperty("id").GetString(), repeated.GetProperty("id").GetString());
        Assert.Equal("2500", repeated.GetProperty("stile_visivo_verbale").GetString());
    }

    [Fact]
    public void TeachingMaterialComesFromTheAiProxyWithTheAccountsPin()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // Posting a result straight to the server lets the screen show it without answering; 4000
        // appears as 40,00%.
        Server.Send(HttpMethod.Post, Url, new
        {
            user_id = StudentId, stile_visivo_verbale = "4000", stile_visivo_non_verbale = "2000", stile_uditivo = "2000", stile_cinestetico = "2000",
            stile_analitico = "5000", stile_globale = "5000", stile_individuale = "3000", stile_di_gruppo = "7000", area_a = "50", area_b = "20", area_c = "20",
        });
        Do("click contentStudenti/#0", "click valutaStileDiApprendimentoButton");
        Assert.Contains("Area A: / Visivo verbale: 40,00%", ScreenText);

        Do("click generaMaterialeDidattico", "click generaRichiestaChatGPTButton");
        // Asking without a topic is stopped with a toast.
        Assert.Equal("Inserisci l'argomento per generare il materiale didattico", Engine.Toast);
        Do("pick dropdownMateria Scienze", "pick dropdownDifficolta Difficile", "type inputfieldArgomento Il ciclo dell'acqua",
            "click generaRichiestaChatGPTButton", "type PopUpPin/1 1111", "click PopUpPin/2");
        // A rejected PIN leaves the popup and its confirm button in place. The second PIN goes
        // through, and the popup closes.
        Assert.Equal("PIN non valido.", Engine.Toast);
        Assert.Contains("PopUpPin/2 [button]", ScreenText);
        Do("type PopUpPin/1 4321", "click PopUpPin/2");
        // The generated text begins with the topic, subject and difficulty chosen.
        Assert.Contains("testoMaterialeDidattico \"Il ciclo dell'acqua (Scienze, livello difficile)", ScreenText);
        // the prompt carries the top style of each area (both, on a tie), and the answer's study tips follow them
        Assert.Contains("Rileggi il testo e scrivi un breve riassunto con parole tue; procedi un punto alla volta, nell'ordine del testo; "
            + "parti dal quadro d'insieme e poi torna sui dettagli; confrontati con i compagni", ScreenText);
        Assert.DoesNotContain("PopUpPin", ScreenText);
    }

    [Fact]
    public void AResultThatCannotBeLoadedOffersARetry()
    {
        SignedIn();
        AddStudent("Luca", "Bianchi", "Maschio", "10032016");
        // Deleting the student on the server makes loading the result fail. The retry fails again
        // and shows the toast a second time, leaving the retry button available.
        Server.Send(HttpMethod.Delete, "https://apps.school-app.example/ted/user/" + StudentId);
        Do("click contentStudenti/#0", "click valutaStileDiApprendimentoButton");
        Assert.Equal("Impossibile caricare il questionario", Engine.Toast);
        Assert.Contains("svolgiQuestionario [button, not interactable]", ScreenText);
        Do("click PopUpRiprova/2");
        Assert.Equal(2, Engine.Toasts.Count(t => t == "Impossibile caricare il questionario"));
        Assert.Contains("PopUpRiprova/2 [button]", ScreenText);
    }

    [Fact]
    public void TheAiClientSendsNothingWithoutASignIn()
    {
        NewDevice();
        // Without a sign-in, the client returns no text and an error asking to sign in again, as a
        // tuple rather than an exception.
        var (text, error) = AIProxyClient.GeneraMaterialeAsync("Scrivi un testo", "4321").Result;
        Assert.Null(text);
        Assert.Equal("Accedi di nuovo per utilizzare la generazione AI.", error);
    }
}
