/*
 * Shows the current barcode encoding on a button whose context menu lists every entry in
 * App.BarcodeTypes. The menu items are built on the first open. Picking one stores its Type in
 * App.BarcodeType, updates the button label and raises the bubbling Tap event.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TimesheetTracker
{
    public partial class EncodingUC : UserControl
    {
        public static readonly RoutedEvent TapEvent =
           EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EncodingUC));

        public event RoutedEventHandler Tap
        {
            add { this.AddHandler(TapEvent, value); }
            remove { this.RemoveHandler(TapEvent, value); }
        }

        public EncodingUC()
        {
            InitializeComponent();
            // The label is the Encode text of the App.BarcodeTypes entry whose Type equals
            // App.BarcodeType.
            btnEncoding.Content = App.BarcodeTypes.Find(x => x.Type == App.BarcodeType).Encode;
        }

        /// <summary>
        /// Set on the first open, so the menu buttons are added to stpEncoding only once and later
        /// opens do not duplicate them.
        /// </summary>
        private bool IsCreated
        {
            get; set;
        }

        private async void btnEncoding_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            button.ContextMenu.IsOpen = true;
            if (!IsCreated)
            {
                IsCreated = true;
                ContextMenu contextMenu = button.ContextMenu;
                ControlTemplate controlTemplate = contextMenu.Template;
                // stpEncoding lives inside the context menu's template, so it must be found
                // through the template with the menu as its templated parent.
                StackPanel stpEncoding = (StackPanel)controlTemplate.FindName("stpEncoding", contextMenu);

                App.BarcodeTypes.ForEach((encoding) =>
                {
                    Button btn = new Button()
                    {
                        Content = new TextBlock()
                        {
                            Text = encoding.Encode,
                            Style = this.FindResource("textBlockStyle8") as Style,
                            Margin = new Thickness(30, 10, 30, 10),
                        },
                        Style = this.FindResource("buttonStyle13") as Style,
                        DataContext = encoding,
                    };
                    btn.Click += EncodingItem_Click;
                    stpEncoding.Children.Add(btn);
                });

            }
            await Task.Delay(0);
        }

        private void btnEncoding_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click opens the same menu through the left-click handler.
            btnEncoding_Click(sender, null);
        }

        private async void EncodingItem_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            Encoding encoding = button.DataContext as Encoding;
            btnEncoding.Content = encoding.Encode;
            btnEncoding.ContextMenu.IsOpen = false;

            // App.BarcodeType is a shared setting, so the new choice applies outside this control
            // too. Tap is raised afterwards to tell listeners that it changed.
            App.BarcodeType = encoding.Type;

            RaiseEvent(new RoutedEventArgs(TapEvent, this));

            await Task.Delay(0);
        }

    }
}
