/*
 * Carries the new checked state with a checked-changed event.
 */
namespace App6Yao.Views;

public class CheckedChangedEventArgs:EventArgs
{
    public bool Value { get; private set; }

    public CheckedChangedEventArgs(bool value)
    {
        this.Value= value;
    }
}
