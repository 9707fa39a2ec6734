/*
 * Formats a Unix timestamp as month/day/year text for display in bindings; the conversion works in
 * one direction only.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion
namespace TimesheetTracker
{
    public class TimestampToDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            // The cast needs a boxed double, and the fixed en-US culture keeps the slash-separated
            // layout the same on every machine.
            return App.ConvertFromUnixTimestamp((double)value).ToString("MM/dd/yyyy", new CultureInfo("en-Us"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
