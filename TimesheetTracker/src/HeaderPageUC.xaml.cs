using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// The title bar of a page; the page sets tblTitle to its title's text key.
    /// </summary>
    public partial class HeaderPageUC : UserControl
    {
        public HeaderPageUC()
        {
            InitializeComponent();
        }
    }
}
