/*
 * Validates a current, new and confirm password and, on success, stores the new password's
 * App.MD5Hash for App.Username. The current password is checked by querying the user record with
 * its hash, so the stored and compared forms match. Errors show in tblNotifications with focus on
 * the offending box, and a successful update clears the boxes and collapses the popup. Enter in a
 * password box takes the same path as OK.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    /// <summary>
    /// ChangePasswordPopupUC.xaml 的互動邏輯
    /// </summary>
    public partial class ChangePasswordPopupUC : UserControl
    {
        #region parameter
        /// <summary>
        /// Single data object used both to look up the current password and to write the new one.
        /// </summary>
        private TST_ConnectDB.User user = new TST_ConnectDB.User();
        #endregion parameter

        public ChangePasswordPopupUC()
        {
            InitializeComponent();
        }

        #region event
        private void btnWebAddress_Click(object sender, RoutedEventArgs e)
        {
            // The button's Uid holds the target, which is opened through the shell so the system
            // picks the handler.
            Process.Start(new ProcessStartInfo((sender as Button).Uid) { UseShellExecute = true });
        }

        /// <summary>
        /// PasswordChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Each PasswordBox is told apart by its Uid ("0" current, "1" new, "2" confirm); its
            // placeholder shows only while the box is blank or whitespace.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// btnCancel_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            pwbCurrentPassword.Password = string.Empty;
            pwbNewPassword.Password = string.Empty;
            pwbConfirmPassword.Password = string.Empty;
            tblNotifications.Text = string.Empty;

            grdChangePassword.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// btnOK_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Update runs only after every check passes, and the form is cleared and closed only
            // when Update returns 1; any other result leaves the entered values in place. The new
            // password is trimmed before hashing, so "  abc " is stored as the hash of "abc".
            if (await CheckInput() && user.Update(App.Username, App.MD5Hash(pwbNewPassword.Password.Trim()), App.ConnectDB) == 1)
            {
                btnCancel_Click(null, null);
            }
        }

        /// <summary>
        /// CheckInput
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckInput()
        {
            // Checks stop at the first failure. The current password is verified against the
            // database before the new and confirm boxes are looked at, so a wrong current password
            // is reported even if the others are empty.
            if (string.IsNullOrEmpty(pwbCurrentPassword.Password.Trim()))
            {
                tblNotifications.Text = FindResource("please_enter_your_current_password").ToString();
                pwbCurrentPassword.Focus();
                return false;
            }

            // Single quotes in the username are doubled so it stays inside its quoted literal; the
            // password is compared by its trimmed hash, matching how btnOK_Click stores it.
            System.Data.DataTable dt = user.GetData(string.Format("where u.[Username] = '{0}' and u.[Password] = '{1}'", (App.Username ?? string.Empty).Replace("'", "''"), App.MD5Hash(pwbCurrentPassword.Password.Trim())), App.ConnectDB);
            if (dt == null || dt.Rows.Count == 0)
            {
                tblNotifications.Text = FindResource("current_password_incorrect").ToString();
                pwbCurrentPassword.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(pwbNewPassword.Password.Trim()))
            {
                tblNotifications.Text = FindResource("please_enter_your_new_password").ToString();
                pwbNewPassword.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(pwbConfirmPassword.Password.Trim()))
            {
                tblNotifications.Text = FindResource("please_enter_your_confirm_password").ToString();
                pwbConfirmPassword.Focus();
                return false;
            }

            // Compared after trimming, so "abc" and "abc " count as a match.
            if (pwbNewPassword.Password.Trim() != pwbConfirmPassword.Password.Trim())
            {
                tblNotifications.Text = FindResource("new_password_confirm_password_not_match").ToString();
                pwbNewPassword.Focus();
                return false;
            }

            tblNotifications.Text = string.Empty;

            await Task.Delay(0);
            return true;
        }

        /// <summary>
        /// PasswordBox_KeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes null sender and args, which btnOK_Click never reads.
            if (e.Key == Key.Return)
            {
                btnOK_Click(null, null);
            }
        }
        #endregion event
    }
}
