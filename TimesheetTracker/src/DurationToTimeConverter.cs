/*
 * Turns a whole number of seconds into an "hh:mm:ss" string for display bindings; converting back
 * is not supported.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace TimesheetTracker
{
    class DurationToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            int _duration = int.Parse(value.ToString());
            var _hours = 0;
            var _minutes = 0;
            var _seconds = 0;
            // Zero and negative durations leave every part at 0 and show "00:00:00".
            if (_duration > 0)
            {
                // Example: 3725 gives 1 hour, (3725 - 3600) / 60 = 2 minutes and 5 seconds left,
                // shown as "01:02:05"; hours never wrap, so 90000 shows "25:00:00".
                _hours = _duration / 3600;
                _minutes = (_duration - (_hours * 3600)) / 60;
                _seconds = _duration - (_hours * 3600) - (_minutes * 60);
            }
            return string.Format("{0}:{1}:{2}", _hours.ToString("00"), _minutes.ToString("00"), _seconds.ToString("00"));
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
