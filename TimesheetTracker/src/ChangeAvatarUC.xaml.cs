/*
 * Turns a click on btnChangeAvatar into this control's own bubbling Tap event. A containing
 * element can then handle a single Tap from this control instead of the inner button's Click.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for ChangeAvatarUC.xaml
    /// </summary>
    public partial class ChangeAvatarUC : UserControl
    {
        public ChangeAvatarUC()
        {
            InitializeComponent();
        }

        public static readonly RoutedEvent TapEvent =
            EventManager.RegisterRoutedEvent(
                "Tap",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(ChangeAvatarUC));

        // Provide CLR accessors for the event
        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        private void btnChangeAvatar_Click(object sender, RoutedEventArgs e)
        {
            // Passing this as the source lets a handler find out from e.Source which control
            // raised Tap.
            RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }
    }
}
