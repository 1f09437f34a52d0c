/*
 * Holds the color strings for the record list and wires LoadItemsCommand to the load routine. Each
 * color setter goes through SetProperty so bound views see the change. IntToBool2Converter turns a
 * bound count into a visibility flag, in one direction only.
 */
using System;
using APIServeric;
using App6Yao.Resources.Strings;
using System.Globalization;
using AppEntity;
using Sentry;
using Result = AppEntity.Result;

namespace App6Yao.ViewModels
{
    public partial class YaoGuaRecordModel : ViewModelBase
    {
        #region  初始化
        public YaoGuaRecordModel()
        {
            // The lambda awaits the load, so the command runs it asynchronously.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }
        #endregion

        private string _backgroundColor;
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set { SetProperty(ref _backgroundColor, value); }
        }
        private string _textcolor;
        public string TextColor
        {
            get { return _textcolor; }
            set { SetProperty(ref _textcolor, value); }
        }
        private string _secondbgcolor;
        public string SecondBGColor
        {
            get { return _secondbgcolor; }
            set { SetProperty(ref _secondbgcolor, value); }
        }
    }
    public class IntToBool2Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int equal to 0 gives false: 0 → false, 5 → true, and null or 0L (a
            // long) → true because the pattern matches the int constant.
            return value is not 0; // 当值为0返回false，否则 true
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way binding only.
            throw new NotSupportedException();
        }
    }
}
