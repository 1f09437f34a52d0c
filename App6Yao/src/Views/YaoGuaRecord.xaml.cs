/*
 * Shows one page of records from YaoGuaRecordModel and reloads it when the app raises ChangeNum or
 * the page appears. On appearing it first tries the automatic login and then loads, so the load
 * runs after the token attempt. Scrolling up at the top, or the previous button, moves back a
 * page, and the next button moves forward. Tapping a record opens its detail page.
 */
using App6Yao.Resources.Strings;
using App6Yao.ViewModels;
using APIServeric;
using Microsoft.Maui.Controls.Shapes;
using CommunityToolkit.Maui.Views;

namespace App6Yao.Views
{
    public partial class YaoGuaRecord : ContentPage
    {
        private YaoGuaRecordModel _viewModel;

        public YaoGuaRecord()
        {
            // The context is set before InitializeComponent so XAML bindings resolve against this
            // same instance.
            BindingContext = _viewModel = new YaoGuaRecordModel();
            InitializeComponent();

            App.ChangeNum += App_ChangeNum;
        }

        private async void App_ChangeNum()
        {
            await ((YaoGuaRecordModel)BindingContext).ExecuteLoadItemsCommand();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The login result is ignored, so the load still runs when login fails.
            await UserLoginGetToken();

            await ((YaoGuaRecordModel)BindingContext).ExecuteLoadItemsCommand();
        }

        public async Task<bool> UserLoginGetToken()
        {
            var isOK = false;
            try
            {
                if (await App.AutoLogin())
                {
                    isOK = true;
                }
                else
                {
                    isOK = false;
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed after the alert and isOK stays false.
                await DisplayAlert(AppResources.TipsText, "网络错误", AppResources.OKText);
            }
            return isOK;

        }
        private void OnCollectionViewScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // 当用户下拉触发ContentPage的Appearing一样
            if (e.VerticalDelta < 0 && e.VerticalOffset == 0)
            {
                _viewModel?.PreviousPage(null);
            }

        }

        /// <summary>点一条记录：打开它的详情</summary>
        private async void OnItemSelected(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.FirstOrDefault() is not GuaExample item) return;
            ((CollectionView)sender).SelectedItem = null;
            // The record id goes to the detail route as the ItemId query value.
            await Shell.Current.GoToAsync($"GuDetailPage?ItemId={item.id}");
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            _viewModel.PreviousPage(null);
        }
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            _viewModel.NextPage(null);
        }
    }
}
