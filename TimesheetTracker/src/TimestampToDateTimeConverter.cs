/*
 * Formats a Unix timestamp, bound as a boxed double, as a US-style 12-hour date and time. Zero
 * shows the "no_check_out" resource text and a negative value shows nothing.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion
namespace TimesheetTracker
{
    public class TimestampToDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            // A value that is not a boxed double makes these casts throw.
            if ((double)value > 0)
            {
                return App.ConvertFromUnixTimestamp(((double)value)).ToString("MM/dd/yyyy hh:mm:ss tt", new CultureInfo("en-Us"));
            }
            else
            {
                if ((double)value == 0)
                {
                    return System.Windows.Application.Current.FindResource("no_check_out").ToString();
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
