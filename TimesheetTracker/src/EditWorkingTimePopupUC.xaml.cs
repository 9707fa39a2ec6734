/*
 * Edits one working shift's open and close times through two 12-hour pickers, and reports the
 * result to ancestors through the bubbling Edit routed event. LoadWorkingShift converts 24-hour
 * TimeSpans into hour, minute, second and AM/PM values. Save converts them back into seconds since
 * midnight in WorkingShift, copies the shift number from CurrentWorkingShift, and raises Edit only
 * after CheckInput accepts the times against the neighbouring shifts in CurrentWorkingTime. Remove
 * marks the shift as unset by writing -1 to both times. CurrentWorkingShift and CurrentWorkingTime
 * must be set before Save, since both are read there.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static RalreLor.EntityEnum;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for EditWorkingTimePopupUC.xaml
    /// </summary>
    public partial class EditWorkingTimePopupUC : UserControl
    {
        /// <summary>
        /// Registered as bubbling, so any ancestor element can handle Edit without a direct
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent EditEvent =
        EventManager.RegisterRoutedEvent("Edit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditWorkingTimePopupUC));

        public RalreLor.WorkingTime CurrentWorkingTime { get; set; }
        public RalreLor.WorkingShiftItem CurrentWorkingShift { get; set; }
        /// <summary>
        /// Holds the edited result. It is created on the first save or remove and then reused, so
        /// later edits overwrite the same object.
        /// </summary>
        public RalreLor.WorkingShiftItem WorkingShift { get; set; }
        
        public event RoutedEventHandler Edit
        {
            add { AddHandler(EditEvent, value); }
            remove { RemoveHandler(EditEvent, value); }
        }

        /// <summary>
        /// The pickers are built on the first LoadWorkingShift and kept for later loads, so their
        /// grids are added to grdWorkingTime only once.
        /// </summary>
        private WorkingTime OpenTime { get; set; }
        private WorkingTime CloseTime { get; set; }
        public EditWorkingTimePopupUC()
        {
            InitializeComponent();
        }

        public async void LoadWorkingShift(TimeSpan _openTime, TimeSpan _closeTime)
        {
            if (OpenTime == null)
            {
                OpenTime = new WorkingTime("open_time", (int)WorkingTimeController.OpenTime);
                grdWorkingTime.Children.Add(OpenTime.MainGrid);

                CloseTime = new WorkingTime("close_time", (int)WorkingTimeController.CloseTime);
                grdWorkingTime.Children.Add(CloseTime.MainGrid);
            }

            // Converts 24-hour time to 12-hour time. Hours 13 to 23 become 1 to 11 PM, 12 stays 12
            // PM, 0 becomes 12 AM, and 1 to 11 stay AM. For example, 13:45:10 loads as 1:45:10 PM
            // and 00:30:00 loads as 12:30:00 AM.
            if (_openTime.Hours >= 12)
            {
                OpenTime.IsAMSelected = false;
                if (_openTime.Hours > 12)
                {
                    OpenTime.HourWorkingTime.TimeValue = _openTime.Hours - 12;
                }
                else
                {
                    OpenTime.HourWorkingTime.TimeValue = 12;
                }
            }
            else
            {
                OpenTime.IsAMSelected = true;
                OpenTime.HourWorkingTime.TimeValue = _openTime.Hours == 0 ? 12 : _openTime.Hours;
            }

            OpenTime.MinuteWorkingTime.TimeValue = _openTime.Minutes;
            OpenTime.SecondWorkingTime.TimeValue = _openTime.Seconds;

            // Same conversion as for the open time.
            if (_closeTime.Hours >= 12)
            {
                CloseTime.IsAMSelected = false;
                if (_closeTime.Hours > 12)
                {
                    CloseTime.HourWorkingTime.TimeValue = _closeTime.Hours - 12;
                }
                else
                {
                    CloseTime.HourWorkingTime.TimeValue = 12;
                }
            }
            else
            {
                CloseTime.IsAMSelected = true;
                CloseTime.HourWorkingTime.TimeValue = _closeTime.Hours == 0 ? 12 : _closeTime.Hours;
            }

            CloseTime.MinuteWorkingTime.TimeValue = _closeTime.Minutes;
            CloseTime.SecondWorkingTime.TimeValue = _closeTime.Seconds;

            await Task.Delay(0);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            tblNotifications.Text = string.Empty;
            grdEditWorkingTime.Visibility = Visibility.Collapsed;
        }

        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (WorkingShift == null)
            {
                WorkingShift = new RalreLor.WorkingShiftItem();
            }

            // The % 12 handles the 12 o'clock case: 12 AM gives 0, 12 PM gives 0 + 12 = 12, and 1
            // PM gives 13. The result is seconds since midnight, so 1:30:15 PM is 13*3600 + 30*60
            // + 15 = 48615.
            int openHour = OpenTime.HourWorkingTime.TimeValue % 12;
            if (!OpenTime.IsAMSelected)
            {
                openHour += 12;
            }
            WorkingShift.OpenTime = (openHour * 60 * 60) + (OpenTime.MinuteWorkingTime.TimeValue * 60) + OpenTime.SecondWorkingTime.TimeValue;

            int closeHour = CloseTime.HourWorkingTime.TimeValue % 12;
            if (!CloseTime.IsAMSelected)
            {
                closeHour += 12;
            }
            WorkingShift.CloseTime = (closeHour * 60 * 60) + (CloseTime.MinuteWorkingTime.TimeValue * 60) + CloseTime.SecondWorkingTime.TimeValue;

            // Keeps the shift number of the shift being edited, which CheckInput uses to find its
            // neighbours.
            WorkingShift.WorkingShift = CurrentWorkingShift.WorkingShift;

            if (await CheckInput(CurrentWorkingTime, WorkingShift))
            {
                RaiseEvent(new RoutedEventArgs(EditEvent, this));
                btnClose_Click(null, null);
            }
        }

        /// <summary>
        /// The shifts map to WorkingShiftItem1 to 4 in the order morning, afternoon, night, other,
        /// and an OpenTime of -1 marks an unset shift. The switch picks the closest set shift
        /// before and after the edited one. For example, editing the afternoon shift with item 3
        /// unset and item 4 set compares against item 1 before and item 4 after.
        /// </summary>
        private async Task<bool> CheckInput(RalreLor.WorkingTime _workingTime, RalreLor.WorkingShiftItem _workingShift)
        {
            RalreLor.WorkingShiftItem previousWorkingShift = null;
            RalreLor.WorkingShiftItem nextWorkingShift = null;
            // A shift number that matches no case leaves both neighbours null, so only the
            // close-after-open rule applies.
            switch (_workingShift.WorkingShift)
            {
                case (int)WorkingShiftController.MorningShift:
                    if (_workingTime.WorkingShiftItem2.OpenTime > -1)
                        nextWorkingShift = _workingTime.WorkingShiftItem2;
                    else if (_workingTime.WorkingShiftItem3.OpenTime > -1)
                        nextWorkingShift = _workingTime.WorkingShiftItem3;
                    else if (_workingTime.WorkingShiftItem4.OpenTime > -1)
                        nextWorkingShift = _workingTime.WorkingShiftItem4;
                    break;
                case (int)WorkingShiftController.AfternoonShift:
                    if (_workingTime.WorkingShiftItem1.OpenTime > -1)
                        previousWorkingShift = _workingTime.WorkingShiftItem1;

                    if (_workingTime.WorkingShiftItem3.OpenTime > -1)
                        nextWorkingShift = _workingTime.WorkingShiftItem3;
                    else if (_workingTime.WorkingShiftItem4.OpenTime > -1)
                        nextWorkingShift = _workingTime.WorkingShiftItem4;
                    break;
                case (int)WorkingShiftController.NightShift:
                    if (_workingTime.WorkingShiftItem4.OpenTime > -1)
                        nextWorkingShift = _workingTime.WorkingShiftItem4;

                    if (_workingTime.WorkingShiftItem2.OpenTime > -1)
                        previousWorkingShift = _workingTime.WorkingShiftItem2;
                    else if (_workingTime.WorkingShiftItem1.OpenTime > -1)
                        previousWorkingShift = _workingTime.WorkingShiftItem1;
                    break;
                case (int)WorkingShiftController.OtherShift:
                    if (_workingTime.WorkingShiftItem3.OpenTime > -1)
                        previousWorkingShift = _workingTime.WorkingShiftItem3;
                    else if (_workingTime.WorkingShiftItem2.OpenTime > -1)
                        previousWorkingShift = _workingTime.WorkingShiftItem2;
                    else if (_workingTime.WorkingShiftItem1.OpenTime > -1)
                        previousWorkingShift = _workingTime.WorkingShiftItem1;
                    break;
            }

            // Times must strictly increase within the shift and across shifts: close after open,
            // open after the previous shift's close, and close before the next shift's open.
            // Touching times, such as one shift closing at 12:00:00 and the next opening at
            // 12:00:00, are therefore rejected. Each failure leaves its message in
            // tblNotifications and returns false.
            if (WorkingShift.CloseTime <= WorkingShift.OpenTime)
            {
                tblNotifications.Text = FindResource(SystemObject.close_time_must_be_greater_than_open_time.ToString()).ToString();
                return false;
            }

            if (previousWorkingShift != null && WorkingShift.OpenTime <= previousWorkingShift.CloseTime)
            {
                tblNotifications.Text = FindResource(SystemObject.the_time_of_this_shift_must_be_different_to_the_time_if_other_shift.ToString()).ToString();
                return false;
            }

            if (nextWorkingShift != null && WorkingShift.CloseTime >= nextWorkingShift.OpenTime)
            {
                tblNotifications.Text = FindResource(SystemObject.the_time_of_this_shift_must_be_different_to_the_time_if_other_shift.ToString()).ToString();
                return false;
            }

            await Task.Delay(0);
            return true;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (WorkingShift == null)
            {
                WorkingShift = new RalreLor.WorkingShiftItem();
            }
            // Setting both times to -1 marks the shift as unset, the same marker CheckInput uses
            // to skip empty neighbours. No validation runs before Edit is raised.
            WorkingShift.OpenTime = WorkingShift.CloseTime = -1;
            RaiseEvent(new RoutedEventArgs(EditEvent));
            btnClose_Click(null, null);
        }
    }
}
