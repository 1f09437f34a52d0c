/*
 * Popup for a record's remark. Submit saves non-blank text and closes with true when the service
 * returns a positive value; cancel closes with false.
 */
using CommunityToolkit.Maui.Views;

namespace App6Yao.Views;

/// <summary>对人工智能解卦的意见，记在这一卦的备注里</summary>
public partial class FeedbackAIPage : Popup
{
    readonly int eid;

    public FeedbackAIPage(int eid)
    {
        InitializeComponent();
        this.eid = eid;
    }

    private async void OnSubmitClicked(object sender, EventArgs e)
    {
        // Blank text keeps the popup open.
        if (string.IsNullOrWhiteSpace(RemarkEditor.Text)) return;
        var saved = await App.businessService.UpExampRemark(eid, RemarkEditor.Text);
        await CloseAsync(saved > 0);
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {
        await CloseAsync(false);
    }
}
