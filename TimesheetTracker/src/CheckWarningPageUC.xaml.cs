/*
 * Lists check-in and check-out warnings for a date range, reloads them whenever the range or the
 * search keyword changes, and prints the list. GetDatas builds a SQL where clause from the user's
 * role and the two Unix timestamps. Managers match any user by keyword, while others see only
 * their own username. The clause runs on a background thread through checkWarning.GetDatas, and
 * each row becomes a display item added to the bound collection on the UI thread. Printing writes
 * the current collection as HTML into a WinForms web browser and opens its print preview, using an
 * invisible form and a zero-interval timer.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for CheckWarningPageUC.xaml
    /// </summary>
    public partial class CheckWarningPageUC : UserControl
    {
        /// <summary>
        /// Holds the last background load, so GetDatas can tell whether one is still running.
        /// </summary>
        System.Threading.Thread LoadDataThread { get; set; }

        TST_ConnectDB.CheckWarning checkWarning = new TST_ConnectDB.CheckWarning();
        ObservableCollection<RalreLor.CheckWarning> checkWarnings = new ObservableCollection<RalreLor.CheckWarning>();

        public CheckWarningPageUC()
        {
            InitializeComponent();

            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "warnings");
            cldUCStart.tblTitle.SetResourceReference(TextBlock.TextProperty, "start");
            cldUCEnd.tblTitle.SetResourceReference(TextBlock.TextProperty, "end");
            
            dtgWarnings.ItemsSource = checkWarnings;
            // Wired once here, so every print reuses the same timer and form. The first tick stops
            // the timer and closes the invisible form.
            DispatcherTimer.Tick += (obj, re) => { DispatcherTimer.Stop(); PrintForm.Close(); };
        }
        /// <summary>
        /// Sets the default range and loads data each time the control is loaded, and shows the
        /// search box only to managers.
        /// </summary>
        private async void WarningsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Hiển thị searchTextBoxUC.
            if (App.IsManager)
            {
                searchTextBoxUC.Visibility = Visibility.Visible;
            }
            else
            {
                searchTextBoxUC.Visibility = Visibility.Collapsed;
            }

            // Lấy thời gian 30 ngày trước đến hiện tại.
            DateTime startDate = DateTime.Now.Date.AddDays(-30);
            // The range starts at midnight 30 days ago and ends at the current moment, not at the
            // end of today.
            StartTimestamp = App.ConvertToUnixTimestamp(startDate);
            cldUCStart.tblSelectedDate.Text = startDate.ToString("MM/dd/yyyy");

            DateTime endDate = DateTime.Now;
            EndTimestamp = App.ConvertToUnixTimestamp(endDate);
            cldUCEnd.tblSelectedDate.Text = endDate.ToString("MM/dd/yyyy");

            GetDatas();

            await System.Threading.Tasks.Task.Delay(0);
        }

        #region Filter
        string Keyword { get; set; }
        /// <summary>
        /// The keyword is read only by the manager filter, and any change triggers a reload.
        /// </summary>
        private void HandledSearchTextBoxSignal(object sender, RoutedEventArgs e)
        {
            SearchTextBoxUC searchTextBoxUC = (SearchTextBoxUC)e.Source;
            Keyword = searchTextBoxUC.Keyword;
            GetDatas();
        }
        double StartTimestamp { get; set; }
        private void cldUCStartHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC calendarUC = (CalendarUC)e.Source;
            StartTimestamp =  App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime);
            GetDatas();
        }
        double EndTimestamp { get; set; }
        private void cldUCEndHandledSignal(object sender, RoutedEventArgs e)
        {
            CalendarUC calendarUC = (CalendarUC)e.Source;
            // Moves the end to the last second of the chosen day. If that day's midnight converts
            // to T, the end is T + 86400 - 1 = T + 86399, so check-ins later that day still match.
            EndTimestamp = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime.AddHours(24)) - 1;
            GetDatas();
        }
        #endregion Filter

        #region GetDatas
        /// <summary>
        /// A call made while a load is still running does nothing. A range or keyword change made
        /// during a load therefore takes effect only at the next call.
        /// </summary>
        private void GetDatas()
        {
            if (LoadDataThread == null || !LoadDataThread.IsAlive)
            {
                LoadDataThread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        // The bound collection and the text fields belong to the UI thread, so
                        // this worker thread changes them only through Dispatcher.Invoke.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            imgLoading.Visibility = Visibility.Visible;                            
                            checkWarnings.Clear();
                            runTotal.Text = "0";
                        }));

                        string filter = string.Empty;
                        if (App.IsManager)
                        {
                            // Doubling each single quote keeps a quote typed in the keyword from
                            // ending the SQL string literal it is placed in.
                            string keyword = (Keyword ?? string.Empty).Replace("'", "''");
                            // A row matches when the name fields contain the keyword and either
                            // its check-in or its check-out falls within the range, bounds
                            // included.
                            filter = string.Format(@"where (u.[Username] like '%{0}%' or u.[Code] like '%{1}%' or u.[FirstName] like '%{2}%' or u.[LastName] like '%{3}%') and ((c.[CheckInDate] >= {4} and c.[CheckInDate] <= {5}) or (c.[CheckOutDate] >= {6} and c.[CheckOutDate] <= {7}))", keyword, keyword, keyword, keyword, StartTimestamp, EndTimestamp, StartTimestamp, EndTimestamp);
                        }
                        else
                        {
                            string username = (App.Username ?? string.Empty).Replace("'", "''");
                            filter = string.Format(@"where u.[Username] = '{0}' and ((c.[CheckInDate] >= {1} and c.[CheckInDate] <= {2}) or (c.[CheckOutDate] >= {3} and c.[CheckOutDate] <= {4}))", username, StartTimestamp, EndTimestamp, StartTimestamp, EndTimestamp);
                        }

                        DurationToTimeConverter converter = new DurationToTimeConverter();

                        DataTable table = checkWarning.GetDatas(filter, App.ConnectDB);
                        if (table != null)
                        {
                            foreach (DataRow row in table.Rows)
                            {
                                RalreLor.CheckWarning warning = new RalreLor.CheckWarning()
                                {
                                    UserID = int.Parse(row["UserID"].ToString()),
                                    Username = row["Username"].ToString(),
                                    FirstName = row["FirstName"].ToString(),
                                    LastName = row["LastName"].ToString(),
                                    Warning = Application.Current.FindResource(row["Warning"].ToString()).ToString()
                                };

                                // The keys come_in_late and come_back are measured from check-in
                                // against OpenTime. Every other warning key is measured from
                                // check-out against CloseTime.
                                bool isCheckin = row["Warning"].ToString().CompareTo("come_in_late") == 0 || row["Warning"].ToString().CompareTo("come_back") == 0;
                                int currentTime = 0;
                                if (isCheckin)
                                {
                                    double currentTimestamp = double.Parse(row["CheckInDate"].ToString());
                                    DateTime checkinTime = App.ConvertFromUnixTimestamp(currentTimestamp);
                                    // Turns the check-in into seconds since midnight. For example,
                                    // 08:15:30 gives 8*3600 + 15*60 + 30 = 29730.
                                    currentTime = checkinTime.Hour * 3600 + checkinTime.Minute * 60 + checkinTime.Second;

                                    int openTime = int.Parse(row["OpenTime"].ToString());

                                    // OpenTime is subtracted as seconds of the day. With OpenTime
                                    // 28800 (08:00) and the check-in above, the converter receives
                                    // 29730 - 28800 = 930 seconds late.
                                    warning.DurationWarning = string.Format(@"{0} ({1})", checkinTime.ToString("MM/dd/yyyy"), converter.Convert(currentTime - openTime, null, null, null));
                                }
                                else
                                {
                                    double currentTimestamp = double.Parse(row["CheckOutDate"].ToString());
                                    DateTime checkoutTime = App.ConvertFromUnixTimestamp(currentTimestamp);
                                    currentTime = checkoutTime.Hour * 3600 + checkoutTime.Minute * 60 + checkoutTime.Second;

                                    int closeTime = int.Parse(row["CloseTime"].ToString());

                                    // The order is reversed for check-outs, giving how many
                                    // seconds before CloseTime the user left.
                                    warning.DurationWarning = string.Format(@"{0} ({1})", checkoutTime.ToString("MM/dd/yyyy"), converter.Convert(closeTime - currentTime, null, null, null));
                                }
                                warning.WorkingShift = string.Format("{0} : {1}", App.TimestampToTime(row["OpenTime"].ToString()), App.TimestampToTime(row["CloseTime"].ToString()));


                                warning.ActionTime = string.Format("{0}: ", isCheckin ? Application.Current.FindResource("check_in_time").ToString() : Application.Current.FindResource("check_out_time").ToString());
                                

                                // The action time shown is the check-in or check-out time of day,
                                // rebuilt from currentTime seconds by the same helper used for the
                                // shift bounds.
                                warning.ActionTimeValue = App.TimestampToTime(currentTime.ToString());


                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    checkWarnings.Add(warning);
                                    runTotal.Text = checkWarnings.Count.ToString();
                                }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while querying or parsing is shown in a message box, and the
                        // loading image is still hidden afterward.
                        this.Dispatcher.Invoke(new Action(() => MessageBox.Show(ex.Message)));
                    }

                    // The pause keeps the loading image visible for at least half a second after
                    // the last row is added.
                    System.Threading.Thread.Sleep(500);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        imgLoading.Visibility = Visibility.Collapsed;
                    }));
                });
                LoadDataThread.Start();
            }
        }
        #endregion

        #region Button
        readonly System.Windows.Forms.Form PrintForm = new System.Windows.Forms.Form { Width = 600, Height = 900, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen, Opacity = 0 };
        /// <summary>
        /// A zero interval makes the timer tick at the next chance the dispatcher gets, which is
        /// while the form's modal loop is running.
        /// </summary>
        readonly System.Windows.Threading.DispatcherTimer DispatcherTimer = new System.Windows.Threading.DispatcherTimer { Interval = new TimeSpan(0) };

        // Prints the listed warnings as the report pages print: an HTML table in the web browser's print preview.
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.WebBrowser webBrowser = new System.Windows.Forms.WebBrowser();
            // DocumentText loads asynchronously, so the handler attached on the next line still
            // receives DocumentCompleted.
            webBrowser.DocumentText = CreateHTML();
            webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
        }

        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            System.Windows.Forms.WebBrowser browser = (System.Windows.Forms.WebBrowser)sender;
            // Places the browser on the invisible form. ShowDialog blocks until the timer's tick
            // closes that form, and only then does the print preview open.
            browser.Parent = PrintForm;
            DispatcherTimer.Start();
            PrintForm.ShowDialog();
            browser.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Builds the printable page from the collection as it is at the moment of the call. The
        /// title shows the range through the date converter, and the last column joins the action
        /// label with its time.
        /// </summary>
        private string CreateHTML()
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta http-equiv='Content-Type' content='text/html; charset=utf-8' />");
            html.Append("<style>td {color:#212121; font-size:12px;} th {color:#212121; font-size:14px; text-align:left; font-weight:550; padding-bottom:10px;} table {border-collapse: collapse; margin-top:20px; width:100%;}</style>");
            html.Append("</head><body>");
            TimestampToDateConverter converter = new TimestampToDateConverter();
            html.AppendFormat("<p>{0}: {1} - {2}</p>", FindResource("warnings"), converter.Convert(StartTimestamp, null, null, null), converter.Convert(EndTimestamp, null, null, null));
            html.Append("<table>");
            html.AppendFormat("<tr><th>{0}</th> <th>{1}</th> <th>{2}</th> <th>{3}</th> <th>{4}</th> <th>{5} : {6}</th> <th></th></tr>",
                FindResource("username"), FindResource("first_name"), FindResource("last_name"), FindResource("violation"), FindResource("duration"), FindResource("open_time"), FindResource("close_time"));
            foreach (RalreLor.CheckWarning item in checkWarnings)
            {
                // The user name and the first and last names are HTML-encoded. The other columns
                // come from resources and formatted values and are inserted as they are.
                html.AppendFormat("<tr><td>{0}</td> <td>{1}</td> <td>{2}</td> <td>{3}</td> <td>{4}</td> <td>{5}</td> <td>{6}{7}</td></tr>",
                    WebUtility.HtmlEncode(item.Username), WebUtility.HtmlEncode(item.FirstName), WebUtility.HtmlEncode(item.LastName), item.Warning, item.DurationWarning, item.WorkingShift, item.ActionTime, item.ActionTimeValue);
            }
            html.Append("</table></body></html>");
            return html.ToString();
        }
        #endregion

    }
}
