/*
 * Lists the backup copies kept in one Google Drive folder and opens the dialogs that create,
 * restore or delete them, or that sign the account in and out. On load it checks the stored token
 * and shows the login dialog when there is none. Once the user is signed in, LoadData runs on a
 * worker thread that authorizes, finds or creates the backup folder, and fills listDatabase.
 * listDatabase stays the ListView's ItemsSource, so it is changed in place and each change is
 * followed by Items.Refresh on the UI thread. The folder ID that is found or created is saved in
 * the application settings, so later loads try it first.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TC_Bus;
using TC_Bus.Languages;
using TC_Entity;
using TimesheetTracker.Class;

namespace TimesheetTracker.Backups
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : UserControl
    {
        /// <summary>
        /// Worker for the current load; LoadData reads its state before deciding whether to start
        /// another.
        /// </summary>
        Thread loadDataThread;
        /// <summary>
        /// Bound once in the constructor as ItemsSource; List&lt;T&gt; raises no change
        /// notifications, so the view shows changes only after lvDatabase.Items.Refresh.
        /// </summary>
        List<EC_Database> listDatabase = new List<EC_Database>();
        /// <summary>
        /// hplLogin_Click uses this flag to choose between login and logout; UserControl_Loaded
        /// sets it from the token check.
        /// </summary>
        public bool isLoggedIn;
        /// <summary>
        /// Set by LoadData while it works through the three ways of locating the backup folder.
        /// </summary>
        bool isFolderExist;

        public Home()
        {
            InitializeComponent();

            lvDatabase.ItemsSource = listDatabase;
        }

        private void grdBack_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The settings view is created on first use and kept in Static.adminSetting, so going
            // back always reuses that one instance.
            if (Static.adminSetting == null)
            {
                Static.adminSetting = new Settings.Home();
            }
            Static.mainWindow.ContentTransition.ShowContent(Static.adminSetting);
        }

        /// <summary>
        /// The Delete window's worker thread also calls this with null arguments, which is why
        /// every UI change here goes through Dispatcher.Invoke.
        /// </summary>
        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // isLoggedIn is cleared first so that hplLogin_Click takes its login branch instead of
            // offering to log out.
            if (!Static.CheckAccessTokenGoogleDrive())
            {
                isLoggedIn = false;
                this.Dispatcher.Invoke((Action)(() =>
                {
                    hplLogin_Click(null, null);
                }));
            }
            else//Update do, ko cần thiết phải login
            {
                isLoggedIn = true;
                this.Dispatcher.Invoke((Action)(() =>
                {
                    tblLogin.Text = Properties.Settings.Default.StoreAccount;
                }));
            }
            // After a successful login, hplLogin_Click has already called LoadData, so this path
            // calls it a second time and the thread-state check there decides whether another load
            // starts; a cancelled login returns here with isLoggedIn false.
            if (!isLoggedIn)
            {
                return;
            }

            LoadData();
        }

        private void LoadData()
        {
            // A worker starts only when none exists or the last one has ended; otherwise the call
            // does nothing.
            if (loadDataThread == null || !loadDataThread.IsAlive)
            {
                loadDataThread = new Thread(() =>
                {
                    try
                    {
                        // Emptied before the request so that no old rows show while the loading
                        // image is visible.
                        listDatabase.Clear();
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            imgLoadData.Visibility = Visibility.Visible;
                            lvDatabase.Visibility = Visibility.Hidden;
                            lvDatabase.Items.Refresh();
                        }));


                        //Xác thực tài khoản gg drive
                        var credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                         new ClientSecrets
                         {
                             ClientId = Static.client_id,
                             ClientSecret = Static.client_secret
                         },
                         new[] { DriveService.Scope.DriveFile },
                         "user",
                         CancellationToken.None,
                         new Google.Apis.Util.Store.FileDataStore(Static.roaming_folder + "\\" + Static.store_folder, true)).Result;
                        //Tạo driver services
                        var driveService = new DriveService(new Google.Apis.Services.BaseClientService.Initializer()
                        {
                            HttpClientInitializer = credential,
                            ApplicationName = "Get database backup",
                        });
                        // The folder is looked up in three steps over the same listing: the saved
                        // ClientFolderID, then a folder titled
                        // Static.timesheet_tracker_backup_folder, then a newly created folder.
                        // Trashed items are left out of the listing, and Drive returns it a page at a
                        // time, so each further page is added to fileList.Items.
                        isFolderExist = false;
                        FilesResource.ListRequest listRequest = driveService.Files.List();
                        listRequest.Q = "trashed = false";
                        Google.Apis.Drive.v2.Data.FileList fileList = listRequest.Execute();
                        Google.Apis.Drive.v2.Data.FileList page = fileList;
                        while (!String.IsNullOrEmpty(page.NextPageToken))
                        {
                            listRequest.PageToken = page.NextPageToken;
                            page = listRequest.Execute();
                            foreach (Google.Apis.Drive.v2.Data.File item in page.Items)
                            {
                                fileList.Items.Add(item);
                            }
                        }
                        if (!String.IsNullOrWhiteSpace(Properties.Settings.Default.ClientFolderID))
                        {
                            foreach (Google.Apis.Drive.v2.Data.File file in fileList.Items)
                            {
                                // A match needs the saved ID, the Drive folder MIME type and a
                                // folder not explicitly trashed; an item with that ID but another
                                // type does not count.
                                if (file.Id == Properties.Settings.Default.ClientFolderID && file.MimeType == "application/vnd.google-apps.folder" && !file.ExplicitlyTrashed.Value)
                                {
                                    isFolderExist = true;
                                    break;
                                }
                            }
                        }
                        if (!isFolderExist)//Nếu server ko có id folder hoặc ko phải là folder trong drive thì kiểm tra xem có tên folder như tên gợi ý
                        {
                            foreach (Google.Apis.Drive.v2.Data.File file in fileList.Items)
                            {
                                // If several folders share the title, the first one in the listing
                                // is adopted and its ID is saved for later loads.
                                if (file.Title == Static.timesheet_tracker_backup_folder && file.MimeType == "application/vnd.google-apps.folder" && file.ExplicitlyTrashed == false)
                                {
                                    isFolderExist = true;
                                    Properties.Settings.Default.ClientFolderID = file.Id;
                                    Properties.Settings.Default.Save();
                                    break;
                                }
                            }
                        }
                        if (!isFolderExist)//Nếu vẫn ko tìm thấy thì tạo folder trên gg drive
                        {
                            var file = new Google.Apis.Drive.v2.Data.File();
                            file.Title = Static.timesheet_tracker_backup_folder;
                            file.MimeType = "application/vnd.google-apps.folder";
                            // The new folder is inserted with no parent set, and the ID it returns
                            // is saved for later loads.
                            Google.Apis.Drive.v2.Data.File createdFolder = driveService.Files.Insert(file).Execute();
                            if (createdFolder != null)
                            {
                                isFolderExist = true;
                                Properties.Settings.Default.ClientFolderID = createdFolder.Id;
                                Properties.Settings.Default.Save();
                            }
                        }
                        //Thiết lập download url của database trên drive vào datagridview
                        int idx = 0;
                        // Rows come from the listing fetched before any folder was created, so a
                        // folder created in this run shows no rows until the next load.
                        foreach (Google.Apis.Drive.v2.Data.File file in fileList.Items)
                        {
                            // Only items whose first parent is the backup folder and whose size is
                            // above zero are listed; folders carry no FileSize, so they fail the
                            // size test.
                            if (file.Parents[0].Id == Properties.Settings.Default.ClientFolderID
                                && file.FileSize > 0)
                            {
                                // RecNo counts from 1 in listing order. FileSize uses integer
                                // division: 1500 bytes gives 1500/1024 = 1, shown as "1KB", and
                                // anything under 1024 bytes shows as "0KB". Url carries the
                                // DownloadUrl that the Restore dialog receives.
                                listDatabase.Add(new EC_Database()
                                {
                                    RecNo = ++idx,
                                    FileID = file.Id,
                                    BackupDate = file.CreatedDate.ToString(),
                                    FileSize = (file.FileSize / 1024).ToString() + "KB",
                                    Url = file.DownloadUrl
                                });
                            }
                        }
                        // The count appears as "(n)" beside the backup button.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            tblTotal.Text = "(" + listDatabase.Count + ")";
                            lvDatabase.Items.Refresh();
                            imgLoadData.Visibility = Visibility.Hidden;
                            lvDatabase.Visibility = Visibility.Visible;
                        }));
                    }
                    catch (Exception ex)
                    {
                        // On any error the loading image is hidden and the list is shown again
                        // with whatever rows were added before the failure.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            imgLoadData.Visibility = Visibility.Hidden;
                            lvDatabase.Visibility = Visibility.Visible;
                            Static.ShowNotification(ex.Message);
                        }));
                    }
                });
                loadDataThread.Start();
            }
        }

        /// <summary>
        /// Works as a toggle: when signed out it shows the login dialog, and when signed in it asks
        /// the user to confirm logging out.
        /// </summary>
        private void hplLogin_Click(object sender, RoutedEventArgs e)
        {
            if (!isLoggedIn)
            {
                Login login = new Login();
                login.ShowInTaskbar = false;
                login.Owner = Application.Current.MainWindow;
                login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                login.ShowDialog();
                if (login.DialogResult == true)
                {
                    isLoggedIn = true;
                    tblLogin.Text = Properties.Settings.Default.StoreAccount;
                    LoadData();
                }
                else
                {
                    // Cancelling the login leaves this view and goes back to the settings view.
                    grdBack_MouseDown(null, null);
                }
                // Returns focus to the main window after the modal dialog closes.
                Application.Current.MainWindow.Activate();
            }
            else
            {
                Notification notif = new Notification();
                notif.Owner = Application.Current.MainWindow;
                notif.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                notif.ShowInTaskbar = false;
                notif.tblNotification.Text = this.FindResource("are_you_sure_logout").ToString();
                notif.btnOk.Content = this.FindResource("yes_upper").ToString();
                notif.btnCancel.Content = this.FindResource("no_upper").ToString();
                notif.ShowDialog();
                if (notif.DialogResult == true)
                {
                    isLoggedIn = false;
                    tblLogin.Text = this.FindResource("login").ToString();
                    Properties.Settings.Default.StoreAccount = "";
                    Properties.Settings.Default.Save();
                    // Removes Static.tokenUser_file from the same folder the FileDataStore uses;
                    // the list is cleared locally without contacting Drive.
                    File.Delete(Static.roaming_folder + "\\" + Static.store_folder + "\\" + Static.tokenUser_file);
                    tblTotal.Text = "(0)";
                    listDatabase.Clear();
                    lvDatabase.Items.Refresh();
                }
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The cell template puts each row's value in the button's Uid: Url for restore and
            // FileID for delete. A blank Uid, such as a file with no DownloadUrl, opens nothing.
            Button btn = sender as Button;
            if (!String.IsNullOrWhiteSpace(btn.Uid))
            {
                new Backups.Restore()
                {
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    downloadUrl = btn.Uid
                }.ShowDialog();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (!String.IsNullOrWhiteSpace(btn.Uid))
            {
                // Modal; after a successful delete, the Delete window reloads this list itself
                // through Static.homeBackup.
                new Backups.Delete()
                {
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    fileID = btn.Uid
                }.ShowDialog();
            }
        }

        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the backup dialog modally; this handler does not reload the list after the
            // dialog closes.
            new Backups.Backup()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,

            }.ShowDialog();
        }


    }
}
