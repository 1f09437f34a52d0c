/*
 * Record view. Setting ItemId fetches the saved record, asks the service for the hexagram view
 * built from the record's stored request, and binds to that view. A details button opens
 * GuDetailPage for the same record.
 */
namespace App6Yao.Views;

/// <summary>显示保存后排出的卦</summary>
[QueryProperty(nameof(ItemId), "ItemId")]
public partial class ShowPage : ContentPage
{
    int itemId;

    public ShowPage()
    {
        InitializeComponent();
    }

    public int ItemId
    {
        get => itemId;
        set
        {
            itemId = value;
            _ = Load();
        }
    }

    async Task Load()
    {
        var example = await App.businessService.GetGuaExample(itemId);
        BindingContext = await App.businessService.GetGuaView(example.Req!);
    }

    private async void OnDetailClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync($"GuDetailPage?ItemId={itemId}");
    }
}
