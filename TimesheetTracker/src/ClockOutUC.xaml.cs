/*
 * Lets a user close an open clock record: it reads a clock-out time from the picker, checks it
 * against the record's clock-in time, and passes both to the static ClockOut. ClockOut saves the
 * check-out with an hourly rate. It then finds the user's working shifts for that weekday that
 * overlap the clock-in to clock-out span, and stores one working-time row per shift with late or
 * early warnings. When the same shift holds more than one row that day, it relabels those
 * warnings. The host hears the outcome through clockOutDelegate: true with the clock after a save,
 * false with null on cancel.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    public partial class ClockOutUC : UserControl
    {
        /// <summary>
        /// Signature for the host's callback: the bool tells whether a clock-out was saved, and the
        /// clock is the updated record, or null when cancelled.
        /// </summary>
        public delegate void ClockOutDelegate(bool _result, RalreLor.Clock _clock);

        public RalreLor.Clock Clock
        {
            get; set;
        }

        public ClockOutUC()
        {
            InitializeComponent();

            // In the constructor the property has not been set yet, so this builds the clock-out
            // time picker and puts its MainGrid inside grdClockOut.
            if (ClockOutTime == null)
            {
                ClockOutTime = new WorkingTime("clock_out", 0);
                grdClockOut.Children.Add(ClockOutTime.MainGrid);
            }

        }
        public event ClockOutDelegate clockOutDelegate;
        private WorkingTime ClockOutTime
        {
            get; set;
        }

        /// <summary>
        /// These database helpers are static, so every instance and the static ClockOut share them.
        /// </summary>
        static TST_ConnectDB.User user = new TST_ConnectDB.User();
        static TST_ConnectDB.Clock clock = new TST_ConnectDB.Clock();
        static TST_ConnectDB.WorkingTime workingTime = new TST_ConnectDB.WorkingTime();
        static TST_ConnectDB.CheckWarning checkWarning = new TST_ConnectDB.CheckWarning();
        static TST_ConnectDB.CheckWorkingTime checkWorkingTime = new TST_ConnectDB.CheckWorkingTime();

        private void BtnClockOut_Click(object sender, RoutedEventArgs e)
        {
            if (Clock != null)
            {
                // CheckInDate is stored as a Unix timestamp. Only its calendar day is used as the
                // base for the picked time.
                DateTime clockInDate = App.ConvertFromUnixTimestamp(Clock.CheckInDate);
                DateTime clockInDay = clockInDate.Date;

                //Convert to 24H System
                int hour = ClockOutTime.HourWorkingTime.TimeValue % 12;
                // The picker's hour is taken modulo 12 before PM adds 12. So 12 PM gives 0 + 12 =
                // 12, 12 AM gives 0, and 3 PM gives 15.
                if (!ClockOutTime.IsAMSelected)
                {
                    hour += 12;
                }

                // Seconds since midnight. For example, 15:45:30 gives 15*3600 + 45*60 + 30 =
                // 56730.
                double valueTimeCheckOut = hour * 3600 + ClockOutTime.MinuteWorkingTime.TimeValue * 60 + ClockOutTime.SecondWorkingTime.TimeValue;
                DateTime clockOutDate = clockInDay.AddSeconds(valueTimeCheckOut);
                // A time before the clock-in's, on a next day that has come, ends a shift past midnight.
                if (clockOutDate.CompareTo(clockInDate) < 0 && clockOutDate.AddDays(1).CompareTo(DateTime.Now) <= 0)
                {
                    clockOutDate = clockOutDate.AddDays(1);
                }
                //Nếu check Out nhỏ hơn hoặc bằng check In thì báo lỗi
                if (clockOutDate.CompareTo(clockInDate) <= 0)
                {
                    // The message text comes from the resource dictionary by key. The method stops
                    // here, so nothing is saved and the delegate is not raised.
                    tblNotifications.Text = this.FindResource("clock_out_time_must_be_greater_than_clock_in_time").ToString();
                    return;
                }

                // The host is told only on a successful save. If the user row is missing, ClockOut
                // returns false and the control shows no message.
                if (ClockOut(Clock, clockOutDate) && clockOutDelegate != null)
                {
                    this.clockOutDelegate(true, Clock);
                }
            }
        }

        /// <summary>
        /// Closes the clock at clockOutDate (rate, overtime flag, duration), then stores the working
        /// shifts it overlaps with the late/early warnings. False when the employee is not found.
        /// </summary>
        internal static bool ClockOut(RalreLor.Clock Clock, DateTime clockOutDate)
        {
            if (Clock != null)
            {
                // Both times are turned into seconds since midnight, the same unit as the shift
                // OpenTime and CloseTime columns that they are compared with below.
                DateTime clockInDate = App.ConvertFromUnixTimestamp(Clock.CheckInDate);
                double valueClockInTime = clockInDate.Hour * 3600 + clockInDate.Minute * 60 + clockInDate.Second;
                double valueTimeCheckOut = clockOutDate.Hour * 3600 + clockOutDate.Minute * 60 + clockOutDate.Second;

                // The filter is built by putting Clock.UserID into the SQL text.
                string where = string.Format("where u.[UserID] = '{0}'", Clock.UserID);
                DataTable dtbUser = user.GetData(where, App.ConnectDB);
                if (dtbUser != null && dtbUser.Rows.Count > 0)
                {
                    Clock.CheckOutDate = App.ConvertToUnixTimestamp(clockOutDate);
                    // The rate comes from the user's OvertimeRate column when
                    // App.CheckInWithOvertime is set, and from HrsRate otherwise. double.Parse
                    // throws if the column text is not numeric.
                    Clock.HrsRate = App.CheckInWithOvertime ? double.Parse(dtbUser.Rows[0]["OvertimeRate"].ToString()) : double.Parse(dtbUser.Rows[0]["HrsRate"].ToString());
                    Clock.IsOvertime = App.CheckInWithOvertime;
                    // The check-out is written before any shift rows. If a later step throws, the
                    // clock stays closed without its working-time rows.
                    clock.CheckOut(Clock, App.ConnectDB);

                    // bool.Parse accepts only "True" or "False" text, in any case.
                    bool useDefaultWorkingTime = bool.Parse(dtbUser.Rows[0]["UseDefaultWorkingTime"].ToString());

                    DataTable dtbWokingTime = null;

                    // Shift rows with UserID -1 serve as the shared schedule. Otherwise the user's
                    // own rows are read. The weekday comes from clockOutDate.
                    if (useDefaultWorkingTime)
                    {
                        // A shift matches when it closes after the clock-in second and opens
                        // before the clock-out second, so only overlapping shifts are returned.
                        // Zero open or close times are excluded.
                        dtbWokingTime = workingTime.GetDatas(string.Format("where wt.[UserID] = -1 and wt.[WeekDay] = '{0}' and wt.[IsWorking] = 'True' and (wt.[CloseTime] > {1} and wt.[CloseTime] > 0) and (wt.[OpenTime] < {2} and wt.[OpenTime] > 0)", clockOutDate.DayOfWeek, valueClockInTime, valueTimeCheckOut), App.ConnectDB);

                    }
                    else
                    {
                        dtbWokingTime = workingTime.GetDatas(string.Format("where wt.[UserID] = {0} and wt.[WeekDay] = '{1}' and wt.[IsWorking] = 'True' and (wt.[CloseTime] > {2} and wt.[CloseTime] > 0) and (wt.[OpenTime] < {3} and  wt.[OpenTime] > 0)", Clock.UserID, clockOutDate.DayOfWeek, valueClockInTime, valueTimeCheckOut), App.ConnectDB);

                    }

                    if (dtbWokingTime != null && dtbWokingTime.Rows.Count > 0)
                    {
                        foreach (DataRow workingRow in dtbWokingTime.Rows)
                        {
                            RalreLor.CheckWorkingTime item = new RalreLor.CheckWorkingTime()
                            {
                                CheckID = Clock.CheckID,
                                WorkingShift = int.Parse(workingRow["WorkingShift"].ToString()),
                                OpenTime = double.Parse(workingRow["OpenTime"].ToString()),
                                CloseTime = double.Parse(workingRow["CloseTime"].ToString()),
                            };

                            //Tính toán giá trị vào trễ (đi muộn), về sớm
                            double goLateTime = 0;//Đi muộn
                            double workStartTime = 0;

                            // Example: a shift from 28800 (08:00) to 61200 (17:00). A clock-in at
                            // 30600 (08:30) starts the work at 30600 and counts 1800 seconds late.
                            if (valueClockInTime <= item.OpenTime)
                            {
                                workStartTime = item.OpenTime;
                            }
                            else
                            {
                                workStartTime = valueClockInTime;
                                goLateTime = valueClockInTime - item.OpenTime;
                            }

                            double goLeaveEarlyTime = 0;//Về sớm
                            double workEndTime = 0;
                            // Continuing the example, a clock-out at 57600 (16:00) ends the work
                            // at 57600 with 3600 seconds early. The duration is 57600 - 30600 =
                            // 27000 seconds.
                            if (valueTimeCheckOut >= item.CloseTime)
                            {
                                workEndTime = item.CloseTime;
                            }
                            else
                            {
                                workEndTime = valueTimeCheckOut;
                                goLeaveEarlyTime = item.CloseTime - valueTimeCheckOut;
                            }

                            item.Duration = workEndTime - workStartTime;

                            checkWorkingTime.Insert(item, App.ConnectDB);
                            //Nếu như đi muộn hoặc về sớm thì mới thêm warning
                            if (goLateTime > 0 || goLeaveEarlyTime > 0)
                            {
                                // The highest CheckWorkingTimeID is taken as the ID of the row
                                // just inserted, so the warnings can point to it.
                                int checkWorkingTimeID = checkWorkingTime.GetMaxCheckWorkingTimeID("", App.ConnectDB);
                                if (goLateTime > 0)
                                {
                                    // The warning value is the number of seconds late as text. It
                                    // is stamped with the current time, not the clock-out time,
                                    // and starts with no action (ActionDate -1, IsViolation
                                    // false).
                                    checkWarning.Insert(new RalreLor.CheckWarning()
                                    {
                                        CheckWorkingTimeID = checkWorkingTimeID,
                                        Warning = "come_in_late",
                                        Value = goLateTime.ToString(),
                                        Note = "",
                                        ViolationDate = App.ConvertToUnixTimestamp(DateTime.Now),
                                        Action = "",
                                        ActionDate = -1,
                                        IsViolation = false,
                                    }, App.ConnectDB);
                                }
                                if (goLeaveEarlyTime > 0)
                                {
                                    checkWarning.Insert(new RalreLor.CheckWarning()
                                    {
                                        CheckWorkingTimeID = checkWorkingTimeID,
                                        Warning = "leave_early",
                                        Value = goLeaveEarlyTime.ToString(),
                                        Note = "",
                                        ViolationDate = App.ConvertToUnixTimestamp(DateTime.Now),
                                        Action = "",
                                        ActionDate = -1,
                                        IsViolation = false,
                                    }, App.ConnectDB);
                                }

                                //Kiểm tra túc trực:
                                DataTable dtbCheckInOut = checkWorkingTime.GetDatas(clockOutDate, Clock.UserID, item.WorkingShift, App.ConnectDB);
                                // More than one row for this user, shift and clock-out day means
                                // the shift was clocked several times. Only the first two rows, in
                                // the order GetDatas returns them, are relabelled.
                                if (dtbCheckInOut != null && dtbCheckInOut.Rows.Count > 1)
                                {
                                    //Lấy cái đầu tiên (cái trễ)
                                    DataTable dtbWarnings = checkWarning.GetDatas(int.Parse(dtbCheckInOut.Rows[0]["CheckWorkingTimeID"].ToString()), "", App.ConnectDB);

                                    if (dtbWarnings != null && dtbWarnings.Rows.Count > 0)
                                    {
                                        // Only the ID and the new Warning key are set on the
                                        // update object.
                                        checkWarning.Update(new RalreLor.CheckWarning()
                                        {
                                            CheckWarningID = int.Parse(dtbWarnings.Rows[0]["CheckWarningID"].ToString()),
                                            Warning = "come_back",
                                        }, App.ConnectDB);
                                    }

                                    //Lấy cái thứ 2 (cái trả ca)
                                    DataTable dtbWarnings2 = checkWarning.GetDatas(int.Parse(dtbCheckInOut.Rows[1]["CheckWorkingTimeID"].ToString()), "order by cw.CheckWarningID desc", App.ConnectDB);

                                    if (dtbWarnings2 != null && dtbWarnings2.Rows.Count > 0)
                                    {
                                        checkWarning.Update(new RalreLor.CheckWarning()
                                        {
                                            CheckWarningID = int.Parse(dtbWarnings2.Rows[0]["CheckWarningID"].ToString()),
                                            Warning = "come_away",
                                        }, App.ConnectDB);
                                    }
                                }

                            }
                        }
                    }

                    // True is returned once the check-out is saved, even when no shift matched and
                    // no rows or warnings were stored.
                    return true;
                }
            }
            return false;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (clockOutDelegate != null)
            {
                // Cancel reports false with a null clock, so the host can tell it apart from a
                // save.
                this.clockOutDelegate(false, null);
            }
        }
    }
}
