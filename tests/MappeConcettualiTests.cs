/*
 * End-to-end tests for the concept-map feature, built on App's static helpers: Do runs scripted UI
 * steps, ScreenText and Engine expose what the app shows, and Server reaches the backend. Most
 * tests seed maps straight through the API with SaveMap, drive the editor or the list screens, and
 * then check three things: the scene objects reached through At or Gestore, the screen text, and
 * what the server stores, read back with Maps. Every test starts with SignedIn, because SaveMap
 * and Maps both read the idUtente kept in PlayerPrefs. The assertions show the map text format: a
 * title, a flag, an orientation, a STILE block with sheet, node style and colour, a NODI block of
 * x|y|colour|text|width|height entries each ended by ';', and a COLLEGAMENTI block of
 * from|to|label entries that use node indices.
 */
using System.Net.Http.Json;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static App;

public class MappeConcettualiTests
{
    /// <summary>
    /// Seed map with two nodes linked by "scorre". The first entry, 0|1300|FFFFFF|Nilo|400|300, is
    /// a node at 0,1300 with colour FFFFFF, text Nilo and size 400 by 300. The link 0|1 joins node
    /// 0 to node 1. Test three rebuilds this text through the editor, except that Faraone keeps the
    /// default width of 400.
    /// </summary>
    private const string Egizi = "Egizi\nNo\nVerticale\nSTILE\nFoglio1\nNodo1\n246EB9\nNODI\n0|1300|FFFFFF|Nilo|400|300;600|800|FF9203|Faraone|500|300;\nCOLLEGAMENTI\n0|1|scorre;";

    /// <summary>
    /// The cast holds only while the concept-map manager is Engine's current manager, so use this
    /// only after the editor or the list screen has been entered.
    /// </summary>
    private static GestoreMappeConcettuali Gestore => (GestoreMappeConcettuali)Engine.Manager;

    /// <summary>
    /// Writes a map to the server without going through the UI. The map is owned by the signed-in
    /// user through terapista, so call SignedIn first.
    /// </summary>
    private static void SaveMap(string scuola, string materia, string titolo, string mappa) =>
        Server.Send(HttpMethod.Post, "https://api.example/ted/mappa/new",
            new { scuola, materia, titolo, mappa, terapista = PlayerPrefs.GetString("idUtente") });

    /// <summary>
    /// Returns the signed-in user's maps for one school and subject, as a JSON array of stored
    /// records that have titolo, mappa and id properties.
    /// </summary>
    private static JsonElement[] Maps(string scuola, string materia) => JsonSerializer.Deserialize<JsonElement[]>(
        Server.Send(HttpMethod.Get, $"https://api.example/ted/mappa/{PlayerPrefs.GetString("idUtente")}/{scuola}/{materia}"));

    /// <summary>
    /// Uses the same path syntax as Do steps, where a "#n" segment picks a child by its index.
    /// </summary>
    private static Transform At(string path) => Engine.Resolve(path, false);

    /// <summary>A new map of the given topic, subject and orientation, in the editor's node-making mode.</summary>
    private static void NewMapMakingNodes(string topic, string materia, string orientamento)
    {
        // The second test shows that this sequence, with ButtonToolsNodo clicked twice, leaves the
        // editor prompting for a tap to place each node. The school is never picked, so later Maps
        // calls use Primaria.
        Do("click pannelloToolsButton", "click mappeConcettualiButton", "click ButtonCreaMappa", "type argomentoMappa " + topic,
            "pick dropdownMateriaCrea " + materia, "click buttonAvanti", "pick dropdownOrientamento " + orientamento, "click ButtonInizia",
            "click MenuElementi", "click ButtonToolsNodo", "click ButtonToolsNodo");
    }

    [Fact]
    public void SavedMapsAreListedBySchoolAndSubjectAndDeleted()
    {
        SignedIn();
        SaveMap("Primaria", "Storia", "Egizi", Egizi);
        SaveMap("Primaria", "Storia", "Romani", Egizi);
        SaveMap("Secondaria", "Arte", "Rinascimento", Egizi);
        Do("click pannelloToolsButton", "click mappeConcettualiButton");
        // Before a subject is picked, none of the seeded maps is listed.
        Assert.DoesNotContain("Egizi", ScreenText);
        Do("pick dropdownMateriaMenu Storia");
        Assert.Contains("\"Egizi\"", ScreenText);
        Assert.Contains("\"Romani\"", ScreenText);
        // Rinascimento is listed and the Primaria maps are gone once the school changes, so the
        // list follows the school dropdown.
        Do("pick dropdownScuolaMenu Secondaria");
        Assert.Contains("\"Rinascimento\"", ScreenText);
        Assert.DoesNotContain("Romani", ScreenText);

        // Egizi was seeded first, so it is item #0 once Primaria and Storia are chosen again.
        Do("pick dropdownScuolaMenu Primaria", "pick dropdownMateriaMenu Storia", "click LeMieMappeTransform/#0");
        Assert.Contains("argomentoMappaSelezionata \"Egizi\"", ScreenText);
        Do("click eliminaMappaSelezionata");
        Assert.Contains("Sei sicuro di voler eliminare la mappa / Egizi?", ScreenText);
        // Button 2 of the popup confirms the deletion. The check on Maps that follows proves the
        // map was removed on the server, not only from the list.
        Do("click PopUpOperazioneMappa/2");
        Assert.DoesNotContain("Egizi", ScreenText);
        Assert.Equal(new[] { "Romani" }, Maps("Primaria", "Storia").Select(m => m.GetProperty("titolo").GetString()));
    }

    [Fact]
    public void ANewMapGetsSuggestionsAndItsNodesAndLinksAreMadeMovedResizedColouredAndDeleted()
    {
        SignedIn();
        // "Nilo" has four characters, one fewer than the five the topic needs, so Avanti is
        // refused with the toast below.
        Do("click pannelloToolsButton", "click mappeConcettualiButton", "click ButtonCreaMappa", "type argomentoMappa Nilo", "click buttonAvanti");
        Assert.Equal("Per proseguire, inserisci almeno 5 caratteri che descrivano l'argomento", Engine.Toast);
        Do("type argomentoMappa Gli Egizi", "pick dropdownMateriaCrea Storia", "click buttonAvanti", "pick dropdownOrientamento Verticale",
            "pick dropdownColoreCollegamenti Rosso", "click ButtonInizia");
        // The suggestions panel lists the typed topic, the word Egizi and the chosen subject.
        Assert.Contains("PannelloAI/1/0 \"Suggerimenti / - Gli Egizi / - Egizi / - Storia\"", ScreenText);

        Do("click MenuElementi", "click ButtonToolsNodo", "click ButtonToolsNodo");
        Assert.Contains("\"Tocca lo schermo per creare un nodo\"", ScreenText);
        // Each tap on the sheet places one node. MenuElementi then leaves node-making mode, so the
        // next taps select nodes instead of creating more.
        Do("tap 0,1300", "tap 600,1300", "tap 0,800", "click MenuElementi");
        Assert.Equal(3, At("ListaNodiTransform").childCount);

        // the first node: selected (it comes last), text, colour, moved, resized
        Do("tap ListaNodiTransform/#0", "click ListaNodiTransform/#2/2", "type ListaNodiTransform/#2/0 Nilo",
            "click ListaNodiTransform/#2/3", "click ListaNodiTransform/#2/4/1");
        Assert.Contains("[input] \"Nilo\"", ScreenText);
        // The colour picked is the orange stored as FF9203 in the map text.
        Assert.Equal((Color)new Color32(255, 146, 3, 255), At("ListaNodiTransform/#2/0").GetComponent<Image>().color);
        Do("drag ListaNodiTransform/#2 0,1000");
        Assert.True(Vector2.Distance(new Vector2(-200, 1150), At("ListaNodiTransform/#2").position) < 0.5f);
        // Dragging handle 6 sets the node's opposite corner: from (-200,1150) to (400,750) the
        // size becomes 400+200 = 600 wide and 1150-750 = 400 high.
        Do("drag ListaNodiTransform/#2/6 400,750");
        Assert.True(Vector2.Distance(new Vector2(600, 400), ((RectTransform)At("ListaNodiTransform/#2")).sizeDelta) < 0.5f);

        // a link between the other two, in the style's colour, and its label
        Do("click ButtonToolsCollegamento", "click ButtonToolsNodo", "tap ListaNodiTransform/#0", "tap ListaNodiTransform/#1");
        Collegamento link = Assert.Single(Gestore.ListaCollegamenti);
        // The line takes the Rosso chosen in dropdownColoreCollegamenti when the map was created,
        // not the node colour.
        Assert.Equal((Color)new Color32(239, 35, 60, 255), link.gameObjectCollegamento.GetComponent<LineRenderer>().startColor);
        // ButtonModificaTestoCollegamenti switches taps to choosing a link by its two nodes. The
        // label field then appears as child 0 of the link's entry in ListaCollegamentiTransform.
        Do("click MenuElementi", "click ButtonToolsCollegamento", "click ButtonModificaTestoCollegamenti",
            "tap ListaNodiTransform/#0", "tap ListaNodiTransform/#1", "type ListaCollegamentiTransform/#0/0 scorre");
        Assert.Contains("[input] \"scorre\"", ScreenText);

        // deleting a node takes its links with it
        Do("click MenuElementi", "click ButtonToolsNodo", "click ButtonToolsCollegamento", "tap ListaNodiTransform/#0");
        // Node #0 was one end of the only link, so deleting it must also remove the link from
        // ListaCollegamenti and its label from the screen.
        Assert.Equal(2, At("ListaNodiTransform").childCount);
        Assert.Empty(Gestore.ListaCollegamenti);
        Assert.DoesNotContain("scorre", ScreenText);

        // pan (a drag on the sheet) and zoom (the wheel)
        Do("drag -800,700 -800,1000", "scroll -0.3");
        // The drag pans the camera, which is only checked against a range. The scroll of -0.3 must
        // leave the orthographic size at 997, to two decimal places.
        Assert.InRange(Gestore.MainCamera.transform.position.y, -1036f, 1200f);
        Assert.Equal(997f, Gestore.MainCamera.orthographicSize, 2);
    }

    [Fact]
    public void ANewMapIsCreatedReopenedWithItsNodesAndLinksAndOverwritten()
    {
        SignedIn();
        NewMapMakingNodes("Egizi", "Storia", "Verticale");
        // Selecting a node moves it to the end of the list. After Nilo is edited, #0 is the second
        // node, which becomes Faraone and is recoloured. The link then goes from Nilo (#0) to
        // Faraone (#1), and PopUpMenu/1 saves.
        Do("tap 0,1300", "tap 600,800", "click MenuElementi",
            "tap ListaNodiTransform/#0", "click ListaNodiTransform/#1/2", "type ListaNodiTransform/#1/0 Nilo",
            "tap ListaNodiTransform/#0", "click ListaNodiTransform/#1/2", "type ListaNodiTransform/#1/0 Faraone", "click ListaNodiTransform/#1/3",
            "click ListaNodiTransform/#1/4/1",
            "click ButtonToolsCollegamento", "click ButtonToolsNodo", "tap ListaNodiTransform/#0", "tap ListaNodiTransform/#1",
            "click MenuElementi", "click ButtonToolsCollegamento", "click ButtonModificaTestoCollegamenti",
            "tap ListaNodiTransform/#0", "tap ListaNodiTransform/#1", "type ListaCollegamentiTransform/#0/0 scorre",
            "click buttonStampa", "click PopUpMenu/1");
        JsonElement saved = Assert.Single(Maps("Primaria", "Storia"));
        // Nodes are saved in the list's child order, with links given as indices into it. This
        // matches the Egizi seed apart from Faraone's default width.
        Assert.Equal("Egizi\nNo\nVerticale\nSTILE\nFoglio1\nNodo1\n246EB9\nNODI\n0|1300|FFFFFF|Nilo|400|300;600|800|FF9203|Faraone|400|300;\nCOLLEGAMENTI\n0|1|scorre;",
            saved.GetProperty("mappa").GetString());

        // Escape leaves the editor for the map list, where the subject has to be picked again.
        Do("key Escape", "pick dropdownMateriaMenu Storia", "click LeMieMappeTransform/#0", "click apriMappaSelezionata");
        Assert.Contains("[input] \"Nilo\"", ScreenText);
        Assert.Contains("[input] \"Faraone\"", ScreenText);
        Assert.Contains("[input] \"scorre\"", ScreenText);
        Assert.Equal(new Vector3(-200, 1450), At("ListaNodiTransform/#0").position);
        Assert.Single(Gestore.ListaCollegamenti);

        Do("tap ListaNodiTransform/#0", "click ListaNodiTransform/#1/2", "type ListaNodiTransform/#1/0 Il Nilo", "click buttonStampa", "click PopUpMenu/1");
        JsonElement overwritten = Assert.Single(Maps("Primaria", "Storia"));
        // The same id proves that saving a reopened map overwrites the record instead of adding a
        // new one.
        Assert.Equal(saved.GetProperty("id").GetString(), overwritten.GetProperty("id").GetString());
        // Selecting Nilo moved it last, so it is now saved second and the link is written 1|0.
        // Both index and order follow the current child order.
        Assert.EndsWith("NODI\n600|800|FF9203|Faraone|400|300;0|1300|FFFFFF|Il Nilo|400|300;\nCOLLEGAMENTI\n1|0|scorre;", overwritten.GetProperty("mappa").GetString());

        // the map's separators typed in a label or a node are left out, so the map opens again
        Do("tap ListaNodiTransform/#1", "click ListaNodiTransform/#1/2", "type ListaNodiTransform/#1/0 Il;Nilo|",
            "click MenuElementi", "click ButtonToolsCollegamento", "click ButtonModificaTestoCollegamenti",
            "tap ListaNodiTransform/#0", "tap ListaNodiTransform/#1", "type ListaCollegamentiTransform/#0/0 scorre;verso|",
            "click buttonStampa", "click PopUpMenu/1", "key Escape", "click LeMieMappeTransform/#0", "click apriMappaSelezionata");
        // The ';' and '|' separators are dropped, giving IlNilo and scorreverso, so the stored
        // text still splits into the right fields when opened again.
        Assert.EndsWith("|IlNilo|400|300;\nCOLLEGAMENTI\n1|0|scorreverso;", Assert.Single(Maps("Primaria", "Storia")).GetProperty("mappa").GetString());
        Assert.Contains("[input] \"scorreverso\"", ScreenText);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATitleWithQuotesIsSavedAndOverwritten()
    {
        SignedIn();
        // The quotes and colon in the topic must reach the server unchanged in titolo.
        NewMapMakingNodes("Nilo\"Sacro\": il fiume", "Storia", "Verticale");
        Do("tap 0,1300", "click MenuElementi", "click buttonStampa", "click PopUpMenu/1");
        Assert.Equal("Nilo\"Sacro\": il fiume", Assert.Single(Maps("Primaria", "Storia")).GetProperty("titolo").GetString());
        // With a single node, selecting it leaves it at #0.
        Do("tap ListaNodiTransform/#0", "click ListaNodiTransform/#0/2", "type ListaNodiTransform/#0/0 Nilo", "click buttonStampa", "click PopUpMenu/1");
        JsonElement overwritten = Assert.Single(Maps("Primaria", "Storia"));
        // Overwriting the map must keep the exact title as well as store the new node text.
        Assert.Equal("Nilo\"Sacro\": il fiume", overwritten.GetProperty("titolo").GetString());
        Assert.Contains("|Nilo|", overwritten.GetProperty("mappa").GetString());
    }

    [Fact]
    public void AMapIsPrintedAsAnImageAndTheAnsweredLinkIsOpenedButNotWithoutNodes()
    {
        SignedIn();
        NewMapMakingNodes("Mappa vuota", "Storia", "Verticale");
        // PopUpMenu/2 prints, and the wait gives the print step time to finish or refuse.
        Do("click MenuElementi", "click buttonStampa", "click PopUpMenu/2", "wait 2");
        Assert.Contains("PopUpNotifica/1 \"Crea almeno un nodo prima di stampare.\"", ScreenText);
        // Nothing may be opened when the map has no nodes.
        Assert.Empty(Engine.Opened);

        // closing the notice gives the sheet its panning back
        float y = Gestore.MainCamera.transform.position.y;
        // Panning is only checked by the camera's y changing after the notice is closed.
        Do("click PopUpNotifica/0/1", "drag -800,700 -800,1000");
        Assert.NotEqual(y, Gestore.MainCamera.transform.position.y);

        // The seeded map has nodes, so printing it must succeed.
        SaveMap("Primaria", "Storia", "Egizi", Egizi);
        Do("key Escape", "pick dropdownMateriaMenu Storia", "click LeMieMappeTransform/#0",
            "click apriMappaSelezionata", "click buttonStampa", "click PopUpMenu/2", "wait 2");
        // Exactly one URL is opened, and it points to the generated PDF.
        string url = Assert.Single(Engine.Opened);
        Assert.StartsWith("https://print.example/app/MappeConcettuali/pdf/", url);
        string pdf = new HttpClient().GetStringAsync(url).Result;
        // The raw PDF text is searched for the page image's width and height entries.
        Assert.Contains("/Width 1240 /Height 1754", pdf);
    }

    [Fact]
    public void MapsWithoutNodesOrWithNodesOfNoSizeAreOpened()
    {
        SignedIn();
        // Vuota has an empty NODI line. In Vecchia the node entries have only four fields, no
        // size, and the orientation is Orizzontale.
        SaveMap("Primaria", "Arte", "Vuota", "Vuota\nNo\nVerticale\nSTILE\nFoglio1\nNodo1\n246EB9\nNODI\n\nCOLLEGAMENTI\n");
        SaveMap("Primaria", "Arte", "Vecchia", "Vecchia\nNo\nOrizzontale\nSTILE\nFoglio2\nNodo2\n000000\nNODI\n500|800|FFFFFF|Nilo;\nCOLLEGAMENTI\n");
        // Vuota was seeded first, so it opens as item #0. It must open in the editor with no nodes
        // and no engine errors.
        Do("click pannelloToolsButton", "click mappeConcettualiButton", "click LeMieMappeTransform/#0", "click apriMappaSelezionata");
        Assert.Contains("buttonStampa [button]", ScreenText);
        Assert.Equal(0, At("ListaNodiTransform").childCount);
        Assert.Empty(Engine.Errors);

        Do("key Escape", "click LeMieMappeTransform/#1", "click apriMappaSelezionata");
        Assert.Contains("[input] \"Nilo\"", ScreenText);
        // A node saved without a size gets the default 400 by 300.
        Assert.Equal(new Vector2(400, 300), ((RectTransform)At("ListaNodiTransform/#0")).sizeDelta);
        // The Orizzontale orientation turns the A4 sheet 90 degrees about z.
        Assert.Equal(new Vector3(0, 0, 90), Gestore.FoglioA4.transform.eulerAngles);
        // saved again, it keeps its sheet style
        Do("click buttonStampa", "click PopUpMenu/1");
        Assert.Contains("\nSTILE\nFoglio2\n", Maps("Primaria", "Arte").Single(m => m.GetProperty("titolo").GetString() == "Vecchia").GetProperty("mappa").GetString());
    }

    [Fact]
    public void AMapOpensWithAToastWhenItsSuggestionsFail()
    {
        SignedIn();
        SaveMap("Primaria", "Arte", "Egizi", Egizi);
        Do("click pannelloToolsButton", "click mappeConcettualiButton", "click LeMieMappeTransform/#0");
        // Logging the token out on the server between choosing and opening the map makes the
        // suggestions request fail. The map must still open and show its nodes, with a network
        // error toast.
        new HttpClient().PostAsJsonAsync("https://apps.school-app.example/ted/session/logout", new { token = PlayerPrefs.GetString("token") }).Wait();
        Do("click apriMappaSelezionata");
        Assert.Equal("Errore di rete", Engine.Toast);
        Assert.Contains("[input] \"Faraone\"", ScreenText);
    }
}
