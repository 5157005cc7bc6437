/*
 * Tests of the QR code tool. They create codes from a title, a YouTube link, a school and a
 * subject, and they read the preview back with ZXing from the texture pixels. They fetch the saved
 * codes from the server by the user id in PlayerPrefs. They filter the list by school and subject,
 * print a code and delete it. A second test checks that the title and the YouTube link are
 * required.
 */
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static App;

public class CodiciQRTests
{
    private const string Link = "https://www.youtube.com/watch?v=abc123";

    /// <summary>The text of the QR code that the preview shows, read back with ZXing.</summary>
    private static string ShownQr()
    {
        // The preview image of the tool's manager holds the generated code texture.
        Texture2D tex = ((GestoreCodiciQR)Engine.Manager).texture.sprite.texture;
        // The raw pixels come from the texture's non-public Pixels property, read by reflection.
        var pixels = (Color32[])typeof(Texture2D).GetProperty("Pixels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tex);
        var grey = new byte[pixels.Length];
        for (int y = 0; y < tex.height; y++)
            for (int x = 0; x < tex.width; x++) grey[(tex.height - 1 - y) * tex.width + x] = pixels[y * tex.width + x].g;
        var bitmap = new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(
            new ZXing.RGBLuminanceSource(grey, tex.width, tex.height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8)));
        // Null if no code is found in the image.
        return new ZXing.QrCode.QRCodeReader().decode(bitmap)?.Text;
    }

    private static string[] SavedTitles() => JsonSerializer.Deserialize<JsonElement[]>(
            Server.Send(HttpMethod.Get, "https://apps.example/ted/eduard_qr/" + PlayerPrefs.GetString("idUtente")))
        .Select(q => q.GetProperty("titolo").GetString()).ToArray();

    [Fact]
    public void CodesAreSavedListedBySchoolAndSubjectPreviewedPrintedAndDeleted()
    {
        SignedIn();
        Do("click pannelloToolsButton", "click codiciQRButton", "click ButtonNuovoCodiceQR", "type campoTitolo Il Nilo",
            "type campoLinkYoutube " + Link, "pick dropdownMateriaCrea Storia", "type campoDescrizione Un video sul Nilo.");
        // The preview already encodes the link before the code is saved.
        Assert.Equal(Link, ShownQr());
        Do("click ButtonSalva");
        Assert.Contains("\"Il tuo codice QR è stato salvato correttamente con il nome Il Nilo\"", ScreenText);
        Do("click PopUpNotifica/0/1", "click ButtonNuovoCodiceQR", "type campoTitolo Dante", "type campoLinkYoutube https://youtu.be/xyz",
            "pick dropdownScuolaCrea Secondaria", "pick dropdownMateriaCrea Italiano", "click ButtonSalva", "click PopUpNotifica/0/1");
        // The server returns the codes in the order they were saved.
        Assert.Equal(new[] { "Il Nilo", "Dante" }, SavedTitles());

        // The menu lists only the codes that match the chosen school and subject.
        Assert.DoesNotContain("Il Nilo", ScreenText);
        Do("pick dropdownMateriaMenu Storia");
        Assert.Contains("\"Il Nilo\"", ScreenText);
        Assert.DoesNotContain("Dante", ScreenText);
        Do("pick dropdownScuolaMenu Secondaria", "pick dropdownMateriaMenu Italiano");
        Assert.Contains("\"Dante\"", ScreenText);
        Assert.DoesNotContain("Il Nilo", ScreenText);

        Do("pick dropdownScuolaMenu Primaria", "pick dropdownMateriaMenu Storia", "click ContenitoreCodici/#0");
        Assert.Contains("AnteprimaTitolo \"Il Nilo\"", ScreenText);
        Assert.Contains("Descrizione1 \"Un video sul Nilo.\"", ScreenText);
        Assert.Equal(Link, ShownQr());
        Do("click ButtonStampa");
        // Printing opens an external address with the link URL-encoded and a size of 150.
        Assert.Equal("https://quickchart.io/qr?text=https%3A%2F%2Fwww.youtube.com%2Fwatch%3Fv%3Dabc123&size=150", Engine.Opened.Last());

        // The delete popup's confirm button is child 2.
        Do("click buttonEliminaCodice", "click PopUpEliminaCodice/2");
        Assert.Equal("Eliminazione avvenuta con successo", Engine.Toast);
        Assert.DoesNotContain("PrefabCodiceQR(Clone)", ScreenText);
        Assert.Equal(new[] { "Dante" }, SavedTitles());
    }

    [Fact]
    public void ACodeNeedsATitleAndAYouTubeLink()
    {
        SignedIn();
        Do("click pannelloToolsButton", "click codiciQRButton", "click ButtonNuovoCodiceQR", "type campoLinkYoutube " + Link, "click ButtonSalva");
        Assert.Contains("\"Controlla di aver inserito il titolo.\"", ScreenText);
        // A type command with no text clears the field.
        Do("click PopUpNotifica/0/1", "type campoTitolo Il Nilo", "type campoLinkYoutube", "click ButtonSalva");
        Assert.Contains("\"Controlla di aver inserito il link Youtube.\"", ScreenText);
        // A link from any other video site is refused.
        Do("click PopUpNotifica/0/1", "type campoLinkYoutube https://vimeo.com/1", "click ButtonSalva");
        Assert.Contains("\"Puoi inserire solo link di video presenti sulla piattaforma Youtube\"", ScreenText);
        // None of the refused attempts reached the server.
        Assert.Empty(SavedTitles());
    }
}
