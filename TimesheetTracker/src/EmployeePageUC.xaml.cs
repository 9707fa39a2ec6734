/*
 * Lists employees in a grid and opens the popups that add, edit, schedule or print barcodes for
 * them, as well as the personal clock and report pages. Each popup is created on first use, added
 * to grdEmployeePage and reused on later clicks. Users is the grid's ItemsSource, and AddUsers
 * appends database rows to it. A saved form reports back through NewEmployeeDelegate, which
 * reloads that one employee in its old position.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for EmployeePageUC.xaml
    /// </summary>
    public partial class EmployeePageUC : UserControl
    {
        #region parameter
        /// <summary>
        /// Each popup stays null until its button is first clicked; after that, the same instance
        /// is shown again with new data.
        /// </summary>
        NewEmployeePopupUC NewEmployeePopup { get; set; }
        EmployeeInfoPopupUC EmployeeInfoPopup { get; set; }
        PersonalWorkingTimePopupUC PersonalWorkingTimePopup { get; set; }
        SaveBarcodesPopupUC SaveBarcodesPopup { get; set; }

        TST_ConnectDB.User user = new TST_ConnectDB.User();
        /// <summary>
        /// Bound to dtgEmployees in the constructor, so rows that are added, removed or moved show
        /// in the grid at once.
        /// </summary>
        ObservableCollection<RalreLor.User> Users = new ObservableCollection<RalreLor.User>();
        #endregion parameter

        public EmployeePageUC()
        {
            InitializeComponent();

            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "employees");
            dtgEmployees.ItemsSource = Users;
        }

        private async void EmployeePageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is emptied first because AddUsers only appends, so each load replaces the
            // rows instead of repeating them.
            Users.Clear();
            AddUsers("order by u.[UserID]");
            await Task.Delay(0);
        }

        #region GET DATAS AND DISPLAY
        private void AddUsers(string _condition)
        {
            // _condition is passed to GetDatas as SQL text: an order by clause for the full list,
            // or a where clause for a single UserID. A null table adds nothing, but the total is
            // still set from the list.
            DataTable dtUsers = user.GetDatas(_condition, App.ConnectDB);
            if (dtUsers != null)
            {
                foreach (DataRow dr in dtUsers.Rows)
                {
                    // Numeric and flag columns are parsed from their string form, so an empty or
                    // non-numeric value in any of them throws and stops the remaining rows.
                    Users.Add(new RalreLor.User(int.Parse(dr["UserID"].ToString()))
                    {
                        Username = dr["Username"].ToString(),
                        Code = dr["Code"].ToString(),
                        FirstName = dr["FirstName"].ToString(),
                        LastName = dr["LastName"].ToString(),
                        Birthday = double.Parse(dr["Birthday"].ToString()),
                        GenderID = int.Parse(dr["GenderID"].ToString()),
                        GenderName = dr["GenderName"].ToString(),
                        PositionID = int.Parse(dr["PositionID"].ToString()),
                        PositionName = dr["PositionName"].ToString(),
                        Phone = dr["Phone"].ToString(),
                        Email = dr["Email"].ToString(),
                        Address = dr["Address"].ToString(),
                        City = dr["City"].ToString(),
                        State = dr["State"].ToString(),
                        Zipcode = dr["Zipcode"].ToString(),
                        PayeeTypeID = int.Parse(dr["PayeeTypeID"].ToString()),
                        PayeeTypeName = dr["PayeeTypeName"].ToString(),
                        HrsRate = double.Parse(dr["HrsRate"].ToString()),
                        OvertimeRate = double.Parse(dr["OvertimeRate"].ToString()),
                        IsActive = bool.Parse(dr["IsActive"].ToString()),
                        UseDefaultWorkingTime = bool.Parse(dr["UseDefaultWorkingTime"].ToString()),
                    });
                }
            }
            runTotal.Text = Users.Count.ToString();
        }

        private RalreLor.User UserOf(object _button)
        {
            // Reads the row's user from the clicked button's DataContext; a sender that is not a
            // Button makes this throw.
            return (_button as Button).DataContext as RalreLor.User;
        }
        #endregion

        #region NEW EMPLOYEE
        private void btnNewEmployee_Click(object sender, RoutedEventArgs e)
        {
            // A new employee starts out active and on the default working time.
            ShowEmployeeForm(new RalreLor.User() { IsActive = true, UseDefaultWorkingTime = true });
        }

        /// <summary>
        /// The new-employee form; given an employee of the list (UserID set), it edits that one.
        /// </summary>
        private void ShowEmployeeForm(RalreLor.User _user)
        {
            if (NewEmployeePopup == null)
            {
                NewEmployeePopup = new NewEmployeePopupUC();
                NewEmployeePopup.newEmployeeUCDelegate += new NewEmployeePopupUC.NewEmployeeUCDelegate(NewEmployeeDelegate);
                grdEmployeePage.Children.Add(NewEmployeePopup);
            }
            // SetData runs on every show, so the reused popup takes the given user each time.
            NewEmployeePopup.SetData(_user);
            NewEmployeePopup.grdNewEmployee.Visibility = Visibility.Visible;
        }

        private void NewEmployeeDelegate(RalreLor.User _user)
        {
            // The popup keeps its user for the next one, so the list gets the stored row; an edited one in its place.
            int index = Users.IndexOf(Users.FirstOrDefault(u => u.UserID == _user.UserID));
            // Example: a user at index 2 of 5 is removed, leaving 4; it is then reloaded and
            // appended as index 4, and moved back to 2. A user not already in the list gives index
            // -1 and stays at the end.
            if (index >= 0)
                Users.RemoveAt(index);
            AddUsers(string.Format("where u.[UserID] = {0}", _user.UserID));
            if (index >= 0)
                Users.Move(Users.Count - 1, index);
        }
        #endregion

        #region EMPLOYEE INFO
        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            if (EmployeeInfoPopup == null)
            {
                EmployeeInfoPopup = new EmployeeInfoPopupUC();
                EmployeeInfoPopup.Tap += new RoutedEventHandler(HandledEmployeeEditSignal);
                grdEmployeePage.Children.Add(EmployeeInfoPopup);
            }
            // The info popup gets the same object that is held in Users.
            EmployeeInfoPopup.DataContext = UserOf(sender);
            EmployeeInfoPopup.grdEmployeeInfo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Edit and Change password both open the employee's form: its password box sets a new password.
        /// </summary>
        private void HandledEmployeeEditSignal(object sender, RoutedEventArgs e)
        {
            EmployeeInfoPopup.grdEmployeeInfo.Visibility = Visibility.Hidden;
            // The form receives the user the info popup was showing, which is the list's own
            // object.
            ShowEmployeeForm(EmployeeInfoPopup.DataContext as RalreLor.User);
        }
        #endregion

        #region WORKING TIME
        private async void btnWorkingTime_Click(object sender, RoutedEventArgs e)
        {
            if (PersonalWorkingTimePopup == null)
            {
                PersonalWorkingTimePopup = new PersonalWorkingTimePopupUC();
                grdEmployeePage.Children.Add(PersonalWorkingTimePopup);
            }
            // The two loads run only after SetCurrentUserInfo's task completes, and the popup is
            // made visible last.
            await PersonalWorkingTimePopup.SetCurrentUserInfo(UserOf(sender));
            PersonalWorkingTimePopup.LoadWorkingTimes();
            PersonalWorkingTimePopup.LoadDefaultWorkingTimes();
            PersonalWorkingTimePopup.grdWorkingTimePopup.Visibility = Visibility.Visible;
        }
        #endregion

        #region SAVE BARCODES
        private void btnSaveBarcodes_Click(object sender, RoutedEventArgs e)
        {
            if (SaveBarcodesPopup == null)
            {
                SaveBarcodesPopup = new SaveBarcodesPopupUC();
                grdEmployeePage.Children.Add(SaveBarcodesPopup);
            }
            // The popup gets the page's own collection rather than a separate list.
            SaveBarcodesPopup.Users = Users;
            // The popup hides OK once it has saved.
            SaveBarcodesPopup.btnOK.Visibility = Visibility.Visible;
            SaveBarcodesPopup.grdSaveBarcodes.Visibility = Visibility.Visible;
        }
        #endregion

        #region CHANGE PAGE PERSONAL
        private void btnClock_Click(object sender, RoutedEventArgs e)
        {
            if (App.PersonalClockPage == null)
            {
                App.PersonalClockPage = new PersonalClockPageUC();
            }
            ShowPersonalPage(sender, App.PersonalClockPage);
        }

        private void btnReports_Click(object sender, RoutedEventArgs e)
        {
            if (App.PersonalReportPage == null)
            {
                App.PersonalReportPage = new PersonalReportPageUC();
            }
            ShowPersonalPage(sender, App.PersonalReportPage);
        }

        /// <summary>
        /// The personal pages show the employee App.UserID names; their Back buttons return here.
        /// </summary>
        private void ShowPersonalPage(object _button, UserControl _page)
        {
            // App.UserID is set before Navigate, so the target page has the clicked employee when
            // it is shown; App.IsCanBack is set only afterwards.
            App.UserID = UserOf(_button).UserID;
            App.MainFrame.Navigate(_page);
            App.IsCanBack = true;
        }
        #endregion
    }
}
