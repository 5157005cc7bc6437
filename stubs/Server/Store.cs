// In-memory data of the local backend stand-in, plus the credential check and the
// lenient JSON body reader shared by the routes. One lock (Store.Gate) guards everything.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Server;

public sealed class Operator
{
    public int Id;
    public string Mail = "", Password = "", FirstName = "", LastName = "", Pin = "";
    public int? MaxStudents;
    public DateTime Expires;               // the licence's last day
    public string? Device;                 // bound at the first successful sign-in
}

public sealed class Student
{
    public int Id, OperatorId;
    public string FirstName = "", LastName = "", BirthDate = "";   // BirthDate: yyyy-MM-dd or ""
    public bool? Gender;                                            // null = unknown
    public int? ClassId;                                            // at most one class
}

public sealed class Classe
{
    public int Id, OperatorId;
    public string Scuola = "", Anno = "", Sezione = "", Ordinamento = "";
}

public sealed partial class Store
{
    public readonly object Gate = new();
    public readonly List<Operator> Operators = new();
    public readonly Dictionary<int, Student> Students = new();
    public readonly Dictionary<int, Classe> Classes = new();
    readonly Dictionary<string, int> credentials = new();    // token + "user" + opId -> opId
    int nextOp = 1, nextStudent = 1, nextClass = 1;

    public int NewOperatorId() { lock (Gate) return nextOp++; }
    public int NewStudentId() { lock (Gate) return nextStudent++; }
    public int NewClassId() { lock (Gate) return nextClass++; }

    public Operator? FindByMail(string? mail)
    {
        lock (Gate)
            return mail is null ? null
                : Operators.FirstOrDefault(o => string.Equals(o.Mail, mail.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// Issues a new session for the operator; returns the bare token (the app appends "user" + id).
    public string NewSession(Operator op)
    {
        var token = RandomNumberGenerator.GetHexString(32, lowercase: true);
        lock (Gate) credentials[token + "user" + op.Id] = op.Id;
        return token;
    }

    public void EndSession(string? credential)
    {
        lock (Gate) credentials.Remove(Clean(credential));
    }

    /// The operator owning the request's `authorization` credential, or null (→ 401).
    public Operator? Operator(HttpContext ctx)
    {
        var cred = Clean(ctx.Request.Headers.Authorization.ToString());
        lock (Gate)
            return cred.Length > 0 && credentials.TryGetValue(cred, out var id)
                ? Operators.FirstOrDefault(o => o.Id == id) : null;
    }

    static string Clean(string? s)
    {
        s = (s ?? "").Trim();
        return s.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? s[7..].Trim() : s;
    }
}

/// A parsed JSON object body with case-insensitive keys. Read() returns null when the body
/// is not a JSON object (the routes answer 400); the text is read leniently (see LenientJson).
public sealed class Body
{
    readonly Dictionary<string, JsonElement> f = new(StringComparer.OrdinalIgnoreCase);

    public static async Task<Body?> Read(HttpRequest req) => From(LenientJson.Parse(await ReadText(req), out _));

    public static async Task<string> ReadText(HttpRequest req)
    {
        using var reader = new StreamReader(req.Body, Encoding.UTF8);
        return await reader.ReadToEndAsync();
    }

    /// The object's fields, or null when the value is not a JSON object.
    public static Body? From(JsonElement? e)
    {
        if (e is not { ValueKind: JsonValueKind.Object } o) return null;
        var b = new Body();
        foreach (var p in o.EnumerateObject()) b.f[p.Name] = p.Value;
        return b;
    }

    /// Every field as sent (the last of repeated keys wins), in the order first met.
    public IReadOnlyDictionary<string, JsonElement> All => f;

    public bool Has(string k) => f.TryGetValue(k, out var e) && e.ValueKind != JsonValueKind.Null;

    /// String value; numbers and booleans as their text; missing or null → null.
    public string? Str(string k) => !f.TryGetValue(k, out var e) ? null : e.ValueKind switch
    {
        JsonValueKind.String => e.GetString(),
        JsonValueKind.Null or JsonValueKind.Undefined => null,
        JsonValueKind.True => "True",
        JsonValueKind.False => "False",
        _ => e.GetRawText(),
    };

    public static bool TryInt(JsonElement e, out int v)
    {
        v = 0;
        return e.ValueKind == JsonValueKind.Number ? e.TryGetInt32(out v)
             : e.ValueKind == JsonValueKind.String && int.TryParse(e.GetString()?.Trim(), out v);
    }

    /// Integer field (number or numeric string). ok=false when present but not an integer.
    public int? Int(string k, out bool ok)
    {
        ok = true;
        if (!Has(k)) return null;
        if (TryInt(f[k], out var v)) return v;
        ok = false; return null;
    }

    /// Array of integers (numbers or numeric strings); null when missing, ok=false when malformed.
    public List<int>? Ints(string k, out bool ok)
    {
        ok = true;
        if (!Has(k)) return null;
        var list = new List<int>();
        if (f[k].ValueKind != JsonValueKind.Array) { ok = false; return null; }
        foreach (var e in f[k].EnumerateArray())
        {
            if (!TryInt(e, out var v)) { ok = false; return null; }
            list.Add(v);
        }
        return list;
    }

    /// Gender: true/false (bool or "True"/"False" string); anything else → null (unknown).
    public bool? Bool(string k)
    {
        if (!f.TryGetValue(k, out var e)) return null;
        if (e.ValueKind is JsonValueKind.True or JsonValueKind.False) return e.GetBoolean();
        return e.ValueKind == JsonValueKind.String && bool.TryParse(e.GetString()?.Trim(), out var b) ? b : null;
    }
}
