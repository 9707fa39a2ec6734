/*
 * Recovery form for the admin account, shown inside the login home window. The user enters a
 * question and answer. Either a match from the manager business object or, on an activated
 * install, a passing serial check opens the create-new-password panel. That panel is created once
 * and cached in a shared static. A failed check shows a message and puts focus back on the
 * question box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class ForgotPassword : UserControl
    {
        private TC_Bus.Bus_Manager bus_manager = new TC_Bus.Bus_Manager();

        public ForgotPassword()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tblNotification.Text = "";
            txbQuestion.Focus();
            txbQuestion.Text = "";
            txbAnswer.Text = "";
        }

        private bool CheckDataInput()
        {
            if (txbQuestion.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_question").ToString();
                txbQuestion.Focus();
                return false;
            }
            if (txbAnswer.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_answer").ToString();
                txbAnswer.Focus();
                return false;
            }
            return true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (CheckDataInput())
            {
                var oManager = new TC_Entity.EC_Manager
                {
                    Username = "admin",
                    Question = txbQuestion.Text.Trim().ToLower(),
                    Answer = txbAnswer.Text.Trim().ToLower()
                };

                // Any non-empty result from CheckInfoReset counts as a match, and the serial
                // fallback is evaluated only when that fails and activation is set. The fallback
                // receives the untrimmed, original-case text, treating the question box as an
                // email and the answer box as a serial.
                if ((bus_manager.CheckInfoReset(oManager) != "") || ((Static.isActivation) && (CheckResetPassword(txbQuestion.Text, txbAnswer.Text))))
                {
                    if (Static.createNewPassword == null)
                    {
                        Static.createNewPassword = new CreateNewPassword();
                    }
                    Static.loginHome.contentControl.Content = Static.createNewPassword;
                }
                else
                {
                    tblNotification.Text = FindResource("user_info_incorrect").ToString();
                    txbQuestion.Focus();
                }
            }
        }

        private bool CheckResetPassword(string _your_email, string _your_serial)
        {
            try
            {
                // Builds the registration string from the software name, the activated version and
                // the given email, joined by underscores; the serial must validate against this
                // string.
                string myRegister = Static.soft_name + "_" + Static.version_active + "_" + _your_email;
                var oSecurity = new SecurityManager();

                if ((_your_email.Trim().ToLower() == _your_email.Trim().ToLower()) && (oSecurity.CheckSerialNumber(myRegister, _your_serial)))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // An exception is treated as a failed check; the caller then replaces this text
                // with its incorrect-info message.
                tblNotification.Text = FindResource("error").ToString() + ": " + ex.Message;
            }
            return false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Static.loginHome.contentControl.Content = Static.login;
        }

        private void Reset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString() == "Return")
            {
                btnOK_Click(null, null);
            }
        }
    }
}
