/*
 * Code-behind for a secret key control that only loads its XAML layout, with no logic of its own.
 */
#region Using Directives

using System.Windows.Controls;
#endregion
namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for SecretKeyUC.xaml
    /// </summary>
    public partial class SecretKeyUC : UserControl
    {
        #region SecretKeyUC - SecretKeyUC
        public SecretKeyUC()
        {
            InitializeComponent();
        }
        #endregion
    }
}
