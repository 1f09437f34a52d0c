// Stand-in for CommunityToolkit.Maui (not served). A popup opens as a modal page over the page that shows it;
// closing it takes that page alone off the modal stack, raises Closed and hands the result to whoever awaits
// ShowPopupAsync.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Core
{
    public class PopupClosedEventArgs : EventArgs
    {
        public PopupClosedEventArgs(object? result, bool wasDismissedByTappingOutsideOfPopup)
        {
            Result = result;
            WasDismissedByTappingOutsideOfPopup = wasDismissedByTappingOutsideOfPopup;
        }
        public object? Result { get; }
        public bool WasDismissedByTappingOutsideOfPopup { get; }
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        readonly TaskCompletionSource<object?> closed = new();
        internal Page? Host;
        /// <summary>The navigation of the page that shows the popup.</summary>
        internal INavigation Owner = null!;

        public Size Size { get; set; }
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;
        public event EventHandler<PopupClosedEventArgs>? Closed;
        internal Task<object?> Result => closed.Task;

        public async Task CloseAsync(object? result = null, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            if (Host != null && Owner.ModalStack.Contains(Host))
            {
                // A popup is no page of the navigation stack: what was pushed over it stays where it is.
                var above = new Stack<Page>();
                while (Owner.ModalStack[^1] != Host) above.Push(await Owner.PopModalAsync(false));
                await Owner.PopModalAsync(false);
                while (above.Count > 0) await Owner.PushModalAsync(above.Pop(), false);
            }
            if (!closed.TrySetResult(result)) return;
            Closed?.Invoke(this, new PopupClosedEventArgs(result, false));
        }
    }

    public static class PopupExtensions
    {
        public static void ShowPopup(this Page page, Popup popup) => _ = page.ShowPopupAsync(popup);

        public static async Task<object?> ShowPopupAsync(this Page page, Popup popup, CancellationToken token = default)
        {
            (popup.Host, popup.Owner) = (new ContentPage { Content = popup }, page.Navigation);
            await page.Navigation.PushModalAsync(popup.Host, false);
            return await popup.Result.WaitAsync(token);
        }
    }
}
