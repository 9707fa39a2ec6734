/*
 * Shows a popup asking the user to register. Close hides the popup grid, Purchase opens
 * App.PurchaseLinkApp through the shell, and Register raises requireRegisterDelegate for whichever
 * host has subscribed to it.
 */
using TST_ConnectDB;
using System.Windows;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for RequireRegisterPopupUC.xaml
    /// </summary>
    public partial class RequireRegisterPopupUC : UserControl
    {

        Setting setting = new Setting();

        public delegate void RequireRegisterDelegate();
        public event RequireRegisterDelegate requireRegisterDelegate;

        public RequireRegisterPopupUC()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdRequireRegister.Visibility = Visibility.Collapsed;
        }

        private void btnPurchaseApp_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the operating system open the link with its default handler,
            // and marking the event handled stops it from bubbling further.
            Process.Start(new ProcessStartInfo(App.PurchaseLinkApp) { UseShellExecute = true });
            e.Handled = true;
        }

        private async void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised only when it has a subscriber.
            if(requireRegisterDelegate != null)
            {
                requireRegisterDelegate();
            }
            await Task.Delay(0);
        }
    }
}
