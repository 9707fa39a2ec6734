/*
 * Checks a username and password first against the manager table and then against the user table,
 * and stores who signed in in App's static fields. The password is trimmed and hashed with
 * App.MD5Hash before either query, so only hashes are compared. LoggedIn and the forgot-password
 * link both report through loginUCDelegate with opposite flag pairs, and the host chooses what to
 * show next.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for LoginUC.xaml: signs in the manager or an active employee.
    /// </summary>
    public partial class LoginUC : UserControl
    {
        /// <summary>
        /// A sign-in raises (false, true), and the forgot-password link raises (true, false).
        /// </summary>
        public delegate void LoginUCDelegate(bool _isForgotPassword, bool _isLoggedIn);
        public event LoginUCDelegate loginUCDelegate;

        TST_ConnectDB.Manager manager = new TST_ConnectDB.Manager();
        TST_ConnectDB.User user = new TST_ConnectDB.User();

        public LoginUC()
        {
            InitializeComponent();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }
            string username = txbUsername.Text.Trim();
            // Leading and trailing spaces are dropped before hashing, so " secret " signs in the
            // same as "secret".
            string password = App.MD5Hash(pwbPassword.Password.Trim());

            // The manager check comes first, so credentials that match both tables sign in as
            // manager with UserID 0.
            DataTable dtManager = manager.LoginSystem(username, password, App.ConnectDB);
            if (dtManager != null && dtManager.Rows.Count > 0)
            {
                LoggedIn(true, 0, dtManager.Rows[0]);
                return;
            }

            DataTable dtUser = user.LoginSystem(username, password, App.ConnectDB);
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                // An employee gets the UserID of the first matching row, parsed from its text
                // form.
                LoggedIn(false, int.Parse(dtUser.Rows[0]["UserID"].ToString()), dtUser.Rows[0]);
                return;
            }

            // Reached when neither table returned a row, and the password box then gets focus for
            // a retry.
            tblNotifications.Text = FindResource("username_password_incorrect").ToString();
            pwbPassword.Focus();
        }

        private bool CheckInput()
        {
            if (string.IsNullOrWhiteSpace(txbUsername.Text))
            {
                tblNotifications.Text = FindResource("enter_username").ToString();
                txbUsername.Focus();
                return false;
            }
            if (string.IsNullOrWhiteSpace(pwbPassword.Password))
            {
                tblNotifications.Text = FindResource("enter_password").ToString();
                pwbPassword.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// _row is the manager's or the employee's row (Username and FirstName read).
        /// </summary>
        private void LoggedIn(bool _isManager, int _userID, DataRow _row)
        {
            App.Username = _row["Username"].ToString();
            App.FirstName = _row["FirstName"].ToString();
            App.IsManager = _isManager;
            App.UserID = _userID;

            // The password box is cleared, but the username box keeps its text.
            pwbPassword.Password = string.Empty;
            tblNotifications.Text = string.Empty;
            if (loginUCDelegate != null)
            {
                loginUCDelegate(false, true);
            }
        }

        private void Login_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnLogin_Click(null, null);
            }
        }

        private void hplForgotPassword_Click(object sender, RoutedEventArgs e)
        {
            // Clears any earlier sign-in error before the host is told.
            tblNotifications.Text = string.Empty;
            if (loginUCDelegate != null)
            {
                loginUCDelegate(true, false);
            }
        }
    }
}
