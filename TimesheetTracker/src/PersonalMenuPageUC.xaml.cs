/*
 * Personal menu page for the signed-in user. On load it looks up the account by App.Username,
 * copies it into CurrentUser and sets App.UserID, which later pages use as their user filter.
 * Popups for account info, change password, about and sign-out confirmation are created on first
 * use, added to grdManager, and then shown by making their inner grid visible. The submenu buttons
 * navigate App.MainFrame to pages cached in App and set App.IsCanBack.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for PersonalMenuPageUC.xaml
    /// </summary>
    public partial class PersonalMenuPageUC : UserControl
    {
        /// <summary>
        /// Created lazily by their handlers and reused on later clicks.
        /// </summary>
        EmployeeInfoPopupUC EmployeeInfoPopup; ChangePasswordPopupUC ChangePasswordPopup;
        ConfirmPopupUC ConfirmSignOutPopup;

        TST_ConnectDB.User user = new TST_ConnectDB.User();

        RalreLor.User CurrentUser = new RalreLor.User();

        public PersonalMenuPageUC()
        {
            InitializeComponent();
        }

        private async void PersonalMenuPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Back is disabled on the menu. Each submenu navigation sets it to true again.
            App.IsCanBack = false;
            runFirstName.Text = App.FirstName;
            // Single quotes are doubled so the name fits inside the quoted literal of the
            // condition. A null username stays null.
            string username = App.Username == null ? null : App.Username.Replace("'", "''");
            System.Data.DataTable dtUser = user.GetDatas(string.Format("where [Username] = '{0}'", username), App.ConnectDB);
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                System.Data.DataRow dr = dtUser.Rows[0];
                CurrentUser.UserID = int.Parse(dr["UserID"].ToString());
                // Sets the App.UserID that PersonalClockPageUC uses to select this user's records.
                App.UserID = CurrentUser.UserID;
                CurrentUser.Username = dr["Username"].ToString();
                CurrentUser.Code = dr["Code"].ToString();
                CurrentUser.FirstName = dr["FirstName"].ToString();
                CurrentUser.LastName = dr["LastName"].ToString();
                // Birthday, the rates and the flags are parsed, so a value that does not parse
                // throws out of this handler.
                CurrentUser.Birthday = double.Parse(dr["Birthday"].ToString());
                CurrentUser.GenderName = dr["GenderName"].ToString();
                CurrentUser.PositionName = dr["PositionName"].ToString();
                CurrentUser.Phone = dr["Phone"].ToString();
                CurrentUser.Email = dr["Email"].ToString();
                CurrentUser.Address = dr["Address"].ToString();
                CurrentUser.City = dr["City"].ToString();
                CurrentUser.State = dr["State"].ToString();
                CurrentUser.Zipcode = dr["Zipcode"].ToString();
                CurrentUser.PayeeTypeName = dr["PayeeTypeName"].ToString();
                CurrentUser.HrsRate = double.Parse(dr["HrsRate"].ToString());
                CurrentUser.OvertimeRate = double.Parse(dr["OvertimeRate"].ToString());
                CurrentUser.IsActive = bool.Parse(dr["IsActive"].ToString());
                CurrentUser.UseDefaultWorkingTime = bool.Parse(dr["UseDefaultWorkingTime"].ToString());
            }
            await System.Threading.Tasks.Task.Delay(0);
        }

        /// <summary>
        /// Closing the page goes through the sign-out confirmation instead of leaving directly.
        /// </summary>
        private void HandledClosePageSignal(object sender, RoutedEventArgs e)
        {
            btnSignOut_Click(null, null);
        }

        private void imgAboutApp_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The about popup is stored in App and added to grdManager only when it is first
            // created.
            if (App.AboutAppPopup == null)
            {
                App.AboutAppPopup = new AboutAppPopupUC();
                grdManager.Children.Add(App.AboutAppPopup);
            }
            App.AboutAppPopup.grdAboutApp.Visibility = Visibility.Visible;
        }

        #region SIGN OUT
        private void btnSignOut_Click(object sender, RoutedEventArgs e)
        {
            // The delegate is attached only when the popup is created, so each answer calls
            // ConfirmSignOutDelegate once.
            if (ConfirmSignOutPopup == null)
            {
                ConfirmSignOutPopup = new ConfirmPopupUC();
                ConfirmSignOutPopup.confirmPopupDelegate += new ConfirmPopupUC.ConfirmPopupDelegate(ConfirmSignOutDelegate);
                grdManager.Children.Add(ConfirmSignOutPopup);
            }
            ConfirmSignOutPopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_sign_out");
            ConfirmSignOutPopup.grdConfirm.Visibility = Visibility.Visible;
        }

        private void ConfirmSignOutDelegate(bool _isYes)
        {
            if (_isYes)
            {
                // On yes, the login flag is cleared and the frame returns to the home page. A no
                // answer does nothing.
                App.IsLoggedIn = false;
                App.MainFrame.Navigate(App.HomePage);
            }
        }
        #endregion

        #region ACCOUNT SETTINGS
        private void btnAccountSettings_Click(object sender, RoutedEventArgs e)
        {
            if (EmployeeInfoPopup == null)
            {
                EmployeeInfoPopup = new EmployeeInfoPopupUC();
                // Tap on the info popup opens the change-password popup. Edit and password display
                // are hidden for this personal view.
                EmployeeInfoPopup.Tap += new RoutedEventHandler(HandledEmployeeChangePasswordSignal);
                EmployeeInfoPopup.btnEdit.Visibility = Visibility.Hidden;
                EmployeeInfoPopup.tblPassword.Visibility = Visibility.Hidden;
                grdManager.Children.Add(EmployeeInfoPopup);
            }
            // DataContext is set on every open, so the popup shows CurrentUser as filled by the
            // last load.
            EmployeeInfoPopup.DataContext = CurrentUser;
            EmployeeInfoPopup.grdEmployeeInfo.Visibility = Visibility.Visible;
        }

        private async void HandledEmployeeChangePasswordSignal(object sender, RoutedEventArgs e)
        {
            if (ChangePasswordPopup == null)
            {
                ChangePasswordPopup = new ChangePasswordPopupUC();
                grdManager.Children.Add(ChangePasswordPopup);
            }
            ChangePasswordPopup.grdChangePassword.Visibility = Visibility.Visible;
            await System.Threading.Tasks.Task.Delay(0);
        }
        #endregion
        #region CHANGE PAGE SUB MENU PERSONAL
        private async void btnClock_Click(object sender, RoutedEventArgs e)
        {
            // The page is cached in App, so later visits reuse the same instance and its state.
            if (App.PersonalClockPage == null)
            {
                App.PersonalClockPage = new PersonalClockPageUC();
            }
            App.MainFrame.Navigate(App.PersonalClockPage);
            App.IsCanBack = true;
            await System.Threading.Tasks.Task.Delay(0);
        }

        private async void btnReports_Click(object sender, RoutedEventArgs e)
        {
            if (App.PersonalReportPage == null)
            {
                App.PersonalReportPage = new PersonalReportPageUC();
            }
            App.MainFrame.Navigate(App.PersonalReportPage);
            App.IsCanBack = true;
            await System.Threading.Tasks.Task.Delay(0);
        }

        private async void btnViolation_Click(object sender, RoutedEventArgs e)
        {
            if (App.CheckWarningPage == null)
            {
                App.CheckWarningPage = new CheckWarningPageUC();
            }
            App.MainFrame.Navigate(App.CheckWarningPage);
            App.IsCanBack = true;
            await System.Threading.Tasks.Task.Delay(0);
        }
        #endregion
    }
}
