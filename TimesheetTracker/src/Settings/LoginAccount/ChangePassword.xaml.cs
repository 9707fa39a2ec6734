/*
 * Password-change panel shown inside the account window for both the admin and a regular user.
 * Before it is displayed, the caller sets currentPassword to the stored hash and sets username.
 * The panel compares the MD5 of the typed current password against that hash and checks the new
 * password and its confirmation. It then writes the new hash through the manager or user business
 * object, depending on Static.IsAdmin. Cancel returns to whichever information panel matches that
 * flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class ChangePassword : UserControl
    {
        private TC_Bus.Bus_Manager bus_manager = new TC_Bus.Bus_Manager();
        /// <summary>
        /// Stored password hash supplied by the opening panel; the MD5 of the typed current
        /// password must equal it.
        /// </summary>
        public string currentPassword = "";
        private TC_Bus.Bus_User bus_user = new TC_Bus.Bus_User();
        public string username = "";

        public ChangePassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the message and all three boxes on each load, because the same instance is kept
        /// in a shared static and shown again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tblNotification.Text = "";
            pwbCurrentPassword.Focus();
            pwbCurrentPassword.Password = "";
            pwbNewPassword.Password = "";
            pwbConfirmPassword.Password = "";
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (pwbCurrentPassword.Password.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_current_password").ToString();
                pwbCurrentPassword.Focus();
                return;
            }
            // Input is trimmed before hashing, so leading or trailing spaces never count as part
            // of a password.
            if (Static.MD5Hash(pwbCurrentPassword.Password.Trim()) != currentPassword)
            {
                tblNotification.Text = FindResource("current_password_incorrect").ToString();
                pwbCurrentPassword.Focus();
                return;
            }
            if (pwbNewPassword.Password.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_new_password").ToString();
                pwbNewPassword.Focus();
                return;
            }
            if (pwbConfirmPassword.Password.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_confirm_password").ToString();
                pwbConfirmPassword.Focus();
                return;
            }
            if (pwbNewPassword.Password.Trim() != pwbConfirmPassword.Password.Trim())
            {
                tblNotification.Text = FindResource("new_password_confirm_password_incorrect").ToString();
                pwbNewPassword.Focus();
                return;
            }

            #region UPDATE PASSWORD

            try
            {
                // The admin branch always writes to the admin row and ignores username; only the
                // user branch uses that field.
                if (Static.IsAdmin)
                {
                    var oManager = new TC_Entity.EC_Manager {Username = "admin", Password = Static.MD5Hash(pwbNewPassword.Password.Trim())};
                    // The window closes only when exactly one row was updated; any other count
                    // leaves the panel open with no message.
                    if (bus_manager.UpdatePassword(oManager) == 1)
                    {
                        Static.account.Close();
                    }
                }
                else
                {
                    var oUser = new TC_Entity.EC_User {Username = username, Password = Static.MD5Hash(pwbNewPassword.Password.Trim())};
                    if (bus_user.UpdatePassword(oUser) == 1)
                    {
                        Static.account.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                tblNotification.Text = FindResource("error").ToString() + ": " + ex.Message;
            }

            #endregion
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Static.IsAdmin)
            {
                Static.account.contentControl.Content = Static.adminInformation;
            }
            else
            {
                Static.account.contentControl.Content = Static.userInformation;
            }
        }

        private void pwbChangePassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Lowercases the key name before comparing, so Enter, whose Key name prints as Return,
            // submits the form.
            if (e.Key.ToString().ToLower() == "return")
            {
                btnOk_Click(null, null);
            }
        }
    }
}
