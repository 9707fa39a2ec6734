#region Using Directives

using BarcodeLib;

using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using TST_ConnectDB;

using RalreLor;
#endregion
namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for CheckInOutUC.xaml
    /// </summary>
    public partial class CheckInOutUC : UserControl
    {
        #region CheckInOutUC - CheckInOutUC
        public CheckInOutUC()
        {
            InitializeComponent();
        }
        #endregion
    }
}
