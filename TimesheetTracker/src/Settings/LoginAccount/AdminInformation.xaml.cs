/*
 * Loads the single admin row into editable fields, checks and saves its address, email and
 * recovery question and answer, and opens the shared password-change panel. The row loaded at
 * start is kept in dtManager, and the password-change link later reads the stored hash from it, so
 * that link depends on the load having found a row. Saving closes the shared account window only
 * when the update reports exactly one affected row.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class AdminInformation : UserControl
    {
        private TC_Bus.Bus_Manager bus_manager = new TC_Bus.Bus_Manager();
        private DataTable dtManager;

        public AdminInformation()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Fields are filled only when exactly one admin row matches; with zero or several rows
            // they keep their markup defaults.
            dtManager = bus_manager.GetData("where [Username] = 'admin'");
            if (dtManager.Rows.Count == 1)
            {
                tblUsername.Text = dtManager.Rows[0]["Username"].ToString();
                txbAddress.Text = dtManager.Rows[0]["Address"].ToString();
                txbEmail.Text = dtManager.Rows[0]["Email"].ToString();
                txbQuestion.Text = dtManager.Rows[0]["Question"].ToString();
                txbAnswer.Text = dtManager.Rows[0]["Answer"].ToString();

            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Static.account.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            #region CHECK INPUT DATA

            // An empty email is accepted; only a non-empty one must match the shared pattern.
            if (txbEmail.Text.Trim() != "")
            {
                if (!Static.regex.IsMatch(txbEmail.Text.Trim()))
                {
                    tblNotification.Text = FindResource("your_email_invalid").ToString();
                    txbEmail.Focus();
                    return;
                }
            }
            if (txbQuestion.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_question").ToString();
                txbQuestion.Focus();
                return;
            }
            if (txbAnswer.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_answer").ToString();
                txbAnswer.Focus();
                return;
            }
            #endregion

            #region CODE UPDATE

            // Question and answer are lowercased before storage, and the forgot-password form
            // lowercases its input the same way, so recovery matching ignores case.
            var oManager = new TC_Entity.EC_Manager
            {
                Address = Static.HandlingSpecialCharacter(txbAddress.Text.Trim()),
                Email = Static.HandlingSpecialCharacter(txbEmail.Text.Trim()),
                Question = Static.HandlingSpecialCharacter(txbQuestion.Text.Trim()).ToLower(),
                Answer = Static.HandlingSpecialCharacter(txbAnswer.Text.Trim()).ToLower(),
                Username = "admin"
            };
            try
            {
                if (bus_manager.Update(oManager) == 1)
                {
                    // Reuses the cancel handler to close the window; passing null sender and args
                    // works because that handler reads neither.
                    btnCancel_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                tblNotification.Text = FindResource("error").ToString() + ": " + ex.Message;
            }

            #endregion
        }

        private void hplChangePassWord_Click(object sender, RoutedEventArgs e)
        {
            if (Static.changePassword == null)
            {
                Static.changePassword = new ChangePassword();
            }
            Static.account.contentControl.Content = Static.changePassword;
            // Reads row 0 of the table filled on load, which throws if no admin row was found; the
            // password panel compares the MD5 of the typed current password against this value.
            Static.changePassword.currentPassword = dtManager.Rows[0]["Password"].ToString();
            Static.changePassword.username = "admin";
        }

    }
}
