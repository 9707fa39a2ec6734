/*
 * Lists every pay period in a data grid and opens one shared EditPayPeriodsPopupUC, either to edit
 * a grid row or to start a new period for the employee selected in the combo box. Loading fills
 * the employee combo box and then the grid. After the popup reports a save, the grid is rebuilt
 * from the database. Rows are copied from DataTable results into RalreLor.PayPeriods objects, and
 * the popup receives those objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// The pay periods with their employee and salary; EditPayPeriodsPopupUC edits one, or creates
    /// one for the employee chosen in cbbEmployees.
    /// </summary>
    public partial class PayPeriodsPageUC : UserControl
    {
        #region parameter
        private TST_ConnectDB.PayPeriods payPeriods = new TST_ConnectDB.PayPeriods();
        private TST_ConnectDB.User user = new TST_ConnectDB.User();
        /// <summary>
        /// Created on first use and then kept, so its handler is attached only once.
        /// </summary>
        private EditPayPeriodsPopupUC EditPayPeriodsPopup { get; set; }
        #endregion parameter

        public PayPeriodsPageUC()
        {
            InitializeComponent();
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "pay_periods");
        }

        #region Datas
        /// <summary>
        /// Runs on every Loaded, so showing the page again re-queries both lists and resets the
        /// employee choice to the first entry.
        /// </summary>
        private void PayPeriodsPage_Loaded(object sender, RoutedEventArgs e)
        {
            cbbEmployees.ItemsSource = user.GetDatas("order by u.[Username]", App.ConnectDB).DefaultView;
            cbbEmployees.SelectedIndex = 0;
            LoadPayPeriods();
        }

        private void LoadPayPeriods()
        {
            var _payPeriodsList = new List<RalreLor.PayPeriods>();
            // Sorted by newest expiry first, then by username. Each call builds a fresh list and
            // replaces ItemsSource, so the grid shows the new rows.
            foreach (DataRow row in payPeriods.GetDatas("order by pp.[DateExpired] desc, u.[Username]", App.ConnectDB).Rows)
            {
                _payPeriodsList.Add(new RalreLor.PayPeriods
                {
                    PayPeriodID = Convert.ToInt32(row["PayPeriodID"]),
                    UserID = Convert.ToInt32(row["UserID"]),
                    Username = row["Username"].ToString(),
                    FirstName = row["FirstName"].ToString(),
                    LastName = row["LastName"].ToString(),
                    AdjustedHour = Convert.ToSingle(row["AdjustedHour"]),
                    AdjustedRate = Convert.ToSingle(row["AdjustedRate"]),
                    DateExpired = Convert.ToDouble(row["DateExpired"]),
                    Salary = Convert.ToSingle(row["Salary"])
                });
            }
            dtgPayPeriods.ItemsSource = _payPeriodsList;
        }
        #endregion Datas

        #region Event - Add or Edit
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // No selected employee means no popup opens.
            var row = cbbEmployees.SelectedItem as DataRowView;
            if (row == null)
                return;

            // A new period starts with today's midnight as a Unix timestamp, while hours, rate,
            // salary and ID keep their defaults.
            ShowEditPayPeriodsPopup(new RalreLor.PayPeriods
            {
                UserID = Convert.ToInt32(row["UserID"]),
                Username = row["Username"].ToString(),
                FirstName = row["FirstName"].ToString(),
                LastName = row["LastName"].ToString(),
                DateExpired = App.ConvertToUnixTimestamp(DateTime.Now.Date)
            });
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The grid's edit button carries its row's object as DataContext, and that object is
            // passed on as it is.
            ShowEditPayPeriodsPopup((RalreLor.PayPeriods)((Button)sender).DataContext);
        }

        private void ShowEditPayPeriodsPopup(RalreLor.PayPeriods _payPeriods)
        {
            if (EditPayPeriodsPopup == null)
            {
                EditPayPeriodsPopup = new EditPayPeriodsPopupUC();
                EditPayPeriodsPopup.editPayPeriodsDelegate += EditPayPeriodsDelegate;
                Grid.SetRowSpan(EditPayPeriodsPopup, 3);
                grdPayPeriodsPage.Children.Add(EditPayPeriodsPopup);
            }
            // SetDatas runs on every call, so the reused popup shows the chosen period.
            EditPayPeriodsPopup.SetDatas(_payPeriods);
            EditPayPeriodsPopup.grdEditPayPeriods.Visibility = Visibility.Visible;
        }

        private void EditPayPeriodsDelegate(RalreLor.PayPeriods _payPeriods)
        {
            // The saved period passed in is ignored, and the whole list is reloaded instead.
            LoadPayPeriods();
        }
        #endregion Event - Add or Edit
    }
}
