/*
 * Edits one pay period's adjusted hours, rate and expiry date through a form bound to
 * PayPeriodsEdit. SetDatas copies a record into that object, turning AdjustedHour from seconds to
 * hours for display. Saving validates the fields, rejects a second period for the same user and
 * expiry date, converts hours back to seconds, updates the database and hands the result to
 * editPayPeriodsDelegate. Closing collapses the grid and resets the bound object with an empty
 * record.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TimesheetTracker
{
    /// <summary>
    /// EditPayPeriodsPopupUC.xaml 的互動邏輯
    /// </summary>
    public partial class EditPayPeriodsPopupUC : UserControl
    {
        #region parameter
        /// <summary>
        /// EditPayPeriodsDelegate
        /// </summary>
        /// <param name="_payPeriods"></param>
        public delegate void EditPayPeriodsDelegate(RalreLor.PayPeriods _payPeriods);
        /// <summary>
        /// Raised only after a successful update; the save does not close the popup unless someone
        /// subscribes.
        /// </summary>
        public event EditPayPeriodsDelegate editPayPeriodsDelegate;

        public RalreLor.PayPeriods PayPeriodsEdit { get; set; }
        private TST_ConnectDB.PayPeriods payPeriods = new TST_ConnectDB.PayPeriods();
        #endregion parameter

        public EditPayPeriodsPopupUC()
        {
            InitializeComponent();

            cldUCDateExpired.btnCalendar.Background = Brushes.Transparent;
            cldUCDateExpired.tblTitle.SetResourceReference(TextBlock.TextProperty, "date_expired");

            // This one instance stays the DataContext for the control's life; SetDatas and
            // CheckInput change its fields rather than replacing it, so the bindings stay
            // attached.
            PayPeriodsEdit = new RalreLor.PayPeriods();
            this.DataContext = PayPeriodsEdit;
        }

        #region event
        /// <summary>
        /// SetDatas
        /// </summary>
        /// <param name="_payPeriods"></param>
        public async void SetDatas(RalreLor.PayPeriods _payPeriods)
        {
            PayPeriodsEdit.PayPeriodID = _payPeriods.PayPeriodID;
            PayPeriodsEdit.UserID = _payPeriods.UserID;
            PayPeriodsEdit.Username = _payPeriods.Username;
            PayPeriodsEdit.FirstName = _payPeriods.FirstName;
            PayPeriodsEdit.LastName = _payPeriods.LastName;
            // Stored in seconds and shown in hours, e.g. 27000 becomes 7.5.
            PayPeriodsEdit.AdjustedHour = _payPeriods.AdjustedHour / 3600f;
            PayPeriodsEdit.AdjustedRate = _payPeriods.AdjustedRate;
            PayPeriodsEdit.DateExpired = _payPeriods.DateExpired;
            // The calendar's text is set by hand from the Unix timestamp; HandledDateExpiredSignal
            // carries picks back the other way.
            cldUCDateExpired.tblSelectedDate.Text = App.ConvertFromUnixTimestamp(_payPeriods.DateExpired).ToString("MM/dd/yyyy");

            await Task.Delay(0);
        }

        /// <summary>
        /// btnClose_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdEditPayPeriods.Visibility = Visibility.Collapsed;
            // Resets the bound fields so the next opening does not show the previous record's
            // values.
            this.SetDatas(new RalreLor.PayPeriods());
        }

        /// <summary>
        /// btnSave_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (await CheckInput())
            {
                // Looks for another period of the same user with the same expiry date; the
                // PayPeriodID exclusion keeps the record being edited from matching itself. For
                // UserID 5 and PayPeriodID 12, only rows other than 12 count.
                System.Data.DataTable dt = payPeriods.CheckData(string.Format("where [UserID] = {0} and [DateExpired] = {1} and [PayPeriodID] != {2}", PayPeriodsEdit.UserID, PayPeriodsEdit.DateExpired, PayPeriodsEdit.PayPeriodID), App.ConnectDB);
                if (dt != null && dt.Rows.Count > 0)
                {
                    tblNotifications.Text = FindResource("data_entered_exist").ToString();
                    return;
                }

                // Hours become seconds only now, so a refused save leaves the hours in the box.
                PayPeriodsEdit.AdjustedHour *= 3600f;
                // Subscribers receive this same PayPeriodsEdit object with AdjustedHour in
                // seconds, and btnClose_Click then resets its fields, so handlers must copy what
                // they need during the call.
                if (payPeriods.Update(PayPeriodsEdit, App.ConnectDB) == 1 && editPayPeriodsDelegate != null)
                {
                    editPayPeriodsDelegate(PayPeriodsEdit);
                    this.btnClose_Click(null, null);
                }
            }
        }

        /// <summary>
        /// CheckInput
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckInput()
        {
            // Parsed values are written into PayPeriodsEdit as each check passes, so a later
            // failure still leaves the earlier fields updated.
            if (string.IsNullOrEmpty(txtAdjustedHour.Text.Trim()))
            {
                txtAdjustedHour.Focus();
                tblNotifications.Text = FindResource("enter_adjusted_hour").ToString();
                return false;
            }

            float adjustedHour = 0;
            if (float.TryParse(txtAdjustedHour.Text.Trim(), out adjustedHour))
            {
                PayPeriodsEdit.AdjustedHour = adjustedHour;
            }
            else
            {
                txtAdjustedHour.Focus();
                tblNotifications.Text = FindResource("adjusted_hour_is_invalid").ToString();
                return false;
            }

            if (string.IsNullOrEmpty(txtAdjustedRate.Text.Trim()))
            {
                txtAdjustedRate.Focus();
                tblNotifications.Text = FindResource("enter_adjusted_rate").ToString();
                return false;
            }

            float adjustedRate = 0;
            if (float.TryParse(txtAdjustedRate.Text.Trim(), out adjustedRate))
            {
                PayPeriodsEdit.AdjustedRate = adjustedRate;
            }
            else
            {
                txtAdjustedRate.Focus();
                tblNotifications.Text = FindResource("adjusted_rate_is_invalid").ToString();
                return false;
            }

            // Zero means no date has been picked.
            if (PayPeriodsEdit.DateExpired == 0)
            {
                tblNotifications.Text = FindResource("enter_date_expired").ToString();
                return false;
            }

            // The expiry may be today but not later; it is compared with the timestamp of today's
            // midnight, so any later day is rejected.
            if (PayPeriodsEdit.DateExpired > App.ConvertToUnixTimestamp(System.DateTime.Now.Date))
            {
                tblNotifications.Text = FindResource("date_expired_is_invalid").ToString();
                return false;
            }

            tblNotifications.Text = string.Empty;

            await Task.Delay(0);
            return true;
        }

        private void HandledDateExpiredSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC calendarUC = (CalendarUC)e.Source;
            // CalendarUC raises this signal; its selected date becomes the Unix timestamp that
            // CheckInput and the duplicate query use.
            PayPeriodsEdit.DateExpired = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime);
        }
        #endregion event
    }
}
