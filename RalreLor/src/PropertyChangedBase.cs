/*
 * Derived classes call the protected OnPropertyChanged with a property name, which raises
 * PropertyChanged so bound views reread that value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TimesheetTracker
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string _propertyName)
        {
            // With no subscribers the event is null, so invoking it unchecked would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(_propertyName));
            }
        }

        /// <summary>
        /// Stores the value and raises the notice, only when it differs from the stored one.
        /// </summary>
        protected void SetValue<T>(ref T _field, T _value, [CallerMemberName] string _propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(_field, _value))
            {
                _field = _value;
                OnPropertyChanged(_propertyName);
            }
        }
    }
}
