/*
 * Clocks an employee in or out from the shared check-in fields. Both buttons first resolve the
 * employee through FindEmployee, build a clock record from that employee's row, and then read the
 * open checks from the database. Clock-in refuses when an open check exists, and clock-out refuses
 * when none does and completes the last one. Each finished clock goes to the top of clocks, which
 * is the grid's ItemsSource, and the fields are emptied.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for ClockPageUC.xaml: the manager clocks employees in and out here. The
    /// list shows each clock made on this page, with its state.
    /// </summary>
    public partial class ClockPageUC : UserControl
    {
        TST_ConnectDB.User user = new TST_ConnectDB.User();
        TST_ConnectDB.Clock clock = new TST_ConnectDB.Clock();
        /// <summary>
        /// This is the grid's ItemsSource, and because it is observable, inserts and removes show
        /// in the grid without a refresh. It holds only the clocks made since this control was
        /// created.
        /// </summary>
        ObservableCollection<RalreLor.Clock> clocks = new ObservableCollection<RalreLor.Clock>();

        public ClockPageUC()
        {
            InitializeComponent();

            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "clock");
            dtgClocks.ItemsSource = clocks;
        }

        private void ClockPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            checkInOutUC.ShowFields();
            tblNotifications.Text = string.Empty;
        }

        #region CLOCK IN AND OUT
        private void btnClockIn_Click(object sender, RoutedEventArgs e)
        {
            DataRow employee = FindEmployee();
            if (employee == null)
            {
                return;
            }
            RalreLor.Clock checkIn = NewClock(employee);
            // Any row from GetOpenCheck for this UserID blocks a new clock-in, and nothing is
            // written in that case.
            if (clock.GetOpenCheck(checkIn.UserID, App.ConnectDB).Rows.Count > 0)
            {
                ShowNotification("already_clocked_in");
                return;
            }

            // The time is the local DateTime.Now converted by App.ConvertToUnixTimestamp. The ID
            // returned by clock.CheckIn is kept on the record so that ShowClock can later match it
            // against the clock-out.
            checkIn.CheckInDate = App.ConvertToUnixTimestamp(DateTime.Now);
            checkIn.CheckInNote = checkInOutUC.Notes;
            checkIn.CheckID = clock.CheckIn(checkIn, App.ConnectDB);
            ShowClock(checkIn);
        }

        private void btnClockOut_Click(object sender, RoutedEventArgs e)
        {
            DataRow employee = FindEmployee();
            if (employee == null)
            {
                return;
            }
            RalreLor.Clock checkOut = NewClock(employee);
            DataTable openChecks = clock.GetOpenCheck(checkOut.UserID, App.ConnectDB);
            if (openChecks.Rows.Count == 0)
            {
                ShowNotification("not_clocked_in");
                return;
            }

            // When several open checks come back, the last row of the table is completed. Its ID,
            // check-in time and note are copied so that the shown row carries both halves, and
            // Parse throws if those columns are not numbers.
            DataRow openCheck = openChecks.Rows[openChecks.Rows.Count - 1];
            checkOut.CheckID = int.Parse(openCheck["CheckID"].ToString());
            checkOut.CheckInDate = double.Parse(openCheck["CheckInDate"].ToString());
            checkOut.CheckInNote = openCheck["CheckInNote"].ToString();
            checkOut.CheckOutNote = checkInOutUC.Notes;
            ClockOutUC.ClockOut(checkOut, DateTime.Now);
            ShowClock(checkOut);
        }

        /// <summary>
        /// The employee of the username (or, while barcodes are used, of the barcode code or the
        /// printed barcode), with the password checked while one is required; null, after showing
        /// why, for an empty field, an unknown or inactive employee or a wrong password.
        /// </summary>
        private DataRow FindEmployee()
        {
            // Spaces are trimmed before the empty test, so a key made only of spaces counts as
            // empty.
            string key = (App.UsingBarcode ? checkInOutUC.txbBarcode.Text : checkInOutUC.txbUsername.Text).Trim();
            if (string.IsNullOrEmpty(key))
            {
                ShowNotification(App.UsingBarcode ? "enter_barcode" : "enter_username");
                return null;
            }
            if (App.RequiredPassword && string.IsNullOrEmpty(checkInOutUC.pwbPassword.Password))
            {
                ShowNotification("enter_password");
                return null;
            }

            DataTable employees = App.UsingBarcode ? user.GetDataByCode(key, App.ConnectDB) : user.GetDataByUsername(key, App.ConnectDB);
            int barcodeUserID;
            // The UserID fallback runs only when the code lookup finds nothing and the key is
            // exactly the text App.FormatBarcodeString gives for the number it parses to. A key
            // that parses but is written another way stays unmatched.
            if (App.UsingBarcode && employees.Rows.Count == 0 && int.TryParse(key, out barcodeUserID) && App.FormatBarcodeString(barcodeUserID) == key)
            {
                // The barcodes the program prints (SaveBarcodesPopupUC, EmployeeBarcodePopupUC) carry the UserID.
                employees = user.GetDataByUserID(barcodeUserID, App.ConnectDB);
            }
            if (employees.Rows.Count == 0)
            {
                ShowNotification("employee_not_found");
                return null;
            }
            // Only the first matching row is used, and its Password is compared with App.MD5Hash
            // of the typed text. The password is checked before the active flag, so an inactive
            // employee with a wrong password sees password_incorrect.
            DataRow employee = employees.Rows[0];
            if (App.RequiredPassword && employee["Password"].ToString() != App.MD5Hash(checkInOutUC.pwbPassword.Password))
            {
                ShowNotification("password_incorrect");
                return null;
            }
            if (!bool.Parse(employee["IsActive"].ToString()))
            {
                ShowNotification("employee_is_inactive");
                return null;
            }
            return employee;
        }

        private RalreLor.Clock NewClock(DataRow _employee)
        {
            return new RalreLor.Clock()
            {
                UserID = int.Parse(_employee["UserID"].ToString()),
                Username = _employee["Username"].ToString(),
                Code = _employee["Code"].ToString(),
                FirstName = _employee["FirstName"].ToString(),
                LastName = _employee["LastName"].ToString(),
            };
        }

        /// <summary>
        /// Puts the clock at the top of the list, in place of the row it had, and empties the fields.
        /// </summary>
        private void ShowClock(RalreLor.Clock _clock)
        {
            // Removing the earlier row with the same CheckID before inserting at index 0 means a
            // clock-out made here replaces its clock-in row instead of adding a second one.
            RalreLor.Clock shown = clocks.Find(_clock.CheckID);
            if (shown != null)
            {
                clocks.Remove(shown);
            }
            clocks.Insert(0, _clock);

            checkInOutUC.Clear();
            tblNotifications.Text = string.Empty;
        }

        private void ShowNotification(string _key)
        {
            // FindResource throws when the key is not a resource, so every key passed here must
            // exist.
            tblNotifications.Text = FindResource(_key).ToString();
        }
        #endregion
    }
}
