// Stand-in for the app's back end (not available): the REST routes that BusinessService calls and the
// SignalR hub "chat", with data kept in memory from seed.json. Three parts are services outside this
// project and stay plain stand-ins: the reading's computation (api/Gua/YaoGua), the AI conclusion
// (api/Gua/GuaConclusion) and payment (api/Ailpay/PayH5, always unpaid).
// Listens on --urls / ASPNETCORE_URLS, or http://localhost:5080.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using AppEntity;
using APIServeric.api;
using Entity;
using Entity.ApiResult;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://localhost:5080");
builder.Services.AddSignalR();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
builder.Services.AddSingleton(store);
var app = builder.Build();

// Every route but these needs the bearer token that sign-in issued.
string[] open = { "/api/Account/LoginingApp", "/api/Account/GetVersion", "/api/Account/UserRegister", "/api/Account/IsExist",
    "/api/Account/DownLoadApp", "/api/Captcha/", "/api/Ailpay/", "/Privacy.html", "/api/Book/" };
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value ?? "";
    var header = context.Request.Headers.Authorization.ToString();
    var token = header.StartsWith("Bearer ") ? header[7..] : context.Request.Query["access_token"].ToString();
    context.Items["user"] = store.UserByToken(token);
    if (context.Items["user"] == null && !open.Any(p => path.StartsWith(p, StringComparison.OrdinalIgnoreCase)))
    {
        context.Response.StatusCode = 401;
        return;
    }
    await next();
});

bz_admin Me(HttpContext c) => (bz_admin)c.Items["user"]!;
async Task<IFormCollection> Form(HttpRequest r) => r.HasFormContentType ? await r.ReadFormAsync() : FormCollection.Empty;
int Int(IFormCollection f, string key) => int.TryParse(f[key], out var v) ? v : 0;

// Account
app.MapGet("/Privacy.html", () => Results.Content(store.Privacy, "text/html; charset=utf-8"));
app.MapGet("/api/Account/GetVersion", () => new ReturnJson { Status = "1", Data = store.Version });
app.MapPost("/api/Account/LoginingApp", async (HttpRequest r) =>
{
    var f = await Form(r);
    var user = store.Login(f["UserName"]!, f["Password"]!);
    return user == null ? Results.Unauthorized() : Results.Ok(user);
});
app.MapGet("/api/Account/UpAvailable", (HttpContext c) => { lock (store) return Me(c).Available > 0 ? --Me(c).Available : 0; });
app.MapPost("/api/Account/IsExist", async (HttpRequest r) => { var name = (await Form(r))["UserName"].ToString(); return store.Users.Any(u => u.UserName == name); });
app.MapPost("/api/Account/UserRegister", (bz_admin admin) =>
{
    lock (store)
    {
        if (string.IsNullOrEmpty(admin.UserName) || string.IsNullOrEmpty(admin.Password) || store.Users.Any(u => u.UserName == admin.UserName)) return 0;
        admin.id = store.Users.Max(u => u.id) + 1;
        admin.Role = 2;
        admin.Available = 1;
        store.Users.Add(admin);
        return admin.id;
    }
});
app.MapPost("/api/Account/UpAdmin", (HttpContext c, bz_admin admin) =>
{
    var me = Me(c);
    if (admin.id != me.id) return 0;
    (me.Nickname, me.Sex, me.Age, me.MobilePhone, me.Email, me.Address) = (admin.Nickname, admin.Sex, admin.Age, admin.MobilePhone, admin.Email, admin.Address);
    return me.id;
});
app.MapPost("/api/Account/UpAdminAll", (HttpContext c, bz_admin admin) =>
{
    var user = store.Users.FirstOrDefault(u => u.id == admin.id);
    if (Me(c).Role != 1 || user == null) return 0;
    (user.Role, user.Available) = (admin.Role, admin.Available);
    return user.id;
});
app.MapPost("/api/Account/UpPassword", async (HttpContext c) =>
{
    var f = await Form(c.Request);
    if (Int(f, "id") != Me(c).id || string.IsNullOrEmpty(f["Password"])) return 0;
    Me(c).Password = f["Password"];
    return Me(c).id;
});
app.MapPost("/api/Account/AddAdmin", async (HttpContext c) =>
{
    var f = await Form(c.Request);
    if (Me(c).Role != 1) return 0;
    lock (store)
    {
        if (store.Users.Any(u => u.UserName == f["UserName"])) return 0;
        var admin = new bz_admin { id = store.Users.Max(u => u.id) + 1, UserName = f["UserName"], Password = f["Password"], Role = 1 };
        store.Users.Add(admin);
        return admin.id;
    }
});
app.MapPost("/api/Account/GetAdminPage", async (HttpRequest r) =>
{
    var f = await Form(r);
    return Store.Page(store.Users.Where(u => string.IsNullOrEmpty(f["username"]) || u.UserName!.Contains(f["username"]!)).Select(Store.Public), Int(f, "pageIndex"), Int(f, "pageSize"));
});
app.MapPost("/api/Account/GetAdminOnlinePage", async (HttpRequest r) =>
{
    var f = await Form(r);
    var ids = f["userIds"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToHashSet();
    return Store.Page(store.Users.Where(u => ids.Contains(u.id)).Select(Store.Public), Int(f, "pageIndex"), Int(f, "pageSize"));
});
// The body is not an Android package: it is the app name and version text followed by 64 KiB of
// '#', even though the content type and the .apk file name announce a package.
app.MapGet("/api/Account/DownLoadApp", (string app) =>
    Results.File(Encoding.UTF8.GetBytes($"{app} {store.Version.VersionDetail}\n" + new string('#', 64 * 1024)), "application/vnd.android.package-archive", app + ".apk"));

// Gua
app.MapPost("/api/Gua/Save", (HttpContext c, ReqEntity req) =>
{
    var example = store.Save(Me(c), req);
    return new ReturnJson { Status = example.id.ToString(), Data = example.id };
});
app.MapPost("/api/Gua/GetGua", async (HttpContext c) => store.Example(Me(c), Int(await Form(c.Request), "id")) is { } e ? Results.Ok(e) : Results.NotFound());
app.MapPost("/api/Gua/GetGuPage", async (HttpContext c) =>
{
    var f = await Form(c.Request);
    return Store.Page(store.Examples.Where(e => e.AdminId == Me(c).id).Reverse(), Int(f, "pageIndex"), Int(f, "pageSize"));
});
app.MapPost("/api/Gua/GetGuPageAsk", async (HttpContext c) =>
{
    var f = await Form(c.Request);
    return Store.Page(store.Examples.Where(e => e.IsAsk == 1 && (Me(c).Role == 1 || e.AdminId == Me(c).id)).Reverse(), Int(f, "pageIndex"), Int(f, "pageSize"));
});
app.MapPost("/api/Gua/UpExamplsAsk", async (HttpContext c) => { var f = await Form(c.Request); return store.Update(Me(c), Int(f, "eid"), e => e.IsAsk = 1); });
app.MapPost("/api/Gua/ExampDelete", async (HttpContext c) =>
{
    var e = store.Example(Me(c), Int(await Form(c.Request), "eid"));
    lock (store) return e != null && store.Examples.Remove(e) ? 1 : 0;
});
app.MapPost("/api/Gua/UpExampRemark", async (HttpContext c) => { var f = await Form(c.Request); return store.Update(Me(c), Int(f, "eid"), e => e.Remark = f["remark"]); });
app.MapPost("/api/Gua/UpConclusion", async (HttpContext c) => { var f = await Form(c.Request); return store.Update(Me(c), Int(f, "eid"), e => e.Conclusion = f["strConclusion"]); });
app.MapPost("/api/Gua/UpConclusionShow", async (HttpContext c) => { var f = await Form(c.Request); return store.Update(Me(c), Int(f, "eid"), e => e.IsShowConclusion = Int(f, "isShow")); });
app.MapPost("/api/Gua/UpAiIslike", async (HttpContext c) => { var f = await Form(c.Request); return store.Update(Me(c), Int(f, "eid"), e => e.AiIslike = Int(f, "islike")); });
app.MapPost("/api/Gua/YaoGua", (ReqEntity req) => Store.Reading(req));
app.MapPost("/api/Gua/GuaConclusion", (HttpContext c, ReqEntity req) =>
{
    var view = Store.Reading(req);
    // Stand-in for the AI service: a conclusion put together from the request and the reading.
    var text = $"[{req.languageCode}] {req.whyareaName}/{req.whyareaName1} · {req.inpzs}：{view.GuaName} 之 {view.BianGuaName}，{req.Zguanzhu}";
    store.Update(Me(c), int.TryParse(req.guaId, out var id) ? id : 0, e => e.Conclusion = text);
    return new ReturnJson { Status = "1", Data = text };
});
app.MapPost("/api/Gua/Getqingshen6Tip", async (HttpRequest r) => { var f = await Form(r); return Results.Json($"{f["qing"]}·{f["shen"]}"); });
app.MapGet("/api/Gua/GetAll8gua", () => store.Gua8);
app.MapGet("/api/Gua/GetAll64gua", () => store.Gua8.SelectMany(u => store.Gua8, (u, l) => new Gua64 { id = (u.id - 1) * 8 + l.id, Name = u.Name + l.Name, Text = u.Symbol + l.Symbol }));
app.MapGet("/api/Gua/GetDivinationtypeAll", () => store.Types);
app.MapPost("/api/Gua/GetDivinationtypeItems", async (HttpRequest r) => { var id = Int(await Form(r), "id"); return store.TypeItems.Where(i => i.Pid == id); });
app.MapGet("/api/Gua/GetStatistical", (HttpContext c) =>
{
    var mine = store.Examples.Where(e => e.AdminId == Me(c).id).Select(e => e.id).ToHashSet();
    var replies = store.Replies.Where(r => mine.Contains(r.Guaid)).ToList();
    return new StatisticalEntity
    {
        GuaCount = mine.Count,
        AskCount = store.Examples.Count(e => mine.Contains(e.id) && e.IsAsk == 1),
        UnreadCount = replies.Count(r => r.IsRead == 0 && r.Who == 0),
        Available = Me(c).Available
    };
});
app.MapGet("/api/Gua/GetTodayStatistics", () => new TodayStatisticsEntity { GuaCount = store.Examples.Count(e => e.AddTime.Date == DateTime.Today), UserCount = store.Users.Count });
app.MapPost("/api/Gua/GetReplygua", async (HttpRequest r) => { var id = Int(await Form(r), "guid"); lock (store) return store.Replies.Where(x => x.Guaid == id).ToList(); });
app.MapPost("/api/Gua/SaveReplygua", (HttpContext c, ReplyguaEntity reply) =>
{
    if (store.Example(Me(c), reply.Guaid) == null) return new ReturnJson { Status = "0" };
    lock (store)
    {
        reply.id = store.Replies.Count == 0 ? 1 : store.Replies.Max(x => x.id) + 1;
        store.Replies.Add(reply);
    }
    return new ReturnJson { Status = "1", Data = reply.id };
});
app.MapPost("/api/Gua/UpdataReplygua", (ReplyguaEntity reply) =>
{
    lock (store)
    {
        var old = store.Replies.FirstOrDefault(x => x.id == reply.id);
        if (old == null) return new ReturnJson { Status = "0" };
        (old.TheContent, old.IsRead) = (reply.TheContent, reply.IsRead);
        return new ReturnJson { Status = "1" };
    }
});
app.MapPost("/api/Gua/DeleteReplygua", (ReplyguaEntity reply) => { lock (store) return new ReturnJson { Status = store.Replies.RemoveAll(x => x.id == reply.id).ToString() }; });
app.MapPost("/api/Gua/UpReadReplygua", async (HttpRequest r) =>
{
    var f = await Form(r);
    lock (store)
    {
        var replies = store.Replies.Where(x => x.Guaid == Int(f, "guid") && x.Who == Int(f, "who")).ToList();
        replies.ForEach(x => x.IsRead = Int(f, "read"));
        return replies.Count;
    }
});

// Quiz
app.MapPost("/api/Quiz/StartNewQuiz", (HttpContext c) => store.StartQuiz(Me(c)));
app.MapPost("/api/Quiz/SubmitQuiz", (HttpContext c, QuizSubmissionDto submission) => store.Grade(Me(c), submission) is { } result ? Results.Ok(result) : Results.NotFound());
app.MapPost("/api/Quiz/GetSession", (HttpContext c) => { lock (store) return store.Sessions.Where(s => s.UserId == Me(c).id).Select(s => s.Entity).ToList(); });
app.MapPost("/api/Quiz/GetAnswer/{id}", (HttpContext c, string id) => store.Sessions.FirstOrDefault(s => s.UserId == Me(c).id && s.Entity.SessionId == id)?.Result is { } result ? Results.Ok(result) : Results.NotFound());
app.MapPost("/api/Quiz/DeleSession/{id}", (HttpContext c, string id) => { lock (store) return store.Sessions.RemoveAll(s => s.UserId == Me(c).id && s.Entity.SessionId == id); });

// Book
app.MapGet("/api/Book/GetBooks/{takeCount?}", (int? takeCount) => takeCount > 0 ? store.Books.Take(takeCount.Value) : store.Books);
app.MapGet("/api/Book/GetChapters/{bookId}", (int bookId) => store.Chapters.Where(c => c.BookId == bookId));
app.MapPost("/api/Book/GetBookContent/{chapterId}", (int chapterId) => store.Contents.FirstOrDefault(c => c.MyChapter.Id == chapterId) is { } content ? Results.Ok(content) : Results.NotFound());

// Captcha: a sum to work out, drawn as an SVG data URI.
app.MapGet("/api/Captcha/GenerateNewCaptcha", () =>
{
    int a = RandomNumberGenerator.GetInt32(1, 10), b = RandomNumberGenerator.GetInt32(1, 10);
    var id = Guid.NewGuid().ToString("N");
    lock (store) store.Captchas[id] = a + b;
    var svg = $"<svg xmlns='http://www.w3.org/2000/svg' width='120' height='40'><text x='10' y='28' font-size='24'>{a} + {b} = ?</text></svg>";
    return new CaptchaResponse { CaptchaId = id, imageData = "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg)) };
});
app.MapPost("/api/Captcha/validate", (ValidateRequest request) =>
{
    lock (store)
    {
        // A captcha answers once, right or wrong.
        var known = store.Captchas.Remove(request.CaptchaId, out var answer);
        return new ValidateResponse { IsValid = known && answer == request.UserAnswer };
    }
});

app.MapPost("/api/Logs/Addlogs", (AppLogsEntity log) => { lock (store) { store.Logs.Add(log); return store.Logs.Count; } });

// Payment is a service outside this project: this stand-in never takes money, so nothing becomes paid.
app.MapGet("/api/Ailpay/PayH5", (int guaId, double TotalAmount) =>
    Results.Content($"<html><body>支付服务不可用（替身）：卦 {guaId}，{TotalAmount}￥，未支付。</body></html>", "text/html; charset=utf-8"));

app.MapHub<ChatHub>("/chat");
app.Run();

/// <summary>Messages between a user and the teacher; each connection joins its user's group.</summary>
public class ChatHub : Hub
{
    readonly Store store;
    public ChatHub(Store store) { this.store = store; }

    bz_admin? User => Context.GetHttpContext()?.Items["user"] as bz_admin;

    /// <summary>Negotiating without a valid token was refused (401), so a connection has its user.</summary>
    public override Task OnConnectedAsync() => Groups.AddToGroupAsync(Context.ConnectionId, "user:" + User!.id);

    public Task SendMessage(string to, string message, string guaId) =>
        Clients.Group("user:" + to).SendAsync("ReceiveMessage", User!.id.ToString(), message, guaId);
}

public class QuizSession
{
    public int UserId;
    public QuizSessionEntity Entity = new();
    public List<QuestionDto> Questions = new();
    public QuizResultDto? Result;
}

public class Store
{
    public AppVersion Version { get; set; } = new();
    public string Privacy { get; set; } = "";
    public List<bz_admin> Users { get; set; } = new();
    public List<DivinationtypeEntity> Types { get; set; } = new();
    public List<DivinationtypeItemsEntity> TypeItems { get; set; } = new();
    public List<Gua8> Gua8 { get; set; } = new();
    public List<BookEntity> Books { get; set; } = new();
    public List<ChapterEntity> Chapters { get; set; } = new();
    public List<BookContentEntity> Contents { get; set; } = new();
    public List<QuestionDto> Questions { get; set; } = new();
    public List<GuaExample> Examples = new();
    public List<ReplyguaEntity> Replies = new();
    public List<QuizSession> Sessions = new();
    public List<AppLogsEntity> Logs = new();
    public Dictionary<string, int> Captchas = new();
    readonly Dictionary<string, int> tokens = new();

    public static Store Load(string path) => JsonSerializer.Deserialize<Store>(File.ReadAllText(path))!;

    public static bz_admin Public(bz_admin u) => new() { id = u.id, UserName = u.UserName, Nickname = u.Nickname, Sex = u.Sex, Age = u.Age,
        MobilePhone = u.MobilePhone, Email = u.Email, Address = u.Address, Role = u.Role, Available = u.Available };

    public bz_admin? Login(string userName, string password)
    {
        lock (this)
        {
            var user = Users.FirstOrDefault(u => u.UserName == userName && u.Password == password);
            if (user == null) return null;
            var result = Public(user);
            result.tockenStr = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            tokens[result.tockenStr] = user.id;
            return result;
        }
    }

    public bz_admin? UserByToken(string? token)
    {
        lock (this) return token != null && tokens.TryGetValue(token, out var id) ? Users.First(u => u.id == id) : null;
    }

    public static YPagesEntity<T> Page<T>(IEnumerable<T> items, int pageIndex, int pageSize)
    {
        var all = items.ToList();
        pageIndex = Math.Max(pageIndex, 1);
        pageSize = pageSize <= 0 ? 10 : pageSize;
        return new YPagesEntity<T> { PageIndex = pageIndex, PageSize = pageSize, TotalCount = all.Count, Items = all.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList() };
    }

    public GuaExample Save(bz_admin user, ReqEntity req)
    {
        lock (this)
        {
            var example = new GuaExample { id = Examples.Count == 0 ? 1 : Examples.Max(e => e.id) + 1, AdminId = user.id, Title = req.txtName, Question = req.inpzs,
                IsShowConclusion = req.IsShowConclusion, AddTime = DateTime.Now, Req = req };
            req.guaId = example.id.ToString();
            var view = Reading(req);
            (example.GuaName, example.GuaText) = (view.GuaName, view.Text);
            Examples.Add(example);
            return example;
        }
    }

    /// <summary>The owner and the teacher may see and change a reading.</summary>
    public GuaExample? Example(bz_admin user, int id)
    {
        lock (this) return Examples.FirstOrDefault(e => e.id == id && (e.AdminId == user.id || user.Role == 1));
    }

    public int Update(bz_admin user, int id, Action<GuaExample> change)
    {
        var example = Example(user, id);
        if (example == null) return 0;
        lock (this) change(example);
        return 1;
    }

    /// <summary>Stand-in for the reading's computation: six lines (6–9) drawn from a hash of the question.</summary>
    public static GuaView Reading(ReqEntity req)
    {
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes($"{req.guaId}|{req.txtName}|{req.inpzs}|{req.whyarea}|{req.whyarea1}"));
        var lines = hash.Take(6).Select(b => 6 + b % 4).ToList();
        int Number(Func<int, bool> yang) => lines.Select((l, i) => yang(l) ? 1 << i : 0).Sum() + 1;
        return new GuaView
        {
            guaId = req.guaId,
            GuaName = $"第{Number(l => l % 2 == 1)}卦",
            BianGuaName = $"第{Number(l => l == 7 || l == 6)}卦",
            Yao = lines.Select((l, i) => $"{i + 1}: {l}").ToList(),
            Text = string.Join("", lines.AsEnumerable().Reverse().Select(l => l % 2 == 1 ? "⚊" : "⚋"))
        };
    }

    public QuizSessionDto StartQuiz(bz_admin user)
    {
        var session = new QuizSession { UserId = user.id, Entity = new QuizSessionEntity { SessionId = Guid.NewGuid().ToString("N"), StartTime = DateTime.Now, TotalQuestions = Questions.Count } };
        session.Questions = Questions;
        lock (this) Sessions.Add(session);
        // The correct options stay on the server until the quiz is graded.
        return new QuizSessionDto
        {
            SessionId = session.Entity.SessionId,
            TotalQuestions = Questions.Count,
            CurrentQuestion = Questions.Select(q => new QuestionDto { Id = q.Id, CategoryName = q.CategoryName, Content = q.Content, QuestionType = q.QuestionType,
                Options = q.Options.Select(o => new OptionDto { OptionKey = o.OptionKey, Content = o.Content }).ToList() }).ToList()
        };
    }

    public QuizResultDto? Grade(bz_admin user, QuizSubmissionDto submission)
    {
        var session = Sessions.FirstOrDefault(s => s.UserId == user.id && s.Entity.SessionId == submission.SessionId);
        if (session == null) return null;
        var result = new QuizResultDto { SessionId = session.Entity.SessionId, TotalQuestions = session.Questions.Count };
        foreach (var question in session.Questions)
        {
            var selected = submission.Answers.FirstOrDefault(a => a.QuestionId == question.Id)?.SelectedOptions.Where(o => o != "").ToList() ?? new List<string>();
            var correct = question.Options.Where(o => o.IsCorrect).Select(o => o.OptionKey);
            var right = selected.Order().SequenceEqual(correct.Order());
            result.QuestionResults.Add(new QuestionResultDto { MyQuestion = question, SelectedOptions = selected, IsCorrect = right });
            if (right) result.CorrectCount++;
        }
        session.Result = result;
        session.Entity.Score = result.CorrectCount;
        return result;
    }
}
