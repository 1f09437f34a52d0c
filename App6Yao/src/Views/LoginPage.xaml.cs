/*
 * Shows a login popup sized to 80% of the screen width in device-independent units and 410 units
 * high. The login button disables itself, shows the activity indicator and blocks dismissal by
 * tapping outside. It then calls GetToken, which stores the credentials and sets App.user. On
 * success it refreshes counts, invokes the caller's callback and broadcasts LoginRefreshMessage;
 * otherwise it shows an alert. Both buttons close through ClosePopup, which the _isClosing flag
 * guards and a five-second timeout bounds.
 */
using APIServeric;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Entity;
using Microsoft.Extensions.Logging;

namespace App6Yao.Views;

public partial class LoginPage : Popup
{
    private Action LoginSuccess;
    private bool _isClosing;
    
    public LoginPage(Action onLoginSuccess)
    {
       InitializeComponent();
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // 转换为设备独立单位
            double screenWidth = displayInfo.Width / displayInfo.Density;
             // For example, a 1080-pixel display at density 2.75 gives about 392.7 units, so the
             // popup is about 314 wide.
             Size = new Size(screenWidth * 0.8, 410);
            LoginSuccess = onLoginSuccess;            

        this.Closed += OnPopupClosed;  // 订阅关闭事件
    }
   


    private async void Button_Clicked(object sender, EventArgs e)
    {
        var button = sender as Button;
        if (button != null)
            button.IsEnabled = false;

        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                activ.IsVisible = true;
                activ.IsRunning = true;
            });

            
            // Setting _isClosing here makes the cancel button return early while the request is
            // running.
            CanBeDismissedByTappingOutsideOfPopup = false;
            _isClosing = true;

            // On success the indicator is hidden first, then counts are refreshed, then the
            // callback runs, then the message is sent.
            if (await GetToken())
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    activ.IsVisible = false;
                    activ.IsRunning = false;
                });

                App.OnNumChanged();

                LoginSuccess?.Invoke();
                WeakReferenceMessenger.Default.Send(new LoginRefreshMessage());
            }
            else
            {
                // Empty fields and rejected credentials both end at this alert.
                await Application.Current.MainPage.DisplayAlert("提示", "用户名密码不正确", "确定");
            }
        }
        catch (Exception ex)
        {
            // The exception is reported to Sentry and not rethrown, so the finally block still
            // re-enables the button and closes the popup.
            Sentry.SentrySdk.CaptureException(ex);
        }
        finally
        {
            if (button != null)
                button.IsEnabled = true;

            // Cleared first because ClosePopup returns without closing while the flag is true.
            _isClosing = false;
            await ClosePopup(true);
        }
    }
    private async Task<bool> GetToken()
    {
        bool signedIn = false;
        var userName = entryUserName.Text;
        var password = entryPassword.Text;
        // Returns false without calling the service when either field is null or empty.
        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
        {
            return signedIn;
        }
        var user = await App.businessService.GetToken(userName, password, "国内-安卓" );
        if (user != null)
        {
            Preferences.Default.Set("UserName", userName);
            await SecureStorage.Default.SetAsync("Password", password);
            App.user = user;
            // Only users whose Role is not 3 get App.client reset and the SignalR connection
            // started.
            if (user.Role != 3)
            {
                App.client = null;
                //初始化站内信SignalR
                await App.loginSignalRService();
            }            
            signedIn =true;
        }
        return signedIn;
    }

    private async void Button_Clicked_1(object sender, EventArgs e)
    {
     
            // Ignored while a login is in progress.
            if (_isClosing) return;
            try
            {
                await ClosePopup(false);
            }                      
            finally
            {
                _isClosing = false; // 重置关闭状态
            }
    }
    private async Task ClosePopup(bool result)
    {
       
        try
        {
            if (_isClosing) return;
            // 使用超时控制
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            // The token cancels the close after five seconds, and the OperationCanceledException
            // it raises is swallowed below.
            await CloseAsync(result, cts.Token);

            // Set only after CloseAsync completes, so any later ClosePopup call returns early.
            _isClosing = true;
        }
        catch (OperationCanceledException)
        {
            // 处理超时
        }
        catch (ObjectDisposedException)
        {
            // 已释放时的保护
        }
    }
    // 在Popup关闭后执行
    private void OnPopupClosed(object sender, PopupClosedEventArgs e)
    {
        // 1. 清除上下文引用
        this.BindingContext = null;

        // 2. 主动触发临时对象回收
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
}
