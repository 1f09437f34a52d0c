/*
 * Code-behind for a MAUI page that creates its view model once and reloads its captcha each time
 * the page appears.
 */
using App6Yao.ViewModels;
using Microsoft.Maui.Controls;

namespace App6Yao.Views
{
    public partial class UseerModifyPage : ContentPage
    {
        public UseerModifyPage()
        {
            InitializeComponent();
            // 创建ViewModel实例并指定为BindingContext
            BindingContext = new UseerModifyModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // 调用ViewModel中的初始化方法
            await ((UseerModifyModel)BindingContext).LoadCaptcha();
        }
    }
}
