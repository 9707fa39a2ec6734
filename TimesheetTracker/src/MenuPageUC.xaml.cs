/*
 * Main menu page that shows the user's first name and routes to the app's other pages and popups.
 * On load it disables back navigation and shows App.FirstName, or the "admin" resource when no
 * name is set. Each menu button creates its target page once, keeps it in a static App property so
 * later visits reuse it, navigates App.MainFrame there and re-enables back navigation. The about,
 * account-settings and sign-out popups are likewise built once, added to grdManager and then only
 * made visible again. The account and confirm popups report back through delegates that update the
 * shown name or sign the user out.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static TST_ConnectDB.APIs;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for MenuPageUC.xaml
    /// </summary>
    public partial class MenuPageUC : UserControl
    {
        /// <summary>
        /// Null until the first click; the same instance and its single delegate subscription are
        /// reused afterwards.
        /// </summary>
        AccountSettingsPopupUC AccountSettingsPopup { get; set; }
        ConfirmPopupUC ConfirmSignOutPopup { get; set; }

        public MenuPageUC()
        {
            InitializeComponent();            
        }
        private async void MenuPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // The menu is the root page, so back is off here; every navigation handler below turns
            // it back on.
            App.IsCanBack = false;

            runFirstName.Text = string.IsNullOrEmpty(App.FirstName) ? TryFindResource("admin").ToString() : App.FirstName;           

            // Task.Delay(0) returns an already completed task, so this await does not yield.
            await Task.Delay(0);
        }
        private void HandledClosePageSignal(object sender, RoutedEventArgs e)
        {
            // btnSignOut_Click reads neither argument, so a close signal simply opens the same
            // sign-out confirmation.
            btnSignOut_Click(null, null);
        }

        private void imgAboutApp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The popup is held on App, so it is created and added to this page's grdManager only
            // when App has none yet; otherwise the existing one is just shown again.
            if(App.AboutAppPopup == null)
            {
                App.AboutAppPopup = new AboutAppPopupUC();
                this.grdManager.Children.Add(App.AboutAppPopup);
            }
            App.AboutAppPopup.grdAboutApp.Visibility = Visibility.Visible;
        }

        private void btnSignOut_Click(object sender, RoutedEventArgs e)
        {
         
            if (ConfirmSignOutPopup == null)
            {
                ConfirmSignOutPopup = new ConfirmPopupUC();
                // Subscribing only inside the null check attaches the handler once, so
                // ConfirmSignOutDelegate runs once per answer however often the popup is opened.
                ConfirmSignOutPopup.confirmPopupDelegate += new ConfirmPopupUC.ConfirmPopupDelegate(ConfirmSignOutDelegate);
                this.grdManager.Children.Add(ConfirmSignOutPopup);
            }
            // ConfirmPopupUC is generic, so its text is set on every open; a resource reference
            // follows later changes to the resource dictionary.
            ConfirmSignOutPopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_sign_out");
            ConfirmSignOutPopup.grdConfirm.Visibility = Visibility.Visible;
        }
        private void ConfirmSignOutDelegate(bool _isYes)
        {
            // A "no" answer leaves the login state and the current page unchanged.
            if (_isYes)
            {
                App.IsLoggedIn = false;
                App.MainFrame.Navigate(App.HomePage);
            }
        }

        private async void btnAccountSettings_Click(object sender, RoutedEventArgs e)
        {
            if (AccountSettingsPopup == null)
            {
                AccountSettingsPopup = new AccountSettingsPopupUC();
                AccountSettingsPopup.accountSettingsPopupDelegate += new AccountSettingsPopupUC.AccountSettingsPopupDelegate(AccountSettingsPopupDelegate);
                this.grdManager.Children.Add(AccountSettingsPopup);
            }
            // Reloads the data for App.Username on every open rather than keeping values from when
            // the popup was first created.
            AccountSettingsPopup.GetDatas(App.Username);
            AccountSettingsPopup.grdAccountSettings.Visibility = Visibility.Visible;

            await Task.Delay(0);
        }
        private void AccountSettingsPopupDelegate(string _firstName)
        {
            // Updating App.FirstName as well keeps the name shown by MenuPageUC_Loaded on later
            // visits in step with this edit.
            App.FirstName = _firstName;
            runFirstName.Text = _firstName;            
        }

        private async void btnClock_Click(object sender, RoutedEventArgs e) 
        {
            if (App.ClockPage == null)
            {
                App.ClockPage = new ClockPageUC();
            }
            // Only the clock handler resets App.UserID, setting it to 0 before each navigation to
            // the clock page.
            App.UserID = 0;
            App.MainFrame.Navigate(App.ClockPage);
            // Back is enabled after navigating, matching the other handlers; returning to the menu
            // runs Loaded, which turns it off again.
            App.IsCanBack = true;

            await Task.Delay(0);
        }
        private async void btnEmployees_Click(object sender, RoutedEventArgs e)
        {
            if (App.EmployeePage == null)
            {
                App.EmployeePage = new EmployeePageUC();
            }
            App.MainFrame.Navigate(App.EmployeePage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }        
        private async void btnReports_Click(object sender, RoutedEventArgs e)
        {
            if (App.ReportPage == null)
            {
                App.ReportPage = new ReportPageUC();
            }
            App.MainFrame.Navigate(App.ReportPage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }
        private async void btnAppSettings_Click(object sender, RoutedEventArgs e)
        {
            if (App.SettingsPage == null)
            {
                App.SettingsPage = new SettingsPageUC();
            }
            App.MainFrame.Navigate(App.SettingsPage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }
        private async void btnPositions_Click(object sender, RoutedEventArgs e)
        {
            if (App.PositionPage == null)
            {
                App.PositionPage = new PositionPageUC();
            }
            App.MainFrame.Navigate(App.PositionPage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }
        private async void btnPayPeriods_Click(object sender, RoutedEventArgs e)
        {
            if (App.PayPeriodsPage == null)
            {
                App.PayPeriodsPage = new PayPeriodsPageUC();
            }
            App.MainFrame.Navigate(App.PayPeriodsPage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }
        private async void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            if (App.BackupPage == null)
            {
                App.BackupPage = new BackupPageUC();
            }
            App.MainFrame.Navigate(App.BackupPage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }
        /// <summary>
        /// The violation button leads to CheckWarningPage, using the same create-once-then-navigate
        /// pattern as the handlers above.
        /// </summary>
        private async void btnViolation_Click(object sender, RoutedEventArgs e)
        {
            if (App.CheckWarningPage == null)
            {
                App.CheckWarningPage = new CheckWarningPageUC();
            }
            App.MainFrame.Navigate(App.CheckWarningPage);
            App.IsCanBack = true;

            await Task.Delay(0);
        }

     
    }
}
