/*
 * Runs the study screen: it loads the book list and starts quizzes and chapter or record pages
 * through Shell routes. Each time the page appears, it tries an automatic sign-in, then asks the
 * view model for books while the page is marked busy. The quiz and exercise-record buttons first
 * check for a stored user name. Without one, they open a login popup; with one, they show the
 * spinner and navigate.
 */
using App6Yao.Resources.Strings;
using App6Yao.ViewModels;
using AppEntity;
using CommunityToolkit.Maui.Views;
using System.Timers;

namespace App6Yao.Views;

public partial class StudyPage : ContentPage
{
    /// <summary>
    /// The page's binding context, so the book list bound in XAML reflects whatever GetBooksAsync
    /// loads into it.
    /// </summary>
    private StudyModel _viewModel;
    public StudyPage()
    {
        InitializeComponent();

        _viewModel = new StudyModel();
        this.BindingContext = _viewModel;
    }

    /// <summary>
    /// Fires on every display, so returning from a quiz or chapter page reloads books;
    /// LoadDataAsync is started without being awaited.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // 每次页面显示时刷新数据
        LoadDataAsync();
    }

    /// <summary>
    /// 登陆成功后执行
    /// </summary>
    private void App_iSLoginSuccessful()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            activ.IsRunning = false;
            activ.IsVisible = false;
            LoadDataAsync();
        });
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private async Task LoadDataAsync()
    {
        try
        {
            // Reset in finally, so the busy flag clears even after a failed sign-in or book fetch.
            IsBusy = true;

            // Sign-in is attempted before the book request, and the books are fetched whether it
            // returned true or false.
            await UserLoginGetToken();      //检查自动登录

            await _viewModel.GetBooksAsync();
        }
        catch (Exception ex)
        {
            // Any exception from either awaited call ends here with the same network-error alert.
            await DisplayAlert(AppResources.TipsText, "网络错误", AppResources.OKText);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// 创建或刷新UserLongRequestData对象,并获取用户Token和唯一标识符
    /// </summary>
    public async Task<bool> UserLoginGetToken()
    {
        // Stays false when AutoLogin throws, so the caller gets false after the alert has been
        // shown.
        bool result = false;
        try
        {
            var signedIn = await App.AutoLogin();

            if (signedIn)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        catch (Exception ex)
        {
            //通知
            await DisplayAlert(AppResources.TipsText, "网络错误", AppResources.OKText);
        }

        return result;
    }

    #region 开始学习点击开启题库学习
    /// <summary>开始学习点击开始练习题集</summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Button1_Clicked_1(object sender, EventArgs e)
    {
        // A stored "UserName" preference is the only login test here; without it the login popup
        // opens instead of a quiz.
        if (Preferences.Default.ContainsKey("UserName"))
        {
            //播放进度条
            MainThread.BeginInvokeOnMainThread(() =>
            {
                activ.IsVisible = true;
                activ.IsRunning = true;
            });

            // 从服务器获取最新练习标记
            var session = await App.businessService.StartNewQuiz();

            // The session returned by StartNewQuiz is handed to the QuizPage route under the key
            // "Session".
            var queryParameters = new ShellNavigationQueryParameters
        {
            { "Session", session }
        };

            // The spinner is hidden only after this navigation finishes.
            await Shell.Current.GoToAsync($"QuizPage", queryParameters);

            //停止进度条
            MainThread.BeginInvokeOnMainThread(() =>
            {
                activ.IsVisible = false;
                activ.IsRunning = false;
            });
        }
        else
        {
            // OnLoginSuccess is passed in as the popup's completion callback.
            LoginPage loginPopup = new LoginPage(OnLoginSuccess);

            //显示弹窗
            App.Current.MainPage.ShowPopup(loginPopup);
        }
    }
    #endregion
    #region 选择书本开启题库练习
    /// <summary>选择书本开启题库练习</summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void OnBookSelected(object? sender, SelectionChangedEventArgs e)
    {
        //获取选中的项目
        if (e.CurrentSelection.FirstOrDefault() is BookEntity selecteditem)
        {
            //清除列表集合中所有项目
            ((CollectionView)sender).SelectedItem = null;

            // The selection was just cleared so the same book can be tapped again. That clear
            // raises this handler with an empty selection, which the type check skips. The book Id
            // travels as a string under "BookId".
            var queryParameters = new ShellNavigationQueryParameters
        {
            { "BookId", selecteditem.Id.ToString() }
        };

            await Shell.Current.GoToAsync($"ChaptersPage", queryParameters);
        }
    }
    #endregion
    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
        // Opens the MoreBooksPage route with no query parameters.
        await Shell.Current.GoToAsync($"MoreBooksPage");
    }
    #region 演示部分
    /// <summary>
    /// 演示部分---连接到服务器，演示
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Button1_ExerciseRecord(object sender, EventArgs e)
    {
        // Same stored-user-name check as the quiz button, with the same popup fallback.
        if (Preferences.Default.ContainsKey("UserName"))
        {
            //播放进度条
            MainThread.BeginInvokeOnMainThread(() =>
            {
                activ.IsVisible = true;
                activ.IsRunning = true;
            });

            // 从服务器获取数据
            await Shell.Current.GoToAsync($"QuizMyPage");

            //停止进度条
            MainThread.BeginInvokeOnMainThread(() =>
            {
                activ.IsVisible = false;
                activ.IsRunning = false;
            });
        }
        else
        {
            LoginPage loginPopup = new LoginPage(OnLoginSuccess);

            //显示弹窗
            App.Current.MainPage.ShowPopup(loginPopup);
        }
    }
    #endregion

    /// <summary>
    /// Callback given to LoginPage; its body does nothing.
    /// </summary>
    private async void OnLoginSuccess()
    {
    }
}
