// Stand-in for the product's server: it serves the client and answers the client's API from the
// JSON data file named by the setting DataFile. What visitors do (favourites, quiz answers,
// uploads, finished quizzes, chosen culture) is kept in memory per signed-in user.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using Backend;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using selvovan.ViewModel.Feedback;
using selvovan.ViewModel.Map;
using selvovan.ViewModel.Page;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.Security;
using selvovan.ViewModel.Station;
using selvovan.ViewModel.Timetable;
using databinding.Blazor.Map.ViewModel;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();

var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
var dataFile = builder.Configuration["DataFile"] ?? throw new InvalidOperationException("Die Einstellung DataFile fehlt.");
var data = JsonSerializer.Deserialize<SelvovanData>(File.ReadAllText(Path.Combine(builder.Environment.ContentRootPath, dataFile)), json)!;
var users = new ConcurrentDictionary<string, UserState>();
var uploads = new ConcurrentDictionary<Guid, FileData>();

var app = builder.Build();

// A failed request answers 500 with a CorrelationId header, as the client expects.
app.Use(async (context, next) =>
{
    try
    {
        await next();
    }
    catch (Exception exception)
    {
        var correlationId = Guid.NewGuid().ToString();
        app.Logger.LogError(exception, "Anfrage {Path} fehlgeschlagen, CorrelationId {CorrelationId}", context.Request.Path, correlationId);
        context.Response.Clear();
        context.Response.StatusCode = StatusCodes.Status500InternalServerError;
        context.Response.Headers["CorrelationId"] = correlationId;
    }
});
app.UseAuthentication();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

PathData? FindPath(string route) => data.Paths.FirstOrDefault(p => p.Path.Route == route);
UserState? CurrentUser(HttpContext context) =>
    context.User.Identity?.IsAuthenticated == true ? users.GetOrAdd(context.User.Identity.Name!, _ => new UserState()) : null;
T Copy<T>(object value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, json), json)!;

// Answers as JSON, with every text that the data file translates for the requested culture.
IResult Answer(HttpContext context, object? value)
{
    var node = JsonSerializer.SerializeToNode(value, json);
    if (node != null && data.Translations.TryGetValue(context.Request.Query["culture"].ToString(), out var translations))
    {
        Translate(node, translations);
    }
    return Results.Text(node?.ToJsonString() ?? "null", "application/json");
}

void Translate(JsonNode node, Dictionary<string, string> translations)
{
    foreach (var (key, child) in node is JsonObject o ? o.ToList() : node.AsArray().Select((c, i) => new KeyValuePair<string, JsonNode?>(i.ToString(), c)).ToList())
    {
        if (child is JsonValue v && v.TryGetValue<string>(out var text) && translations.TryGetValue(text, out var translated))
        {
            if (node is JsonObject jsonObject) jsonObject[key] = translated; else node.AsArray()[int.Parse(key)] = translated;
        }
        else if (child is JsonObject or JsonArray)
        {
            Translate(child, translations);
        }
    }
}

MapViewModel MapOf(MapViewModel settings, IEnumerable<(string? Route, string[]? Types)> stations)
{
    var map = Copy<MapViewModel>(settings);
    map.Positions = stations.Select(s => new MapPositionModel { Name = s.Route, Codes = s.Types ?? [] }).ToList();
    return map;
}

List<TimetableViewModel> ProgrammOf(HttpContext context, PathData path)
{
    var user = CurrentUser(context);
    var programm = Copy<List<TimetableViewModel>>(path.Programm);
    programm.ForEach(p => p.IsFavorite = user?.Favorites.Contains(p.Id) == true);
    return programm;
}

// Pfade
app.MapGet("/api/Path/Get/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.Path) : Results.NotFound());
app.MapGet("/api/Path/GetNavigationItems/{pathId:int}", (HttpContext c, int pathId) =>
    data.Paths.FirstOrDefault(p => p.Path.Id == pathId) is { } p ? Answer(c, p.NavigationItems) : Results.NotFound());
app.MapGet("/api/Path/GetCss/{path}", (string path) => FindPath(path) is { } p ? Results.Text(p.Css, "text/css") : Results.NotFound());
app.MapGet("/api/Path/GetStaticMap/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.StaticMap) : Results.NotFound());
app.MapGet("/api/map/{path}", (HttpContext c, string path) =>
    FindPath(path) is { } p ? Answer(c, MapOf(p.Map, p.Stations.Select(s => (s.RouteName, s.PositionTypes)))) : Results.NotFound());

// Stationen
app.MapGet("/api/Station/GetForPath/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.Stations) : Results.NotFound());
app.MapGet("/api/Station/GetByRoute/{path}/{station}", (HttpContext c, string path, string station) =>
    FindPath(path) is { } p ? Answer(c, p.Stations.FirstOrDefault(s => s.RouteName == station)) : Results.NotFound());
app.MapGet("/api/Station/GetFilterCodes/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.FilterCodes) : Results.NotFound());

// Veranstalter: nur für angemeldete Veranstalter
var organizer = app.MapGroup("/api/Organizer").AddEndpointFilter(async (context, next) =>
    context.HttpContext.User.IsInRole(SelvovanFrontendRoleValues.Organizer) ? await next(context) : Results.Unauthorized());
organizer.MapGet("/GetNavigationItems/{pathId:int}", (HttpContext c, int pathId) =>
    data.Paths.FirstOrDefault(p => p.Path.Id == pathId) is { } p ? Answer(c, p.OrganizerNavigationItems) : Results.NotFound());
organizer.MapGet("/GetForPath/{path}", (HttpContext c, string path) =>
    FindPath(path) is { } p ? Answer(c, Copy<List<StationViewModel>>(p.OrganizerStations)) : Results.NotFound());
organizer.MapGet("/GetByRoute/{path}/{station}", (HttpContext c, string path, string station) =>
    FindPath(path) is { } p ? Answer(c, p.OrganizerStations.FirstOrDefault(s => s.RouteName == station)) : Results.NotFound());
organizer.MapGet("/GetByPathForMap/{path}", (HttpContext c, string path) =>
    FindPath(path) is { } p ? Answer(c, MapOf(p.Map, p.OrganizerStations.Select(s => (s.RouteName, s.PositionTypes)))) : Results.NotFound());
organizer.MapGet("/GetOrganizerTypes/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.OrganizerFilterCodes) : Results.NotFound());
organizer.MapGet("/GetAllFilterCodes/{path}", (HttpContext c, string path) =>
    FindPath(path) is { } p ? Answer(c, p.FilterCodes.Concat(p.OrganizerFilterCodes)) : Results.NotFound());

// Seiten: ein fehlender Textbaustein (partial) ist kein Fehler
app.MapGet("/api/Page/GetPageContent/{path}/{id:guid}", (HttpContext c, string path, Guid id) =>
    FindPath(path)?.Pages.FirstOrDefault(p => p.Id == id) is { } page ? Answer(c, Copy<PageContentViewModel>(page)) : Results.NotFound());
app.MapGet("/api/Page/GetPageContent/{path}", (HttpContext c, string path, string pageRoute, bool partial) =>
{
    var page = FindPath(path)?.Pages.FirstOrDefault(p => p.Route == pageRoute && p.Partial == partial);
    return page != null || partial ? Answer(c, page == null ? null : Copy<PageContentViewModel>(page)) : Results.NotFound();
});

// Sponsoren
app.MapGet("/api/Sponsor/GetByRoute/{path}/{sponsor}", (HttpContext c, string path, string sponsor) =>
    FindPath(path) is { } p ? Answer(c, p.Sponsors.FirstOrDefault(s => s.PageRoute == sponsor)) : Results.NotFound());
app.MapGet("/api/Sponsor/GetForPath/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.Sponsors) : Results.NotFound());
app.MapGet("/api/Sponsor/GetPartnerForPath/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, p.Partners) : Results.NotFound());

// Programm und Favoriten
app.MapGet("/api/Timetable/GetForPath/{path}", (HttpContext c, string path) => FindPath(path) is { } p ? Answer(c, ProgrammOf(c, p)) : Results.NotFound());
app.MapGet("/api/Timetable/GetForStation/{path}/{station}", (HttpContext c, string path, string station) =>
    FindPath(path) is { } p ? Answer(c, ProgrammOf(c, p).Where(t => t.PositionRoute == station)) : Results.NotFound());
app.MapGet("/api/Timetable/GetByRoute/{path}/{route}", (HttpContext c, string path, string route) =>
{
    var item = FindPath(path)?.Programm.FirstOrDefault(t => t.Route == route);
    if (item == null) return Answer(c, null);
    var programmItem = Copy<TimetableItemViewModel>(item);
    programmItem.IsFavorite = CurrentUser(c)?.Favorites.Contains(item.Id) == true;
    return Answer(c, programmItem);
});
app.MapPost("/api/Favorite/Toggle/{path}/{id:guid}", (HttpContext c, string path, Guid id) =>
{
    if (CurrentUser(c) is not { } user) return Results.Unauthorized();
    lock (user)
    {
        if (!user.Favorites.Remove(id)) user.Favorites.Add(id);
    }
    return Results.Json(true);
});

// Quiz
app.MapGet("/api/Quiz/Get/{positionId:guid}", (HttpContext c, Guid positionId) =>
{
    var quiz = data.Paths.SelectMany(p => p.Quizzes).FirstOrDefault(q => q.PositionId == positionId);
    if (quiz == null) return Answer(c, null);
    var model = Copy<QuizViewModel>(quiz.Quiz);
    model.SubmitedFileId = CurrentUser(c)?.SubmittedFiles.TryGetValue(positionId, out var fileId) == true ? fileId : null;
    return Answer(c, model);
});
app.MapPost("/api/Quiz/{path}/Answer/{positionId:guid}", async (HttpContext c, string path, Guid positionId) =>
{
    var quiz = FindPath(path)?.Quizzes.FirstOrDefault(q => q.PositionId == positionId);
    if (quiz == null) return Results.NotFound();
    var form = await c.Request.ReadFormAsync();
    var answer = JsonSerializer.Deserialize<QuizAnswerViewModel>(form["model"].ToString(), json)!;
    var file = form.Files.GetFile("file");
    var right = quiz.Quiz.Type switch
    {
        "MultipleChoice" => (answer.AnswerOptions ?? []).Where(o => o.Selected).Select(o => o.Id).ToHashSet().SetEquals(quiz.CorrectOptionIds),
        "Text" => string.Equals(answer.AnswerText?.Trim(), quiz.Solution?.Trim(), StringComparison.OrdinalIgnoreCase),
        "Feedback" => !string.IsNullOrWhiteSpace(answer.Feedback),
        "Upload" => file != null,
        _ => false
    };
    if (CurrentUser(c) is { } user)
    {
        user.Answers[positionId] = right;
        if (file != null)
        {
            using var stream = new MemoryStream();
            await file.CopyToAsync(stream);
            var fileId = Guid.NewGuid();
            uploads[fileId] = new FileData { ContentType = file.ContentType, Content = Convert.ToBase64String(stream.ToArray()) };
            user.SubmittedFiles[positionId] = fileId;
        }
    }
    return Results.Json(right);
});
app.MapGet("/api/Quiz/{path}/Solving", (HttpContext c, string path) =>
{
    if (FindPath(path) is not { } p) return Results.NotFound();
    var user = CurrentUser(c);
    return Answer(c, new QuizSolvingViewModel
    {
        SolvedPageRoute = p.SolvedPageRoute,
        Solutions = p.Quizzes.Select(q => new QuizQuestionSolution
        {
            IsCorrect = user?.Answers.GetValueOrDefault(q.PositionId) == true,
            Text = q.Quiz.Question,
            PositionName = p.Stations.FirstOrDefault(s => s.Id == q.PositionId)?.Name,
            PositionRoute = p.Stations.FirstOrDefault(s => s.Id == q.PositionId)?.RouteName
        }).ToList()
    });
});
app.MapPost("/api/Quiz/{path}/Finish", (HttpContext c, string path, QuizFinishViewModel model) =>
{
    if (FindPath(path) is not { } p) return Results.NotFound();
    if (CurrentUser(c) is not { } user || !p.Quizzes.All(q => user.Answers.GetValueOrDefault(q.PositionId))) return Results.BadRequest();
    user.FinishedPaths.Add(path);
    return Results.Ok();
});

// Feedback
app.MapPost("/Feedback/{path}", async (HttpContext c, string path) =>
{
    var form = await c.Request.ReadFormAsync();
    var feedback = JsonSerializer.Deserialize<FeedbackModel>(form["feedbackModel"].ToString())!;
    var file = form.Files.GetFile("file");
    app.Logger.LogInformation("Feedback für {Pfad} von {Name} <{Email}>: {Nachricht}, Bild: {Datei} ({Bytes} Bytes)",
        path, feedback.Name, feedback.Email, feedback.FeedbackMessage, file?.FileName ?? "keines", file?.Length ?? 0);
    return Results.Text("true");
});

// Sprache und Anmeldung
app.MapPost("/api/Account/ChangeCulture", (HttpContext c, string pathRoute, [Microsoft.AspNetCore.Mvc.FromBody] string cultureCode) =>
{
    if (FindPath(pathRoute)?.Path.Cultures?.Contains(cultureCode) != true) return Results.BadRequest();
    if (CurrentUser(c) is { } user) user.Culture = cultureCode;
    return Results.Ok();
});
app.MapGet("/api/Account/UserIdentity", (HttpContext c, string? pathRoute, string? cultureCode) =>
{
    var user = CurrentUser(c);
    var claims = user == null
        ? [new Claim(SelvovanFrontendClaimTypes.Role, SelvovanFrontendRoleValues.Annonym)]
        : c.User.Claims.ToList();
    claims.Add(new Claim(SelvovanFrontendClaimTypes.CurrentProjectRoute, pathRoute ?? ""));
    claims.Add(new Claim(SelvovanFrontendClaimTypes.CurrentCultureCode, user?.Culture ?? cultureCode ?? ""));
    return Results.Json(claims.Select(claim => new { claim.Type, claim.Value }), json);
});
app.MapGet("/User/Login/{path}", (string path, string? returnUrl) => LoginForm(path, returnUrl, false));
app.MapPost("/User/Login/{path}", async (HttpContext c, string path) =>
{
    var form = await c.Request.ReadFormAsync();
    var returnUrl = form["returnUrl"].ToString();
    var user = data.Users.FirstOrDefault(u => string.Equals(u.Email, form["email"], StringComparison.OrdinalIgnoreCase) && u.Password == form["password"]);
    if (user == null) return LoginForm(path, returnUrl, true);
    var identity = new ClaimsIdentity([new Claim(ClaimTypes.Name, user.Email), new Claim(ClaimTypes.Role, user.Role)], CookieAuthenticationDefaults.AuthenticationScheme);
    await c.SignInAsync(new ClaimsPrincipal(identity));
    return Results.LocalRedirect(string.IsNullOrEmpty(returnUrl) ? "/" + path : returnUrl);
});
app.MapGet("/User/Logout/{path}", async (HttpContext c, string path) =>
{
    await c.SignOutAsync();
    return Results.LocalRedirect("/" + path);
});

// Dateien und Manifest
IResult FileResult(Guid id) => (data.Files.GetValueOrDefault(id) ?? uploads.GetValueOrDefault(id)) is { } file
    ? Results.File(Convert.FromBase64String(file.Content), file.ContentType)
    : Results.NotFound();
app.MapGet("/File/{id:guid}", (Guid id) => FileResult(id));
app.MapGet("/File/{id:guid}/mobile", (Guid id) => FileResult(id));
app.MapGet("/manifest/{path}/Favicon", (string path) =>
    FindPath(path)?.Manifest.HomeScreenIconId is { } icon ? FileResult(icon) : Results.NotFound());
app.MapGet("/manifest/{path}/manifest.json", (string path) => FindPath(path)?.Manifest is { } manifest
    ? Results.Json(new
    {
        name = manifest.Name,
        short_name = manifest.Name,
        start_url = "/" + manifest.Route,
        display = "standalone",
        theme_color = manifest.ThemeColor,
        icons = new[] { new { src = $"/manifest/{path}/Favicon", sizes = "192x192" } }
    })
    : Results.NotFound());

app.MapFallbackToFile("index.html");
app.Run();

static IResult LoginForm(string path, string? returnUrl, bool failed) => Results.Content($"""
    <!DOCTYPE html>
    <html lang="de"><head><meta charset="utf-8"><title>Anmelden</title></head>
    <body>
    <h1>Anmelden</h1>
    {(failed ? "<p id=\"login-error\">E-Mail oder Passwort ist falsch.</p>" : "")}
    <form method="post" action="/User/Login/{WebUtility.UrlEncode(path)}">
    <input type="hidden" name="returnUrl" value="{WebUtility.HtmlEncode(returnUrl)}">
    <label>E-Mail <input name="email" type="email" required></label>
    <label>Passwort <input name="password" type="password" required></label>
    <button type="submit">Anmelden</button>
    </form>
    </body></html>
    """, "text/html");

/// <summary>What a signed-in user did, kept in memory.</summary>
class UserState
{
    public HashSet<Guid> Favorites { get; } = [];
    public ConcurrentDictionary<Guid, bool> Answers { get; } = new();
    public ConcurrentDictionary<Guid, Guid> SubmittedFiles { get; } = new();
    public HashSet<string> FinishedPaths { get; } = [];
    public string? Culture { get; set; }
}

public partial class Program;
