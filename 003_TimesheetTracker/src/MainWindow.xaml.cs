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
        /// Pages are left only through their own buttons; no journal, so no key goes back past a
        /// sign-out.
        /// </summary>
        private void frmMain_Navigated(object sender, NavigationEventArgs e)
        {
            while (frmMain.CanGoBack)
            {
                frmMain.RemoveBackEntry();
            }
        }
    }
}
