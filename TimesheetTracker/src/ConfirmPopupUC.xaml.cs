/*
 * Yes/no prompt that passes the user's answer to confirmPopupDelegate subscribers and then hides
 * its own grid, whichever button was pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// ConfirmPopupUC.xaml 的互動邏輯
    /// </summary>
    public partial class ConfirmPopupUC : UserControl
    {
        /// <summary>
        /// The flag is true for Yes and false for No.
        /// </summary>
        public delegate void ConfirmPopupDelegate(bool _isYes);
        public event ConfirmPopupDelegate confirmPopupDelegate;

        public ConfirmPopupUC()
        {
            InitializeComponent();
        }

        #region event
        /// <summary>
        /// btnNo_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers run before the grid collapses; with none, the button only hides the
            // prompt.
            if (confirmPopupDelegate != null)
            {
                confirmPopupDelegate(false);
            }

            grdConfirm.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// btnYes_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            if (confirmPopupDelegate != null)
            {
                confirmPopupDelegate(true);
            }

            grdConfirm.Visibility = Visibility.Collapsed;
        }
        #endregion event
    }
}
