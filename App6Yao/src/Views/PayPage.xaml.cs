/*
 * Payment popup bound to a PayPageViewModel that receives the given id and a reference to the
 * popup itself. The close button dismisses the popup with false as its result. Closing clears the
 * binding context and forces a garbage collection. OpenBrowser launches a URI and writes any
 * failure to the console.
 */
using App6Yao.ViewModels;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using System;
using static App6Yao.ViewModels.QuizDetailsModel;

namespace App6Yao.Views;


/// <summary>
/// 支付页面
/// </summary>
public partial class PayPage : CommunityToolkit.Maui.Views.Popup
{
    private int GuaExampleId;
	public PayPage(int id)
	{
        InitializeComponent();
        BindingContext = new PayPageViewModel(id, this);

        this.Closed += OnPopupClosed;


    }
  
    private async void Button_Clicked(object sender, EventArgs e)
    {
        // The token cancels the close wait after five seconds.
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        await CloseAsync(false, cts.Token);
    }

    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
    }

    private async void ImageButton_Clicked_1(object sender, EventArgs e)
    {
    }
    public async Task OpenBrowser(Uri uri)
    {
        try
        {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(uri);

        }
        catch (Exception ex)
        {
            Console.WriteLine("无法打开浏览器: " + ex.Message);
        }
    }

    private void OnPopupClosed(object? sender, PopupClosedEventArgs e)
    {
        // This drops the popup's reference to the view model before the collection runs.
        BindingContext = null;
        // Force garbage collection to reclaim memory
        GC.Collect();
        GC.WaitForPendingFinalizers();

    }
}
