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
            var model = new SaveGuaModel(new ReqEntity(), false, null!);
            model.SaveCompleted += OnSaveCompleted;
            BindingContext = model;
            InitializeComponent();
        }

        private void OnSexChanged(object? sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            if (e.Value && sender is RadioButton button)
                ((SaveGuaModel)BindingContext).RequestEntity.rdoSex = (string)button.Value;
        }

        private async void OnSaveCompleted(string message)
        {
            var parts = message.Split(':');
            if (parts.Length != 2) return;
            if (parts[0] == "need_pay")
                await this.ShowPopupAsync(new PayPage(int.Parse(parts[1])));
            else
                await Shell.Current.GoToAsync($"ShowPage?ItemId={parts[1]}");
        }
    }
}
