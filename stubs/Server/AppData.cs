// Records for the routes in AppRoutes.cs (exercise sessions, word lists, concept maps, QR codes,
// questionnaires, printed PDFs), the lenient reader for the app's hand-built JSON bodies, and the
// small PDF writer of the print stand-in. Everything is guarded by Store.Gate like Store.cs.
using System.IO.Compression;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Server;

/// The fields of a JSON object as sent: case-sensitive, the last of repeated keys wins.
public sealed class Fields : Dictionary<string, JsonElement>
{
    public Fields() { }
    public Fields(IEnumerable<KeyValuePair<string, JsonElement>> kv) { foreach (var (k, v) in kv) this[k] = v; }
}

public sealed class ExerciseSession              // POST /ted/edu/{game}/esercizio + its dati rows
{
    public int Id, OperatorId;
    public string Game = "", CreatedAt = "";
    public Fields Data = new();
    public readonly List<JsonElement> Rows = new();
}

public sealed class WordList                     // /ted-mobile/…
{
    public int Id, OperatorId, StudentId;
    public string CreatedAt = "";
    public Fields Data = new();
}

public sealed class ConceptMap                   // /ted/mappa/…
{
    public int Id, OperatorId;
    public string Email = "", Terapista = "", Scuola = "", Titolo = "", Materia = "", Mappa = "", CreatedAt = "", UpdatedAt = "";
}

public sealed class QrCode                       // /ted/eduard_qr…
{
    public int Id, OperatorId;
    public string Titolo = "", Terapista = "", Link = "", Scuola = "", Materia = "", Descrizione = "", CreatedAt = "";
}

public sealed class Questionnaire                // /ted/eduard/questionario…, one per student
{
    public int Id, OperatorId, StudentId;
    public string CreatedAt = "", UpdatedAt = "";
    public Fields Data = new();
}

public sealed partial class Store
{
    public readonly Dictionary<int, ExerciseSession> Sessions = new();
    public readonly Dictionary<int, WordList> Lists = new();
    public readonly Dictionary<int, ConceptMap> Maps = new();
    public readonly Dictionary<int, QrCode> QrCodes = new();
    public readonly Dictionary<int, Questionnaire> Questionnaires = new();
    public readonly Dictionary<string, byte[]> Pdfs = new();        // printed PDFs by random name,
    public readonly Queue<string> PdfOrder = new();                 // only the most recent KeptPdfs
    public const int KeptPdfs = 20;
    int nextSession = 1, nextList = 1, nextMap = 1, nextQr = 1, nextQuestionnaire = 1;

    int Next(ref int n) { lock (Gate) return n++; }
    public int NewSessionId() => Next(ref nextSession);
    public int NewListId() => Next(ref nextList);
    public int NewMapId() => Next(ref nextMap);
    public int NewQrId() => Next(ref nextQr);
    public int NewQuestionnaireId() => Next(ref nextQuestionnaire);

    /// Keeps a printed PDF and returns its name (random, as the link is opened without credentials).
    public string KeepPdf(byte[] pdf)
    {
        var name = RandomNumberGenerator.GetHexString(24, lowercase: true);
        lock (Gate)
        {
            Pdfs[name] = pdf;
            PdfOrder.Enqueue(name);
            while (PdfOrder.Count > KeptPdfs) Pdfs.Remove(PdfOrder.Dequeue());
        }
        return name;
    }

    /// The operator's student with that id (as text), or null.
    public Student? StudentOf(Operator op, string? id)
    {
        lock (Gate)
            return int.TryParse(id?.Trim(), out var n) && Students.TryGetValue(n, out var s) && s.OperatorId == op.Id ? s : null;
    }

    /// Drops what belongs to a deleted student (its lists and questionnaire); exercise sessions stay.
    public void ForgetStudent(int studentId)
    {
        lock (Gate)
        {
            foreach (var id in Lists.Values.Where(l => l.StudentId == studentId).Select(l => l.Id).ToList()) Lists.Remove(id);
            foreach (var id in Questionnaires.Values.Where(q => q.StudentId == studentId).Select(q => q.Id).ToList()) Questionnaires.Remove(id);
        }
    }
}

/// Reads the JSON the app builds by string concatenation. Valid JSON (trailing commas allowed) is
/// taken as it is; otherwise the text is mended and read again: raw control characters and stray
/// backslashes inside strings are escaped, a quote inside a string that is not followed by what
/// may follow a string (`:` `,` `}` `]`) is taken as part of the text, closers with no opener are
/// dropped and unclosed strings, objects and arrays are closed (so "{\n" reads as {}).
public static class LenientJson
{
    static readonly JsonDocumentOptions Options = new() { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

    /// The value, or null; `blank` tells that the text holds nothing at all once mended.
    public static JsonElement? Parse(string? text, out bool blank)
    {
        text ??= "";
        var mended = Mend(text);
        blank = string.IsNullOrWhiteSpace(mended);
        foreach (var t in new[] { text, mended })
        {
            if (string.IsNullOrWhiteSpace(t)) continue;
            try
            {
                using var doc = JsonDocument.Parse(t, Options);
                return doc.RootElement.Clone();
            }
            catch (JsonException) { }
        }
        return null;
    }

    public static string Mend(string s)
    {
        var o = new StringBuilder(s.Length + 16);
        var open = new Stack<char>();
        var inString = false;
        for (var i = 0; i < s.Length; i++)
        {
            var c = s[i];
            if (inString)
            {
                if (c == '\\')
                {
                    var n = i + 1 < s.Length ? s[i + 1] : ' ';
                    if ("\"\\/bfnrt".Contains(n)) { o.Append(c).Append(n); i++; }
                    else if (n == 'u' && i + 5 < s.Length && s.Substring(i + 2, 4).All(Uri.IsHexDigit)) { o.Append(s, i, 6); i += 5; }
                    else o.Append(@"\\");
                }
                else if (c == '"')
                {
                    if (EndsString(s, i + 1)) { o.Append('"'); inString = false; }
                    else o.Append("\\\"");
                }
                else if (c < ' ') o.Append(c switch { '\n' => "\\n", '\r' => "\\r", '\t' => "\\t", _ => $"\\u{(int)c:x4}" });
                else o.Append(c);
                continue;
            }
            switch (c)
            {
                case '"': inString = true; o.Append(c); break;
                case '{': open.Push('}'); o.Append(c); break;
                case '[': open.Push(']'); o.Append(c); break;
                case '}' or ']':
                    if (open.Count > 0 && open.Peek() == c) { open.Pop(); o.Append(c); }
                    break;                                   // a closer with no opener is dropped
                default: o.Append(c); break;
            }
        }
        if (inString) o.Append('"');
        while (open.Count > 0) o.Append(open.Pop());
        return o.ToString();
    }

    static bool EndsString(string s, int j)
    {
        while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
        if (j >= s.Length || s[j] is ':' or '}' or ']') return true;
        if (s[j] != ',') return false;
        j++;
        while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
        return j >= s.Length || s[j] is '"' or '{' or '[' or '}' or ']' or '-' || char.IsAsciiDigit(s[j]);
    }
}

/// Turns a PNG (8-bit, not interlaced: grey, RGB, grey+alpha or RGBA) into a one-page A4 PDF with
/// the image fitted and centred. Transparent pixels are laid on white. Null when the PNG can't be read.
public static class PdfPrint
{
    public static byte[]? FromPng(byte[] png, bool? landscape)
    {
        if (!ReadPng(png, out var w, out var h, out var channels, out var pixels)) return null;
        landscape ??= w > h;
        double pw = landscape.Value ? 841.89 : 595.28, ph = landscape.Value ? 595.28 : 841.89;
        var scale = Math.Min(pw / w, ph / h);
        double dw = w * scale, dh = h * scale, x = (pw - dw) / 2, y = (ph - dh) / 2;
        string N(double d) => d.ToString("0.##", CultureInfo.InvariantCulture);

        using var packed = new MemoryStream();
        using (var z = new ZLibStream(packed, CompressionLevel.Optimal, leaveOpen: true)) z.Write(pixels);
        var content = Encoding.ASCII.GetBytes($"q {N(dw)} 0 0 {N(dh)} {N(x)} {N(y)} cm /Im0 Do Q");
        var space = channels == 1 ? "/DeviceGray" : "/DeviceRGB";

        var pdf = new MemoryStream();
        var offsets = new List<long>();
        void Put(string t) { var b = Encoding.ASCII.GetBytes(t); pdf.Write(b); }
        void Obj(string dict, byte[]? stream = null)
        {
            offsets.Add(pdf.Position);
            Put($"{offsets.Count} 0 obj\n{dict}\n");
            if (stream is not null) { Put("stream\n"); pdf.Write(stream); Put("\nendstream\n"); }
            Put("endobj\n");
        }
        Put("%PDF-1.4\n%"); pdf.Write([0xE2, 0xE3, 0xCF, 0xD3]); Put("\n");
        Obj("<< /Type /Catalog /Pages 2 0 R >>");
        Obj("<< /Type /Pages /Kids [3 0 R] /Count 1 >>");
        Obj($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {N(pw)} {N(ph)}] /Resources << /XObject << /Im0 5 0 R >> >> /Contents 4 0 R >>");
        Obj($"<< /Length {content.Length} >>", content);
        Obj($"<< /Type /XObject /Subtype /Image /Width {w} /Height {h} /ColorSpace {space} /BitsPerComponent 8 /Filter /FlateDecode /Length {packed.Length} >>", packed.ToArray());
        var xref = pdf.Position;
        Put($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
        foreach (var off in offsets) Put($"{off:D10} 00000 n \n");
        Put($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return pdf.ToArray();
    }

    /// Decodes the PNG into rows of grey or RGB bytes (alpha dropped onto white).
    static bool ReadPng(byte[] png, out int w, out int h, out int channels, out byte[] pixels)
    {
        w = h = channels = 0; pixels = [];
        byte[] sig = [137, 80, 78, 71, 13, 10, 26, 10];
        if (png.Length < 33 || !png.AsSpan(0, 8).SequenceEqual(sig)) return false;
        int depth = 0, type = -1, interlace = 0;
        using var idat = new MemoryStream();
        for (var p = 8; p + 8 <= png.Length;)
        {
            var len = (png[p] << 24) | (png[p + 1] << 16) | (png[p + 2] << 8) | png[p + 3];
            var kind = Encoding.ASCII.GetString(png, p + 4, 4);
            if (len < 0 || p + 12 + len > png.Length) return false;
            if (kind == "IHDR" && len >= 13)
            {
                w = (png[p + 8] << 24) | (png[p + 9] << 16) | (png[p + 10] << 8) | png[p + 11];
                h = (png[p + 12] << 24) | (png[p + 13] << 16) | (png[p + 14] << 8) | png[p + 15];
                depth = png[p + 16]; type = png[p + 17]; interlace = png[p + 20];
            }
            else if (kind == "IDAT") idat.Write(png, p + 8, len);
            else if (kind == "IEND") break;
            p += 12 + len;
        }
        var inChannels = type switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
        if (inChannels == 0 || depth != 8 || interlace != 0 || w <= 0 || h <= 0 || (long)w * h > 50_000_000) return false;
        var stride = w * inChannels;
        var raw = new byte[(long)(stride + 1) * h];
        try
        {
            idat.Position = 0;
            using var z = new ZLibStream(idat, CompressionMode.Decompress);
            var read = 0;
            for (int n; read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0;) read += n;
            if (read < raw.Length) return false;
        }
        catch (InvalidDataException) { return false; }

        var cur = new byte[stride];
        var prev = new byte[stride];
        var alpha = inChannels is 2 or 4;
        channels = inChannels is 1 or 2 ? 1 : 3;
        pixels = new byte[(long)w * h * channels];
        for (var row = 0; row < h; row++)
        {
            var at = row * (stride + 1);
            var filter = raw[at];
            if (filter > 4) return false;
            for (var i = 0; i < stride; i++)
            {
                int a = i >= inChannels ? cur[i - inChannels] : 0, b = prev[i], c = i >= inChannels ? prev[i - inChannels] : 0;
                int v = raw[at + 1 + i];
                v += filter switch
                {
                    0 => 0, 1 => a, 2 => b, 3 => (a + b) / 2,
                    _ => Paeth(a, b, c),
                };
                cur[i] = (byte)v;
            }
            for (var px = 0; px < w; px++)
                for (var ch = 0; ch < channels; ch++)
                {
                    int v = cur[px * inChannels + ch];
                    if (alpha) { int al = cur[px * inChannels + inChannels - 1]; v = (v * al + 255 * (255 - al)) / 255; }
                    pixels[((long)row * w + px) * channels + ch] = (byte)v;
                }
            (prev, cur) = (cur, prev);
        }
        return true;
    }

    static int Paeth(int a, int b, int c)
    {
        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
        return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
    }
}
