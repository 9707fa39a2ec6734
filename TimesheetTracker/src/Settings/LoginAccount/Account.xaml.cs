/*
 * Window that hosts the account panels and registers itself in a shared static, so those panels
 * can swap its content or close it.
 */
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class Account
    {
        public Account()
        {
            InitializeComponent();
            Static.account = this;
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
