/*
 * Drives the user's own page. It offers commands that navigate or open popups depending on the
 * user's role, plus labels chosen by role and by the saved user name. When a token is present,
 * InitAsync loads statistics for non-guest roles and compares the server version with the
 * installed one to set IsUpapp. InitAsync runs once from the constructor and again whenever a
 * LoginRefreshMessage arrives through WeakReferenceMessenger. After each run the computed labels
 * are re-announced on the main thread, because their getters read state that changes outside this
 * class. Role 3 gets the login and register paths, role 1 gets the question-record path, and role
 * 2 gets settings and feedback.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Entity;
using Newtonsoft.Json;
using Sentry;

namespace App6Yao.ViewModels
{
    public class MyPageModel : BaseViewModel, IRecipient<LoginRefreshMessage>
    {

        StatisticalEntity _statisticalEntity;
        public Command GotoAskCommand { get; }
        public Command GotoSetCommand { get; set; }
        public Command IsloginOutCommand { get; }
        public Command UseerModifyCommand { get; }
        public Command YuGuaCommand { get; }
        public Command YszcCommand { get; }
        public Command AboutMeCommand { get; }
        public Command GoyyzfsCommand { get; }
        public Command GoUpAppCommand { get; }
        public Command FeedbackCommand { get; }

        public MyPageModel()
        {
            GotoAskCommand = new Command(GotoAsk);
            GotoSetCommand = new Command(GotoSet);
            IsloginOutCommand = new Command(IsloginOutF);
            UseerModifyCommand = new Command(UseerModifyF);
            YuGuaCommand = new Command(YuGua);
            YszcCommand = new Command(Yszc);
            AboutMeCommand = new Command(AboutMe);
            GoyyzfsCommand = new Command(Goyyzfs);
            FeedbackCommand = new Command(Feedback);
            GoUpAppCommand = new Command(GoUpApp);
            // The catch only sees exceptions thrown before InitAsync's first await. Later failures
            // are stored in InitTasks, which callers can await.
            try
            {
                InitTasks = InitAsync();
            }
            catch (Exception ex)
            {
                SentrySdk.CaptureMessage("六爻卦摊点我的出错");
            }
            // The weak messenger does not keep this instance alive, and the finalizer unregisters
            // it once it is collected.
            WeakReferenceMessenger.Default.Register<LoginRefreshMessage>(this);
        }
        ~MyPageModel()
        {
            WeakReferenceMessenger.Default.Unregister<LoginRefreshMessage>(this);
        }

        /// <summary>
        /// The message can arrive on any thread, so the refresh is posted to the main thread and
        /// the sender does not wait for it.
        /// </summary>
        public void Receive(LoginRefreshMessage message)
        {
            // 在主线程执行，避免 UI 线程问题
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await RefreshAfterLogin();
            });
        }

        private async Task RefreshAfterLogin()
        {
            try
            {
                await InitAsync(); // 重新调用初始化方法

                // 重新触发属性更新通知
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    OnPropertyChanged(nameof(UserName));
                    OnPropertyChanged(nameof(MyYaoGuaRecord));
                    OnPropertyChanged(nameof(IsloginOut));
                    OnPropertyChanged(nameof(UserInf));
                });
            }
            catch (Exception ex)
            {
                SentrySdk.CaptureException(ex);
            }
        }

        public Task InitTasks { get; private set; }
        // 初始化异步任务
        private async Task InitAsync()
        {
            // Without a token nothing is fetched, so the statistics and IsUpapp keep their
            // previous values.
            if (!string.IsNullOrEmpty(StatisticalEntity.Token))
            {
                // Statistics are skipped for role 3 and when UserInf is null.
                if (UserInf != null && UserInf.Role != 3)
                {
                    statisticalEntity = await App.businessService.GetStatistical();
                }
                var result = await App.businessService.GetVersion();
                if (result != null)
                {
                    // Data holds serialized AppVersion text. The parsed object is also stored in
                    // App.version, where PayPageViewModel reads its prices.
                    var resString = result.Data.ToString();
                    var resappversion = JsonConvert.DeserializeObject<AppVersion>(resString);
                    App.version = resappversion;
                    string currentVersion = VersionTracking.CurrentVersion;

                    // System.Version compares part by part as numbers: a server version of 1.2.10
                    // against an installed 1.2.9 sets IsUpapp, while 1.2.9 against 1.2.10 clears
                    // it. A string that is not a version makes Parse throw.
                    if (System.Version.Parse(resappversion.VersionDetail) > System.Version.Parse(currentVersion))
                    {
                        IsUpapp = true;
                    }
                    else
                    {
                        IsUpapp = false;
                    }
                    // 回到主线程更新 UI
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        OnPropertyChanged(nameof(IsUpapp));
                    });
                }
            }

        }
        private bool isRefreshing;

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }
        bool _isUpapp;
        public bool IsUpapp
        {
            get { return _isUpapp; }
            set { _isUpapp = value; OnPropertyChanged(nameof(IsUpapp)); }
        }

        private async Task RefreshPage()
        {

            IsRefreshing = true;
        }

        /// <summary>
        /// A saved user name gives the account label followed by that name; without the key, the
        /// guest label is returned.
        /// </summary>
        public string UserName
        {
            get
            {
                string strN = App6Yao.Resources.Strings.AppResources.游客;
                if (Preferences.Default.ContainsKey("UserName"))
                {
                    strN = App6Yao.Resources.Strings.AppResources.账号 + Preferences.Default.Get("UserName", "");
                }
                return strN;
            }
        }
        /// <summary>
        /// Role 1 gets the question-record text; every other role, role 2 included, gets the
        /// register text.
        /// </summary>
        public string MyYaoGuaRecord
        {
            get
            {
                string strN = App6Yao.Resources.Strings.AppResources.注册成用户;
                if (UserInf.Role == 1)
                {
                    strN = App6Yao.Resources.Strings.AppResources.用户问卦记录;
                }
                if (UserInf.Role == 3)
                {
                    strN = App6Yao.Resources.Strings.AppResources.注册成用户;
                }
                return strN;
            }
        }

        /// <summary>
        /// Roles 1 and 2 get the settings text, and any other role gets the login text.
        /// </summary>
        public string IsloginOut
        {
            get
            {
                string strN = App6Yao.Resources.Strings.AppResources.用户登录;
                if (UserInf.Role == 1)
                {
                    strN = App6Yao.Resources.Strings.AppResources.设置;
                }
                if (UserInf.Role == 2)
                {
                    strN = App6Yao.Resources.Strings.AppResources.设置;
                }
                if (UserInf.Role == 3)
                {
                    strN = App6Yao.Resources.Strings.AppResources.用户登录;
                }
                return strN;
            }
        }

        private async void YuGua(object obj)
        {
        }

        private async void Yszc(object obj)
        {
            ShowHtml();
        }

        private async void Goyyzfs(object obj)
        {
            var url = "https://www.divination-site.example/syg.html";
            // GetHTMLByURL returns the HTML directly, with no await, before the popup is built.
            string html = GetHTMLByURL(url);

            // Display sizes are in pixels, so dividing by density gives device-independent units.
            // For example, 1080 px at density 2.75 is about 392.7 wide, and the popup takes 95% of
            // the width and 85% of the height.
            DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            double width = mainDisplayInfo.Width / mainDisplayInfo.Density;
            double height = mainDisplayInfo.Height / mainDisplayInfo.Density;

            Views.ShowHtmlPage htmlPopup = new Views.ShowHtmlPage(new Size(width * 0.95, height * 0.85), html);
            Application.Current.MainPage.ShowPopup(htmlPopup);
        }
        private async void GotoAsk(object obj)
        {
            // Role 1 opens its question list, and role 3 opens the user edit page with UserId=0;
            // other roles do nothing.
            if (UserInf.Role == 1)
            {

                await Shell.Current.GoToAsync("AskGuaListPage");
            }
            if (UserInf.Role == 3)
            {

                await Shell.Current.GoToAsync("UseerModifyPage?UserId=0");
            }
        }
        private void Feedback(object obj)
        {
            // Only roles 2 and 3 get the feedback popup.
            if (UserInf.Role == 2 || UserInf.Role == 3)
            {
                var feedbackPopup = new Views.FeedbackPage();
                Application.Current.MainPage.ShowPopup(feedbackPopup); // 显示面板
            }
        }
        private async void GoUpApp(object obj)
        {
            // Repeats InitAsync's version check on demand, without the token check, and also
            // refreshes App.version.
            var result = await App.businessService.GetVersion();
            if (result != null)
            {
                var resString = result.Data.ToString();
                var resappversion = JsonConvert.DeserializeObject<AppVersion>(resString);
                App.version = resappversion;
                string currentVersion = VersionTracking.CurrentVersion;

                if (System.Version.Parse(resappversion.VersionDetail) > System.Version.Parse(currentVersion))
                {
                    // 确保在主线程上显示弹窗
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        var upAppPopup = new Views.UpApp();
                        Application.Current.MainPage.ShowPopup(upAppPopup);
                    });

                }
                else
                {
                    Application.Current.MainPage.DisplayAlert("提示", "当前是最新版本", "确定");
                }

            }

        }
        private async void GotoSet(object obj)
        {

            await Shell.Current.GoToAsync("SettingsPage");

        }

        private async void IsloginOutF(object obj)
        {
            // Any role other than 3 goes to settings. Role 3 gets the login popup, which is given
            // OnLoginSuccess as its callback.
            if (UserInf.Role != 3)
            {
                await Shell.Current.GoToAsync("SettingsPage");
            }
            else
            {
                var loginPopup = new Views.LoginPage(OnLoginSuccess);
                Application.Current.MainPage.ShowPopup(loginPopup);
            }

        }
        private async void UseerModifyF(object obj)
        {

            await Shell.Current.GoToAsync("UseerModifyPage");
        }


        public StatisticalEntity statisticalEntity
        {
            get { return _statisticalEntity; }
            // SetProperty raises a change notification when the statistics object is replaced.
            set { SetProperty(ref _statisticalEntity, value); }
        }

        private async void AboutMe(object obj)
        {

           var url= "https://about.divination-site.example/grjs.html";
            ShowHtml(url);
        }
        private async void OnLoginSuccess()
        {

            // Pushes a fresh MyPage onto the shell's navigation stack. The cast throws if MainPage
            // is not a Shell.
            await ((Shell)Application.Current.MainPage).Navigation.PushAsync(new Views.MyPage());
        }

    }
}
