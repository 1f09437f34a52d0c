/*
 * Divination entry page. It binds a fresh SaveGuaModel form and waits for its save-completed
 * message, which has the form "kind:number". A "need_pay" kind opens the payment popup with the
 * number. Any other kind navigates to ShowPage with the number as ItemId.
 */
using App6Yao.ViewModels;
using App6Yao.Views;
using CommunityToolkit.Maui.Views;
using Entity;

namespace App6Yao
{
    /// <summary>排盘：填写所占之事并保存，保存后显示排出的卦</summary>
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            BindingContext = NewForm();
            InitializeComponent();
        }

        /// <summary>每一卦一张新表：SaveGuaModel 只管它填的那一次请求</summary>
        private SaveGuaModel NewForm()
        {
            var model = new SaveGuaModel(new ReqEntity(), false, null!);
            model.SaveCompleted += OnSaveCompleted;
            return model;
        }

        private async void OnSaveCompleted(string message)
        {
            var parts = message.Split(':');
            if (parts.Length != 2) return;
            BindingContext = NewForm();
            if (parts[0] == "need_pay")
                await this.ShowPopupAsync(new PayPage(int.Parse(parts[1])));
            else
                await Shell.Current.GoToAsync($"ShowPage?ItemId={parts[1]}");
        }
    }
}
