/*
 * Shows each payee's clocked duration and salary over a chosen date range, with a per-person
 * breakdown and printable HTML versions of both. Each filter handler (keyword, payee type, start
 * date, end date) stores its value in a private property and calls GetDatas. GetDatas loads the
 * summary rows on a background thread and pushes every UI change through the Dispatcher. Selecting
 * a summary row fills the clock-detail and pay-period grids on the UI thread and copies the
 * person's fields into CurrentReport, which the user-info grid is bound to. Printing turns the
 * already loaded collections into HTML, loads it into a WinForms WebBrowser and opens a print
 * preview once the document completes.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using TST_ConnectDB;
using RalreLor;
using Clock = TST_ConnectDB.Clock;
using PayPeriods = RalreLor.PayPeriods;
using Forms = System.Windows.Forms;
using System.Text;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for ReportPageUC.xaml
    /// </summary>
    public partial class ReportPageUC : UserControl
    {
        /// <summary>
        /// Used only to count, for each summary row, the sessions the user did not clock out of
        /// within the current range.
        /// </summary>
        private Clock clock = new Clock();
        /// <summary>
        /// Query object for the summary table. It is a different type from the RalreLor.Report
        /// items it produces.
        /// </summary>
        private TST_ConnectDB.Report report = new TST_ConnectDB.Report();
        /// <summary>
        /// Bound to dtgReport in the constructor and refilled by GetDatas. CreateHTMLAllReport
        /// reads this same collection, so the printed list is whatever is currently loaded, not a
        /// fresh query.
        /// </summary>
        private ObservableCollection<RalreLor.Report> reports = new ObservableCollection<RalreLor.Report>();
        /// <summary>
        /// The one instance bound as DataContext of grdUserInfo. SetCurrentUserInfo copies fields
        /// into it instead of replacing it, because a new object would not be the one the grid was
        /// given.
        /// </summary>
        private RalreLor.Report CurrentReport = new RalreLor.Report();
        /// <summary>
        /// Provides both the clock-detail query and the pay-period query used when a summary row is
        /// selected.
        /// </summary>
        private TST_ConnectDB.ReportDetail reportDetail = new TST_ConnectDB.ReportDetail();
        /// <summary>
        /// Bound to dtgReportDetail. It is cleared and refilled on every selection change, and it
        /// is the source of the first table in the detail printout.
        /// </summary>
        private ObservableCollection<RalreLor.ReportDetail> reportDetails = new ObservableCollection<RalreLor.ReportDetail>();
        /// <summary>
        /// Bound to dtgPayPeriodsDetail and refilled alongside reportDetails. It feeds the second
        /// table of the detail printout.
        /// </summary>
        private ObservableCollection<PayPeriods> payPeriodss = new ObservableCollection<PayPeriods>();
        /// <summary>
        /// Invisible form (Opacity 0) shared by both print paths. Each WebBrowser is parented to
        /// it, and it is shown modally only long enough for the timer to close it. Closing a form
        /// shown with ShowDialog hides it without disposing it, so the same instance can serve
        /// every print.
        /// </summary>
        private Forms.Form PrintForm = new Forms.Form()
        {
            Width = 600,
            Height = 900,
            StartPosition = Forms.FormStartPosition.CenterScreen,
            Opacity = 0,
        };
        /// <summary>
        /// Zero-interval timer that closes PrintForm. ShowDialog blocks, so the timer is started
        /// just before it. Its Tick runs once the modal loop pumps messages, which lets ShowDialog
        /// return almost at once.
        /// </summary>
        private DispatcherTimer DispatcherTimer = new DispatcherTimer()
        {
            Interval = new TimeSpan(0)
        };

        /// <summary>
        /// Sets localized titles, adds the payee-type filter control, binds the three grids and the
        /// user-info panel, and wires the print timer.
        /// </summary>
        public ReportPageUC()
        {
            InitializeComponent();

            // SetResourceReference keeps the text tied to the resource key, so it follows a
            // swapped resource dictionary. FindResource, used elsewhere in this class, reads a
            // value only once.
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "reports");

            cldUCStart.tblTitle.SetResourceReference(TextBlock.TextProperty, "start");

            cldUCEnd.tblTitle.SetResourceReference(TextBlock.TextProperty, "end");

            // Created in code so its Tap event can be routed to the payee-type filter handler.
            PayeeTypeUC payeeTypeUC = new PayeeTypeUC(true);
            payeeTypeUC.Tap += payeeTypeUCHandledSignal;
            stpFilters.Children.Add(payeeTypeUC);

            dtgReport.ItemsSource = reports;

            grdUserInfo.DataContext = CurrentReport;

            dtgReportDetail.ItemsSource = reportDetails;
            dtgPayPeriodsDetail.ItemsSource = payPeriodss;

            DispatcherTimer.Tick += DispatcherTimer_Tick;
        }

        /// <summary>
        /// Lets GetDatas tell whether a load is running. While this thread is alive, further
        /// GetDatas calls return without starting another load.
        /// </summary>
        private Thread LoadDataThread { get; set; }
        /// <summary>
        /// Created on the first warning click, added to grdReportPage once and reused for later
        /// clicks.
        /// </summary>
        private ClockOutPopupUC ClockOutPopup { get; set; }

        /// <summary>
        /// Opens the clock-out popup for the row whose warning button was clicked. The button's
        /// DataContext is that row's Report item.
        /// </summary>
        private async void BtnWarning_Click(object sender, RoutedEventArgs e)
        {
            if (ClockOutPopup == null)
            {
                ClockOutPopup = new ClockOutPopupUC();
                ClockOutPopup.clockOutPopupDelegate += ClockOutPopupDelegate;
                grdReportPage.Children.Add(ClockOutPopup);
            }
            RalreLor.Report report = (sender as Button).DataContext as RalreLor.Report;

            ClockOutPopup.SetCurrentUserInfo(report);
            // Passes the page's current range so the popup covers the same period as the summary.
            ClockOutPopup.GetDatas(report.UserID, StartTimestamp, EndTimestamp);
            ClockOutPopup.grdClockOutPopup.Visibility = Visibility.Visible;

            await Task.Delay(0);
        }

        /// <summary>
        /// Callback from the popup. It reloads the summary only when the popup reports a change, so
        /// warning counts and salaries reflect the edit.
        /// </summary>
        private void ClockOutPopupDelegate(bool _isChanged)
        {
            if (_isChanged)
            {
                GetDatas();
            }
        }

        /// <summary>
        /// Sets the default range and runs the first load. The start is midnight 30 days before
        /// today, and the end is the current moment rather than the end of today.
        /// </summary>
        private async void ReportPage_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime now = DateTime.Now.Date;
            DateTime thirtyDaysAgo = now.AddDays(-30);
            StartTimestamp = App.ConvertToUnixTimestamp(thirtyDaysAgo);
            cldUCStart.tblSelectedDate.Text = thirtyDaysAgo.ToString("MM/dd/yyyy");

            DateTime today = DateTime.Now;
            EndTimestamp = App.ConvertToUnixTimestamp(today);
            cldUCEnd.tblSelectedDate.Text = today.ToString("MM/dd/yyyy");

            GetDatas();

            await Task.Delay(0);
        }

        /// <summary>
        /// Loads the summary on a new thread so database calls do not block the UI. The thread
        /// resets the display, builds three SQL filter strings from the current filters, queries,
        /// then adds rows one by one through the Dispatcher. It ends by selecting the first row,
        /// showing the total and hiding the loading image.
        /// </summary>
        private void GetDatas()
        {
            if (LoadDataThread == null || !LoadDataThread.IsAlive)
            {
                LoadDataThread = new Thread(delegate ()
                {
                    try
                    {
                        // Any access to controls or the bound collection goes through
                        // Dispatcher.Invoke, because WPF elements may only be touched on the
                        // thread that owns them.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            imgLoading.Visibility = Visibility.Visible;
                            reports.Clear();
                            runTotal.Text = "0";
                            grdTotalSalary.Visibility = Visibility.Hidden;
                            tblTotalSalary.Text = "0";
                        }));

                        // Single quotes are doubled so the keyword stays inside the '%...%'
                        // literals. A null keyword becomes empty, giving '%%', which matches every
                        // non-null value.
                        string keyword = (Keyword ?? string.Empty).Replace("'", "''");
                        string filterSearch = string.Empty;
                        // PayeeTypeID 0 adds no payee-type condition. Zero is also the property's
                        // default until the payee-type control signals, so all types show at
                        // first.
                        if (PayeeTypeID == 0)
                        {
                            filterSearch = string.Format("where (u.UserID like '%{0}%' or u.[Code] like '%{1}%' or u.[Username] like '%{2}%' or u.[FirstName] like '%{3}%' or u.[LastName] like '%{4}%') ", keyword, keyword, keyword, keyword, keyword);
                        }
                        else
                        {
                            filterSearch = string.Format("where  u.[PayeeTypeID] = {0} and (u.UserID like '%{1}%' or u.[Code] like '%{2}%' or u.[Username] like '%{3}%' or u.[FirstName] like '%{4}%' or u.[LastName] like '%{5}%')", PayeeTypeID, keyword, keyword, keyword, keyword, keyword);
                        }
                        // Keeps only sessions with positive duration whose check-in and check-out
                        // both fall inside the range, so a session crossing either boundary is
                        // left out. The bounds appear twice because each placeholder index is used
                        // once.
                        string filterClocks = string.Format("where [Duration] > {0} and ([CheckInDate] >= {1} and [CheckInDate] <= {2}) and ([CheckOutDate] >= {3} and [CheckOutDate] <= {4})", 0, StartTimestamp, EndTimestamp, StartTimestamp, EndTimestamp);
                        // Pay periods are included by expiry date, with both range ends inclusive.
                        string filterPayPeriods = string.Format("where pp.[DateExpired] >= {0} and pp.[DateExpired] <= {1}", StartTimestamp, EndTimestamp);

                        // A null table leaves the list empty, as it was cleared above.
                        DataTable dataTable = report.GetDatas(filterSearch, filterClocks, filterPayPeriods, App.ConnectDB);
                        if (dataTable != null)
                        {
                            // Accumulated on the background thread and written to the UI only
                            // after every row is added.
                            float totalSalary = 0;
                            foreach (DataRow dataRow in dataTable.Rows)
                            {
                                RalreLor.Report _report = new RalreLor.Report()
                                {
                                    UserID = int.Parse(dataRow["UserID"].ToString()),
                                    Username = dataRow["Username"].ToString(),
                                    Code = dataRow["Code"].ToString(),
                                    FirstName = dataRow["FirstName"].ToString(),
                                    LastName = dataRow["LastName"].ToString(),
                                    GenderName = dataRow["GenderName"].ToString(),
                                    PayeeTypeName = dataRow["PayeeTypeName"].ToString(),
                                    Duration = int.Parse(dataRow["Duration"].ToString()),
                                    Salary = float.Parse(dataRow["Salary"].ToString())
                                };
                                totalSalary += _report.Salary;
                                // One database call per row, made before Invoke so the UI thread
                                // never waits on it.
                                int checking = clock.GetForgotToClockOut(_report.UserID, StartTimestamp, EndTimestamp, App.ConnectDB);

                                this.Dispatcher.Invoke((Action)(() =>
                                {
                                    // FindResource is called inside the Invoke because it belongs
                                    // to the control. A count of 0 gives no warning; a count of 3
                                    // gives the no_check_out text followed by " (3)".
                                    _report.Warning = checking == 0 ? "" : $"{FindResource("no_check_out")} ({checking})";
                                    reports.Add(_report);
                                    // Updated per row, so the count on screen grows as rows
                                    // arrive.
                                    runTotal.Text = reports.Count.ToString();
                                }));
                            }

                            if (reports.Count > 0)
                            {
                                this.Dispatcher.Invoke((Action)(() =>
                                {
                                    // Selects the first person, so the detail grids show someone
                                    // right after a load.
                                    dtgReport.SelectedIndex = 0;

                                    // N2 gives two decimals with group separators; for example,
                                    // 1234.5 shows as 1,234.50 under an en-US culture.
                                    tblTotalSalary.Text = totalSalary.ToString("N2");
                                }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including a parse failure on one row, ends the loop. Rows
                        // already added stay in the grid.
                        this.Dispatcher.Invoke((Action)(() => MessageBox.Show(ex.Message)));
                    }

                    // Keeps the loading image up at least half a second after the work ends. The
                    // thread is still alive during the sleep, so GetDatas calls made then are
                    // dropped.
                    Thread.Sleep(500);

                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        // Runs after errors and empty results too, so the total panel always
                        // reappears, showing "0" if nothing was summed.
                        imgLoading.Visibility = Visibility.Hidden;
                        grdTotalSalary.Visibility = Visibility.Visible;
                    }));
                });
                LoadDataThread.Start();
            }
        }

        /// <summary>
        /// Search text from SearchTextBoxUC, read by GetDatas when it builds its filter.
        /// </summary>
        private string Keyword { get; set; }
        private void HandledSearchTextBoxSignal(object sender, RoutedEventArgs e)
        {
            // The routed event's Source is the search control that raised it, not necessarily the
            // sender.
            SearchTextBoxUC searchTextBoxUC = (SearchTextBoxUC)e.Source;

            Keyword = searchTextBoxUC.Keyword;

            GetDatas();
        }

        /// <summary>
        /// Inclusive lower bound for every query on this page, as a Unix timestamp from
        /// App.ConvertToUnixTimestamp.
        /// </summary>
        private double StartTimestamp { get; set; }
        private void cldUCStartHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC calendarUC = (CalendarUC)e.Source;

            // The calendar's date is used as it comes, with no adjustment.
            StartTimestamp = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime);

            GetDatas();
        }

        /// <summary>
        /// Inclusive upper bound for every query. It is set by the Loaded handler and by the end
        /// calendar.
        /// </summary>
        private double EndTimestamp { get; set; }
        private void cldUCEndHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC calendarUC = (CalendarUC)e.Source;

            // Makes the chosen day inclusive. If SelectedDateTime is midnight at timestamp T, the
            // bound becomes T + 86400 − 1 = T + 86399, the last second of that day.
            EndTimestamp = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime.AddHours(24)) - 1;

            GetDatas();
        }

        /// <summary>
        /// Zero means no payee-type filter, as GetDatas applies it.
        /// </summary>
        private int PayeeTypeID { get; set; }
        private void payeeTypeUCHandledSignal(object sender, RoutedEventArgs e)
        {
            PayeeTypeUC payeeTypeUC = (PayeeTypeUC)e.Source;

            PayeeTypeID = payeeTypeUC.PayeeTypeID;

            GetDatas();
        }

        /// <summary>
        /// Fills the detail side for the selected summary row. It runs synchronously on the UI
        /// thread, including both database queries, then shows the two section totals and, 200 ms
        /// later, their sum. With no selection it shows the localized field labels as placeholders,
        /// and every total reads 0.00.
        /// </summary>
        private async void dtgReport_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // The totals are hidden first so they reappear only once recomputed for the new
            // selection.
            grdTotalSalaryDetail1.Visibility = Visibility.Hidden;
            grdTotalSalaryDetail2.Visibility = Visibility.Hidden;
            grdTotalSalaryDetail.Visibility = Visibility.Hidden;

            reportDetails.Clear();
            payPeriodss.Clear();

            float totalSalaryDetail1 = 0;
            float totalSalaryDetail2 = 0;
            if (dtgReport.SelectedIndex != -1)
            {
                RalreLor.Report report = dtgReport.SelectedItem as RalreLor.Report;
                SetCurrentUserInfo(report);

                // Same range and duration rules as the summary's clock filter, narrowed to this
                // user.
                string filterClocks = string.Format("where [Duration] > {0} and [UserID] = {1} and ([CheckInDate] >= {2} and [CheckInDate] <= {3}) and ([CheckOutDate] >= {4} and [CheckOutDate] <= {5})", 0, report.UserID, StartTimestamp, EndTimestamp, StartTimestamp, EndTimestamp);

                DataTable reportDetailTable = reportDetail.GetDatas(filterClocks, App.ConnectDB);
                if (reportDetailTable != null)
                {
                    // Numbering starts at 1 for each table and follows the order the query
                    // returns.
                    int no = 0;
                    foreach (DataRow dataRow in reportDetailTable.Rows)
                    {
                        RalreLor.ReportDetail _reportDetail = new RalreLor.ReportDetail()
                        {
                            No = ++no,
                            CheckInDate = double.Parse(dataRow["CheckInDate"].ToString()),
                            CheckOutDate = double.Parse(dataRow["CheckOutDate"].ToString()),
                            IsOvertime = bool.Parse(dataRow["IsOvertime"].ToString()),
                            Duration = int.Parse(dataRow["Duration"].ToString()),
                            HrsRate = double.Parse(dataRow["HrsRate"].ToString()),
                            Salary = float.Parse(dataRow["Salary"].ToString())
                        };
                        totalSalaryDetail1 += _reportDetail.Salary;

                        reportDetails.Add(_reportDetail);
                    }
                }

                // Same expiry-date range as the summary, narrowed to this user.
                string filterPayPeriods = string.Format("where pp.[UserID] = {0} and pp.[DateExpired] >= {1} and pp.[DateExpired] <= {2}", report.UserID, StartTimestamp, EndTimestamp);

                DataTable payPeriodsTable = reportDetail.GetPayPeriodsDatas(filterPayPeriods, App.ConnectDB);
                if (payPeriodsTable != null)
                {
                    int no = 0;
                    foreach (DataRow dataRow in payPeriodsTable.Rows)
                    {
                        PayPeriods _payPeriods = new PayPeriods()
                        {
                            No = ++no,
                            DateExpired = double.Parse(dataRow["DateExpired"].ToString()),
                            AdjustedHour = float.Parse(dataRow["AdjustedHour"].ToString()),
                            AdjustedRate = float.Parse(dataRow["AdjustedRate"].ToString()),
                            Salary = float.Parse(dataRow["Salary"].ToString())
                        };
                        totalSalaryDetail2 += _payPeriods.Salary;

                        payPeriodss.Add(_payPeriods);
                    }
                }
            }
            else
            {
                // Placeholder labels shown when nothing is selected. UserID is left at its default
                // of 0.
                SetCurrentUserInfo(new RalreLor.Report()
                {
                    FirstName = FindResource("first_name").ToString(),
                    LastName = FindResource("last_name").ToString(),
                    Username = FindResource("username").ToString(),
                    Code = FindResource("barcode").ToString(),
                    GenderName = FindResource("gender").ToString(),
                    PayeeTypeName = FindResource("payee_type").ToString()
                });
            }

            tblTotalSalaryDetail1.Text = totalSalaryDetail1.ToString("N2");
            grdTotalSalaryDetail1.Visibility = Visibility.Visible;

            tblTotalSalaryDetail2.Text = totalSalaryDetail2.ToString("N2");
            grdTotalSalaryDetail2.Visibility = Visibility.Visible;

            // Shows the combined total a moment after the two parts appear. For example, 100.50
            // and 20.00 show as 120.50.
            await Task.Delay(200);

            tblTotalSalaryDetail.Text = (totalSalaryDetail1 + totalSalaryDetail2).ToString("N2");
            grdTotalSalaryDetail.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Copies the identity and label fields into the bound CurrentReport. Duration, Salary and
        /// Warning are not copied.
        /// </summary>
        private async void SetCurrentUserInfo(RalreLor.Report _report)
        {
            CurrentReport.UserID = _report.UserID;
            CurrentReport.FirstName = _report.FirstName;
            CurrentReport.LastName = _report.LastName;
            CurrentReport.Username = _report.Username;
            CurrentReport.Code = _report.Code;
            CurrentReport.GenderName = _report.GenderName;
            CurrentReport.PayeeTypeName = _report.PayeeTypeName;

            await Task.Delay(0);
        }

        /// <summary>
        /// Builds the all-employee HTML from the loaded reports collection. The print itself
        /// happens in the DocumentCompleted handler once the browser has parsed the text.
        /// </summary>
        private async void btnPrintAll_Click(object sender, RoutedEventArgs e)
        {
            Forms.WebBrowser allReportWebBrowser = new Forms.WebBrowser();
            allReportWebBrowser.DocumentText = await CreateHTMLAllReport();

            allReportWebBrowser.DocumentCompleted += allReportWebBrowser_DocumentCompleted;
        }

        /// <summary>
        /// Parents the browser to PrintForm and shows the form modally; the zero-interval timer
        /// closes it. Only after ShowDialog returns does the print preview dialog open for the
        /// loaded document.
        /// </summary>
        private void allReportWebBrowser_DocumentCompleted(object sender, Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            if (sender != null)
            {
                Forms.WebBrowser webBrowser = (Forms.WebBrowser)sender;
                webBrowser.Parent = PrintForm;

                DispatcherTimer.Start();
                PrintForm.ShowDialog();

                webBrowser.ShowPrintPreviewDialog();
            }
        }

        /// <summary>
        /// Stops itself first so the timer fires once per print, then closes PrintForm, which lets
        /// the blocked ShowDialog return.
        /// </summary>
        private async void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer.Stop();
            PrintForm.Close();

            await Task.Delay(0);
        }

        /// <summary>
        /// Same flow as btnPrintAll_Click, but prints the selected person's detail.
        /// </summary>
        private async void btnPrintReportDetail_Click(object sender, RoutedEventArgs e)
        {
            Forms.WebBrowser reportDetailWebBrowser = new Forms.WebBrowser();
            reportDetailWebBrowser.DocumentText = await CreateHTMLReportDetail();

            reportDetailWebBrowser.DocumentCompleted += reportDetailWebBrowser_DocumentCompleted;
        }

        /// <summary>
        /// Same hosting sequence as allReportWebBrowser_DocumentCompleted: parent to PrintForm, let
        /// the timer close the modal form, then open the print preview.
        /// </summary>
        private void reportDetailWebBrowser_DocumentCompleted(object sender, Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            if (sender != null)
            {
                Forms.WebBrowser webBrowser = (Forms.WebBrowser)sender;

                webBrowser.Parent = PrintForm;

                DispatcherTimer.Start();
                PrintForm.ShowDialog();

                webBrowser.ShowPrintPreviewDialog();
            }
        }

        /// <summary>
        /// Builds a print page of the summary: a heading with the date range, then a six-column
        /// table with one row per loaded report, a dashed rule after each row and a total row.
        /// Names and labels from the data are HTML-encoded. Localized headers and converter output
        /// are inserted as they are. The total is summed again from reports, not read from the
        /// screen.
        /// </summary>
        private async Task<string> CreateHTMLAllReport()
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

            TimestampToDateConverter converter = new TimestampToDateConverter();
            // The converter is called directly, outside any binding, with null target type,
            // parameter and culture.
            htmlBuilder.Append(string.Format("<tr><td><div><p class='p1'>{0}: {1} - {2}</p></div></td></tr>", FindResource("salary_of_all_employees").ToString(), converter.Convert(StartTimestamp, null, null, null), converter.Convert(EndTimestamp, null, null, null)));

            htmlBuilder.Append("<tr><td><table class='table1'>");

            htmlBuilder.Append(string.Format("<tr><th>{0}</th> <th>{1}</th> <th>{2}</th> <th class='th1'>{3}</th> <th class='th3'>{4}</th> <th class='th3'>{5}</th> </tr>", FindResource("username").ToString(), FindResource("barcode").ToString(), FindResource("full_name").ToString(), FindResource("payee_type").ToString(), FindResource("duration").ToString(), FindResource("salary").ToString()));

            float totalSalary = 0;
            IdToBarcodeConverter _idToBarcodeConverter = new IdToBarcodeConverter();
            DurationToTimeConverter durationToTimeConverter = new DurationToTimeConverter();
            // Iterates the collection GetDatas fills, so this should run only when no load is
            // adding rows.
            foreach (RalreLor.Report _report in reports)
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.Append(string.Format("<td>{0}</td>", WebUtility.HtmlEncode(_report.Username)));

                htmlBuilder.Append(string.Format("<td>{0}</td>", _idToBarcodeConverter.Convert(_report.UserID, null, null, null)));

                htmlBuilder.Append(string.Format("<td>{0} {1}</td>", WebUtility.HtmlEncode(_report.FirstName), WebUtility.HtmlEncode(_report.LastName)));

                htmlBuilder.Append(string.Format("<td class='td1'>{0}</td>", WebUtility.HtmlEncode(_report.PayeeTypeName)));

                htmlBuilder.Append(string.Format("<td class='td2'>{0}</td>", durationToTimeConverter.Convert(_report.Duration, null, null, null)));

                htmlBuilder.Append(string.Format("<td class='td2'>{0}</td>", _report.Salary.ToString("N2")));
                htmlBuilder.Append("</tr>");

                htmlBuilder.Append("<tr><td colspan='6'><hr class='hr1'/></td></tr>");

                totalSalary += _report.Salary;
            }

            htmlBuilder.Append(string.Format("<tr><td colspan='2' class='td3 td4' style='font-size:13px; font-weight:550;'>{0}</td><td colspan='5' class='td2 td4' style='font-size:14px; font-weight:550;'>{1}</td></tr>", FindResource("total").ToString(), totalSalary.ToString("N2")));
            htmlBuilder.Append(string.Format("<tr><td colspan='6'><hr class='hr2'/></td></tr>"));
            htmlBuilder.Append("</table></td></tr>");

            htmlBuilder.Append("</table>");
            htmlBuilder.Append("</body>");
            htmlBuilder.Append("</html>");

            await Task.Delay(0);
            return htmlBuilder.ToString();
        }

        /// <summary>
        /// Builds a print page for whoever is in CurrentReport. It has a user-info header, the
        /// clock-session table with its total, a right-aligned pay-period table with its total, and
        /// a final line with their sum. It reads the in-memory detail collections, so it prints the
        /// current selection as shown.
        /// </summary>
        private async Task<string> CreateHTMLReportDetail()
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

            // The person's name spans the five header columns as a centered title.
            htmlBuilder.Append(string.Format("<tr><td colspan='5' class='title1'>{0} {1}</td></tr>", WebUtility.HtmlEncode(CurrentReport.FirstName), WebUtility.HtmlEncode(CurrentReport.LastName)));
            htmlBuilder.Append(string.Format("<tr><td> <p class='info1'>{0}</p></td>", FindResource("username").ToString()));
            htmlBuilder.Append(string.Format("<td><p class='info2'>{0}</p></td>", WebUtility.HtmlEncode(CurrentReport.Username)));

            // Empty spacer cell between the two label/value pairs on each header row.
            htmlBuilder.Append(string.Format("<td width='20px'></td>"));

            htmlBuilder.Append(string.Format("<td><p class='info1'>{0}</p></td>", FindResource("barcode").ToString()));
            htmlBuilder.Append(string.Format("<td><p class='info2'>{0}</p></td></tr>", new IdToBarcodeConverter().Convert(CurrentReport.UserID, null, null, null)));

            htmlBuilder.Append(string.Format("<tr><td class='info1'>{0}</p></td>", FindResource("gender").ToString()));
            htmlBuilder.Append(string.Format("<td><p class='info2'>{0}</p></td>", WebUtility.HtmlEncode(CurrentReport.GenderName)));

            htmlBuilder.Append(string.Format("<td width='20px'></td>"));

            htmlBuilder.Append(string.Format("<td><p class='info1'>{0}</p></td>", FindResource("payee_type").ToString()));
            htmlBuilder.Append(string.Format("<td><p class='info2'>{0}</p></td></tr>", WebUtility.HtmlEncode(CurrentReport.PayeeTypeName)));

            htmlBuilder.Append("</table>");

            htmlBuilder.Append("<table class='table1'>");

            htmlBuilder.Append(string.Format("<tr><th>{0}</th> <th>{1}</th> <th>{2}</th> <th class='th1'>{3}</th> <th class='th3'>{4}</th> <th class='th3'>{5}</th> <th class='th3'>{6}</th> </tr>", FindResource("no").ToString(), FindResource("check_in_date").ToString(), FindResource("check_out_date").ToString(), FindResource("overtime").ToString(), FindResource("duration").ToString(), FindResource("hrs_rate").ToString(), FindResource("salary").ToString()));

            float totalSalaryDetail1 = 0;
            TimestampToDateTimeConverter timestampToDateTimeConverter = new TimestampToDateTimeConverter();
            DurationToTimeConverter durationToTimeConverter = new DurationToTimeConverter();
            foreach (RalreLor.ReportDetail _reportDetail in reportDetails)
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.Append(string.Format("<td>{0}</td>", _reportDetail.No));

                htmlBuilder.Append(string.Format("<td>{0}</td>", timestampToDateTimeConverter.Convert(_reportDetail.CheckInDate, null, null, null)));

                htmlBuilder.Append(string.Format("<td>{0}</td>", timestampToDateTimeConverter.Convert(_reportDetail.CheckOutDate, null, null, null)));

                // IsOvertime is printed with bool's ToString, so the cell reads True or False.
                htmlBuilder.Append(string.Format("<td class='td1'>{0}</td>", _reportDetail.IsOvertime));

                // The same converter formats session durations here and adjusted hours in the
                // pay-period table.
                htmlBuilder.Append(string.Format("<td class='td2'>{0}</td>", durationToTimeConverter.Convert(_reportDetail.Duration, null, null, null)));

                htmlBuilder.Append(string.Format("<td class='td2'>{0}</td>", _reportDetail.HrsRate.ToString("N2")));

                htmlBuilder.Append(string.Format("<td class='td2'>{0}</td>", _reportDetail.Salary.ToString("N2")));
                htmlBuilder.Append("</tr>");

                htmlBuilder.Append("<tr><td colspan='7'><hr class='hr1'/></td></tr>");

                totalSalaryDetail1 += _reportDetail.Salary;
            }

            // Section total for the clock sessions, summed from the same items listed above.
            htmlBuilder.Append(string.Format("<tr><td colspan='2' class='td3 td4' style='font-size:13px; font-weight:550;'>{0}</td><td colspan='5' class='td2 td4' style='font-size:14px; font-weight:550;'>{1}</td></tr>", FindResource("total").ToString(), totalSalaryDetail1.ToString("N2")));
            htmlBuilder.Append(string.Format("<tr><td colspan='7'><hr class='hr2'/></td></tr>"));
            htmlBuilder.Append("</table></td></tr>");

            // Pay periods get their own table, aligned to the right of the page.
            htmlBuilder.Append("<tr><td><table align='right' class='table2'>");

            htmlBuilder.Append(string.Format("<tr><th>{0}</th> <th class='th2'>{1}</th> <th class='th2'>{2}</th> <th class='th2'>{3}</th> <th class='th2'>{4}</th> </tr>", FindResource("no").ToString(), FindResource("date_expired").ToString(), FindResource("adjusted_hour").ToString(), FindResource("adjusted_rate").ToString(), FindResource("salary").ToString()));

            float totalSalaryDetail2 = 0;
            // Pay-period expiry is shown as a date only, while check-in and check-out above show
            // date and time.
            TimestampToDateConverter timestampToDateConverter = new TimestampToDateConverter();
            foreach (PayPeriods _payPeriods in payPeriodss)
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.Append(string.Format("<td>{0}</td>", _payPeriods.No));

                htmlBuilder.Append(string.Format("<td class='td2 th2'>{0}</td>", timestampToDateConverter.Convert(_payPeriods.DateExpired, null, null, null)));

                htmlBuilder.Append(string.Format("<td class='td2 th2'>{0}</td>", durationToTimeConverter.Convert(_payPeriods.AdjustedHour, null, null, null)));

                htmlBuilder.Append(string.Format("<td class='td2 th2'>{0}</td>", _payPeriods.AdjustedRate.ToString("N2")));

                htmlBuilder.Append(string.Format("<td class='td2 th2'>{0}</td>", _payPeriods.Salary.ToString("N2")));
                htmlBuilder.Append("</tr>");

                htmlBuilder.Append("<tr><td colspan='5'><hr class='hr1'/></td></tr>");

                totalSalaryDetail2 += _payPeriods.Salary;
            }

            // Section total for pay periods, spanning the remaining three columns.
            htmlBuilder.Append(string.Format("<tr><td colspan='2' class='td3 td4' style='font-size:13px; font-weight:550;'>{0}</td><td colspan='3' class='td2 td4' style='font-size:14px; font-weight:550;'>{1}</td></tr>", FindResource("total").ToString(), totalSalaryDetail2.ToString("N2")));
            htmlBuilder.Append(string.Format("<tr><td colspan='5'><hr class='hr2'/></td></tr>"));
            htmlBuilder.Append("</table></td></tr>");

            htmlBuilder.Append("<tr><td><table class='table1'>");
            // Grand total of both sections, the same sum the page shows in tblTotalSalaryDetail.
            htmlBuilder.Append(string.Format("<tr><td class='td3 td4' style='font-size:13.5px; font-weight:550;'>{0}</td><td class='td2 td4' style='font-size:15px; font-weight:550;'>{1}</td></tr>", FindResource("total").ToString(), (totalSalaryDetail1 + totalSalaryDetail2).ToString("N2")));
            htmlBuilder.Append(string.Format("<tr><td colspan='2'><hr class='hr2'/></td></tr>"));
            htmlBuilder.Append("</table></td></tr>");

            htmlBuilder.Append("</table>");

            htmlBuilder.Append("</body>");
            htmlBuilder.Append("</html>");

            await Task.Delay(0);
            return htmlBuilder.ToString();
        }
    }
}
