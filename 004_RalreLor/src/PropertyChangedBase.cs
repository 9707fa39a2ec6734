/*
 * Derived classes call the protected OnPropertyChanged with a property name, which raises
 * PropertyChanged so bound views reread that value.
 */
using System.ComponentModel;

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
    }
}
