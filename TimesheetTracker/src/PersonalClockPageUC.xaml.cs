/*
 * Shows one user's clock-in and clock-out records over a date range and can print them as a
 * report. On load the range defaults to midnight 30 days ago up to now. Changing either calendar
 * recomputes a Unix timestamp and reloads. GetDatas runs the database queries on a background
 * thread and sends every UI change through the Dispatcher. It fills the shared clocks collection,
 * which both the grid and CreateHTML read. Printing turns that collection into HTML, loads it into
 * a WinForms WebBrowser, and opens a print preview once the document has completed.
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
using System.Windows.Media;
using System.Windows.Threading;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for PersonalClockPageUC.xaml
    /// </summary>
    public partial class PersonalClockPageUC : UserControl
    {
        /// <summary>
        /// Background loader thread. GetDatas starts a new one only when this is null or finished,
        /// so a reload requested while a load is running is dropped rather than queued.
        /// </summary>
        Thread LoadDataThread { get; set; }

        #region PRINT
        //Declare Print
        readonly System.Windows.Forms.Form PrintForm = new System.Windows.Forms.Form { Width = 600, Height = 900, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen, Opacity = 0 };

        /// <summary>
        /// Zero-interval timer used by webBrowser_DocumentCompleted. Its tick runs once the modal
        /// loop of PrintForm.ShowDialog is pumping and closes the form, which lets ShowDialog
        /// return so the print preview can open.
        /// </summary>
        private readonly DispatcherTimer DispatcherTimer = new DispatcherTimer { Interval = new TimeSpan(0) };
        private async void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire only once per print.
            DispatcherTimer.Stop();
            PrintForm.Close();
            await Task.Delay(0);
        }
        #endregion

        TST_ConnectDB.User user = new TST_ConnectDB.User();

        RalreLor.User currentUser = new RalreLor.User();

        TST_ConnectDB.Clock clock = new TST_ConnectDB.Clock();

        TST_ConnectDB.CheckWorkingTime checkWorkingTime = new TST_ConnectDB.CheckWorkingTime();
        /// <summary>
        /// Bound to dtgClocks, filled by the loader thread and read by CreateHTML. Because it is
        /// bound to the grid, it is only changed inside Dispatcher.Invoke.
        /// </summary>
        ObservableCollection<RalreLor.Clock> clocks = new ObservableCollection<RalreLor.Clock>();

        public PersonalClockPageUC()
        {
            InitializeComponent();

            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "clock");

            cldUCStart.tblTitle.SetResourceReference(TextBlock.TextProperty, "start");
            cldUCEnd.tblTitle.SetResourceReference(TextBlock.TextProperty, "end");

            // Bound once here. SetCurrentUserInfo later updates the properties of this same object
            // instead of replacing it, so the binding stays attached.
            grdUserInfo.DataContext = currentUser;
            dtgClocks.ItemsSource = clocks;

            DispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
        }

        private async void PersonalClockPageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // The back button is shown only when App.IsManager is true.
            btnBack.Visibility = App.IsManager ? Visibility.Visible : Visibility.Collapsed;

            // The start is midnight 30 days back. Loaded at 14:00 on the 31st, it becomes 00:00 on
            // the 1st. The end below is the current moment, not the end of today, unlike the end
            // set by cldUCEndHandledSignal.
            DateTime start_selectedDateTime = DateTime.Now.Date.AddDays(-30);
            this.start_timestamp = App.ConvertToUnixTimestamp(start_selectedDateTime);
            cldUCStart.tblSelectedDate.Text = start_selectedDateTime.ToString("MM/dd/yyyy");

            DateTime end_selectedDateTime = DateTime.Now;
            this.end_timestamp = App.ConvertToUnixTimestamp(end_selectedDateTime);
            cldUCEnd.tblSelectedDate.Text = end_selectedDateTime.ToString("MM/dd/yyyy");

            GetDatas();
            await Task.Delay(0);
        }

        #region GET DATAS AND DISPLAY
        private void GetDatas()
        {
            // Guard against overlapping loads. A second call while a load is running does nothing.
            if (LoadDataThread == null || !LoadDataThread.IsAlive)
            {
                LoadDataThread = new Thread(() =>
                {
                    try
                    {
                        // Invoke is synchronous, so the grid is cleared and the count reset before
                        // any new row is added.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            imgLoading.Visibility = Visibility.Visible;
                            clocks.Clear();
                            runTotal.Text = "0";
                        }));

                        // Reads the row for App.UserID, used to fill the user header on screen and
                        // in the printed report.
                        DataTable dtCurrentUser = user.GetDatas(string.Format("where u.[UserID] = {0}", App.UserID), App.ConnectDB);
                        if (dtCurrentUser != null && dtCurrentUser.Rows.Count > 0)
                        {
                            SetCurrentUserInfo(dtCurrentUser.Rows[0]);
                        }

                        // A record matches when either its check-in or its check-out timestamp
                        // falls within start..end, both ends inclusive, so shifts that cross a
                        // range edge are still listed. When App.UserID is 0 the user filter is
                        // left out and records of every user come back.
                        string condition = string.Format("where ((c.[CheckInDate] >= {0} and c.[CheckInDate] <= {1}) or (c.[CheckOutDate] >= {2} and c.[CheckOutDate] <= {3})) {4}", start_timestamp, end_timestamp, start_timestamp, end_timestamp, App.UserID == 0 ? "" : string.Format(" and c.[UserID] = {0}", App.UserID));
                        DataTable dtClock = clock.GetDatas(condition, App.ConnectDB);
                        if (dtClock != null)
                        {
                            foreach (DataRow dr in dtClock.Rows)
                            {
                                // Each column is turned into text and then parsed. A value that
                                // does not parse throws, which stops the loop and shows the
                                // message from the catch. Rows already added stay in the grid.
                                RalreLor.Clock _clock = new RalreLor.Clock
                                {
                                    CheckID = int.Parse(dr["CheckID"].ToString()),
                                    UserID = int.Parse(dr["UserID"].ToString()),
                                    Username = dr["Username"].ToString(),
                                    Code = dr["Code"].ToString(),
                                    FirstName = dr["FirstName"].ToString(),
                                    LastName = dr["LastName"].ToString(),
                                    CheckInDate = double.Parse(dr["CheckInDate"].ToString()),
                                    CheckOutDate = double.Parse(dr["CheckOutDate"].ToString()),
                                    Duration = double.Parse(dr["Duration"].ToString()),
                                    HrsRate = double.Parse(dr["HrsRate"].ToString()),
                                    IsOvertime = bool.Parse(dr["IsOvertime"].ToString()),
                                    CheckInNote = string.IsNullOrWhiteSpace(dr["CheckInNote"].ToString()) ? "" : dr["CheckInNote"].ToString(),
                                    CheckOutNote = string.IsNullOrWhiteSpace(dr["CheckOutNote"].ToString()) ? "" : dr["CheckOutNote"].ToString(),
                                };

                                // A CheckOutDate of 0 or less means there is no check-out yet. The
                                // check-out is painted with the red brush and the shift shows the
                                // "none" text. Otherwise GetWorkingTime builds the shift text.
                                if (_clock.CheckOutDate <= 0)
                                {
                                    _clock.CheckOutSolidColorBrush = System.Windows.Application.Current.FindResource("redF94F4F") as SolidColorBrush;
                                    _clock.WorkingShift = System.Windows.Application.Current.FindResource("none").ToString();
                                }
                                else
                                {
                                    GetWorkingTime(_clock);
                                }
                                // Rows are added one at a time on the UI thread, so the grid and
                                // the total grow while loading.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    clocks.Add(_clock);
                                    runTotal.Text = clocks.Count.ToString();
                                }));
                            }
                        }
                    }
                    catch (Exception ex) { this.Dispatcher.Invoke(new Action(() => MessageBox.Show(ex.Message))); }
                    // Runs after both success and failure. The half-second pause keeps the loading
                    // image visible briefly even when the load is fast, then hides it.
                    Thread.Sleep(500);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        imgLoading.Visibility = Visibility.Hidden;
                    }));
                });
                LoadDataThread.Start();
            }
        }

        /// <summary>
        /// Appends one "open : close" pair to WorkingShift for each working-time row of the check,
        /// with times formatted by App.TimestampToTime, and puts " - " between pairs. Two rows give
        /// "A : B - C : D". The awaited Task.Delay(0) is already complete, so the whole body runs
        /// synchronously on the loader thread before the clock is added to the grid.
        /// </summary>
        private async void GetWorkingTime(RalreLor.Clock _clock)
        {
            DataTable dtWorkingTime = checkWorkingTime.GetDatas(string.Format("where cwt.[CheckID] = {0}", _clock.CheckID), App.ConnectDB);
            if (dtWorkingTime != null)
            {
                int count = dtWorkingTime.Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    _clock.WorkingShift += string.Format("{0} : {1}", App.TimestampToTime(dtWorkingTime.Rows[i]["OpenTime"].ToString()), App.TimestampToTime(dtWorkingTime.Rows[i]["CloseTime"].ToString()));
                    if (i < count - 1)
                    {
                        _clock.WorkingShift += " - ";
                    }
                }
            }
            await Task.Delay(0);
        }

        /// <summary>
        /// Called from the loader thread. It copies the row into the bound currentUser, and the
        /// await on an already completed delay keeps it synchronous.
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
        #endregion

        #region DATE TIME
        /// <summary>
        /// Unix timestamp of the range start, written by the UI handlers and read by the loader
        /// thread when it builds the query.
        /// </summary>
        double start_timestamp;
        private void cldUCStartHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC cld = (CalendarUC)e.Source;
            this.start_timestamp = App.ConvertToUnixTimestamp(cld.SelectedDateTime);
            GetDatas();
        }

        double end_timestamp;
        private void cldUCEndHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC cld = (CalendarUC)e.Source;
            // Adds 24 hours and subtracts one second so the whole selected day is included. A day
            // starting at timestamp T gives an end of T + 86399.
            end_timestamp = App.ConvertToUnixTimestamp(cld.SelectedDateTime.AddHours(24)) - 1;
            GetDatas();
        }
        #endregion

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Resets App.UserID to 0 before going back. In GetDatas, 0 means no user filter.
            App.UserID = 0;
            App.MainFrame.GoBack();
        }

        #region PRINT REPORT
        private async void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A new WebBrowser is created for each print. The HTML loads asynchronously, and
            // webBrowser_DocumentCompleted continues the print once it is ready.
            System.Windows.Forms.WebBrowser webBrowser = new System.Windows.Forms.WebBrowser();
            webBrowser.DocumentText = await CreateHTML();
            webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
        }

        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // The timer must start before ShowDialog, because ShowDialog blocks until the tick
            // closes PrintForm. Only then does the preview dialog open for the browser hosted in
            // that form.
            if (sender != null)
            {
                System.Windows.Forms.WebBrowser browser = (System.Windows.Forms.WebBrowser)sender;
                browser.Parent = PrintForm;
                DispatcherTimer.Start();
                PrintForm.ShowDialog();
                browser.ShowPrintPreviewDialog();
            }
        }

        /// <summary>
        /// Builds the report as one HTML string. First comes a header table with the user's name,
        /// username, barcode, gender and payee type, then one row per loaded clock followed by a
        /// dashed separator row. Labels come from resources, and user-entered text is HTML-encoded.
        /// </summary>
        private async Task<string> CreateHTML()
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html xmlns='http://www.w3.org/1999/xhtml'>");
            html.Append("<head>");
            html.Append("<meta http-equiv='Content - Type' content='text / html; charset = utf - 8' />");
            html.Append("<title>Order details</title>");
            html.Append("<style>");
            html.Append(".title1 {text-align:center; font-size:22.5px; padding-bottom:5px;}");
            html.Append(".info1 {text-align:right; color:#757575; font-size:14px;}");
            html.Append(".info2 {text-align:left; margin-left:5px; color:#212121; font-size:14px;}");
            html.Append(".table1 {border-collapse: collapse; margin-top:20px; width:100%;}");
            html.Append("td {color:#212121; font-size:12px;}");
            html.Append(".td1 {text-align: right;}");
            html.Append(".td2 {font-style:italic; padding-left:5px;}");
            html.Append(".td3 {text-align: center;}");
            html.Append("th {color:#212121; font-size:14px; text-align:left; font-weight:550; padding-bottom:10px;}");
            html.Append(".th1 {text-align:center;}");
            html.Append(".th2 {padding-left:5px;}");
            html.Append(".hr1 {border: 1px dashed #ababab; margin: 2px auto; border-style: none none dashed; color: #fff; background-color: #fff;}");
            html.Append("</style>");
            html.Append("</head>");
            html.Append("<body>");

            //User info
            html.Append("<table align='center'>");
            html.AppendFormat("<tr><td colspan='5' class='title1'>{0} {1}</td></tr>", WebUtility.HtmlEncode(currentUser.FirstName), WebUtility.HtmlEncode(currentUser.LastName));
            html.AppendFormat("<tr><td> <p class='info1'>{0}</p></td>", FindResource("username").ToString());
            html.AppendFormat("<td><p class='info2'>{0}</p></td>", WebUtility.HtmlEncode(currentUser.Username));
            html.Append("<td width='20px'></td>");
            html.AppendFormat("<td><p class='info1'>{0}</p></td>", FindResource("barcode").ToString());
            // The barcode text comes from IdToBarcodeConverter applied to the UserID.
            html.AppendFormat("<td><p class='info2'>{0}</p></td></tr>", new IdToBarcodeConverter().Convert(currentUser.UserID, null, null, null));
            html.AppendFormat("<tr><td class='info1'>{0}</p></td>", FindResource("gender").ToString());
            html.AppendFormat("<td><p class='info2'>{0}</p></td>", WebUtility.HtmlEncode(currentUser.GenderName));
            html.Append("<td width='20px'></td>");
            html.AppendFormat("<td><p class='info1'>{0}</p></td>", FindResource("payee_type").ToString());
            html.AppendFormat("<td><p class='info2'>{0}</p></td></tr>", WebUtility.HtmlEncode(currentUser.PayeeTypeName));
            html.Append("</table>");

            //Clocks
            html.Append("<table class='table1'>");
            html.AppendFormat("<tr><th>{0}</th> <th>{1}</th> <th class='th1'>{2}</th> <th class='th1'>{3}</th> <th class='th1'>{4}</th> <th class='th2'>{5}</th> <th class='th2'>{6}</th> </tr>",
                FindResource("check_in_date").ToString(),
                FindResource("check_out_date").ToString(),
                FindResource("duration").ToString(),
                FindResource("hrs_rate").ToString(),
                FindResource("overtime").ToString(),
                FindResource("check_in_note").ToString(),
                FindResource("check_out_note").ToString());

            TimestampToDateTimeConverter dateTimeConverter = new TimestampToDateTimeConverter();
            DurationToTimeConverter durationConverter = new DurationToTimeConverter();
            // Reads clocks as it is at the moment of printing, so only rows loaded so far appear
            // in the report.
            foreach (RalreLor.Clock item in clocks)
            {
                html.Append("<tr>");
                // Timestamps go through TimestampToDateTimeConverter and the duration through
                // DurationToTimeConverter. HrsRate and IsOvertime are written as their raw values.
                html.AppendFormat("<td>{0}</td>", dateTimeConverter.Convert(item.CheckInDate, null, null, null));
                html.AppendFormat("<td>{0}</td>", dateTimeConverter.Convert(item.CheckOutDate, null, null, null));
                html.AppendFormat("<td class='td1'>{0}</td>", durationConverter.Convert(item.Duration, null, null, null));
                html.AppendFormat("<td class='td1'>{0}</td>", item.HrsRate);
                html.AppendFormat("<td class='td3'>{0}</td>", item.IsOvertime);
                html.AppendFormat("<td class='td2'>{0}</td>", string.IsNullOrWhiteSpace(item.CheckInNote) ? "" : WebUtility.HtmlEncode(item.CheckInNote));
                html.AppendFormat("<td class='td2'>{0}</td>", string.IsNullOrWhiteSpace(item.CheckOutNote) ? "" : WebUtility.HtmlEncode(item.CheckOutNote));
                html.Append("</tr>");
                // Separator row spanning all seven columns of the header row.
                html.Append("<tr><td colspan='7'><hr class='hr1'/></td></tr>");
            }
            html.Append("</table>");
            html.Append("</body>");
            html.Append("</html>");
            await Task.Delay(0);
            return html.ToString();
        }
        #endregion
    }
}
