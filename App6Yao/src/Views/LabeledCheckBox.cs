/*
 * Checkbox with a label, built in code. The inner box binds two-way to IsChecked, and tapping the
 * label flips IsChecked. Both routes therefore meet in one bindable property, whose change handler
 * raises CheckedChanged.
 */
namespace App6Yao.Views
{
    /// <summary>带文字的复选框，点文字也能勾选</summary>
    public class LabeledCheckBox : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LabeledCheckBox), string.Empty);
        /// <summary>
        /// Two-way by default, so a page's bound value follows clicks on either the box or the
        /// label. The change callback runs only on an actual value change, once per flip.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(LabeledCheckBox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((LabeledCheckBox)bindable).CheckedChanged?.Invoke(bindable, new CheckedChangedEventArgs((bool)newValue)));

        public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;

        public LabeledCheckBox()
        {
            var box = new CheckBox();
            // source: this binds to the control itself, not to the BindingContext a page passes
            // down.
            box.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            var tap = new TapGestureRecognizer();
            // Sets the bindable property, which the inner box then follows through its binding.
            tap.Tapped += (s, e) => IsChecked = !IsChecked;
            label.GestureRecognizers.Add(tap);
            Content = new HorizontalStackLayout { Children = { box, label } };
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    }
}
