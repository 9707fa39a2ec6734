using System.Windows;

namespace TimesheetTracker
{
    /// <summary>
    /// Picks one of the positions of the database; raises Tap after a pick.
    /// </summary>
    public class PositionsUC : PickerUC
    {
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PositionsUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        public int PositionID { get { return PickedID; } set { PickedID = value; } }
        public string PositionName { get { return PickedName; } set { PickedName = value; } }

        public PositionsUC() : base(TapEvent, "position") { }

        /// <summary>
        /// Fills the list afresh from the database; the employee form does so each time it opens.
        /// </summary>
        public void LoadPositions()
        {
            btnPicker.ContextMenu.Items.Clear();
            AddItems(new TST_ConnectDB.Position().GetDatas(App.ConnectDB));
        }
    }
}
