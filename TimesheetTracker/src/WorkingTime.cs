/*
 * Builds one labelled time-picker row in code, made of a title, hour, minute and second spinners,
 * and an AM/PM pair. All of these are created when a grid is assigned to MainGrid. The spinners
 * start at the current 12-hour clock time, and their buttons step within fixed bounds without
 * wrapping. IsAMSelected holds the AM/PM choice and raises PropertyChanged when it changes, and
 * the two AM/PM buttons use this object as their DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TimesheetTracker
{
    public class WorkingTime : PropertyChangedBase
    {
        /// <summary>
        /// Resource key of the row's title. It must be set before MainGrid, because the setter
        /// attaches the title with it through SetResourceReference.
        /// </summary>
        string TitleKey { get; set; }
        bool _IsAMSelected;
        Grid _MainGrid;

        /// <summary>
        /// The parameterless constructor leaves MainGrid and the three spinners null.
        /// </summary>
        public WorkingTime() { }

        public WorkingTime(string _titleKey, int _row)
        {
            // Order matters here: TitleKey is read inside the MainGrid setter, so it is assigned
            // first.
            TitleKey = _titleKey;
            // Times before noon start with AM selected, e.g. 11:59 gives true and 12:00 gives
            // false.
            IsAMSelected = DateTime.Now.Hour < 12;
            MainGrid = new Grid();
            // The row index is applied after the setter has built the content. The setter itself
            // fixes the column at 1.
            Grid.SetRow(MainGrid, _row);
        }

        public UnitWorkingTime HourWorkingTime { get; set; }
        public UnitWorkingTime MinuteWorkingTime { get; set; }
        public UnitWorkingTime SecondWorkingTime { get; set; }

        public bool IsAMSelected { get { return _IsAMSelected; } set { if (_IsAMSelected != value) { _IsAMSelected = value; OnPropertyChanged("IsAMSelected"); } } }

        public Grid MainGrid
        {
            get { return _MainGrid; }
            set
            {
                // The body runs only for a different grid, so assigning the same grid again adds
                // nothing. Each newly assigned grid receives its own columns and children.
                if (_MainGrid != value)
                {
                    _MainGrid = value;
                    Grid.SetColumn(_MainGrid, 1);
                    _MainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                    // Creates the columns
                    _MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    _MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    _MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    _MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    _MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    // Creates the title
                    TextBlock TitleTextBlock = new TextBlock()
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Margin = new Thickness(0, 0, 20, 0),
                        FontFamily = new FontFamily("Arial"),
                        Foreground = Application.Current.FindResource("grey424242") as SolidColorBrush,
                        FontSize = 16,
                    };
                    // SetResourceReference keeps the title in step with the resource, so replacing
                    // that resource updates the text.
                    TitleTextBlock.SetResourceReference(TextBlock.TextProperty, TitleKey);
                    _MainGrid.Children.Add(TitleTextBlock);

                    // Creates the hour
                    DateTime _DateTimeNow = DateTime.Now;
                    // hh is the 12-hour form, so 15:05 gives 3 and midnight gives 12, matching the
                    // 1 to 12 range the hour buttons keep.
                    HourWorkingTime = new UnitWorkingTime(1, Int32.Parse(_DateTimeNow.ToString("hh")));
                    _MainGrid.Children.Add(HourWorkingTime.UnitTimeGrid);
                    HourWorkingTime.IncreaseButton.Click += (sender, e) =>
                    {
                        // Hours stop at 12 and 1 instead of wrapping. The minute and second
                        // buttons below stop at 59 and 0 in the same way.
                        if (HourWorkingTime.TimeValue < 12)
                        {
                            HourWorkingTime.TimeValue += 1;
                        }
                    };
                    HourWorkingTime.DecreaseButton.Click += (sender, e) =>
                    {
                        if (HourWorkingTime.TimeValue > 1)
                        {
                            HourWorkingTime.TimeValue -= 1;
                        }
                    };

                    // Creates the minute
                    MinuteWorkingTime = new UnitWorkingTime(2, _DateTimeNow.Minute);
                    _MainGrid.Children.Add(MinuteWorkingTime.UnitTimeGrid);
                    MinuteWorkingTime.IncreaseButton.Click += (sender, e) =>
                    {
                        if (MinuteWorkingTime.TimeValue < 59)
                        {
                            MinuteWorkingTime.TimeValue += 1;
                        }
                    };
                    MinuteWorkingTime.DecreaseButton.Click += (sender, e) =>
                    {
                        if (MinuteWorkingTime.TimeValue > 0)
                        {
                            MinuteWorkingTime.TimeValue -= 1;
                        }
                    };

                    // Creates the second
                    SecondWorkingTime = new UnitWorkingTime(3, _DateTimeNow.Second);
                    _MainGrid.Children.Add(SecondWorkingTime.UnitTimeGrid);
                    SecondWorkingTime.IncreaseButton.Click += (sender, e) =>
                    {
                        if (SecondWorkingTime.TimeValue < 59)
                        {
                            SecondWorkingTime.TimeValue += 1;
                        }
                    };
                    SecondWorkingTime.DecreaseButton.Click += (sender, e) =>
                    {
                        if (SecondWorkingTime.TimeValue > 0)
                        {
                            SecondWorkingTime.TimeValue -= 1;
                        }
                    };

                    // Creates the AM/PM grid
                    Grid AMPMGrid = new Grid();
                    // Two equal rows stack AM above PM.
                    AMPMGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    AMPMGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    _MainGrid.Children.Add(AMPMGrid);
                    Grid.SetColumn(AMPMGrid, 4);

                    // Creates the AM radio button
                    Button AMRadioButton = new Button()
                    {
                        Style = Application.Current.Resources["radioButtonStyle1"] as Style,
                        DataContext = this
                    };
                    // Bindings in both button styles resolve against this object through its
                    // DataContext. An AM click sets IsAMSelected to true, and a PM click sets it
                    // to false.
                    AMRadioButton.Click += (sender, e) =>
                    {
                        if (!IsAMSelected)
                        {
                            IsAMSelected = true;
                        }
                    };
                    AMPMGrid.Children.Add(AMRadioButton);

                    // Creates the PM radio button
                    Button PMRadioButton = new Button()
                    {
                        Style = Application.Current.Resources["radioButtonStyle2"] as Style,
                        DataContext = this
                    };
                    Grid.SetRow(PMRadioButton, 1);
                    PMRadioButton.Click += (sender, e) =>
                    {
                        if (IsAMSelected)
                        {
                            IsAMSelected = false;
                        }
                    };
                    AMPMGrid.Children.Add(PMRadioButton);
                }
            }
        }
    }
}
