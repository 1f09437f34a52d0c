/*
 * Shows a popup at a caller-given size and, when it closes, clears its binding context and forces
 * garbage collection.
 */
using CommunityToolkit.Maui.Views;

namespace App6Yao.Views;

public partial class ShowMsg : Popup
{
    public ShowMsg(Size size, string str)
    {
        InitializeComponent();
        Size = size;
        Closed += OnPopupClosed;
    }
    private void OnPopupClosed(object? sender, CommunityToolkit.Maui.Core.PopupClosedEventArgs e)
    {
        BindingContext = null; // 清除绑定的 ViewModel
        GC.Collect(); // 强制 GC（仅在特殊情况下使用）
        // Blocks until finalizers queued by that collection have run.
        GC.WaitForPendingFinalizers();
    }
}
