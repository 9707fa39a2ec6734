/*
 * Builds the start screen and sends each click to the right screen. Clock-in and clock-out both
 * show one shared user login screen and differ only in the isCheckIn flag set before it is shown.
 * Settings asks for a login only while TimesheetTracker.Class.Static.isLoggedIn is false, then
 * shows the admin or user settings screen. Help opens a modal window sized from the main window.
 * Screens are held in static fields of Static, so each is built on first use and the same
 * instance, with its state, is reused on later visits. The text blocks forward to the button
 * handlers with null arguments, which those handlers never read.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace TimesheetTracker.Home
{
    public partial class Home : UserControl
    {
        public Home()
        {
            InitializeComponent();
            // The logo is optional; without the file, imgLogo keeps what the markup sets. The path
            // is relative, so it resolves against the process's current directory.
            if (File.Exists("Images\\logo.png"))
            {
                using (FileStream logoStream = File.OpenRead("Images\\logo.png"))
                {
                    BitmapImage logo = new BitmapImage();
                    logo.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the image stays intact after
                    // the stream is closed and disposed below.
                    logo.CacheOption = BitmapCacheOption.OnLoad;
                    logo.StreamSource = logoStream;
                    logo.EndInit();
                    imgLogo.Source = logo;
                    logoStream.Close();
                    logo.Freeze();
                }
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!TimesheetTracker.Class.Static.isLoggedIn)
            {
                TimesheetTracker.Settings.LoginAccount.Home loginWindow = new TimesheetTracker.Settings.LoginAccount.Home
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false
                };
                loginWindow.ShowDialog();
                // A false DialogResult stops here, so no settings screen is shown and ucLogOut is
                // left unchanged.
                if (loginWindow.DialogResult == false)
                {
                    return;
                }
            }
            // Each settings screen is created only once and cached in Static, so switching between
            // visits keeps the same instance.
            if (TimesheetTracker.Class.Static.IsAdmin)
            {
                if (TimesheetTracker.Class.Static.adminSetting == null)
                {
                    TimesheetTracker.Class.Static.adminSetting = new TimesheetTracker.Settings.Home();
                }
                TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.adminSetting);
            }
            else
            {
                if (TimesheetTracker.Class.Static.userSetting == null)
                {
                    TimesheetTracker.Class.Static.userSetting = new TimesheetTracker.Settings.UserHome();
                }
                TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.userSetting);
            }
            // Made visible on both branches, whenever a settings screen has been shown.
            ucLogOut.Visibility = Visibility.Visible;
        }

        private void tblSetting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnSetting_Click(null, null);
        }

        private void bdClockIn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (TimesheetTracker.Class.Static.userLoginHome == null)
            {
                TimesheetTracker.Class.Static.userLoginHome = new TimesheetTracker.User.Login.Home();
            }
            // The flag must be set before ShowContent because one cached instance serves both
            // clock-in and clock-out.
            TimesheetTracker.Class.Static.userLoginHome.isCheckIn = true;
            TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.userLoginHome);
        }

        private void bdClockOut_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (TimesheetTracker.Class.Static.userLoginHome == null)
            {
                TimesheetTracker.Class.Static.userLoginHome = new TimesheetTracker.User.Login.Home();
            }
            TimesheetTracker.Class.Static.userLoginHome.isCheckIn = false;
            TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.userLoginHome);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            TimesheetTracker.Help.Home helpWindow = new TimesheetTracker.Help.Home();
            helpWindow.ShowInTaskbar = false;
            helpWindow.Owner = Application.Current.MainWindow;
            helpWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Height is the main window's rendered height, capped at the primary screen's
            // working-area height: a 1200-high window on a 1040-high working area gives 1040, and
            // an 800-high window gives 800.
            if (Application.Current.MainWindow.RenderSize.Height > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)
            {
                helpWindow.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            }
            else
            {
                helpWindow.Height = Application.Current.MainWindow.RenderSize.Height;
            }
            // Width is 75% of the main window's width, so 1000 gives 750.
            helpWindow.Width = Application.Current.MainWindow.RenderSize.Width * 75d / 100d;
            helpWindow.ShowDialog();
        }

        private void tblHelp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnHelp_Click(null, null);
        }
    }
}
