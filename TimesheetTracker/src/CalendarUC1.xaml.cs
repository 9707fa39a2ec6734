/*
 * Shows a date picked from a Calendar and announces it through the bubbling Tap event. It starts
 * at the current local date and time and raises Tap on load, so listeners get a value before any
 * pick. Each pick keeps the sending Calendar in Calendar, updates SelectedDateTime and
 * tblSelectedDate, closes ctmCalendar and raises Tap again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for CalendarUC1.xaml
    /// </summary>
    public partial class CalendarUC1 : UserControl
    {
        public CalendarUC1()
        {
            InitializeComponent();
            // DateTime.Now also carries the time of day, but only the date part is shown in the
            // text below.
            SelectedDateTime = DateTime.Now;
            tblSelectedDate.Text = SelectedDateTime.ToString("MM/dd/yyyy");
        }

        // Expose the Tap event
        public static readonly RoutedEvent TapEvent =
            EventManager.RegisterRoutedEvent(
                "Tap",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(CalendarUC1));

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        private void CalendarUC1_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, so listeners may
            // get Tap more than once for the same date.
            RaiseEvent(new RoutedEventArgs(TapEvent,this));
        }

        private void btnCalendar_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }        

        /// <summary>
        /// Null until the first pick; after that it holds the Calendar that raised the last
        /// selection.
        /// </summary>
        public Calendar Calendar { get; set; }
        public DateTime SelectedDateTime { get; set; }
        private void calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            var calendar = sender as Calendar;
            // A deselected date (Ctrl+click) leaves the shown date as it was.
            if (calendar.SelectedDate == null)
                return;
            Calendar = calendar;
            SelectedDateTime = calendar.SelectedDate.Value;
            tblSelectedDate.Text = SelectedDateTime.ToString("MM/dd/yyyy");
            ctmCalendar.IsOpen = false;
            RaiseEvent(new RoutedEventArgs(TapEvent,this));
        }
    }
}
