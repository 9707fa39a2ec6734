using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for QG3.xaml: page 3 of the quick guide.
    /// </summary>
    public partial class QG3 : UserControl
    {
        public QG3()
        {
            InitializeComponent();
        }
    }
}
