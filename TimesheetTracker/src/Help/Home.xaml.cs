/*
 * Shows a loading image and starts the embedded browser on the help page. After a fixed half
 * second it swaps the image for the browser. The work runs on a background thread that passes
 * every control change to the UI thread through Dispatcher.Invoke. Any exception on that thread is
 * reported through Static.ShowNotification.
 */
using System;
using System.Threading;
using System.Windows;

namespace TimesheetTracker.Help
{
    public partial class Home : Window
    {
        private Thread helpThread;

        public Home()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A new thread starts only when no earlier one is sleeping or running, so a repeated
            // Loaded event doesn't overlap a pending sequence.
            if (helpThread == null || helpThread.ThreadState != ThreadState.WaitSleepJoin && helpThread.ThreadState != ThreadState.Running)
            {
                helpThread = new Thread(() =>
                {
                    try
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            wbrHelp.Visibility = Visibility.Collapsed;
                            imgLoading.Visibility = Visibility.Visible;
                            wbrHelp.Navigate("http://vendor.example/TimesheetTracker/help/index.html");
                        }));
                        // The wait is fixed and not tied to when navigation finishes. Sleeping on
                        // this thread keeps the UI thread free.
                        Thread.Sleep(500);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            imgLoading.Visibility = Visibility.Collapsed;
                            wbrHelp.Visibility = Visibility.Visible;
                        }));
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            TimesheetTracker.Class.Static.ShowNotification(ex.Message);
                        }));
                    }
                });
                helpThread.Start();
            }
        }
    }
}
