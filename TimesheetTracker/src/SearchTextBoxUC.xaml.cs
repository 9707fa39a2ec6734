/*
 * A search box control that raises a bubbling Tap routed event with the trimmed text when its
 * button is clicked or Return is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    public partial class SearchTextBoxUC : UserControl
    {
        public string Keyword { get; set; }

        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(SearchIconUC));

        public event RoutedEventHandler Tap
        {
            add { this.AddHandler(TapEvent, value); }
            remove { this.RemoveHandler(TapEvent, value); }
        }

        public SearchTextBoxUC()
        {
            InitializeComponent();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The trimmed text is stored in Keyword before the event is raised, so handlers can
            // read it from the control.
            this.RaiseEvent(new RoutedEventArgs(TapEvent, Keyword = this.txbSearch.Text.Trim()));
        }

        private void txbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // Return reuses the click path with null arguments, which the click handler never
                // reads.
                this.btnSearch_Click(null, null);
            }

        }
    }
}
