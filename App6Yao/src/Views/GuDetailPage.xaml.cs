/*
 * Shows one reading picked by ItemId, which arrives as a navigation query parameter, and lets the
 * user reply to it, open its texts in popups and rate its AI answer. Each time the page appears,
 * it fetches the example and its view from App.businessService. It caches the text and the joined
 * lines in two fields for the popup buttons, then passes the id, the request and the conclusion to
 * the view model. The current user's Role from StatisticalEntity sets the reply's Who value and
 * the message recipient.
 */
using App6Yao.ViewModels;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Entity;
using Microsoft.Maui.ApplicationModel;
using MauiApplication = Microsoft.Maui.Controls.Application;

namespace App6Yao.Views;

[QueryProperty(nameof(ItemId), "ItemId")]
public partial class GuDetailPage : ContentPage
{
    private GuaExample example = new GuaExample();
    private int itemId;
    private readonly string replyhint = "回复";
    private readonly GuDetailModel _viewModel;
    /// <summary>卦辞和爻辞</summary>
    private string tdyaoci = "", yaoci = "";
    /// <summary>
    /// Sizes are worked out from the current device display. The first text popup uses Large and
    /// the line popup uses Tiny.
    /// </summary>
    private PopupSizeConstants PopupSizeConstants { get; } = new PopupSizeConstants(DeviceDisplay.Current);
    /// <summary>当前用户的角色：1 是解卦的老师</summary>
    private int AdminId => StatisticalEntity.User.Role;

    public GuDetailPage()
    {
        InitializeComponent();
        BindingContext = _viewModel = new GuDetailModel();
    }

    public int ItemId
    {
        get => itemId;
        set => itemId = value;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The request comes from the fetched example, or a new ReqEntity when Req is null. guaId
        // is then overwritten with the id as text, so 42 becomes "42", before both GetGuaView and
        // SetExampleId use it.
        example = await App.businessService.GetGuaExample(itemId);
        var req = example.Req ?? new ReqEntity();
        req.guaId = itemId.ToString();
        var view = await App.businessService.GetGuaView(req);
        if (view != null)
        {
            tdyaoci = view.Text ?? "";
            // Each Yao entry is joined with <br/> so the HTML popup shows it on its own line:
            // ["a","b"] becomes "a<br/>b". A null view leaves both cached texts as they were.
            yaoci = string.Join("<br/>", view.Yao);
        }
        await _viewModel.ExecuteLoadItemsCommand(itemId);
        // The second argument is 1 when Role is 1 and 0 for any other role.
        await _viewModel.UpRead(itemId, AdminId == 1 ? 1 : 0, 1);
        await _viewModel.SetExampleId(req, example.IsShowConclusion, example.Conclusion);
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // The example is fetched again so IsAsk is current. When IsAsk is 0, the payment popup
        // opens instead of the prompt.
        example = await App.businessService.GetGuaExample(itemId);
        if (example.IsAsk == 0)
        {
            var payPopup = new PayPage(example.id);
            // Closing the popup clears its binding context and forces a collection.
            payPopup.Closed += (s,c) =>
            {
                payPopup.BindingContext = null;
                GC.Collect();
            };
            await MauiApplication.Current.MainPage.ShowPopupAsync(payPopup);
            return;
        }
        
        // 显示输入文本的对话框
        
        string content = await DisplayPromptAsync("请输入内容", replyhint);
        
        // 检查用户输入的文本是否为空
        if (!string.IsNullOrEmpty(content))
        {
            // 创建一个新的反馈回复实体
            ReplyguaEntity reply = new ReplyguaEntity();
            
            // 设置反馈回复实体的相应属性
            reply.Guaid = ItemId;
            reply.IsRead = 1;
            // Who is 0 for role 1 and 1 for every other role.
            reply.Who = AdminId == 1 ? 0 : 1;
            reply.TheContent = content;
            reply.AddTime = DateTime.Now; 
            
            // 保存反馈回复实体
            ReturnJson saved = await App.businessService.SaveReplygua(reply);
            
            // 如果保存成功，执行加载项目的命令
            if (saved.Status == "1")
            {
                await _viewModel.ExecuteLoadItemsCommand(ItemId);
            }

            // Role 2 messages recipient "1" and role 1 messages the example's AdminId. Other roles
            // send nothing, and the message goes out whatever saved.Status is.
            if (StatisticalEntity.User.Role == 2)
            {
                await App.SendMessageAsync("1",content,ItemId.ToString());
            }

            if (StatisticalEntity.User.Role == 1)
            {
                await App.SendMessageAsync(example.AdminId.ToString(), content, ItemId.ToString());
            }

            
        }
        
        
        //notificationsStatus
        var status = await Permissions.RequestAsync<Permissions.PostNotifications>();
        // This step is reached after every click that passes the IsAsk check, even when the prompt
        // is empty. The permission is asked for a second time if it was not granted.
        if (status != PermissionStatus.Granted)
        {
            await Permissions.RequestAsync<Permissions.PostNotifications>();
        }
        return;
    }

    private async void ImageButton_Clicked(object sender, EventArgs e)
    {
     
        var popup = new ShowHtmlPage(PopupSizeConstants.Large,tdyaoci);
        MauiApplication.Current.MainPage.ShowPopup(popup);
         
    }

    private async void ImageButton_Clicked_1(object sender, EventArgs e)
    {
        var popup = new ShowHtmlPage(PopupSizeConstants.Tiny,yaoci);
        MauiApplication.Current.MainPage.ShowPopup(popup);
         
    }

    private async void OnSubmitFeedbackClicked(object sender, EventArgs e)
    {
            var popup = new FeedbackAIPage(ItemId);
            MauiApplication.Current.MainPage.ShowPopup(popup);
    }

    private async void OnLikeButtonClicked(object sender, EventArgs e)
    {
        // Like turns pink and Dislike goes back to the default. A failed service call is
        // swallowed, so the colours stay.
        LikeButton.TextColor = Color.FromHex("#ffc0cb"); // 设置为粉红色
        DislikeButton.TextColor = Color.FromHex("#1E90FF"); // 默认颜色
        try
        {
            await App.businessService.UpAiIslike(itemId, 1);
        }
        catch
        {
                   
        }
    }

    private async void OnDislikeButtonClicked(object sender, EventArgs e)
    {
        DislikeButton.TextColor = Color.FromHex("#ffc0cb");
        LikeButton.TextColor = Color.FromHex("#1E90FF");
        try
        {
            // 2 records a dislike, where OnLikeButtonClicked sends 1.
            await App.businessService.UpAiIslike(itemId, 2);
        }
        catch
        {
            
        }
    }
}
