/*
 * Shows the signed-in user's personal timesheet report for a date range, and can print it. Loading
 * starts the range at 30 days back and calls GetDatas, which runs on a background thread. That
 * thread queries the user's profile, check-in entries and pay periods, then fills the bound
 * collections and totals through the Dispatcher. Changing either calendar updates StartTimestamp
 * or EndTimestamp and reloads. Printing turns those same collections into HTML. A WinForms
 * WebBrowser loads it, an invisible form is shown briefly, and then the print preview opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TST_ConnectDB;
using RalreLor;
using PayPeriods = RalreLor.PayPeriods;

namespace TimesheetTracker
{
    public partial class PersonalReportPageUC : UserControl
    {
        /// <summary>
        /// Holds the loader thread so GetDatas can tell whether a load is still running and skip
        /// starting another.
        /// </summary>
        private Thread LoadDataThread { get; set; }
        /// <summary>
        /// Fires once, right after webBrowser_DocumentCompleted starts the timer and opens
        /// PrintForm modally. Stopping the timer stops it ticking again, and closing the form lets
        /// ShowDialog return so the print preview can open.
        /// </summary>
        private async void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer.Stop();
            PrintForm.Close();
            await Task.Delay(0);
        }

        /// <summary>
        /// Query objects: user and reportDetail take a where-clause and the connection from App and
        /// return DataTables. currentUser, reportDetails and payPeriodss are what the page
        /// displays.
        /// </summary>
        TST_ConnectDB.User user = new TST_ConnectDB.User();
        RalreLor.User currentUser = new RalreLor.User();
        TST_ConnectDB.ReportDetail reportDetail = new TST_ConnectDB.ReportDetail();
        /// <summary>
        /// The constructor binds these collections to the grids, so they are cleared and filled in
        /// place and never replaced.
        /// </summary>
        ObservableCollection<RalreLor.ReportDetail> reportDetails = new ObservableCollection<RalreLor.ReportDetail>();
        ObservableCollection<PayPeriods> payPeriodss = new ObservableCollection<PayPeriods>();
        /// <summary>
        /// Opacity 0 keeps this form invisible while it is shown modally to hold the WebBrowser.
        /// The same instance is reused for every print.
        /// </summary>
        System.Windows.Forms.Form PrintForm = new System.Windows.Forms.Form() { Width = 600, Height = 900, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen, Opacity = 0 };
        /// <summary>
        /// A zero interval makes the tick run as soon as the dispatcher processes it after Start.
        /// </summary>
        DispatcherTimer DispatcherTimer = new DispatcherTimer { Interval = new TimeSpan(0) };
        public PersonalReportPageUC()
        {
            InitializeComponent();

            // Header and calendar titles use dynamic resource references, so they follow resource
            // changes such as a language switch.
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "reports");
            cldUCStart.tblTitle.SetResourceReference(TextBlock.TextProperty, "start");
            cldUCEnd.tblTitle.SetResourceReference(TextBlock.TextProperty, "end");
            // The user info grid binds to the currentUser instance. SetCurrentUserInfo writes into
            // that same object rather than replacing it.
            grdUserInfo.DataContext = currentUser;
            dtgReportDetail.ItemsSource = reportDetails;
            dtgPayPeriodsDetail.ItemsSource = payPeriodss;
            DispatcherTimer.Tick += DispatcherTimer_Tick;
        }

        private async void PersonalReportPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // The back button is shown only to managers, since btnBack_Click leaves this page
            // through the main frame.
            btnBack.Visibility = App.IsManager ? Visibility.Visible : Visibility.Collapsed;

            // The default range starts at midnight 30 days before today and ends at the current
            // moment. The calendars show the same dates as MM/dd/yyyy.
            DateTime startTime = DateTime.Now.Date.AddDays(-30);
            StartTimestamp = App.ConvertToUnixTimestamp(startTime);
            cldUCStart.tblSelectedDate.Text = startTime.ToString("MM/dd/yyyy");

            DateTime endTime = DateTime.Now;
            EndTimestamp = App.ConvertToUnixTimestamp(endTime);
            cldUCEnd.tblSelectedDate.Text = endTime.ToString("MM/dd/yyyy");
            GetDatas();
            await Task.Delay(0);
        }

        /// <summary>
        /// Reloads everything for App.UserID within StartTimestamp..EndTimestamp. A call made while
        /// the previous load thread is still alive does nothing, so a date picked during a load
        /// does not trigger a second query.
        /// </summary>
        private void GetDatas()
        {
            if (LoadDataThread == null || !LoadDataThread.IsAlive)
            {
                LoadDataThread = new Thread(() =>
                {
                    try
                    {
                        // UI-bound state is reset on the UI thread first, and Invoke waits for it.
                        // The grids are empty and the totals hidden before any new row arrives.
                        Dispatcher.Invoke(() =>
                        {
                            imgLoading.Visibility = Visibility.Visible;
                            runTotal.Text = "0";
                            grdTotalSalaryDetail1.Visibility = Visibility.Collapsed;
                            grdTotalSalaryDetail2.Visibility = Visibility.Collapsed;
                            grdTotalSalaryDetail.Visibility = Visibility.Collapsed;
                            reportDetails.Clear();
                            payPeriodss.Clear();
                        });

                        // The two sums are built on the worker thread and only read in the final
                        // Invoke, after both loops have finished.
                        float totalSalaryDetail1 = 0;
                        float totalSalaryDetail2 = 0;
                        DataTable _currentUser = user.GetDatas($"where u.[UserID] = {App.UserID}", App.ConnectDB);
                        // With no matching user row, the previous currentUser values stay on
                        // screen.
                        if (_currentUser != null && _currentUser.Rows.Count > 0)
                        {
                            SetCurrentUserInfo(_currentUser.Rows[0]);
                        }
                        // An entry counts only if both check-in and check-out fall inside the
                        // range, so a shift that crosses either boundary is left out. Entries with
                        // zero or negative Duration are excluded.
                        var condition = $"where [Duration] > 0 and [UserID] = {App.UserID} and ([CheckInDate] >= {StartTimestamp} and [CheckInDate] <= {EndTimestamp}) and ([CheckOutDate] >= {StartTimestamp} and [CheckOutDate] <= {EndTimestamp})";
                        DataTable datas = reportDetail.GetDatas(condition, App.ConnectDB);
                        if (datas != null)
                        {
                            // Pre-increment numbers rows from 1: the first row gets No = 1.
                            int no = 0;
                            foreach (DataRow dr in datas.Rows)
                            {
                                // Every column is parsed from its string form. A value that fails
                                // to parse throws, and the shared catch below reports it.
                                RalreLor.ReportDetail _reportDetail = new RalreLor.ReportDetail()
                                {
                                    No = ++no,
                                    CheckInDate = double.Parse(dr["CheckInDate"].ToString()),
                                    CheckOutDate = double.Parse(dr["CheckOutDate"].ToString()),
                                    IsOvertime = bool.Parse(dr["IsOvertime"].ToString()),
                                    Duration = int.Parse(dr["Duration"].ToString()),
                                    HrsRate = double.Parse(dr["HrsRate"].ToString()),
                                    Salary = float.Parse(dr["Salary"].ToString())
                                };
                                totalSalaryDetail1 += _reportDetail.Salary;
                                // Invoke is synchronous, so rows are added to the bound collection
                                // one by one, in query order.
                                Dispatcher.Invoke(() =>
                                {
                                    reportDetails.Add(_reportDetail);
                                });
                            }
                        }

                        // Pay periods are selected only by DateExpired inside the same range.
                        DataTable pPeriods = reportDetail.GetPayPeriodsDatas($"where pp.[UserID] = {App.UserID} and pp.[DateExpired] >= {StartTimestamp} and pp.[DateExpired] <= {EndTimestamp}", App.ConnectDB);
                        if (pPeriods != null)
                        {
                            // Numbering restarts at 1 for pay periods, separate from the entry
                            // rows.
                            int no = 0;
                            foreach (DataRow dr in pPeriods.Rows)
                            {
                                PayPeriods _payPeriods = new PayPeriods()
                                {
                                    No = ++no,
                                    DateExpired = double.Parse(dr["DateExpired"].ToString()),
                                    AdjustedHour = float.Parse(dr["AdjustedHour"].ToString()),
                                    AdjustedRate = float.Parse(dr["AdjustedRate"].ToString()),
                                    Salary = float.Parse(dr["Salary"].ToString())
                                };
                                totalSalaryDetail2 += _payPeriods.Salary;
                                Dispatcher.Invoke(() =>
                                {
                                    payPeriodss.Add(_payPeriods);
                                });
                            }
                        }

                        // Grand total is the entry salaries plus the pay-period salaries. runTotal
                        // counts rows in both lists: 3 entries and 2 pay periods show 5.
                        Dispatcher.Invoke(() =>
                        {
                            this.tblTotalSalaryDetail1.Text = totalSalaryDetail1.ToString("N2");
                            this.grdTotalSalaryDetail1.Visibility = Visibility.Visible;
                            this.tblTotalSalaryDetail2.Text = totalSalaryDetail2.ToString("N2");
                            this.grdTotalSalaryDetail2.Visibility = Visibility.Visible;
                            this.tblTotalSalaryDetail.Text = (totalSalaryDetail1 + totalSalaryDetail2).ToString("N2");
                            this.grdTotalSalaryDetail.Visibility = Visibility.Visible;
                            this.runTotal.Text = (reportDetails.Count + payPeriodss.Count).ToString();
                        });
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(() => MessageBox.Show(ex.Message));
                    }
                    // The half-second pause keeps the loading image up at least that long. The
                    // pause and the hiding run after the catch, so the image goes away whether or
                    // not the load succeeded.
                    Thread.Sleep(500);
                    Dispatcher.Invoke(() =>
                    {
                        this.imgLoading.Visibility = Visibility.Collapsed;
                    });
                });
                // The thread is not set as a background thread, so it runs to completion on its
                // own.
                LoadDataThread.Start();
            }
        }

        double StartTimestamp { get; set; }
        /// <summary>
        /// Uses the picked date's converted timestamp as the start of the range and reloads.
        /// </summary>
        private void cldUCStartHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC cldUC = (CalendarUC)e.Source;
            StartTimestamp = App.ConvertToUnixTimestamp(cldUC.SelectedDateTime);

            GetDatas();
        }

        double EndTimestamp { get; set; }
        /// <summary>
        /// The end is the start of the day after the picked date minus one. If SelectedDateTime is
        /// midnight and the converter returns seconds, a day starting at timestamp T ends at T +
        /// 86399, which covers the whole day.
        /// </summary>
        private void cldUCEndHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC cldUC = (CalendarUC)e.Source;
            EndTimestamp = App.ConvertToUnixTimestamp(cldUC.SelectedDateTime.AddHours(24)) - 1;

            GetDatas();
        }

        /// <summary>
        /// Copies the profile columns onto the bound currentUser object. UserID must parse as an
        /// int, and the other columns are stored as their ToString text.
        /// </summary>
        private async void SetCurrentUserInfo(DataRow _currentUser)
        {
            currentUser.UserID = int.Parse(_currentUser["UserID"].ToString());
            currentUser.FirstName = _currentUser["FirstName"].ToString();
            currentUser.LastName = _currentUser["LastName"].ToString();
            currentUser.Username = _currentUser["Username"].ToString();
            currentUser.Code = _currentUser["Code"].ToString();
            currentUser.GenderName = _currentUser["GenderName"].ToString();
            currentUser.PayeeTypeName = _currentUser["PayeeTypeName"].ToString();
            await Task.Delay(0);
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Resetting App.UserID before going back clears the user selection that the next page
            // navigation uses.
            App.UserID = 0;
            App.MainFrame.GoBack();
        }
        #region Print
        /// <summary>
        /// A new WebBrowser is made for each print. Setting DocumentText starts loading the
        /// generated HTML, and the DocumentCompleted handler continues the print flow.
        /// </summary>
        private async void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.WebBrowser webBrowser = new System.Windows.Forms.WebBrowser();
            webBrowser.DocumentText = await CreateHTML();
            webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
        }

        /// <summary>
        /// Parents the loaded browser to the invisible PrintForm, then starts the timer before
        /// ShowDialog because ShowDialog blocks until the form closes. The timer's tick closes the
        /// form, and after that the print preview dialog opens for this browser.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            if (sender != null)
            {
                var webBrowser = (System.Windows.Forms.WebBrowser)sender;
                webBrowser.Parent = PrintForm;
                DispatcherTimer.Start();
                PrintForm.ShowDialog();

                webBrowser.ShowPrintPreviewDialog();
            }
        }

        /// <summary>
        /// Builds one HTML document that mirrors the screen. It has a user header, then the entries
        /// table with its total, the pay periods table with its total, and finally the grand total.
        /// Labels come from the page's resources, and values go through the same converters the
        /// grids use.
        /// </summary>
        private async Task<string> CreateHTML()
        {
            StringBuilder htmlBuilder = new StringBuilder();
            htmlBuilder.Append("<html xmlns='http://www.w3.org/1999/xhtml'>");
            htmlBuilder.Append("<head>");
            htmlBuilder.Append("<meta http-equiv='Content - Type' content='text / html; charset = utf - 8' />");
            htmlBuilder.Append("<title>Order details</title>");
            htmlBuilder.Append("<style>");
            htmlBuilder.Append(".title1 {text-align:center; font-size:22.5px; padding-bottom:5px;}");
            htmlBuilder.Append(".info1 {text-align:right; color:#757575; font-size:14px;}");
            htmlBuilder.Append(".info2 {text-align:left; margin-left:5px; color:#212121; font-size:14px;}");
            htmlBuilder.Append(".table1 {border-collapse: collapse; margin-top:20px; width:100%;}");
            htmlBuilder.Append(".table2 {margin-top:20px;}");
            htmlBuilder.Append("td {color:#212121; font-size:12px;}");
            htmlBuilder.Append(".td1 {text-align:center;}");
            htmlBuilder.Append(".td2 {text-align:right;}");
            htmlBuilder.Append(".td3 {text-align:left;}");
            htmlBuilder.Append(".td4 {padding-top:5px;}");
            htmlBuilder.Append("th {color:#212121; font-size:14px; text-align:left; font-weight:550; padding-bottom:10px;}");
            htmlBuilder.Append(".th1 {text-align:center;}");
            htmlBuilder.Append(".th2 {padding-left:5px;}");
            htmlBuilder.Append(".th3 {text-align:right;}");
            htmlBuilder.Append(".hr1 {border: 1px dashed #ababab; margin: 2px auto; border-style: none none dashed; color: #fff; background-color: #fff;}");
            htmlBuilder.Append(".hr2 {border-top: 0.5px solid #ababab; margin: 2px auto;}");
            htmlBuilder.Append("</style>");
            htmlBuilder.Append("</head>");

            htmlBuilder.Append("<body>");
            htmlBuilder.Append("<table width='100%'>");
            htmlBuilder.Append("<tr><td><table align='center'>");
            // Names, username, gender and payee type are HTML-encoded before insertion. Resource
            // labels and converter output are inserted as they are.
            htmlBuilder.Append($"<tr><td colspan='5' class='title1'>{WebUtility.HtmlEncode(currentUser.FirstName)} {WebUtility.HtmlEncode(currentUser.LastName)}</td></tr>");
            htmlBuilder.Append($"<tr><td> <p class='info1'>{this.FindResource("username").ToString()}</p></td>");
            htmlBuilder.Append($"<td><p class='info2'>{WebUtility.HtmlEncode(currentUser.Username)}</p></td>");
            htmlBuilder.Append($"<td width='20px'></td>");
            htmlBuilder.Append($"<td><p class='info1'>{this.FindResource("barcode").ToString()}</p></td>");
            // The barcode cell holds whatever IdToBarcodeConverter returns for the user ID,
            // written into the HTML as a string.
            htmlBuilder.Append($"<td><p class='info2'>{new IdToBarcodeConverter().Convert(currentUser.UserID, null, null, null)}</p></td></tr>");
            htmlBuilder.Append($"<tr><td class='info1'>{this.FindResource("gender").ToString()}</p></td>");
            htmlBuilder.Append($"<td><p class='info2'>{WebUtility.HtmlEncode(currentUser.GenderName)}</p></td>");
            htmlBuilder.Append($"<td width='20px'></td>");
            htmlBuilder.Append($"<td><p class='info1'>{this.FindResource("payee_type").ToString()}</p></td>");
            htmlBuilder.Append($"<td><p class='info2'>{WebUtility.HtmlEncode(currentUser.PayeeTypeName)}</p></td></tr>");
            htmlBuilder.Append("</table>");

            htmlBuilder.Append($"<table class='table1'>");
            htmlBuilder.Append($"<tr><th>{this.FindResource("no").ToString()}</th> <th>{this.FindResource("check_in_date").ToString()}</th> <th>{this.FindResource("check_out_date").ToString()}</th> <th class='th1'>{this.FindResource("overtime").ToString()}</th> <th class='th3'>{this.FindResource("duration").ToString()}</th> <th class='th3'>{this.FindResource("hrs_rate").ToString()}</th> <th class='th3'>{this.FindResource("salary").ToString()}</th> </tr>");
            // The totals are summed again from the collections, in the same order as the loader,
            // so they match the on-screen figures.
            float total = 0;
            TimestampToDateTimeConverter timestampToDateTimeConverter = new TimestampToDateTimeConverter();
            DurationToTimeConverter durationToTimeConverter = new DurationToTimeConverter();
            foreach (var _reportDetail in reportDetails)
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.Append($"<td>{_reportDetail.No}</td>");
                htmlBuilder.Append($"<td>{timestampToDateTimeConverter.Convert(_reportDetail.CheckInDate, null, null, null)}</td>");
                htmlBuilder.Append($"<td>{timestampToDateTimeConverter.Convert(_reportDetail.CheckOutDate, null, null, null)}</td>");
                htmlBuilder.Append($"<td class='td1'>{_reportDetail.IsOvertime}</td>");
                htmlBuilder.Append($"<td class='td2'>{durationToTimeConverter.Convert(_reportDetail.Duration, null, null, null)}</td>");
                htmlBuilder.Append($"<td class='td2'>{_reportDetail.HrsRate.ToString("N2")}</td>");
                htmlBuilder.Append($"<td class='td2'>{_reportDetail.Salary.ToString("N2")}</td>");
                htmlBuilder.Append("</tr>");
                // A separator row spans all seven entry columns. The colspan must change if a
                // column is added.
                htmlBuilder.Append("<tr><td colspan='7'><hr class='hr1'/></td></tr>");

                total += _reportDetail.Salary;
            }
            // The label spans the first two columns and the total spans the remaining five, which
            // adds up to the seven-column layout.
            htmlBuilder.Append($"<tr><td colspan='2' class='td3 td4' style='font-size:13px; font-weight:550;'>{this.FindResource("total").ToString()}</td><td colspan='5' class='td2 td4' style='font-size:14px; font-weight:550;'>{total.ToString("N2")}</td></tr>");
            htmlBuilder.Append($"<tr><td colspan='7'><hr class='hr2'/></td></tr>");
            htmlBuilder.Append("</table></td></tr>");

            htmlBuilder.Append("<tr><td><table align='right' class='table2'>");
            htmlBuilder.Append($"<tr><th>{this.FindResource("no").ToString()}</th> <th class='th2'>{this.FindResource("date_expired").ToString()}</th> <th class='th2'>{this.FindResource("adjusted_hour").ToString()}</th> <th class='th2'>{this.FindResource("adjusted_rate").ToString()}</th> <th class='th2'>{this.FindResource("salary").ToString()}</th> </tr>");
            float payTotal = 0;
            TimestampToDateConverter dateConverter = new TimestampToDateConverter();
            // The pay periods table has five columns, so its separator and total rows use colspans
            // 5 and 2 + 3.
            foreach (var _payPeriods in payPeriodss)
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.Append($"<td>{_payPeriods.No}</td>");
                htmlBuilder.Append($"<td class='td2 th2'>{dateConverter.Convert(_payPeriods.DateExpired, null, null, null)}</td>");
                // AdjustedHour is shown through the same duration converter as entry durations,
                // not as a plain number.
                htmlBuilder.Append($"<td class='td2 th2'>{durationToTimeConverter.Convert(_payPeriods.AdjustedHour, null, null, null)}</td>");
                htmlBuilder.Append($"<td class='td2 th2'>{_payPeriods.AdjustedRate.ToString("N2")}</td>");
                htmlBuilder.Append($"<td class='td2 th2'>{_payPeriods.Salary.ToString("N2")}</td>");
                htmlBuilder.Append("</tr>");
                htmlBuilder.Append("<tr><td colspan='5'><hr class='hr1'/></td></tr>");

                payTotal += _payPeriods.Salary;
            }
            htmlBuilder.Append($"<tr><td colspan='2' class='td3 td4' style='font-size:13px; font-weight:550;'>{this.FindResource("total").ToString()}</td><td colspan='3' class='td2 td4' style='font-size:14px; font-weight:550;'>{payTotal.ToString("N2")}</td></tr>");
            htmlBuilder.Append($"<tr><td colspan='5'><hr class='hr2'/></td></tr>");
            htmlBuilder.Append("</table></td></tr>");

            htmlBuilder.Append("<tr><td><table class='table1'>");
            // The final row repeats the grand total shown on the page: entry total plus pay-period
            // total.
            htmlBuilder.Append($"<tr><td class='td3 td4' style='font-size:13.5px; font-weight:550;'>{this.FindResource("total").ToString()}</td><td class='td2 td4' style='font-size:15px; font-weight:550;'>{(total + payTotal).ToString("N2")}</td></tr>");
            htmlBuilder.Append($"<tr><td colspan='2'><hr class='hr2'/></td></tr>");
            htmlBuilder.Append("</table></td></tr>");
            htmlBuilder.Append("</table>");

            htmlBuilder.Append("</body>");

            htmlBuilder.Append("</html>");

            await Task.Delay(0);
            return htmlBuilder.ToString();
        }
        #endregion
    }
}
