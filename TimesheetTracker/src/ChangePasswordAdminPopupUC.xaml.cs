/*
 * Lets the user change the password of the fixed "admin" account from a popup with three password
 * boxes. Pressing OK or Enter runs CheckInput, which checks the fields in a set order, confirms
 * the current password by logging in with its hash, and shows the first problem in
 * tblNotifications. Only when every check passes is the trimmed new password hashed with
 * App.MD5Hash and stored through the shared manager. Cancel and a successful update both hide the
 * popup and clear every box and the message, so the popup reopens empty.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static RalreLor.EntityEnum;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for ChangePasswordAdminPopupUC.xaml
    /// </summary>
    public partial class ChangePasswordAdminPopupUC : UserControl
    {
        /// <summary>
        /// Database manager used both to verify the current password and to write the new one; one
        /// instance is created per control and reused.
        /// </summary>
        TST_ConnectDB.Manager manager = new TST_ConnectDB.Manager();

        public ChangePasswordAdminPopupUC()
        {
            InitializeComponent();
        }

        private void btnWebAddress_Click(object sender, RoutedEventArgs e)
        {
            // The button's Uid holds the target given to the shell; UseShellExecute lets the
            // system open it with its default handler, such as a browser for a web address.
            Process.Start(new ProcessStartInfo((sender as Button).Uid) { UseShellExecute = true });
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // One handler serves all three boxes, told apart by Uid "0", "1" and "2". Each
            // placeholder shows only while its box is empty or whitespace, so typing "  " still
            // leaves the hint visible.
            switch ((sender as PasswordBox).Uid)
            {
                case "0":
                    tblPlaceholderCurrentPassword.Visibility = string.IsNullOrWhiteSpace(pwbCurrentPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "1":
                    tblPlaceholderNewPassword.Visibility = string.IsNullOrWhiteSpace(pwbNewPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "2":
                    tblPlaceholderConfirmPassword.Visibility = string.IsNullOrWhiteSpace(pwbConfirmPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            grdChangePassword.Visibility = Visibility.Collapsed;

            pwbCurrentPassword.Password = string.Empty;
            pwbNewPassword.Password = string.Empty;
            pwbConfirmPassword.Password = string.Empty;

            tblNotifications.Text = string.Empty;
        }

        /// <summary>
        /// This is async void because it is an event handler. When UpdatePassword returns false the
        /// popup stays open and the message line stays empty.
        /// </summary>
        private async void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (await CheckInput())
            {
                if (manager.UpdatePassword("admin", App.MD5Hash(pwbNewPassword.Password.Trim()), App.ConnectDB))
                {
                    // Reuses the cancel path to hide and reset the popup after a successful
                    // update.
                    btnCancel_Click(null, null);
                }
            }
        }

        /// <summary>
        /// The order of checks matters. An empty current password is reported before any database
        /// call, and the current password is verified before the new fields are looked at, so a
        /// wrong current password is reported even when the new fields are also empty. Values are
        /// trimmed before every check and before hashing, so " abc " and "abc" count as the same
        /// password.
        /// </summary>
        private async Task<bool> CheckInput()
        {
            if (string.IsNullOrEmpty(pwbCurrentPassword.Password.Trim()))
            {
                tblNotifications.Text = FindResource(nameof(SystemObject.please_enter_your_current_password)).ToString();
                pwbCurrentPassword.Focus();
                return false;
            }

            // The current password is accepted only if LoginSystem returns at least one row for
            // "admin" with the same hash; a null table is treated the same as no match.
            DataTable loginResult = manager.LoginSystem("admin", App.MD5Hash(pwbCurrentPassword.Password.Trim()), App.ConnectDB);
            if (loginResult == null || loginResult.Rows.Count == 0)
            {
                tblNotifications.Text = FindResource(nameof(SystemObject.current_password_incorrect)).ToString();
                pwbCurrentPassword.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(pwbNewPassword.Password.Trim()))
            {
                tblNotifications.Text = FindResource(nameof(SystemObject.please_enter_your_new_password)).ToString();
                pwbNewPassword.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(pwbConfirmPassword.Password.Trim()))
            {
                tblNotifications.Text = FindResource(nameof(SystemObject.please_enter_your_confirm_password)).ToString();
                pwbConfirmPassword.Focus();
                return false;
            }

            // The comparison uses trimmed text, so "pass1 " and "pass1" match. On a mismatch,
            // focus goes back to the new password box.
            if (pwbNewPassword.Password.Trim() != pwbConfirmPassword.Password.Trim())
            {
                tblNotifications.Text = FindResource(nameof(SystemObject.new_password_confirm_password_not_match)).ToString();
                pwbNewPassword.Focus();
                return false;
            }

            // Clears any earlier error before reporting success.
            tblNotifications.Text = string.Empty;
            await Task.Delay(0);
            return true;
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in any of the boxes acts like pressing OK. The sender and arguments passed are
            // null, which btnOK_Click does not read.
            if (e.Key == Key.Return)
            {
                btnOK_Click(null, null);
            }
        }
    }
}
