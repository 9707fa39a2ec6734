/*
 * Turns a numeric ID into barcode text for one-way WPF bindings. The optional parameters let code
 * call Convert with just the value, and ConvertBack throws.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion
namespace TimesheetTracker
{
    public class IdToBarcodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            return App.FormatBarcodeString(System.Convert.ToInt32(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
