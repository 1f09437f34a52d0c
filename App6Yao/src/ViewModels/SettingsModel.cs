/*
 * Settings view model whose single command signs the user out. It removes the stored credentials
 * and token, drops the app back to a guest, stops the hub connection, and notifies listeners
 * before navigating back.
 */
using CommunityToolkit.Mvvm.Messaging;
using Entity;

namespace App6Yao.ViewModels
{
    public class SettingsModel : BaseViewModel
    {
        public Command IsloginOutCommand { get; }

        public SettingsModel()
        {
            IsloginOutCommand = new Command(async () => await LoginOut());
        }

        /// <summary>退出账号：清掉保存的账号和令牌，回到游客</summary>
        private async Task LoginOut()
        {
            Preferences.Default.Remove("UserName");
            SecureStorage.Default.Remove("Password");
            StatisticalEntity.Token = null;
            StatisticalEntity.User = new bz_admin();
            App.user = new bz_admin { Role = 3 };
            // Stopped before the reference is dropped, so no connection is left running.
            if (App.client?._connection != null) await App.client.StopAsync();
            App.client = null;
            App.OnNumChanged();
            WeakReferenceMessenger.Default.Send(new LoginRefreshMessage());
            await Shell.Current.GoToAsync("..");
        }
    }
}
