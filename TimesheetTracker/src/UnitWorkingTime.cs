/*
 * Builds a small WPF box for one working-time number, placed in a given column of a parent grid.
 * The box is a grid holding an up button, a digit-only text box bound to TimeValue, and a down
 * button. Typed text flows back into TimeValue through a TextChanged handler, and TimeValue's
 * change notice flows out to the text box through a one-way binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text.RegularExpressions;

namespace TimesheetTracker
{
    public class UnitWorkingTime : PropertyChangedBase
    {
        /// <summary>
        /// Matches any run of non-digit characters; a match means the typed text is refused.
        /// </summary>
        Regex regex = new Regex("[^0-9]+");

        public UnitWorkingTime() { }

        /// <summary>
        /// Column must be set before UnitTimeGrid, because the grid setter reads Column when it
        /// places the grid. TimeValue is set first so the binding shows it at once. The
        /// parameterless constructor leaves the grid and both buttons null.
        /// </summary>
        public UnitWorkingTime(int _column, int _timeValue)
        {
            TimeValue = _timeValue;
            Column = _column;
            UnitTimeGrid = new Grid();
        }

        int Column { get; set; }
        
        int _TimeValue;
        public int TimeValue
        {
            get { return _TimeValue; }
            set
            {
                // The equality check stops the text box and TimeValue from re-notifying each other
                // once they agree.
                if (_TimeValue != value)
                {
                    _TimeValue = value;
                    OnPropertyChanged("TimeValue");
                }
            }
        }

        public Button IncreaseButton { get; set; }
        public Button DecreaseButton { get; set; }

        Grid _UnitTimeGrid;
        public Grid UnitTimeGrid
        {
            get { return _UnitTimeGrid; }
            set
            {
                // The whole layout is built inside the setter, so each new grid assigned is laid
                // out again with a fresh text box and buttons.
                if (_UnitTimeGrid != value)
                {
                    _UnitTimeGrid = value;
                    _UnitTimeGrid.Width = 60;
                    _UnitTimeGrid.Height = 100;
                    _UnitTimeGrid.Margin = new Thickness(10, 0, 10, 0);
                    // With a fixed height of 100 and two 30-pixel rows, the star middle row that
                    // holds the text box gets 40 pixels.
                    _UnitTimeGrid.RowDefinitions.Add(
                        new RowDefinition() { Height = new GridLength(30) });
                    _UnitTimeGrid.RowDefinitions.Add(
                        new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    _UnitTimeGrid.RowDefinitions.Add(
                        new RowDefinition() { Height = new GridLength(30) });

                    Grid.SetColumn(_UnitTimeGrid, Column);
                    // FindResource throws if "borderStyle9" is missing, while the Resources
                    // indexer used below just yields a null style.
                    Border border = new Border() { Style = Application.Current.FindResource("borderStyle9") as Style };
                    Grid.SetRowSpan(border, 3);
                    _UnitTimeGrid.Children.Add(border);

                    // No row is set, so this button sits in row 0; no click handler is attached
                    // here.
                    IncreaseButton = new Button() { Style = Application.Current.Resources["buttonStyle16"] as Style };
                    _UnitTimeGrid.Children.Add(IncreaseButton);

                    // MaxLength 2 keeps typed values within 0 to 99.
                    TextBox timeValueTextBox = new TextBox()
                    {
                        Style = Application.Current.Resources["textBoxStyle1"] as Style,
                        MaxLength = 2
                    };
                    Grid.SetRow(timeValueTextBox, 1);
                    //SetBinding
                    var timeValueBinding = new Binding
                    {
                        Source = this,
                        Path = new PropertyPath("TimeValue"),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    timeValueTextBox.SetBinding(TextBox.TextProperty, timeValueBinding);

                    //Add an eventHandler
                    timeValueTextBox.TextChanged += (sender, e) =>
                    {
                        int  time = 0;
                        // Empty text fails TryParse and leaves time at 0, so clearing the box sets
                        // TimeValue to 0.
                        int.TryParse(timeValueTextBox.Text, out time);
                        TimeValue = time;
                    };

                    // PreviewTextInput runs before the text changes; setting Handled to true drops
                    // a key such as "a", while "5" passes.
                    timeValueTextBox.PreviewTextInput += (sender, e) =>
                    {
                        //prevent user from entering non-digit
                        e.Handled = regex.IsMatch(e.Text);
                    };

                    _UnitTimeGrid.Children.Add(timeValueTextBox);

                    DecreaseButton = new Button() { Style = Application.Current.Resources["buttonStyle17"] as Style };
                    Grid.SetRow(DecreaseButton, 2);
                    _UnitTimeGrid.Children.Add(DecreaseButton);
                }
            }
        }

    }
}
