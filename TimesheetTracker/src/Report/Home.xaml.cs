/*
 * Shows clocked minutes and salary per employee for a chosen date range and payee type, with name
 * search and a drill-down to a per-user detail view. The payee-type combo and the date pickers
 * requery the clock business layer into tblClock. A search only re-filters that cached table with
 * a DataTable.Select expression. GetClockData builds the rows on a worker thread, then uses the
 * dispatcher to put them in list_clock, refresh the list view and place the salary total.
 * Double-clicking a row fills the shared detail report with that user's clock rows and pay
 * periods, then switches the main window to it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.Windows.Media.Animation;
using ShowAnimation;
using TimesheetTracker.Class;

namespace TimesheetTracker.Report
{
    public partial class Home : UserControl
    {
        /// <summary>
        /// The last worker started by GetClockData; its state decides whether a new load may start.
        /// </summary>
        Thread getdata_thread;
        /// <summary>
        /// Rows for the last loaded range, payee type and search text; searches filter this table
        /// without touching the database.
        /// </summary>
        DataTable tblClock;

        TC_Bus.Bus_PayeeType bus_payeetype = new TC_Bus.Bus_PayeeType();
        List<TC_Entity.EC_PayeeType> list_payeetype = new List<TC_Entity.EC_PayeeType>();

        TC_Bus.Bus_Clock bus_clock = new TC_Bus.Bus_Clock();
        List<TC_Entity.EC_Clock> list_clock = new List<TC_Entity.EC_Clock>();

        TC_Bus.Bus_PayPeriod bus_payperiod = new TC_Bus.Bus_PayPeriod();

        /// <summary>
        /// The last accepted range; an inverted pick restores the pickers to these values. endDay
        /// starts as now and startDay as the first day of that month, e.g. today the 15th gives the
        /// 1st to the 15th.
        /// </summary>
        DateTime startDay;
        DateTime endDay = DateTime.Now;

        /// <summary>
        /// Unix timestamps of the picker dates, used only to compare start against end.
        /// </summary>
        double startSecond;
        double endSecond;

        /// <summary>
        /// Each picker's first three change events (counter 0, 1, 2) are only counted; from the
        /// fourth on they validate and reload.
        /// </summary>
        int totalStart = 0;
        int totalEnd = 0;

        double mainGridHeight;
        /// <summary>
        /// Sum of the five column widths from the last load, reused on resize to align the total.
        /// </summary>
        double totalWidth;

        /// <summary>
        /// Reset and summed by the worker thread on each load.
        /// </summary>
        float totalSalaries = 0;

        /// <summary>
        /// The ItemsSource is bound once to list_clock; later loads change that same list and call
        /// Items.Refresh instead of rebinding.
        /// </summary>
        public Home()
        {
            InitializeComponent();
            startDay = new DateTime(endDay.Year, endDay.Month, 1);
            GetPayeeTypeData();

            dpStart.Text = startDay.ToString();
            dpEnd.Text = endDay.ToString();

            lvReport.ItemsSource = list_clock;
        }

        #region Events
        /// <summary>
        /// Requeries using the stored range, the selected payee type and the current search text,
        /// then shows every loaded row. The combo and date handlers call it directly with null
        /// arguments.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tblClock = bus_clock.GetData(new TC_Entity.EC_Clock
            {
                StartDate = startDay.ToString("yyyy-MM-dd"),
                EndDate = endDay.ToString("yyyy-MM-dd"),
                PayeeTypeID = Convert.ToInt32(cboPayeeType.SelectedValue),
                Fullname = txbSearch.Text.Trim()
            });

            // An empty filter makes DataTable.Select return all rows.
            GetClockData("");
        }

        /// <summary>
        /// condition is a DataTable.Select filter. `&amp;&amp;` binds tighter than `||`, so a
        /// worker starts when there is none, or when the last one is neither running nor blocked.
        /// Otherwise the call waits on its own thread for that worker to end and is then made again,
        /// so a newer table or search is shown, not dropped.
        /// </summary>
        private void GetClockData(string condition)
        {
            if (getdata_thread == null || getdata_thread.ThreadState != System.Threading.ThreadState.WaitSleepJoin &&
                getdata_thread.ThreadState != System.Threading.ThreadState.Running)
            {
                getdata_thread = new Thread(() =>
                {
                    try
                    {
                        List<TC_Entity.EC_Clock> clocks = new List<TC_Entity.EC_Clock>();
                        totalSalaries = 0;

                        int no = 0;
                        foreach (DataRow row in tblClock.Select(condition))
                        {
                            TC_Entity.EC_Clock ec = new TC_Entity.EC_Clock();
                            // RecNo numbers rows from 1 in filter order.
                            ec.RecNo = ++no;
                            ec.UserID = Convert.ToInt32(row["UserID"].ToString());
                            ec.Username = row["Username"].ToString();
                            ec.FirstName = row["Firstname"].ToString();
                            ec.LastName = row["Lastname"].ToString();
                            ec.Fullname = ec.FirstName + " " + ec.LastName;
                            ec.PayeeTypeID = Convert.ToInt32(row["PayeeTypeID"].ToString());
                            ec.PayeeType = row["PayeeType"].ToString();
                            ec.TotalSecond = Convert.ToInt32(row["TotalSecond"].ToString());
                            // Seconds are turned into minutes rounded to one decimal, e.g. 5430 s
                            // → 90.5.
                            ec.Minute = (float)Math.Round(ec.TotalSecond / 60.0f, 1);
                            ec.Salary = (float)Convert.ToDouble(row["Salary"].ToString());
                            totalSalaries += ec.Salary;
                            ec.StrSalary = Static.RoundNumber(ec.Salary);

                            clocks.Add(ec);
                        }

                        // Controls and the bound list may only be touched on the UI thread. Invoke
                        // runs this there and blocks the worker until it finishes.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            list_clock.Clear();
                            list_clock.AddRange(clocks);
                            lvReport.Items.Refresh();

                            // The right margin equals the list width minus the columns' width,
                            // e.g. 800 − 650 = 150. The total's right side then sits where the
                            // salary column ends.
                            totalWidth = gvcUsername.ActualWidth + gvcFullname.ActualWidth + gvcPayeeType.ActualWidth + gvcMinute.ActualWidth + gvcSalary.ActualWidth;

                            tblTotalSalaries.Margin = new Thickness(0, 0, lvReport.RenderSize.Width - totalWidth, 0);
                            tblTotalSalaries.Text = Static.RoundNumber(totalSalaries);
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Load errors are reported on the UI thread, since the notification is UI
                        // work.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Static.ShowNotification(ex.Message);
                        }));
                    }
                });
                getdata_thread.Start();
            }
            else
            {
                Thread running = getdata_thread;
                new Thread(() =>
                {
                    running.Join();
                    this.Dispatcher.Invoke(new Action(() => GetClockData(condition)));
                }).Start();
            }
        }

        /// <summary>
        /// Puts an "All" entry with ID 0 first, then one entry per payee-type row. Selecting index
        /// 0 raises SelectionChanged, which loads the report.
        /// </summary>
        private void GetPayeeTypeData()
        {
            list_payeetype.Add(new TC_Entity.EC_PayeeType { PayeeTypeID = 0, PayeeType = "All" });

            foreach (DataRow row in bus_payeetype.GetData("").Rows)
            {
                list_payeetype.Add(new TC_Entity.EC_PayeeType
                {
                    PayeeTypeID = Convert.ToInt32(row["PayeeTypeID"].ToString()),
                    PayeeType = row["PayeeType"].ToString()
                });
            }

            cboPayeeType.ItemsSource = list_payeetype;
            if (list_payeetype.Count > 0)
            {
                cboPayeeType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns the main window to the admin settings view.
        /// </summary>
        private void grdBack_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Static.mainWindow.ContentTransition.ShowContent(Static.adminSetting);
        }
        #endregion

        /// <summary>
        /// Brackets LIKE wildcards (* %) and brackets so they match literally, and doubles single
        /// quotes so the text stays inside the string literal, e.g. O'Brien 50% → O''Brien 50[%].
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            System.Text.StringBuilder escaped = new System.Text.StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    escaped.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Filters the cached table on first name, last name or username. The date range, payee
        /// type and the text used at the last load still apply.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetClockData("[Firstname] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%' or [Lastname] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%' or [Username] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%'");
        }

        private void txbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Return prints as "Return"; the Enter key has the same value, so pressing Enter
            // runs the search.
            if (e.Key.ToString().ToLower() == "return")
            {
                btnSearch_Click(null, null);
            }
        }
        private void cboPayeeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is -1 while the combo has no selection, so no reload happens then.
            if (cboPayeeType.SelectedIndex > -1)
            {
                UserControl_Loaded(null, null);
            }
        }
        private void lvReport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The list view is bound to list_clock in the same order, so SelectedIndex indexes it
            // directly. A throwaway Button carries the UserID in Uid so the button handler can be
            // reused.
            if (lvReport.SelectedIndex > -1)
            {
                btnUserID_Click(new Button { Uid = list_clock[lvReport.SelectedIndex].UserID.ToString() }, null);
            }
        }
        /// <summary>
        /// sender must be a Button whose Uid holds a UserID. The detail view is created once and
        /// reused. The range comes from the pickers' current text, not from startDay/endDay.
        /// </summary>
        private void btnUserID_Click(object sender, RoutedEventArgs e)
        {
            if (Static.detailReport == null)
            {
                Static.detailReport = new Detail();
            }

            try
            {
                // Unparsable picker text throws here and is shown by the catch below.
                startSecond = Static.ConvertToUnixTimestamp(Convert.ToDateTime(dpStart.Text.Trim()));
                endSecond = Static.ConvertToUnixTimestamp(Convert.ToDateTime(dpEnd.Text.Trim()));
                if (startSecond > endSecond)
                {
                    Static.ShowNotification(this.FindResource("endday_after_startday").ToString());
                    dpEnd.Focus();
                    return;
                }
                
                Button _sender = sender as Button;
                TC_Entity.EC_Clock ec_clock_detail = new TC_Entity.EC_Clock
                {
                    UserID = Convert.ToInt32(_sender.Uid),
                    StartDate = Convert.ToDateTime(dpStart.Text).ToString("yyyy-MM-dd"),
                    EndDate = Convert.ToDateTime(dpEnd.Text).ToString("yyyy-MM-dd")
                };

                // Find returns null when the user is not in the current list; the resulting
                // exception is shown by the catch.
                Static.detailReport.tblFullname.Text = list_clock.Find(x => x.UserID == ec_clock_detail.UserID).Fullname;
                Static.detailReport.tblClockDetail = bus_clock.GetDetailData(ec_clock_detail);
                // Selects this user's pay periods whose DateExpired lies within the range, both
                // ends included. yyyy-MM-dd strings sort in date order.
                Static.detailReport.tbPayPeriods = bus_payperiod.GetData("where p.[DateExpired] >= '" + ec_clock_detail.StartDate + "' and p.[DateExpired] <= '" + ec_clock_detail.EndDate
                                                 + "' and p.[UserID] = " + ec_clock_detail.UserID + " order by p.[PayPeriodID];");
                // The detail data must be set before the detail view builds its list and is shown.
                Static.detailReport.GetClockData("");
                Static.mainWindow.ContentTransition.ShowContent(Static.detailReport);
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }
        }

        /// <summary>
        /// Also called by the end-date handler, so both dates are checked here. An inverted range
        /// restores the last accepted dates.
        /// </summary>
        private void dpStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (totalStart <= 2)
            {
                totalStart++;
                return;
            }

            try
            {
                startSecond = Static.ConvertToUnixTimestamp(Convert.ToDateTime(dpStart.Text.Trim()));
                endSecond = Static.ConvertToUnixTimestamp(Convert.ToDateTime(dpEnd.Text.Trim()));
                if (startSecond > endSecond)
                {
                    Static.ShowNotification(this.FindResource("endday_after_startday").ToString());
                    dpEnd.Focus();
                    dpStart.Text = startDay.ToString();
                    dpEnd.Text = endDay.ToString();
                    return;
                }
                // Only a valid range is stored, then the report is requeried.
                startDay = Convert.ToDateTime(dpStart.Text);
                endDay = Convert.ToDateTime(dpEnd.Text);

                UserControl_Loaded(null, null);
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }
        }

        private void dpEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (totalEnd <= 2)
            {
                totalEnd++;
                return;
            }
            // Has its own event counter, then defers to the start-date handler.
            dpStart_SelectedDateChanged(null, null);
        }

        private void grdReport_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            mainGridHeight = grdMain.RenderSize.Height;
            // Caps the report area at the main grid height minus 45, e.g. 600 → 555. It is skipped
            // at 45 or less, so MaxHeight never becomes zero or negative.
            if (mainGridHeight - 45 > 0)
            {
                grdReport.MaxHeight = mainGridHeight - 45;
            }

            // Realigns the total using the column width from the last load.
            tblTotalSalaries.Margin = new Thickness(0, 0, lvReport.RenderSize.Width - totalWidth, 0);
        }

        private void hplExportExcel_Click(object sender, RoutedEventArgs e)
        {
            // Writes the cached rows matching the search text to list_report.csv, under the
            // localized list_report title.
            Static.WriteDataTableToExcel(tblClock, "[Firstname] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%' or [Lastname] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%' or [Username] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%'", false, this.FindResource("list_report").ToString(), @"list_report.csv");           
        }

        private void hplExportPDF_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
