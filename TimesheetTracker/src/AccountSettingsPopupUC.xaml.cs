/*
 * Loads one account record into a bindable model, lets the user edit the profile, avatar, secret
 * email and key and password, and writes the changes back. GetDatas fills Manager from the first
 * returned row and clears the password boxes and notice; the popup opens and closes by toggling
 * grdAccountSettings. On save, CheckInput validates in a fixed order and, when a password change
 * is asked for, puts the hash of the new password into Manager.Password before Update and
 * UpdatePassword run. Manager.Username also serves as an avatar marker: empty means the default
 * avatar and "-1" means a picked image waits in a temporary file. The secret key is mailed from a
 * background thread that reports back through the Dispatcher.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for AccountSettingsPopupUC.xaml
    /// </summary>
    public partial class AccountSettingsPopupUC : UserControl
    {
        /// <summary>
        /// Bound as DataContext and holds the editable copy of the account. Its Username is set to
        /// "" or "-1" by the avatar actions until btnSave_Click restores App.Username.
        /// </summary>
        RalreLor.Manager Manager
        {
            get;
            set;
        }

        /// <summary>
        /// Raised only after a successful save, with the saved first name, so a subscriber can
        /// refresh what it shows.
        /// </summary>
        public delegate void AccountSettingsPopupDelegate(string _firstName);
        public event AccountSettingsPopupDelegate accountSettingsPopupDelegate; // delegate declared


        // Create a TST_ConnectDB object
        TST_ConnectDB.Manager manager = new TST_ConnectDB.Manager();

        /// <summary>
        /// Created on the first change-password click, added to grdAccountSettings, and reused on
        /// later clicks.
        /// </summary>
        ChangePasswordAdminPopupUC ChangePasswordAdminPopup { get; set; }

        public AccountSettingsPopupUC()
        {
            // Required to initialize variables
            InitializeComponent();

            // Starts with an empty username so the binding has an object before GetDatas runs.
            Manager = new RalreLor.Manager() { Username = string.Empty };
            this.DataContext = Manager;

        }

        /// <summary>
        /// Get data from database
        /// </summary>
        /// <param name="_username"></param>
        public void GetDatas(string _username)
        {
            // Only the first row is read. If the table is null or has no rows, Manager keeps its
            // earlier values and only the form fields below are cleared.
            System.Data.DataTable dataTable = manager.GetDatas(_username, App.ConnectDB);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                var row = dataTable.Rows[0];
                Manager.Username = row["Username"].ToString();
                Manager.Password = row["Password"].ToString();
                Manager.FirstName = row["FirstName"].ToString();
                Manager.LastName = row["LastName"].ToString();
                Manager.Birthday = Convert.ToDouble(row["Birthday"].ToString());
                // The calendar takes a DateTime and its label is set by hand in MM/dd/yyyy form,
                // so both are filled here and not only through binding.
                cldUCBirthday.SelectedDateTime = App.ConvertFromUnixTimestamp(Manager.Birthday);
                cldUCBirthday.tblSelectedDate.Text = cldUCBirthday.SelectedDateTime.ToString("MM/dd/yyyy");
                Manager.GenderID = Convert.ToInt32(row["GenderID"].ToString());
                Manager.GenderName = row["GenderName"].ToString();
                // The gender control's ID, name and button caption are set directly so it shows
                // the loaded value before the user picks one.
                genderUC.GenderID = Manager.GenderID;
                genderUC.GenderName = Manager.GenderName;
                genderUC.btnGender.Content = Manager.GenderName;
                Manager.Address = row["Address"].ToString();
                Manager.Email = row["Email"].ToString();
                Manager.Phone = row["Phone"].ToString();
                Manager.Question = row["Question"].ToString();
                Manager.Answer = row["Answer"].ToString();
                Manager.SecretEmail = row["SecretEmail"].ToString();
                Manager.SecretKey = row["SecretKey"].ToString();

            }
            // The password boxes are emptied on every load so CheckInput does not see passwords
            // typed in an earlier opening and start a password change.
            tblNotifications.Text = string.Empty;
            pwbCurrentPassword.Password = string.Empty;
            pwbNewPassword.Password = string.Empty;
            pwbConfirmPassword.Password = string.Empty;
        }

        /// <summary>
        /// Trigger click close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdAccountSettings.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Trigger click save button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // CheckInput can overwrite Manager.Password with the new hash as a side effect, so it
            // must run before Update and UpdatePassword.
            if (CheckInput())
            {
                // An empty username comes from btnAvatarDefault_Click, so the user's own png, if
                // present, is deleted.
                if (string.IsNullOrEmpty(Manager.Username))
                {
                    if (File.Exists(string.Format("{0}/{1}.png", App.AvatarDirectory, App.Username)))
                    {
                        File.Delete(string.Format("{0}/{1}.png", App.AvatarDirectory, App.Username));
                    }
                }
                else if (Manager.Username == "-1")
                {
                    // "-1" comes from HandledChangeAvatarSignal. The picked image in -1.png
                    // overwrites the user's png and the temporary file is then removed.
                    File.Copy(string.Format("{0}/{1}.png", App.AvatarDirectory, -1), string.Format("{0}/{1}.png", App.AvatarDirectory, App.Username), true);
                    File.Delete(string.Format("{0}/{1}.png", App.AvatarDirectory, -1));
                }
                // The real username replaces the avatar marker before Update, since Update writes
                // the whole Manager object.
                Manager.Username = App.Username;
                // The secret email as its key was made from it, so the forgotten-password check finds it.
                Manager.SecretEmail = txbSecretEmail.Text.Trim().ToLower();
                // Execute update account string
                manager.Update(Manager, App.ConnectDB);
                // The new password (CheckInput hashed it into Manager.Password)
                if (!string.IsNullOrEmpty(pwbNewPassword.Password.Trim()))
                {
                    // Here Manager.Password is the hash CheckInput made from the new password, and
                    // CheckInput only allowed this after the current password matched.
                    manager.UpdatePassword(Manager.Username, Manager.Password, App.ConnectDB);
                }

                // With no subscribers the event is null, so it is skipped.
                if (accountSettingsPopupDelegate != null)
                {
                    // Invoke an event to the subscribers of this popup
                    accountSettingsPopupDelegate(Manager.FirstName);
                }
                // Close the account settings popup
                btnClose_Click(null, null);
            }
        }

        /// <summary>
        /// Trigger click change password button: the admin password popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            // Created lazily and added once as a child, so repeat clicks only make it visible.
            if (ChangePasswordAdminPopup == null)
            {
                ChangePasswordAdminPopup = new ChangePasswordAdminPopupUC();
                grdAccountSettings.Children.Add(ChangePasswordAdminPopup);
            }
            ChangePasswordAdminPopup.grdChangePassword.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Check input data
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Each check runs in order and stops at the first failure. It shows a localized
            // message from the resources, focuses the field and returns false.
            if (string.IsNullOrEmpty(txtFirstName.Text.Trim()))
            {
                tblNotifications.Text = FindResource("enter_first_name").ToString();
                txtFirstName.Focus();
                return false;
            }
            else if (string.IsNullOrEmpty(txtLastName.Text.Trim()))
            {
                tblNotifications.Text = FindResource("enter_last_name").ToString();
                txtLastName.Focus();
                return false;
            }
            else if (string.IsNullOrEmpty(txtQuestion.Text.Trim()))
            {
                tblNotifications.Text = FindResource("enter_your_question").ToString();
                txtQuestion.Focus();
                return false;
            }
            else if (string.IsNullOrEmpty(txtAnswer.Text.Trim()))
            {
                tblNotifications.Text = FindResource("enter_your_answer").ToString();
                txtAnswer.Focus();
                return false;
            }
            // Check secret email address
            else if (!string.IsNullOrEmpty(txbSecretEmail.Text) || !string.IsNullOrEmpty(txbSecretKey.Text))
            {
                // The secret pair is optional, but if either box has text both are required, and
                // the key must equal App.CreateSecretKey of the email text as typed.
                if (string.IsNullOrEmpty(txbSecretEmail.Text))
                {
                    tblNotifications.Text = FindResource("enter_secret_email").ToString();
                    txbSecretEmail.Focus();
                    return false;
                }
                else if (string.IsNullOrEmpty(txbSecretKey.Text))
                {
                    tblNotifications.Text = FindResource("enter_secret_key").ToString();
                    txbSecretKey.Focus();
                    return false;
                }
                else if (App.CreateSecretKey(txbSecretEmail.Text) != txbSecretKey.Text.Trim())
                {
                    tblNotifications.Text = FindResource("secret_key_is_invalid").ToString();
                    txbSecretKey.Focus();
                    return false;
                }

            }
            // Change password
            if (!string.IsNullOrEmpty(pwbCurrentPassword.Password.Trim()) ||
                !string.IsNullOrEmpty(pwbNewPassword.Password.Trim()) ||
                !string.IsNullOrEmpty(pwbConfirmPassword.Password.Trim()))
            {
                // Typing in any of the three boxes starts a password change. The current password,
                // trimmed and MD5 hashed, must equal the stored Manager.Password, and then the new
                // and confirm values must be present and equal.
                if (string.IsNullOrEmpty(pwbCurrentPassword.Password.Trim()))
                {
                    tblNotifications.Text = FindResource("enter_current_password").ToString();
                    pwbCurrentPassword.Focus();
                    return false;
                }
                else if (Manager.Password != App.MD5Hash(pwbCurrentPassword.Password.Trim()))
                {
                    tblNotifications.Text = FindResource("current_password_incorrect").ToString();
                    pwbCurrentPassword.Focus();
                    return false;
                }
                else if (string.IsNullOrEmpty(pwbNewPassword.Password.Trim()))
                {
                    tblNotifications.Text = FindResource("enter_new_password").ToString();
                    pwbNewPassword.Focus();
                    return false;
                }
                else if (string.IsNullOrEmpty(pwbConfirmPassword.Password.Trim()))
                {
                    tblNotifications.Text = FindResource("enter_confirm_password").ToString();
                    pwbConfirmPassword.Focus();
                    return false;
                }
                else if (pwbNewPassword.Password.Trim() != pwbConfirmPassword.Password.Trim())
                {
                    tblNotifications.Text = FindResource("new_password_confirm_password_not_match").ToString();
                    pwbNewPassword.Focus();
                    return false;
                }
                else
                {
                    // Encode the new password to MD5 Hash to insert into database.
                    Manager.Password = App.MD5Hash(pwbNewPassword.Password.Trim());
                }
            }
            // It is also reached when all password boxes are empty, and then Manager.Password
            // keeps the loaded hash.
            return true;
        }

        /// <summary>
        /// Control PasswordBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The three PasswordBoxes share this handler and are told apart by Uid "0", "1" and
            // "2". Any other Uid changes nothing. A placeholder shows while its box is empty or
            // only whitespace.
            switch ((sender as PasswordBox).Uid)
            {
                case "0":
                    // tblPlaceholderCurrentPassword
                    tblPlaceholderCurrentPassword.Visibility = string.IsNullOrWhiteSpace(pwbCurrentPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "1":
                    // tblPlaceholderNewPassword
                    tblPlaceholderNewPassword.Visibility = string.IsNullOrWhiteSpace(pwbNewPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "2":
                    // tblPlaceholderConfirmPassword
                    tblPlaceholderConfirmPassword.Visibility = string.IsNullOrWhiteSpace(pwbConfirmPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Handler signal from GenderUC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandledGenderSignal(object sender, RoutedEventArgs e)
        {
            // The gender control raises a routed event whose Source is the control itself. Its
            // chosen ID and name are copied into Manager for the next save.
            var genderUC = (GenderUC)e.Source;
            Manager.GenderID = genderUC.GenderID;
            Manager.GenderName = genderUC.GenderName;
        }

        /// <summary>
        /// Handler signal from CalendarUC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandledBirthdaySignal(object sender, RoutedEventArgs e)
        {
            var calendarUC = (CalendarUC1)e.Source;
            // The picked date is turned back into the Unix timestamp form that GetDatas reads.
            Manager.Birthday = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime);
        }

        /// <summary>
        /// Trigger click display default avatar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAvatarDefault_Click(object sender, RoutedEventArgs e)
        {
            // Empty username is the marker btnSave_Click reads as "use the default avatar".
            Manager.Username = string.Empty;
        }

        /// <summary>
        /// Handle change avatar signal from popup account settings 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandledChangeAvatarSignal(object sender, RoutedEventArgs e)
        {
            // Only one file can be chosen. RestoreDirectory makes the dialog restore the working
            // directory when it closes.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Title = FindResource("please_select_an_avatar_for_this_user").ToString(),
                Filter = "Images files(*.bmp, *.jpg, *.png) | *.bmp; *.jpg; *.png;",
                FilterIndex = 1,
                Multiselect = false,
                RestoreDirectory = true
            };

            if (openFileDialog.ShowDialog() == true)
            {
                // The picked file is copied to -1.png whatever its real format, replacing any
                // earlier pick. The user's own avatar is not touched until save.
                File.Copy(openFileDialog.FileName, string.Format("{0}/{1}.png", App.AvatarDirectory, -1), true);
                // Setting the username to empty first means the value changes even when it was
                // already "-1" from an earlier pick.
                Manager.Username = string.Empty;
                Manager.Username = "-1";
            }
        }

        /// <summary>
        /// Trigger when click the send button to send email with the secret key attatched
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Hiding the button blocks repeat sends. It comes back on the invalid-email path or
            // when the mail thread ends.
            btnSend.Visibility = Visibility.Collapsed;
            // send email
            string mailServer = "smtp.gmail.com";
            // The subject joins three localized resource strings with single spaces.
            string mailSubject = FindResource("secret_key").ToString() + " " + FindResource("timesheet_tracker").ToString() + " " + FindResource("app").ToString();
            // Trimmed and lowercased the same way btnSave_Click stores SecretEmail, and the key in
            // the mail is made from this value.
            string secretEmail = txbSecretEmail.Text.Trim().ToLower();

            // Check an email address is valid or not? If not, return.
            if (App.IsInvalidEmail(secretEmail))
            {
                tblNotifications.Text = FindResource("secret_email_is_malformed").ToString();
                txbSecretEmail.Focus();
                btnSend.Visibility = Visibility.Visible;
                return;
            }

            tblNotifications.Text = string.Empty;
            string mailBody = CreateMailBody(secretEmail);
            // SendEmail only starts a thread and returns. Success or failure is written to
            // tblNotifications later from that thread.
            SendEmail(mailSubject, mailBody, mailServer, App.EmailAccount, App.EmailPassword, secretEmail);

            // Delay
            await Task.Delay(0);
        }

        /// <summary>
        /// Create email body
        /// </summary>
        /// <param name="_secretEmail"></param>
        /// <returns></returns>
        private string CreateMailBody(string _secretEmail)
        {
            // The key is produced by the same App.CreateSecretKey that CheckInput compares the
            // typed key against.
            string secretKey = App.CreateSecretKey(_secretEmail);
            StringBuilder stb = new StringBuilder();
            stb.Append("<html xmlns='http://www.w3.org/1999/xhtml'>");
            stb.Append("<head>");
            stb.Append("<meta http-equiv='Content - Type' content='text / html; charset = utf - 8' />");
            stb.Append("<title>Order details</title>");
            stb.Append("<style>");
            stb.Append("</style>");
            stb.Append("</head>");
            stb.Append("<body>");
            stb.Append("<table style='border-collapse: separate; border-spacing:1em;'>");
            stb.Append("<tr>");
            // Each table row holds a localized label and a value: the first the email, the second
            // the key.
            stb.Append(string.Format("<td style='color:#424242;'>- {0}</td><td style='padding-left:10px;'>{1}</td>", FindResource("secret_email"), _secretEmail));
            stb.Append("</tr>");
            stb.Append("<tr>");
            stb.Append(string.Format("<td style='color:#424242;'>- {0}</td><td style='padding-left:10px;'>{1}</td>", FindResource("secret_key"), secretKey));
            stb.Append("</tr>");
            stb.Append("</table>");
            stb.Append(string.Format("<br /><div><i>{0}</i></div>", FindResource("please_copy_that_secret_email_secret_key").ToString()));
            stb.Append("</body>");
            stb.Append("</html>");
            return stb.ToString();
        }

        // Thread to send email
        private Thread SendEmailThread { get; set; }

        /// <summary>
        /// Settup to send email 
        /// </summary>
        /// <param name="_mailSubject"></param>
        /// <param name="_mailBody"></param>
        /// <param name="_sender"></param>
        /// <param name="_password"></param>
        /// <param name="_recipent"></param>
        private async void SendEmail(string _mailSubject, string _mailBody, string _smtpHost, string _sender, string _password, string _recipent)
        {
            // A new thread starts only if none exists yet or the previous one is no longer
            // Running. A call made while a send is in progress does nothing.
            if (SendEmailThread == null || SendEmailThread.ThreadState != ThreadState.Running)
            {
                // The blocking SMTP send runs off the UI thread. Every change to controls inside
                // it goes through Dispatcher.Invoke.
                SendEmailThread = new Thread(() =>
                {
                    System.Net.Mail.MailMessage mailMessage = null;
                    try
                    {

                        // The app's mail account is both the From address and, below, the login
                        // credentials.
                        mailMessage = new System.Net.Mail.MailMessage(_sender, _recipent);
                        mailMessage.IsBodyHtml = true;
                        mailMessage.Body = _mailBody;
                        mailMessage.Subject = _mailSubject;

                        using System.Net.Mail.SmtpClient SmtpServer = new System.Net.Mail.SmtpClient
                        {
                            Host = _smtpHost,
                            Port = 587,
                            Timeout = 30000,
                            EnableSsl = true,
                            DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network,
                            UseDefaultCredentials = false,
                            Credentials = new System.Net.NetworkCredential(_sender, _password),
                        };
                        // Send blocks this thread for up to the 30000 ms timeout, which is 30
                        // seconds. It uses port 587 with EnableSsl.
                        SmtpServer.Send(mailMessage);
                        Dispatcher.Invoke(() =>
                        {
                            tblNotifications.Text = FindResource("a_secret_key_has_just_been_send_to_your_email_address").ToString();
                            txbSecretKey.Focus();
                        });
                    }
                    catch (Exception ex)
                    {
                        // The exception text is shown as is, and focus goes back to the email box
                        // for a retry.
                        Dispatcher.Invoke(() =>
                        {
                            tblNotifications.Text = ex.Message;
                            txbSecretEmail.Focus();
                        });
                    }
                    finally
                    {
                        // The message is disposed whether or not the send succeeded. It can be
                        // null if the MailMessage constructor threw.
                        mailMessage?.Dispose();
                    }
                    // Runs after both the success and failure paths, so the send button always
                    // reappears.
                    Dispatcher.Invoke(() =>
                    {
                        btnSend.Visibility = Visibility.Visible;
                    });
                });
                // The new thread is a foreground thread by default.
                SendEmailThread.Start();
            }
            // Delay
            await Task.Delay(0);
        }
    }

}
