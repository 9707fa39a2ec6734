/*
 * Turns two DataTables set by the caller into the report screen: clock entries with their pay,
 * pay-period adjustments, subtotals for each and a grand total. tblClockDetail and tbPayPeriods
 * must be set before GetClockData runs. That method builds entity lists on a background thread and
 * hands them, with the total text, to the bound lists through the Dispatcher. The lists are bound
 * once in the constructor, so they are cleared and refilled on the UI thread, never replaced.
 * Layout code keeps the total labels under the pay columns, and the export link writes both tables
 * to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimesheetTracker.Class;

namespace TimesheetTracker.Report
{
    /// <summary>
    /// Interaction logic for Detail.xaml
    /// </summary>
    public partial class Detail : UserControl
    {
        TC_Bus.Bus_Clock bus_clock = new TC_Bus.Bus_Clock();
        /// <summary>
        /// Bound as ItemsSource in the constructor; as a plain List it raises no change notices, so
        /// every refill must end with Items.Refresh.
        /// </summary>
        List<TC_Entity.EC_Clock> list_clockdetail = new List<TC_Entity.EC_Clock>();

        TC_Bus.Bus_PayPeriod bus_payperiod = new TC_Bus.Bus_PayPeriod();
        List<TC_Entity.EC_PayPeriod> list_payperiod = new List<TC_Entity.EC_PayPeriod>();

        Thread getdetaildata_thread;

        // DataTable
        public DataTable tblClockDetail;
        public DataTable tbPayPeriods;

        /// <summary>
        /// Sum of the six column widths from Clock In to Salary, measured once on Loaded and reused
        /// by grdMain_SizeChanged.
        /// </summary>
        double totalColumnsWidth;

        /// <summary>
        /// Running sums built by the worker thread; the grand total is their sum.
        /// </summary>
        float rdTotalSalary, ppTotalSalary;

        #region Version 1

        public Detail()
        {
            InitializeComponent();
            lvReportDetail.ItemsSource = list_clockdetail;
            lvPayPeriods.ItemsSource = list_payperiod;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            totalColumnsWidth = gvcClockIn.ActualWidth + gvcClockOut.ActualWidth + gvcOvertime.ActualWidth + gvcMinute.ActualWidth + gvcRate.ActualWidth + gvcSalary.ActualWidth;
            // A right-aligned label whose right margin is the list width minus the summed widths
            // ends that summed width from the left, roughly under Salary; e.g. a 900-wide list
            // with 600 of columns gets a right margin of 300.
            tblRdTotalSalaries.Margin = new Thickness(0, 0, (lvReportDetail.RenderSize.Width - totalColumnsWidth), 0);
            grdTotal.Margin = new Thickness(0, 0, (lvReportDetail.RenderSize.Width - totalColumnsWidth), 0);
        }

        public void GetClockData(string condition)
        {
            // A new load starts only when no worker exists or the last one is neither running nor
            // blocked; a call made while one is busy is dropped, not queued.
            if (getdetaildata_thread == null || getdetaildata_thread.ThreadState != ThreadState.WaitSleepJoin && getdetaildata_thread.ThreadState != ThreadState.Running)
            {
                getdetaildata_thread = new Thread(new ThreadStart(delegate
                {
                    try
                    {
                        List<TC_Entity.EC_Clock> clocks = new List<TC_Entity.EC_Clock>();
                        rdTotalSalary = 0;
                        int i = 0;
                        foreach (DataRow rd in tblClockDetail.Rows)
                        {
                            TC_Entity.EC_Clock ec = new TC_Entity.EC_Clock();
                            ec.RecNo = ++i;
                            ec.StrClockIn = Class.Static.ConvertFromUnixTimestamp(Convert.ToDouble(rd["ClockIn"].ToString())).ToString("MM/dd/yyyy hh:mm:ss tt", new CultureInfo("en-US"));
                            // A ClockOut stored as "0" means no clock-out yet, so StrClockOut is
                            // not assigned.
                            if (!string.Equals(rd["ClockOut"].ToString(), "0"))
                            {
                                ec.StrClockOut = Class.Static.ConvertFromUnixTimestamp(Convert.ToDouble(rd["ClockOut"].ToString())).ToString("MM/dd/yyyy hh:mm:ss tt", new CultureInfo("en-US"));
                            }
                            ec.TotalSecond = Convert.ToInt32(rd["TotalSecond"].ToString());
                            ec.CurrentHrsRate = (float)Convert.ToDouble(rd["CurrentHrsRate"].ToString());
                            ec.StrCurrentHrsRate = Class.Static.RoundNumber(ec.CurrentHrsRate);
                            ec.ClockInNote = rd["ClockInNote"].ToString().Trim();
                            ec.ClockOutNote = rd["ClockOutNote"].ToString().Trim();
                            // The boolean is shown as 1 or 0 in the Overtime column.
                            ec.Overtime = Convert.ToBoolean(rd["Overtime"].ToString()) ? 1 : 0;

                            // Entries with no positive duration count as zero pay and get a
                            // distinct Color, whatever Salary the row holds; Minute is not
                            // assigned.
                            if (ec.TotalSecond > 0)
                            {
                                // Seconds become minutes to one decimal, e.g. 125 seconds gives
                                // 2.0833, shown as 2.1.
                                ec.Minute = (float)Math.Round(((float)ec.TotalSecond / 60), 1);
                                // Pay comes from the stored Salary column, not from Minute times
                                // the rate.
                                ec.Salary = (float)Convert.ToDouble(rd["Salary"].ToString());
                            }
                            else
                            {
                                ec.Salary = 0;
                                ec.Color = "#FFD50000";
                            }
                            ec.StrSalary = Class.Static.RoundNumber(ec.Salary);

                            rdTotalSalary += ec.Salary;
                            clocks.Add(ec);
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            list_clockdetail.Clear();
                            list_clockdetail.AddRange(clocks);
                            lvReportDetail.Items.Refresh();
                            tblRdTotalSalaries.Text = Class.Static.RoundNumber(rdTotalSalary);
                        }));

                        List<TC_Entity.EC_PayPeriod> payperiods = new List<TC_Entity.EC_PayPeriod>();
                        ppTotalSalary = 0;
                        int j = 0;
                        // condition is a DataTable.Select filter expression and applies only to
                        // pay periods; every clock row is listed.
                        foreach (DataRow rd in tbPayPeriods.Select(condition))
                        {
                            TC_Entity.EC_PayPeriod ec = new TC_Entity.EC_PayPeriod();
                            ec.RecNo = ++j;
                            ec.AdjustedHour = (float)Convert.ToDouble(rd["AdjustedHour"].ToString());
                            ec.StrAdjustedHour = Class.Static.RoundNumber(ec.AdjustedHour);
                            ec.AdjustedRate = (float)Convert.ToDouble(rd["AdjustedRate"].ToString());
                            ec.StrAdjustedRate = Class.Static.RoundNumber(ec.AdjustedRate);
                            ec.DateExpired = Convert.ToDateTime(rd["DateExpired"].ToString());
                            ec.StrDateExpired = ec.DateExpired.ToString("MM/dd/yyyy");
                            ec.Salary = (float)Convert.ToDouble(rd["Salary"].ToString());
                            ppTotalSalary += ec.Salary;
                            ec.StrSalary = Class.Static.RoundNumber(ec.Salary);
                            payperiods.Add(ec);
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            list_payperiod.Clear();
                            list_payperiod.AddRange(payperiods);
                            lvPayPeriods.Items.Refresh();
                            tblPpTotalSalaries.Text = Class.Static.RoundNumber(ppTotalSalary);
                            // The grand total is set only after both loops finish, so it is
                            // skipped if either loop throws.
                            tblTotalSalary.Text = Class.Static.RoundNumber(rdTotalSalary + ppTotalSalary);
                        }));
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Class.Static.ShowNotification(ex.Message);
                        }));
                    }
                }));
                getdetaildata_thread.Start();
            }
        }

        #endregion

        private void grdBack_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Static.IsAdmin)
            {
                // Admins go back to the main report and everyone else to user settings; the return
                // keeps the second call from also running.
                Static.mainWindow.ContentTransition.ShowContent(Static.mainReport);
                return;
            }
            Static.mainWindow.ContentTransition.ShowContent(Static.userSetting);
        }

        private void grdMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reuses the width sum taken on Loaded, so column resizing after load is not
            // reflected.
            tblRdTotalSalaries.Margin = new Thickness(0, 0, (lvReportDetail.RenderSize.Width - totalColumnsWidth), 0);
            grdTotal.Margin = new Thickness(0, 0, (lvReportDetail.RenderSize.Width - totalColumnsWidth), 0);
        }

        private void grdMainPayPeriods_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        private void hplExportExcel_Click(object sender, RoutedEventArgs e)
        {
            Class.Static.WriteDataTableToExcel(tblClockDetail, "", false, this.FindResource("list_report_detail").ToString(), "list_report_detail.csv");
            // Exports the whole tables, so pay periods outside condition are written even though
            // the screen hides them; both calls use the same file name, with the clock table
            // first.
            Class.Static.WriteDataTableToExcel(tbPayPeriods, "", true, this.FindResource("list_payperiod").ToString(), "list_report_detail.csv");
        }

        private void hplExportPDF_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
