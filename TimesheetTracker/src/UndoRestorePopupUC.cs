using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Asks, right after a restore, whether to undo it. It is a ConfirmPopupUC with its own
    /// question, under the names the backup pages use.
    /// </summary>
    public class UndoRestorePopupUC : ConfirmPopupUC
    {
        public event ConfirmPopupDelegate undoRestoreDelegate
        {
            add { confirmPopupDelegate += value; }
            remove { confirmPopupDelegate -= value; }
        }

        internal Grid grdUndoRestore
        {
            get { return grdConfirm; }
        }

        public UndoRestorePopupUC()
        {
            tblContent.SetResourceReference(TextBlock.TextProperty, "do_you_want_to_undo_the_restore");
        }
    }
}
