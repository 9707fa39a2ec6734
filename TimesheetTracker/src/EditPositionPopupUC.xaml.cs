using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for EditPositionPopupUC.xaml
    /// </summary>
    public partial class EditPositionPopupUC : UserControl
    {
        /// <summary>
        /// ID number for this position
        /// </summary>
        public int PositionID
        {
            get;
            set;
        }

        /// <summary>
        /// Name of this position
        /// </summary>
        public string PositionName
        {
            get;
            set;
        }

        /// <summary>
        /// Minimum event
        /// </summary>
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditPositionPopupUC));

        /// <summary>
        /// Add our own event for this user control
        /// </summary>
        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        // Create a Position object
        TST_ConnectDB.Position position = new TST_ConnectDB.Position();

        /// <summary>
        /// Constructor
        /// </summary>
        public EditPositionPopupUC()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        /// <summary>
        /// Trigger when click Close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            txbPositionName.Text = string.Empty;
            tblNotifications.Text = string.Empty;
            grdEditPosition.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Trigger when click Save button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput())
            {
                PositionName = txbPositionName.Text.Trim();

                // raise event of this user control
                this.RaiseEvent(new RoutedEventArgs(TapEvent, this));
                btnClose_Click(null, null);
            }
        }

        /// <summary>
        /// Check the input
        /// <para>
        /// - Empty input
        /// </para>
        /// <para>
        /// - Name is exist.
        /// </para>
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            string name = txbPositionName.Text.Trim();

            // Check input position name.
            if (string.IsNullOrEmpty(name))
            {
                tblNotifications.Text = FindResource("enter_position_name").ToString();
                txbPositionName.Focus();
                return false;
            }
            else
            {
                // Check exist
                if (position.IsPositionExist(string.Format("where [PositionName] = '{0}' and [PositionID] != {1}", name.Replace("'", "''"), PositionID), App.ConnectDB))
                {
                    tblNotifications.Text = FindResource("this_position_name_is_exist").ToString();
                    txbPositionName.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Trigger key down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txbPositionName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSave_Click(null, null);
            }
        }
    }
}
