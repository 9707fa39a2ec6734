/*
 * Holds a text to encode together with a BarcodeLib symbology type, raising a change notification
 * whenever either value actually changes so bound views update.
 */
using BarcodeLib;

using TST_ConnectDB;
namespace TimesheetTracker
{
    public class Encoding : PropertyChangedBase
    {
        #region Encoding - Properties
        private string _Encode;
        public string Encode
        {
            get { return _Encode; }
            set
            {
                // Assigning the value the property already holds raises no notification.
                if (_Encode == value)
                    return;
                _Encode = value;
                OnPropertyChanged("Encode");
            }
        }

        private TYPE _Type;
        public TYPE Type
        {
            get { return _Type; }
            set
            {
                if (_Type == value)
                    return;
                _Type = value;
                OnPropertyChanged("Type");
            }
        }
        #endregion

        #region Encoding - Encoding
        public Encoding() { }
        public Encoding(string _encode, TYPE _type)
        {
            // The constructor goes through the setters, so a null encode leaves the field
            // untouched, because it already starts as null.
            Encode = _encode;
            Type = _type;
        }
        #endregion
    }
}
