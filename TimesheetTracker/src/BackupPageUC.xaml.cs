using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// The manager's backups: local backups, the automatic backups made before each restore,
    /// Google Drive backups and the export to Excel, one tab each.
    /// </summary>
    public partial class BackupPageUC : UserControl
    {
        public BackupPageUC()
        {
            InitializeComponent();
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "backup");
        }
    }
}
