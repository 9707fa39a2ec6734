/*
 * Sets a new admin password inside the login home window and is opened from the recovery form. It
 * checks that the new password and its confirmation are non-empty and equal, then stores the MD5
 * of the trimmed value on the admin row. After a one-row update it switches the home window back
 * to the login panel. Cancel makes the same switch without saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class CreateNewPassword : UserControl
    {
        private TC_Bus.Bus_Manager bus_manager = new TC_Bus.Bus_Manager();

        public CreateNewPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets the fields on each load because the instance is cached in a shared static and
        /// reused.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tblNotification.Text = "";
            pwbNewPassword.Focus();
            pwbNewPassword.Password = "";
            pwbConfirmPassword.Password = "";
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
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

            #region UPDATE

            // Always targets the admin row; no current password is asked for, since the recovery
            // check has already passed before this panel is shown.
            var oManager = new TC_Entity.EC_Manager
            {
                Username = "admin",
                Password = Static.MD5Hash(pwbNewPassword.Password.Trim())
            };
            try
            {
                if (bus_manager.UpdatePassword(oManager) == 1)
                {
                    Static.loginHome.contentControl.Content = Static.login;
                }
            }
            catch (Exception ex)
            {
                tblNotification.Text = FindResource("error").ToString() + ": " + ex.Message;
            }

            #endregion
        }

        private void pwbNewPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Compares the exact enum name, so Enter (named Return) submits; every other key is
            // ignored.
            if (e.Key.ToString() == "Return")
            {
                btnOk_Click(null, null);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Static.loginHome.contentControl.Content = Static.login;
        }
    }
}
