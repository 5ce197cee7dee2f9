/*
 * Saves the model sheets of the active workbook to the database as a new minor version, and reads
 * a minor version back into those sheets. The work goes either through a WCF service or through
 * DataCollection, chosen by connectionType, and webserviceProtocol picks the binding. Both
 * directions loop over the sheet descriptions that GetSheetsAndTables returns for the workbook's
 * watermark. Each description names a sheet, a table or named range of the same name, SQL
 * commands, and macros to run around the transfer. After a save, the version dropdowns are
 * refreshed and currentSelectionProperties reads them back into selectionProperties, together with
 * the version's metadata from the user's access list. GetData may then reload the workbook from
 * the version just chosen.
 */
using DevExpress.XtraEditors;
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Windows.Forms;
using Normevia.DatabaseOperations;
using Normevia.Models;
using ExcelApp = Microsoft.Office.Interop.Excel.Application;

namespace Normevia
{
    public partial class NormeviaRibbon
    {
        /// <summary>
        /// Saves each described sheet as rows stamped with a minor id, one id asked for per sheet.
        /// If at least one sheet inserted rows, it records a new minor version carrying Comments
        /// and refreshes the dropdowns. Sheet protection, totals rows and workbook protection
        /// changed on the way are put back afterwards.
        /// </summary>
        private void SaveDataEntireTable(string Comments)
        {
            // Saving starts only when the server answers on its port, the login button shows the
            // logout text and a username is set. Otherwise only the connection message is shown.
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)) == true && this.btnLogin.Label == usedLanguageTranslation.Logout && ThisAddIn.currentWorkbook.LoggedOnUsername != "")
            {
                // The progress form is closed in the per-sheet catch or in the finally below,
                // whichever comes first; both check Visible first.
                Progress Pf = new Progress();
                Pf.Show();

                var app = Globals.ThisAddIn.Application;
                Microsoft.Office.Interop.Excel.Workbook activeWorkbook = app.ActiveWorkbook;

                // A protected model workbook is unprotected for the whole save, so that sheets can
                // be unprotected and their lock flags changed.
                if (DBController.IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark) == true)
                    activeWorkbook.Unprotect();
                
                // i counts the sheets that actually inserted rows. If it stays 0, no minor version
                // is recorded and the ribbon is not refreshed.
                int i = 0;
                try
                {
                    // Only the way the sheet list is fetched and rows are inserted differs between
                    // the two branches. The per-sheet steps are the same.
                    if (connectionType == "Webservice")
                    {
                        IEnumerable<NormeviaService.ModelTableAndSheetInfo> sheetsAndTables;
                        // The binding follows the configured protocol, and the factory is wrapped
                        // in DBController.Closing around the single call. The endpoint address is
                        // the same in every branch.
                        if (webserviceProtocol == "http://")
                        {
                            var binding = new BasicHttpBinding();
                            var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                            var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                            var client = factory.CreateChannel(endpointAddress);
                            using (DBController.Closing(factory)) sheetsAndTables = client.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                        }
                        else if(webserviceProtocol == "https://")
                        {
                            var binding = new BasicHttpsBinding();
                            var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                            var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                            var client = factory.CreateChannel(endpointAddress);
                            using (DBController.Closing(factory)) sheetsAndTables = client.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                        }
                        else if (webserviceProtocol == "net.tcp://")
                        {
                            var binding = new NetTcpBinding();
                            var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                            var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                            // Over net.tcp, the user's Windows identity may be delegated by the
                            // service to further resources.
                            factory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Delegation;
                            var client = factory.CreateChannel(endpointAddress);
                            using (DBController.Closing(factory)) sheetsAndTables = client.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                        }
                        else
                        {
                            // Any other protocol value falls back to a plain HTTP binding.
                            var binding = new BasicHttpBinding();
                            var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                            var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                            var client = factory.CreateChannel(endpointAddress);
                            using (DBController.Closing(factory)) sheetsAndTables = client.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                        }
                        foreach (var sheetAndTable in sheetsAndTables)
                        {
                            // The sheet, its table and its named range are all looked up by the
                            // same SheetName. A missing sheet throws out of the loop, into the
                            // finally.
                            Microsoft.Office.Interop.Excel.Worksheet currentExcelSheet = activeWorkbook.Worksheets[sheetAndTable.SheetName];
                            bool showTotalRowAgain = false;
                            Microsoft.Office.Interop.Excel.ListObject excelTable;
                            if (sheetAndTable.IsTable == 1)
                            {
                                excelTable = currentExcelSheet.ListObjects[sheetAndTable.SheetName];
                                // A shown totals row is hidden before the save and shown again
                                // only after AfterSave has run. showTotalRowAgain remembers that
                                // it was shown.
                                if (excelTable.ShowTotals == true)
                                {
                                    showTotalRowAgain = true;
                                    excelTable.ShowTotals = false;
                                }
                                // Only the COM reference is released here; the table is looked up
                                // again by name when the totals row is restored.
                                HelpClass.COMObjectCleanup(excelTable);
                            }

                        
                            //PERFORM BEFORE SAVE START
                            if (sheetAndTable.BeforeSave != "")
                            {
                                try
                                {
                                    // BeforeSave runs before the range is read, so anything it
                                    // writes into the sheet is saved. A failing or missing macro
                                    // is ignored.
                                    app.Run(sheetAndTable.BeforeSave);
                                }
                                catch
                                {
                                    //nothing
                                }
                            }
                            //PERFORM BEFORE SAVE END

                            if (sheetAndTable.InsertCommand != "")
                            {
                                // Any failure while reading or inserting one sheet is handled in
                                // the catch below. The loop then goes on with AfterSave and the
                                // next sheet, and the error is only shown in a message box.
                                try
                                {
                                    Pf.ProgressText = usedLanguageTranslation.Saving + " " + sheetAndTable.SheetName;
                                    if (sheetAndTable.IsProtected == 1)
                                        currentExcelSheet.Unprotect();
                                    Microsoft.Office.Interop.Excel.Range excelRange;
                                    // A table sheet reads the range named after the sheet; any
                                    // other sheet reads the workbook name of that name.
                                    if (sheetAndTable.IsTable == 1)
                                        excelRange = currentExcelSheet.Range[sheetAndTable.SheetName];
                                    else
                                        excelRange = activeWorkbook.Names.Item(sheetAndTable.SheetName).RefersToRange;

                                    DataTable inputTable = new DataTable();
                                    // The first column is named after the SQL table without its
                                    // schema, plus "Id". For "dbo.Budget", IndexOf gives 3,
                                    // Substring(4, 10 - 3 - 1 = 6) gives "Budget", and the column
                                    // is "BudgetId". A name without a dot keeps the whole name.
                                    inputTable.Columns.Add(sheetAndTable.SQLtableName.Substring(sheetAndTable.SQLtableName.IndexOf(".") + 1, sheetAndTable.SQLtableName.Length - sheetAndTable.SQLtableName.IndexOf(".") - 1) + "Id", typeof(int));
                                    // Cell k of a row goes to column k, so the number of names
                                    // from MiddleColumnNames must equal the range's column count.
                                    // MinorId then lands at index Columns.Count + 1.
                                    foreach (string columnName in HelpClass.MiddleColumnNames(sheetAndTable.InsertCommand))
                                        inputTable.Columns.Add(columnName);

                                    inputTable.Columns.Add("MinorId", typeof(int));
                                    // Every row of this sheet carries this id; the same id is
                                    // later handed to InsertEntireDataTable.
                                    int newMinorVersionId = DBController.GetNextAvailableMinorId();

                                    // z is the 1-based row inside the range, not the worksheet
                                    // row.
                                    for (int z = 1; z <= excelRange.Rows.Count; z++)
                                    {
                                        DataRow inputRow = inputTable.NewRow();
                                        int j = 0;
                                        for (int k = 1; k <= excelRange.Columns.Count; k++)
                                        {
                                            // Value2 gives the raw cell value; columns are matched
                                            // by position only, not by header text.
                                            inputRow[k] = excelRange.Cells[z, k].Value2;
                                            // j counts blank cells. A cell is blank when it is
                                            // empty, holds only spaces, or shows exactly "-1".
                                            if (DBNull.Value.Equals(inputRow[k]) || inputRow[k].ToString().Replace(" ", "") == "" || inputRow[k].ToString() == "-1")
                                                j += 1;
                                        }

                                        // A row is kept unless every cell is blank. With 3
                                        // columns, a row of empty, "  ", -1 gives j = 3 and is
                                        // skipped, while one real value gives j = 2 and is kept.
                                        if (j < excelRange.Columns.Count)
                                        {
                                            // The id is the row's position in the range, so
                                            // skipped rows leave gaps. If rows 1 and 3 are kept,
                                            // their ids are 1 and 3.
                                            inputRow[0] = z;
                                            inputRow[excelRange.Columns.Count + 1] = newMinorVersionId;
                                            inputTable.Rows.Add(inputRow);
                                        }
                                    }
                                    // A sheet with no kept rows inserts nothing and does not count
                                    // toward i.
                                    if (inputTable.Rows.Count > 0)
                                    {
                                        DBController.InsertEntireDataTable(sheetAndTable.InsertCommand, newMinorVersionId, sheetAndTable.SQLtableName, inputTable);
                                        i += 1;
                                    }



                                    // The whole sheet is locked and then only the data range is
                                    // unlocked, so that after re-protection only the data cells stay
                                    // editable. This step is skipped if anything above threw; the
                                    // sheet is then protected again in the catch.
                                    currentExcelSheet.Cells.Locked = true;
                                    excelRange.Cells.Locked = false;
                                    if (sheetAndTable.IsProtected == 1)
                                        currentExcelSheet.Protect();
                                    HelpClass.COMObjectCleanup(excelRange);
                                }
                                catch (Exception ex)
                                {
                                    // The sheet is protected again and the progress form closed.
                                    // The next sheets are still processed, and they set
                                    // ProgressText on the closed form.
                                    if (sheetAndTable.IsProtected == 1)
                                        currentExcelSheet.Protect();
                                    if (Pf.Visible == true)
                                        Pf.Close();
                                    MessageBox.Show(ex.Message);
                                }
                            }

                            // AfterSave runs whether the insert succeeded, failed or was skipped
                            // for an empty InsertCommand.
                            if (sheetAndTable.AfterSave != "")
                            {
                                try
                                {
                                    app.Run(sheetAndTable.AfterSave);
                                }
                                catch
                                {
                                    //nothing
                                }
                            }
                            // The table is fetched again, because the earlier reference has
                            // already been released.
                            if (showTotalRowAgain == true)
                            {
                                excelTable = currentExcelSheet.ListObjects[sheetAndTable.SheetName];
                                excelTable.ShowTotals = true;
                                HelpClass.COMObjectCleanup(excelTable);
                            }
                            // The sheet's COM reference is released at the end of each iteration,
                            // after every use of it.
                            HelpClass.COMObjectCleanup(currentExcelSheet);
                        }
                    }
                    else
                    {
                        // The sheet list comes from DataCollection here. The steps up to the
                        // insert match the web service branch above.
                        foreach (var sheetAndTable in DataCollection.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark))
                        {
                            Microsoft.Office.Interop.Excel.Worksheet currentExcelSheet = activeWorkbook.Worksheets[sheetAndTable.SheetName];

                            bool showTotalRowAgain = false;
                            Microsoft.Office.Interop.Excel.ListObject excelTable;
                            if (sheetAndTable.IsTable == 1)
                            {
                                excelTable = currentExcelSheet.ListObjects[sheetAndTable.SheetName];
                                if (excelTable.ShowTotals == true)
                                {
                                    showTotalRowAgain = true;
                                    excelTable.ShowTotals = false;
                                }
                                HelpClass.COMObjectCleanup(excelTable);
                            }

                        

                            //PERFORM BEFORE SAVE START
                            if (sheetAndTable.BeforeSave != "")
                            {
                                try
                                {
                                    app.Run(sheetAndTable.BeforeSave);
                                }
                                catch
                                {
                                    //nothing
                                }
                            }
                            //PERFORM BEFORE SAVE END

                            if (sheetAndTable.InsertCommand != "")
                            {
                                try
                                {
                                    Pf.ProgressText = usedLanguageTranslation.Saving + " " + sheetAndTable.SheetName;
                                    if (sheetAndTable.IsProtected == 1)
                                        currentExcelSheet.Unprotect();
                                    Microsoft.Office.Interop.Excel.Range excelRange;
                                    if (sheetAndTable.IsTable == 1)
                                        excelRange = currentExcelSheet.Range[sheetAndTable.SheetName];
                                    else
                                        excelRange = activeWorkbook.Names.Item(sheetAndTable.SheetName).RefersToRange;

                                    DataTable inputTable = new DataTable();
                                    inputTable.Columns.Add(sheetAndTable.SQLtableName.Substring(sheetAndTable.SQLtableName.IndexOf(".") + 1, sheetAndTable.SQLtableName.Length - sheetAndTable.SQLtableName.IndexOf(".") - 1) + "Id", typeof(int));
                                    foreach (string columnName in HelpClass.MiddleColumnNames(sheetAndTable.InsertCommand))
                                        inputTable.Columns.Add(columnName);

                                    inputTable.Columns.Add("MinorId", typeof(int));
                                    int newMinorVersionId = DBController.GetNextAvailableMinorId();
 
                                    for (int z = 1; z <= excelRange.Rows.Count; z++)
                                    {
                                        DataRow inputRow = inputTable.NewRow();
                                        int j = 0;
                                        for (int k = 1; k <= excelRange.Columns.Count; k++)
                                        {
                                            inputRow[k] = excelRange.Cells[z, k].Value2;
                                            if (DBNull.Value.Equals(inputRow[k]) || inputRow[k].ToString().Replace(" ", "") == "" || inputRow[k].ToString() == "-1")
                                                j += 1;
                                        }

                                        if (j < excelRange.Columns.Count)
                                        {
                                            inputRow[0] = z;
                                            inputRow[excelRange.Columns.Count + 1] = newMinorVersionId;
                                            inputTable.Rows.Add(inputRow);
                                        }
                                    }
                                    if (inputTable.Rows.Count > 0)
                                    {
                                        // The bulk save maps the DataTable into SQLtableName; the
                                        // column names built above must fit that table.
                                        DataCollection.SqlBulkSave(inputTable, sheetAndTable.SQLtableName);
                                        i += 1;
                                    }

                                    // The after-insert SQL gets this sheet's minor id. It runs
                                    // even when no rows were inserted, and the web service branch
                                    // has no such step.
                                    if(sheetAndTable.AfterInsertCommand != "")
                                    {
                                        Pf.ProgressText = "After Save SQL " + sheetAndTable.SheetName;
                                        DataCollection.AfterInsertStatement(sheetAndTable.AfterInsertCommand, newMinorVersionId);
                                    }

                                    // The whole sheet is locked and only the data range left
                                    // unlocked before re-protection, as in the web service branch.
                                    currentExcelSheet.Cells.Locked = true;
                                    excelRange.Cells.Locked = false;
                                    if (sheetAndTable.IsProtected == 1)
                                        currentExcelSheet.Protect();
                                    HelpClass.COMObjectCleanup(excelRange);
                                }
                                catch (Exception ex)
                                {
                                    if (sheetAndTable.IsProtected == 1)
                                        currentExcelSheet.Protect();
                                    if (Pf.Visible == true)
                                        Pf.Close();
                                    MessageBox.Show(ex.Message);
                                }
                            }

                            if (sheetAndTable.AfterSave != "")
                            {
                                try
                                {
                                    app.Run(sheetAndTable.AfterSave);
                                }
                                catch
                                {
                                    //nothing
                                }
                            }

                            if (showTotalRowAgain == true)
                            {
                                excelTable = currentExcelSheet.ListObjects[sheetAndTable.SheetName];
                                excelTable.ShowTotals = true;
                                HelpClass.COMObjectCleanup(excelTable);
                            }
                            HelpClass.COMObjectCleanup(currentExcelSheet);
                        }
                    }

                    // The new version is recorded only after all sheets have been processed, and
                    // only if at least one of them inserted rows.
                    if (i > 0)
                    {
                        Pf.ProgressText = usedLanguageTranslation.RibbonText10;

                        // AddNewMinorVersion uses the ids currently in selectionProperties, with
                        // ModelId as filled by currentSelectionProperties. It sits outside the
                        // inner try, so a failure here passes through the finally to the caller.
                        DBController.AddNewMinorVersion(selectionProperties.ModelId, selectionProperties.MajorVersionId, ThisAddIn.currentWorkbook.LoggedOnUsername, selectionProperties.SegmentId, selectionProperties.MinorVersionId, Comments);

                        // Failures while refreshing the ribbon are swallowed; only the wait cursor
                        // is reset.
                        try
                        {
                            Globals.ThisAddIn.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait; 
                        
                            // The dropdowns are emptied and refilled. Segment and major keep their
                            // ids, while RefreshMinors gets -1.
                            ClearDropdowns();
                            if (ThisAddIn.currentWorkbook.LoggedOnUsername != "" && ThisAddIn.currentWorkbook.IsLoggedOn == true)
                            {
                                RefreshSegments(this.selectionProperties.SegmentId);
                                RefreshMajors(this.selectionProperties.MajorVersionId);
                                RefreshMinors(-1);

                                // The selection is read back from the refilled dropdowns, so
                                // MinorVersionId from here on is whatever minor the dropdown now
                                // selects.
                                currentSelectionProperties();

                                // With getDataAfterSave set, the workbook is cleared and reloaded
                                // from that minor version, with its macros allowed to run.
                                if (NormeviaRibbon.getDataAfterSave) {
                                    ClearWorkbook(true);
                                    GetData(selectionProperties.MinorVersionId, false);
                                }
                            
                                btnSave.Enabled = true;
                                // Records which minor the workbook now shows, and stores the
                                // updated state under the workbook's full name.
                                ThisAddIn.currentWorkbook.LastGotMinorId = this.selectionProperties.MinorVersionId;
                                ThisAddIn.WbDict[ThisAddIn.currentWorkbook.WbFullName] = ThisAddIn.currentWorkbook;
                            }
                            Globals.ThisAddIn.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault;
                        }
                        catch
                        {
                            Globals.ThisAddIn.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault;
                        }
                    }
                }
                finally
                {
                    // The workbook is protected again and the progress form closed also when the
                    // save stops on an error.
                    // IsModelProtected is asked again here. It is applied symmetrically with the
                    // unprotect at the start only if the answer has not changed.
                    if (DBController.IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark) == true)
                        activeWorkbook.Protect();

                    // The finally runs on success and on any exception that escaped the sheet
                    // loop, so the workbook reference is always released here.
                    HelpClass.COMObjectCleanup(activeWorkbook);
                    if (Pf.Visible == true)
                        Pf.Close();
                }
            }
            else
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.", "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Gets the rows of a minor version into every sheet of the model: a table is sized to the
        /// rows got, a named range is filled from its top row.
        /// </summary>
        public void GetData(int minorId, bool suppressVBAMacros)
        {
            // The progress form stays open for the whole load and is closed in the finally, also
            // when a sheet throws.
            Progress Pf = new Progress();
            Pf.Show();

            var app = Globals.ThisAddIn.Application;
            Microsoft.Office.Interop.Excel.Workbook activeWorkbook = app.ActiveWorkbook;

            try
            {
                // For each sheet, the BeforeGet macro runs, then the select, then the write into
                // the sheet, then the AfterGet macro.
                if (connectionType == "Webservice")
                {
                    // One factory from DBController serves this branch; the channel is only opened
                    // for the sheet list.
                    ChannelFactory<NormeviaService.INormeviaService> factory = DBController.CreateServiceFactory();
                    NormeviaService.ModelTableAndSheetInfo[] sheetsAndTables;
                    using (DBController.Closing(factory)) sheetsAndTables = factory.CreateChannel().GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                    foreach (var sheetAndTable in sheetsAndTables)
                    {
                        RunMacro(app, sheetAndTable.BeforeGet, suppressVBAMacros);
                        Pf.ProgressText = usedLanguageTranslation.Getting + " " + sheetAndTable.SheetName;
                        // The select goes through the service with minorId; the BeforeSelect step
                        // and the user-identity variant are used only in the other branch.
                        DataTable dataTable = DBController.GetDataFromStatementWebservice(sheetAndTable.SelectCommand, minorId, useADlogin).SelectResult;
                        // Sheet flags arrive as 1 or 0 and are turned into bools here. TableId and
                        // the select text are needed to skip calculated columns and place the
                        // rest.
                        WriteDataToSheet(activeWorkbook, sheetAndTable.SheetName, sheetAndTable.IsTable == 1, sheetAndTable.IsProtected == 1, sheetAndTable.TableId, sheetAndTable.SelectCommand, dataTable);
                        RunMacro(app, sheetAndTable.AfterGet, suppressVBAMacros);
                    }
                }
                else
                {
                    foreach (var sheetAndTable in DataCollection.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark))
                    {
                        RunMacro(app, sheetAndTable.BeforeGet, suppressVBAMacros);
                        Pf.ProgressText = usedLanguageTranslation.Getting + " " + sheetAndTable.SheetName;
                        // The before-select SQL gets the same minorId and runs before the select
                        // of the same sheet.
                        if (sheetAndTable.BeforeSelectCommand != "")
                            DataCollection.BeforeSelectStatement(sheetAndTable.BeforeSelectCommand, minorId);

                        DataTable dataTable;
                        // Sheets that need the user's identity use the reporting select, which is
                        // given the logged-on username.
                        if (sheetAndTable.RequiresUserIdentity)
                            dataTable = DataCollection.ReportingDataTableFromSelectStatement(sheetAndTable.SelectCommand, true, ThisAddIn.currentWorkbook.LoggedOnUsername, minorId);
                        else
                            dataTable = DataCollection.DataTableFromSelectStatement(sheetAndTable.SelectCommand, minorId);
                        WriteDataToSheet(activeWorkbook, sheetAndTable.SheetName, sheetAndTable.IsTable == 1, sheetAndTable.IsProtected == 1, sheetAndTable.TableId, sheetAndTable.SelectCommand, dataTable);
                        RunMacro(app, sheetAndTable.AfterGet, suppressVBAMacros);
                    }
                }
            }
            finally
            {
                // Only the workbook reference and the progress form are handled here. An exception
                // still reaches the caller after that.
                HelpClass.COMObjectCleanup(activeWorkbook);
                if (Pf.Visible == true)
                    Pf.Close();
            }
        }

        /// <summary>
        /// A failing or missing macro is ignored, as on save.
        /// </summary>
        private static void RunMacro(ExcelApp app, string macro, bool suppressVBAMacros)
        {
            // An empty macro name, or suppressVBAMacros set to true, skips the call entirely.
            if (macro != "" && !suppressVBAMacros)
            {
                try
                {
                    app.Run(macro);
                }
                catch
                {
                    //nothing
                }
            }
        }

        /// <summary>
        /// Writes the rows got into the sheet's table or named range of the sheet's name. Calculated
        /// columns keep what the sheet has, so the other columns are written in runs of adjacent
        /// columns, placed by their position in the select command.
        /// </summary>
        private void WriteDataToSheet(Microsoft.Office.Interop.Excel.Workbook workbook, string sheetName, bool isTable, bool isProtected, int tableId, string selectCommand, DataTable dataTable)
        {
            // Every failure inside this method, not only a missing sheet or name, ends in the
            // not-found message below. Nothing is rethrown, so GetData goes on with the next
            // sheet.
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet sheet = workbook.Worksheets[sheetName];
                // A protected sheet must be unprotected before the table is resized and cells are
                // written.
                if (isProtected)
                    sheet.Unprotect();

                Microsoft.Office.Interop.Excel.Range range;
                if (isTable)
                {
                    // A table keeps at least one data row, as ClearWorkbook leaves it.
                    Microsoft.Office.Interop.Excel.ListObject table = sheet.ListObjects[sheetName];
                    // table.Range includes the header row, so the new height is the row count plus
                    // one. For 5 rows it becomes 6 rows; for 0 rows it becomes 2, a header and one
                    // empty row. The column count is unchanged.
                    table.Resize(table.Range.Resize[Math.Max(dataTable.Rows.Count, 1) + 1, table.Range.Columns.Count]);
                    // The range is read only after the resize, so it covers the new data rows.
                    range = sheet.Range[sheetName];
                    HelpClass.COMObjectCleanup(table);
                }
                else
                    range = workbook.Names.Item(sheetName).RefersToRange;

                // Collects the positions of the non-calculated columns in the select command.
                // IsColumnCalculated is asked once for each column got.
                List<int> columns = new List<int>();
                foreach (DataColumn column in dataTable.Columns)
                {
                    if (!DBController.IsColumnCalculated(tableId, column.ColumnName, useADlogin))
                        columns.Add(HelpClass.ColumnIndex(column.ColumnName, selectCommand));
                }
                // Sorting lets runs of adjacent positions be found, whatever order the DataTable
                // columns come in.
                columns.Sort();

                // data[r, c - 1] is read for position c, so the DataTable's column order must
                // match the 1-based positions that ColumnIndex gives for the select command.
                object[,] data = HelpClass.DataTableToArray(dataTable);
                // With no rows, nothing is written. A named range then keeps its old values, as do
                // any of its rows below the rows got.
                if (dataTable.Rows.Count > 0)
                {
                    foreach (Tuple<int, int> run in HelpClass.Partition(columns))
                    {
                        // A run (5, 6) gives a block of rows × 2 that copies data columns 4 and 5.
                        object[,] block = new object[dataTable.Rows.Count, run.Item2 - run.Item1 + 1];
                        for (int r = 0; r < dataTable.Rows.Count; r++)
                            for (int c = run.Item1; c <= run.Item2; c++)
                                block[r, c - run.Item1] = data[r, c - 1];
                        // The block is placed at column run.Item1 of the range's first row, so
                        // calculated columns between runs are never overwritten.
                        range.Cells[1, run.Item1].Resize[dataTable.Rows.Count, run.Item2 - run.Item1 + 1].Value2 = block;
                    }
                }

                // The sheet is protected again only on success; a failure goes straight to the
                // message.
                if (isProtected)
                    sheet.Protect();
                HelpClass.COMObjectCleanup(range);
                HelpClass.COMObjectCleanup(sheet);
            }
            catch
            {
                // The message names the sheet even when the failure had another cause.
                MessageBox.Show("Sheet '" + sheetName + "' or its corresponding Table/Named Range not found in this Workbook!", "Excel Object not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the chosen segment, major and minor from the dropdowns into selectionProperties,
        /// then fills in that version's comment, author, save time, base version, numbers and model
        /// from the user's access list. Nothing is read when the segment dropdown is empty. An
        /// entry for the chosen triple must exist, since a null result is dereferenced, and
        /// SingleOrDefault throws if more than one entry matches.
        /// </summary>
        public void currentSelectionProperties()
        {
            if (cbSegments.Items.Count > 0)
            {
                // Segment name and id come from the selected item's label and tag. The major and
                // minor ids come from their items' tags, which must hold integers.
                selectionProperties.Segment = this.cbSegments.SelectedItem.Label.ToString();
                selectionProperties.SegmentId = Convert.ToInt32(this.cbSegments.SelectedItem.Tag.ToString());
                selectionProperties.MajorVersionId = Convert.ToInt32(cbMajorVersions.SelectedItem.Tag.ToString());
                selectionProperties.MinorVersionId = Convert.ToInt32(cbMinorVersions.SelectedItem.Tag.ToString());

                // Both branches filter the same access list for the same triple and copy the same
                // fields; only the source of the list differs.
                if (NormeviaRibbon.connectionType == "Webservice")
                {
                    NormeviaService.AccessibleObject accessibleObject;
                    if (NormeviaRibbon.webserviceProtocol == "http://")
                    {
                        var binding = new BasicHttpBinding();
                        var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        var client = factory.CreateChannel(endpointAddress);

                        // The whole access list for this user and watermark is fetched, and the
                        // filtering happens on the client.
                        using (DBController.Closing(factory)) accessibleObject = client.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin)
                            .Where(o => o.SegmentId == this.selectionProperties.SegmentId && o.SegmentMajorVersionId == this.selectionProperties.MajorVersionId && o.SegmentMinorVersionId == this.selectionProperties.MinorVersionId)
                            .SingleOrDefault();
                    } 
                    else if (NormeviaRibbon.webserviceProtocol == "https://")
                    {
                        var binding = new BasicHttpsBinding();
                        var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        var client = factory.CreateChannel(endpointAddress);

                        using (DBController.Closing(factory)) accessibleObject = client.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin)
                            .Where(o => o.SegmentId == this.selectionProperties.SegmentId && o.SegmentMajorVersionId == this.selectionProperties.MajorVersionId && o.SegmentMinorVersionId == this.selectionProperties.MinorVersionId)
                            .SingleOrDefault();
                    }
                    else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                    {
                        var binding = new NetTcpBinding();
                        var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        // Over net.tcp, the user's Windows identity may be delegated, as on save.
                        factory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Delegation;
                        var client = factory.CreateChannel(endpointAddress);

                        using (DBController.Closing(factory)) accessibleObject = client.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin)
                            .Where(o => o.SegmentId == this.selectionProperties.SegmentId && o.SegmentMajorVersionId == this.selectionProperties.MajorVersionId && o.SegmentMinorVersionId == this.selectionProperties.MinorVersionId)
                            .SingleOrDefault();
                    } else
                    {
                        var binding = new BasicHttpBinding();
                        var endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        var factory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        var client = factory.CreateChannel(endpointAddress);

                        using (DBController.Closing(factory)) accessibleObject = client.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin)
                            .Where(o => o.SegmentId == this.selectionProperties.SegmentId && o.SegmentMajorVersionId == this.selectionProperties.MajorVersionId && o.SegmentMinorVersionId == this.selectionProperties.MinorVersionId)
                            .SingleOrDefault();
                    }

                    selectionProperties.Comments = accessibleObject.SegmentMinorVersionComment.ToString();
                    selectionProperties.SavedBy = accessibleObject.SegmentMinorVersionSavedBy.ToString();
                    selectionProperties.SavedOn = accessibleObject.SegmentMinorVersionSavedAt;
                    selectionProperties.BasedOn = accessibleObject.SegmentMinorVersionBasedOnVersion.ToString();
                    selectionProperties.MinorVersion = accessibleObject.SegmentMinorVersionNr;
                    selectionProperties.ModelName = accessibleObject.ModelName;
                    // ModelId is the value SaveDataEntireTable passes to AddNewMinorVersion.
                    selectionProperties.ModelId = accessibleObject.ModelId;
                    selectionProperties.MajorVersion = accessibleObject.SegmentMajorVersionNr;
                } 
                else
                {
                    // The direct path reads the list from DataCollection with the same user,
                    // watermark and login mode.
                    DatabaseOperations.DataCollectionInterface.AccessibleObject accessibleObject = DataCollection.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin)
                        .Where(o => o.SegmentId == this.selectionProperties.SegmentId && o.SegmentMajorVersionId == this.selectionProperties.MajorVersionId && o.SegmentMinorVersionId == this.selectionProperties.MinorVersionId)
                        .SingleOrDefault();
                    selectionProperties.Comments = accessibleObject.SegmentMinorVersionComment.ToString();
                    selectionProperties.SavedBy = accessibleObject.SegmentMinorVersionSavedBy.ToString();
                    selectionProperties.SavedOn = accessibleObject.SegmentMinorVersionSavedAt;
                    selectionProperties.BasedOn = accessibleObject.SegmentMinorVersionBasedOnVersion.ToString();
                    selectionProperties.MinorVersion = accessibleObject.SegmentMinorVersionNr;
                    selectionProperties.ModelName = accessibleObject.ModelName;
                    selectionProperties.ModelId = accessibleObject.ModelId;
                    selectionProperties.MajorVersion = accessibleObject.SegmentMajorVersionNr;
                }
            }

        }
    }
}
