/*
 * Confirms and runs the deletion of one backup file on Google Drive, whose ID the caller puts in
 * fileID before showing the window. Pressing yes starts a background thread that authorizes with
 * the stored OAuth token and sends the delete request. That thread sends every UI change back
 * through the Dispatcher. On success the window shows the success text, closes itself and asks
 * Static.homeBackup to reload its list; on failure it shows the error and enables both buttons
 * again for a retry. In Window_Closing, canClose and whether the worker is alive together decide
 * whether a close request is cancelled.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TC_Bus;
using TC_Bus.Languages;
using TC_Entity;
using TimesheetTracker.Class;

namespace TimesheetTracker.Backups
{
    public partial class Delete : Window
    {

        /// <summary>
        /// Worker for the current delete attempt; all three handlers check whether it is alive to
        /// decide whether to start work or let the window close.
        /// </summary>
        Thread deleteThread;
        /// <summary>
        /// Drive file ID to delete, set through the object initializer in Home.btnDelete_Click from
        /// the row button's Uid; when blank, the worker sends no request.
        /// </summary>
        public string fileID = "";
        /// <summary>
        /// If this is still false when the window starts closing, Window_Closing cancels the close.
        /// </summary>
        private bool canClose;

        public Delete()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A new worker is created only when there is none yet or the previous one has ended.
            if (deleteThread == null || !deleteThread.IsAlive)
            {
                deleteThread = new Thread(() =>
                {
                    try
                    {
                        canClose = false;
                        ////Hiển thị thông báo đang tải
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            // Swaps the prompt for the waiting panel and disables both buttons, so
                            // a second delete cannot start while the request runs.
                            stpWaiting.Visibility = Visibility.Visible;
                            tblConfirm.Visibility = Visibility.Hidden;
                            btnOK.IsEnabled = false;
                            btnClose.IsEnabled = false;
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
                        // The request goes out only for a non-blank fileID; the .Result above and
                        // Execute both block this worker, and any exception from authorization or
                        // deletion lands in the catch below.
                        if (!String.IsNullOrWhiteSpace(fileID) && driveService.Files.Delete(fileID).Execute() != null)
                        {
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                stpWaiting.Visibility = Visibility.Hidden;
                                tblConfirm.Visibility = Visibility.Visible;
                                tblConfirm.Text = this.FindResource("delete_success").ToString();
                            }));
                            // The sleep runs on this worker, so the success text shows for 500 ms
                            // before the window closes.
                            Thread.Sleep(500);
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                canClose = true;
                                this.Close();
                            }));
                            // Runs after Invoke returns, so the dialog is already closed;
                            // UserControl_Loaded sends its own UI work through the Dispatcher and
                            // reloads the list on a new thread.
                            Static.homeBackup.UserControl_Loaded(null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            // Leaves the window open with both buttons enabled, so the user can
                            // retry the delete or dismiss the dialog.
                            tblConfirm.Text = this.FindResource("error").ToString() + ": " + ex.Message;
                            tblConfirm.Visibility = Visibility.Visible;
                            stpWaiting.Visibility = Visibility.Hidden;
                            btnOK.IsEnabled = true;
                            btnClose.IsEnabled = true;
                            canClose = true;
                        }));
                    }
                });
                deleteThread.Start();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Marks the dialog as closable when no worker exists or the worker has ended;
            // Window_Closing repeats this test for every other way of closing.
            if (deleteThread == null || !deleteThread.IsAlive)
            {
                canClose = true;
            }
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (deleteThread == null || !deleteThread.IsAlive)
            {
                canClose = true;
            }
            // Closes from the title bar and from the success path also pass through here; a close
            // is cancelled only when canClose is still false.
            if (!canClose)
            {
                e.Cancel = true;
            }
        }
    }
}
