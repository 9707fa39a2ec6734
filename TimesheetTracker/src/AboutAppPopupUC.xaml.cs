/*
 * Fills the about popup with the running version from App.CurrentVersion when built, and collapses
 * its inner grid, not the control itself, when closed.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Логика взаимодействия для AboutAppPopupUC.xaml
    /// </summary>
    public partial class AboutAppPopupUC : UserControl
    {
        public AboutAppPopupUC()
        {
            InitializeComponent();
            runCurrentVersion.Text = App.CurrentVersion;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdAboutApp.Visibility = Visibility.Collapsed;
        }
    }
}
