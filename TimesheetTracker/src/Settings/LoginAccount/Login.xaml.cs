/*
 * Runs the login dialog. It checks that both fields are filled, then builds a where-clause from
 * the lowercased username and the hashed password. The name "admin" is looked up through the
 * manager business object and every other name through the user one. A match sets the shared login
 * state in Static, sets the "hi_admin" greeting resource and closes Static.loginHome with
 * DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class Login : UserControl
    {
        private TC_Bus.Bus_Manager bus_manager = new TC_Bus.Bus_Manager();
        private TC_Bus.Bus_User bus_user = new TC_Bus.Bus_User();

        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every load empties both fields and the message, so input from an earlier visit is never
        /// shown again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txbUsername.Focus();
            txbUsername.Text = "";
            pwbPassword.Password = "";
            tblNotification.Text = "";
        }

        /// <summary>
        /// The username is checked first, so when both are empty only the username prompt appears.
        /// A whitespace-only entry counts as empty.
        /// </summary>
        private bool CheckDataInput()
        {
            if (string.IsNullOrWhiteSpace(txbUsername.Text))
            {
                tblNotification.Text = FindResource("please_enter_username").ToString();
                txbUsername.Focus();
                return false;
            }
            if (string.IsNullOrWhiteSpace(pwbPassword.Password))
            {
                tblNotification.Text = FindResource("please_enter_password").ToString();
                pwbPassword.Focus();
                return false;
            }
            return true;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckDataInput())
                {
                    // The username is trimmed, lowercased and has each quote doubled, so O'Neil
                    // becomes o''neil. The password is trimmed before hashing, so "pw " and "pw"
                    // give the same hash.
                    string condition = "where [Username] = '" + txbUsername.Text.Trim().ToLower().Replace("'", "''") + "' and [Password] = '" + Static.MD5Hash(pwbPassword.Password.Trim()) + "';";

                    if (string.Equals(txbUsername.Text.Trim().ToLower(), "admin"))
                    {
                        var tbManager = bus_manager.GetData(condition);
                        // Only exactly one row counts as success; zero or several rows fall
                        // through to the incorrect-credentials message.
                        if ((tbManager != null) && (tbManager.Rows.Count == 1))
                        {
                            Static.isLoggedIn = true;
                            Static.IsAdmin = true;
                            Application.Current.Resources["hi_admin"] = "Hi! admin";

                            Static.loginHome.DialogResult = true;
                            return;
                        }
                    }
                    else
                    {
                        var tbUser = bus_user.GetData(condition);
                        if ((tbUser != null) && (tbUser.Rows.Count == 1))
                        {
                            Static.isLoggedIn = true;
                            Static.IsAdmin = false;
                            // UserID is read back through its string form, so a non-numeric value
                            // throws, and the catch shows that message.
                            Static.userID = Convert.ToInt32(tbUser.Rows[0]["UserID"].ToString());
                            Static.fullName = tbUser.Rows[0]["Firstname"].ToString() + " " + tbUser.Rows[0]["Lastname"].ToString();

                            Application.Current.Resources["hi_admin"] = "Hi! " + tbUser.Rows[0]["Firstname"].ToString();

                            Static.loginHome.DialogResult = true;
                            return;
                        }
                    }
                    tblNotification.Text = FindResource("username_password_incorrect").ToString();
                    txbUsername.Focus();
                }
            }
            catch (Exception ex)
            {
                tblNotification.Text = ex.Message;
            }
        }

        private void Login_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Enter and Key.Return are the same value, whose name is "Return". Null sender and
            // args are passed because the click handler never reads them.
            if (e.Key.ToString().ToLower() == "return")
            {
                btnLogin_Click(null, null);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Static.loginHome.DialogResult = false;
        }

        private void hplForgotPassword_Click(object sender, RoutedEventArgs e)
        {
            // One ForgotPassword instance is created on first use and kept in Static, so later
            // clicks show that same control again.
            if (Static.forgotPassword == null)
            {
                Static.forgotPassword = new ForgotPassword();
            }
            Static.loginHome.contentControl.Content = Static.forgotPassword;
        }
    }
}
