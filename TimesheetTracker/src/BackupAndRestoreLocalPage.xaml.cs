/*
 * Lists the manual backups of the app's data folder and lets the user create, delete or restore
 * one. Each backup is a subfolder of App.ManualBackupDirectory that holds a zip named after
 * App.DatasName. Loading scans those folders into the observable collection bound to the grid. A
 * backup zips App.DatasDirectory into a new timestamped folder. A restore first zips the current
 * data into App.AutoBackupDirectory, then replaces the data folder with the chosen zip and offers
 * an undo from that safety zip. Each data-folder change runs between App.ConnectDB.CloseConnection
 * and OpenConnection, and the popups are built on first use and afterwards only shown or
 * collapsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for BackupAndRestoreLocalPage.xaml
    /// </summary>
    public partial class BackupAndRestoreLocalPage : Page
    {        
        public BackupAndRestoreLocalPage()
        {
            InitializeComponent();
            // The grid is bound to this one collection instance, and every reload clears and
            // refills it in place, so the binding never has to be set again.
            dtgDatabase.ItemsSource = databases;
        }        

        #region Datas
        /// <summary>
        /// Hiển thị các ngày đã backup.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<RalreLor.Database> databases = new System.Collections.ObjectModel.ObservableCollection<RalreLor.Database>();
        /// <summary>
        /// Set by the delete and restore buttons and read by their confirm handlers, which do
        /// nothing while it is null.
        /// </summary>
        RalreLor.Database CurrentDatabase { get; set; }
        string[] Directories { get; set; }
        /// <summary>
        /// Also runs from the refresh button with null arguments, which it never reads. It hides
        /// any open popup, empties the list and rebuilds it from disk.
        /// </summary>
        private async void BackupAndRestoreLocalPage_Loaded(object sender, RoutedEventArgs e)
        {
            ClosePopup();

            imgLoading.Visibility = Visibility.Visible;

            databases.Clear();

            runTotal.Text = "0";

            // Only the top-level subfolders are returned. Each one is expected to hold a single
            // zip named after App.DatasName.
            Directories = Directory.GetDirectories(App.ManualBackupDirectory);
            for (int i = 0; i < Directories.Length; i++)
            {
                DirectoryInfo info = new DirectoryInfo(Directories[i]);

                FileInfo file_info = new FileInfo(string.Format(@"{0}\{1}.zip", Directories[i], App.DatasName));
                // A subfolder without the expected zip is deleted with all its contents, so it is
                // neither listed nor left on disk.
                if (!file_info.Exists)
                {                    
                    Directory.Delete(Directories[i], true);
                }
                else
                {
                    // No comes from the folder's index in Directories, not from the list count.
                    // BackupDate is the folder's creation time and FileSize is the zip's length in
                    // bytes.
                    RalreLor.Database database = new RalreLor.Database()
                    {
                        No = i + 1,
                        Path = Directories[i],
                        BackupDate = info.CreationTime,
                        FileSize = file_info.Length
                    };
                    databases.Add(database);
                    runTotal.Text = databases.Count.ToString();
                }
            }

            // The short wait keeps the loading image on screen for at least half a second, even
            // when the scan is instant.
            await System.Threading.Tasks.Task.Delay(500);
            imgLoading.Visibility = Visibility.Collapsed;
        }
        #endregion Datas

        #region Popup
        ConfirmPopupUC ConfirmDeletePopup { get; set; }
        ConfirmPopupUC ConfirmBackupPopup { get; set; }
        ConfirmPopupUC ConfirmRestorePopup { get; set; }
        NotificationPopupUC NotificationPopup { get; set; }
        UndoRestorePopupUC UndoRestorePopup { get; set; }

        /// <summary>
        /// Collapses whichever popups are open. A popup that was never created is still null and is
        /// skipped, and created popups stay in the page grid for reuse.
        /// </summary>
        private async void ClosePopup()
        {
            if (ConfirmDeletePopup != null && ConfirmDeletePopup.grdConfirm.Visibility == Visibility.Visible)
            {
                ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (ConfirmBackupPopup != null && ConfirmBackupPopup.grdConfirm.Visibility == Visibility.Visible)
            {
                ConfirmBackupPopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (ConfirmRestorePopup != null && ConfirmRestorePopup.grdConfirm.Visibility == Visibility.Visible)
            {
                ConfirmRestorePopup.grdConfirm.Visibility = Visibility.Collapsed;
            }

            if (NotificationPopup != null && NotificationPopup.grdNotification.Visibility == Visibility.Visible)
            {
                NotificationPopup.grdNotification.Visibility = Visibility.Collapsed;
            }

            if (UndoRestorePopup != null && UndoRestorePopup.grdUndoRestore.Visibility == Visibility.Visible)
            {
                UndoRestorePopup.grdUndoRestore.Visibility = Visibility.Collapsed;
            }

            await System.Threading.Tasks.Task.Delay(0);
        }
        #endregion Popup

        #region Event - btnRefresh
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            BackupAndRestoreLocalPage_Loaded(null, null);
        }
        #endregion Event - btnRefresh

        #region Event - btnBackup
        /// <summary>
        /// The first click builds the popup, adds it to the page grid and subscribes the handler.
        /// Later clicks only show it again, so each Yes runs the handler once.
        /// </summary>
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            if (ConfirmBackupPopup == null)
            {
                ConfirmBackupPopup = new ConfirmPopupUC();
                ConfirmBackupPopup.grdBackground.Opacity = 0;
                // A resource reference rather than a copied string, so the text follows the
                // resource if the dictionary behind it changes.
                ConfirmBackupPopup.tblContent.SetResourceReference(TextBlock.TextProperty, "do_you_want_to_backup_database");
                ConfirmBackupPopup.confirmPopupDelegate += ConfirmBackupDelegate;
                grdBackupAndRestoreLocal.Children.Add(ConfirmBackupPopup);
            }
            ConfirmBackupPopup.grdConfirm.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Runs when the popup is answered, and a No answer does nothing.
        /// </summary>
        private async void ConfirmBackupDelegate(bool _isYes)
        {
            if (_isYes)
            {
                imgLoading.Visibility = Visibility.Visible;

                // Tạo thư mục mới để backup dữ liệu.
                string dir = string.Format(@"{0}\TST_{1}", App.ManualBackupDirectory, DateTime.Now.ToString("MM_dd_yyyy_hh_mm_ss_tt", new System.Globalization.CultureInfo("en-US")));
                // The name is "TST_" plus the current time on a 12-hour clock with AM/PM. The
                // en-US culture keeps that designator the same whatever the system locale is.
                Directory.CreateDirectory(dir);

                // Đóng kết nối đến file SQL.
                App.ConnectDB.CloseConnection();

                // Đóng gói dữ liệu.
                string file_path = string.Format(@"{0}\{1}.zip", dir, App.DatasName);
                try
                {
                    // Zips the contents of App.DatasDirectory into the new folder while the
                    // database connection is closed.
                    System.IO.Compression.ZipFile.CreateFromDirectory(App.DatasDirectory, file_path);
                }
                catch (Exception ex)
                {
                    // A failed zip leaves no backup folder behind; the connection opens again and the failure is shown.
                    Directory.Delete(dir, true);
                    App.ConnectDB.OpenConnection();
                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(ex.Message);
                    return;
                }

                // Lấy dữ liệu của file backup để ghi lại thông tin. Nếu file đóng gói bị lỗi thì xóa thư mục backup.
                DirectoryInfo info = new DirectoryInfo(dir);
                FileInfo file_info = new FileInfo(file_path);
                // If the zip is missing after the call, the folder is removed and no row is added.
                if (!file_info.Exists)
                {
                    Directory.Delete(dir, true);
                }
                else
                {
                    // The new row goes at the end, numbered one past the current count.
                    RalreLor.Database database = new RalreLor.Database()
                    {
                        No = databases.Count + 1,
                        Path = dir,
                        BackupDate = info.CreationTime,
                        FileSize = file_info.Length
                    };
                    databases.Add(database);
                    runTotal.Text = databases.Count.ToString();
                }

                // The connection reopens before the success message appears, so the app can use
                // the data again at once.
                App.ConnectDB.OpenConnection();

                await System.Threading.Tasks.Task.Delay(500);
                imgLoading.Visibility = Visibility.Collapsed;

                ShowNotifications(FindResource("backup_the_database_successfully").ToString());
            }
        }
        #endregion Event - btnBackup

        #region Event - btnDelete
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // A button inside a row passes that row through its DataContext, and otherwise the
            // grid's selected item is used. When neither gives a Database, CurrentDatabase is
            // null.
            CurrentDatabase = (sender as FrameworkElement)?.DataContext as RalreLor.Database ?? dtgDatabase.SelectedItem as RalreLor.Database;
            if (ConfirmDeletePopup == null)
            {
                ConfirmDeletePopup = new ConfirmPopupUC();
                ConfirmDeletePopup.grdBackground.Opacity = 0;
                ConfirmDeletePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_delete_this_item");
                ConfirmDeletePopup.confirmPopupDelegate += ConfirmDeleteDelegate;
                grdBackupAndRestoreLocal.Children.Add(ConfirmDeletePopup);
            }
            ConfirmDeletePopup.grdConfirm.Visibility = Visibility.Visible;
        }
        private async void ConfirmDeleteDelegate(bool _isYes)
        {
            if (_isYes && CurrentDatabase != null)
            {
                imgLoading.Visibility = Visibility.Visible;

                // Removes the whole backup folder with its zip from disk, then drops the same
                // object from the list and updates the total.
                Directory.Delete(CurrentDatabase.Path, true);
                databases.Remove(CurrentDatabase);
                runTotal.Text = databases.Count.ToString();

                await System.Threading.Tasks.Task.Delay(500);
                imgLoading.Visibility = Visibility.Collapsed;

                ShowNotifications(FindResource("delete_the_database_successfully").ToString());
            }
        }
        #endregion Event - btnDelete

        #region Event - btnRestore
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Chooses the row the same way as the delete button, falling back to the grid
            // selection.
            CurrentDatabase = (sender as FrameworkElement)?.DataContext as RalreLor.Database ?? dtgDatabase.SelectedItem as RalreLor.Database;
            if (ConfirmRestorePopup == null)
            {
                ConfirmRestorePopup = new ConfirmPopupUC();
                ConfirmRestorePopup.grdBackground.Opacity = 0;
                ConfirmRestorePopup.tblContent.SetResourceReference(TextBlock.TextProperty, "are_you_sure_you_want_to_restore");
                ConfirmRestorePopup.confirmPopupDelegate += ConfirmRestoreDelegate;
                grdBackupAndRestoreLocal.Children.Add(ConfirmRestorePopup);
            }
            ConfirmRestorePopup.grdConfirm.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Holds the zip taken of the live data just before the latest restore. Undo extracts from
        /// this path, so each new restore replaces what undo would bring back.
        /// </summary>
        string AutoBackupPath { get; set; }
        private async void ConfirmRestoreDelegate(bool _isYes)
        {
            if (_isYes && CurrentDatabase != null)
            {
                imgLoading.Visibility = Visibility.Visible;

                // The safety copy goes under App.AutoBackupDirectory, which the page never scans,
                // so it does not appear in the manual backup list.
                string backup_path = string.Format(@"{0}\TST_{1}", App.AutoBackupDirectory, DateTime.Now.ToString("MM_dd_yyyy_hh_mm_ss_tt", new System.Globalization.CultureInfo("en-US")));

                // Tạo thư mục mới để lưu dữ liệu cần khôi phục.
                Directory.CreateDirectory(backup_path);

                // Đóng kết nối đến file SQL.
                App.ConnectDB.CloseConnection();

                // Becomes true only once the live data may already be deleted. If zipping the
                // safety copy fails, the data is untouched and the catch skips re-extracting.
                bool is_replacing = false;
                try
                {
                    // Đóng gói dữ liệu để lưu làm backup khi khôi phục.
                    AutoBackupPath = string.Format(@"{0}\{1}.zip", backup_path, App.DatasName); // Nơi lưu backup trước khi thực hiện việc khôi phục.
                    System.IO.Compression.ZipFile.CreateFromDirectory(App.DatasDirectory, AutoBackupPath); // Tạo dữ liệu backup trước khi dùng để khôi phục.

                    // Khôi phục dữ liệu.
                    is_replacing = true;
                    // ExtractToDirectory fails when a file it writes already exists, so the old
                    // data folder is removed before the chosen backup is unpacked.
                    if (Directory.Exists(App.DatasDirectory))
                    {
                        Directory.Delete(App.DatasDirectory, true);
                    }
                    // The source is the zip inside the chosen row's folder, named after
                    // App.DatasName as the loader expects.
                    System.IO.Compression.ZipFile.ExtractToDirectory(string.Format(@"{0}\{1}.zip", CurrentDatabase.Path, App.DatasName), App.DatasDirectory);
                }
                catch (Exception ex)
                {
                    // A failed restore puts back the data zipped above, as Undo does, before the connection opens again and the failure is shown.
                    if (is_replacing)
                    {
                        if (Directory.Exists(App.DatasDirectory))
                        {
                            Directory.Delete(App.DatasDirectory, true);
                        }
                        System.IO.Compression.ZipFile.ExtractToDirectory(AutoBackupPath, App.DatasDirectory);
                    }
                    App.ConnectDB.OpenConnection();
                    imgLoading.Visibility = Visibility.Collapsed;
                    ShowNotifications(ex.Message);
                    return;
                }

                // Mở lại kết nối đến file SQL.
                App.ConnectDB.OpenConnection();

                await System.Threading.Tasks.Task.Delay(500);
                imgLoading.Visibility = Visibility.Collapsed;

                // Built on the first successful restore and shown after every one, so the user can
                // go back to the data zipped just before it.
                if (UndoRestorePopup == null)
                {
                    UndoRestorePopup = new UndoRestorePopupUC();
                    UndoRestorePopup.grdBackground.Opacity = 0;
                    UndoRestorePopup.undoRestoreDelegate += UndoRestoreDelegate;
                    grdBackupAndRestoreLocal.Children.Add(UndoRestorePopup);
                }
                UndoRestorePopup.grdUndoRestore.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Repeats the restore's delete-then-extract sequence with AutoBackupPath as the source,
        /// putting back the data that was live before the last restore. A No answer keeps the
        /// restored data.
        /// </summary>
        private async void UndoRestoreDelegate(bool _isYes)
        {
            if (_isYes)
            {
                imgLoading.Visibility = Visibility.Visible;

                // Đóng kết nối đến file SQL.
                App.ConnectDB.CloseConnection();

                // Khôi phục dữ liệu.
                if (Directory.Exists(App.DatasDirectory))
                {
                    Directory.Delete(App.DatasDirectory, true);
                }
                System.IO.Compression.ZipFile.ExtractToDirectory(AutoBackupPath, App.DatasDirectory);

                // Mở lại kết nối đến file SQL.
                App.ConnectDB.OpenConnection();

                await System.Threading.Tasks.Task.Delay(500);
                imgLoading.Visibility = Visibility.Collapsed;

                ShowNotifications(FindResource("undo_restore_the_database_successfully").ToString());
            }
        }
        /// <summary>
        /// Shows both success messages and exception text. The popup is created once and then gets
        /// new text on each call.
        /// </summary>
        private void ShowNotifications(string _message)
        {
            if (NotificationPopup == null)
            {
                NotificationPopup = new NotificationPopupUC();
                NotificationPopup.grdBackground.Opacity = 0;
                grdBackupAndRestoreLocal.Children.Add(NotificationPopup);
            }
            NotificationPopup.tblContent.Text = _message;
            NotificationPopup.grdNotification.Visibility = Visibility.Visible;
        }
        #endregion Event - btnRestore
    }
}
