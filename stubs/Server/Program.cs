// This is a local stand-in for the app's backend, written from the app's calls, in memory.
// It is not the real service: it stores what it is sent and answers from what it holds,
// and everything is lost when it stops. Routes match by path only, whatever the Host header.
// Accounts are created with the server's own POST /_register (see README.md).
// Sign-in, students and classes are here; the rest of the app's calls are in AppRoutes.cs.
using System.Globalization;
using Server;

// Answers the app's sign-in, student and class calls from data held in the singleton Store, and
// most handlers read and change that data under store.Gate. After a body is parsed with Body.Read,
// a handler finds the calling operator with store.Operator(ctx) and only touches students and
// classes with that operator's id. Sign-in ties the account to the first device it is given and
// refuses any other device. A student's ClassId points to at most one class. Creating or patching
// a class first checks the listed student ids with CheckUsers, then ApplyClass sets the
// membership, and deleting a class clears ClassId on its students.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
// Keep the JSON property names exactly as written below (e.g. "Class_Users", "otherInfo").
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
builder.Services.AddSingleton<Store>();
var app = builder.Build();   // no HTTPS redirection, no HSTS

IResult Text(int status, string text) => Results.Text(text, "text/plain; charset=utf-8", statusCode: status);
IResult BadJson() => Text(400, "invalid JSON");

object StudentJson(Student s) => new
{
    id = s.Id.ToString(),
    firstName = s.FirstName,
    lastName = s.LastName,
    gender = s.Gender is bool g ? (object)g : "",
    birthDate = s.BirthDate,
};

object ClassJson(Classe c) => new
{
    id = c.Id.ToString(), scuola = c.Scuola, anno = c.Anno, sezione = c.Sezione, ordinamento = c.Ordinamento,
};

// "yyyy-MM-dd" (other parseable dates are normalised to it); "" stays ""; null when unparseable.
string? Date(string? s)
{
    s = s?.Trim() ?? "";
    if (s == "") return "";
    if (DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
        || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
        return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    return null;
}

bool IsOp(string opId, Operator op) => int.TryParse(opId, out var n) && n == op.Id;

// ---- connectivity check -------------------------------------------------------------------
app.MapGet("/", () => Results.Text("ok", "text/plain"));

// ---- accounts (server's own call, never made by the app) ----------------------------------
app.MapPost("/_register", async (HttpRequest req, Store store) =>
{
    var b = await Body.Read(req);
    if (b is null) return BadJson();
    var mail = b.Str("mail")?.Trim();
    var password = b.Str("password");
    if (string.IsNullOrEmpty(mail) || string.IsNullOrEmpty(password)) return Text(400, "mail and password required");
    var max = b.Int("maxStudents", out var okMax);
    if (!okMax) return Text(400, "maxStudents must be an integer");
    if (!DateTime.TryParseExact(b.Str("expires"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var expires))
        return Text(400, "expires (the licence's last day, yyyy-MM-dd) required");
    lock (store.Gate)
    {
        if (store.FindByMail(mail) is not null) return Text(409, "exists");
        var op = new Operator
        {
            Id = store.NewOperatorId(), Mail = mail, Password = password,
            FirstName = b.Str("firstName") ?? "", LastName = b.Str("lastName") ?? "",
            Pin = b.Str("pin") ?? "", MaxStudents = max, Expires = expires,
        };
        store.Operators.Add(op);
        return Results.Json(new { id = op.Id.ToString() }, statusCode: 201);
    }
});

// ---- session ------------------------------------------------------------------------------
app.MapPost("/ted/session/loginEduard", async (HttpRequest req, Store store) =>
{
    var b = await Body.Read(req);
    if (b is null) return BadJson();
    var device = b.Str("device") ?? "";
    lock (store.Gate)
    {
        var op = store.FindByMail(b.Str("mail"));
        if (op is null) return Text(404, "User not found");
        if (op.Password != b.Str("password")) return Text(401, "Invalid password");
        if (DateTime.Today > op.Expires) return Text(403, "Account scaduto");
        if (op.Device is not null && op.Device != device) return Text(403, "Invalid Device");
        op.Device ??= device;
        var token = store.NewSession(op);
        var opJson = new Dictionary<string, object>
        {
            ["id"] = op.Id.ToString(), ["firstName"] = op.FirstName, ["lastName"] = op.LastName, ["mail"] = op.Mail,
        };
        if (op.MaxStudents is int max) opJson["otherInfo"] = new { user = max };
        return Results.Json(new { token, op = opJson });
    }
});

app.MapPost("/ted/session/logout", async (HttpRequest req, Store store) =>
{
    var b = await Body.Read(req);
    if (b is null) return BadJson();
    store.EndSession(b.Str("token"));
    return Results.Json(new { });
});

app.MapGet("/ted/forgotten-password-edw/{email}", (string email, Store store) =>
    store.FindByMail(email) is null
        ? Results.Json(new { detail = "Studente Non Trovato " }, statusCode: 404)
        : Results.Json(new { detail = "ok" }));

// ---- students ("users") of the signed-in operator -----------------------------------------
app.MapGet("/ted/user/{operatorId}", (string operatorId, HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    if (!IsOp(operatorId, op)) return Text(403, "forbidden");
    lock (store.Gate)
    {
        var apps = store.Students.Values.Where(s => s.OperatorId == op.Id).OrderBy(s => s.Id).Select(s => new
        {
            id = s.Id.ToString(),
            firstName = s.FirstName,
            lastName = s.LastName,
            gender = s.Gender is bool g ? (object)g : "",
            birthDate = s.BirthDate,
            Class_Users = s.ClassId is int c ? new object[] { new { class_id = c.ToString() } } : Array.Empty<object>(),
        }).ToList();
        return Results.Json(new { apps });
    }
});

app.MapPost("/ted/user", async (HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    var b = await Body.Read(ctx.Request);
    if (b is null) return BadJson();
    var date = Date(b.Str("birthDate"));
    if (date is null) return Text(400, "birthDate must be yyyy-MM-dd");
    lock (store.Gate)
    {
        if (op.MaxStudents is int max && store.Students.Values.Count(s => s.OperatorId == op.Id) >= max)
            return Text(403, "limit");
        var s = new Student
        {
            Id = store.NewStudentId(), OperatorId = op.Id,
            FirstName = b.Str("firstName") ?? "", LastName = b.Str("lastName") ?? "",
            Gender = b.Bool("gender"), BirthDate = date,
        };
        store.Students[s.Id] = s;
        return Results.Json(new { user = StudentJson(s) });
    }
});

app.MapMethods("/ted/user/{id}", ["PATCH"], async (string id, HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    var b = await Body.Read(ctx.Request);
    if (b is null) return BadJson();
    var date = b.Has("birthDate") ? Date(b.Str("birthDate")) : "";
    if (date is null) return Text(400, "birthDate must be yyyy-MM-dd");
    lock (store.Gate)
    {
        if (!int.TryParse(id, out var n) || !store.Students.TryGetValue(n, out var s) || s.OperatorId != op.Id)
            return Text(404, "not found");
        // Fields absent from the body are left as they were.
        if (b.Has("firstName")) s.FirstName = b.Str("firstName")!;
        if (b.Has("lastName")) s.LastName = b.Str("lastName")!;
        if (b.Has("gender")) s.Gender = b.Bool("gender");
        if (b.Has("birthDate")) s.BirthDate = date;
        return Results.Json(new { user = StudentJson(s) });
    }
});

app.MapDelete("/ted/user/{id}", (string id, HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    lock (store.Gate)
    {
        if (!int.TryParse(id, out var n) || !store.Students.TryGetValue(n, out var s) || s.OperatorId != op.Id)
            return Text(404, "not found");
        store.Students.Remove(n);   // its class membership goes with it
        store.ForgetStudent(n);     // and its word lists and questionnaire (AppData.cs)
        return Results.Json(new { });
    }
});

// ---- classes of the signed-in operator ----------------------------------------------------
app.MapGet("/ted/classe/{operatorId}", (string operatorId, HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    if (!IsOp(operatorId, op)) return Text(403, "forbidden");
    lock (store.Gate)
        return Results.Json(store.Classes.Values.Where(c => c.OperatorId == op.Id).OrderBy(c => c.Id).Select(ClassJson).ToList());
});

// Sets a class's fields from the body (absent fields are kept) and, when "users" is present,
// makes exactly those students its members. Caller holds the lock and has validated `users`.
void ApplyClass(Store store, Classe c, Body b, List<int>? users)
{
    c.Scuola = b.Str("scuola") ?? c.Scuola;
    c.Anno = b.Str("anno") ?? c.Anno;
    c.Ordinamento = b.Str("ordinamento") ?? c.Ordinamento;
    c.Sezione = b.Str("sezione") ?? c.Sezione;
    if (users is null) return;
    foreach (var s in store.Students.Values)
        if (users.Contains(s.Id)) s.ClassId = c.Id;          // joining moves it from any other class
        else if (s.ClassId == c.Id) s.ClassId = null;
}

// null when every id is a student of the operator; otherwise the 400 answer.
IResult? CheckUsers(Store store, Operator op, List<int>? users, bool ok)
{
    if (!ok) return Text(400, "users must be an array of student ids");
    foreach (var u in users ?? [])
        if (!store.Students.TryGetValue(u, out var s) || s.OperatorId != op.Id)
            return Text(400, $"user {u} is not a student of this operator");
    return null;
}

app.MapPost("/ted/classe/autism", async (HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    var b = await Body.Read(ctx.Request);
    if (b is null) return BadJson();
    if (!IsOp(b.Str("operator_id") ?? "", op)) return Text(403, "forbidden");
    var users = b.Ints("users", out var ok);
    lock (store.Gate)
    {
        if (CheckUsers(store, op, users, ok) is IResult bad) return bad;
        var c = new Classe { Id = store.NewClassId(), OperatorId = op.Id };
        store.Classes[c.Id] = c;
        ApplyClass(store, c, b, users);
        return Results.Json(new { id = c.Id.ToString() });
    }
});

app.MapMethods("/ted/classe/autism/{operatorId}/{classId}", ["PATCH"], async (string operatorId, string classId, HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    if (!IsOp(operatorId, op)) return Text(403, "forbidden");
    var b = await Body.Read(ctx.Request);
    if (b is null) return BadJson();
    var users = b.Ints("users", out var ok);
    lock (store.Gate)
    {
        if (!int.TryParse(classId, out var n) || !store.Classes.TryGetValue(n, out var c) || c.OperatorId != op.Id)
            return Text(404, "not found");
        if (CheckUsers(store, op, users, ok) is IResult bad) return bad;
        ApplyClass(store, c, b, users);
        return Results.Json(new { id = c.Id.ToString() });
    }
});

app.MapDelete("/ted/classe/{operatorId}/{classId}", (string operatorId, string classId, HttpContext ctx, Store store) =>
{
    if (store.Operator(ctx) is not Operator op) return Results.Unauthorized();
    if (!IsOp(operatorId, op)) return Text(403, "forbidden");
    lock (store.Gate)
    {
        if (!int.TryParse(classId, out var n) || !store.Classes.TryGetValue(n, out var c) || c.OperatorId != op.Id)
            return Text(404, "not found");
        store.Classes.Remove(n);
        foreach (var s in store.Students.Values.Where(s => s.ClassId == n)) s.ClassId = null;
        return Results.Json(new { });
    }
});

// ---- exercise sessions, word lists, concept maps, QR codes, questionnaire, AI and print ------
app.MapAppRoutes();   // AppRoutes.cs

app.Run();
