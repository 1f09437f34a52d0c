/*
 * Feedback popup. Non-blank text is sent as a "feedback" log entry, and the popup closes with
 * whether the returned id is positive; cancel closes with false.
 */
using CommunityToolkit.Maui.Views;

namespace App6Yao.Views;

/// <summary>意见反馈：记到服务器日志里</summary>
public partial class FeedbackPage : Popup
{
    public FeedbackPage()
    {
        InitializeComponent();
    }

    private async void OnSubmitClicked(object sender, EventArgs e)
    {
        // Blank text keeps the popup open.
        if (string.IsNullOrWhiteSpace(FeedbackEditor.Text)) return;
        var id = await App.businessService.Addlogs(new AppLogsEntity { Title = "feedback", Content = FeedbackEditor.Text, AddTime = DateTime.Now });
        await CloseAsync(id > 0);
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {
        await CloseAsync(false);
    }
}
