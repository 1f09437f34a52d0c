/*
 * Backs a reading's detail page. SetExampleId records the reading and its numeric id, sets the
 * conclusion switch, and then either shows the passed conclusion as HTML or shows a queued message
 * while it asks App.businessService for one in the user's language. Flipping the switch writes the
 * show flag for that id back through the service, and RefreshCommand replays the last SetExampleId
 * call. Replies are loaded into ReplyguaItems by ExecuteLoadItemsCommand, which also reruns
 * whenever App.ChangeReplygua fires for the same id. UpRead marks replies read and raises the
 * app-wide change events.
 */
using APIServeric;
using Entity;
using App6Yao.Resources.Strings;
using App6Yao.Services;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace App6Yao.ViewModels
{
    public class GuDetailModel : BaseViewModel
    {
        public ObservableCollection<ReplyguaEntity> ReplyguaItems { get; } = new ObservableCollection<ReplyguaEntity>();

        private readonly ApiService _apiService = new ApiService();
        /// <summary>
        /// Wires BindReplygua to the static App.ChangeReplygua event, so reply changes announced
        /// app-wide reach this page.
        /// </summary>
        public GuDetailModel()
        {
            ReplyguaItems = new ObservableCollection<ReplyguaEntity>();

            App.ChangeReplygua += BindReplygua;
        }
    
   
        /// <summary>
        /// Numeric id of the current reading, parsed from guaId in SetExampleId. It stays 0 until
        /// then, and it keys both the show-flag updates and the reply-change filter.
        /// </summary>
        private int eid;
        /// <summary>
        /// A new Command is built on each read of this property, and each one runs
        /// RefreshItemsAsync.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await RefreshItemsAsync());

        private bool isRefreshing;

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }
        /// <summary>
        /// Holds the last request and conclusion passed to SetExampleId, so that a refresh can
        /// repeat the call.
        /// </summary>
        Entity.ReqEntity _reqEntity;

        string _strGuaConclusion;
        /// <summary>
        /// Pull-to-refresh repeats the last SetExampleId call with the switch as it stands now;
        /// before the first call there is nothing to repeat, so only the spinner flag toggles.
        /// </summary>
        private async Task RefreshItemsAsync()
        {
            IsRefreshing = true;
            if (_reqEntity != null)
            {
                await SetExampleId(_reqEntity, IsSwitchToggled ? 1 : 0, _strGuaConclusion);
            }
            IsRefreshing = false;
        }
        /// <summary>
        /// Stores the request and the conclusion for RefreshItemsAsync, then shows either the given
        /// conclusion or a queued-message placeholder until the service returns one.
        /// </summary>
        public async Task SetExampleId(Entity.ReqEntity reqEntity, int IsShowConclusion, string strGuaConclusion)
        {
            _reqEntity = reqEntity;
            _strGuaConclusion = strGuaConclusion;
            // int.Parse throws on a guaId that is not a whole number, before the switch or the
            // HTML change. eid must be set before IsSwitchToggled, because the setter sends the
            // show flag for eid at once.
            eid = int.Parse(reqEntity.guaId);
            // Only the value 1 turns the switch on, and any other number turns it off. Either
            // assignment runs OnSwitchToggled, so the service receives the flag again even when
            // the switch already had that value.
            if (IsShowConclusion == 1)
            {
                IsSwitchToggled = true;
            }
            else
            {
                IsSwitchToggled = false;
            }
          
            // OnSwitchToggled sets the same visibility before its first await, so both assignments
            // agree.
            IsWebViewVisible = IsSwitchToggled;
            if (string.IsNullOrEmpty(strGuaConclusion))
            {
                // The placeholder stays on screen if the service call returns null.
                StrHtml = App6Yao.Resources.Strings.AppResources.人工智能解卦_排队中;
                string languageCode = "zh-CN";
                // A language saved in preferences wins; without one the device language is used.
                if (Preferences.Default.ContainsKey("languageCode"))
                {
                    languageCode = Preferences.Default.Get("languageCode", "zh-CN");
                }
                else
                {
                   languageCode= JsonHelper.GetDeviceLanguage();
                }
                // This modifies the caller's request object. That object is also the one kept in
                // _reqEntity, so a refresh sends the same language.
                reqEntity.languageCode = languageCode;
                var result = await App.businessService.GuaConclusion(reqEntity);
                if (result != null)
                {
                    // If Data is null, StrHtml becomes null.
                    StrHtml = result.Data?.ToString();
                    // Event 3 is sent only once a conclusion is shown, whether it came from the
                    // service or from the caller.
                    await _apiService.SendEventAsync(3);
                }
            }
            else
            {
                StrHtml = strGuaConclusion;
                await _apiService.SendEventAsync(3);
            }
        }

        /// <summary>
        /// Returns true only when the service reports a positive count. In that case it also raises
        /// the ask-changed and count-changed events so other views can refresh.
        /// </summary>
        public async Task<bool> UpRead(int guid, int who, int read)
        {
            bool updated = false;
            int i = await App.businessService.UpReadReplygua(guid, who, read);
            if (i > 0)
            {
                updated = true;
                App.OnChangeAskChanged();
                App.OnNumChanged();
            }
            return updated;
        }

        private bool _isSwitchToggled;

        public bool IsSwitchToggled
        {
            get => _isSwitchToggled;
            set
            {

                if (_isSwitchToggled != value)
                {
                    _isSwitchToggled = value;
                    OnPropertyChanged(nameof(IsSwitchToggled));

                }
                // The change notification fires only on a real change, but OnSwitchToggled runs on
                // every assignment, including the ones made by SetExampleId.
                OnSwitchToggled();
            }
        }
        /// <summary>
        /// Clears the replies first, so a null result or an exception leaves the list empty;
        /// exceptions are reported to Sentry and IsBusy is always reset.
        /// </summary>
        public async Task ExecuteLoadItemsCommand(int guid)//评论
        {
            IsBusy = true;

            try
            {

                ReplyguaItems.Clear();
                var items = await App.businessService.GetReplygua(guid.ToString());
                if (items == null) return;
                foreach (var item in items)
                {
                    ReplyguaItems.Add(item);
                }

            }
            catch (Exception ex)
            {
                Sentry.SentrySdk.CaptureException(ex);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Fired by App.ChangeReplygua; a message on this page's reading starts the load without
        /// awaiting it.
        /// </summary>
        private async void BindReplygua(int guaid)
        {
            if (guaid == eid) ExecuteLoadItemsCommand(guaid);
        }
        /// <summary>
        /// Runs as async void, so the setter that calls it returns before UpConclusionShow
        /// finishes.
        /// </summary>
        private async void OnSwitchToggled()
        {
            if (IsSwitchToggled)
            {
                // 处理开关打开时的逻辑
                IsWebViewVisible = true;
                // Stores flag 1 for eid through the service; the off branch stores 0.
                await App.businessService.UpConclusionShow(eid, 1);
            }
            else
            {
                IsWebViewVisible = false;
                await App.businessService.UpConclusionShow(eid, 0);

                // 处理开关关闭时的逻辑
            }
        }

        private bool _isWebViewVisible;

        public bool IsWebViewVisible
        {
            get { return _isWebViewVisible; }
            set
            {
                // Notifies only on a real change, so the repeated sets from SetExampleId and
                // OnSwitchToggled raise a single event.
                if (_isWebViewVisible != value)
                {
                    _isWebViewVisible = value;
                    OnPropertyChanged(nameof(IsWebViewVisible));
                }
            }
        }

        private HtmlWebViewSource _webViewSource;

        public HtmlWebViewSource WebViewSource
        {
            get => _webViewSource;
            set
            {
                if (_webViewSource != value)
                {
                    _webViewSource = value;
                    OnPropertyChanged(nameof(WebViewSource));
                }
            }
        }
        string strhtml;

        /// <summary>
        /// Holds the HTML shown for the conclusion: the conclusion itself, the queued placeholder,
        /// or null when the service's Data is null.
        /// </summary>
        public string StrHtml
        {
            get { return strhtml; }
            set
            {
                if (strhtml != value)
                {
                    strhtml = value;
                    OnPropertyChanged(nameof(StrHtml));
                }
            }
        }

    }


}
