// Stand-in for what a MAUI platform head provides: the UI thread and its dispatcher, and the Essentials
// implementations the app calls (Preferences kept in a JSON file, SecureStorage in a file that only this
// user may read, FileSystem, Launcher, AppInfo, VersionTracking, DeviceDisplay) and the permission
// answers. Init wires them in where a platform head would.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace App6Yao.Platform
{
    public static class Essentials
    {
        /// <summary>The URIs handed to the launcher, in order.</summary>
        public static List<Uri> Opened => launcher.Opened;
        static readonly PlainLauncher launcher = new();

        public static void Init(string dataDirectory, string version)
        {
            Directory.CreateDirectory(dataDirectory);
            var fileSystem = new PlainFileSystem(dataDirectory);
            var appInfo = new PlainAppInfo(version);
            Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataDirectory, "preferences.json")));
            Set(typeof(SecureStorage), "SetDefault", new FileSecureStorage(Path.Combine(dataDirectory, "secure.json")));
            Set(typeof(FileSystem), "SetCurrent", fileSystem);
            Set(typeof(Launcher), "SetDefault", launcher);
            Set(typeof(AppInfo), "SetCurrent", appInfo);
            Set(typeof(VersionTracking), "SetDefault", new PlainVersionTracking(appInfo));
            Set(typeof(DeviceDisplay), "SetCurrent", new PlainDeviceDisplay());
            typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, new object[] { (Func<bool>)(() => UiThread.IsCurrent), (Action<Action>)UiThread.Post });
            DispatcherProvider.SetCurrent(new UiDispatcherProvider());
            Microsoft.Maui.Controls.DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new FontNamedSizes());
            PlatformPermissions.Init();
        }

        static void Set(Type type, string method, object implementation) =>
            type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, new[] { implementation });
    }

    /// <summary>The app's UI thread: one thread that runs posted work in order, with its own SynchronizationContext.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        static readonly BlockingCollection<(SendOrPostCallback, object?)> queue = new();
        static readonly UiThread context = new();
        static Thread? thread;

        public static bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>Errors that reached the UI thread unhandled, as a platform would report them.</summary>
        public static event Action<Exception>? Error;

        public static void Start()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(context);
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try { callback(state); }
                    catch (Exception e) { Error?.Invoke(e); }
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public static void Post(Action action) => queue.Add((_ => action(), null));

        /// <summary>Runs the work on the UI thread and waits for it there.</summary>
        public static Task<T> Run<T>(Func<Task<T>> work)
        {
            var done = new TaskCompletionSource<T>();
            Post(async () =>
            {
                try { done.SetResult(await work()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        public override void Post(SendOrPostCallback d, object? state) => queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object? state)
        {
            if (IsCurrent) d(state); else Run(() => { d(state); return Task.FromResult(0); }).Wait();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class UiDispatcherProvider : IDispatcherProvider
    {
        static readonly UiDispatcher dispatcher = new();
        public IDispatcher? GetForCurrentThread() => dispatcher;
    }

    sealed class UiDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => !UiThread.IsCurrent;
        public bool Dispatch(Action action) { UiThread.Post(action); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { _ = Task.Delay(delay).ContinueWith(_ => UiThread.Post(action)); return true; }
        public IDispatcherTimer CreateTimer() => new UiTimer();
    }

    sealed class UiTimer : IDispatcherTimer
    {
        Timer? timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;
        public void Start()
        {
            timer ??= new Timer(_ => UiThread.Post(() =>
            {
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }
        public void Stop() { timer?.Dispose(); timer = null; }
    }

    sealed class FilePreferences : IPreferences
    {
        readonly string path;
        readonly Dictionary<string, JsonElement> values;

        public FilePreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))! : new();
        }

        static string Key(string key, string? sharedName) => sharedName == null ? key : sharedName + "/" + key;
        public bool ContainsKey(string key, string? sharedName = null) { lock (values) return values.ContainsKey(Key(key, sharedName)); }
        public void Remove(string key, string? sharedName = null) { lock (values) { values.Remove(Key(key, sharedName)); Save(); } }
        /// <summary>
        /// Clears every key whatever sharedName is passed, whereas MAUI's
        /// Preferences.Clear(sharedName) clears only that shared container.
        /// </summary>
        public void Clear(string? sharedName = null) { lock (values) { values.Clear(); Save(); } }
        public void Set<T>(string key, T value, string? sharedName = null)
        {
            lock (values) { values[Key(key, sharedName)] = JsonSerializer.SerializeToElement(value); Save(); }
        }
        public T Get<T>(string key, T defaultValue, string? sharedName = null)
        {
            lock (values) return values.TryGetValue(Key(key, sharedName), out var value) ? value.Deserialize<T>()! : defaultValue;
        }
        void Save() => File.WriteAllText(path, JsonSerializer.Serialize(values));
    }

    /// <summary>The device's key store: its values in their own file, readable by this user alone.</summary>
    sealed class FileSecureStorage : ISecureStorage
    {
        /// <summary>
        /// The values sit in the file as plain JSON text, whereas MAUI's SecureStorage encrypts
        /// them through the platform's key store.
        /// </summary>
        readonly FilePreferences values;

        public FileSecureStorage(string path)
        {
            if (!File.Exists(path)) File.WriteAllText(path, "{}");
            if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            values = new FilePreferences(path);
        }

        public Task<string?> GetAsync(string key) => Task.FromResult(values.Get<string?>(key, null));
        public Task SetAsync(string key, string value) { values.Set(key, value); return Task.CompletedTask; }
        public bool Remove(string key) { var had = values.ContainsKey(key); values.Remove(key); return had; }
        public void RemoveAll() => values.Clear();
    }

    sealed class PlainFileSystem : IFileSystem
    {
        public PlainFileSystem(string directory)
        {
            AppDataDirectory = directory;
            CacheDirectory = Directory.CreateDirectory(Path.Combine(directory, "cache")).FullName;
        }
        public string CacheDirectory { get; }
        public string AppDataDirectory { get; }
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    /// <summary>No browser here: an opened URI is recorded and printed.</summary>
    sealed class PlainLauncher : ILauncher
    {
        public List<Uri> Opened { get; } = new();
        /// <summary>
        /// Answers true for any URI, whereas the platform launcher answers whether some installed
        /// app can open it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri)
        {
            lock (Opened) Opened.Add(uri);
            Console.WriteLine("launcher: " + uri);
            return Task.FromResult(true);
        }
        /// <summary>
        /// Opening a file always gives false and opens nothing, whereas MAUI hands the file to an
        /// app that can show it.
        /// </summary>
        public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    sealed class PlainAppInfo : IAppInfo
    {
        public PlainAppInfo(string version) { VersionString = version; }
        public string PackageName => "App6Yao";
        public string Name => "App6Yao";
        public string VersionString { get; }
        public Version Version => Version.Parse(VersionString);
        public string BuildString => Version.Build.ToString();
        /// <summary>
        /// Does nothing here, whereas MAUI opens the app's page in the system settings.
        /// </summary>
        public void ShowSettingsUI() { }
        /// <summary>
        /// Always Light, whereas MAUI reports the theme the system is set to.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
        public Microsoft.Maui.ApplicationModel.LayoutDirection RequestedLayoutDirection => Microsoft.Maui.ApplicationModel.LayoutDirection.LeftToRight;
    }

    sealed class PlainVersionTracking : IVersionTracking
    {
        readonly IAppInfo app;
        public PlainVersionTracking(IAppInfo app) { this.app = app; }
        /// <summary>
        /// Track records nothing, and every answer below is fixed: no launch counts as a first one
        /// and there is no previous version. MAUI instead keeps the versions and builds seen across
        /// launches.
        /// </summary>
        public void Track() { }
        public bool IsFirstLaunchEver => false;
        public bool IsFirstLaunchForCurrentVersion => false;
        public bool IsFirstLaunchForCurrentBuild => false;
        public string CurrentVersion => app.VersionString;
        public string CurrentBuild => app.BuildString;
        public string? PreviousVersion => null;
        public string? PreviousBuild => null;
        public string? FirstInstalledVersion => CurrentVersion;
        public string? FirstInstalledBuild => CurrentBuild;
        public IReadOnlyList<string> VersionHistory => new[] { CurrentVersion };
        public IReadOnlyList<string> BuildHistory => new[] { CurrentBuild };
        public bool IsFirstLaunchForVersion(string version) => false;
        public bool IsFirstLaunchForBuild(string build) => false;
    }

    /// <summary>The sizes a phone gives named font sizes such as "Body".</summary>
    sealed class FontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            Microsoft.Maui.Controls.NamedSize.Micro or Microsoft.Maui.Controls.NamedSize.Caption => 12,
            Microsoft.Maui.Controls.NamedSize.Small => 14,
            Microsoft.Maui.Controls.NamedSize.Medium or Microsoft.Maui.Controls.NamedSize.Subtitle => 18,
            Microsoft.Maui.Controls.NamedSize.Large or Microsoft.Maui.Controls.NamedSize.Title => 22,
            _ => 16
        };
    }

    /// <summary>A phone-sized display.</summary>
    sealed class PlainDeviceDisplay : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }
        public DisplayInfo MainDisplayInfo => new(1080, 2340, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
        /// <summary>
        /// Adding or removing a handler does nothing, so this event is never raised, whereas MAUI
        /// raises it when the display's size, rotation or density changes. MainDisplayInfo above is
        /// fixed as well.
        /// </summary>
        public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
    }
}
