/*
 * Copies rows of a DataTable into Excel worksheets through Office COM interop. Four exporters
 * (timesheet checks, employees, positions, pay periods) each start a new Excel instance with one
 * workbook. Each writes the table's column names into row 1, then fills rows from 2 down by
 * reading fixed column names, turning stored timestamp and duration numbers into display values
 * with converters. When a folder is given, they save "<TableName>.xlsx" there and quit Excel. A
 * two-sheet variant fills worksheets the caller owns, and a generic exporter copies every cell by
 * position; every failure surfaces as a plain Exception whose message gathers the nested messages.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;

namespace TimesheetTracker
{
    public class MenuItem
    {
        public string Title { get; set; }
        public string Data { get; set; }

    }

    public static class TableExtensions
    {
        /// <summary>
        /// Exports a timesheet check table. _path is a folder, not a file. _null is the text
        /// written in place of a blank note, so with the default a row whose CheckInNote is empty
        /// or DBNull shows "Null" in column 8. Excel rejects an invalid sheet name, such as one
        /// longer than 31 characters, and that COM error reaches the outer catch.
        /// </summary>
        public static void CheckToExcel(this DataTable _dataTable, string _path = null, string _null = "Null")
        {
            try
            {
                // A table with columns but no rows passes this check and yields a sheet holding
                // only the heading row.
                if (_dataTable == null ||
                    _dataTable.Columns.Count == 0)
                    throw new Exception("CheckToExcel: Null or empty input table\n");

                // load excel, and create a new workbook
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                // Workbooks.Add makes the new workbook active, which is why ActiveSheet below is
                // its first sheet.
                excelApp.Workbooks.Add();

                // single worksheet
                Microsoft.Office.Interop.Excel._Worksheet workSheet = excelApp.ActiveSheet;

                //Map table name for worksheet
                workSheet.Name = _dataTable.TableName;

                // Both converters are created once and reused for every row. Each Convert call
                // receives the parsed number and nulls for the other three arguments, and whatever
                // it returns is what the cell gets.
                var timestampToDateTimeConverter = new TimestampToDateTimeConverter();

                var durationToTimeConverter = new DurationToTimeConverter();
                // column headings
                for (var i = 0; i < _dataTable.Columns.Count; i++)
                {
                    // Excel cells are 1-based, so table column 0 goes to sheet column 1. Headings
                    // follow the table's own column order, while the loop below writes fixed
                    // fields at fixed positions, so the two line up only when the table's columns
                    // come in that order.
                    workSheet.Cells[1, (i + 1)] = _dataTable.Columns[i].ColumnName;
                }
                // Export data
                for (var j = 0; j < _dataTable.Rows.Count; j++)
                {
                    // Row 1 holds the headings, so table row j lands on sheet row j + 2; table row
                    // 0 goes to row 2. A missing column name makes the indexer throw, and the
                    // outer catch wraps that error.
                    workSheet.Cells[(j + 2), 1] = _dataTable.Rows[j]["CheckID"];
                    workSheet.Cells[(j + 2), 2] = _dataTable.Rows[j]["UserID"];
                    // The number is read back through its string form. A DBNull value gives an
                    // empty string, which double.Parse rejects with a FormatException, so a row
                    // with an empty CheckInDate, CheckOutDate or Duration stops the whole export.
                    // Parsing follows the current culture's decimal separator.
                    workSheet.Cells[(j + 2), 3] = timestampToDateTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["CheckInDate"].ToString()), null, null, null);
                    workSheet.Cells[(j + 2), 4] = timestampToDateTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["CheckOutDate"].ToString()), null, null, null);
                    workSheet.Cells[(j + 2), 5] = durationToTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["Duration"].ToString()), null, null, null);
                    workSheet.Cells[(j + 2), 6] = _dataTable.Rows[j]["HrsRate"].ToString();
                    workSheet.Cells[(j + 2), 7] = _dataTable.Rows[j]["IsOvertime"].ToString();
                    var inNote = _dataTable.Rows[j]["CheckInNote"].ToString();
                    // IsNullOrWhiteSpace treats empty, DBNull and whitespace-only notes alike, so
                    // a note of " " also becomes the _null text.
                    workSheet.Cells[(j + 2), 8] = string.IsNullOrWhiteSpace(inNote) ? _null : inNote;
                    var outNote = _dataTable.Rows[j]["CheckOutNote"].ToString();
                    workSheet.Cells[(j + 2), 9] = string.IsNullOrWhiteSpace(outNote) ? _null : outNote;
                }
                // save export
                if (!string.IsNullOrEmpty(_path))
                {
                    // The inner catch only adds a save-specific message, and the outer catch then
                    // wraps it again. A failed save therefore reports "CheckToExcel:
                    // \nCheckToExcel: Excel file could not be saved! Chec path. \n" followed by
                    // Excel's own message.
                    try
                    {
                        // The file name comes from the table name: folder "Exports" and table
                        // "Checks" give "Exports\Checks.xlsx".
                        workSheet.SaveAs(Path.Combine(_path, $"{_dataTable.TableName}.xlsx"));
                        // Quit runs only after a successful save; when no path is given, neither
                        // the save nor Quit runs.
                        excelApp.Quit();
                       
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("CheckToExcel: Excel file could not be saved! Chec path. \n" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is carried into the new exception, so the original
                // exception type and stack trace are not kept.
                throw new Exception("CheckToExcel: \n" + ex.Message);
            }
        }

        /// <summary>
        /// Exports an employee table into 19 fixed columns, from UserID through
        /// UseDefaultWorkingTime. It uses the same workbook creation, heading row and folder-based
        /// save as CheckToExcel, and its error messages also begin with "CheckToExcel".
        /// </summary>
        public static void EmployeeToExcel(this DataTable _dataTable, string _path = null)
        {
            try
            {
                if (_dataTable == null ||
                    _dataTable.Columns.Count == 0)
                    throw new Exception("CheckToExcel: Null or empty input table\n");

                // load excel, and create a new workbook
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Workbooks.Add();

                // single worksheet
                Microsoft.Office.Interop.Excel._Worksheet workSheet = excelApp.ActiveSheet;

                //Map table name for worksheet
                workSheet.Name = _dataTable.TableName;

                // Only Birthday goes through a converter; the other 18 fields are written as the
                // row's raw objects rather than as strings.
                var timestampToDateConverter = new TimestampToDateConverter();

                // column headings
                for (var i = 0; i < _dataTable.Columns.Count; i++)
                {
                    workSheet.Cells[1, (i + 1)] = _dataTable.Columns[i].ColumnName;
                }

                // Export data
                for (var j = 0; j < _dataTable.Rows.Count; j++)
                {
                    workSheet.Cells[(j + 2), 1] = _dataTable.Rows[j]["UserID"];
                    workSheet.Cells[(j + 2), 2] = _dataTable.Rows[j]["Username"];
                    workSheet.Cells[(j + 2), 3] = _dataTable.Rows[j]["Code"];
                    workSheet.Cells[(j + 2), 4] = _dataTable.Rows[j]["Firstname"];
                    workSheet.Cells[(j + 2), 5] = _dataTable.Rows[j]["Lastname"];
                    // The same parse rule applies as in the check export: an empty Birthday makes
                    // double.Parse throw and aborts the export.
                    workSheet.Cells[(j + 2), 6] = timestampToDateConverter.Convert(double.Parse(_dataTable.Rows[j]["Birthday"].ToString()), null, null, null);
                    workSheet.Cells[(j + 2), 7] = _dataTable.Rows[j]["GenderID"];
                    workSheet.Cells[(j + 2), 8] = _dataTable.Rows[j]["PositionID"];
                    workSheet.Cells[(j + 2), 9] = _dataTable.Rows[j]["Phone"];
                    workSheet.Cells[(j + 2), 10] = _dataTable.Rows[j]["Email"];
                    workSheet.Cells[(j + 2), 11] = _dataTable.Rows[j]["Address"];
                    workSheet.Cells[(j + 2), 12] = _dataTable.Rows[j]["City"];
                    workSheet.Cells[(j + 2), 13] = _dataTable.Rows[j]["State"];
                    workSheet.Cells[(j + 2), 14] = _dataTable.Rows[j]["Zipcode"];
                    workSheet.Cells[(j + 2), 15] = _dataTable.Rows[j]["PayeeTypeID"];
                    workSheet.Cells[(j + 2), 16] = _dataTable.Rows[j]["HrsRate"];
                    workSheet.Cells[(j + 2), 17] = _dataTable.Rows[j]["OvertimeRate"];
                    workSheet.Cells[(j + 2), 18] = _dataTable.Rows[j]["IsActive"];
                    workSheet.Cells[(j + 2), 19] = _dataTable.Rows[j]["UseDefaultWorkingTime"];
                }

                // save export
                if (!string.IsNullOrEmpty(_path))
                {
                    try
                    {
                        workSheet.SaveAs(Path.Combine(_path, $"{_dataTable.TableName}.xlsx"));
                        excelApp.Quit();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("CheckToExcel: Excel file could not be saved! Chec path. \n" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CheckToExcel: \n" + ex.Message);
            }
        }

        /// <summary>
        /// Exports a two-column position table (PositionID, PositionName) with no conversion,
        /// through the same create, heading, fill and save steps.
        /// </summary>
        public static void PositionToExcel(this DataTable _dataTable, string _path = null)
        {
            try
            {
                if (_dataTable == null ||
                    _dataTable.Columns.Count == 0)
                    throw new Exception("CheckToExcel: Null or empty input table\n");

                // load excel, and create a new workbook
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Workbooks.Add();

                // single worksheet
                Microsoft.Office.Interop.Excel._Worksheet workSheet = excelApp.ActiveSheet;

                //Map table name for worksheet
                workSheet.Name = _dataTable.TableName;

                // column headings
                for (var i = 0; i < _dataTable.Columns.Count; i++)
                {
                    workSheet.Cells[1, (i + 1)] = _dataTable.Columns[i].ColumnName;
                }

                // Export data
                for (var j = 0; j < _dataTable.Rows.Count; j++)
                {
                    // Both values are copied as stored, with no placeholder text for blanks.
                    workSheet.Cells[(j + 2), 1] = _dataTable.Rows[j]["PositionID"];
                    workSheet.Cells[(j + 2), 2] = _dataTable.Rows[j]["PositionName"];
                }

                // save export
                if (!string.IsNullOrEmpty(_path))
                {
                    try
                    {
                        workSheet.SaveAs(Path.Combine(_path, $"{_dataTable.TableName}.xlsx"));
                        excelApp.Quit();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("CheckToExcel: Excel file could not be saved! Chec path. \n" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CheckToExcel: \n" + ex.Message);
            }
        }
        /// <summary>
        /// Exports pay periods into five columns. Only DateExpired is converted, from its stored
        /// number through the date converter.
        /// </summary>
        public static void PayPeriodToExcel(this DataTable _dataTable, string _path = null)
        {
            try
            {
                if (_dataTable == null ||
                    _dataTable.Columns.Count == 0)
                    throw new Exception("CheckToExcel: Null or empty input table\n");

                // load excel, and create a new workbook
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Workbooks.Add();

                // single worksheet
                Microsoft.Office.Interop.Excel._Worksheet workSheet = excelApp.ActiveSheet;

                //Map table name for worksheet
                workSheet.Name = _dataTable.TableName;

                var timestampToDateConverter = new TimestampToDateConverter();

                // column headings
                for (var i = 0; i < _dataTable.Columns.Count; i++)
                {
                    workSheet.Cells[1, (i + 1)] = _dataTable.Columns[i].ColumnName;
                }

                // Export data
                for (var j = 0; j < _dataTable.Rows.Count; j++)
                {
                    workSheet.Cells[(j + 2), 1] = _dataTable.Rows[j]["PayPeriodID"];
                    workSheet.Cells[(j + 2), 2] = _dataTable.Rows[j]["UserID"];
                    workSheet.Cells[(j + 2), 3] = _dataTable.Rows[j]["AdjustedHour"];
                    workSheet.Cells[(j + 2), 4] = _dataTable.Rows[j]["AdjustedRate"];
                    // An empty DateExpired fails double.Parse and aborts the export, as the
                    // timestamps do elsewhere.
                    workSheet.Cells[(j + 2), 5] = timestampToDateConverter.Convert(double.Parse(_dataTable.Rows[j]["DateExpired"].ToString()), null, null, null);
                }

                // save export
                if (!string.IsNullOrEmpty(_path))
                {
                    try
                    {
                        workSheet.SaveAs(Path.Combine(_path, $"{_dataTable.TableName}.xlsx"));
                        excelApp.Quit();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("CheckToExcel: Excel file could not be saved! Chec path. \n" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CheckToExcel: \n" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the same check data into two worksheets the caller already holds, so this method
        /// neither starts nor quits Excel. Here _path is a full file name passed straight to
        /// SaveAs; after each sheet is filled, a save is attempted and a message box reports
        /// success. Column 7 takes OvertimeRate, whereas CheckToExcel writes IsOvertime there.
        /// </summary>
        public static void CheckToExcel1(this DataTable _dataTable, Microsoft.Office.Interop.Excel.Worksheet worksheet, Microsoft.Office.Interop.Excel.Worksheet worksheet1,
            string _path = null, string _null = "Null")
        {
            try
            {
                // The worksheet arguments are not checked; a null one fails at its first cell
                // write and reaches the outer catch.
                if (_dataTable == null ||
                    _dataTable.Columns.Count == 0)
                    throw new Exception("CheckToExcel: Null or empty input table\n");

                var timestampToDateTimeConverter = new TimestampToDateTimeConverter();

                var durationToTimeConverter = new DurationToTimeConverter();
                // column headings
                for (var i = 0; i < _dataTable.Columns.Count; i++)
                {
                    // The first sheet is filled and saved before the second is touched, so a
                    // failure while saving the first leaves the second sheet empty.
                    worksheet.Cells[1, (i + 1)] = _dataTable.Columns[i].ColumnName;
                }
                // Export data
                for (var j = 0; j < _dataTable.Rows.Count; j++)
                {
                    worksheet.Cells[(j + 2), 1] = _dataTable.Rows[j]["CheckID"];
                    worksheet.Cells[(j + 2), 2] = _dataTable.Rows[j]["UserID"];
                    worksheet.Cells[(j + 2), 3] = timestampToDateTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["CheckInDate"].ToString()), null, null, null);
                    worksheet.Cells[(j + 2), 4] = timestampToDateTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["CheckOutDate"].ToString()), null, null, null);
                    worksheet.Cells[(j + 2), 5] = durationToTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["Duration"].ToString()), null, null, null);
                    worksheet.Cells[(j + 2), 6] = _dataTable.Rows[j]["HrsRate"].ToString();
                    worksheet.Cells[(j + 2), 7] = _dataTable.Rows[j]["OvertimeRate"].ToString();
                    var inNote = _dataTable.Rows[j]["CheckInNote"].ToString();
                    worksheet.Cells[(j + 2), 8] = string.IsNullOrWhiteSpace(inNote) ? _null : inNote;
                    var outNote = _dataTable.Rows[j]["CheckOutNote"].ToString();
                    worksheet.Cells[(j + 2), 9] = string.IsNullOrWhiteSpace(outNote) ? _null : outNote;
                }
                // save export
                if (!string.IsNullOrEmpty(_path))
                {
                    try
                    {
                        // Because a save failure throws, the "Excel file saved!" box appears only
                        // after SaveAs returns normally.
                        worksheet.SaveAs(_path);
                        MessageBox.Show("Excel file saved!");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("CheckToExcel: Excel file could not be saved! Chec path. \n" + ex.Message);
                    }
                }

                //worksheet 1
                // column headings
                for (var i = 0; i < _dataTable.Columns.Count; i++)
                {
                    // The second sheet gets the identical heading row and data, computed again row
                    // by row with the same converters.
                    worksheet1.Cells[1, (i + 1)] = _dataTable.Columns[i].ColumnName;
                }
                // Export data
                for (var j = 0; j < _dataTable.Rows.Count; j++)
                {
                    worksheet1.Cells[(j + 2), 1] = _dataTable.Rows[j]["CheckID"];
                    worksheet1.Cells[(j + 2), 2] = _dataTable.Rows[j]["UserID"];
                    worksheet1.Cells[(j + 2), 3] = timestampToDateTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["CheckInDate"].ToString()), null, null, null);
                    worksheet1.Cells[(j + 2), 4] = timestampToDateTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["CheckOutDate"].ToString()), null, null, null);
                    worksheet1.Cells[(j + 2), 5] = durationToTimeConverter.Convert(double.Parse(_dataTable.Rows[j]["Duration"].ToString()), null, null, null);
                    worksheet1.Cells[(j + 2), 6] = _dataTable.Rows[j]["HrsRate"].ToString();
                    worksheet1.Cells[(j + 2), 7] = _dataTable.Rows[j]["OvertimeRate"].ToString();
                    var inNote = _dataTable.Rows[j]["CheckInNote"].ToString();
                    worksheet1.Cells[(j + 2), 8] = string.IsNullOrWhiteSpace(inNote) ? _null : inNote;
                    var outNote = _dataTable.Rows[j]["CheckOutNote"].ToString();
                    worksheet1.Cells[(j + 2), 9] = string.IsNullOrWhiteSpace(outNote) ? _null : outNote;
                }
                // save export
                if (!string.IsNullOrEmpty(_path))
                {
                    try
                    {
                        // Uses the same _path as the first save.
                        worksheet1.SaveAs(_path);
                        MessageBox.Show("Excel file saved!");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("CheckToExcel: Excel file could not be saved! Chec path. \n" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CheckToExcel: \n" + ex.Message);
            }
        }

        /// <summary>
        /// Copies any table cell by cell, with no converters and no fixed column names.
        /// excelFilePath is a full file name; when it is null or empty, Excel is made visible so
        /// the user can see the unsaved workbook and save it.
        /// </summary>
        public static void ExportToExcel(this DataTable tbl, string excelFilePath = null)
        {
            try
            {
                if (tbl == null ||
                    tbl.Columns.Count == 0)
                    throw new Exception("ExportToExcel: Null or empty input table!\n");

                // load excel, and create a new workbook
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Workbooks.Add();

                // single worksheet
                Microsoft.Office.Interop.Excel._Worksheet workSheet = excelApp.ActiveSheet;

                // column headings
                for (var i = 0; i < tbl.Columns.Count; i++)
                {
                    // Headings and data share the table's column index here, so every value sits
                    // under its own heading.
                    workSheet.Cells[1, (i + 1)] = tbl.Columns[i].ColumnName;
                }

                // rows
                for (var i = 0; i < tbl.Rows.Count; i++)
                {
                    for (var j = 0; j < tbl.Columns.Count; j++)
                    {
                        // Table cell [i][j] goes to sheet cell (i + 2, j + 1), so row 0, column 0
                        // lands at row 2, column 1. Each value is a separate interop call, so a
                        // 100-row, 10-column table makes 1,000 cell writes.
                        workSheet.Cells[(i + 2), (j + 1)] = tbl.Rows[i][j];
                    }
                }

                // check file path
                if (!string.IsNullOrEmpty(excelFilePath))
                {
                    try
                    {
                        workSheet.SaveAs(excelFilePath);
                        // Excel quits before the message box shows, so the confirmation appears
                        // after the instance has closed.
                        excelApp.Quit();
                        MessageBox.Show("Excel file saved!");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("ExportToExcel: Excel file could not be saved! Check filepath.\n" + ex.Message);
                    }
                }
                else // no filepath is given
                {
                    // An interop-created Excel instance starts hidden; setting Visible hands the
                    // workbook to the user instead of saving it.
                    excelApp.Visible = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ExportToExcel: \n" + ex.Message);
            }
        }
        
    }
}
