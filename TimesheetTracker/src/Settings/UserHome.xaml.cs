/*
 * Opens a detail report of the signed-in user's clock entries and pay periods for the current
 * month, or logs the user out. Both handlers read and write shared session state and screens held
 * in Static, and switch screens through the main window's content transition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TC_Entity;
using TC_Bus;

using TimesheetTracker.Class;

namespace TimesheetTracker.Settings
{
    /// <summary>
    /// Interaction logic for UserHome.xaml
    /// </summary>
    public partial class UserHome : UserControl
    {
        private DateTime startDay;
        /// <summary>
        /// Set once when the control is built, so the report range does not move forward while this
        /// control stays alive.
        /// </summary>
        private DateTime endDay = DateTime.Now;

        Bus_Clock bus_clock = new Bus_Clock();
        Bus_PayPeriod bus_payperiod = new Bus_PayPeriod();

        public UserHome()
        {
            InitializeComponent();
            // The report always runs from the first day of endDay's month, so an endDay on the
            // 17th gives a range of the 1st to the 17th.
            startDay = new DateTime(endDay.Year, endDay.Month, 1);
        }

        private void bdReport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // One report screen is created on first use and reused on later clicks.
            if (Static.detailReport == null)
            {
                Static.detailReport = new Report.Detail();
            }

            try
            {
                EC_Clock clock = new EC_Clock();

                clock.UserID = Static.userID;
                // The dates are sent as yyyy-MM-dd text, so the time of day is dropped.
                clock.StartDate = startDay.ToString("yyyy-MM-dd");
                clock.EndDate = endDay.ToString("yyyy-MM-dd");

                Static.detailReport.tblFullname.Text = Static.fullName;
                Static.detailReport.tblClockDetail = bus_clock.GetDetailData(clock);

                // Selects this user's pay periods whose DateExpired falls within the same date
                // range as the clock data.
                string whereClause = $"where p.[DateExpired] >= '{clock.StartDate}' and p.[DateExpired] <= '{clock.EndDate}' and p.[UserID] = {clock.UserID};";
                Static.detailReport.tbPayPeriods = bus_payperiod.GetData(whereClause);

                Static.detailReport.GetClockData("");

                Static.mainWindow.ContentTransition.ShowContent(Static.detailReport);
            }
            catch (Exception ex)
            {
                // If any step fails, the message is shown and the current screen stays in place.
                Static.ShowNotification(ex.Message);
            }
        }

        private void grdBack_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Static.isLoggedIn = false;
            if (Static.mainHome != null)
            {
                Static.mainHome.ucLogOut.Visibility = Visibility.Hidden;
            }
            // -1 marks that no user is signed in.
            Static.userID = -1;
            Static.fullName = "";

            if (Static.mainHome == null)
            {
                Static.mainHome = new Home.Home();
            }

            Static.mainWindow.ContentTransition.ShowContent(Static.mainHome);
        }
    }
}
