/*
 * Code-behind for a dot-line-plus control; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    public partial class DotLinePlusUC : UserControl
    {
        public DotLinePlusUC()
        {
            InitializeComponent();
        }
    }
}
