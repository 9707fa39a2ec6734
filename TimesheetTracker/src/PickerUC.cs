using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// A button whose context menu lists the rows (ID, name) of a table. Picking one stores its ID
    /// and name, shows the name on the button and raises the Tap event of the derived picker.
    /// </summary>
    public class PickerUC : UserControl
    {
        internal Button btnPicker = new Button();
        private readonly RoutedEvent tapEvent;

        protected int PickedID { get; set; }
        protected string PickedName { get; set; }

        protected PickerUC(RoutedEvent _tapEvent, string _titleKey)
        {
            tapEvent = _tapEvent;
            btnPicker.SetResourceReference(ContentProperty, _titleKey);
            btnPicker.ContextMenu = new ContextMenu();
            btnPicker.Click += (sender, e) => btnPicker.ContextMenu.IsOpen = true;
            Content = btnPicker;
        }

        protected void AddItem(int _id, string _name)
        {
            var menuItem = new System.Windows.Controls.MenuItem { Header = _name };
            menuItem.Click += (sender, e) =>
            {
                PickedID = _id;
                PickedName = _name;
                btnPicker.Content = _name;
                RaiseEvent(new RoutedEventArgs(tapEvent, this));
            };
            btnPicker.ContextMenu.Items.Add(menuItem);
        }

        protected void AddItems(DataTable _dataTable)
        {
            foreach (DataRow row in _dataTable.Rows)
            {
                AddItem(int.Parse(row[0].ToString()), row[1].ToString());
            }
        }
    }
}
