using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for QG1.xaml: page 1 of the quick guide.
    /// </summary>
    public partial class QG1 : UserControl
    {
        public QG1()
        {
            InitializeComponent();
        }
    }
}
