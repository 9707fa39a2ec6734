/*
 * A position record with a change-notifying ID and name, paired with a PositionItemUC view that is
 * bound to it. A tap on that view reaches HandledPositionItemSignal, which copies the view's
 * IsDelete flag onto the position and then raises editOrDeletePositionDelegate with the position.
 * A single subscriber therefore handles both edit and delete. The parameterless constructor
 * creates no view, so a position built that way never raises the event.
 */
#region Using Directives

using System.Windows;
#endregion

namespace TimesheetTracker
{
    public class Position : PropertyChangedBase
    {
        #region Position - Properties
        private int _PositionID;
        public int PositionID
        {
            get { return _PositionID; }
            set
            {
                if (_PositionID == value)
                    return;
                _PositionID = value;
                OnPropertyChanged("PositionID");
            }
        }

        private string _PositionName;
        public string PositionName
        {
            get { return _PositionName; }
            set
            {
                if (_PositionName == value)
                    return;
                _PositionName = value;
                OnPropertyChanged("PositionName");
            }
        }

        public bool IsDelete { get; set; }
        #endregion
        #region Position - External Properties
        public PositionItemUC PositionItemUC { get; set; }
        #endregion
        #region Position - Constructor
        public Position() { }
        public Position(int _positionID, string _positionName)
        {
            //--Set Value
            _PositionID = _positionID;
            // Writing the backing fields directly means no change notifications fire during
            // construction.
            _PositionName = _positionName;

            //--Initialize External Properties
            PositionItemUC = new PositionItemUC();
            PositionItemUC.DataContext = this;
            PositionItemUC.Tap += HandledPositionItemSignal;
        }
        #endregion

        #region Position - Method
        private void HandledPositionItemSignal(object sender, RoutedEventArgs e)
        {
            //--Indentify Edit or Delete?
            var _positionItemUC = (PositionItemUC)e.Source;
            // Subscribers read IsDelete on the position they receive to choose between edit and
            // delete; the cast requires the routed event's source to be a PositionItemUC.
            IsDelete = _positionItemUC.IsDelete;

            //--Check null & Call data delegate
            if (editOrDeletePositionDelegate != null)
                editOrDeletePositionDelegate(this);
        }
        #endregion

        #region Position - Delegate
        public delegate void EditOrDeletePositionDelegate(Position _position);
        public event EditOrDeletePositionDelegate editOrDeletePositionDelegate;
        #endregion
    }
}
