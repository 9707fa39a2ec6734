/*
 * Shows the signed-in user's profile and hands off to the password screen. On load it fetches the
 * user's row by Class.Static.userID and fills the avatar and text fields only when exactly one row
 * comes back. It keeps that DataTable so the change-password link can pass the stored password and
 * username on. Both handlers act on the shared account window held in Class.Static.
 */
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TimesheetTracker.Settings.LoginAccount
{
    /// <summary>
    /// Interaction logic for UserInformation.xaml
    /// </summary>
    public partial class UserInformation : UserControl
    {
        TC_Bus.Bus_User bus_user = new TC_Bus.Bus_User();
        DataTable dtUser;

        public UserInformation()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // dtUser is kept as a field because hplChangePassWord_Click later reads row 0 from it.
            dtUser = bus_user.GetData("where [UserID] = " + Class.Static.userID);
            if (dtUser.Rows.Count == 1)
            {
                // The image path is relative, so it resolves against the process's current
                // directory; a missing file just leaves the avatar empty.
                if (File.Exists("Images\\" + dtUser.Rows[0]["Image"].ToString()))
                {
                    BitmapImage bitmap = new BitmapImage();
                    using (FileStream stream = File.OpenRead("Images\\" + dtUser.Rows[0]["Image"].ToString()))
                    {
                        bitmap.BeginInit();
                        // OnLoad reads the whole image during EndInit, which is why the stream can
                        // be closed right afterwards without the image going blank or the file
                        // staying locked.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = stream;
                        bitmap.EndInit();

                        ibrImage.ImageSource = bitmap;

                        stream.Close();
                        bitmap.Freeze();
                    }
                }
                tblUsername.Text = dtUser.Rows[0]["Username"].ToString();
                tblFullname.Text = dtUser.Rows[0]["Firstname"].ToString() + " " + dtUser.Rows[0]["Lastname"].ToString();
                tblGender.Text = dtUser.Rows[0]["Gender"].ToString();
                tblPhone.Text = dtUser.Rows[0]["Phone"].ToString();
                tblEmail.Text = dtUser.Rows[0]["Email"].ToString();
                tblCity.Text = dtUser.Rows[0]["City"].ToString();
                tblState.Text = dtUser.Rows[0]["State"].ToString();
                tblAddress1.Text = dtUser.Rows[0]["Address1"].ToString();
                tblAddress2.Text = dtUser.Rows[0]["Address2"].ToString();
            }
        }
        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Class.Static.account.Close();
        }

        private void hplChangePassWord_Click(object sender, RoutedEventArgs e)
        {
            if (Class.Static.changePassword == null)
            {
                // One ChangePassword instance is created lazily and reused, so any state it holds
                // carries over between visits.
                Class.Static.changePassword = new ChangePassword();
            }
            Class.Static.account.contentControl.Content = Class.Static.changePassword;
            // These are assigned after the control is shown, from the row fetched on Loaded.
            Class.Static.changePassword.currentPassword = dtUser.Rows[0]["Password"].ToString();
            Class.Static.changePassword.username = dtUser.Rows[0]["Username"].ToString();
        }
    }
}
