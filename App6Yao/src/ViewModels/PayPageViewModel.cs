/*
 * Runs the payment popup for one reading. On construction it starts loading the reading, which
 * decides whether the AI option is visible, and the server version, which supplies both price
 * labels and App.version. The Alipay command picks a price from the selection flags, opens the
 * payment page through the system launcher, notifies the chat backend for larger amounts, and
 * closes the popup with true. Cancel closes the popup with false. Payment errors, including prices
 * that do not parse, are captured and shown as an alert.
 */
using Entity;
using App6Yao.Resources.Strings;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AspNetCore.SignalR.Client;
using Sentry;
using System.Windows.Input;

namespace App6Yao.ViewModels
{
    public class PayPageViewModel : BaseViewModel
    {
        // 构造函数中传入 Popup 实例
        private readonly Popup _popup;
        /// <summary>
        /// Id of the reading being paid for; it goes into the payment URL and the chat message.
        /// </summary>
        private readonly int _guaExampleId;

        // 动态更新支付金额
        private string _aiPriceText;
        public string AiPriceText
        {
            get => _aiPriceText;
            set { _aiPriceText = value; OnPropertyChanged(nameof(AiPriceText)); }
        }

        private string _teacherPriceText;
        public string TeacherPriceText
        {
            get => _teacherPriceText;
            set { _teacherPriceText = value; OnPropertyChanged(nameof(TeacherPriceText)); }
        }

        private bool _isRgznVisible;
        public bool IsRgznVisible
        {
            get => _isRgznVisible;
            set { _isRgznVisible = value; OnPropertyChanged(nameof(IsRgznVisible)); }
        }

        /// <summary>
        /// The AI option starts selected. The two flags are independent, and nothing here clears
        /// one when the other is set.
        /// </summary>
        private bool _isAiSelected = true;
        public bool IsAiSelected
        {
            get => _isAiSelected;
            set
            {
                _isAiSelected = value;
                OnPropertyChanged(nameof(IsAiSelected));
            }
        }

        private bool _isTeacherSelected;
        public bool IsTeacherSelected
        {
            get => _isTeacherSelected;
            set
            {
                _isTeacherSelected = value;
                OnPropertyChanged(nameof(IsTeacherSelected));
            }
        }
        public ICommand CancelCommand { get; }
        public ICommand AlipayCommand { get; }

        public PayPageViewModel(int guaExampleId, Popup popup)
        {
            _guaExampleId = guaExampleId;
            _popup = popup;
            CancelCommand = new AsyncRelayCommand(OnCancelAsync);
            AlipayCommand = new AsyncRelayCommand(OnAlipayAsync);
            // The constructor returns before these calls finish, so the price labels fill in
            // later.
            InitAsync();
        }
        async Task InitAsync()
        {
            var example=await App.businessService.GetGuaExample(_guaExampleId);
            // The AI option is shown only while the reading has no conclusion.
            IsRgznVisible = string.IsNullOrEmpty(example.Conclusion);
            var result = await App.businessService.GetVersion();
            if (result != null)
            {
                var resString = result.Data.ToString();
                var resappversion = Newtonsoft.Json.JsonConvert.DeserializeObject<AppVersion>(resString);
                App.version = resappversion;
                // For example, a Price1 of 9.9 gives the label 9.9￥ followed by the localized
                // text.
                AiPriceText = App.version?.Price1+"￥ "+ App6Yao.Resources.Strings.AppResources.人工智能解卦算力电费;
                TeacherPriceText = App.version?.Price3+"￥："+ App6Yao.Resources.Strings.AppResources.诚心一占;
            }
              
        }
        private async Task OnCancelAsync()
        {
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(3));
            await _popup.CloseAsync(false, cts.Token);
        }

        private async Task OnAlipayAsync()
        {
            try
            {

                // Starts at 1 and is overwritten by the selected price, and Price3 wins when both
                // flags are set. With Price1 9.9, Price3 88 and only the teacher flag set, the
                // amount is 88.
                double totalAmount = 1;
                if (IsAiSelected)
                {
                    // App.version is set by InitAsync or by MyPageModel. If it is still null or
                    // the price is not a number, the exception goes to the catch below.
                    totalAmount = double.Parse(App.version.Price1);
                }
                if (IsTeacherSelected)
                {
                    totalAmount = double.Parse(App.version.Price3);
                }
             
                // A negative price skips payment and leaves the popup open.
                if (totalAmount >= 0)
                {
                   
                    // 支付宝支付逻辑
                    var route = $"api/Ailpay/PayH5?guaId={_guaExampleId}&TotalAmount={totalAmount}";
              
                    // Payment completes on the opened page outside the app, and this code does not
                    // wait for a payment result.
                    await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(StatisticalEntity.BaseUrl + route));
                    //给chat后台发消息

                    if (totalAmount > 60 && App.client != null)
                    {
                        // Only amounts above 60 reach this point, so 88 notifies the backend and
                        // 9.9 does not. The connection is started if needed, and the message is
                        // sent only if it then reports connected.
                        if (!App.client.IsConnected())
                        {
                            await App.client.StartAsync();
                        }
                        if (App.client.IsConnected())
                        {

                            await App.SendMessageAsync("1", "有新的问卦", _guaExampleId.ToString());
                        }

                    }
                    App.OnNumChanged();
                    // The close is cancelled after 5 seconds, while Cancel allows 3.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
   
                    await _popup.CloseAsync(true, cts.Token);
                }
            }
            catch (Exception ex)
            {
                        
                // The popup stays open after an error.
                SentrySdk.CaptureException(ex);
                await Application.Current.MainPage.DisplayAlert(
                    App6Yao.Resources.Strings.AppResources. TipsText,
                   App6Yao.Resources.Strings.AppResources.支付出错,
                   App6Yao.Resources.Strings.AppResources.OKText
                );
            }

          
        }
    }
}
