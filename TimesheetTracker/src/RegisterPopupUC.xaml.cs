/*
 * Collects an email and a serial number and reports the outcome in the form's notification text,
 * and no input leads to activation. Register checks that both fields are filled, in that order,
 * and focuses the first empty one; otherwise it shows the failure message. Cancel clears the
 * serial and the notification, hides the form and reports false; the email text is kept. Pressing
 * Return runs the same check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for RegisterPopupUC.xaml: the activation form. This program has no way
    /// to verify a serial number, so every one is refused and App.IsActivation stays false.
    /// </summary>
    public partial class RegisterPopupUC : UserControl
    {
        /// <summary>
        /// Only Cancel raises this, and always with false.
        /// </summary>
        public delegate void RegisterUCDelegate(bool _isActivation);
        public event RegisterUCDelegate registerUCDelegate;

        public RegisterPopupUC()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txbYourEmail.Text))
            {
                tblNotifications.Text = FindResource("your_email_null").ToString();
                txbYourEmail.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(txbSerialNumber.Text))
            {
                tblNotifications.Text = FindResource("serial_number_null").ToString();
                txbSerialNumber.Focus();
                return;
            }
            // Even with both fields filled the result is a failure; the serial box gets focus for
            // another try.
            tblNotifications.Text = FindResource("activation_unsuccess").ToString();
            txbSerialNumber.Focus();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            txbSerialNumber.Text = string.Empty;
            tblNotifications.Text = string.Empty;
            grdRegister.Visibility = Visibility.Collapsed;
            // The null check skips the call when nothing has subscribed.
            if (registerUCDelegate != null)
            {
                registerUCDelegate(false);
            }
        }

        private void Register_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Null arguments are fine here because the register handler never reads them.
                btnRegister_Click(null, null);
            }
        }
    }
}
