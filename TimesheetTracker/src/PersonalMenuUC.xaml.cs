/*
 * Code-behind for a personal menu control that only loads its XAML layout, with no logic of its
 * own.
 */
#region Using Directives

using System.Windows.Controls;
#endregion

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for PersonalMenuUC.xaml
    /// </summary>
    public partial class PersonalMenuUC : UserControl
    {
        #region PersonalMenuUC - PersonalMenuUC
        public PersonalMenuUC()
        {
            InitializeComponent();
        }
        #endregion
    }
}
