/*
 * Lets the manager prove who they are by matching a secret e-mail and key against the first
 * manager row, then reports the outcome through forgotPasswordUCDelegate. btnOK_Click and the
 * Enter key both run CheckInput and then the database comparison. A match records the username in
 * App and calls Close(true), while Cancel calls Close(false). Close clears all three text fields
 * before raising the event, so the control is blank when shown again. The Register button only
 * raises registerUCDelegate for the host to act on.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for ForgotPasswordUC.xaml: the manager proves the account with the
    /// secret e-mail and secret key saved in the account settings.
    /// </summary>
    public partial class ForgotPasswordUC : UserControl
    {
        /// <summary>
        /// _isOK is true only after a matching e-mail and key, and false on Cancel.
        /// </summary>
        public delegate void ForgotPasswordUCDelegate(bool _isOK);
        public event ForgotPasswordUCDelegate forgotPasswordUCDelegate;

        public delegate void RegisterUCDelegate();
        public event RegisterUCDelegate registerUCDelegate;

        TST_ConnectDB.Manager manager = new TST_ConnectDB.Manager();

        public ForgotPasswordUC()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }
            // Only the first returned row is compared. The e-mail match ignores case, but the key
            // must match exactly after trimming, so "Key1" and "key1" differ.
            DataTable dtManager = manager.GetDatas("admin", App.ConnectDB);
            if (dtManager != null && dtManager.Rows.Count > 0)
            {
                DataRow row = dtManager.Rows[0];
                if (string.Equals(row["SecretEmail"].ToString(), txbYourEmail.Text.Trim(), StringComparison.OrdinalIgnoreCase) &&
                    row["SecretKey"].ToString() == txbSecretKey.Text.Trim())
                {
                    // CreateNewPasswordUC sets the password of App.Username.
                    App.Username = row["Username"].ToString();
                    Close(true);
                    return;
                }
            }
            // Reached when no row came back or either value differs, and the e-mail box then gets
            // focus.
            tblNotifications.Text = FindResource("user_info_incorrect").ToString();
            txbYourEmail.Focus();
        }

        private bool CheckInput()
        {
            if (string.IsNullOrWhiteSpace(txbYourEmail.Text))
            {
                tblNotifications.Text = FindResource("enter_secret_email").ToString();
                txbYourEmail.Focus();
                return false;
            }
            if (string.IsNullOrWhiteSpace(txbSecretKey.Text))
            {
                tblNotifications.Text = FindResource("enter_secret_key").ToString();
                txbSecretKey.Focus();
                return false;
            }
            return true;
        }

        private void Close(bool _isOK)
        {
            txbYourEmail.Text = string.Empty;
            txbSecretKey.Text = string.Empty;
            tblNotifications.Text = string.Empty;
            if (forgotPasswordUCDelegate != null)
            {
                forgotPasswordUCDelegate(_isOK);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close(false);
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            if (registerUCDelegate != null)
            {
                registerUCDelegate();
            }
        }

        private void ForgotPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A null sender and null args are fine here because btnOK_Click reads neither.
                btnOK_Click(null, null);
            }
        }
    }
}
