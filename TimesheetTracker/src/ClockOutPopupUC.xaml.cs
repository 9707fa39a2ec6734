/*
 * Shows a user's open clock records for a period in a grid, and lets each record be clocked out
 * through a ClockOutUC hosted in a button's context menu. The host fills the header with
 * SetCurrentUserInfo and the grid with GetDatas. Each successful clock-out removes that record and
 * sets IsChanged. When the popup is closed, or its last record is removed, clockOutPopupDelegate
 * receives IsChanged and the flag is reset, so the next session starts unchanged.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    /// <summary>
	/// Interaction logic for ClockOutPopupUC.xaml
	/// </summary>
	public partial class ClockOutPopupUC : UserControl
    {
        public delegate void ClockOutPopupDelegate(bool _isChanged);
        public event ClockOutPopupDelegate clockOutPopupDelegate;
        public bool IsChanged { get; set; } = false;

        private RalreLor.Report currentReport = new RalreLor.Report();
        private TST_ConnectDB.Clock clock = new TST_ConnectDB.Clock();
        /// <summary>
        /// Bound once as the grid's ItemsSource, so clearing and refilling this collection updates
        /// the grid in place.
        /// </summary>
        private ObservableCollection<RalreLor.Clock> clocks = new ObservableCollection<RalreLor.Clock>();

        public ClockOutPopupUC()
        {
            InitializeComponent();

            grdUserInfo.DataContext = currentReport;
            dtgClockOut.ItemsSource = clocks;
        }

        /// <summary>
        /// Copies values into the existing currentReport rather than replacing it, so grdUserInfo's
        /// DataContext, set in the constructor, keeps pointing at the object being shown.
        /// </summary>
        public async void SetCurrentUserInfo(RalreLor.Report _report)
        {
            currentReport.UserID = _report.UserID;
            currentReport.FirstName = _report.FirstName;
            currentReport.LastName = _report.LastName;
            currentReport.Username = _report.Username;
            currentReport.Code = _report.Code;
            currentReport.GenderName = _report.GenderName;
            currentReport.PayeeTypeName = _report.PayeeTypeName;

            await Task.Delay(0);
        }

        public async void GetDatas(int _userID, double _periodStart, double _periodEnd)
        {
            clocks.Clear();
            // Each row must hold numeric CheckID, UserID and CheckInDate text; an empty or
            // non-numeric cell makes Parse throw. A null or empty table leaves the grid empty.
            DataTable table = clock.GetDatas(_userID, _periodStart, _periodEnd, App.ConnectDB);
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow dr in table.Rows)
                {
                    clocks.Add(new RalreLor.Clock()
                    {
                        CheckID = int.Parse(dr["CheckID"].ToString()),
                        UserID = int.Parse(dr["UserID"].ToString()),
                        CheckInDate = double.Parse(dr["CheckInDate"].ToString())
                    });
                }
            }

            await Task.Delay(0);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            grdClockOutPopup.Visibility = Visibility.Collapsed;
            if (clockOutPopupDelegate != null)
            {
                clockOutPopupDelegate(IsChanged);
                IsChanged = false;
            }
        }

        /// <summary>
        /// Remembers which row button opened the clock-out menu, so ClockOutDelegate can close that
        /// same menu.
        /// </summary>
        private Button CurrentButton { get; set; }

        private void BtnClockOut_Click(object sender, RoutedEventArgs e)
        {
            CurrentButton = sender as Button;
            // The menu is opened before the template lookup, because FindName searches the menu's
            // applied template.
            CurrentButton.ContextMenu.IsOpen = true;
            var contextMenu = CurrentButton.ContextMenu;
            var clockOutUC = (ClockOutUC)contextMenu.Template.FindName("localClockOutUC", contextMenu);
            // Takes the record from the grid's current selection.
            clockOutUC.Clock = dtgClockOut.SelectedItem as RalreLor.Clock;
            // Removing the handler before adding it keeps a single subscription from this popup,
            // even though the same ClockOutUC is reused each time the menu opens. Without this,
            // one clock-out would fire ClockOutDelegate more than once.
            clockOutUC.clockOutDelegate -= ClockOutDelegate;
            clockOutUC.clockOutDelegate += ClockOutDelegate;
            clockOutUC.tblNotifications.Text = string.Empty;
        }

        private void ClockOutDelegate(bool _result, RalreLor.Clock _clock)
        {
            if (_result)
            {
                clocks.Remove(_clock);
                IsChanged = true;

                if (clocks.Count == 0)
                {
                    grdClockOutPopup.Visibility = Visibility.Collapsed;
                    if (clockOutPopupDelegate != null)
                    {
                        clockOutPopupDelegate(IsChanged);
                        IsChanged = false;
                    }
                }
            }
            // The menu is closed whether or not the clock-out succeeded.
            CurrentButton.ContextMenu.IsOpen = false;
        }

        private void BtnClockOut_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click opens the same menu as a left click.
            BtnClockOut_Click(sender, null);
        }
    }
}
