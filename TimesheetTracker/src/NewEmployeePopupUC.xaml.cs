/*
 * Adds a new employee or edits an existing one in a popup form bound to one RalreLor.User that the
 * control keeps for its whole lifetime. SetData must run before the form is used: it picks new or
 * edit from UserID, assigns the next ID to a new user, and copies the given user's fields into the
 * bound object and several controls. Picker controls report choices through routed signals, whose
 * handlers copy IDs and names into the same object. Saving runs CheckInput, then Update or Insert
 * through TST_ConnectDB.User. It then moves any picked avatar from the temporary -1.png file to
 * <UserID>.png, notifies newEmployeeUCDelegate subscribers and closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TST_ConnectDB;
using RalreLor;
using System.IO;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for NewEmployeePopupUC.xaml
    /// </summary>
    public partial class NewEmployeePopupUC : UserControl
    {
        #region Delegate

        /// <summary>
        /// Raised after a successful save with the bound user object itself, so subscribers receive
        /// the same instance this form keeps editing.
        /// </summary>
        public delegate void NewEmployeeUCDelegate(RalreLor.User _user);
        public event NewEmployeeUCDelegate newEmployeeUCDelegate;

        #endregion


        /// <summary>
        /// Created once in the constructor and set as DataContext. SetData overwrites its fields
        /// rather than replacing it, so the bindings stay attached.
        /// </summary>
        private RalreLor.User CurrentUser { get; set; }
        /// <summary>
        /// True while a picked image sits in the temporary -1.png file and has been neither saved
        /// nor discarded.
        /// </summary>
        private bool IsAvatarChanged { get; set; }
        /// <summary>
        /// Set by SetData from the incoming UserID. It chooses Update or Insert, whether a password
        /// is required, and the password box's starting text.
        /// </summary>
        private bool IsEdit { get; set; }
        /// <summary>
        /// Data-access object used for the ID lookup, the uniqueness queries, and the insert and
        /// update.
        /// </summary>
        private TST_ConnectDB.User user = new TST_ConnectDB.User();

        public NewEmployeePopupUC()
        {
            InitializeComponent();
            CurrentUser = new RalreLor.User();
            this.DataContext = CurrentUser;
        }

        /// <summary>
        /// A new employee (UserID 0) gets the next UserID; one of the list (UserID set) is edited.
        /// </summary>
        public async void SetData(RalreLor.User _user)
        {
            IsEdit = _user.UserID != 0;
            if (IsEdit)
            {
                CurrentUser.UserID = _user.UserID;
            }
            else
            {
                var userId = this.user.GetMaxUserID("", App.ConnectDB);
                // A GetMaxUserID result of -1 gives the first user ID 1; otherwise the ID is the
                // maximum plus one, so a maximum of 7 gives 8.
                CurrentUser.UserID = (userId != -1 ? userId + 1 : 1);
            }
            // A new user gets AvatarUserID 0; an edited user points at its own avatar through its
            // UserID.
            CurrentUser.AvatarUserID = IsEdit ? _user.UserID : 0;
            // Reloads the position list before the picker's caption is set below.
            positionsUC.LoadPositions();

            CurrentUser.Username = _user.Username;
            CurrentUser.Code = _user.Code;
            CurrentUser.Password = _user.Password;
            // A new user starts with App.DefaultUserPassword in the box. An edit starts empty,
            // which CheckInput turns into an empty Password.
            pwbPassword.Password = IsEdit ? string.Empty : App.DefaultUserPassword;
            CurrentUser.FirstName = _user.FirstName;
            CurrentUser.LastName = _user.LastName;
            CurrentUser.Phone = _user.Phone;
            CurrentUser.Email = _user.Email;
            CurrentUser.Address = _user.Address;
            CurrentUser.City = _user.City;
            CurrentUser.State = _user.State;
            CurrentUser.Zipcode = _user.Zipcode;
            CurrentUser.HrsRate = _user.HrsRate;
            // The rate boxes are filled here because CheckInput parses them back into CurrentUser
            // on save.
            txtHrsRate.Text = CurrentUser.HrsRate.ToString();
            CurrentUser.OvertimeRate = _user.OvertimeRate;
            txtOvertimeRate.Text = CurrentUser.OvertimeRate.ToString();
            CurrentUser.UseDefaultWorkingTime = _user.UseDefaultWorkingTime;
            CurrentUser.IsActive = _user.IsActive;
            // Birthday, gender, position and payee type are copied only when editing. The picker
            // buttons' captions are set by hand to match them.
            if (IsEdit)
            {
                CurrentUser.Birthday = _user.Birthday;
                cldUCBirthday.SelectedDateTime = App.ConvertFromUnixTimestamp(_user.Birthday);
                // The calendar's label text is written directly in MM/dd/yyyy form, next to its
                // selected date.
                cldUCBirthday.tblSelectedDate.Text = cldUCBirthday.SelectedDateTime.ToString("MM/dd/yyyy");
                CurrentUser.GenderID = _user.GenderID;
                CurrentUser.GenderName = _user.GenderName;
                genderUC.btnPicker.Content = _user.GenderName;
                CurrentUser.PositionID = _user.PositionID;
                CurrentUser.PositionName = _user.PositionName;
                positionsUC.btnPicker.Content = _user.PositionName;
                CurrentUser.PayeeTypeID = _user.PayeeTypeID;
                CurrentUser.PayeeTypeName = _user.PayeeTypeName;
                payeeTypeUC.btnPicker.Content = _user.PayeeTypeName;
            }

            tblNotifications.Text = string.Empty;

            await Task.Delay(0);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdNewEmployee.Visibility = Visibility.Hidden;

            // Discards an unsaved picked avatar by deleting the temporary -1.png file.
            if(IsAvatarChanged)
            {
                IsAvatarChanged = false;
                File.Delete(string.Format("{0}/{1}.png", App.AvatarDirectory, "-1"));
            }
        }

        private async void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless every check passes. CheckInput also stores the hashed
            // password and the parsed rates in CurrentUser.
            if (!await this.CheckInput()) return;

            if (IsEdit)
                user.Update(CurrentUser, App.ConnectDB);
            else
                user.Insert(CurrentUser, App.ConnectDB);

            // Copies the temporary image over <UserID>.png, replacing any older avatar, then
            // deletes it. The flag is cleared first so the close that follows does not delete it
            // again.
            if(IsAvatarChanged)
            {
                IsAvatarChanged = false;
                File.Copy(string.Format("{0}/{1}.png", App.AvatarDirectory, "-1"), string.Format("{0}/{1}.png", App.AvatarDirectory, CurrentUser.UserID.ToString()), true);
                File.Delete(string.Format("{0}/{1}.png", App.AvatarDirectory, "-1"));
            }

            // Delegate
            if(newEmployeeUCDelegate != null)
            {
                newEmployeeUCDelegate(this.CurrentUser);
            }

            // Reuses the close handler to hide the form; IsAvatarChanged is already false by this
            // point.
            this.btnClose_Click(null, null);
        }

        /// <summary>
        /// Checks the fields in order and stops at the first failure, showing that check's resource
        /// message and focusing its field. The Code and username uniqueness queries exclude the
        /// current UserID, so an edited user may keep its own values. Single quotes are doubled
        /// before the text goes into the query. The collate nocase clause makes the Code comparison
        /// ignore case; the username query has no such clause.
        /// </summary>
        private async Task<bool> CheckInput()
        {
            if(string.IsNullOrEmpty(txtFirstName.Text.Trim()))
            {
                tblNotifications.Text = this.FindResource("enter_first_name").ToString();
                txtFirstName.Focus();
                return false;
            }
            else if (string.IsNullOrEmpty(txtLastName.Text.Trim()))
            {
                tblNotifications.Text = this.FindResource("enter_last_name").ToString();
                txtLastName.Focus();
                return false;
            }
            else if(!string.IsNullOrEmpty(txtCode.Text.Trim()))
            {
                var dtData = user.GetData(string.Format("where u.[Code] = '{0}' collate nocase and u.[UserID] <> {1}", txtCode.Text.Trim().Replace("'", "''"), CurrentUser.UserID), App.ConnectDB);
                if(dtData != null && dtData.Rows.Count > 0)
                {
                    tblNotifications.Text = this.FindResource("barcode_entered_exist").ToString();
                    txtCode.Focus();
                    return false;
                }
            }

            if (string.IsNullOrEmpty(txtUsername.Text.Trim()))
            {
                tblNotifications.Text = this.FindResource("enter_username").ToString();
                txtUsername.Focus();
                return false;
            }
            else
            {
                var dtData = user.GetData(string.Format("where u.[Username] = '{0}' and u.[UserID] <> {1}", txtUsername.Text.Trim().Replace("'", "''"), CurrentUser.UserID), App.ConnectDB);
                // Rejects a username of admin in any letter case, read from the bound
                // CurrentUser.Username rather than from the text box.
                if(this.CurrentUser.Username.Trim().ToLower() == "admin" || (dtData != null && dtData.Rows.Count > 0))
                {
                    tblNotifications.Text = this.FindResource("username_entered_exist").ToString();
                    txtUsername.Focus();
                    return false;
                }
            }                

            // A password is required only for a new user.
            if(!IsEdit && string.IsNullOrEmpty(pwbPassword.Password.Trim()))
            {
                tblNotifications.Text = this.FindResource("enter_password").ToString();
                pwbPassword.Focus();
                return false;
            }
            // An edit's empty box gives an empty password, which User.Update takes as keep the stored one.
            CurrentUser.Password = string.IsNullOrEmpty(pwbPassword.Password.Trim()) ? string.Empty : App.MD5Hash(pwbPassword.Password.Trim());

            var hrsRate = 0.0;
            // The hourly rate must parse as a number above zero: "0" and "abc" fail, and "12.5"
            // passes where the current culture uses a dot as decimal separator.
            if(string.IsNullOrEmpty(txtHrsRate.Text.Trim()) || !double.TryParse(txtHrsRate.Text.Trim(), out hrsRate) || hrsRate <= 0)
            {
                tblNotifications.Text = this.FindResource("hrs_rate_is_invalid").ToString() ;
                txtHrsRate.Focus();
                return false;
            }
            CurrentUser.HrsRate = hrsRate;

            var overtimeRate = 0.0;
            // The overtime rate may be zero but not negative, so "0" passes here although it would
            // fail as an hourly rate.
            if (string.IsNullOrEmpty(txtOvertimeRate.Text.Trim()) || !double.TryParse(txtOvertimeRate.Text.Trim(), out overtimeRate) || overtimeRate < 0)
            {
                tblNotifications.Text = this.FindResource("overtime_rate_is_invalid").ToString();
                txtOvertimeRate.Focus();
                return false;
            }
            CurrentUser.OvertimeRate = overtimeRate;

            await Task.Delay(0);
            return true;
        }

        private void pwbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Shows the placeholder only while the box is empty or holds only whitespace.
            this.tblPlaceholderPassword.Visibility = string.IsNullOrWhiteSpace(pwbPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
        }

        #region handled layer signal

        /// <summary>
        /// Each picker signal handler reads the picker from e.Source and copies its ID and name
        /// into the bound user. The cast expects the source to be that picker type.
        /// </summary>
        private void HandledGenderSignal(object sender, RoutedEventArgs e)
        {
            var genderUC = e.Source as GenderUC;
            this.CurrentUser.GenderID = genderUC.GenderID;
            this.CurrentUser.GenderName = genderUC.GenderName;
        }

        private void HandledPositionSignal(object sender, RoutedEventArgs e)
        {
            var positionsUC = e.Source as PositionsUC;
            this.CurrentUser.PositionID = positionsUC.PositionID;
            this.CurrentUser.PositionName = positionsUC.PositionName;
        }

        private void HandledBirthdaySignal(object sender, RoutedEventArgs e)
        {
            var calendarUC = e.Source as CalendarUC1;
            // Stored as a Unix timestamp, the same form SetData converts back for display.
            this.CurrentUser.Birthday = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime);
        }

        private void HandledPayeeTypeSignal(object sender, RoutedEventArgs e)
        {
            var payeeTypeUC = e.Source as PayeeTypeUC;
            this.CurrentUser.PayeeTypeID = payeeTypeUC.PayeeTypeID;
            this.CurrentUser.PayeeTypeName = payeeTypeUC.PayeeTypeName;
        }

        #endregion

        #region events on avatar

        private void btnAvatarDefault_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the default avatar through AvatarUserID 0. Because the flag is cleared,
            // close and save leave any -1.png file in place.
            this.IsAvatarChanged = false;
            this.CurrentUser.AvatarUserID = 0;
        }

        private void HandledChangeAvatarSignal(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = this.FindResource("please_select_an_avatar_for_this_user").ToString(),
                Filter = "Image files(*.bmp, *.jpg, *.png) | *.bmp; *.jpg; *.png",
                FilterIndex = 1,
                Multiselect = false,
                RestoreDirectory = true,
            };
            if (openFileDialog.ShowDialog() == true)
            {
                IsAvatarChanged = true;
                // Copies the chosen file unchanged into the avatar directory as -1.png,
                // overwriting any earlier pick, whatever its original format.
                File.Copy(openFileDialog.FileName, string.Format("{0}/{1}.png", App.AvatarDirectory, "-1"), true);
                // Setting 0 before -1 makes the value change on the way to -1, even when an
                // earlier pick already left it at -1.
                this.CurrentUser.AvatarUserID = 0;
                this.CurrentUser.AvatarUserID = -1;
            }
        }

        #endregion
    }
}
