/*
 * Replaces the local database with a backup downloaded from Drive and then offers either a restart
 * or an undo. OK starts a worker thread that closes the database connection, copies the current
 * file to a temporary copy, signs in to Drive and downloads downloadUrl over the live file. On
 * success it sets isRestored, which turns OK into restart and Close into undo; undo copies the
 * temporary file back and reopens the connection. The worker makes its UI changes through the
 * dispatcher, and closing is cancelled while canClose is false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.SQLite;
using System.Threading;
using TimesheetTracker.Class;
using System.IO;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Google.Apis.Download;
using Google.Apis.Drive.v2;

namespace TimesheetTracker.Backups
{
    /// <summary>
    /// Interaction logic for Restore.xaml
    /// </summary>
    public partial class Restore : Window
    {
        /// <summary>
        /// Must be set by the caller before OK is pressed; it is passed unchanged to the
        /// downloader.
        /// </summary>
        public String downloadUrl = "";
        private Thread restoreThread;
        private bool canClose = false;
        /// <summary>
        /// Once true, the two buttons switch meaning: OK restarts the application and Close undoes
        /// the restore.
        /// </summary>
        public bool isRestored = false;
        public Restore()
        {
            this.InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!isRestored)
            {
                // A new worker is created when there is none or when the last one has ended.
                if (restoreThread == null || !restoreThread.IsAlive)
                {
                    restoreThread = new Thread(() =>
                    {
                        canClose = false;
                        bool isCopied = false;
                        try
                        {
                            // Invoke runs the change on the UI thread and blocks the worker until
                            // it is done, since controls cannot be touched from this thread.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.stpWaiting.Visibility = Visibility.Visible;
                                this.tblConfirm.Visibility = Visibility.Collapsed;
                                this.btnOK.IsEnabled = false;
                                this.btnClose.IsEnabled = false;
                            }));
                            
                            // These are relative paths, resolved against the process's current
                            // directory.
                            if (!System.IO.Directory.Exists("Databases")) { System.IO.Directory.CreateDirectory("Databases"); }
                            if (!System.IO.Directory.Exists("Databases_Temp")) { System.IO.Directory.CreateDirectory("Databases_Temp"); }

                            TC_Dal.ConnectionDB.CloseConnect();
                            // The copy taken here, with overwrite on, is what the undo path copies
                            // back.
                            File.Copy(TimesheetTracker.Class.Static.loc_database, TimesheetTracker.Class.Static.loc_database_temp, true);
                            isCopied = true;

                            // Result blocks the worker until authorization finishes; the true flag
                            // on FileDataStore makes the store path absolute rather than relative
                            // to the application data folder.
                            UserCredential credential = GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets
                            {
                                ClientId = TimesheetTracker.Class.Static.client_id,
                                ClientSecret = TimesheetTracker.Class.Static.client_secret
                            },
                            new[] { DriveService.Scope.DriveFile },
                            "user",
                            CancellationToken.None,
                            new FileDataStore(TimesheetTracker.Class.Static.roaming_folder + "\\" + TimesheetTracker.Class.Static.store_folder, true),
                            null).Result;
                            
                            DriveService driveService = new DriveService(new BaseClientService.Initializer()
                            {
                                HttpClientInitializer = credential,
                                ApplicationName = "Get database backup",
                            });
                            
                            // FileMode.Create truncates the existing database file, so the
                            // download replaces its contents instead of appending.
                            using (FileStream fileStream = new FileStream(TimesheetTracker.Class.Static.loc_database, FileMode.Create, FileAccess.ReadWrite))
                            {
                                var progress = new MediaDownloader(driveService).Download(downloadUrl, fileStream);
                                // A failed download is reported in the result, not thrown, so it is
                                // thrown here for the catch below.
                                if (progress.Status == DownloadStatus.Failed) { throw progress.Exception; }
                                // Only a non-null progress result switches the window into
                                // restart-or-undo mode.
                                if (progress != null)
                                {
                                    isRestored = true;
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this.stpWaiting.Visibility = Visibility.Collapsed;
                                        this.tblConfirm.Visibility = Visibility.Visible;
                                        this.tblConfirm.Text = this.FindResource("you_need_restart").ToString();
                                        this.btnOK.Content = this.FindResource("restart_upper").ToString();
                                        this.btnOK.IsEnabled = true;
                                        this.btnClose.Content = this.FindResource("undo_upper").ToString();
                                        this.btnClose.IsEnabled = true;
                                    }));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Once the temporary copy was taken, a failure puts it back over the
                            // truncated file and reopens the connection, as undo does. The confirm
                            // text then shows the message, both buttons are re-enabled and closing
                            // is allowed.
                            if (isCopied)
                            {
                                File.Copy(TimesheetTracker.Class.Static.loc_database_temp, TimesheetTracker.Class.Static.loc_database, true);
                                TC_Dal.ConnectionDB.OpenConnect();
                            }
                            this.Dispatcher.Invoke(new Action(() => 
                            {
                                this.tblConfirm.Text = this.FindResource("error").ToString() + ": " + ex.Message;
                                this.tblConfirm.Visibility = Visibility.Visible;
                                this.stpWaiting.Visibility = Visibility.Collapsed;
                                this.btnOK.IsEnabled = true;
                                this.btnClose.IsEnabled = true;
                                this.canClose = true;
                            }));
                        }
                    });
                    restoreThread.Start();
                }

            }
            else
            {
                // Launches a new copy of the application from the resource assembly's file, then
                // shuts this one down.
                System.Diagnostics.Process.Start(System.Windows.Application.ResourceAssembly.Location);
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (!isRestored)
            {
                if (restoreThread == null || !restoreThread.IsAlive)
                {
                    canClose = true;
                }
                this.Close();
            }
            else
            {
                // Undo: the temporary copy taken before the download overwrites the downloaded
                // file, then the connection closed by the worker is reopened.
                File.Copy(TimesheetTracker.Class.Static.loc_database_temp, TimesheetTracker.Class.Static.loc_database, true);
                
                canClose = true;

                TC_Dal.ConnectionDB.OpenConnect();
                this.Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is allowed when no worker exists or it has ended; otherwise canClose decides,
            // and a false value cancels the close.
            if (restoreThread == null || !restoreThread.IsAlive)
            {
                canClose = true;
            }
            if (!canClose)
            {
                e.Cancel = true;
            }
        }
    }
}
