/*
 * Base for the view models. It provides change notification through SetProperty, busy and title
 * state, and the current user. It can also show a popup with a fetched page's HTML: ShowHtml
 * downloads the page first, then opens the popup at a large size over the main page.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Views;
using Entity;

namespace App6Yao.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One HttpClient shared by all view models, so repeated fetches reuse connections.
        /// </summary>
        private static readonly HttpClient http = new HttpClient();

        bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        string title = string.Empty;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        /// <summary>当前用户</summary>
        public bz_admin UserInf => App.user;

        /// <summary>取网页内容；取不到时返回空串</summary>
        public string GetHTMLByURL(string url)
        {
            try
            {
                // Blocks until the whole body is read. Any failure, such as a network error or a
                // non-success status, yields the empty string instead of an exception.
                return http.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>弹出隐私政策</summary>
        public void ShowHtml() => ShowHtml(StatisticalEntity.PrivacyUrl);

        /// <summary>弹出一个网页</summary>
        public void ShowHtml(string url)
        {
            var html = GetHTMLByURL(url);
            // An empty string from a failed fetch still opens the popup, just with no content.
            Application.Current!.MainPage!.ShowPopup(new Views.ShowHtmlPage(new Views.PopupSizeConstants(DeviceDisplay.Current).Large, html));
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action? onChanged = null)
        {
            // Equal values return false and raise no event, so bindings are not refreshed when
            // nothing changed.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            // onChanged runs after the store but before PropertyChanged, so listeners already see
            // its effects.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
