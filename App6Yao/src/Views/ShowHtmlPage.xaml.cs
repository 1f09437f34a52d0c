/*
 * Popup that shows the given HTML text in its label at the given size; the close button returns no
 * result.
 */
using CommunityToolkit.Maui.Views;

namespace App6Yao.Views;

/// <summary>弹出一段网页内容</summary>
public partial class ShowHtmlPage : Popup
{
    public ShowHtmlPage(Size size, string html)
    {
        InitializeComponent();
        Size = size;
        HtmlLabel.Text = html;
    }

    private async void OnCloseClicked(object sender, EventArgs e)
    {
        await CloseAsync(null);
    }
}
