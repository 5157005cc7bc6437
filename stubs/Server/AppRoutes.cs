// The routes for the rest of the app's calls (Program.cs has sign-in, students and classes):
// exercise sessions of every game, saved word lists, concept maps, QR codes, the learning-style
// questionnaire, and the stand-ins for the AI proxy and the PDF print service. Same rules as
// Program.cs: in memory, by path whatever the host, one lock (store.Gate), 401 without a valid
// credential wherever the app sends one. Data records are in AppData.cs.
using System.Globalization;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;

namespace Server;

public static class AppRoutes
{
    static IResult Text(int status, string text) => Results.Text(text, "text/plain; charset=utf-8", statusCode: status);
    static IResult BadJson() => Text(400, "invalid JSON");
    static IResult NotFound() => Text(404, "not found");
    static string Now() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
    static bool Id(string s, out int n) => int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n);
    static bool IsOp(string? opId, Operator op) => Id(opId?.Trim() ?? "", out var n) && n == op.Id;

    /// The path's last segments, percent- and '+'-decoded from the raw request target (Unity's
    /// EscapeURL writes spaces as '+', which the routing would keep).
    static string[] RawSegments(HttpContext ctx, int count)
    {
        var raw = ctx.Features.Get<IHttpRequestFeature>()?.RawTarget ?? ctx.Request.Path.Value ?? "";
        raw = raw.Split('?', 2)[0];
        if (!raw.StartsWith('/') && Uri.TryCreate(raw, UriKind.Absolute, out var u)) raw = u.AbsolutePath;
        var segs = raw.Split('/');
        return segs[^count..].Select(s => WebUtility.UrlDecode(s)).ToArray();
    }

    public static void MapAppRoutes(this WebApplication app)
    {
        MapExercises(app);
        MapWordLists(app);
        MapConceptMaps(app);
        MapQrCodes(app);
        MapQuestionnaire(app);
        MapAiProxy(app);
        MapPrint(app);
    }

    // ---- exercise sessions: /ted/edu/{game}/esercizio, /ted/edu/{game}/dati/{id}/new ----------
    // One session per POST, its fields stored as sent; the rows of each dati post are added to it.
    // The game is the path segment ("" for the callers that leave it out: /ted/edu//esercizio).
    static object SessionJson(ExerciseSession s) =>
        new { id = s.Id.ToString(), game = s.Game, createdAt = s.CreatedAt, esercizio = s.Data, dati = s.Rows };

    static void MapExercises(WebApplication app)
    {
        // Kestrel keeps the empty segment of "/ted/edu//…", which no {game} parameter matches.
        app.Use((ctx, next) =>
        {
            var p = ctx.Request.Path.Value;
            if (p is not null && p.StartsWith("/ted/edu//", StringComparison.Ordinal))
                ctx.Request.Path = "/ted/edu/" + NoGame + p["/ted/edu/".Length..];
            return next(ctx);
        });
        app.UseRouting();   // after the rewrite above, so that routing sees the rewritten path

        app.MapPost("/ted/edu/{game}/esercizio", async (string game, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            lock (store.Gate)
            {
                var s = new ExerciseSession
                {
                    Id = store.NewSessionId(), OperatorId = op.Id, Game = Game(game), CreatedAt = Now(), Data = new Fields(b.All),
                };
                store.Sessions[s.Id] = s;
                return Results.Json(new { id = s.Id.ToString() });
            }
        });

        app.MapPost("/ted/edu/{game}/dati/{id}/new", async (string game, string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var json = LenientJson.Parse(await Body.ReadText(ctx.Request), out var blank);
            List<JsonElement> rows;
            if (json is { ValueKind: JsonValueKind.Array } a) rows = a.EnumerateArray().ToList();
            else if (json is { ValueKind: JsonValueKind.Object } o) rows = [o];
            else if (json is null && blank) rows = [];                    // e.g. "  \n  ]": nothing sent
            else return Text(400, "a JSON array of objects expected");
            if (rows.Any(r => r.ValueKind != JsonValueKind.Object)) return Text(400, "a JSON array of objects expected");
            lock (store.Gate)
            {
                if (!Id(id, out var n) || !store.Sessions.TryGetValue(n, out var s) || s.OperatorId != op.Id || s.Game != Game(game))
                    return NotFound();
                s.Rows.AddRange(rows);
                return Results.Json(new { id = s.Id.ToString(), dati = s.Rows.Count });
            }
        });

        // Server's own (not called by the app): one session with its rows, and the operator's
        // sessions of a game, so that tests can check what was stored.
        app.MapGet("/ted/edu/{game}/esercizio/{id}", (string game, string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
                return Id(id, out var n) && store.Sessions.TryGetValue(n, out var s) && s.OperatorId == op.Id && s.Game == Game(game)
                    ? Results.Json(SessionJson(s)) : NotFound();
        });

        app.MapGet("/ted/edu/{game}/esercizio", (string game, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
                return Results.Json(store.Sessions.Values.Where(s => s.OperatorId == op.Id && s.Game == Game(game))
                    .OrderBy(s => s.Id).Select(SessionJson).ToList());
        });
    }

    const string NoGame = "_";
    static string Game(string segment) => segment == NoGame ? "" : segment;

    // ---- saved word lists (Tachistoscopio, Scribis, SentenceCorrector) ----------------------
    // Stored per student as sent (a name is required); answered with id, nome, contenuto (the list
    // type) and elenco always present (null when not sent: the callers call ToString() on them),
    // then the rest. The callers send no type filter: every list of the student is answered.
    static Dictionary<string, object?> ListJson(WordList l)
    {
        var d = new Dictionary<string, object?> { ["id"] = l.Id.ToString(), ["nome"] = null, ["contenuto"] = null, ["elenco"] = null };
        foreach (var (k, v) in l.Data) if (k != "id") d[k] = v;
        return d;
    }

    static void MapWordLists(WebApplication app)
    {
        app.MapGet("/ted-mobile/liste/{studentId}", (string studentId, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
            {
                if (store.StudentOf(op, studentId) is not Student s) return NotFound();
                return Results.Json(new { data = store.Lists.Values.Where(l => l.StudentId == s.Id && l.OperatorId == op.Id).OrderBy(l => l.Id).Select(ListJson).ToList() });
            }
        });

        app.MapPost("/ted-mobile/paziente/{studentId}/lista", async (string studentId, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            if (string.IsNullOrWhiteSpace(b.Str("nome"))) return Text(400, "nome is required");
            lock (store.Gate)
            {
                if (store.StudentOf(op, studentId) is not Student s) return NotFound();
                var l = new WordList { Id = store.NewListId(), OperatorId = op.Id, StudentId = s.Id, CreatedAt = Now(), Data = new Fields(b.All) };
                store.Lists[l.Id] = l;
                return Results.Json(new { Lista = ListJson(l) });
            }
        });

        // The callers also send lista_id (query or form); the path's id is the one used.
        app.MapDelete("/ted-mobile/lista/{id}", (string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
            {
                if (!Id(id, out var n) || !store.Lists.TryGetValue(n, out var l) || l.OperatorId != op.Id) return NotFound();
                store.Lists.Remove(n);
                return Results.Json(new { id = l.Id.ToString() });
            }
        });
    }

    // ---- concept maps -----------------------------------------------------------------------
    static object MapJson(ConceptMap m) => new
    {
        id = m.Id.ToString(), email = m.Email, terapista = m.Terapista, scuola = m.Scuola, titolo = m.Titolo,
        materia = m.Materia, mappa = m.Mappa, createdAt = m.CreatedAt, updatedAt = m.UpdatedAt,
    };

    static void SetMap(ConceptMap m, Body b, string now)       // fields absent from the body are kept
    {
        m.Scuola = b.Str("scuola") ?? m.Scuola;
        m.Materia = b.Str("materia") ?? m.Materia;
        m.Email = b.Str("email") ?? m.Email;
        m.Terapista = b.Str("terapista") ?? m.Terapista;
        m.Titolo = b.Str("titolo") ?? m.Titolo;
        m.Mappa = b.Str("mappa") ?? m.Mappa;
        m.UpdatedAt = now;
    }

    static void MapConceptMaps(WebApplication app)
    {
        // The operator's maps of one school and subject (the menu's two dropdowns).
        app.MapGet("/ted/mappa/{operatorId}/{scuola}/{materia}", (string operatorId, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            if (!IsOp(operatorId, op)) return Text(403, "forbidden");
            var seg = RawSegments(ctx, 2);
            lock (store.Gate)
                return Results.Json(store.Maps.Values.Where(m => m.OperatorId == op.Id && m.Scuola == seg[0] && m.Materia == seg[1])
                    .OrderBy(m => m.Id).Select(MapJson).ToList());
        });

        app.MapPost("/ted/mappa/new", async (HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            lock (store.Gate)
            {
                var m = new ConceptMap { Id = store.NewMapId(), OperatorId = op.Id, CreatedAt = Now() };
                SetMap(m, b, m.CreatedAt);
                store.Maps[m.Id] = m;
                return Results.Json(MapJson(m));
            }
        });

        app.MapMethods("/ted/mappa/{id}", ["PATCH"], async (string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            lock (store.Gate)
            {
                if (!Id(id, out var n) || !store.Maps.TryGetValue(n, out var m) || m.OperatorId != op.Id) return NotFound();
                SetMap(m, b, Now());
                return Results.Json(MapJson(m));
            }
        });

        app.MapDelete("/ted/mappa/{id}", (string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
            {
                if (!Id(id, out var n) || !store.Maps.TryGetValue(n, out var m) || m.OperatorId != op.Id) return NotFound();
                store.Maps.Remove(n);
                return Results.Json(new { id = m.Id.ToString() });
            }
        });

        // Server's own: one map (the app reopens a map from the list it already holds).
        app.MapGet("/ted/mappa/{id}", (string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
                return Id(id, out var n) && store.Maps.TryGetValue(n, out var m) && m.OperatorId == op.Id ? Results.Json(MapJson(m)) : NotFound();
        });
    }

    // ---- QR codes ---------------------------------------------------------------------------
    static object QrJson(QrCode q) => new
    {
        id = q.Id.ToString(), titolo = q.Titolo, descrizione = q.Descrizione, link = q.Link, scuola = q.Scuola,
        materia = q.Materia, terapista = q.Terapista, createdAt = q.CreatedAt,
    };

    static void MapQrCodes(WebApplication app)
    {
        // All the operator's codes; the app filters them by school and subject itself.
        app.MapGet("/ted/eduard_qr/{operatorId}", (string operatorId, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            if (!IsOp(operatorId, op)) return Text(403, "forbidden");
            lock (store.Gate)
                return Results.Json(store.QrCodes.Values.Where(q => q.OperatorId == op.Id).OrderBy(q => q.Id).Select(QrJson).ToList());
        });

        app.MapPost("/ted/eduard_qr", async (HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            lock (store.Gate)
            {
                var q = new QrCode
                {
                    Id = store.NewQrId(), OperatorId = op.Id, CreatedAt = Now(),
                    Titolo = b.Str("titolo") ?? "", Terapista = b.Str("terapista") ?? "", Link = b.Str("link") ?? "",
                    Scuola = b.Str("scuola") ?? "", Materia = b.Str("materia") ?? "", Descrizione = b.Str("descrizione") ?? "",
                };
                store.QrCodes[q.Id] = q;
                return Results.Json(QrJson(q));
            }
        });

        app.MapDelete("/ted/eduard_qr/{id}", (string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
            {
                if (!Id(id, out var n) || !store.QrCodes.TryGetValue(n, out var q) || q.OperatorId != op.Id) return NotFound();
                store.QrCodes.Remove(n);
                return Results.Json(new { id = q.Id.ToString() });
            }
        });
    }

    // ---- learning-style questionnaire -------------------------------------------------------
    // One record per student. GET takes the student's id and answers [] or [record]; POST creates
    // (409 when the student already has one), PATCH takes the record's id. The eight stile_* are
    // whole hundredths 0–10000 and the area_* whole numbers, as numbers or numeric strings; they
    // are stored and answered as sent.
    static readonly string[] Styles =
    [
        "stile_visivo_verbale", "stile_visivo_non_verbale", "stile_uditivo", "stile_cinestetico",
        "stile_analitico", "stile_globale", "stile_individuale", "stile_di_gruppo",
    ];
    static readonly string[] Areas = ["area_a", "area_b", "area_c"];

    static bool Whole(JsonElement e, decimal max)
    {
        var t = e.ValueKind switch { JsonValueKind.String => e.GetString(), JsonValueKind.Number => e.GetRawText(), _ => null };
        return decimal.TryParse(t?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d)
            && d == decimal.Truncate(d) && d >= 0 && d <= max;
    }

    /// null when the body's scores are acceptable (all eight required when `all`), else the reason.
    static string? CheckScores(Body b, bool all)
    {
        foreach (var k in Styles)
            if (!b.All.TryGetValue(k, out var e)) { if (all) return k + " is required"; }
            else if (!Whole(e, 10000)) return k + " must be a whole number from 0 to 10000";
        foreach (var k in Areas)
            if (b.All.TryGetValue(k, out var e) && !Whole(e, int.MaxValue)) return k + " must be a whole number";
        return null;
    }

    static Dictionary<string, object?> QuestionnaireJson(Questionnaire q)
    {
        var d = new Dictionary<string, object?> { ["id"] = q.Id.ToString(), ["user_id"] = q.StudentId.ToString() };
        foreach (var (k, v) in q.Data) if (k != "id") d[k] = v;
        d["createdAt"] = q.CreatedAt;
        d["updatedAt"] = q.UpdatedAt;
        return d;
    }

    static void MapQuestionnaire(WebApplication app)
    {
        app.MapGet("/ted/eduard/questionario/{studentId}", (string studentId, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            lock (store.Gate)
            {
                if (store.StudentOf(op, studentId) is not Student s) return NotFound();
                return Results.Json(store.Questionnaires.Values.Where(q => q.StudentId == s.Id && q.OperatorId == op.Id)
                    .OrderBy(q => q.Id).Select(QuestionnaireJson).ToList());
            }
        });

        app.MapPost("/ted/eduard/questionario", async (HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            if (CheckScores(b, all: true) is string bad) return Text(400, bad);
            lock (store.Gate)
            {
                if (store.StudentOf(op, b.Str("user_id")) is not Student s) return Text(400, "user_id is not a student of this operator");
                if (store.Questionnaires.Values.Any(q => q.StudentId == s.Id)) return Text(409, "this student already has a questionnaire");
                var now = Now();
                var r = new Questionnaire { Id = store.NewQuestionnaireId(), OperatorId = op.Id, StudentId = s.Id, CreatedAt = now, UpdatedAt = now, Data = new Fields(b.All) };
                store.Questionnaires[r.Id] = r;
                return Results.Json(QuestionnaireJson(r));
            }
        });

        app.MapMethods("/ted/eduard/questionario/{id}", ["PATCH"], async (string id, HttpContext ctx, Store store) =>
        {
            if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
            var b = await Body.Read(ctx.Request);
            if (b is null) return BadJson();
            if (CheckScores(b, all: false) is string bad) return Text(400, bad);
            lock (store.Gate)
            {
                if (!Id(id, out var n) || !store.Questionnaires.TryGetValue(n, out var r) || r.OperatorId != op.Id) return NotFound();
                if (b.Has("user_id") && store.StudentOf(op, b.Str("user_id"))?.Id != r.StudentId)
                    return Text(400, "user_id is not this questionnaire's student");
                foreach (var (k, v) in b.All) r.Data[k] = v;   // fields absent from the body are kept
                r.UpdatedAt = Now();
                return Results.Json(QuestionnaireJson(r));
            }
        });
    }

    // ---- AI proxy stand-in (path /app/ai-chat.php) ------------------------------------------
    static void MapAiProxy(WebApplication app)
    {
        app.MapPost("/app/ai-chat.php", async (HttpContext ctx, Store store) =>
        {
            // The caller reads {ok, content, error} whatever the status, and shows `error`.
            static IResult Answer(int status, string? content, string? error) =>
                Results.Json(new { ok = content is not null, content, error }, statusCode: status);
            if (store.Operator(ctx) is not Operator op) return Answer(401, null, "Sessione scaduta: accedi di nuovo.");
            var b = await Body.Read(ctx.Request);
            if (b is null) return Answer(400, null, "Richiesta non valida.");
            if (!IsOp(b.Str("user_id"), op)) return Answer(403, null, "Utente non valido per questa sessione.");
            switch (b.Str("purpose"))
            {
                case "learning_material":
                    if (op.Pin == "") return Answer(403, null, "Nessun PIN registrato per questo account.");
                    if ((b.Str("pin") ?? "").Trim() != op.Pin.Trim()) return Answer(403, null, "PIN non valido.");
                    var prompt = b.Str("prompt")?.Trim() ?? "";
                    return prompt == "" ? Answer(400, null, "Manca la richiesta.") : Answer(200, AiStandIn.LearningMaterial(prompt), null);
                case "concept_map":
                    var words = AiStandIn.Keywords(b.Str("topic"), b.Str("subject"));
                    return words.Count == 0 ? Answer(400, null, "Manca l'argomento.") : Answer(200, string.Join("; ", words) + ".", null);
                default:
                    return Answer(400, null, "Richiesta non supportata.");
            }
        });
    }

    // ---- PDF print service stand-in ---------------------------------------------------------
    // The concept-map print posts a form {image: base64 PNG, orientamento} and opens the body if it
    // starts with "http": the PNG is laid on an A4 page (landscape for "Orizzontale") and the
    // answer is the link to that PDF, served below without credentials (the link is opened in a
    // browser). The QR print makes no request: it opens a quickchart.io link.
    static void MapPrint(WebApplication app)
    {
        app.MapPost("/app/MappeConcettuali/MappaConcettualePDF.php", async (HttpContext ctx, Store store) =>
        {
            IFormCollection form;
            try
            {
                form = await new FormFeature(ctx.Request, new FormOptions { ValueLengthLimit = int.MaxValue, MultipartBodyLengthLimit = long.MaxValue })
                    .ReadFormAsync(ctx.RequestAborted);
            }
            catch (Exception e) when (e is InvalidOperationException or InvalidDataException or IOException)
            {
                return Text(400, "a form with image and orientamento expected");
            }
            var image = form["image"].ToString().Trim();
            var comma = image.StartsWith("data:", StringComparison.OrdinalIgnoreCase) ? image.IndexOf(',') : -1;
            image = image[(comma + 1)..].Replace(' ', '+').Replace("\n", "").Replace("\r", "");
            byte[] png;
            try { png = Convert.FromBase64String(image); }
            catch (FormatException) { return Text(400, "image must be a base64 PNG"); }
            bool? landscape = form["orientamento"].ToString().Trim() switch { "Orizzontale" => true, "Verticale" => false, _ => null };
            if (PdfPrint.FromPng(png, landscape) is not byte[] pdf) return Text(400, "image is not a PNG that can be printed (8-bit, not interlaced)");
            var name = store.KeepPdf(pdf);
            return Text(200, $"{ctx.Request.Scheme}://{ctx.Request.Host}/app/MappeConcettuali/pdf/{name}.pdf");
        });

        app.MapGet("/app/MappeConcettuali/pdf/{file}", (string file, Store store) =>
        {
            lock (store.Gate)
                return file.EndsWith(".pdf") && store.Pdfs.TryGetValue(file[..^4], out var pdf)
                    ? Results.Bytes(pdf, "application/pdf") : NotFound();
        });
    }
}

/// This is a plain stand-in for an AI service, not one: it builds its answers from the words of
/// the request with fixed rules, so that the app's AI screens have something real to show.
public static class AiStandIn
{
    static readonly HashSet<string> Stopwords = new(StringComparer.OrdinalIgnoreCase)
    {
        "della", "delle", "dello", "degli", "dei", "del", "dal", "dalla", "dalle", "dallo", "dagli", "dai",
        "nel", "nella", "nelle", "nello", "negli", "nei", "sul", "sulla", "sulle", "sullo", "sugli", "sui",
        "alla", "alle", "allo", "agli", "con", "per", "tra", "fra", "che", "chi", "cui", "non", "come",
        "dove", "quando", "anche", "più", "sono", "una", "uno", "gli", "loro", "suo", "sua", "suoi", "sue",
        "questo", "questa", "questi", "queste", "quello", "quella", "quelli", "quelle", "the", "and", "ecc",
    };

    static string Clean(string? s) => Regex.Replace((s ?? "").Replace(';', ',').Replace('.', ' '), @"\s+", " ").Trim();

    /// The significant words of a text: letters and digits, three or more, not function words.
    static IEnumerable<string> Words(string text) =>
        Regex.Matches(text, @"[\p{L}\p{N}]+").Select(m => m.Value).Where(w => w.Length >= 3 && !Stopwords.Contains(w));

    /// Keywords for a concept map: the topic, its words, the subject and its words, no repeats.
    public static List<string> Keywords(string? topic, string? subject)
    {
        var list = new List<string>();
        void Add(string s) { if (s != "" && !list.Contains(s, StringComparer.OrdinalIgnoreCase)) list.Add(s); }
        var t = Clean(topic);
        var s = Clean(subject);
        Add(t);
        foreach (var w in Words(t)) Add(w);
        Add(s);
        foreach (var w in Words(s)) Add(w);
        return list;
    }

    static readonly (string Style, string Tip)[] Tips =
    [
        ("visivo non verbale", "disegna uno schema o una mappa con immagini e colori"),
        ("visivo verbale", "rileggi il testo e scrivi un breve riassunto con parole tue"),
        ("uditivo", "ripeti ad alta voce i punti principali o spiegali a qualcuno"),
        ("cinestetico", "prova con un'attività pratica, un modello o un esperimento"),
        ("analitico", "procedi un punto alla volta, nell'ordine del testo"),
        ("globale", "parti dal quadro d'insieme e poi torna sui dettagli"),
        ("individuale", "studia da solo, in un posto tranquillo"),
        ("di gruppo", "confrontati con i compagni e fatevi domande a vicenda"),
    ];

    /// A short text built from the prompt the app writes: "…di {materia} sull'argomento «{argomento}»,
    /// con difficoltà {difficoltà}. …area A, {stili}; area B, {stili}; area C, {stili}. …".
    public static string LearningMaterial(string prompt)
    {
        string? Grab(string pattern) { var m = Regex.Match(prompt, pattern, RegexOptions.Singleline); return m.Success ? m.Groups[1].Value.Trim() : null; }
        var subject = Grab(@"\bdi (.+?) sull'argomento") ?? "";
        var topic = Grab("«(.+?)»") ?? Clean(prompt.Split('.', 2)[0]);
        var level = Grab(@"con difficolt[àa] ([^.]+)\.") ?? "";
        var prefs = string.Join("; ", new[] { Grab(@"area A, (.+?); area B"), Grab(@"area B, (.+?); area C"), Grab(@"area C, (.+?)\.(?:\s|$)") }.Where(p => p is not null));
        var words = Words(topic).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var points = level.ToLowerInvariant() switch
        {
            var l when l.Contains("facil") || l.Contains("base") => 2,
            var l when l.Contains("diffic") || l.Contains("avanz") => 4,
            _ => 3,
        };

        var text = new System.Text.StringBuilder();
        text.Append(topic);
        if (subject != "" || level != "") text.Append(" (").Append(string.Join(", ", new[] { subject, level == "" ? "" : "livello " + level.ToLowerInvariant() }.Where(x => x != ""))).Append(')');
        text.Append("\n\nIntroduzione\n")
            .Append("Questo testo").Append(subject == "" ? "" : " di " + subject).Append(" presenta «").Append(topic).Append("»")
            .Append(words.Count > 0 ? ", a partire dalle parole chiave " + string.Join(", ", words) + "." : ".");
        text.Append("\n\nPunti principali");
        var keys = words.Append(topic).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        for (var i = 0; i < points; i++)
        {
            var k = keys[i % keys.Count];
            text.Append('\n').Append(i + 1).Append(". ").Append(i switch
            {
                0 => $"Che cosa significa «{k}»: la definizione e un esempio concreto.",
                1 => $"Come «{k}» si collega a «{topic}»" + (subject == "" ? "." : $" nello studio di {subject}."),
                2 => $"Un caso da analizzare: «{k}» in una situazione reale.",
                _ => $"Per approfondire: confronta «{k}» con gli altri concetti del tema.",
            });
        }
        var tips = Tips.Where(t => Regex.IsMatch(prefs, $@"(^|[\s,;]){Regex.Escape(t.Style)}($|[\s,;(])")).Select(t => t.Tip).ToList();
        text.Append("\n\nStrategia di studio\n")
            .Append(tips.Count > 0 ? char.ToUpperInvariant(tips[0][0]) + tips[0][1..] + string.Concat(tips.Skip(1).Select(t => "; " + t)) + "."
                                   : "Rileggi i punti principali e prova a spiegarli con parole tue.");
        return text.ToString();
    }
}
