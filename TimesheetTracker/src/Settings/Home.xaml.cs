/*
 * Each tile handler takes its screen from a shared field in Class.Static, builds it only while
 * that field is still null, and passes it to the main window's content transition, so a screen
 * keeps its state between visits. The back handler may first ask the logout question in a modal
 * Notification, then shows the home screen in the same lazy way. A per-visit flag limits that
 * question to once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker.Settings
{
    public partial class Home : UserControl
    {
        /// <summary>
        /// True while the logout question is still due on this visit; the back handler clears it
        /// before the dialog opens.
        /// </summary>
        private bool IsQuestionLoggedOut = true;

        public Home()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded runs again each time this control is put back into view, so this reset makes the
        /// question return on the first back press of every visit.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IsQuestionLoggedOut = true;
        }

        /// <summary>
        /// Every tile handler keeps one instance in Class.Static and shows that stored instance.
        /// </summary>
        private void btnUser_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.userHome == null)
                Class.Static.userHome = new User.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.userHome);
        }

        private void bdLocation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.locationHome == null)
                Class.Static.locationHome = new Location.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.locationHome);
        }

        private void bdReport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.mainReport == null)
                Class.Static.mainReport = new Report.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.mainReport);
        }

        public void bdAppSetting_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.setting == null)
                Class.Static.setting = new Setting();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.setting);
        }

        /// <summary>
        /// The back TextBlock and its Grid both route MouseDown here, and the event is not marked
        /// handled, so one click on the text runs this twice; the flag, cleared first, keeps the
        /// second run from asking again.
        /// </summary>
        private void grdBack_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsQuestionLoggedOut)
            {
                IsQuestionLoggedOut = false;
                Notification notification = new Notification
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                    tblNotification = { Text = FindResource("skip_logged_in").ToString() },
                    btnOk = { Content = FindResource("yes_upper").ToString() },
                    btnCancel = { Content = FindResource("no_upper").ToString() }
                };
                notification.ShowDialog();
                // DialogResult is a nullable bool, so only an explicit false counts as no; a true
                // or null result leaves the session signed in.
                if (notification.DialogResult == false)
                {
                    Class.Static.isLoggedIn = false;
                    if (Class.Static.mainHome != null)
                        Class.Static.mainHome.ucLogOut.Visibility = Visibility.Collapsed;
                }
            }
            if (Class.Static.mainHome == null)
                Class.Static.mainHome = new Home.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.mainHome);
        }

        private void bdPayperiods_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.homePayperiods == null)
                Class.Static.homePayperiods = new Payperiods.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.homePayperiods);
        }

        private void bdBackup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.homeBackup == null)
                Class.Static.homeBackup = new Backups.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.homeBackup);
        }

        /// <summary>
        /// Both the Border and its StackPanel are wired here, so a click on the inner panel runs
        /// this twice and shows the same stored instance both times.
        /// </summary>
        private void bdClock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Class.Static.mainClock == null)
                Class.Static.mainClock = new Clock.Home();
            Class.Static.mainWindow.ContentTransition.ShowContent(Class.Static.mainClock);
        }

        private void bdStatistic_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("comming soon!");
        }
    }
}
