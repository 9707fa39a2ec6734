/*
 * Lists the automatic backups, each a subfolder of App.AutoBackupDirectory holding a zip named
 * after App.DatasName, and lets the user delete one or restore the data folder from it. Delete and
 * restore follow the same pattern: the button stores the chosen row in CurrentDatabase and shows a
 * confirm popup, and that popup's delegate then acts on the stored row. Restore first zips the
 * live data folder into a new timestamped backup and closes the database connection. It then swaps
 * the folder contents and reopens the connection. Afterwards it offers an undo that extracts the
 * zip path kept in AutoBackupPath. Popups are created lazily, added to the page grid once, and
 * afterwards only shown or hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Globalization;
using System.Threading.Tasks;
using RalreLor;

namespace TimesheetTracker
{
    public partial class AutoBackupLocalPage : Page
    {
        private Database CurrentDatabase { get; set; }
        private string[] Directories { get; set; }
        private ConfirmPopupUC ConfirmDeletePopup { get; set; }
        private ConfirmPopupUC ConfirmRestorePopup { get; set; }
        private NotificationPopupUC NotificationPopup { get; set; }
        private UndoRestorePopupUC UndoRestorePopup { get; set; }
        private string AutoBackupPath { get; set; }

        /// <summary>
        /// Set as the grid's item source in the constructor, so adding or removing entries here
        /// updates the displayed list directly.
        /// </summary>
        private ObservableCollection<Database> databases = new ObservableCollection<Database>();
        public AutoBackupLocalPage()
        {
            InitializeComponent();

            dtgDatabase.ItemsSource = databases;
        }

        /// <summary>
        /// The refresh button also calls this, passing null for both arguments, so it must not read
        /// sender or e. It rebuilds the list from scratch; any backup folder without the expected
        /// zip is deleted from disk and skipped, so the total counts only the rows kept.
        /// </summary>
        private async void AutoBackupLocalPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.ClosePopup();

            this.imgLoading.Visibility = Visibility.Visible;

            databases.Clear();

            this.runTotal.Text = "0";

            this.Directories = System.IO.Directory.GetDirectories(App.AutoBackupDirectory);

            for (int i = 0; i < Directories.Length; i++)
            {
                System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(Directories[i]);

                // Builds the path folder\DatasName.zip, which is the single file a backup folder
                // must contain to be listed.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(string.Format("{0}\\{1}.zip", Directories[i], App.DatasName));

                if(!fileInfo.Exists)
                {
                    System.IO.Directory.Delete(Directories[i],true);

                    continue;
                }

                // No comes from the folder index before any skipping, so with three folders where
                // the second lacks its zip, the rows shown are numbered 1 and 3.
                Database database = new Database()
                {
                    No = i + 1,
                    Path = Directories[i],
                    BackupDate = info.CreationTime,
                    FileSize = fileInfo.Length,
                };

                databases.Add(database);

                this.runTotal.Text = (databases.Count).ToString();
            }

            // Keeps the loading image visible for another half second after the scan finishes.
            await Task.Delay(500);

            this.imgLoading.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hides whichever of the four popups have been created and are showing; any popup not yet
        /// created is null and is skipped.
        /// </summary>
        private async void ClosePopup()
        {
            if(ConfirmDeletePopup != null && ConfirmDeletePopup.grdConfirm.Visibility == Visibility.Visible)
            {
                this.ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Hidden;
            }

            if (ConfirmRestorePopup != null && ConfirmRestorePopup.grdConfirm.Visibility == Visibility.Visible)
            {
                this.ConfirmRestorePopup.grdConfirm.Visibility = Visibility.Hidden;
            }

            if (NotificationPopup != null && NotificationPopup.grdNotification.Visibility == Visibility.Visible)
            {
                this.NotificationPopup.grdNotification.Visibility = Visibility.Hidden;
            }

            if(UndoRestorePopup != null && UndoRestorePopup.grdUndoRestore.Visibility == Visibility.Visible)
            {
                UndoRestorePopup.grdUndoRestore.Visibility = Visibility.Hidden;
            }

            await Task.Delay(0);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.AutoBackupLocalPage_Loaded(null, null);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Prefers the row whose button was clicked, through its DataContext, and falls back to
            // the grid's selected item; if neither is a Database, CurrentDatabase is null and the
            // confirm delegate does nothing.
            this.CurrentDatabase = (sender as FrameworkElement)?.DataContext as Database ?? dtgDatabase.SelectedItem as Database;

            // The popup is built and subscribed only once; building it again would attach a second
            // handler and add a second child to the grid.
            if(ConfirmDeletePopup == null)
            {
                ConfirmDeletePopup = new ConfirmPopupUC();
                ConfirmDeletePopup.grdBackground.Opacity = 0;
                ConfirmDeletePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_delete_this_item");
                ConfirmDeletePopup.confirmPopupDelegate += ConfirmDeleteDelegate;
                grdAutoBackupLocalPage.Children.Add(ConfirmDeletePopup);                
            }

            this.ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// On yes, deletes the backup folder with everything in it, removes the same object from
        /// the bound list, updates the total and shows a message taken from resources.
        /// </summary>
        private async void ConfirmDeleteDelegate(bool _isYes)
        {
            if(_isYes && CurrentDatabase != null)
            {
                this.imgLoading.Visibility = Visibility.Visible;

                System.IO.Directory.Delete(CurrentDatabase.Path, true);

                this.databases.Remove(CurrentDatabase);

                this.runTotal.Text = (databases.Count).ToString();

                await Task.Delay(500);

                this.imgLoading.Visibility = Visibility.Hidden;

                this.ShowNotifications(this.FindResource("delete_the_database_successfully").ToString());
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            this.CurrentDatabase = (sender as FrameworkElement)?.DataContext as Database ?? dtgDatabase.SelectedItem as Database;

            if (ConfirmRestorePopup == null)
            {
                ConfirmRestorePopup = new ConfirmPopupUC();
                ConfirmRestorePopup.grdBackground.Opacity = 0;
                ConfirmRestorePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_restore");
                ConfirmRestorePopup.confirmPopupDelegate += ConfirmRestoreDelegate;
                grdAutoBackupLocalPage.Children.Add(ConfirmRestorePopup);
            }

            this.ConfirmRestorePopup.grdConfirm.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// On yes, saves the current data first so that the restore can be undone, then replaces
        /// the data folder with the contents of the chosen backup.
        /// </summary>
        private async void ConfirmRestoreDelegate(bool _isYes)
        {
            if (_isYes && CurrentDatabase != null)
            {
                this.imgLoading.Visibility = Visibility.Visible;

                // The name uses local time with a fixed en-US format, giving twelve-hour fields
                // and an AM or PM suffix, so it does not depend on the user's culture settings.
                string backupPath = string.Format("{0}\\TST_{1}", App.AutoBackupDirectory, DateTime.Now.ToString("MM_dd_yyyy_hh_mm_ss_tt", CultureInfo.CreateSpecificCulture("en-US")));

                System.IO.Directory.CreateDirectory(backupPath);

                // The connection stays closed while the folder is zipped, deleted and rewritten;
                // it is reopened on both the success path and the failure path.
                App.ConnectDB.CloseConnection();

                // Becomes true only once the safety zip exists; the catch block uses it to decide
                // whether there is a saved copy to put back.
                bool isReplacing = false;

                try
                {
                    // Stored in a field because the undo popup's delegate later extracts this same
                    // zip.
                    this.AutoBackupPath = string.Format("{0}\\{1}.zip", backupPath, App.DatasName);

                    ZipFile.CreateFromDirectory(App.DatasDirectory, AutoBackupPath);

                    isReplacing = true;

                    if(System.IO.Directory.Exists(App.DatasDirectory))
                    {
                        System.IO.Directory.Delete(App.DatasDirectory, true);
                    }

                    ZipFile.ExtractToDirectory(string.Format("{0}\\{1}.zip", CurrentDatabase.Path,App.DatasName), App.DatasDirectory);
                }
                catch (Exception ex)
                {
                    // A failed restore puts back the data zipped above, as Undo does, before the connection opens again and the failure is shown.
                    if (isReplacing)
                    {
                        if (System.IO.Directory.Exists(App.DatasDirectory))
                        {
                            System.IO.Directory.Delete(App.DatasDirectory, true);
                        }

                        ZipFile.ExtractToDirectory(AutoBackupPath, App.DatasDirectory);
                    }

                    App.ConnectDB.OpenConnection();

                    this.imgLoading.Visibility = Visibility.Hidden;

                    this.ShowNotifications(ex.Message);

                    return;
                }

                App.ConnectDB.OpenConnection();

                await Task.Delay(500);

                this.imgLoading.Visibility = Visibility.Hidden;

                // Created once and subscribed once, like the confirm popups.
                if(UndoRestorePopup == null)
                {
                    UndoRestorePopup = new UndoRestorePopupUC();
                    UndoRestorePopup.grdBackground.Opacity = 0;
                    UndoRestorePopup.undoRestoreDelegate += UndoRestoreDelegate;
                    grdAutoBackupLocalPage.Children.Add(UndoRestorePopup);
                }

                UndoRestorePopup.grdUndoRestore.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// On yes, puts back the data saved by the last restore from AutoBackupPath, closing the
        /// connection while the folder is deleted and re-extracted.
        /// </summary>
        private async void UndoRestoreDelegate(bool _isYes)
        {
            if(_isYes)
            {
                this.imgLoading.Visibility = Visibility.Visible;

                App.ConnectDB.CloseConnection();

                if (System.IO.Directory.Exists(App.DatasDirectory))
                {
                    System.IO.Directory.Delete(App.DatasDirectory, true);
                }

                ZipFile.ExtractToDirectory(AutoBackupPath, App.DatasDirectory);

                App.ConnectDB.OpenConnection();

                await Task.Delay(500);

                this.imgLoading.Visibility = Visibility.Hidden;

                this.ShowNotifications(this.FindResource("undo_restore_the_database_successfully").ToString());
            }
        }

        /// <summary>
        /// One notification popup serves every message; each call overwrites its text and makes it
        /// visible.
        /// </summary>
        private void ShowNotifications(string _message)
        {
            if (NotificationPopup == null)
            {
                NotificationPopup = new NotificationPopupUC();
                NotificationPopup.grdBackground.Opacity = 0;
                grdAutoBackupLocalPage.Children.Add(NotificationPopup);
            }

            NotificationPopup.tblContent.Text = _message;
            NotificationPopup.grdNotification.Visibility = Visibility.Visible;
        }
    }
}
