/*
 * Adds an adjusted pay period (hours, rate, expiry date) for one user. The user table is loaded
 * once; a worker thread picks its rows with an optional filter, then puts them in list_ec_user on
 * the UI thread and selects the first row.
 * Selecting a row stores its UserID and resets the expiry date to now. Add validates the inputs,
 * rejects an existing user/date pair, inserts the row and raises add_delegate so the opener can
 * react. The window stays open after adding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using TimesheetTracker.Class;

namespace TimesheetTracker.Payperiods
{
    public partial class Add : Window
    {
        public delegate void btnAdd_Delegate();
        /// <summary>
        /// Raised only when Insert returns 1.
        /// </summary>
        public event btnAdd_Delegate add_delegate;

        TC_Bus.Bus_User bus_user = new TC_Bus.Bus_User();
        List<TC_Entity.EC_User> list_ec_user = new List<TC_Entity.EC_User>();
        /// <summary>
        /// Reused across adds: selection sets UserID, and btnAdd fills the other fields.
        /// </summary>
        TC_Entity.EC_PayPeriod ec_payperiod = new TC_Entity.EC_PayPeriod();
        TC_Bus.Bus_PayPeriod bus_payperiod = new TC_Bus.Bus_PayPeriod();

        Thread getUser_thread;
        DataTable tbluser;

        public Add()
        {
            InitializeComponent();
            lvUser.ItemsSource = list_ec_user;
        }

        /// <summary>
        /// Loaded once; searches filter the cached tbluser.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbluser = bus_user.GetUserInfo("");
            GetData("");
        }

        /// <summary>
        /// Same rule as the report: a call made while the previous worker is running or blocked is
        /// dropped. Selecting row 0 after the refresh raises SelectionChanged, which fills the user
        /// details.
        /// </summary>
        private void GetData(string condition)
        {
            if (getUser_thread == null || getUser_thread.ThreadState != System.Threading.ThreadState.Running
                && getUser_thread.ThreadState != System.Threading.ThreadState.WaitSleepJoin)
            {
                getUser_thread = new Thread(() =>
                {
                    try
                    {
                        List<TC_Entity.EC_User> users = new List<TC_Entity.EC_User>();
                        foreach (DataRow row in tbluser.Select(condition))
                        {
                            users.Add(new TC_Entity.EC_User
                            {
                                UserID = Convert.ToInt32(row["UserID"].ToString()),
                                Username = row["Username"].ToString(),
                                FullName = row["Fullname"].ToString()
                            });
                        }

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            list_ec_user.Clear();
                            list_ec_user.AddRange(users);
                            lvUser.Items.Refresh();
                            if (list_ec_user.Count > 0)
                            {
                                lvUser.SelectedIndex = 0;
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Static.ShowNotification(ex.Message);
                        }));
                    }
                });
                getUser_thread.Start();
            }
        }

        private void lvUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = lvUser.SelectedIndex;
            if (index > -1)
            {
                ec_payperiod.UserID = list_ec_user[index].UserID;
                tblUsername.Text = list_ec_user[index].Username;
                tblFullname.Text = list_ec_user[index].FullName;
                // Each new selection resets the expiry date to now.
                dpExpired.Text = DateTime.Now.ToString();
            }
        }

        /// <summary>
        /// Validation runs hours, rate, then date; the first failure shows a message, focuses that
        /// field and stops.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            #region Valid form
            if (string.IsNullOrWhiteSpace(txbAdjustedHour.Text))
            {
                tblNotification.Text = this.FindResource("please_enter_adjusted_hour").ToString();
                txbAdjustedHour.Focus();
                return;
            }
            float adjustedHour = 0;
            // A failed TryParse leaves 0, so non-numeric text fails the check below, e.g. "abc" →
            // 0 → invalid, "7.5" → accepted.
            float.TryParse(txbAdjustedHour.Text, out adjustedHour);
            if (adjustedHour <= 0)
            {
                tblNotification.Text = this.FindResource("adjusted_hour_invalid").ToString();
                txbAdjustedHour.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(txbAdjustedRate.Text))
            {
                tblNotification.Text = this.FindResource("please_enter_adjusted_rate").ToString();
                txbAdjustedRate.Focus();
                return;
            }
            float adjustedRate = 0;
            float.TryParse(txbAdjustedRate.Text, out adjustedRate);
            if (adjustedRate <= 0)
            {
                tblNotification.Text = this.FindResource("adjusted_rate_invalid").ToString();
                txbAdjustedRate.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(dpExpired.Text))
            {
                tblNotification.Text = this.FindResource("please_enter_date_expired").ToString();
                dpExpired.Focus();
                return;
            }
            // The picked date is compared with the current time; a date-only pick is at midnight,
            // so today passes.
            if (Convert.ToDateTime(dpExpired.Text) > DateTime.Now)
            {
                tblNotification.Text = this.FindResource("date_expired_after_now").ToString();
                dpExpired.Focus();
                return;
            }
            #endregion

            // An existing row with the same user and yyyy-MM-dd expiry date blocks the insert.
            if (bus_payperiod.CheckData("where [UserID] = " + ec_payperiod.UserID + " and [DateExpired] = '" + Convert.ToDateTime(dpExpired.Text).ToString("yyyy-MM-dd") + "';").Rows.Count == 1)
            {
                tblNotification.Text = this.FindResource("data_entered_exist").ToString();
                return;
            }

            try
            {
                ec_payperiod.AdjustedHour = adjustedHour;
                ec_payperiod.AdjustedRate = adjustedRate;
                ec_payperiod.DateExpired = Convert.ToDateTime(dpExpired.Text);

                // Insert's return is taken as the number of rows written; the event fires only for
                // exactly one, and only when something subscribed.
                if (bus_payperiod.Insert(ec_payperiod) == 1 && add_delegate != null)
                {
                    add_delegate();
                }
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Same escaping as the report: wildcards and brackets are bracketed, and quotes are
        /// doubled.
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

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Filters the cached users by full name or username.
            GetData("[Fullname] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%' or [Username] like '%" + EscapeLikeValue(txbSearch.Text.Trim()) + "%'");
        }

        private void txbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the search.
            if (e.Key.ToString().ToLower() == "return")
            {
                btnSearch_Click(null, null);
            }                
        }           
    }
}
