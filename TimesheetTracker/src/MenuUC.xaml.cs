/*
 * Code-behind for a menu control that only loads its XAML layout, with no logic of its own.
 */
#region Using Directives

using System.Windows.Controls;
#endregion

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for MenuUC.xaml
    /// </summary>
    public partial class MenuUC : UserControl
    {
        #region MenuUC - MenuUC
        public MenuUC()
        {
            InitializeComponent();
        }
        #endregion
    }
}
