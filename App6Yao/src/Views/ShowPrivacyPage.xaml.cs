/*
 * Popup sized to the screen that either exits the process or stores "Yszc" and closes, returning
 * true.
 */
using System.Threading;
using CommunityToolkit.Maui.Views;

namespace App6Yao.Views;

public partial class ShowPrivacyPage : Popup
{

    public ShowPrivacyPage()
    {
        InitializeComponent();
        var displayInfo = DeviceDisplay.MainDisplayInfo;
        // Pixel width divided by density gives device-independent units, which Size expects.
        var screenWidth = displayInfo.Width / displayInfo.Density;
        this.Size = new Size(screenWidth * 0.95, 200);
    }



    private void Button_Clicked(object sender, EventArgs e)
    {
        Environment.Exit(0);
    }

    private async void butsave_Clicked(object sender, EventArgs e)
    {

        // If the key already exists, nothing happens and the popup stays open.
        if (!Preferences.ContainsKey("Yszc"))
        {
            Preferences.Default.Set("Yszc", 1);

            // Closing is cancelled if it takes longer than five seconds.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            await CloseAsync(true, cancellationTokenSource.Token);
        }



    }
}
