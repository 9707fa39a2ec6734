/*
 * Wraps a Calendar that is shown on demand and reports each date the user picks. The button
 * handler opens the button's context menu. When a date is picked, the selection handler stores it
 * in SelectedDateTime, writes it to tblSelectedDate, closes ctmCalendar and raises the bubbling
 * Tap event with this control as its source. SelectedDateTime keeps its default value until the
 * first pick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for CalendarUC.xaml
    /// </summary>
    public partial class CalendarUC : UserControl
    {
        public CalendarUC()
        {
            InitializeComponent();
        }
        public DateTime SelectedDateTime { get; set; }
        public static readonly RoutedEvent TapEvent =
        EventManager.RegisterRoutedEvent(
        "Tap",
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(CalendarUC));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            var calendar = sender as Calendar;
            // A deselected date (Ctrl+click) leaves the shown date as it was.
            if (calendar.SelectedDate == null)
                return;
            SelectedDateTime = calendar.SelectedDate.Value;
            // MM and dd are zero-padded to two digits, and the / is replaced by the current
            // culture's date separator.
            tblSelectedDate.Text = SelectedDateTime.ToString("MM/dd/yyyy");
            ctmCalendar.IsOpen = false;
            RaiseEvent(new RoutedEventArgs(TapEvent,this));
        }

        private void btnCalendar_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }
    }
}
