/*
 * Login host window that registers itself in a shared static, creates the login panel once if
 * needed, and shows it.
 */
using System.Windows.Controls;
using TimesheetTracker.Class;

namespace TimesheetTracker.Settings.LoginAccount
{
    public partial class Home
    {
        public Home()
        {
            InitializeComponent();
            Static.loginHome = this;
            if (Static.login == null)
            {
                Static.login = new Login();
            }
            contentControl.Content = Static.login;
        }
    }
}
