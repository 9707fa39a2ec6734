/*
 * Code-behind for a dot-line control; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    public partial class DotLineUC : UserControl
    {
        public DotLineUC()
        {
            InitializeComponent();
        }
    }
}
