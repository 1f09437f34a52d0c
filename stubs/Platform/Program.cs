// The start: what a platform head does for App6Yao, then a short report of what opened.
// dotnet run --project stubs/Platform -- [--baseurl URL] [--data DIR] [--once]
// The back end's address comes from --baseurl or APP6YAO_BASEURL (default http://localhost:5080/).
// A page shown before the shell (the first-start consent) prints its buttons and taps the one typed in.
using App6Yao.Platform;
using App6Yao.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

string? Option(string name) => Array.IndexOf(args, name) is var i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
var baseUrl = Option("--baseurl") ?? Environment.GetEnvironmentVariable("APP6YAO_BASEURL") ?? "http://localhost:5080/";
var data = Option("--data") ?? Environment.GetEnvironmentVariable("APP6YAO_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".app6yao");

var page = await Head.Start(baseUrl, data);
while (page is not Shell)
{
    var buttons = await UiThread.Run(() => Task.FromResult(page.GetVisualTreeDescendants().OfType<Button>().ToList()));
    Console.WriteLine($"{page.Title}: {string.Join(" / ", buttons.Select(b => b.Text))}?");
    if (Console.ReadLine()?.Trim() is not { } answer) return;
    page = await UiThread.Run(() => { buttons.FirstOrDefault(b => b.Text == answer)?.SendClicked(); return Task.FromResult(Head.Window.Page!); });
}
var shell = (Shell)page;
await UiThread.Run(async () =>
{
    Console.WriteLine($"opened {shell.GetType().Name} against {baseUrl}");
    Console.WriteLine("tabs: " + string.Join(", ", shell.Items[0].Items.Select(i => i.Title)));
    var first = Head.OpenTab(0);
    var model = (SaveGuaModel)first.BindingContext;
    Console.WriteLine($"{first.GetType().Name}: {model.FirstLevelItems.Count} categories: {string.Join(" ", model.FirstLevelItems.Select(i => i.TypeName))}");
    var signedIn = await App6Yao.App.AutoLogin();
    Console.WriteLine(signedIn ? $"signed in as {App6Yao.App.user.UserName} (role {App6Yao.App.user.Role}), credits {App6Yao.App.user.Available}" : Preferences.Default.ContainsKey("UserName") ? "guest: the saved user's sign-in was refused" : "guest: no saved user");
    if (signedIn)
    {
        var records = (YaoGuaRecordModel)Head.OpenTab(1).BindingContext;
        await records.ExecuteLoadItemsCommand();
        Console.WriteLine($"records: {records.Items.Count} on the first page");
        Console.WriteLine($"messages: {(App6Yao.App.client?.IsConnected() == true ? "connected to chat" : "not connected")}");
    }
    return 0;
});
if (!args.Contains("--once"))
{
    Console.WriteLine("running; Ctrl+C stops");
    await Task.Delay(Timeout.Infinite);
}
