/*
 * Shows and edits one user's weekly working schedule, plus a shared default schedule stored under
 * user ID -1. The load methods run on background threads. For each weekday name in App.WeekDay
 * they query that day's rows and build a RalreLor.WorkingTime with four shift items, inserting
 * placeholder shifts when the day has no rows, then add the result on the UI thread to the
 * collection bound to a grid. SetCurrentUserInfo has to run before LoadWorkingTimes and the copy
 * menu, because both read CurrentUser. Clicking a shift opens a shared edit popup whose Edit
 * signal writes the new times back, and the copy menu copies another user's or the default shifts
 * over the shown week.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalreLor;

namespace TimesheetTracker
{
    public partial class PersonalWorkingTimePopupUC : UserControl
    {
        /// <summary>
        /// Data-access helpers. user writes the UseDefaultWorkingTime flag and lists users that
        /// have schedules; workingTime reads weekday rows and writes shifts and IsWorking. Both the
        /// UI thread and the loader threads use them.
        /// </summary>
        TST_ConnectDB.User user = new TST_ConnectDB.User();
        TST_ConnectDB.WorkingTime workingTime = new TST_ConnectDB.WorkingTime();

        /// <summary>
        /// Weekday item last touched by a shift click or an IsWorking checkbox.
        /// HandledEditWorkingShiftSignal saves its shift under whichever item is held here when the
        /// popup signals.
        /// </summary>
        private RalreLor.WorkingTime CurrentWorkingTime { set; get; }
        private WorkingShiftItem CurrentWorkingShift { set; get; }
        /// <summary>
        /// Created on the first shift click and then reused, so its Edit handler is attached only
        /// once.
        /// </summary>
        private EditWorkingTimePopupUC EditWorkingTimePopup { set; get; }

        /// <summary>
        /// One item per weekday for CurrentUser, in enum order. CopyWorkingTime walks it by index
        /// and matches source rows by each item's WeekDay.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RalreLor.WorkingTime> WorkingTimes = new System.Collections.ObjectModel.ObservableCollection<RalreLor.WorkingTime>();
        /// <summary>
        /// Same shape as WorkingTimes, but built from the rows stored under UserID -1.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RalreLor.WorkingTime> DefaultWorkingTimes = new System.Collections.ObjectModel.ObservableCollection<RalreLor.WorkingTime>();
        private User CurrentUser { set; get; }

        public PersonalWorkingTimePopupUC()
        {
            InitializeComponent();
            // Both grids are bound once here. Later loads clear and refill these same collections,
            // so the bindings never need resetting.
            dtgWorkingTime.ItemsSource = WorkingTimes;
            dtgDefaultWorkingTime.ItemsSource = DefaultWorkingTimes;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox handlers are detached before IsChecked is reset, so the reset does not
            // save false for the user. LoadWorkingTimes attaches them again.
            grdWorkingTimePopup.Visibility = Visibility.Collapsed;
            chkUseDefaultWorkingTime.Checked -= chkUseDefaultWorkingTime_Checked;
            chkUseDefaultWorkingTime.Unchecked -= chkUseDefaultWorkingTime_Unchecked;
            chkUseDefaultWorkingTime.IsChecked = false;
        }

        private void WorkingTimePopupUC_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// While a previous load thread is still alive, another call is ignored rather than queued.
        /// </summary>
        System.Threading.Thread DefaultWorkingTimeThread { set; get; }
        public void LoadDefaultWorkingTimes()
        {
            if (DefaultWorkingTimeThread == null || !DefaultWorkingTimeThread.IsAlive)
            {
                DefaultWorkingTimeThread = new System.Threading.Thread(() =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        // The collection feeds a grid, so it is cleared and filled on the UI
                        // thread.
                        DefaultWorkingTimes.Clear();
                    });

                    foreach (var weekday in Enum.GetNames(typeof(App.WeekDay)))
                    {
                        // Reads the default schedule's rows for one weekday; the default is the
                        // UserID -1 record.
                        var dt = workingTime.GetDatas(string.Format("where wt.[UserID] = -1 and wt.[WeekDay] = '{0}'", weekday), App.ConnectDB);
                        RalreLor.WorkingTime _workingTime = null;

                        // The first row supplies UserID and IsWorking, and each shift's times come
                        // from the rows with the matching WorkingShift number. SetWorkingShift
                        // reads element 0 of each selection, so a day that has rows but lacks one
                        // of shifts 1 to 4 throws IndexOutOfRangeException. Passing null as the
                        // last argument keeps these reads from writing back.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            _workingTime = new RalreLor.WorkingTime()
                            {
                                WeekDay = weekday,
                                UserID = Convert.ToInt32(dt.Rows[0]["UserID"]),
                                IsWorking = Convert.ToBoolean(dt.Rows[0]["IsWorking"])
                            };

                            SetWorkingShift(_workingTime.WorkingShiftItem1, 1, dt.Select("WorkingShift = 1"), null);
                            SetWorkingShift(_workingTime.WorkingShiftItem2, 2, dt.Select("WorkingShift = 2"), null);
                            SetWorkingShift(_workingTime.WorkingShiftItem3, 3, dt.Select("WorkingShift = 3"), null);
                            SetWorkingShift(_workingTime.WorkingShiftItem4, 4, dt.Select("WorkingShift = 4"), null);
                        }
                        else
                        {
                            // When the day has no rows, a placeholder titled with the "add"
                            // resource is shown. Four shift records numbered 1 to 4 are inserted
                            // with -1 values, the value the rest of this file treats as an unset
                            // time, so the next load finds rows for the day.
                            _workingTime = new RalreLor.WorkingTime(Application.Current.FindResource("add").ToString())
                            {
                                WeekDay = weekday,
                                UserID = -1,
                                IsWorking = true
                            };
                            
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 1, -1, -1), App.ConnectDB);
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 2, -1, -1), App.ConnectDB);
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 3, -1, -1), App.ConnectDB);
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 4, -1, -1), App.ConnectDB);
                        }
                        Dispatcher.Invoke(() =>
                        {
                            // Days are added one at a time as they finish, so the grid fills
                            // progressively in enum order.
                            DefaultWorkingTimes.Add(_workingTime);
                        });
                    }
                });
                DefaultWorkingTimeThread.Start();
            }
        }

        System.Threading.Thread WorkingTimeThread { set; get; }
        public void LoadWorkingTimes()
        {
            if (WorkingTimeThread == null || !WorkingTimeThread.IsAlive)
            {
                WorkingTimeThread = new System.Threading.Thread(() =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        WorkingTimes.Clear();
                        // IsChecked is set from CurrentUser before the handlers are attached on
                        // the next lines. This way, showing the stored value does not trigger an
                        // Update back to the database.
                        chkUseDefaultWorkingTime.IsChecked = CurrentUser.UseDefaultWorkingTime;
                    });
                    chkUseDefaultWorkingTime.Checked += chkUseDefaultWorkingTime_Checked;
                    chkUseDefaultWorkingTime.Unchecked += chkUseDefaultWorkingTime_Unchecked;

                    foreach (var weekday in Enum.GetNames(typeof(App.WeekDay)))
                    {
                        // Same per-weekday query as the default loader, filtered by the current
                        // user's ID.
                        var dt = workingTime.GetDatas(string.Format("where wt.[UserID] = {0} and wt.[WeekDay] = '{1}'", CurrentUser.UserID, weekday), App.ConnectDB);
                        RalreLor.WorkingTime _workingTime = null;

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            _workingTime = new RalreLor.WorkingTime()
                            {
                                WeekDay = weekday,
                                UserID = Convert.ToInt32(dt.Rows[0]["UserID"]),
                                IsWorking = Convert.ToBoolean(dt.Rows[0]["IsWorking"])
                            };

                            SetWorkingShift(_workingTime.WorkingShiftItem1, 1, dt.Select("WorkingShift = 1"), null);
                            SetWorkingShift(_workingTime.WorkingShiftItem2, 2, dt.Select("WorkingShift = 2"), null);
                            SetWorkingShift(_workingTime.WorkingShiftItem3, 3, dt.Select("WorkingShift = 3"), null);
                            SetWorkingShift(_workingTime.WorkingShiftItem4, 4, dt.Select("WorkingShift = 4"), null);
                        }
                        else
                        {
                            _workingTime = new RalreLor.WorkingTime(Application.Current.FindResource("add").ToString())
                            {
                                WeekDay = weekday,
                                UserID = CurrentUser.UserID,
                                IsWorking = true
                            };

                            
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 1, -1, -1), App.ConnectDB);
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 2, -1, -1), App.ConnectDB);
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 3, -1, -1), App.ConnectDB);
                            workingTime.InsertWorkingShift(_workingTime, new WorkingShiftItem(Application.Current.FindResource("add").ToString(), 4, -1, -1), App.ConnectDB);
                        }
                        Dispatcher.Invoke(() =>
                        {
                            WorkingTimes.Add(_workingTime);
                        });
                    }
                });
                WorkingTimeThread.Start();
            }
        }
        private void chkUseDefaultWorkingTime_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is saved and also mirrored on CurrentUser, so a later LoadWorkingTimes
            // shows the saved state.
            user.Update(CurrentUser.UserID, true, App.ConnectDB);
            CurrentUser.UseDefaultWorkingTime = true;
        }

        private void chkUseDefaultWorkingTime_Unchecked(object sender, RoutedEventArgs e)
        {
            user.Update(CurrentUser.UserID, false, App.ConnectDB);
            CurrentUser.UseDefaultWorkingTime = false;
        }

        /// <summary>
        /// Copies the open and close times from the first row into the item. The values are parsed
        /// through ToString, so the column's numeric type does not matter, and times are in
        /// seconds: 28800 and 61200 show as 08:00 to 17:00. If either time is -1, the title returns
        /// to "add". When a weekday item is passed, as CopyWorkingTime does, the shift is also
        /// saved under it. The awaited task is already complete, so the whole body runs
        /// synchronously on the caller's thread.
        /// </summary>
        private async void SetWorkingShift(WorkingShiftItem _workingShiftItem, int _workingShift, DataRow[] _dataRows, RalreLor.WorkingTime _workingTime = null)
        {
            _workingShiftItem.OpenTime = double.Parse(_dataRows[0]["OpenTime"].ToString());
            _workingShiftItem.CloseTime = double.Parse(_dataRows[0]["CloseTime"].ToString());
            _workingShiftItem.WorkingShift = _workingShift;

            if (_workingShiftItem.OpenTime == -1 || _workingShiftItem.CloseTime == -1)
                _workingShiftItem.Title = Application.Current.FindResource("add").ToString();

            if (_workingTime != null)
                workingTime.UpdateWorkingShift(_workingTime, _workingShiftItem, App.ConnectDB);

            await Task.Delay(0);
        }

        /// <summary>
        /// Overload that takes its times from another shift item instead of data rows, applying the
        /// same -1 rule for the "add" title.
        /// </summary>
        private async void SetWorkingShift(WorkingShiftItem _workingShiftItem1, WorkingShiftItem _workingShiftItem2)
        {
            _workingShiftItem1.OpenTime = _workingShiftItem2.OpenTime;
            _workingShiftItem1.CloseTime = _workingShiftItem2.CloseTime;

            if (_workingShiftItem1.OpenTime == -1 || _workingShiftItem1.CloseTime == -1)
                _workingShiftItem1.Title = FindResource("add").ToString();

            await Task.Delay(0);
        }

        private async void btnWorkingShift_Click(object sender, RoutedEventArgs e)
        {
            var btnWorkingShift = sender as Button;
            // The button sits inside a grid row, so the row's DataContext gives the weekday item
            // and the button's own DataContext gives the shift.
            CurrentWorkingTime = DataGridRow.GetRowContainingElement(btnWorkingShift).DataContext as RalreLor.WorkingTime;
            CurrentWorkingShift = btnWorkingShift.DataContext as WorkingShiftItem;

            if (EditWorkingTimePopup == null)
            {
                EditWorkingTimePopup = new EditWorkingTimePopupUC();
                EditWorkingTimePopup.Edit += HandledEditWorkingShiftSignal;
                grdWorkingTime.Children.Add(EditWorkingTimePopup);
            }

            EditWorkingTimePopup.CurrentWorkingTime = CurrentWorkingTime;
            EditWorkingTimePopup.CurrentWorkingShift = CurrentWorkingShift;

            TimeSpan start, end;

            // A shift with both times set opens with its stored times and a visible Remove button;
            // for example, 30600 seconds becomes 08:30. An unset shift opens at the current whole
            // hour for both start and end, so at 14:37 it shows 14:00 to 14:00.
            if (CurrentWorkingShift.OpenTime > -1 && CurrentWorkingShift.CloseTime > -1)
            {
                EditWorkingTimePopup.btnRemove.Visibility = Visibility.Visible;
                start = TimeSpan.FromSeconds(CurrentWorkingShift.OpenTime);
                end = TimeSpan.FromSeconds(CurrentWorkingShift.CloseTime);
            }
            else
            {
                EditWorkingTimePopup.btnRemove.Visibility = Visibility.Collapsed;
                // The "HH" format yields 00 to 23, which parses directly into the hour component.
                start = new TimeSpan(int.Parse(DateTime.Now.ToString("HH")), 0, 0);
                end = start;
            }

            EditWorkingTimePopup.LoadWorkingShift(start, end);

            EditWorkingTimePopup.runWeekDay.Text = CurrentWorkingTime.WeekDay;
            EditWorkingTimePopup.runWorkingShift.Text = CurrentWorkingShift.WorkingShift.ToString();

            EditWorkingTimePopup.grdEditWorkingTime.Visibility = Visibility.Visible;

            await Task.Delay(0);
        }

        /// <summary>
        /// Receives the edit popup's Edit signal and copies its times into CurrentWorkingShift.
        /// That is the same object shown in the grid, so the cell updates without reloading, and
        /// the shift is then saved under CurrentWorkingTime.
        /// </summary>
        private void HandledEditWorkingShiftSignal(object sender, RoutedEventArgs e)
        {
            EditWorkingTimePopupUC _editWorkingTimePopup = e.Source as EditWorkingTimePopupUC;
            CurrentWorkingShift.OpenTime = _editWorkingTimePopup.WorkingShift.OpenTime;
            CurrentWorkingShift.CloseTime = _editWorkingTimePopup.WorkingShift.CloseTime;

            if (CurrentWorkingShift.OpenTime == -1 || CurrentWorkingShift.CloseTime == -1)
                CurrentWorkingShift.Title = FindResource("add").ToString();

            workingTime.UpdateWorkingShift(CurrentWorkingTime, CurrentWorkingShift, App.ConnectDB);
        }

        private async void chkIsWorking_Checked(object sender, RoutedEventArgs e)
        {
            CurrentWorkingTime = (sender as CheckBox).DataContext as RalreLor.WorkingTime;

            // The write is skipped when the item already holds the new value, so repeated Checked
            // events cause no extra database updates.
            if (CurrentWorkingTime != null && CurrentWorkingTime.IsWorking == false)
            {
                CurrentWorkingTime.IsWorking = true;
                workingTime.UpdateIsWorking(CurrentWorkingTime, App.ConnectDB);
            }

            await Task.Delay(0);
        }

        private async void chkIsWorking_Unchecked(object sender, RoutedEventArgs e)
        {
            CurrentWorkingTime = (sender as CheckBox).DataContext as RalreLor.WorkingTime;

            // Mirror of the Checked handler: the database is written only when IsWorking actually
            // changes to false.
            if (CurrentWorkingTime != null && CurrentWorkingTime.IsWorking == true)
            {
                CurrentWorkingTime.IsWorking = false;
                workingTime.UpdateIsWorking(CurrentWorkingTime, App.ConnectDB);
            }

            await Task.Delay(0);
        }

        /// <summary>
        /// Stores the user the popup works on and binds the info panel to it. It completes
        /// synchronously and always returns true.
        /// </summary>
        public async Task<bool> SetCurrentUserInfo(User _user)
        {
            CurrentUser = _user;
            grdUserInfo.DataContext = CurrentUser;
            await Task.Delay(0);

            return true;
        }

        /// <summary>
        /// Panel from the copy menu's template, found on the first menu click and reused after
        /// that.
        /// </summary>
        private WrapPanel WrapPanelUsersHasWorkingTime { set; get; }
        /// <summary>
        /// Last search text; the query thread reads it when it builds its filter.
        /// </summary>
        private string Keyword { set; get; }
        private System.Threading.Thread GetUsersHasWorkingTimeThread { set; get; }
        private async void HandledSearchTextBoxSignal(object sender, RoutedEventArgs e)
        {
            var _searchTextBox = (SearchTextBoxUC)e.Source;
            // Each search signal reruns the user list with the new keyword, subject to the thread
            // guard in GetUsersHasWorkingTime.
            Keyword = _searchTextBox.Keyword;
            GetUsersHasWorkingTime(WrapPanelUsersHasWorkingTime);

            await Task.Delay(0);
        }

        private void btnCopyWorkScheduleFrom_Click(object sender, RoutedEventArgs e)
        {
            var _button = sender as Button;
            _button.ContextMenu.IsOpen = true;

            // Clears the grid selection while the copy menu is open.
            dtgWorkingTime.SelectedIndex = -1;
            
            // The template parts are looked up once, after the menu has been opened. The fixed
            // default button gets User(-1), so choosing it copies the default schedule.
            if (WrapPanelUsersHasWorkingTime == null)
            {
                var _contextMenu = _button.ContextMenu;
                var _controlTemplate = _contextMenu.Template;

                WrapPanelUsersHasWorkingTime = (WrapPanel)_controlTemplate.FindName("wpWorkingTime", _contextMenu);

                var btn = (Button)_controlTemplate.FindName("btnDefaultWorkingTime", _contextMenu);
                btn.Click += UserItem_Click;
                btn.DataContext = new User(-1);
            }
            GetUsersHasWorkingTime(WrapPanelUsersHasWorkingTime);
        }

        private void btnCopyWorkScheduleFrom_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click opens the same menu. Passing null is harmless here because the click
            // handler never reads its event arguments.
            btnCopyWorkScheduleFrom_Click(sender, null);
        }

        private void GetUsersHasWorkingTime(WrapPanel _wrapPanel)
        {
            if (GetUsersHasWorkingTimeThread == null || !GetUsersHasWorkingTimeThread.IsAlive)
            {
                GetUsersHasWorkingTimeThread = new System.Threading.Thread(() =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        _wrapPanel.Children.Clear();
                    });

                    // Single quotes are doubled so the keyword stays inside the SQL literal: a'b
                    // becomes a''b. A null keyword becomes empty, giving '%%', which matches every
                    // name.
                    var safeKeyword = (Keyword ?? string.Empty).Replace("'", "''");
                    // Matches users whose first or last name contains the keyword, excluding the
                    // user being edited, since copying onto itself would do nothing.
                    var condition = string.Format("where (u.[Firstname] like '%{0}%' or u.[Lastname] like '%{1}%') and u.[UserID] != {2}", safeKeyword, safeKeyword, CurrentUser.UserID);
                    var dt = user.GetUsersHasWorkingTime(condition, App.ConnectDB);
                    if (dt != null)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            // Each button is built on the UI thread. Because the foreach variable
                            // is scoped to each iteration, every closure sees its own row, and
                            // each button carries a User with that row's ID for UserItem_Click.
                            Dispatcher.Invoke(() =>
                            {
                                Button button = new Button()
                                {
                                    Content = new TextBlock()
                                    {
                                        Text = string.Format("{0} {1}", row["Firstname"].ToString(), row["Lastname"].ToString()),
                                        Style = FindResource("textBlockStyle8") as Style,
                                        Margin = new Thickness(30, 10, 30, 10)
                                    },
                                    Style = FindResource("buttonStyle13") as Style,
                                    Width = 250,
                                    DataContext = new User(Int32.Parse(row["UserID"].ToString()))
                                };
                                button.Click += UserItem_Click;

                                _wrapPanel.Children.Add(button);
                            });
                        }
                    }
                });
                GetUsersHasWorkingTimeThread.Start();
            }
        }

        private void UserItem_Click(object sender, RoutedEventArgs e)
        {
            var _userButton = sender as Button;
            var _user = _userButton.DataContext as User;

            // Unchecking the default flag shows that the week now holds copied shifts. While the
            // handlers are attached, this also saves false for the user.
            chkUseDefaultWorkingTime.IsChecked = false;
            btnCopyWorkScheduleFrom.ContextMenu.IsOpen = false;

            CopyWorkingTime(_user.UserID);
        }

        private System.Threading.Thread CopyWorkingTimeThread { set; get; }
        /// <summary>
        /// For each loaded weekday, fetches the source user's rows for the same WeekDay. IsWorking
        /// is taken from the shift 1 row, and each of the four shifts is copied and saved under the
        /// target item. Days where the source has no rows keep their current shifts, and if
        /// WorkingTimes is still empty, nothing is copied.
        /// </summary>
        private async void CopyWorkingTime(int _userID)
        {
            if (CopyWorkingTimeThread == null || !CopyWorkingTimeThread.IsAlive)
            {
                CopyWorkingTimeThread = new System.Threading.Thread(() =>
                {
                    for (int i = 0; i < WorkingTimes.Count; i++)
                    {
                        var dt = workingTime.GetDatas(string.Format("where wt.[UserID] = {0} and wt.[WeekDay] = '{1}'", _userID, WorkingTimes[i].WeekDay), App.ConnectDB);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            WorkingTimes[i].IsWorking = Boolean.Parse(dt.Select("WorkingShift = 1")[0]["IsWorking"].ToString());

                            SetWorkingShift(WorkingTimes[i].WorkingShiftItem1, 1, dt.Select("WorkingShift = 1"), WorkingTimes[i]);
                            SetWorkingShift(WorkingTimes[i].WorkingShiftItem2, 2, dt.Select("WorkingShift = 2"), WorkingTimes[i]);
                            SetWorkingShift(WorkingTimes[i].WorkingShiftItem3, 3, dt.Select("WorkingShift = 3"), WorkingTimes[i]);
                            SetWorkingShift(WorkingTimes[i].WorkingShiftItem4, 4, dt.Select("WorkingShift = 4"), WorkingTimes[i]);
                        }
                    }
                });
                CopyWorkingTimeThread.Start();
            }

            await Task.Delay(0);
        }
    }
}
