/*
 * Runs the settings page: it copies App-wide options into its controls, writes each change back to
 * the App property and through one shared TST_ConnectDB.Setting with App.ConnectDB, and opens the
 * barcode, register and default working time popups. Each Loaded collapses open popups, resyncs
 * the quick guide checkbox and calls SetEvent, which fills the controls and attaches their
 * handlers only the first time. Popups are built on first use, laid over the page grid and
 * afterwards only shown or hidden. A separate thread fetches the latest version number and
 * switches between the check, waiting, up-to-date and download views.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace TimesheetTracker
{
    /// <summary>
    /// Логика взаимодействия для SettingsPageUC.xaml
    /// </summary>
    public partial class SettingsPageUC : UserControl
    {
        private string YourCompanyName { get; set; }
        private BarcodeSettingsPopupUC BarcodeSettingsPopup { get; set; }
        private RegisterPopupUC RegisterPopup { get; set; }
        private PersonalWorkingTimePopupUC DefaultWorkingTimePopup { get; set; }

        /// <summary>
        /// One helper is shared by every change handler below; each handler builds a
        /// RalreLor.Setting from a key and its new value as text and passes it with App.ConnectDB.
        /// </summary>
        private TST_ConnectDB.Setting setting = new TST_ConnectDB.Setting();
        public SettingsPageUC()
        {
            InitializeComponent();
            headerPageUC.tblTitle.SetResourceReference(TextBlock.TextProperty, "app_settings");
        }

        private async void SettingsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Popups left open on the previous visit are collapsed, so the page reappears with
            // none of them on top.
            ClosePopup();
            // The quick guide's own checkbox may have changed this setting since the last visit.
            chkShowQuickGuideAfterOpeningTheApp.IsChecked = App.ShowQuickGuide;
            SetEvent();
            await Task.Delay(0);
        }

        /// <summary>
        /// Null means that popup was never opened, since each is created only when its button is
        /// first used; only a visible one is collapsed, and each stays in the grid for reuse.
        /// </summary>
        private async void ClosePopup()
        {
            if (BarcodeSettingsPopup != null && BarcodeSettingsPopup.grdBarcodeSettings.Visibility == Visibility.Visible)
            {
                BarcodeSettingsPopup.grdBarcodeSettings.Visibility = Visibility.Collapsed;
            }

            if (RegisterPopup != null && RegisterPopup.grdRegister.Visibility == Visibility.Visible)
            {
                RegisterPopup.grdRegister.Visibility = Visibility.Collapsed;
            }

            if (DefaultWorkingTimePopup != null && DefaultWorkingTimePopup.grdWorkingTimePopup.Visibility == Visibility.Visible)
            {
                DefaultWorkingTimePopup.grdWorkingTimePopup.Visibility = Visibility.Collapsed;
            }

            await Task.Delay(0);
        }

        private Thread SetEventThread { get; set; }
        private void SetEvent()
        {
            // Once per page: the page is kept, and each Loaded would add the handlers again.
            if (SetEventThread == null)
            {
                // The thread only hands the whole block to the dispatcher, so every control access
                // below runs on the UI thread, and Invoke blocks the thread until the block is
                // done.
                SetEventThread = new Thread(() =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        tblCurrentVersion.Text = App.CurrentVersion;

                        // An activated copy swaps the app-wide unregistered_version text for the
                        // pro_version text, shows the registered email and hides the purchase
                        // offer.
                        if (App.IsActivation)
                        {
                            Application.Current.Resources["unregistered_version"] = FindResource("pro_version").ToString();

                            tblRegisteredTo.Text = App.YourEmail;
                            stpPurchaseNow.Visibility = Visibility.Collapsed;
                        }

                        // Using Barcode
                        chkUsingBarcode.IsChecked = App.UsingBarcode;

                        // The initial value is set before these handlers are attached, so filling
                        // the checkbox does not write the setting back; afterwards each check or
                        // uncheck updates App and stores "True" or "False" from bool.ToString
                        // under its key, and the checkboxes below follow the same order.
                        chkUsingBarcode.Checked += (obj, re) =>
                        {
                            App.UsingBarcode = true;
                            setting.Update(new RalreLor.Setting("UsingBarcode", App.UsingBarcode.ToString()), App.ConnectDB);
                        };

                        chkUsingBarcode.Unchecked += (obj, re) =>
                        {
                            App.UsingBarcode = false;
                            setting.Update(new RalreLor.Setting("UsingBarcode", App.UsingBarcode.ToString()), App.ConnectDB);
                        };


                        // Required Password When User Check-In Or Out
                        chkRequiredPasswordWhenUserCheckInOrOut.IsChecked = App.RequiredPassword;

                        // Each handler writes the App property first, then saves the new value
                        // under a key spelled like that property.
                        chkRequiredPasswordWhenUserCheckInOrOut.Checked += (obj, re) =>
                        {
                            App.RequiredPassword = true;
                            setting.Update(new RalreLor.Setting("RequiredPassword", App.RequiredPassword.ToString()), App.ConnectDB);
                        };

                        chkRequiredPasswordWhenUserCheckInOrOut.Unchecked += (obj, re) =>
                        {
                            App.RequiredPassword = false;
                            setting.Update(new RalreLor.Setting("RequiredPassword", App.RequiredPassword.ToString()), App.ConnectDB);
                        };


                        // Check-In With Overtime 
                        chkCheckInWithOvertime.IsChecked = App.CheckInWithOvertime;

                        chkCheckInWithOvertime.Checked += (obj, re) =>
                        {
                            App.CheckInWithOvertime = true;
                            setting.Update(new RalreLor.Setting("CheckInWithOvertime", App.CheckInWithOvertime.ToString()), App.ConnectDB);
                        };

                        chkCheckInWithOvertime.Unchecked += (obj, re) =>
                        {
                            App.CheckInWithOvertime = false;
                            setting.Update(new RalreLor.Setting("CheckInWithOvertime", App.CheckInWithOvertime.ToString()), App.ConnectDB);
                        };


                        // Company Logo
                        if (File.Exists($"{App.AvatarDirectory}/company_logo.png"))
                        {
                            // OnLoad makes EndInit read the whole image into memory, so the stream
                            // can be closed at once and company_logo.png is not held open, which
                            // lets the change and default buttons overwrite or delete it later.
                            BitmapImage bmi = new BitmapImage();
                            using (FileStream file = File.OpenRead($"{App.AvatarDirectory}/company_logo.png"))
                            {
                                bmi.BeginInit();
                                bmi.CacheOption = BitmapCacheOption.OnLoad;
                                bmi.StreamSource = file;
                                bmi.EndInit();

                                imgCompanyLogo.Source = bmi;
                                file.Close();
                                // Freezing makes the loaded image read-only, so WPF lets it be
                                // shared across threads.
                                bmi.Freeze();
                            }
                        }
                        else
                        {
                            // With no logo file the image is cleared instead of keeping an earlier
                            // picture.
                            imgCompanyLogo.Source = null;
                        }


                        // Your Company Name
                        Application.Current.Resources["your_company_name"] = App.YourCompanyName;

                        txbYourCompanyName.Text = App.YourCompanyName;

                        // TextChanged fires on every keystroke, so each edit starts a thread that
                        // only queues the save on the UI thread; the trimmed name goes to App, to
                        // the your_company_name resource so DynamicResource users refresh, and to
                        // setting.Update.
                        txbYourCompanyName.TextChanged += (obj, re) =>
                        {
                            new Thread(() =>
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // Leading and trailing spaces are never stored, though the box
                                    // keeps them; an empty box stores an empty name.
                                    App.YourCompanyName = txbYourCompanyName.Text.Trim();
                                    Application.Current.Resources["your_company_name"] = App.YourCompanyName;
                                    setting.Update(new RalreLor.Setting("YourCompanyName", App.YourCompanyName), App.ConnectDB);
                                }));
                            }).Start();
                        };


                        // Show Quick Guide After Opening The App
                        chkShowQuickGuideAfterOpeningTheApp.IsChecked = App.ShowQuickGuide;

                        chkShowQuickGuideAfterOpeningTheApp.Checked += (obj, re) =>
                        {
                            App.ShowQuickGuide = true;
                            setting.Update(new RalreLor.Setting("ShowQuickGuide", App.ShowQuickGuide.ToString()), App.ConnectDB);
                        };

                        chkShowQuickGuideAfterOpeningTheApp.Unchecked += (obj, re) =>
                        {
                            App.ShowQuickGuide = false;
                            setting.Update(new RalreLor.Setting("ShowQuickGuide", App.ShowQuickGuide.ToString()), App.ConnectDB);
                        };


                        // Default User Password
                        txbDefaultUserPassword.Text = App.DefaultUserPassword;

                        // Saved on every keystroke like the company name, but directly on the UI
                        // thread; the value is trimmed, so a box holding only spaces stores an
                        // empty password.
                        txbDefaultUserPassword.TextChanged += (obj, re) =>
                        {
                            App.DefaultUserPassword = txbDefaultUserPassword.Text.Trim();
                            setting.Update(new RalreLor.Setting("DefaultUserPassword", App.DefaultUserPassword), App.ConnectDB);
                        };


                        // Language
                        switch (App.CurrentLanguage)
                        {
                            // App.CurrentLanguage indexes the radio buttons 0 to 4; any other
                            // value, such as -1 or 7, selects English on the page without changing
                            // the stored value, because no handler is attached yet.
                            case 0:
                                rdoEnglish.IsChecked = true;
                                break;
                            case 1:
                                rdoFrench.IsChecked = true;
                                break;
                            case 2:
                                rdoGerman.IsChecked = true;
                                break;
                            case 3:
                                rdoSpanish.IsChecked = true;
                                break;
                            case 4:
                                rdoJapanese.IsChecked = true;
                                break;
                            default:
                                rdoEnglish.IsChecked = true;
                                break;
                        }

                        // These are attached after the initial selection, so checking the current
                        // language above does not call rdoLanguage_Checked and write it back.
                        rdoEnglish.Checked += rdoLanguage_Checked;
                        rdoFrench.Checked += rdoLanguage_Checked;
                        rdoGerman.Checked += rdoLanguage_Checked;
                        rdoSpanish.Checked += rdoLanguage_Checked;
                        rdoJapanese.Checked += rdoLanguage_Checked;
                    }));
                });
                // On later visits the controls keep what the user last set, because this block
                // does not run again.
                SetEventThread.Start();
            }
        }

        private void rdoLanguage_Checked(object sender, RoutedEventArgs e)
        {
            // The clicked radio button's Uid text becomes the index kept in App.CurrentLanguage
            // and is saved as its decimal string; for example Uid "2" gives 2, stored as "2".
            App.CurrentLanguage = Convert.ToInt32((sender as RadioButton).Uid);
            setting.Update(new RalreLor.Setting("CurrentLanguage", App.CurrentLanguage.ToString()), App.ConnectDB);
        }

        private void hplPurchaseNow_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the operating system open the purchase address with its default
            // handler, and Handled stops the click from routing further.
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(App.PurchaseLinkApp) { UseShellExecute = true };
            System.Diagnostics.Process.Start(startInfo);
            e.Handled = true;
        }

        private void hplRegister_Click(object sender, RoutedEventArgs e)
        {
            // Built on first use and kept; the row span lets it cover both rows of the page grid,
            // and the activation callback is attached once along with it.
            if (RegisterPopup == null)
            {
                RegisterPopup = new RegisterPopupUC();
                RegisterPopup.registerUCDelegate += RegisterUCDelegate;
                Grid.SetRowSpan(RegisterPopup, 2);
                grdSettingsPage.Children.Add(RegisterPopup);
            }

            RegisterPopup.grdRegister.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Called back by the register popup: on a successful activation it applies the same
        /// registered view SetEvent shows at load, and on false it leaves the page as it is.
        /// </summary>
        private void RegisterUCDelegate(bool _isActivation)
        {
            if (_isActivation)
            {
                tblRegisteredTo.Text = App.YourEmail;
                stpPurchaseNow.Visibility = Visibility.Collapsed;
            }
        }

        private Thread checkForUpdateThread { get; set; }
        private bool IsCheckForUpdateClicked { get; set; }
        private void hplCheckForUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Two guards keep checks from overlapping: a running thread blocks a new one, and the
            // flag stays true from the click until the thread's last step, covering the moment
            // before the thread has started.
            if ((checkForUpdateThread == null) || (checkForUpdateThread.ThreadState != ThreadState.Running))
            {
                if (IsCheckForUpdateClicked == false)
                {
                    IsCheckForUpdateClicked = true;

                    checkForUpdateThread = new Thread(() =>
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // The link gives way to the waiting indicator, and both earlier
                            // results are hidden while the check runs.
                            tblCheckForUpdate.Visibility = Visibility.Collapsed;
                            stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Visible;
                            tblLatestVersion.Visibility = Visibility.Collapsed;
                            stpDownload.Visibility = Visibility.Collapsed;
                        }));

                        string TheLatestVersion;
                        try
                        {
                            // The version address must return XML whose root element is
                            // CurrentVersion; a different root makes Element return null, so
                            // .Value throws and the catch treats it like a failed download.
                            TheLatestVersion = (XDocument.Load(App.VersionLinkApp)).Element("CurrentVersion").Value;
                        }
                        catch (Exception)
                        {
                            // No answer from the version address (a throw here would end the program): offer the check again.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                tblCheckForUpdate.Visibility = Visibility.Visible;
                                stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Collapsed;
                            }));
                            IsCheckForUpdateClicked = false;
                            return;
                        }
                        // The waiting indicator stays up for a further second after the answer
                        // arrives.
                        Thread.Sleep(1000);
                        // Version compares each part as a number, so 1.10.0 counts as newer than
                        // 1.9.0; an answer that does not parse falls to the up-to-date view.
                        if (Version.TryParse(TheLatestVersion, out Version newer) && newer > new Version(App.CurrentVersion))
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                tblCheckForUpdate.Visibility = Visibility.Collapsed;
                                stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Collapsed;
                                tblLatestVersion.Visibility = Visibility.Collapsed;
                                stpDownload.Visibility = Visibility.Visible;
                            }));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                tblCheckForUpdate.Visibility = Visibility.Collapsed;
                                stpPleaseWaitingCheckForUpdate.Visibility = Visibility.Collapsed;
                                tblLatestVersion.Visibility = Visibility.Visible;
                                stpDownload.Visibility = Visibility.Collapsed;
                            }));
                        }

                        // The flag is reset from the worker thread so the next click can start a
                        // new check.
                        IsCheckForUpdateClicked = false;
                    });
                    checkForUpdateThread.Start();
                }
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true };
            System.Diagnostics.Process.Start(startInfo);
            e.Handled = true;
        }

        private void btnLogoDefault_Click(object sender, RoutedEventArgs e)
        {
            App.IsChangedCompanyLogo = true;
            // File.Delete does nothing when the logo file is already absent; the same
            // IsChangedCompanyLogo flag is raised when a new logo is chosen.
            File.Delete($"{App.AvatarDirectory}/company_logo.png");
            imgCompanyLogo.Source = null;
        }

        private void HandledChangeLogoSignal(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = FindResource("please_select_an_avatar_for_this_user").ToString();
            // A single filter entry shows .bmp, .jpg and .png files together; a cancelled dialog
            // leaves the logo untouched.
            openFileDialog.Filter = "Image files(*.bmp, *.jpg, *.png) | *.bmp; *.jpg; *.png";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == true)
            {
                App.IsChangedCompanyLogo = true;
                // The chosen file overwrites company_logo.png, replacing any earlier logo, and is
                // then loaded from that copy the same way SetEvent loads it.
                File.Copy(openFileDialog.FileName, $"{App.AvatarDirectory}/company_logo.png", true);

                BitmapImage bmi = new BitmapImage();
                using (FileStream file = File.OpenRead($"{App.AvatarDirectory}/company_logo.png"))
                {
                    bmi.BeginInit();
                    bmi.CacheOption = BitmapCacheOption.OnLoad;
                    bmi.StreamSource = file;
                    bmi.EndInit();

                    imgCompanyLogo.Source = bmi;
                    file.Close();
                    bmi.Freeze();
                }
            }
        }

        private async void HandledDefaultWorkingTimeSignal(object sender, RoutedEventArgs e)
        {
            if (DefaultWorkingTimePopup == null)
            {
                DefaultWorkingTimePopup = new PersonalWorkingTimePopupUC();
                Grid.SetRowSpan(DefaultWorkingTimePopup, 2);
                grdSettingsPage.Children.Add(DefaultWorkingTimePopup);
            }

            // The default working time (user -1) in the editable list of the popup
            await DefaultWorkingTimePopup.SetCurrentUserInfo(new RalreLor.User(-1));
            // SetCurrentUserInfo is awaited, so both lists load only after the popup holds user
            // -1.
            DefaultWorkingTimePopup.LoadWorkingTimes();
            DefaultWorkingTimePopup.LoadDefaultWorkingTimes();
            DefaultWorkingTimePopup.grdWorkingTimePopup.Visibility = Visibility.Visible;
        }

        private void btnBarcodeSettings_Click(object sender, RoutedEventArgs e)
        {
            if (BarcodeSettingsPopup == null)
            {
                // Created once and reused like the other popups; ClosePopup collapses it again
                // when the page is next loaded.
                BarcodeSettingsPopup = new BarcodeSettingsPopupUC();
                Grid.SetRowSpan(BarcodeSettingsPopup, 2);
                grdSettingsPage.Children.Add(BarcodeSettingsPopup);
            }

            BarcodeSettingsPopup.grdBarcodeSettings.Visibility = Visibility.Visible;
        }

    }
}
