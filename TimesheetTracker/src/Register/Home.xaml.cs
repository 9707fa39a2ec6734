/*
 * Checks an e-mail and serial number against a product string built from the product name, active
 * version and e-mail. On success it records activation in the registry, encrypts the details to a
 * file, sets the global activation state, swaps the app's title resources to the pro texts and
 * closes with DialogResult true. A failed check or any exception writes "FALSE" to the same
 * registry value and shows a message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using TimesheetTracker.Class;

namespace TimesheetTracker.Register
{
    public partial class Home : Window
    {
        public Home()
        {
            InitializeComponent();
            // The e-mail box gets focus first, as it is the first field checked.
            txbYourEmail.Focus();
        }

        /// <summary>
        /// The e-mail is checked before the serial. Whitespace-only input counts as empty, and the
        /// first empty field stops the attempt.
        /// </summary>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txbYourEmail.Text))
                {
                    tblNotification.Text = this.FindResource("your_email_null").ToString();
                    txbYourEmail.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(txbSerialNumber.Text))
                {
                    tblNotification.Text = this.FindResource("serial_number_null").ToString();
                    txbSerialNumber.Focus();
                    return;
                }

                string your_email = txbYourEmail.Text.Trim();
                string serial = txbSerialNumber.Text.Trim();

                // The serial is checked against name_version_email, so it only validates with the
                // same e-mail and version.
                string FullProductName = Static.soft_name + "_" + Static.version_active + "_" + your_email;
                SecurityManager security = new SecurityManager();
                if (security.CheckSerialNumber(FullProductName, serial))
                {
                    // The registry is set before the file is encrypted. If encryption or a later
                    // step throws, the catch overwrites the value with "FALSE".
                    Registry.SetValue(Static.key_name_register, Static.value_name_register, "TRUE");
                    security.EncryptFile(your_email, serial, "ResInfo.dat", "EncryptReg.dat");
                    Static.isActivation = true;
                    tblNotification.Text = this.FindResource("activation_success").ToString();
                    // Replaced at application level, so later lookups of these keys return the pro
                    // texts.
                    App.Current.Resources["time_clock_upper"] = this.FindResource("time_clock_pro_upper").ToString();
                    App.Current.Resources["unregistered_version"] = this.FindResource("pro_version").ToString();
                    Static.yourEmail = your_email;
                    this.DialogResult = true;
                }
                else
                {
                    Registry.SetValue(Static.key_name_register, Static.value_name_register, "FALSE");
                    tblNotification.Text = this.FindResource("activation_unsuccess").ToString();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from the registry or the file step, leaves the registry
                // value at "FALSE".
                Registry.SetValue(Static.key_name_register, Static.value_name_register, "FALSE");
                tblNotification.Text = this.FindResource("activation_unsuccess").ToString();
                Static.ShowNotification(ex.Message);
            }
        }
              
        private void txbRegister_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in either box runs registration.
            if (e.Key.ToString().ToLower() == "return")
            {
                btnRegister_Click(null, null);
            }
        }

        public void btnPurchaseNow_Click(object sender, RoutedEventArgs e)
        {
            // Opens the purchase page with the system's default handler.
            Process.Start("http://shop.example/?download&purchasetimesheettracker");
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            this.Close();
        }
    }
}
