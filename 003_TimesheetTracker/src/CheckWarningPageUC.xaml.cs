using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for CheckWarningPageUC.xaml
    /// </summary>
    public partial class CheckWarningPageUC : UserControl
    {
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
        }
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
            EndTimestamp = App.ConvertToUnixTimestamp(calendarUC.SelectedDateTime.AddHours(24)) - 1;
            GetDatas();
        }
        #endregion Filter

        #region GetDatas
        private void GetDatas()
        {
            if (LoadDataThread == null || LoadDataThread.ThreadState != System.Threading.ThreadState.Running)
            {
                LoadDataThread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            imgLoading.Visibility = Visibility.Visible;                            
                            checkWarnings.Clear();
                            runTotal.Text = "0";
                        }));

                        string filter = string.Empty;
                        if (App.IsManager)
                        {
                            string keyword = (Keyword ?? string.Empty).Replace("'", "''");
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
                                    Warning = this.Dispatcher.Invoke(() => FindResource(row["Warning"].ToString()).ToString())
                                };

                                bool isCheckin = row["Warning"].ToString().CompareTo("come_in_late") == 0 || row["Warning"].ToString().CompareTo("come_back") == 0 ? true : false;
                                int currentTime = 0;
                                if (isCheckin)
                                {
                                    double currentTimestamp = double.Parse(row["CheckInDate"].ToString());
                                    DateTime checkinTime = App.ConvertFromUnitTimestamp(currentTimestamp);
                                    currentTime = checkinTime.Hour * 3600 + checkinTime.Minute * 60 + checkinTime.Second;

                                    int openTime = int.Parse(row["OpenTime"].ToString());

                                    warning.DurationWarning = string.Format(@"{0} ({1})", checkinTime.ToString("MM/dd/yyyy"), converter.Convert(currentTime - openTime, null, null, null));
                                }
                                else
                                {
                                    double currentTimestamp = double.Parse(row["CheckOutDate"].ToString());
                                    DateTime checkoutTime = App.ConvertFromUnitTimestamp(currentTimestamp);
                                    currentTime = checkoutTime.Hour * 3600 + checkoutTime.Minute * 60 + checkoutTime.Second;

                                    int closeTime = int.Parse(row["CloseTime"].ToString());

                                    warning.DurationWarning = string.Format(@"{0} ({1})", checkoutTime.ToString("MM/dd/yyyy"), converter.Convert(closeTime - currentTime, null, null, null));
                                }
                                warning.WorkingShift = string.Format("{0} : {1}", App.TimestampToTime(row["OpenTime"].ToString()), App.TimestampToTime(row["CloseTime"].ToString()));


                                warning.ActionTime = string.Format("{0}: ", this.Dispatcher.Invoke(() => isCheckin ? FindResource("check_in_time").ToString() : FindResource("check_out_time").ToString()));
                                

                                warning.ActionTimeValue = App.TimestampToTime(currentTime.ToString());


                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    checkWarnings.Add(warning);
                                    runTotal.Text = checkWarnings.Count.ToString();
                                }));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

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
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

    }
}
