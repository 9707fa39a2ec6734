/*
 * Wires the shared PickerUC picker to the gender list loaded from the database. It exposes the
 * picked ID and name under gender-specific names and the picker's button as btnGender.
 */
using System.Windows;

namespace TimesheetTracker
{
    /// <summary>
    /// Picks one of the genders of the database; raises Tap after a pick.
    /// </summary>
    public class GenderUC : PickerUC
    {
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GenderUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        public int GenderID { get { return PickedID; } set { PickedID = value; } }
        public string GenderName { get { return PickedName; } set { PickedName = value; } }

        internal System.Windows.Controls.Button btnGender { get { return btnPicker; } }

        /// <summary>
        /// The base receives TapEvent and the "gender" key, and items load once per instance at
        /// construction.
        /// </summary>
        public GenderUC() : base(TapEvent, "gender")
        {
            AddItems(new TST_ConnectDB.Gender().GetDatas(App.ConnectDB));
        }
    }
}
