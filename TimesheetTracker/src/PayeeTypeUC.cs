using System.Windows;

namespace TimesheetTracker
{
    /// <summary>
    /// Picks one of the payee types of the database; raises Tap after a pick.
    /// </summary>
    public class PayeeTypeUC : PickerUC
    {
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PayeeTypeUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        public int PayeeTypeID { get { return PickedID; } set { PickedID = value; } }
        public string PayeeTypeName { get { return PickedName; } set { PickedName = value; } }

        public PayeeTypeUC() : this(false) { }

        /// <summary>
        /// With _isFilter, the first entry (ID 0, shown as the payee-type title) means every payee type.
        /// </summary>
        public PayeeTypeUC(bool _isFilter) : base(TapEvent, "payee_type")
        {
            if (_isFilter)
                AddItem(0, FindResource("payee_type").ToString());
            AddItems(new TST_ConnectDB.PayeeType().GetDatas(App.ConnectDB));
        }
    }
}
