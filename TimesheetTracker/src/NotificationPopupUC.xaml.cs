using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Shows the message in tblContent until it is closed.
    /// </summary>
    public partial class NotificationPopupUC : UserControl
    {
        public NotificationPopupUC()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdNotification.Visibility = Visibility.Collapsed;
        }
    }
}
