/*
 * Shows an update popup whose confirm button checks permissions, downloads the app's package file
 * into the cache directory while driving a progress bar, and then closes the popup with true only
 * if the download completed. The _isClosing flag is shared by both button handlers and ClosePopup,
 * and it blocks re-entry while a download runs and after the popup has closed. The cancel button
 * cancels the shared token source, and during a download the confirm handler then finishes and
 * closes the popup itself.
 */
using APIServeric;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

using System;
using System.Threading;
using System.Threading.Tasks;

using CommunityToolkit.Maui.Views;

namespace App6Yao.Views;

public partial class UpApp : Popup
{
    private bool _isClosing = false;
    private CancellationTokenSource _cts;


    public UpApp()
	{
		InitializeComponent();

        var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
        // Converts pixels to device-independent units: 1080 px at density 2.75 gives about 392.7,
        // so the popup is about 388.8 wide.
        var displayWidth = mainDisplayInfo.Width / mainDisplayInfo.Density;

        this.Size = new Size(displayWidth * 0.99, 220);
    }


    private async void But_qx_Clicked(object sender, EventArgs e)
    {
        // A running download is cancelled here, and Button_Clicked, which holds _isClosing while
        // it runs, then closes the popup.
        _cts?.Cancel();
        if (_isClosing) return;

        try
        {
            await ClosePopup(false);
        }
        finally
        {
            _isClosing = false;
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        if (_isClosing) return;

        _isClosing = true;
        try
        {
            string packageName = AppInfo.PackageName;

            // Kept in the field so the cancel button's handler can cancel this download through
            // it.
            _cts = new CancellationTokenSource();
            var cancellationToken = _cts.Token;

            await App.RequestPermissionsAndCheckForUpdate(); // 请求权限并检查更新

            labMsg.IsVisible = false;

            // 获取 IUpdateService 实例
            var updateService = DependencyService.Get<IUpdateService>();

            string downloadAppFileUrl = $"{Entity.StatisticalEntity.BaseUrl}api/Account/DownLoadApp/?app={packageName}";
            // The file name is the package name plus ".apk", so each new download targets the same
            // cache path.
            string downloadPath = System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, packageName + ".apk");

            progressBar.IsVisible = true;
            var progress = new Progress<double>(p => progressBar.Progress = p);

            bool downloaded = false;
            try
            {
                await updateService.DownloadUpdateAsync(downloadAppFileUrl, downloadPath, progress, cancellationToken);
                downloaded = true;
            }
            catch (OperationCanceledException)
            {
                Console.WriteLine("Download was cancelled by the user.");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error downloading update: {ex.Message}");
            }
            // Reached whether the download finished, was cancelled or failed, because both catches
            // swallow the exception; the popup closes with true only when the file was downloaded.
            progressBar.IsVisible = false;
            // Must be cleared here, otherwise ClosePopup sees the flag still set and returns
            // without closing the popup.
            _isClosing = false;
            await ClosePopup(downloaded);
        }
        finally
        {
            _isClosing = false;
            // Disposed and set to null so a later cancel click skips the Cancel call instead of
            // touching a disposed source.
            _cts?.Dispose();
            _cts = null;
        }

    }

    private async Task ClosePopup(bool result)
    {
        try
        {
            if (_isClosing) return;

            // Gives CloseAsync at most five seconds, and a timeout surfaces as
            // OperationCanceledException, which the catch below ignores.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            await CloseAsync(result, cts.Token);
            // Set only after the close completes, so any later call returns early instead of
            // closing again.
            _isClosing = true;
        }
        catch (OperationCanceledException)
        {
            // 捕获任务取消异常
        }
        catch (ObjectDisposedException)
        {
            // 捕获对象已被释放异常
        }
    }

}
