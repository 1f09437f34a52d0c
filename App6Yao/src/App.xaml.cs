/*
 * Application entry point. On construction it applies a saved UI language and builds the single
 * business-service client that the rest of the app reaches through static fields. The first window
 * shows a consent page until the user accepts; a stored flag then makes later launches open the
 * shell directly. Static members keep the current user, the message-hub connection and two events
 * that pages subscribe to. AutoLogin signs in again with the saved name and password. An incoming
 * hub message raises the count event and, when its id parses, the per-record reply event, both on
 * the UI thread.
 */
using APIServeric;
using AppEntity;
using Entity;
using System.Globalization;
using App6Yao.Resources.Strings;
using CommunityToolkit.Mvvm.Messaging;

namespace App6Yao
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in the App constructor, so static code must not use it before App exists.
        /// </summary>
        public static BusinessService businessService = null!;
        /// <summary>
        /// Null until loginSignalRService creates it, and set back to null on sign-out.
        /// </summary>
        public static SignalRService? client;
        public static AppVersion? version;
        /// <summary>当前用户；未登录时是游客（Role 3）</summary>
        public static bz_admin user = new bz_admin { Role = 3 };

        public delegate void GuaListRefreshHandler();
        /// <summary>记录或消息数有变化</summary>
        public static event Action? ChangeNum;
        /// <summary>某一卦有新回复，参数是卦的 id</summary>
        public static event Action<int>? ChangeReplygua;

        public App()
        {
            InitializeComponent();
            // Only a language the user chose and saved overrides the system culture. The "zh-CN"
            // fallback is not reached here, because the key was just checked.
            if (Preferences.Default.ContainsKey("languageCode"))
            {
                // Sets the UI culture, the formatting culture and the resource culture together,
                // so resource strings and number or date formats follow one language.
                CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = AppResources.Culture =
                    new CultureInfo(Preferences.Default.Get("languageCode", "zh-CN"));
            }
            // Receives BaseUrl's value as it is at this moment.
            businessService = new BusinessService(new HttpRestClient(StatisticalEntity.BaseUrl));
        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            // The presence of the key alone counts as consent; its stored value is not read.
            if (Preferences.Default.ContainsKey("Yszc")) return new Window(new AppShell());
            // 首次启动：先请用户同意用户协议和隐私政策
            var window = new Window();
            // The callback captures window, so after consent the same window swaps its page to the
            // shell rather than opening a new window.
            window.Page = new Views.PrivacyPolicyPage(() =>
            {
                // Saved before the page switch, so the consent page is skipped on the next launch
                // even if the app closes right away.
                Preferences.Default.Set("Yszc", 1);
                window.Page = new AppShell();
            });
            return window;
        }

        public static void OnNumChanged() => ChangeNum?.Invoke();

        /// <summary>
        /// Raises the same event as OnNumChanged, so subscribers cannot tell the two apart.
        /// </summary>
        public static void OnChangeAskChanged() => ChangeNum?.Invoke();

        /// <summary>用保存的账号重新登录，取回当前的用户和可用次数；登录成功时为 true</summary>
        public static async Task<bool> AutoLogin()
        {
            // Without a saved name there is nothing to try; a missing password is sent as an empty
            // string.
            if (!Preferences.Default.ContainsKey("UserName")) return false;
            var result = await businessService.GetToken(Preferences.Default.Get("UserName", ""), await SecureStorage.Default.GetAsync("Password") ?? "");
            // A null reply leaves App.user unchanged, so a guest stays a guest.
            if (result == null) return false;
            user = result;
            // Guests do not join the message hub.
            if (user.Role != 3) await loginSignalRService();
            // Sent only after a successful login, so pages refresh for the new account.
            WeakReferenceMessenger.Default.Send(new LoginRefreshMessage());
            return true;
        }

        /// <summary>连接消息中心；对方发来的消息刷新记录和回复</summary>
        public static async Task loginSignalRService()
        {
            // A live connection is reused, so repeated logins do not register the handler twice. A
            // connection that exists but is down gets replaced.
            if (client != null && client.IsConnected()) return;
            client = new SignalRService();
            // If no connection could be built, return without adding handlers or starting.
            if (client._connection == null) return;
            client.On<string, string, string>("ReceiveMessage", (from, message, guaId) =>
            {
                // Hub callbacks may arrive on a background thread, so the events are raised on the
                // main thread, where subscribers can touch the UI.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    OnNumChanged();
                    // The record id arrives as text: "42" raises ChangeReplygua(42), while a
                    // non-numeric id only updates the counts.
                    if (int.TryParse(guaId, out var id)) ChangeReplygua?.Invoke(id);
                });
            });
            await client.StartAsync();
        }

        public static async Task SendMessageAsync(string to, string message, string guaId)
        {
            // Does nothing when no connection exists, as for guests.
            if (client?._connection == null) return;
            await client.SendAsync("SendMessage", to, message, guaId);
        }

        /// <summary>下载更新前申请读写存储权限（只有安卓上登记了这个权限）</summary>
        public static async Task RequestPermissionsAndCheckForUpdate()
        {
            // Get returns an implementation only where one was registered; otherwise it yields
            // null and the request is skipped.
            var permission = DependencyService.Get<IReadWritePermission>();
            if (permission != null && await permission.CheckStatusAsync() != PermissionStatus.Granted)
                await permission.RequestAsync();
        }
    }

    public interface IReadWritePermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
    }

    public interface IUpdateService
    {
        Task DownloadUpdateAsync(string url, string path, IProgress<double> progress, CancellationToken cancellationToken);
    }
}
