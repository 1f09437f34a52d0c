using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace App6Yao.Views;
/// <summary>
/// 弹窗尺寸
/// </summary>
public class PopupSizeConstants
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PopupSizeConstants"/> class.
    /// 初始化<see cref="PopupSizeConstants" />类的新实例
    /// </summary>
    /// <param name="deviceDisplay">The device display.设备显示</param>
    public PopupSizeConstants(IDeviceDisplay deviceDisplay)
    {
        // Get the device's dimensions
        Tiny = new Size(100, 100);
        Small = new Size(300, 300);
        // Width and height are in pixels, and dividing by Density turns them into
        // device-independent units. For example, 1080 px at density 3 gives 360, and 70% of that
        // is 252.
        Medium = new Size(0.7 * (deviceDisplay.MainDisplayInfo.Width / deviceDisplay.MainDisplayInfo.Density), 0.6 * (deviceDisplay.MainDisplayInfo.Height / deviceDisplay.MainDisplayInfo.Density));
        // The same conversion applies here with 90% of the width and 80% of the height. Both
        // values are read once at construction and are not recomputed if the display changes.
        Large = new Size(0.9 * (deviceDisplay.MainDisplayInfo.Width / deviceDisplay.MainDisplayInfo.Density), 0.8 * (deviceDisplay.MainDisplayInfo.Height / deviceDisplay.MainDisplayInfo.Density));
    }
    /// <summary>
    /// Gets the tiny.  取得微小
    /// </summary>
    /// <value>The tiny.</value>
    public Size Tiny { get; }
    /// <summary>
    /// Gets the small.  获得小
    /// </summary>
    /// <value>The small.</value>
    public Size Small { get; }
    /// <summary>
    /// Gets the medium.  中
    /// </summary>
    /// <value>The medium.</value>
    public Size Medium { get; }
    /// <summary>
    /// Gets the large.  大
    /// </summary>
    /// <value>The large.</value>
    public Size Large { get; }
}
