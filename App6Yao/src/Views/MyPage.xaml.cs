/*
 * Shows the user's page, bound to a MyPageModel, and tries to sign in again through App.AutoLogin
 * each time the page appears.
 */
using App6Yao.ViewModels;
using APIServeric;
using AppEntity;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices.JavaScript;

namespace App6Yao.Views;

public partial class MyPage : ContentPage
{
	public MyPage()
	{
        BindingContext = new MyPageModel();
        InitializeComponent();
        
    }


    /// <summary>
    /// Because this is async void, the returned bool is discarded, so the outcome only surfaces
    /// through the alert.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing(); // 调用基类方法
        await UserLoginGetToken();

    }

    public async Task<bool> UserLoginGetToken()
    {
        bool result = false;
        try
        {
            //获取新token

            bool signedIn = await App.AutoLogin();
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

            // An exception shows a network-error alert, and the method returns false because
            // result was never set to true.
            await this.DisplayAlert(App6Yao.Resources.Strings.AppResources.TipsText, "网络错误", App6Yao.Resources.Strings.AppResources.OKText);
        }


        return result;
    }
}
