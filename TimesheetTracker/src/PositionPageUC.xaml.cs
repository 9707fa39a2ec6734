/*
 * Lists the positions from the database as item controls and routes their edit and delete
 * requests. LoadPositions rebuilds the whole list on load and after each insert, update or delete,
 * and wires each item's delegate to EditOrDeletePositionDelegate. The edit and confirm popups are
 * created on first use, added to the page grid and then reused by making them visible again.
 * CurrentPosition carries the position picked for deletion over to the confirm callback.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// The positions: one PositionItemUC per position; adds and renames through
    /// EditPositionPopupUC, deletes after ConfirmPopupUC asks.
    /// </summary>
    public partial class PositionPageUC : UserControl
    {
        #region parameter
        /// <summary>
        /// The database gateway behind every read and write on this page.
        /// </summary>
        private TST_ConnectDB.Position position = new TST_ConnectDB.Position();
        /// <summary>
        /// Set when a delete is requested and read by ConfirmDeleteDelegate once the answer comes
        /// back; a later delete request replaces it.
        /// </summary>
        private Position CurrentPosition { get; set; }
        private EditPositionPopupUC EditPositionPopup { get; set; }
        private ConfirmPopupUC ConfirmDeletePopup { get; set; }
        #endregion parameter

        public PositionPageUC()
        {
            InitializeComponent();
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "positions");
        }

        #region Datas
        private void PositionPage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadPositions();
        }

        private void LoadPositions()
        {
            // Each reload adds a fresh control per row, so clearing first keeps the rebuilt rows
            // from stacking under the old ones.
            stpPositions.Children.Clear();
            foreach (DataRow row in position.GetDatas(App.ConnectDB).Rows)
            {
                // A PositionID value that is not an integer makes int.Parse throw here.
                var _position = new Position(int.Parse(row["PositionID"].ToString()), row["PositionName"].ToString());
                _position.editOrDeletePositionDelegate += EditOrDeletePositionDelegate;
                stpPositions.Children.Add(_position.PositionItemUC);
            }
        }
        #endregion Datas

        #region Event - Add or Edit
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            ShowEditPositionPopup(new Position());
        }

        private void EditOrDeletePositionDelegate(Position _position)
        {
            if (_position.IsDelete)
            {
                CurrentPosition = _position;
                // The handler is subscribed only when the popup is created, so one answer runs
                // ConfirmDeleteDelegate once.
                if (ConfirmDeletePopup == null)
                {
                    ConfirmDeletePopup = new ConfirmPopupUC();
                    ConfirmDeletePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_delete_this_item");
                    ConfirmDeletePopup.confirmPopupDelegate += ConfirmDeleteDelegate;
                    grdPositionPage.Children.Add(ConfirmDeletePopup);
                }
                ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Visible;
            }
            else
            {
                ShowEditPositionPopup(_position);
            }
        }

        private void ShowEditPositionPopup(Position _position)
        {
            // Subscribing only at creation keeps HandledEditPositionSignal from running more than
            // once per Tap.
            if (EditPositionPopup == null)
            {
                EditPositionPopup = new EditPositionPopupUC();
                EditPositionPopup.Tap += HandledEditPositionSignal;
                Grid.SetRowSpan(EditPositionPopup, 3);
                grdPositionPage.Children.Add(EditPositionPopup);
            }
            // The ID and name are written on every opening, so the reused popup shows this
            // position rather than the last one edited.
            EditPositionPopup.PositionID = _position.PositionID;
            EditPositionPopup.txbPositionName.Text = _position.PositionName;
            EditPositionPopup.grdEditPosition.Visibility = Visibility.Visible;
            EditPositionPopup.txbPositionName.Focus();
        }

        private void HandledEditPositionSignal(object sender, RoutedEventArgs e)
        {
            // The cast assumes the popup itself is the source of the Tap event.
            var _editPositionPopup = (EditPositionPopupUC)e.Source;
            // An ID of 0 is treated as a new position and inserted; any other ID updates that row.
            if (_editPositionPopup.PositionID == 0)
            {
                position.Insert(_editPositionPopup.PositionName, App.ConnectDB);
            }
            else
            {
                position.Update(_editPositionPopup.PositionID, _editPositionPopup.PositionName, App.ConnectDB);
            }
            LoadPositions();
        }
        #endregion Event - Add or Edit

        #region Event - Delete
        private void ConfirmDeleteDelegate(bool _isYes)
        {
            // A "no" answer changes nothing and skips the reload.
            if (_isYes)
            {
                position.Delete(CurrentPosition.PositionID, App.ConnectDB);
                LoadPositions();
            }
        }
        #endregion Event - Delete
    }
}
