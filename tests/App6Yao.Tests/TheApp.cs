// Starts the back-end replacement in this process on a free port and the app against it through the
// platform head, once for all app-flow tests; they run one after another on the app's UI thread.
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Sockets;
using System.Diagnostics.Metrics;
using App6Yao.Platform;
using Entity;
using Microsoft.Maui.Controls;
using Xunit;

[CollectionDefinition("app", DisableParallelization = true)]
public class AppCollection { }

public static class TheApp
{
    public static string BaseUrl { get; private set; } = "";
    static readonly Lazy<Task<Shell>> started = new(Start);
    static long requestsOut;
    static readonly MeterListener requests = CountRequests();

    static MeterListener CountRequests()
    {
        var listener = new MeterListener { InstrumentPublished = (instrument, l) => { if (instrument.Name == "http.client.active_requests") l.EnableMeasurementEvents(instrument); } };
        listener.SetMeasurementEventCallback<long>((_, change, _, _) => Interlocked.Add(ref requestsOut, change));
        listener.Start();
        return listener;
    }
    public static Task Started => started.Value;

    static async Task<Shell> Start()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        BaseUrl = $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        var backEnd = typeof(Store).Assembly.EntryPoint!;
        new Thread(() => backEnd.Invoke(null, new object[] { new[] { "--urls", BaseUrl.TrimEnd('/'), "--Logging:LogLevel:Default=Warning" } })) { IsBackground = true }.Start();
        using var http = new HttpClient();
        for (var i = 0; ; i++)
        {
            try { (await http.GetAsync(BaseUrl + "api/Account/GetVersion")).EnsureSuccessStatusCode(); break; }
            catch (HttpRequestException) when (i < 100) { await Task.Delay(100); }
        }
        var data = Path.Combine(Path.GetTempPath(), "app6yao-tests-" + Guid.NewGuid().ToString("N"));
        // A first start: the user agrees to the terms and privacy policy.
        var consent = await Head.Start(BaseUrl, data);
        await UiThread.Run(() => { Tap(consent, "同意"); return Task.FromResult(0); });
        return Head.Shell;
    }

    /// <summary>Runs a step on the app's UI thread, as a tap would.</summary>
    public static async Task<T> Run<T>(Func<Task<T>> step)
    {
        await started.Value;
        return await UiThread.Run(step);
    }

    public static Task Run(Func<Task> step) => Run(async () => { await step(); return 0; });

    /// <summary>Waits on the UI thread until what the app shows meets the condition.</summary>
    public static Task Until(Func<bool> condition, string what) => Until(() => Task.FromResult(condition()), what);

    public static async Task Until(Func<Task<bool>> condition, string what)
    {
        for (var i = 0; i < 200; i++)
        {
            if (await UiThread.Run(condition)) return;
            await Task.Delay(50);
        }
        Assert.Fail("timed out waiting for " + what);
    }

    /// <summary>Closes what earlier steps opened, then signs in with a saved user the way the app does at start, or signs out when name is null.</summary>
    public static Task SignIn(string? name, string? password = null) => Run(async () =>
    {
        Preferences.Default.Clear(); // first, so the pages that appear as the stacks close sign no one in again
        while (Head.Shell.Navigation.ModalStack.Count > 0) await Head.Shell.Navigation.PopModalAsync(false);
        foreach (var tab in Head.Shell.Items[0].Items) if (tab.Stack.Count > 1) await tab.Navigation.PopToRootAsync(false);
        // A sign-in that a page began earlier would land on top of this one: wait until no request has been out for 100 ms.
        for (int quiet = 0, i = 0; quiet < 5 && i < 250; quiet = Volatile.Read(ref requestsOut) == 0 ? quiet + 1 : 0, i++) await Task.Delay(20);
        StatisticalEntity.Token = null;
        App6Yao.App.user = new bz_admin { Role = 3 };
        App6Yao.App.client = null;
        if (name == null) return;
        Preferences.Default.Set("UserName", name);
        await SecureStorage.Default.SetAsync("Password", password!);
        Assert.True(await App6Yao.App.AutoLogin());
    });

    /// <summary>The popup that is open on top, as the toolkit stand-in shows it.</summary>
    public static T Popup<T>() where T : Element =>
        (T)(object)((ContentPage)Head.Shell.Navigation.ModalStack.Last()).Content;

    public static bool PopupOpen<T>() => Head.Shell.Navigation.ModalStack.LastOrDefault() is ContentPage { Content: T };

    /// <summary>Raises a handler the XAML wires to a control that has no text to find it by.</summary>
    public static void Click(Page page, string handler) =>
        page.GetType().GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.Invoke(page, new object?[] { null, EventArgs.Empty });

    /// <summary>The rows a list shows: its item template made for each item, as a platform makes them.</summary>
    public static List<View> Rows(CollectionView list) => list.ItemsSource.Cast<object>().Select(item =>
    {
        var row = (View)list.ItemTemplate.CreateContent();
        row.BindingContext = item;
        row.Parent = list;
        return row;
    }).ToList();

    /// <summary>Taps a row of a single-selection list.</summary>
    public static void Select(View row) => ((CollectionView)row.Parent).SelectedItem = row.BindingContext;

    /// <summary>What a row shows, its labels' texts in order.</summary>
    public static string Shows(Element row) =>
        string.Join(" ", row.GetVisualTreeDescendants().OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text));

    /// <summary>Types into the entry that shows the placeholder.</summary>
    public static void Type(Element root, string placeholder, string text) =>
        root.GetVisualTreeDescendants().OfType<Entry>().First(e => e.Placeholder == placeholder).Text = text;

    public static void Tap(Element root, string text) =>
        root.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == text).SendClicked();

    public static string LastAlert() { lock (Head.Alerts) return Head.Alerts.LastOrDefault() ?? ""; }
}

/// <summary>Another user on another phone: signs in over HTTP and listens and sends on the chat hub.</summary>
public sealed class OtherUser
{
    readonly HttpClient http = new();
    public readonly List<string[]> Received = new();
    public HubConnection Hub = null!;

    /// <summary>Registers a new user (one credit) with the password pw123456; gives the name.</summary>
    public static async Task<string> Register()
    {
        await TheApp.Started;
        var name = "u" + Guid.NewGuid().ToString("N")[..8];
        using var http = new HttpClient();
        (await http.PostAsJsonAsync(TheApp.BaseUrl + "api/Account/UserRegister", new { UserName = name, Password = "pw123456" })).EnsureSuccessStatusCode();
        return name;
    }

    public static async Task<OtherUser> SignIn(string name, string password)
    {
        var other = new OtherUser();
        var response = await other.http.PostAsync(TheApp.BaseUrl + "api/Account/LoginingApp",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["UserName"] = name, ["Password"] = password }));
        var token = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("tockenStr").GetString();
        other.http.DefaultRequestHeaders.Authorization = new("Bearer", token);
        other.Hub = new HubConnectionBuilder().WithUrl(TheApp.BaseUrl + "chat", o => o.AccessTokenProvider = () => Task.FromResult(token)).Build();
        other.Hub.On<string, string, string>("ReceiveMessage", (from, message, guaId) => { lock (other.Received) other.Received.Add(new[] { from, message, guaId }); });
        await other.Hub.StartAsync();
        return other;
    }

    public async Task<JsonElement> Post(string route, object body) =>
        await (await http.PostAsJsonAsync(TheApp.BaseUrl + route, body)).Content.ReadFromJsonAsync<JsonElement>();

    public async Task Form(string route, string key, object value) =>
        (await http.PostAsync(TheApp.BaseUrl + route, new FormUrlEncodedContent(new Dictionary<string, string> { [key] = value.ToString()! }))).EnsureSuccessStatusCode();

    /// <summary>Saves and asks a reading as this user; gives its id.</summary>
    public async Task<int> Ask(string question)
    {
        var id = (await Post("api/Gua/Save", new { txtName = "李四", txtNL = 40, inpzs = question, whyarea = 1, rdoSex = "1" })).GetProperty("Data").GetInt32();
        await Form("api/Gua/UpExamplsAsk", "eid", id);
        return id;
    }

    public Task Send(string to, string message, int guaId) => Hub.SendAsync("SendMessage", to, message, guaId.ToString());
}
