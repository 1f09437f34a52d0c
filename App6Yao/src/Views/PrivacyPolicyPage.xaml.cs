/*
 * Privacy consent page that binds to itself so its XAML can use OpenPrivacyPolicyCommand to open
 * the policy URL. Agreeing runs the callback the caller supplied. Declining exits the process with
 * code 0.
 */
using Entity;
using System.Net.Http.Headers;
using System.Windows.Input;

namespace App6Yao.Views;

public partial class PrivacyPolicyPage : ContentPage
{
    private readonly Action _onAgreeAction;

    public ICommand OpenPrivacyPolicyCommand { get; private set; }
    public PrivacyPolicyPage(Action onAgreeAction)
    {
        // The caller decides what agreement leads to, and the page just invokes it.
        _onAgreeAction = onAgreeAction;
        InitializeComponent();

        // 初始化命令
        OpenPrivacyPolicyCommand = new Command(async () =>
        {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(StatisticalEntity.PrivacyUrl));
        });

        // 设置绑定上下文
        BindingContext = this;

    }



    private void Button_Clicked(object sender, EventArgs e)
    {
        // 退出程序
        Environment.Exit(0);
    }

    private void butsave_Clicked(object sender, EventArgs e)
    {
        _onAgreeAction.Invoke();
    }
}
