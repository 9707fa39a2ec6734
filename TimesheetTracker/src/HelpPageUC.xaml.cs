/*
 * Shows a help panel that the close button hides by collapsing its grid. Any hyperlink in it opens
 * through the shell's default handler and is marked handled, so the control itself does not
 * navigate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for HelpPageUC.xaml
    /// </summary>
    public partial class HelpPageUC : UserControl
    {
        public HelpPageUC()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdHelpPage.Visibility = Visibility.Collapsed;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
