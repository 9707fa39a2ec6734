/*
 * Check-in and check-out screen for users, reused for both actions through the isCheckIn flag.
 * Each time it loads, it sets the title and button text for that action, shows or hides the
 * password row and barcode hints according to settings, and clears the inputs. Confirming looks
 * the user up through Bus_User and builds a clock record stamped with the current time. It then
 * asks Bus_Clock.CheckIsCheckAction for an existing record and, based on the answer, calls
 * CheckIn, calls CheckOut or refuses. Success shows a modal notice and returns to the shared main
 * home screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Data;
using TC_Bus;
using TC_Entity;

using TimesheetTracker;
using TimesheetTracker.Class;

namespace TimesheetTracker.User.Login
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : UserControl
    {
        /// <summary>
        /// Set by the caller before the control is shown: true makes it a check-in screen and false
        /// a check-out screen. UserControl_Loaded reads it for the labels, and btnCheckAction_Click
        /// reads it to choose the action.
        /// </summary>
        public bool isCheckIn = false;

        Bus_User bus_user = new Bus_User();
        Bus_Clock bus_clock = new Bus_Clock();
        
        public Home()
        {
            InitializeComponent();
        }

        //Function shows atart
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isCheckIn == true) {
                tblCheckActionTitle.Text = this.FindResource("user_check_in").ToString();
                btnCheckAction.Content = this.FindResource("check_in_upper").ToString();
            }
            else
            {
                tblCheckActionTitle.Text = this.FindResource("user_check_out").ToString();
                btnCheckAction.Content = this.FindResource("check_out_upper").ToString();
            }

            //Requird password
            if (TimesheetTracker.Properties.Settings.Default.RequiredPassword == true)
            {
                // With a required password the row is 40 pixels high. Otherwise it shrinks to 1
                // pixel and the buttons lose their top margin, so no empty gap remains.
                bdPassword.Visibility = Visibility.Visible;
                rd3.Height = new GridLength(40);
                stpButton.Margin = new Thickness(0,10,0,10);
            }
            else
            {
                bdPassword.Visibility = Visibility.Collapsed; 
                rd3.Height = new GridLength(1);
                stpButton.Margin = new Thickness(0, 0,0,10);
            }

            //Clear data
            tblNotification.Text = "";
            // Inputs are wiped every time Loaded fires, so the previous person's name, password
            // and note never carry over. All placeholder hints are made visible again, and the
            // barcode branch below then adjusts them.
            txbUserName.Text = "";
            pwbPassword.Password = "";
            TextRange txr = new TextRange(rtbNotes.Document.ContentStart, rtbNotes.Document.ContentEnd);
            txr.Text = "";
            tblUserName.Visibility = Visibility.Visible;
            tblPassword.Visibility = Visibility.Visible;
            tblAddNote.Visibility = Visibility.Visible;
            
            // Barcode mode swaps the username hint for a barcode hint and icon. The same text box
            // takes the scanned value, which is then looked up as the username.
            if (TimesheetTracker.Properties.Settings.Default.UsingBarcode == true)
            {
                tblUserNameColon.Visibility = Visibility.Collapsed;
                tblUserName.Visibility = Visibility.Collapsed;
                tblBarcodeColon.Visibility = Visibility.Visible;
                tblBarcode.Visibility = Visibility.Visible;
                imgBarcode.Visibility = Visibility.Visible;
            }
            else
            {
                tblUserNameColon.Visibility = Visibility.Visible;
                tblUserName.Visibility = Visibility.Visible;
                tblBarcodeColon.Visibility = Visibility.Collapsed;
                tblBarcode.Visibility =  Visibility.Collapsed;
                imgBarcode.Visibility = Visibility.Collapsed;
            }
            txbUserName.Focus();
        }

        //Function to back 
        private void grdBack_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The main home screen is created once and kept in Static.mainHome, so going back
            // reuses it instead of building a new one.
            if (TimesheetTracker.Class.Static.mainHome == null)
            {
                TimesheetTracker.Class.Static.mainHome = new TimesheetTracker.Home.Home();
            }
            TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.mainHome);
        }


        private void txbUserName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Both hints are hidden on focus, since only one of them is visible depending on
            // barcode mode.
            tblUserName.Visibility = Visibility.Collapsed;
            tblBarcode.Visibility = Visibility.Collapsed;
        }


        private void txbUserName_LostFocus(object sender, RoutedEventArgs e)
        {
            // When an empty box loses focus, the hint for the current mode comes back. Typed text
            // keeps both hints hidden.
            if (string.IsNullOrWhiteSpace(txbUserName.Text) == true )
            {
                if (TimesheetTracker.Properties.Settings.Default.UsingBarcode == true)
                {
                    tblUserName.Visibility = Visibility.Collapsed;
                    tblBarcode.Visibility = Visibility.Visible;
                }
                else
                {
                    tblUserName.Visibility = Visibility.Visible;
                    tblBarcode.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void pwbPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            tblPassword.Visibility = Visibility.Collapsed;
        }

        private void pwbPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(pwbPassword.Password) == true)
            {
                tblPassword.Visibility = Visibility.Visible;
            }
        }

        private void rtbNotes_GotFocus(object sender, RoutedEventArgs e)
        {
            tblAddNote.Visibility = Visibility.Collapsed;
        }

        private void rtbNotes_LostFocus(object sender, RoutedEventArgs e)
        {
            // TextRange.Text of a RichTextBox still holds a paragraph break when the box is empty,
            // so IsNullOrWhiteSpace is used rather than an empty-string test.
            TextRange txr = new TextRange(rtbNotes.Document.ContentStart, rtbNotes.Document.ContentEnd);
            if (string.IsNullOrWhiteSpace(txr.Text) == true)
            {
                tblAddNote.Visibility = Visibility.Visible;
            }
        }

        //Press Enter button in keyboard
        private void txbUserName_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter share one value whose name is Return, so this catches
            // Enter. The click handler is called with null arguments, which it never reads.
            if (e.Key.ToString().ToLower() == "return")
            {
                btnCheckAction_Click(null,null);
            }
        }

        /// <summary>
        /// Check clock in or out
        /// </summary>
        private void btnCheckAction_Click(object sender, RoutedEventArgs e)
        {
            //Username is empty
            if (string.IsNullOrWhiteSpace(txbUserName.Text) == true)
            {
                // The username is checked before the password, so with both empty only the
                // username message appears.
                tblNotification.Text = this.FindResource("please_enter_username").ToString();
                txbUserName.Focus();
                return;
            }
            
            //Password is empty and required
            if (TimesheetTracker.Properties.Settings.Default.RequiredPassword == true && string.IsNullOrWhiteSpace(pwbPassword.Password) == true)
            {
                tblNotification.Text = this.FindResource("please_enter_password").ToString();
                pwbPassword.Focus();
                return;
            }

            //Check clock 
            string where = "";
            // Single quotes are doubled because the name is pasted into a quoted literal of the
            // where clause, so O'Neil becomes O''Neil.
            string userName = txbUserName.Text.Trim().Replace("'", "''");
            // With a required password, the clause also matches the stored hash of the trimmed
            // password, the same Static.MD5Hash form the Add dialog saves. Without a required
            // password, the name alone selects the user.
            if (TimesheetTracker.Properties.Settings.Default.RequiredPassword == true)
            {
                where = "where [Username] = '" + userName + "' and [Password] = '" + Static.MD5Hash(pwbPassword.Password.Trim()).Replace("'", "''") + "'";
            }
            else
            {
                where = "where [Username] = '" + userName + "'";
            }

            try
            {
                // Exactly one matching row counts as a login. No row, or several, gives the
                // incorrect username or password message.
                DataTable dt = bus_user.GetData(where);
                
                //if correct username and password
                if (dt.Rows.Count == 1)
                {
                    tblNotification.Text = "";
                    EC_Clock clock = new EC_Clock();
                    clock.UserID = Convert.ToInt32(dt.Rows[0]["UserID"].ToString());
                    // Both clock fields carry the same current Unix timestamp, so this one record
                    // can be passed to either CheckIn or CheckOut.
                    clock.Date = DateTime.Now;
                    clock.ClockIn = Static.ConvertToUnixTimestamp(clock.Date);
                    clock.ClockOut = clock.ClockIn;
                    // Overtime is stored as 1 or 0, and the same setting picks the rate below:
                    // OvertimeRate for overtime, otherwise HrsRate, copied from the user row at
                    // the moment of clocking.
                    clock.Overtime = (TimesheetTracker.Properties.Settings.Default.CheckInWithOvertime == true)? 1:0;
                    
                    //Check In with overtime
                    if (TimesheetTracker.Properties.Settings.Default.CheckInWithOvertime == false)
                    {
                        clock.CurrentHrsRate = (float)Convert.ToDouble(dt.Rows[0]["HrsRate"].ToString());
                    }
                    else
                    {
                        clock.CurrentHrsRate = (float)Convert.ToDouble(dt.Rows[0]["OvertimeRate"].ToString());
                    }

                    TextRange txr = new TextRange(rtbNotes.Document.ContentStart, rtbNotes.Document.ContentEnd);
                    // The note text, including the trailing paragraph break a RichTextBox returns,
                    // is used for both the in note and the out note.
                    clock.ClockOutNote = txr.Text;
                    clock.ClockInNote = clock.ClockOutNote;
                    
                    //Check is clock in or clock out//
                    DataTable dtIsCheckAction = bus_clock.CheckIsCheckAction(clock);

                    //Today has checkin
                    if (dtIsCheckAction.Rows.Count == 1)
                    {
                        // When a record already exists, check-in goes ahead only if its ClockOut
                        // is above 0, meaning the earlier session was closed. Otherwise the user
                        // is told to check out first.
                        if (isCheckIn == true)
                        {
                            if(Convert.ToDouble(dtIsCheckAction.Rows[0]["ClockOut"].ToString()) > 0)
                            {
                                //Update clock in only ClockOut not 0
                                if (bus_clock.CheckIn(clock) == 1)
                                {
                                    // A successful write shows a modal notice first, and the
                                    // screen switches back to the main home only after that notice
                                    // is dismissed.
                                    ShowNotification(this.FindResource("checkin_successfully").ToString());
                                    TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.mainHome);
                                }
                                else
                                {
                                    tblNotification.Text = this.FindResource("checkin_failled").ToString();
                                }
                            }
                            else
                            {
                                tblNotification.Text = this.FindResource("you_don't_checkout").ToString();
                            }
                        }
                        else
                        {
                            // Check-out needs an open record, with ClockIn above 0 and ClockOut
                            // exactly 0. A record that is already closed, say ClockIn 500 and
                            // ClockOut 800, gives the not-checked-in message instead.
                            if (Convert.ToDouble(dtIsCheckAction.Rows[0]["ClockIn"].ToString()) > 0 && Convert.ToDouble(dtIsCheckAction.Rows[0]["ClockOut"].ToString()) == 0)
                            {
                                //Do checkout
                                if (bus_clock.CheckOut(clock) == 1)
                                {
                                    ShowNotification(this.FindResource("checkout_successfully").ToString());
                                    TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.mainHome);
                                }
                                else
                                {
                                    tblNotification.Text = this.FindResource("checkout_failled").ToString();
                                }
                            }
                            else
                            {
                                tblNotification.Text = this.FindResource("you_don't_checkin").ToString();
                            }
                        }
                    }
                    else   //Not clock in or clock out yet
                    {
                        //Check in
                        if (isCheckIn == true)
                        {
                            // Without an existing record only a check-in can go ahead. A check-out
                            // attempt is refused with the not-checked-in message.
                            if (bus_clock.CheckIn(clock) == 1)
                            {
                                ShowNotification(this.FindResource("checkin_successfully").ToString());
                                TimesheetTracker.Class.Static.mainWindow.ContentTransition.ShowContent(TimesheetTracker.Class.Static.mainHome);
                            }
                            else
                            {
                                tblNotification.Text = this.FindResource("checkin_failled").ToString();
                            }
                        }
                        else
                        {
                            tblNotification.Text = this.FindResource("you_don't_checkin").ToString();
                        }
                        
                    }
                }
                else
                {
                    // Focus returns to the username box so the name can be corrected at once.
                    tblNotification.Text = this.FindResource("username_password_incorrect").ToString();
                    txbUserName.Focus();
                }
            }
            catch (Exception ex)
            {
                // Database or conversion errors stay on this screen, shown after the localized
                // error prefix.
                tblNotification.Text = this.FindResource("error").ToString()+": "+ex.Message;
            }
        }

        //Notice checkin and checout
        private void ShowNotification(string str)
        {
            // Builds a small dialog with only an OK button, centred on the main window. ShowDialog
            // blocks until it is closed, which holds back the navigation that follows each call.
            TimesheetTracker.Notification mainNotice = new TimesheetTracker.Notification();
            mainNotice.btnCancel.Visibility = Visibility.Collapsed;
            mainNotice.btnOk.Margin = new Thickness(0, 0, 5, 0);
            mainNotice.Height = 150;
            mainNotice.Width = 300;
            mainNotice.Owner = System.Windows.Application.Current.MainWindow;
            mainNotice.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            mainNotice.ShowInTaskbar = false;
            mainNotice.tblNotification.Text = str;
            mainNotice.ShowDialog();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel takes the same path as the back area, so both return to the shared main home.
            grdBack_MouseDown(null,null);
        }
    }
}
