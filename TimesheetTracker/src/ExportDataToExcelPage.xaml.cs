/*
 * Exports chosen tables from the app database to spreadsheet files in a new folder under one the
 * user picks. On Export, a folder dialog picks the parent, a timestamped folder is created, each
 * checked table is read through App.ConnectDB and written by its own export extension method, and
 * Explorer then opens the folder.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TST_ConnectDB;

namespace TimesheetTracker
{
    public partial class ExportDataToExcelPage : Page
    {
        /// <summary>
        /// Table readers reused by every export; each GetDatas call reads its table through
        /// App.ConnectDB.
        /// </summary>
        private Clock clock = new Clock();
        private User user = new User();
        private TST_ConnectDB.Position position = new TST_ConnectDB.Position();
        private PayPeriods payPeriods = new PayPeriods();

        public ExportDataToExcelPage()
        {
            InitializeComponent();
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog exportFolder = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (exportFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The folder name carries a 24-hour timestamp to the second, so exports made
                    // in different seconds land in separate folders.
                    string exportDirectory = Path.Combine(exportFolder.SelectedPath, this.FindResource("timesheettracker").ToString() + "_Export ("+ DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss") +")");
                    Directory.CreateDirectory(exportDirectory);

                    if (chkClockTable.IsChecked.Value)
                    {
                        DataTable dataTable = clock.GetDatas(App.ConnectDB);
                        // The clock table is exported under the name Check, and the "null"
                        // resource text is passed to its writer.
                        dataTable.TableName = "Check";
                        dataTable.CheckToExcel(exportDirectory, this.FindResource("null").ToString() );
                    }
                    if (chkEmployeeTable.IsChecked.Value)
                    {
                        DataTable dataTable = user.GetDatas(App.ConnectDB);
                        dataTable.TableName = "Employee";
                        dataTable.EmployeeToExcel(exportDirectory);
                    }
                    if (chkPositionTable.IsChecked.Value)
                    {
                        DataTable dataTable = position.GetDatas(App.ConnectDB);
                        dataTable.TableName = "Position";
                        dataTable.PositionToExcel(exportDirectory);
                    }
                    if (chkPayPeriodTable.IsChecked .Value)
                    {
                        DataTable dataTable = payPeriods.GetDatas(App.ConnectDB);
                        dataTable.TableName = "PayPeriod";
                        dataTable.PayPeriodToExcel(exportDirectory);
                    }
                    // Explorer opens the folder even when no box is checked and it stays empty.
                    Process.Start("explorer.exe", exportDirectory);
                }
            }
        }
    }
}
