/*
 * Empties the data areas of the active workbook's model, working through a list of sheet and table
 * entries that names each target. After checking that the server is reachable and a user is logged
 * in, it gets that list either from the web service, over a binding chosen by protocol, or from
 * DataCollection. For each entry it clears a table or a named range on the sheet of that name.
 * Sheet and workbook protection are lifted before clearing and restored after. Save is disabled
 * once an entry has been processed, and before- and after-clear macros from the entry list run
 * only on the non-webservice path.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using Normevia.DatabaseOperations;
using Normevia.NormeviaService;
using System.ServiceModel;
using System.Collections;
using System.IO.Compression;

namespace Normevia
{
    public partial class NormeviaRibbon
    {
        /// <summary>
        /// Clears the data of a model
        /// </summary>
        public void ClearWorkbook(bool suppressVBAMacros)
        {
            // Every later step needs the server, so the server and port parsed from databaseServer
            // are checked first; if that fails, nothing in the workbook is touched and only the
            // connection message is shown.
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                // Login is read from the button: its label shows the Logout text only while a user
                // is logged on, so any other label means there is no session.
                if (btnLogin.Label == usedLanguageTranslation.Logout)
                {
                    // Even with a session, an empty logged-on name stops the clear with its own
                    // message.
                    if(ThisAddIn.currentWorkbook.LoggedOnUsername != "")
                    {
                        Excel.Application app = Globals.ThisAddIn.Application;
                        // Clearing works on the active workbook, but the model entries are looked
                        // up by the watermark of ThisAddIn.currentWorkbook, so both must refer to
                        // the same workbook for the sheet names to match.
                        Excel.Workbook workbook = app.ActiveWorkbook;

                        // For a protected model, workbook protection is removed without a password
                        // so that sheets and names can be changed; the same check at the end puts
                        // structure and window protection back.
                        if (DatabaseOperations.DBController.IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark))
                            workbook.Unprotect(Type.Missing);

                        // These three hold the COM objects of the current entry and are reused on
                        // every pass of either loop; each pass that completes hands them to
                        // HelpClass.COMObjectCleanup.
                        Excel.Worksheet sheet;
                        Excel.Range range;
                        Excel.ListObject listObject;

                        if (connectionType == "Webservice")
                        {
                            IEnumerable<ModelTableAndSheetInfo> mstable;

                            // The binding follows webserviceProtocol: http, https and net.tcp each
                            // get their own binding, and any other value falls back to a plain
                            // BasicHttpBinding. Each branch asks GetSheetsAndTables for the
                            // model's entries and passes useADlogin.
                            if (webserviceProtocol == "http://")
                            {
                                BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                                // A new channel is created for each call and closed after it.
                                ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(basicHttpBinding, endpointAddress);
                                using (DBController.Closing(factory)) mstable = factory.CreateChannel().GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                            }
                            else if (webserviceProtocol == "https://")
                            {
                                BasicHttpsBinding basicHttpsBinding = new BasicHttpsBinding();
                                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                                ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(basicHttpsBinding, endpointAddress);
                                using (DBController.Closing(factory)) mstable = factory.CreateChannel().GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                            }
                            else if (webserviceProtocol == "net.tcp://")
                            {
                                NetTcpBinding netTcpBinding = new NetTcpBinding();
                                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                                ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(netTcpBinding, endpointAddress);
                                // Delegation lets the service act with the caller's Windows
                                // identity beyond its own process; this is set only for the TCP
                                // binding.
                                factory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Delegation;
                                using (DBController.Closing(factory)) mstable = factory.CreateChannel().GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                            }
                            else
                            {
                                BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                                ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(basicHttpBinding, endpointAddress);
                                using (DBController.Closing(factory)) mstable = factory.CreateChannel().GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                            }

                            // This path runs no before- or after-clear macros, so
                            // suppressVBAMacros has no effect here. A failure on one entry is
                            // reported, and the loop moves on to the next.
                            foreach (ModelTableAndSheetInfo mTable in mstable)
                            {
                                try
                                {
                                    // The sheet, the table and the named range are all looked up
                                    // by mTable.SheetName, so the table or range must carry the
                                    // same name as its sheet; a missing one throws to the outer
                                    // catch below.
                                    sheet = workbook.Worksheets[mTable.SheetName];
                                    // A flag of 1 means the sheet is unlocked here and locked
                                    // again with Protect after clearing; Unprotect passes no
                                    // password.
                                    if (mTable.IsProtected == 1)
                                        sheet.Unprotect(Type.Missing);

                                    if(mTable.IsTable == 1) //if it's a table
                                    {
                                        listObject = sheet.ListObjects[mTable.SheetName];
                                        // Filter and sort are reset on the table before any row is
                                        // deleted or cleared.
                                        ClearTableFilterAndSort(listObject);

                                        range = sheet.Range[mTable.SheetName];
                                        try
                                        {
                                            if (range != null)
                                            {
                                                // Example: a data range of 5 rows by 3 columns gives
                                                // Offset[1,0] starting at row 2 and Resize[4,3]
                                                // covering rows 2 to 5, which are deleted; a range
                                                // of one row skips this step.
                                                if (range.Rows.Count > 1)
                                                {
                                                    
                                                    // Every data row below the first is deleted rather
                                                    // than cleared, so after this the table holds just
                                                    // one row.
                                                    range.Offset[1, 0].Resize[range.Rows.Count - 1, range.Columns.Count].Rows.Delete(Type.Missing);
                                                }
                                            }
                                            // Only constants in the first data row are cleared, so
                                            // formulas there survive; the row itself is kept
                                            // because a table needs at least one data row. With no
                                            // constants in it this throws, after the rows below went.
                                            range.Rows[1].SpecialCells(XlCellType.xlCellTypeConstants).ClearContents();
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any other COM error is shown with the entry name,
                                            // and processing still goes on with this entry's
                                            // cleanup and re-protection.
                                            if (ex.HResult != -2146827284) //no "special cells found"
                                            {
                                                MessageBox.Show("Error clearing sheet table '" + mTable.SheetName + "'.\r\nError details: \r\n" + ex.Message);
                                            }
                                        }
                                        HelpClass.COMObjectCleanup(listObject);
                                    }
                                    else //if it's a Named Range
                                    {
                                        // A named range has no table of its own, so the filter and
                                        // sort reset is applied to the whole sheet.
                                        ClearNamedRangeFilterAndSort(sheet);

                                        range = workbook.Names.Item(mTable.SheetName).RefersToRange;
                                        try
                                        {
                                            // Unlike a table, a named range keeps all its rows:
                                            // only constants are cleared, so its size and any
                                            // formulas stay.
                                            if (range != null) { range.SpecialCells(XlCellType.xlCellTypeConstants).ClearContents(); }
                                        }
                                        catch (Exception ex)
                                        {
                                            if (ex.HResult != -2146827284) //no "special cells found"
                                            {
                                                MessageBox.Show("Error clearing sheet table '" + mTable.SheetName + "'.\r\nError details: \r\n" + ex.Message);
                                            }
                                        }
                                    }

                                    // This is set for every entry that gets this far, so a single
                                    // processed entry is enough to leave Save disabled.
                                    btnSave.Enabled = false;

                                    if (mTable.IsProtected == 1)
                                        sheet.Protect();

                                    // The range and the sheet are released only after Protect,
                                    // because Protect still needs the sheet.
                                    HelpClass.COMObjectCleanup(range);
                                    HelpClass.COMObjectCleanup(sheet);
                                }
                                catch
                                {
                                    // Any exception the inner catches do not handle lands here,
                                    // including a missing sheet, table or name, or a failure
                                    // during the filter reset or protection, and the message
                                    // always reports a missing object.
                                    MessageBox.Show("Sheet '" + mTable.SheetName + "' or its corresponding Table/Named Range not found in this Workbook!", "Excel Object not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        else
                        {
                            // The local source also gives a BeforeClear and an AfterClear macro
                            // name for each entry; an empty string means there is no macro.
                            foreach (DataCollectionInterface.ModelTableAndSheetInfo mTable in DataCollection.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark))
                            {
                                if (mTable.BeforeClear != "")
                                {
                                    if (!suppressVBAMacros)
                                    {
                                        // A macro that fails or does not exist is ignored, and the
                                        // entry is still cleared.
                                        try { app.Run(mTable.BeforeClear); }
                                        catch { }
                                    }
                                }

                                try
                                {
                                    // From here the steps match the webservice branch: look up by
                                    // SheetName, unprotect, clear the table or named range, then
                                    // re-protect and release.
                                    sheet = workbook.Worksheets[mTable.SheetName];
                                    if (mTable.IsProtected == 1)
                                        sheet.Unprotect(Type.Missing);

                                    if (mTable.IsTable == 1) //if it's a table
                                    {
                                        listObject = sheet.ListObjects[mTable.SheetName];
                                        ClearTableFilterAndSort(listObject);

                                        range = sheet.Range[mTable.SheetName];
                                        try
                                        {
                                            if(range != null)
                                            {
                                                if (range.Rows.Count > 1)
                                                {
                                                    // Same as the webservice branch: the rows below the
                                                    // first are deleted before the first row is cleared.
                                                    range.Offset[1, 0].Resize[range.Rows.Count - 1, range.Columns.Count].Rows.Delete(Type.Missing);
                                                }
                                            }
                                            // As above, a first row with no constants raises the
                                            // error that the catch below ignores.
                                            range.Rows[1].SpecialCells(XlCellType.xlCellTypeConstants).ClearContents();
                                        }
                                        catch (Exception ex)
                                        {
                                            if (ex.HResult != -2146827284) //no "special cells found"
                                            {
                                                MessageBox.Show("Error clearing sheet table '" + mTable.SheetName + "'.\r\nError details: \r\n" + ex.Message);
                                            }
                                        }
                                        HelpClass.COMObjectCleanup(listObject);
                                    }
                                    else //if it's a Named Range
                                    {
                                        ClearNamedRangeFilterAndSort(sheet);

                                        range = workbook.Names.Item(mTable.SheetName).RefersToRange;
                                        try
                                        {
                                            if (range != null) { range.SpecialCells(XlCellType.xlCellTypeConstants).ClearContents(); }
                                        }
                                        catch (Exception ex)
                                        {
                                            if (ex.HResult != -2146827284) //no "special cells found"
                                            {
                                                MessageBox.Show("Error clearing sheet table '" + mTable.SheetName + "'.\r\nError details: \r\n" + ex.Message);
                                            }
                                        }
                                    }

                                    btnSave.Enabled = false;

                                    if (mTable.IsProtected == 1)
                                        sheet.Protect();

                                    HelpClass.COMObjectCleanup(range);
                                    HelpClass.COMObjectCleanup(sheet);
                                }
                                catch
                                {
                                    MessageBox.Show("Sheet '" + mTable.SheetName + "' or its corresponding Table/Named Range not found in this Workbook!", "Excel Object not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }

                                // The after-clear macro runs even when clearing this entry failed
                                // and the not-found message was shown.
                                if (mTable.AfterClear != "")
                                {
                                    if (!suppressVBAMacros)
                                    {
                                        try { app.Run(mTable.AfterClear); }
                                        catch { }
                                    }
                                }
                            }
                        }

                        // Protection is restored with structure and windows locked and no
                        // password, matching the password-free Unprotect at the start.
                        if (DatabaseOperations.DBController.IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark))
                            workbook.Protect(Structure: true, Windows: true);

                        // The workbook reference is released last, after all the sheets and ranges
                        // taken from it.
                        HelpClass.COMObjectCleanup(workbook);
                    }
                    else
                        MessageBox.Show(usedLanguageTranslation.UserNameIsntSet, "Login needed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                    MessageBox.Show(usedLanguageTranslation.Youneedtologinbeforetoaccessthisfunctionality, "Login needed", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.", "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
