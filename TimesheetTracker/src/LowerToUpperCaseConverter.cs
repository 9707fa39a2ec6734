/*
 * Shows any bound value in upper case for display; the conversion works one way only.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace TimesheetTracker
{
    /// <summary>
    /// Custom output to Uppercase from Lowercase
    /// </summary>
    public class LowerToUpperCaseConverter : IValueConverter
    {
        #region LowerToUpperCaseConverter - Convert
        public object Convert(object _value, Type _targetType, object _parameter, CultureInfo _culture)
        {
            // A null value becomes an empty string, and ToUpper applies the current culture's
            // casing rules rather than the culture argument.
            return (_value ?? string.Empty).ToString().ToUpper();
        }
        #endregion

        #region LowerToUpperCaseConverter - ConvertBack
        public object ConvertBack(object _value, Type _targetType, object _parameter, CultureInfo _culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
