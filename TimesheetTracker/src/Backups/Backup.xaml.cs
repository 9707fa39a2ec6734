/*
 * Backs up the local SQLite database file to a Drive folder on a worker thread, so the dialog
 * stays responsive while it signs in and uploads. The OK handler closes the shared database
 * connection, then checks sign-in and that the file exists, authorizes, and uploads a timestamped
 * copy. Every exit path reopens the connection. All control changes go through the Dispatcher. The
 * two fields, backupThread and canClose, are shared by the worker, the Close button and the
 * Closing handler, which decides from them whether the window may close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Services;
using Google.Apis.Upload;

using TimesheetTracker.Properties;

namespace TimesheetTracker.Backups {
    /// <summary>
    /// Interaction logic for Backup.xaml
    /// </summary>
    public partial class Backup: Window {
        /// <summary>
        /// Holds the most recent worker. Its ThreadState is used to tell whether a backup is in
        /// progress.
        /// </summary>
        private Thread backupThread;
        /// <summary>
        /// Read by Window_Closing to decide whether to cancel. It is written from both the worker
        /// and the UI thread.
        /// </summary>
        private bool canClose;

        public Backup() {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            // A new worker is started only when none exists or the previous one is neither Running
            // nor WaitSleepJoin, so repeated OK clicks during a backup are ignored.
            if (backupThread == null || (backupThread.ThreadState != ThreadState.WaitSleepJoin && backupThread.ThreadState != ThreadState.Running)) {
                backupThread = new Thread(() => {
                    // The connection is closed before the file is opened with ReadWrite access.
                    // Each return below reopens it itself, because returning skips the OpenConnect
                    // at the end of the lambda.
                    TC_Dal.ConnectionDB.CloseConnect();

                    canClose = false;
                    try {
                        // Invoke is synchronous, so the waiting panel and disabled buttons are in
                        // place before any network work starts.
                        this.Dispatcher.Invoke(() => {
                            stpWaiting.Visibility = Visibility.Visible;
                            tblConfirm.Visibility = Visibility.Hidden;

                            btnOK.IsEnabled = false;
                            btnClose.IsEnabled = false;
                        });

                        // If not signed in, the home backup control's load handler gets one call,
                        // and then the flag is checked again; a second failure ends the attempt
                        // with a message.
                        if (!Class.Static.homeBackup.isLoggedIn) {
                            Class.Static.homeBackup.UserControl_Loaded(null, null);

                            if (!Class.Static.homeBackup.isLoggedIn) {
                                this.Dispatcher.Invoke(() => {
                                    stpWaiting.Visibility = Visibility.Hidden;
                                    tblConfirm.Text = this.FindResource("not_logged_in").ToString();
                                    tblConfirm.Visibility = Visibility.Visible;

                                    btnOK.IsEnabled = true;
                                    btnClose.IsEnabled = true;
                                    canClose = true;
                                });
                                TC_Dal.ConnectionDB.OpenConnect();
                                return;
                            }
                        }

                        if (!System.IO.File.Exists(Class.Static.loc_database)) {
                            this.Dispatcher.Invoke(() => {
                                stpWaiting.Visibility = Visibility.Hidden;
                                tblConfirm.Text = this.FindResource("database_not_exist").ToString();
                                tblConfirm.Visibility = Visibility.Visible;

                                btnOK.IsEnabled = true;
                                btnClose.IsEnabled = true;
                                canClose = true;
                            });
                            TC_Dal.ConnectionDB.OpenConnect();
                            return;
                        }

                        // Result blocks this worker until authorization completes. The token is
                        // cached in the given folder, and true marks that path as a full path
                        // rather than one relative to the application data folder.
                        var credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                            new ClientSecrets {
                                ClientId = Class.Static.client_id,
                                ClientSecret = Class.Static.client_secret
                            },
                            new[] { DriveService.Scope.DriveFile },
                            "user",
                            System.Threading.CancellationToken.None,
                            new Google.Apis.Util.Store.FileDataStore(Class.Static.roaming_folder + "\\" + Class.Static.store_folder, true)
                        ).Result;

                        var service = new DriveService(new BaseClientService.Initializer() {
                            HttpClientInitializer = credential,
                            ApplicationName = "Get database backup"
                        });

                        // The stream is only read for the upload, but it is opened with ReadWrite
                        // access.
                        using (FileStream fsSource = new FileStream(Class.Static.loc_database, FileMode.Open, FileAccess.ReadWrite)) {
                            // The title is the backup folder name plus a 12-hour timestamp with an
                            // AM/PM designator formatted in the en-UA culture, for example
                            // name_MM-dd-yyyy hh:mm:ss tt.sqlite. The Parents entry places the
                            // file in the folder whose ID is kept in settings.
                            var body = new Google.Apis.Drive.v2.Data.File {
                                CreatedDate = DateTime.Now,
                                Title = Class.Static.timesheet_tracker_backup_folder + "_" + DateTime.Now.ToString("MM-dd-yyyy hh:mm:ss tt", new System.Globalization.CultureInfo("en-UA")) + ".sqlite",
                                Parents = new List<ParentReference>() { new ParentReference() { Id = Settings.Default.ClientFolderID } }
                            };

                            // Upload() runs synchronously on this worker. A failed upload is
                            // reported in its result, not thrown, so it is thrown here for the
                            // catch below; success is judged afterwards from ResponseBody.
                            FilesResource.InsertMediaUpload insertRequest = service.Files.Insert(body, fsSource, "application/octet-stream");
                            IUploadProgress progress = insertRequest.Upload();
                            fsSource.Dispose();
                            if (progress.Status == UploadStatus.Failed) { throw progress.Exception; }

                            // ResponseBody is set when the server returned the created file's
                            // metadata. Only then is the success message shown, canClose raised
                            // and the window closed.
                            if (insertRequest.ResponseBody != null) {
                                this.Dispatcher.Invoke(() => {
                                    stpWaiting.Visibility = Visibility.Hidden;
                                    tblConfirm.Visibility = Visibility.Visible;
                                    tblConfirm.Text = this.FindResource("backup_success").ToString();
                                });

                                Thread.Sleep(500);

                                this.Dispatcher.Invoke(() => {
                                    canClose = true;
                                    this.Close();
                                });

                                Class.Static.homeBackup.UserControl_Loaded(null, null);
                            }
                        }
                    }
                    catch (Exception ex) {
                        // Any failure, including one from authorization or the upload, restores
                        // the confirm text, prefixed with the error resource, and re-enables both
                        // buttons.
                        this.Dispatcher.Invoke(() => {
                            tblConfirm.Text = this.FindResource("error").ToString() + ": " + ex.Message;
                            tblConfirm.Visibility = Visibility.Visible;
                            stpWaiting.Visibility = Visibility.Hidden;

                            btnOK.IsEnabled = true;
                            btnClose.IsEnabled = true;

                            canClose = true;
                        });
                    }
                    
                    TC_Dal.ConnectionDB.OpenConnect();
                });
                backupThread.Start();
            }
        }

        /// <summary>
        /// canClose is raised when there is no worker or the worker has ended; Close then runs
        /// Window_Closing, which repeats the same check.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            if (backupThread == null || !backupThread.IsAlive) {
                canClose = true;
            }
            this.Close();
        }

        /// <summary>
        /// Closing is cancelled only when canClose is still false after this check, which requires
        /// a worker that is still alive.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            if (backupThread == null || !backupThread.IsAlive) {
                canClose = true;
            }

            if (!canClose) {
                e.Cancel = true;
            }
        }
    }
}
