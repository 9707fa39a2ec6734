/*
 * Lets the user sign in to Google Drive, see the backups of the local data folder kept there,
 * upload a new one, delete one, restore one and undo the last restore. The Loaded handler, which
 * the sign-in and refresh buttons also call, signs in, fills the account header, finds or creates
 * the top backup folder and fills the databases collection bound to the grid. Each action button
 * stores its target row in CurrentDatabase and shows a confirm popup built on first use, and that
 * popup's delegate then does the work. Backup, restore and undo close App.ConnectDB before
 * touching the data directory and open it again afterwards.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Clipboard = System.Windows.Clipboard;
using File = Google.Apis.Drive.v3.Data.File;
using RalreLor;
using UserControl = System.Windows.Controls.UserControl;
using System.IO.Compression;
using System;


namespace TimesheetTracker
{
    public partial class BackupAndRestoreDrivePage : UserControl
    {
        /// <summary>
        /// The row picked by the last delete or restore click; the confirm handlers act on it.
        /// </summary>
        private Database CurrentDatabase { get; set; }
        /// <summary>
        /// Set by a successful sign-in and cleared on sign-out; the Drive calls below expect it to
        /// be set.
        /// </summary>
        private DriveService DriveService { get; set; }
        private About About { get; set; }
        /// <summary>
        /// Top folder found or created on load; each backup gets its own dated subfolder inside it.
        /// </summary>
        private File BackupFolder { get; set; }
        private ConfirmPopupUC ConfirmSignOutPopup { get; set; }
        private ConfirmPopupUC ConfirmBackupPopup { get; set; }
        private ConfirmPopupUC ConfirmDeletePopup { get; set; }
        private ConfirmPopupUC ConfirmRestorePopup { get; set; }
        private UndoRestorePopupUC UndoRestorePopup { get; set; }
        private NotificationPopupUC NotificationPopup { get; set; }
        /// <summary>
        /// True only after LoginGoogleDrive has returned true; backup checks it before doing
        /// anything.
        /// </summary>
        private bool IsLoggedIn { get; set; }
        /// <summary>
        /// Zip of the local data taken just before the latest restore; undo and a failed restore
        /// extract it back.
        /// </summary>
        private string AutoBackupPath { get; set; }
        /// <summary>
        /// Backing list of the grid; its count is also written to runTotal after each change.
        /// </summary>
        private ObservableCollection<Database> databases = new ObservableCollection<Database>();
        public BackupAndRestoreDrivePage()
        {
            InitializeComponent();
            dtgDatabase.ItemsSource = databases;
        }
        private async void BackupAndRestoreDrive_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides any popup left open so a reload starts without a stale dialog on screen.
            ClosePopup();

            imgLoading.Visibility = Visibility.Visible;
            // The list is rebuilt from the drive on each load, so it is cleared first to avoid
            // duplicate rows.
            databases.Clear();
            runTotal.Text = "0";

            // On a failed sign-in the list stays empty as cleared above and only the loading image
            // is hidden.
            IsLoggedIn = await LoginGoogleDrive();
            if (IsLoggedIn)
            {
                try
                {
                    About = await AboutGet(DriveService);

                    if (About != null)
                    {
                        // Without a photo the avatar shows the first letter of the trimmed display
                        // name in upper case, so "  zed" gives "Z".
                        if (About.User.PhotoLink != null)
                        {
                            imgAvatar.Source = new BitmapImage(new Uri(About.User.PhotoLink));
                        }
                        else
                        {
                            imgAvatar.Source = null;
                            tblAvatar.Text = About.User.DisplayName.Trim().Substring(0, 1).ToUpper();
                        }

                        btnDisplayName.Content = About.User.DisplayName;
                        tblEmailAddress.Text = About.User.EmailAddress;
                        btnSignIn.Visibility = Visibility.Hidden;
                    }

                    BackupFolder = await CreateFolder(string.Format("{0}_Backup", App.SoftName), DriveService);
                    await GetDatas(DriveService);
                }
                catch (Exception ex)
                {
                    // Any error from the Drive calls ends the load here, with its message in the
                    // notification popup.
                    ShowNotifications(ex.Message);
                }
            }
            imgLoading.Visibility = Visibility.Collapsed;

        }
        private async void ClosePopup()
        {
            if (ConfirmSignOutPopup != null && ConfirmSignOutPopup.grdConfirm.Visibility == Visibility.Visible)
            {
                
                ConfirmSignOutPopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (ConfirmBackupPopup != null && ConfirmBackupPopup.grdConfirm.Visibility == Visibility.Visible)
            {
                ConfirmBackupPopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (ConfirmDeletePopup != null && ConfirmDeletePopup.grdConfirm.Visibility == Visibility.Visible)
            {
                ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (ConfirmRestorePopup != null && ConfirmRestorePopup.grdConfirm.Visibility == Visibility.Visible)
            {
                ConfirmRestorePopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (UndoRestorePopup != null && UndoRestorePopup.grdUndoRestore.Visibility == Visibility.Visible)
            {
                UndoRestorePopup.grdUndoRestore.Visibility = Visibility.Collapsed;
            }

            if (NotificationPopup != null && NotificationPopup.grdNotification.Visibility == Visibility.Visible)
            {
                NotificationPopup.grdNotification.Visibility = Visibility.Collapsed;
            }
            await Task.Delay(0);
            
        }

        private void btnSignIn_Click(object sender, RoutedEventArgs e)
        {
            // Signing in is the same as a full reload of the page.
            BackupAndRestoreDrive_Loaded(null, null);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            BackupAndRestoreDrive_Loaded(null, null);
        }
        private async Task<bool> LoginGoogleDrive()
        {
            try
            {
                // FileDataStore keeps the OAuth token in this folder, so after the first consent
                // later loads sign in without the browser.
                if (!Directory.Exists(App.GoogleDriveDirectory))
                {
                    Directory.CreateDirectory(App.GoogleDriveDirectory);
                }
                var clientSecrets = new ClientSecrets() { ClientId = App.ClientID, ClientSecret = App.ClientSecret };
                // The DriveFile scope only reaches files this app created or opened, so the list
                // queries below see only those.
                var credential = GoogleWebAuthorizationBroker.AuthorizeAsync(clientSecrets, new[] { DriveService.Scope.DriveFile }, "user", CancellationToken.None, new FileDataStore(App.GoogleDriveDirectory, true)).Result;

                DriveService = new DriveService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = App.SoftName,
                });
                // Each Drive HTTP request gives up after 10 seconds; the callers show the
                // resulting exception message.
                DriveService.HttpClient.Timeout = TimeSpan.FromSeconds(10);
                await Task.Delay(0);
                return true;
            }
            catch (AggregateException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private async Task<About> AboutGet(DriveService _driveService)
        {
            if(_driveService == null)
            {
                throw new ArgumentException("service");
            }

            var request = _driveService.About.Get();
            // Asks only for the user object, which holds the display name, email and photo link
            // read by the load handler.
            request.Fields = "user";
            return await request.ExecuteAsync();
        }
        private async Task<bool> GetDatas(DriveService _driveService)
        {
            if(_driveService == null)
            {
                throw (new Exception("service"));
            }
            // Drive returns results in pages; the loop follows nextPageToken until it is null,
            // appending every page.
            string pageToken = null;

            do
            {
                FilesResource.ListRequest request = _driveService.Files.List();
                // Matches every non-trashed zip named Datas.zip that the app can see, wherever it
                // sits, not only inside BackupFolder.
                request.Q = "mimeType = 'application/zip' and trashed = false and name = 'Datas.zip'";
                // Only these fields come back, so the reads of ModifiedTime, Size and Parents
                // below depend on them being listed here.
                request.Fields = "nextPageToken, files(id, name, size, parents, modifiedTime)";
                request.PageToken = pageToken;

                FileList result = await request.ExecuteAsync();
                List<File> files = result.Files.ToList();
                pageToken = result.NextPageToken;
                for (int i = 0; i < files.Count; i++)
                {
                    Database database = new Database();
                    // Numbers continue across pages: a first page of 3 files gives 1 to 3, and the
                    // next page starts at 4.
                    database.No = databases.Count + 1;
                    database.BackupDate = files[i].ModifiedTime.Value;
                    database.FileSize = files[i].Size.Value;
                    database.FileID = files[i].Id;
                    // The first parent is the dated folder made by a backup; delete removes that
                    // whole folder.
                    database.ParentID = files[i].Parents[0];
                    databases.Add(database);
                    runTotal.Text = databases.Count.ToString();
                }
            } while (pageToken != null);

            return true;
        }
        private async Task<File> CreateFolder(string _folderName, DriveService _driveService)
        {
            if (_driveService == null)
            {
                throw new ArgumentException("service");
            }

            File folder = null;
            FilesResource.ListRequest listRequet = _driveService.Files.List();
            // The first matching folder is reused, so repeated loads do not create more top
            // folders.
            listRequet.Q = "mimeType = 'application/vnd.google-apps.folder' and name = '" + App.SoftName + "_Backup' and trashed = false";
            List<File> files = (await listRequet.ExecuteAsync()).Files.ToList();
            foreach (File file in files)
            {
                folder = file;
                break;
            }

            if (folder == null)
            {
                File fileMetadata = new File();
                fileMetadata.Name = _folderName;
                fileMetadata.MimeType = "application/vnd.google-apps.folder";
                FilesResource.CreateRequest createRequest = _driveService.Files.Create(fileMetadata);
                // Only the id is fetched back, which is all the backup code reads from
                // BackupFolder.
                createRequest.Fields = "id";
                folder = await createRequest.ExecuteAsync();
            }
            return folder;
        }
        private void btnDisplayName_Click(object sender, RoutedEventArgs e)
        {
            // The name button and the account area both open the sign-out confirmation.
            grdDriveAccount_MouseLeftButtonDown(null, null);
        }
        private void grdDriveAccount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each confirm popup is built once, added to the page grid and then only shown or
            // hidden, so its delegate is attached a single time.
            if (ConfirmSignOutPopup == null)
            {
                ConfirmSignOutPopup = new ConfirmPopupUC();
                ConfirmSignOutPopup.grdBackground.Opacity = 0;
                ConfirmSignOutPopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_sign_out");
                ConfirmSignOutPopup.confirmPopupDelegate += ConfirmSignOutDelegate;
                grdBackupAndRestoreDrive.Children.Add(ConfirmSignOutPopup);
            }

            ConfirmSignOutPopup.grdConfirm.Visibility = Visibility.Visible;
        }
        private void ConfirmSignOutDelegate(bool _isYes)
        {
            if (_isYes)
            {
                btnSignIn.Visibility = Visibility.Visible;
                IsLoggedIn = false;
                DriveService = null;
                About = null;
                BackupFolder = null;

                databases.Clear();
                runTotal.Text = databases.Count.ToString();
                // Deleting the token store makes the next load ask for a fresh sign-in instead of
                // reusing the saved credential.
                Directory.Delete(App.GoogleDriveDirectory, true);
            }
        }
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            // Tries a reload first when not signed in. LoginGoogleDrive finishes without yielding,
            // as its only await is on a zero delay, so IsLoggedIn is already updated when that
            // call returns and the second check sees the result.
            if (!IsLoggedIn)
            {
                BackupAndRestoreDrive_Loaded(null, null);
            }
            if (!IsLoggedIn)
            {
                return;
            }

            if (ConfirmBackupPopup == null)
            {
                ConfirmBackupPopup = new ConfirmPopupUC();
                ConfirmBackupPopup.grdBackground.Opacity = 0;
                ConfirmBackupPopup.tblContent.SetResourceReference(TextBlock.TextProperty, "do_you_want_to_backup_database");
                ConfirmBackupPopup.confirmPopupDelegate += ConfirmBackupDelegate;
                grdBackupAndRestoreDrive.Children.Add(ConfirmBackupPopup);
            }

            ConfirmBackupPopup.grdConfirm.Visibility = Visibility.Visible;
        }
        private async void ConfirmBackupDelegate(bool _isYes)
        {
            if (_isYes)
            {
                imgLoading.Visibility = Visibility.Visible;

                try
                {
                    // Folder names use a 12-hour en-US clock with AM/PM and a TST_ prefix, so
                    // backups made in different seconds get separate local and drive folders.
                    string dateNow = "TST_" + DateTime.Now.ToString("MM_dd_yyyy_hh_mm_ss_tt", new System.Globalization.CultureInfo("en-US"));
                    string manualDirectory = string.Format("{0}\\{1}", App.ManualBackupDirectory, dateNow);
                    Directory.CreateDirectory(manualDirectory);

                    // The connection is closed so the data files can be read while zipping; the
                    // finally block reopens it even when zipping fails.
                    App.ConnectDB.CloseConnection();
                    string newDataPath = string.Format("{0}\\{1}.zip", manualDirectory, App.DatasName);
                    try
                    {
                        ZipFile.CreateFromDirectory(App.DatasDirectory, newDataPath);
                    }
                    finally
                    {
                        App.ConnectDB.OpenConnection();
                    }

                    File folderMetadata = new File();
                    folderMetadata.Name = dateNow;
                    folderMetadata.MimeType = "application/vnd.google-apps.folder";
                    // On the drive the backup sits in BackupFolder, then this dated folder, then
                    // the zip; BackupFolder must have been set by a load.
                    folderMetadata.Parents = new List<string>() { BackupFolder.Id };
                    FilesResource.CreateRequest folderCreateRequest = DriveService.Files.Create(folderMetadata);
                    folderCreateRequest.Fields = "id";
                    File folder = await folderCreateRequest.ExecuteAsync();


                    File fileMetadata = new File();
                    fileMetadata.Name = string.Format("{0}.zip", App.DatasName);
                    fileMetadata.Parents = new List<string>() { folder.Id };
                    FilesResource.CreateMediaUpload newBackupFileRequest;
                    Google.Apis.Upload.IUploadProgress upload;
                    try
                    {
                        using (FileStream stream = new FileStream(newDataPath, FileMode.Open))
                        {
                            newBackupFileRequest = DriveService.Files.Create(fileMetadata, stream, "application/zip");
                            // These fields fill ResponseBody, which is read below to add the new
                            // row.
                            newBackupFileRequest.Fields = "id, modifiedTime, size, parents";
                            upload = await newBackupFileRequest.UploadAsync();
                        }
                        if (upload.Status != Google.Apis.Upload.UploadStatus.Completed)
                        {
                            throw upload.Exception;
                        }
                    }
                    catch
                    {
                        // A failed or timed-out upload takes its new folder off the drive again; its error is shown below.
                        await DriveService.Files.Delete(folder.Id).ExecuteAsync();
                        throw;
                    }

                    // Only after a completed upload is the local dated folder removed; on failure
                    // the local zip stays in the manual backup folder.
                    File newBackupFile = newBackupFileRequest.ResponseBody;
                    Directory.Delete(manualDirectory, true);
                    Database newDatabase = new Database();
                    newDatabase.No = databases.Count + 1;
                    newDatabase.BackupDate = newBackupFile.ModifiedTime.Value;
                    newDatabase.FileSize = newBackupFile.Size.Value;
                    newDatabase.FileID = newBackupFile.Id;
                    newDatabase.ParentID = newBackupFile.Parents?[0];
                    databases.Add(newDatabase);
                    runTotal.Text = databases.Count.ToString();

                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(this.FindResource("backup_the_database_successfully").ToString());
                }
                catch (Exception ex)
                {
                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(ex.Message);
                }
            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // A row button passes its own row through DataContext, otherwise the grid selection is
            // used; with neither, the confirm handler does nothing.
            CurrentDatabase = (sender as FrameworkElement)?.DataContext as Database ?? dtgDatabase.SelectedItem as Database;
            if (ConfirmDeletePopup == null)
            {
                ConfirmDeletePopup = new ConfirmPopupUC();
                ConfirmDeletePopup.grdBackground.Opacity = 0;
                ConfirmDeletePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_delete_this_item");
                ConfirmDeletePopup.confirmPopupDelegate += ConfirmDeleteDelegate;
                grdBackupAndRestoreDrive.Children.Add(ConfirmDeletePopup);
            }

            ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Visible;
        }
        private async void ConfirmDeleteDelegate(bool _isYes)
        {
            if (_isYes && CurrentDatabase != null)
            {
                imgLoading.Visibility = Visibility.Visible;
                try
                {
                    // Deletes the dated parent folder rather than the zip, which removes the
                    // backup and its folder together.
                    FilesResource.DeleteRequest request = DriveService.Files.Delete(CurrentDatabase.ParentID);
                    await request.ExecuteAsync();

                    // The row leaves the list only after the drive delete succeeds; the other rows
                    // keep their numbers.
                    databases.Remove(CurrentDatabase);
                    runTotal.Text = databases.Count.ToString();
                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(this.FindResource("delete_the_database_successfully").ToString());
                }
                catch (Exception ex)
                {
                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(ex.Message);
                }
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The row is chosen the same way as for delete.
            CurrentDatabase = (sender as FrameworkElement)?.DataContext as Database ?? dtgDatabase.SelectedItem as Database;
            if (ConfirmRestorePopup == null)
            {
                ConfirmRestorePopup = new ConfirmPopupUC();
                ConfirmRestorePopup.grdBackground.Opacity = 0;
                ConfirmRestorePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_restore");
                ConfirmRestorePopup.confirmPopupDelegate += ConfirmRestoreDelegate;
                grdBackupAndRestoreDrive.Children.Add(ConfirmRestorePopup);
            }

            ConfirmRestorePopup.grdConfirm.Visibility = Visibility.Visible;
        }
        private async void ConfirmRestoreDelegate(bool _isYes)
        {
            if (_isYes && CurrentDatabase != null)
            {
                imgLoading.Visibility = Visibility.Visible;

                // Before anything is replaced, the current data folder is zipped into a dated auto
                // backup folder, which undo and the failure path restore from.
                string dateNow = "TST_" + DateTime.Now.ToString("MM_dd_yyyy_hh_mm_ss_tt", new System.Globalization.CultureInfo("en-US"));
                string autoBackupDirectory = string.Format("{0}\\{1}", App.AutoBackupDirectory, dateNow);
                Directory.CreateDirectory(autoBackupDirectory);

                App.ConnectDB.CloseConnection();
                // Stays false until the old data folder is about to be deleted, so the catch
                // rebuilds local data only once it has been touched.
                bool isReplacing = false;
                try
                {
                    AutoBackupPath = string.Format("{0}\\{1}.zip", autoBackupDirectory, App.DatasName);
                    ZipFile.CreateFromDirectory(App.DatasDirectory, AutoBackupPath);

                    FilesResource.GetRequest download = DriveService.Files.Get(CurrentDatabase.FileID);
                    bool isCompleted = false;
                    Google.Apis.Download.IDownloadProgress progress;

                    // The download goes to a zip in the current directory, and FileMode.Create
                    // overwrites any earlier one; the using block closes it before extraction.
                    using (FileStream stream = new FileStream(string.Format("{0}\\{1}.zip", App.CurrentDirectory, App.DatasName), FileMode.Create, FileAccess.ReadWrite))
                    {
                        // The handler only records completion; whether the download worked is
                        // judged by isCompleted after the stream is closed.
                        download.MediaDownloader.ProgressChanged += (Google.Apis.Download.IDownloadProgress _progress) =>
                        {
                            switch (_progress.Status)
                            {
                                case (Google.Apis.Download.DownloadStatus.Completed):
                                    Console.WriteLine("completed");
                                    isCompleted = true;
                                    break;
                                case (Google.Apis.Download.DownloadStatus.Downloading):
                                    Console.WriteLine("downloading");
                                    break;
                                case (Google.Apis.Download.DownloadStatus.Failed):
                                    Console.WriteLine("falied");
                                    break;
                            }
                        };
                        progress = await download.DownloadAsync(stream);
                    }
                    if (isCompleted)
                    {
                        isReplacing = true;
                        if (Directory.Exists(App.DatasDirectory))
                        {
                            // The old folder is removed first because ExtractToDirectory fails on
                            // files that already exist.
                            Directory.Delete(App.DatasDirectory, true);
                        }
                        ZipFile.ExtractToDirectory(string.Format("{0}\\{1}.zip", App.CurrentDirectory, App.DatasName), App.DatasDirectory);

                        System.IO.File.Delete(string.Format("{0}\\{1}.zip", App.CurrentDirectory, App.DatasName));

                    }
                    else
                    {
                        // A download that did not complete is turned into the exception it carries
                        // and handled by the catch below.
                        throw progress.Exception;
                    }
                }
                catch (Exception ex)
                {
                    // A failed restore removes its download and puts back the data zipped above, as Undo does,
                    // before the connection opens again and the failure is shown.
                    System.IO.File.Delete(string.Format("{0}\\{1}.zip", App.CurrentDirectory, App.DatasName));
                    if (isReplacing)
                    {
                        if (Directory.Exists(App.DatasDirectory))
                        {
                            Directory.Delete(App.DatasDirectory, true);
                        }
                        ZipFile.ExtractToDirectory(AutoBackupPath, App.DatasDirectory);
                    }
                    App.ConnectDB.OpenConnection();
                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(ex.Message);
                    return;
                }

                // On success the undo popup is offered; AutoBackupPath still points at the zip
                // taken before this restore.
                App.ConnectDB.OpenConnection();
                imgLoading.Visibility = Visibility.Collapsed;
                if (UndoRestorePopup == null)
                {
                    UndoRestorePopup = new UndoRestorePopupUC();
                    UndoRestorePopup.grdBackground.Opacity = 0;
                    UndoRestorePopup.undoRestoreDelegate += UndoRestoreDelegate;
                    grdBackupAndRestoreDrive.Children.Add(UndoRestorePopup);
                }
                UndoRestorePopup.grdUndoRestore.Visibility = Visibility.Visible;
            }
        }

        private async void UndoRestoreDelegate(bool _isYes)
        {
            if (_isYes)
            {
                imgLoading.Visibility = Visibility.Visible;

                // Same replace steps as a restore but from the auto backup zip, with the
                // connection closed around them.
                App.ConnectDB.CloseConnection();
                if (Directory.Exists(App.DatasDirectory))
                {
                    Directory.Delete(App.DatasDirectory,true);
                }
                ZipFile.ExtractToDirectory(AutoBackupPath, App.DatasDirectory);

                App.ConnectDB.OpenConnection();
                // The loading image stays up for half a second before the success message.
                await Task.Delay(500);
                imgLoading.Visibility = Visibility.Collapsed;
                ShowNotifications(this.FindResource("undo_restore_the_database_successfully").ToString());
            }
        }
        /// <summary>
        /// One notification popup is created on first use and reused; each call replaces its text.
        /// </summary>
        private void ShowNotifications(string _message)
        {
            if (NotificationPopup == null)
            {
                NotificationPopup = new NotificationPopupUC();
                NotificationPopup.grdBackground.Opacity = 0;
                grdBackupAndRestoreDrive.Children.Add(NotificationPopup);
            }

            NotificationPopup.tblContent.Text = _message;
            NotificationPopup.grdNotification.Visibility = Visibility.Visible;
        }
    }
}
