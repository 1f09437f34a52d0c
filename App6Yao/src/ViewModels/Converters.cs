/*
 * Binding converters between ints and what controls show. One turns numbers into text for entries,
 * one flags registered users, and two map sex values 1 and 2 onto two boolean bindings.
 */
using System.Globalization;

namespace App6Yao.ViewModels
{
    public class IntToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString() ?? string.Empty;

        /// <summary>
        /// Non-numeric or empty text goes back as 0: "abc" gives 0 and "25" gives 25.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            int.TryParse(value as string, out var number) ? number : 0;
    }

    /// <summary>已注册的用户（id 大于 0）才能单独改密码</summary>
    public class IntToBoolRegisterSave : IValueConverter
    {
        /// <summary>
        /// Anything that is not an int, null included, gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int id && id > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>性别 1 选中</summary>
    public class IntToBoolSex1User : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is 1;

        /// <summary>
        /// Unchecking returns DoNothing, so clearing one choice leaves the value as it was; only
        /// checking writes 1.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? 1 : Binding.DoNothing;
    }

    /// <summary>性别 2 选中</summary>
    public class IntToBoolSex2User : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is 2;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? 2 : Binding.DoNothing;
    }
}
