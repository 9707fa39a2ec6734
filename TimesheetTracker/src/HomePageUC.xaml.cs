using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for HomePageUC.xaml: the signed-out start page (App.HomePage).
    /// </summary>
    public partial class HomePageUC : UserControl
    {
        QuickGuidePopupUC QuickGuidePopup { get; set; }
        HelpPageUC HelpPage { get; set; }

        public HomePageUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shown at start and after each sign-out: the login again, and the quick guide once per
        /// start while its setting is on.
        /// </summary>
        private void HomePageUC_Loaded(object sender, RoutedEventArgs e)
        {
            loginSystemPopupUC.grdLoginSystem.Visibility = Visibility.Visible;
            // The company logo that the settings page saves, read again after it changes it.
            if (imgCompanyLogo.Source == null || App.IsChangedCompanyLogo)
            {
                App.IsChangedCompanyLogo = false;
                imgCompanyLogo.Source = File.Exists($"{App.AvatarDirectory}/company_logo.png") ? (ImageSource)new UserIDToBitmapImageConverter().Convert("company_logo", null, null, null) : null;
            }
            if (App.ShowQuickGuide && QuickGuidePopup == null)
            {
                QuickGuidePopup = new QuickGuidePopupUC();
                QuickGuidePopup.quickGuideDelegate += new QuickGuidePopupUC.QuickGuideDelegate(QuickGuideReadMoreDelegate);
                grdHomePage.Children.Add(QuickGuidePopup);
            }
        }

        /// <summary>
        /// Raised by LoginSystemPopupUC once LoginUC has signed someone in: goes to MenuPageUC for
        /// the manager and to PersonalMenuPageUC for an employee.
        /// </summary>
        private void HandledLoginSystemSignal(object sender, RoutedEventArgs e)
        {
            // Each new menu page adds its own about popup; the old one stays in the old page.
            App.AboutAppPopup = null;
            if (App.IsManager)
            {
                App.MainFrame.Navigate(new MenuPageUC());
            }
            else
            {
                App.MainFrame.Navigate(new PersonalMenuPageUC());
            }
        }

        private void QuickGuideReadMoreDelegate()
        {
            if (HelpPage == null)
            {
                HelpPage = new HelpPageUC();
                HelpPage.grdHelpPage.Background = Brushes.White;
                grdHomePage.Children.Add(HelpPage);
            }
            HelpPage.grdHelpPage.Visibility = Visibility.Visible;
        }
    }
}
