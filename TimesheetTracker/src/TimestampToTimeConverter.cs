/*
 * Formats a Unix timestamp, bound as a boxed double, as a US-style 12-hour clock time, or as an
 * empty string for zero and negative values.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace TimesheetTracker
{
    public class TimestampToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            // Unlike the date-and-time converter, a zero timestamp shows nothing here instead of a
            // no-check-out text.
            if ((double)value > 0)
            {
                return App.ConvertFromUnixTimestamp(((double)value)).ToString("hh:mm:ss tt", new CultureInfo("en-Us"));
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
