/*
 * Asks for a new password twice, checks it, and saves the MD5 hash of the trimmed text for
 * App.Username through manager.UpdatePassword. After a successful save, or on cancel, it raises
 * the bubbling Tap event, clears both boxes and hides itself.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    public partial class CreateNewPasswordUC : UserControl
    {
        /// <summary>
        /// Tap is raised both after a successful save and on cancel, so the listener cannot tell
        /// which of the two closed the panel.
        /// </summary>
        public static readonly RoutedEvent TapEvent =
           EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CreateNewPasswordUC));

        public event RoutedEventHandler Tap
        {
            add { this.AddHandler(TapEvent, value); }
            remove { this.RemoveHandler(TapEvent, value); }
        }

        TST_ConnectDB.Manager manager = new TST_ConnectDB.Manager();
        public CreateNewPasswordUC()
        {
            InitializeComponent();
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pwbBox = sender as PasswordBox;
            // The Uid tells the two password boxes apart: "0" is the new password and "1" is the
            // confirmation. Each placeholder shows only while its box is blank or whitespace.
            if (pwbBox.Uid.Equals("0"))
            {
                tblPlaceholderNewPassword.Visibility = string.IsNullOrWhiteSpace(pwbNewPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (pwbBox.Uid.Equals("1"))
            {
                tblPlaceholderConfirmPassword.Visibility = string.IsNullOrWhiteSpace(pwbConfirmPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in either box runs the same path as the OK button, with null sender and
                // arguments.
                btnOK_Click(null, null);
            }
        }

        private async void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (await CheckInput())
            {
                // If UpdatePassword returns false, no message is shown and the panel stays open
                // with its input.
                if (manager.UpdatePassword(App.Username, App.MD5Hash(pwbNewPassword.Password.Trim()), App.ConnectDB))
                {
                    btnCancel_Click(null, null);
                }
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, which sets the message and moves
        /// focus. Because the text is trimmed, whitespace-only input counts as empty. A mismatch
        /// puts focus back on the new-password box.
        /// </summary>
        private async Task<bool> CheckInput()
        {
            if (string.IsNullOrEmpty(pwbNewPassword.Password.Trim()))
            {
                tblNotifications.Text = this.FindResource("please_enter_your_new_password").ToString();
                pwbNewPassword.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(pwbConfirmPassword.Password.Trim()))
            {
                tblNotifications.Text = this.FindResource("please_enter_your_confirm_password").ToString();
                pwbConfirmPassword.Focus();
                return false;
            }

            if (pwbNewPassword.Password.Trim() != pwbConfirmPassword.Password.Trim())
            {
                tblNotifications.Text = this.FindResource("new_password_confirm_password_not_match").ToString();
                pwbNewPassword.Focus();
                return false;
            }

            tblNotifications.Text = string.Empty;
            await Task.Delay(0);
            return true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Tap is raised before the fields are cleared and the grid is collapsed.
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
            pwbNewPassword.Password = string.Empty;
            pwbConfirmPassword.Password = string.Empty;
            tblNotifications.Text = string.Empty;
            grdCreateNewPassword.Visibility = Visibility.Collapsed;
        }
    }
}
