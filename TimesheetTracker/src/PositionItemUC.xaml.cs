using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// One position row (its DataContext is a Position): the name with Edit and Delete buttons.
    /// Either button sets IsDelete and raises Tap.
    /// </summary>
    public partial class PositionItemUC : UserControl
    {
        #region PositionItemUC - Properties
        public bool IsDelete { get; set; }

        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PositionItemUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }
        #endregion

        public PositionItemUC()
        {
            InitializeComponent();
        }

        #region PositionItemUC - Event
        private void btnEditOrDelete_Click(object sender, RoutedEventArgs e)
        {
            IsDelete = sender == btnDelete;
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }
        #endregion
    }
}
