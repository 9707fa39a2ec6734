/*
 * Settings page that loads the stored switches, language, version, logo and background into its
 * controls, then writes each change straight back to Properties.Settings.Default and calls Save.
 * Custom logo and background images are kept as Images\logo.png and Images\background.png under
 * the working directory; picking a file copies it there, and the default link deletes it and falls
 * back to the packed resource. Logo and background changes are also pushed to Static.mainHome and
 * Static.mainWindow so they show at once. The update check runs on a worker thread held in
 * checkUpdateThread, and every UI change from it goes through Dispatcher.Invoke.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml.Linq;
using System.Diagnostics;
using TimesheetTracker.Class;
using TimesheetTracker.Properties;

namespace TimesheetTracker.Settings
{
    /// <summary>
    /// Interaction logic for Setting.xaml
    /// </summary>
    public partial class Setting : UserControl
    {
        /// <summary>
        /// The running update check, if any; hplCheckUpdate_Click reads its state so that repeated
        /// clicks do not start a second download.
        /// </summary>
        private Thread checkUpdateThread;
        /// <summary>
        /// Counts SelectionChanged calls on cboLanguage so that the first one, raised by the
        /// constructor's SelectedIndex assignment, is ignored.
        /// </summary>
        private int numLoaded;
        public Setting()
        {
            InitializeComponent();
            // Setting IsChecked to true raises the Checked handlers, which write back the same
            // value and save it; a false value raises nothing because false is already the default
            // state.
            togbtnUsingBarcode.IsChecked = Properties.Settings.Default.UsingBarcode;
            togbtnRequiredPassword.IsChecked = Properties.Settings.Default.RequiredPassword;
            togbtnOvertime.IsChecked = Properties.Settings.Default.CheckInWithOvertime;
            cboLanguage.ItemsSource = Static.list_language;
            // This raises SelectionChanged once, because the handler was wired in
            // InitializeComponent; numLoaded absorbs that call.
            cboLanguage.SelectedIndex = Properties.Settings.Default.CurrentLanguage;
            tblVersion.Text = Static.current_version;
            if (File.Exists(@"Images\logo.png"))
            {
                using (FileStream fileStream = File.OpenRead(@"Images\logo.png"))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the stream can be closed
                    // and the file is not left locked, which lets imgLogo_MouseDown overwrite or
                    // hplLogoDefault_Click delete it later.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();
                    imgLogo.Source = bitmapImage;
                    fileStream.Close();
                    // Freezing makes the bitmap immutable, so it can be shared by other elements.
                    bitmapImage.Freeze();
                }
            } 
            // Same load pattern as the logo; if no custom file exists, the XAML's packed default
            // image stays.
            if (File.Exists(@"Images\background.png"))
            {
                using (FileStream fileStream = File.OpenRead(@"Images\background.png"))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();
                    imgBackground.Source = bitmapImage;
                    fileStream.Close();
                    bitmapImage.Freeze();
                }
            }
        }
        /// <summary>
        /// Loaded runs every time the control enters the visual tree again, such as after
        /// navigating back, so the steps here must be repeatable.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared colour grids are added only while the panel is empty, so a second Loaded
            // does not add them twice.
            if (wpColors.Children.Count==0)
            {
                foreach (Class.Color color in Static.list_color)
                {
                    wpColors.Children.Add(color.grdColor);
                }
            }
            // Once activated, the purchase and register links are replaced by the registered
            // email.
            if (Static.isActivation)
            {
                stpPurchaseNow.Visibility = Visibility.Collapsed;
                tblRegisteredTo1.Visibility = Visibility.Visible;
                tblRegisteredTo2.Visibility = Visibility.Visible;
                tblRegisteredTo2.Text = Static.yourEmail;
            }
            // Resets the update area to its starting link each time, so an earlier result or
            // waiting message is not shown on return.
            stpPleaseWaiting.Visibility = Visibility.Collapsed;
            tblLatestVersion.Visibility = Visibility.Collapsed;
            stpDownload.Visibility = Visibility.Collapsed;
            tblCheckUpdate.Visibility = Visibility.Visible;
            togbtnShowQuickGuide.IsChecked = Properties.Settings.Default.ShowQuickGuide;
            txbUserDefaultPassword.Visibility = Visibility.Hidden;
            // Assigning Text raises TextChanged, which trims and saves the value again; for
            // example a stored " abc " is saved back as "abc".
            txbUserDefaultPassword.Text = Properties.Settings.Default.UserDefaultPassword;
            tblUserDefaultPassword.Visibility = Visibility.Visible;
            tblUserDefaultPassword.Text = Properties.Settings.Default.UserDefaultPassword;
        }
        private void grdBack_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The Home page is created on first use and cached in Static.adminSetting, so going
            // back reuses it.
            if (Static.adminSetting == null) Static.adminSetting = new Home();
            Static.mainWindow.ContentTransition.ShowContent(Static.adminSetting);
        }
        private void togbtnUsingBarcode_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.UsingBarcode = true;
            Properties.Settings.Default.Save();
        }

        private void togbtnUsingBarcode_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.UsingBarcode = false;
            Properties.Settings.Default.Save();
        }

        private void togbtnRequiredPassword_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.RequiredPassword = true;
            Properties.Settings.Default.Save();
        }

        private void togbtnRequiredPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.RequiredPassword = false;
            Properties.Settings.Default.Save();
        }

        private void togbtnOvertime_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.CheckInWithOvertime = true;
            Properties.Settings.Default.Save();
        }

        private void togbtnOvertime_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.CheckInWithOvertime = false;
            Properties.Settings.Default.Save();
        }

        private void togbtnShowQuickGuide_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ShowQuickGuide = true;
            Properties.Settings.Default.Save();
        }

        private void togbtnShowQuickGuide_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ShowQuickGuide = false;
            Properties.Settings.Default.Save();
        }

        private void imgLogo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openfile = new System.Windows.Forms.OpenFileDialog();
            openfile.Title = FindResource("please_select_logo").ToString();
            // The chosen file is always copied under the name logo.png even when it is a bmp or
            // jpg; BitmapImage decodes by file content, not by extension.
            openfile.Filter = "Image files(*.bmp, *.jpg, *.png) | *.bmp; *.jpg; *.png";
            openfile.FilterIndex = 1;
            openfile.Multiselect = false;
            if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Overwrite is allowed, so a second choice replaces the first.
                File.Copy(openfile.FileName, @"Images\logo.png", true);
                BitmapImage bitmapImage = new BitmapImage();
                using (FileStream fileStream = File.OpenRead(@"Images\logo.png"))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();
                    imgLogo.Source = bitmapImage;
                    // The same frozen bitmap is also set on the main home page, so the new logo
                    // shows there without a reload; a main home built later reads the file itself.
                    if (Static.mainHome != null)
                        Static.mainHome.imgLogo.Source = bitmapImage;
                    fileStream.Close();
                    bitmapImage.Freeze();
                }
            }
        }

        /// <summary>
        /// Does nothing when no custom logo exists; a delete failure, such as the file being in
        /// use, is shown as a notification instead of being thrown.
        /// </summary>
        private void hplLogoDefault_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (File.Exists(@"Images\logo.png"))
                {
                    File.Delete(@"Images\logo.png");
                    imgLogo.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/logo.png", UriKind.Absolute));
                    // Reuses this page's image source, so both views point at the same default
                    // logo; a main home built later finds no file and keeps its default.
                    if (Static.mainHome != null)
                        Static.mainHome.imgLogo.Source = imgLogo.Source;
                }
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }
        }

        private void imgBackground_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openfile = new System.Windows.Forms.OpenFileDialog();
            openfile.Title = FindResource("please_select_background").ToString();
            openfile.Filter = "Image files(*.bmp, *.jpg, *.png) | *.bmp; *.jpg; *.png";
            openfile.FilterIndex = 1;
            openfile.Multiselect = false;
            if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                File.Copy(openfile.FileName, @"Images\background.png", true);
                BitmapImage bitmapImage = new BitmapImage();
                using (FileStream fileStream = File.OpenRead(@"Images\background.png"))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();
                    imgBackground.Source = bitmapImage;
                    // Replaces the main window's background brush at once with the new image.
                    Static.mainWindow.Background = new ImageBrush(bitmapImage);
                    fileStream.Close();
                    bitmapImage.Freeze();
                }
            }
        }

        private void hplBackgroundDefault_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (File.Exists(@"Images\background.png"))
                {
                    File.Delete(@"Images\background.png");
                    imgBackground.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/background.jpg", UriKind.Absolute));
                    // Wraps the packed default image in a new brush, so the window matches the
                    // preview.
                    Static.mainWindow.Background = new ImageBrush(imgBackground.Source);
                }
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }
        }

        private void cboLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Example: the constructor sets index 2, so numLoaded becomes 1 and nothing is
            // applied; the user then picks index 0, numLoaded becomes 2 and the language switches.
            numLoaded++;
            if (cboLanguage.SelectedIndex > -1 && numLoaded > 1)
            {
                // Builds a relative path from the chosen entry's Language, as
                // ..\Languages\<Language>.xaml, and sets it as the Source of
                // Static.currentLanguage; texts bound with DynamicResource follow that dictionary.
                Static.currentLanguage.Source = new Uri(@"..\Languages\" + Static.list_language[cboLanguage.SelectedIndex].Language + ".xaml", UriKind.Relative);
                Static.isChangeLanguage = true;
                Properties.Settings.Default.CurrentLanguage = Convert.ToInt32(cboLanguage.SelectedValue.ToString());
                Properties.Settings.Default.Save();
            }
        }

        private void hplCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A new check starts only if none has run yet or the last one is neither running nor
            // inside its 500 ms sleep, which shows as WaitSleepJoin.
            if (checkUpdateThread == null || checkUpdateThread.ThreadState != System.Threading.ThreadState.WaitSleepJoin && checkUpdateThread.ThreadState != System.Threading.ThreadState.Running)
            {
                checkUpdateThread = new Thread(() =>
                {
                    try
                    {
                        // UI elements belong to the dispatcher thread, so the worker changes them
                        // only through the synchronous Dispatcher.Invoke.
                        Dispatcher.Invoke(() =>
                        {
                            tblCheckUpdate.Visibility = Visibility.Collapsed;
                            tblLatestVersion.Visibility = Visibility.Collapsed;
                            stpDownload.Visibility = Visibility.Collapsed;
                            stpPleaseWaiting.Visibility = Visibility.Visible;
                        });
                        // Loads an XML reply and reads the text of its CurrentVersion root; a
                        // network error, or a root of another name (Element returns null), throws
                        // into the catch below.
                        String latest_version = XDocument.Load("http://melvivo.com/TimesheetTracker/version").Element("CurrentVersion").Value;
                        // Keeps the waiting message up at least half a second after the reply, so
                        // it does not just flicker.
                        Thread.Sleep(500);
                        // Compared as versions, part by part; for example "1.10" against "1.9" is
                        // newer and shows the download link, while an equal or lower version, or a
                        // reply that is not a version, shows the latest-version text.
                        if (Version.TryParse(latest_version, out Version newer) && newer > new Version(Static.current_version))
                        {
                            Dispatcher.Invoke(() =>
                            {
                                tblCheckUpdate.Visibility = Visibility.Collapsed;
                                tblLatestVersion.Visibility = Visibility.Collapsed;
                                stpPleaseWaiting.Visibility = Visibility.Collapsed;
                                stpDownload.Visibility = Visibility.Visible;
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                tblCheckUpdate.Visibility = Visibility.Collapsed;
                                stpDownload.Visibility = Visibility.Collapsed;
                                stpPleaseWaiting.Visibility = Visibility.Collapsed;
                                tblLatestVersion.Visibility = Visibility.Visible;
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the check is shown as a notification on the UI thread.
                        Dispatcher.Invoke(() =>
                        {
                            Static.ShowNotification(ex.Message);
                        });
                    }
                });
                checkUpdateThread.Start();
            }
        }
        private void hplWebsite_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Hands the link's address to the shell, which opens it with the default handler;
                // marking the event handled stops the Hyperlink from trying to navigate by itself.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }
        }
        /// <summary>
        /// Uses the same launch and error handling as the website link; the sender is not read.
        /// </summary>
        public void hplPurchaseNow_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            hplWebsite_RequestNavigate(null, e);
        }
        private void hplDownload_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            hplWebsite_RequestNavigate(null, e);
        }
        public void hplRegister_Click(object sender, RoutedEventArgs e)
        {
            // The register window is modal and centred on the main window; only a true result
            // shows the registered email, using the same steps as in UserControl_Loaded.
            Register.Home registerWindow = new Register.Home();
            registerWindow.ShowInTaskbar = false;
            registerWindow.Owner = Application.Current.MainWindow;
            registerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (registerWindow.ShowDialog() == true)
            {
                stpPurchaseNow.Visibility = Visibility.Collapsed;
                tblRegisteredTo1.Visibility = Visibility.Visible;
                tblRegisteredTo2.Visibility = Visibility.Visible;
                tblRegisteredTo2.Text = Static.yourEmail;
            }
        }

        /// <summary>
        /// The password shows as plain text; a click swaps the label for the edit box.
        /// </summary>
        private void tblUserDefaultPassword_MouseDown(object sender, MouseButtonEventArgs e)
        {
            tblUserDefaultPassword.Visibility = Visibility.Hidden;
            txbUserDefaultPassword.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaving the box puts the label back; its text is already current because TextChanged
        /// keeps it in step.
        /// </summary>
        private void txbUserDefaultPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            txbUserDefaultPassword.Visibility = Visibility.Hidden;
            tblUserDefaultPassword.Visibility = Visibility.Visible;
        }

        private void txbUserDefaultPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke is trimmed and saved at once; for example typing "ab " stores "ab",
            // while the box itself keeps the trailing space.
            Properties.Settings.Default.UserDefaultPassword = txbUserDefaultPassword.Text.Trim();
            Properties.Settings.Default.Save();
            tblUserDefaultPassword.Text = txbUserDefaultPassword.Text.Trim();
        }

        /// <summary>
        /// The four store images each open a fixed web page through the shell; unlike
        /// hplWebsite_RequestNavigate, these calls are not wrapped in a try block.
        /// </summary>
        private void imgMicrosoftStore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://www.melvivo.com/?index&desktop");             
        }
        private void imgGooglePlay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://melvivo.com/?index&android"); 
        }
        private void imgAppStore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://melvivo.com/?index&ios"); 
        }
        private void imgAmazonStore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://melvivo.com/?index&kindle");
        }
    }
}
