using System.Windows;
using System.Windows.Navigation;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the window whose frame shows every page.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            App.MainFrame = frmMain;
            App.MainFrame.Navigate(App.HomePage);
        }

        /// <summary>
        /// The pages a menu opens have no way out of their own, so btnBack goes back through the
        /// journal to the menu; the journal starts again at each menu and at the home page, so
        /// nothing goes back past a login or a sign-out.
        /// </summary>
        private void frmMain_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Content == App.HomePage || e.Content is MenuPageUC || e.Content is PersonalMenuPageUC)
            {
                while (frmMain.CanGoBack)
                {
                    frmMain.RemoveBackEntry();
                }
            }
            btnBack.Visibility = frmMain.CanGoBack ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            frmMain.GoBack();
        }
    }
}
