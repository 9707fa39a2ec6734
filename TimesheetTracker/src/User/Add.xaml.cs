/*
 * Dialog for creating a user. When it loads, a background thread fills the location, payee type
 * and gender lists from the business layer. It hands each list to its combo box on the UI thread
 * and selects the first entry. Clicking Add checks the form from top to bottom and stops at the
 * first problem, showing a localized message and focusing that field. It then inserts the user
 * and, if an avatar was picked, records and copies the image. Success sets DialogResult to true,
 * while Cancel just closes the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Threading;
using TC_Bus;
using TC_Entity;
using TimesheetTracker.Class;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;

namespace TimesheetTracker.User
{
    public partial class Add : Window
    {
        /// <summary>
        /// Background loader for the combo-box lists, kept so GetData can tell whether a load is
        /// still in progress.
        /// </summary>
        private Thread thread_getdata;

        private Bus_PayeeType bus_payeetype = new Bus_PayeeType();
        private List<EC_PayeeType> list_payeetype = new List<EC_PayeeType>();

        private Bus_Location bus_location = new Bus_Location();
        private List<EC_Location> list_location = new List<EC_Location>();

        private Bus_Gender bus_gender = new Bus_Gender();
        private List<EC_Gender> list_gender = new List<EC_Gender>();

        private Bus_User bus_user = new Bus_User();

        /// <summary>
        /// Full path of the avatar chosen in elpImage_MouseDown. While it is empty, no image is
        /// recorded or copied when the user is added.
        /// </summary>
        private string pathImage = "";
        public Add()
        {
            InitializeComponent();

            // The lists are attached while still empty. GetData fills them later and calls
            // Items.Refresh, because a plain List does not notify the combo boxes of new items.
            cboLocation.ItemsSource = list_location;
            cboPayeeType.ItemsSource = list_payeetype;
            cboGender.ItemsSource = list_gender;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The password box starts with the configured default password, so a user can be added
            // without typing one.
            pwbPassword.Password = Properties.Settings.Default.UserDefaultPassword;
            GetData();
        }

        private void GetData()
        {
            // A new load starts only if no thread exists or the last one is neither running nor
            // blocked, so a second call during a load does nothing.
            if (thread_getdata == null || (thread_getdata.ThreadState != ThreadState.Running && thread_getdata.ThreadState != ThreadState.WaitSleepJoin))
            {
                thread_getdata = new Thread(delegate ()
                {
                    try
                    {
                        foreach (DataRow row in bus_location.GetData("").Rows)
                        {
                            list_location.Add(new EC_Location { LocationID = Convert.ToInt32(row["LocationID"].ToString()), Location = row["Location"].ToString() });
                        }
                        // Combo boxes belong to the UI thread, so the refresh and first-item
                        // selection are sent there with Dispatcher.Invoke, once for each list.
                        this.Dispatcher.Invoke(() => {
                            cboLocation.Items.Refresh();
                            if (list_location.Count > 0)
                                cboLocation.SelectedIndex = 0;
                        });
                        foreach (DataRow row in bus_payeetype.GetData("").Rows)
                        {
                            list_payeetype.Add(new EC_PayeeType { PayeeTypeID = Convert.ToInt32(row["PayeeTypeID"].ToString()), PayeeType = row["PayeeType"].ToString() });
                        }
                        this.Dispatcher.Invoke(() => {
                            cboPayeeType.Items.Refresh();
                            if (list_payeetype.Count > 0)
                                cboPayeeType.SelectedIndex = 0;
                        });

                        foreach (DataRow row in bus_gender.GetData("").Rows)
                        {
                            // The Gender column holds a resource key, and FindResource turns it
                            // into localized text. FindResource has to run on the UI thread, hence
                            // the nested Invoke for each row. A missing key throws and lands in
                            // the catch below.
                            list_gender.Add(new EC_Gender { GenderID = Convert.ToInt32(row["GenderID"].ToString()), Gender = this.Dispatcher.Invoke(() => FindResource(row["Gender"].ToString()).ToString()) });
                        }
                        this.Dispatcher.Invoke(() => {
                            cboGender.Items.Refresh();
                            if (list_gender.Count > 0)
                                cboGender.SelectedIndex = 0;
                        });
                    }
                    catch (Exception ex)
                    {
                        // Any failure, from the database or from a missing resource, stops the
                        // remaining lists from loading and is shown as a notification.
                        this.Dispatcher.Invoke(() => {
                            Static.ShowNotification(ex.Message);
                        });
                    }
                });
                thread_getdata.Start();
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // This check runs before the empty-field checks and compares the trimmed, lower-cased
            // name, so " Admin " is rejected too.
            if (string.Equals(txbUsername.Text.Trim().ToLower(), "admin"))
            {
                tblNotification.Text = FindResource("may_not_admin").ToString();
                txbUsername.Focus();
                return;
            }

            if (txbFirstName.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_firstname").ToString();
                txbFirstName.Focus();
                return;
            }
            if (txbLasttName.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_lastname").ToString();
                txbLasttName.Focus();
                return;
            }
            if (txbUsername.Text.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_username").ToString();
                txbUsername.Focus();
                return;
            }
            if (pwbPassword.Password.Trim() == "")
            {
                tblNotification.Text = FindResource("please_enter_password").ToString();
                pwbPassword.Focus();
                return;
            }
            // Email is optional: only a non-empty value has to match Static.regex.
            if ((txbEmail.Text.Trim() != "") && (!Static.regex.IsMatch(txbEmail.Text.Trim())))
            {
                tblNotification.Text = FindResource("your_email_invalid").ToString();
                txbEmail.Focus();
                return;
            }

            float hrsrate = 0;
            // An empty rate stays 0. Text such as 12.5 is parsed with the current culture, while
            // text such as abc stops the save with a message.
            if ((txbHrsRate.Text.Trim() != "") && (!float.TryParse(txbHrsRate.Text.Trim(), out hrsrate)))
            {
                tblNotification.Text = FindResource("hrs_rate_invalid").ToString();
                txbHrsRate.Focus();
                return;
            }

            float overtimerate = 0;
            if ((txbOvertimeRate.Text.Trim() != "") && (!float.TryParse(txbOvertimeRate.Text.Trim(), out overtimerate)))
            {
                tblNotification.Text = FindResource("overtime_rate_invalid").ToString();
                txbOvertimeRate.Focus();
                return;
            }

            try
            {
                EC_User ecuser = new EC_User();
                ecuser.Firstname = txbFirstName.Text.Trim();
                ecuser.Lastname = txbLasttName.Text.Trim();
                // Usernames are stored trimmed and lower-cased, which is also the form that
                // IsExist checks below.
                ecuser.Username = txbUsername.Text.Trim().ToLower();
                // Only the Static.MD5Hash result of the trimmed password is stored.
                ecuser.Password = Static.MD5Hash(pwbPassword.Password.Trim());
                ecuser.Phone = txbPhone.Text.Trim();
                ecuser.Email = txbEmail.Text.Trim();
                ecuser.Address1 = txbAddress1.Text.Trim();
                ecuser.Address2 = txbAddress2.Text.Trim();
                ecuser.City = txbCity.Text.Trim();
                ecuser.State = txbState.Text.Trim();
                ecuser.Zipcode = txbZipcode.Text.Trim();
                ecuser.HrsRate = hrsrate;
                // Convert.ToInt32 turns a null SelectedValue, as with an empty list, into 0.
                ecuser.PayeeTypeID = Convert.ToInt32(cboPayeeType.SelectedValue);
                ecuser.LocationID = Convert.ToInt32(cboLocation.SelectedValue);
                ecuser.GenderID = Convert.ToInt32(cboGender.SelectedValue);
                ecuser.OvertimeRate = overtimerate;

                // The duplicate check runs before Insert. A taken name keeps the dialog open with
                // focus on the username.
                if (bus_user.IsExist(ecuser.Username))
                {
                    tblNotification.Text = FindResource("username_already_exist_add").ToString();
                    txbUsername.Focus();
                    return;
                }
                // Insert must report exactly one affected row. Any other count shows the generic
                // error and leaves the dialog open.
                if (bus_user.Insert(ecuser) != 1)
                {
                    tblNotification.Text = FindResource("error").ToString();
                    return;
                }
                if (pathImage != "")
                {
                    // The new user's ID is read back as the highest user ID, and the image name
                    // becomes that ID plus .png, e.g. 42.png. The file is copied only when that ID
                    // is positive and the image update reports one row.
                    ecuser.UserID = bus_user.GetMaxUserID("");
                    if (ecuser.UserID > 0 && bus_user.UpdateImage(ecuser.UserID, ecuser.UserID + ".png") == 1)
                    {
                        // The chosen file is copied byte for byte into the Images folder relative
                        // to the working directory. It overwrites any file of the same name and is
                        // saved under the .png name whatever its format.
                        File.Copy(pathImage, "Images/" + ecuser.UserID + ".png", true);
                    }
                }
                // Setting DialogResult closes the dialog and returns true to the caller of
                // ShowDialog.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Database or file errors are shown as a notification and the dialog stays open.
                Static.ShowNotification(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void elpImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A Windows Forms file dialog picks the avatar, and the ellipse preview loads straight
            // from the chosen path. The path is kept for the copy at Add time, and cancelling
            // keeps any earlier choice.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = FindResource("please_select_avatar").ToString();
            openFileDialog.Filter = "Image files(*.bmp, *.jpg, *.png) | *.bmp; *.jpg; *.png";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pathImage = openFileDialog.FileName;
                ibrImage.ImageSource = new BitmapImage(new Uri(pathImage, UriKind.Absolute));
            }
        }
    }
}
