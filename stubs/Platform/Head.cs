// The platform head's part for App6Yao (stand-in; there is no MAUI platform here): it builds the app through
// MauiProgram, opens App's window, shows pages (raising Appearing as a platform does), and
// answers alerts and prompts: they are printed and recorded, and a prompt takes the next queued answer.
using System.Reflection;
using Entity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace App6Yao.Platform
{
    public static class Head
    {
        public static List<string> Alerts { get; } = new();
        public static Queue<string?> PromptAnswers { get; } = new();
        public static Window Window { get; private set; } = null!;
        public static Shell Shell => (Shell)Window.Page!;

        /// <summary>Starts the UI thread and opens App's window on it against the back end at baseUrl; gives its first page.</summary>
        public static Task<Page> Start(string baseUrl, string dataDirectory)
        {
            StatisticalEntity.BaseUrl = baseUrl.EndsWith('/') ? baseUrl : baseUrl + "/";
            Essentials.Init(dataDirectory, "1.0.0");
            UiThread.Error += e => Console.WriteLine("UI error: " + e.Message);
            UiThread.Start();
            return UiThread.Run(() =>
            {
                var mauiApp = MauiProgram.CreateMauiApp();
                var services = new ServiceCollection();
                services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", (_, _) => (page, a) =>
                {
                    Record($"alert: {a.Title}: {a.Message}");
                    return Task.FromResult(a.Accept != null);
                });
                services.AddKeyedSingleton<Func<Page, PromptArguments, Task<string?>>>("Microsoft.Maui.Controls.DisplayPrompt", (_, _) => (page, a) =>
                {
                    var answer = PromptAnswers.Count > 0 ? PromptAnswers.Dequeue() : null;
                    Record($"prompt: {a.Title}: {a.Message} → {answer}");
                    return Task.FromResult(answer);
                });
                var context = new MauiContext(new Services(services.BuildServiceProvider(), mauiApp.Services));
                var app = (IApplication)mauiApp.Services.GetRequiredService<IApplication>();
                var window = (Window)app.CreateWindow(new ActivationState(context));
                var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window)!;
                void ShowAlerts()
                {
                    var subscription = alerts.GetType().GetMethod("TryCreateDelegateSubscription", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(alerts, new object[] { context });
                    alerts.GetType().GetField("_subscription", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(alerts, subscription);
                }
                ShowAlerts();
                ((Application)app).ModalPushed += (_, e) => Appear(e.Modal);
                // Whoever navigated to it, a page that the window shows has its view.
                ((Application)app).PageAppearing += (_, page) => Enable(page);
                DependencyService.RegisterSingleton<IUpdateService>(new UpdateDownloader());
                Window = window;
                window.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName != nameof(Window.Page)) return;
                    // The window drops the alert handlers once it has taken the new page.
                    UiThread.Post(ShowAlerts);
                    Appear(window.Page!);
                };
                return Task.FromResult(Appear(window.Page!));
            });
        }

        static void Record(string text)
        {
            lock (Alerts) Alerts.Add(text);
            Console.WriteLine(text);
        }

        /// <summary>Shows a tab's page, made from its template the first time, and raises its Appearing (the page shown before disappears).</summary>
        public static Page OpenTab(int index)
        {
            var shown = Shell.CurrentItem.CurrentItem;
            (shown.Stack.LastOrDefault() ?? shown.CurrentItem.Content as Page)?.SendDisappearing();
            var content = Shell.Items[0].Items[index].Items[0];
            if (content.Content is not Page page)
            {
                content.Content = page = (Page)content.ContentTemplate.CreateContent();
                page.Parent ??= content;
            }
            Shell.CurrentItem = Shell.Items[0].Items[index];
            return Appear(page);
        }

        /// <summary>Goes to a route as the app does (the shell raises Appearing); gives the page it lands on.</summary>
        public static async Task<Page> GoTo(string route)
        {
            await Shell.GoToAsync(route);
            return Shell.CurrentPage;
        }

        public static Page Appear(Page page)
        {
            Enable(page);
            page.SendAppearing();
            return page;
        }

        // A platform enables a page once its view exists; alerts wait until then.
        static void Enable(Page page) =>
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.SetValue(page, true);

        /// <summary>Downloads the update package; installing it is left to the device.</summary>
        sealed class UpdateDownloader : IUpdateService
        {
            public async Task DownloadUpdateAsync(string url, string path, IProgress<double> progress, CancellationToken cancellationToken)
            {
                using var http = new HttpClient();
                using var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
                response.EnsureSuccessStatusCode();
                var total = response.Content.Headers.ContentLength ?? -1;
                await using var source = await response.Content.ReadAsStreamAsync(cancellationToken);
                await using var target = File.Create(path);
                var buffer = new byte[16384];
                long done = 0;
                int read;
                while ((read = await source.ReadAsync(buffer, cancellationToken)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read), cancellationToken);
                    done += read;
                    if (total > 0) progress.Report((double)done / total);
                }
                Console.WriteLine($"update: {done} bytes → {path}");
            }
        }

        sealed class Services : IServiceProvider, IKeyedServiceProvider
        {
            readonly IKeyedServiceProvider own;
            readonly IServiceProvider app;
            public Services(IServiceProvider own, IServiceProvider app) { this.own = (IKeyedServiceProvider)own; this.app = app; }
            public object? GetService(Type serviceType) => app.GetService(serviceType);
            public object? GetKeyedService(Type serviceType, object? serviceKey) =>
                own.GetKeyedService(serviceType, serviceKey) ?? (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
            public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
                GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException(serviceType + " " + serviceKey);
        }
    }
}
