/*
 * Code-behind for a login control that only loads its XAML layout and has no logic of its own.
 */
#region Using Directives

using System.Windows.Controls;
#endregion
namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for LoginSystemUC.xaml
    /// </summary>
    public partial class LoginSystemUC : UserControl
    {
        #region LoginSystemUC - LoginSystemUC
        public LoginSystemUC()
        {
            InitializeComponent();
        }
        #endregion
    }
}
