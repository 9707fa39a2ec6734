using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for QG2.xaml: page 2 of the quick guide.
    /// </summary>
    public partial class QG2 : UserControl
    {
        public QG2()
        {
            InitializeComponent();
        }
    }
}
