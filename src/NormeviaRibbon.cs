/*
 * Drives an Excel add-in ribbon through login, version selection and workbook cleanup.
 * LoginRoutine records the login and switches the controls to their logged-on state. It then
 * refills the segment, major and minor dropdowns behind a progress form and can load data for the
 * selected minor version at once. Lists are fetched either from a web service, over a channel
 * built per call for the configured protocol, or straight from DataCollection, depending on
 * connectionType. ClearExcelFiltersAndSorting first checks connectivity with a ping and a TCP
 * probe of the database server, then clears filters and sorts on each sheet listed for the
 * workbook's watermark. Shared state is read from ThisAddIn.currentWorkbook, selectionProperties
 * and the connection settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.ServiceModel;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Normevia.DatabaseOperations;
using Normevia.Models;
using Normevia.Models.Excel;

namespace Normevia
{
    public partial class NormeviaRibbon : RibbonBase
    {
        public static string NormeviaRibbonVersion;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Ribbon controls. LoginRoutine enables the selection, data and workbook buttons and
        /// disables btnConfig, so configuration cannot be changed while a user is logged on.
        /// </summary>
        internal RibbonTab rtbNormevia;
        internal RibbonGroup grpStatus;
        internal RibbonGroup grpConfiguration;
        internal RibbonGroup grpSelection;
        internal RibbonGroup grpData;
        internal RibbonDropDown cbMajorVersions;
        internal RibbonDropDown cbMinorVersions;
        internal RibbonDropDown cbLanguage;
        internal RibbonSeparator separator2;
        internal RibbonSeparator separator3;
        internal RibbonSeparator separator1;
        internal RibbonDropDown cbSegments;
        internal RibbonGroup grpAbout;
        internal RibbonDropDown rddModel;
        internal RibbonButton btnLogin;
        internal RibbonButton btnGetData;
        internal RibbonButton btnProperties;
        internal RibbonButton btnRefresh;
        internal RibbonButton btnSave;
        internal RibbonButton btnConfig;
        internal RibbonButton btnConnCheck;
        internal RibbonButton btnClearWb;
        internal RibbonButton btnAboutTemplate;
        internal RibbonButton btnAboutRibbon;

        /// <summary>
        /// Puts the ribbon into its logged-on state and reloads the selection lists. The login
        /// history row is written first, then the controls are switched and the dropdowns are
        /// cleared and refilled. After that, currentSelectionProperties captures the new selection
        /// before the workbook is cleared, and data may be fetched for the selected minor version.
        /// </summary>
        public void LoginRoutine()
        {
            DBController.AddLoginHistoryRecord(ThisAddIn.currentWorkbook.LoggedOnUsername);

            // The login button turns into a logout button, with a new image, Office image id and
            // translated label, and the connection indicator shows the OK state.
            btnLogin.Image = Properties.Resources.log_out;
            
            btnConnCheck.Image = Properties.Resources.Db_OK;

            btnLogin.OfficeImageId = "Logoff";
            btnLogin.Label = usedLanguageTranslation.Logout.ToString();
            
            cbSegments.Enabled = true;
            cbMajorVersions.Enabled = true;
            cbMinorVersions.Enabled = true;
            btnGetData.Enabled = true;
            btnProperties.Enabled = true;
            btnRefresh.Enabled = true;
            btnSave.Enabled = true;

            btnClearWb.Enabled = true;
            btnAboutTemplate.Enabled = true;
            btnConfig.Enabled = false;

            // Must run before the refreshes, because RefreshSegments only appends items; without
            // it each login would add the lists again below the old entries.
            ClearDropdowns();

            // A progress form stays visible during the slow refresh steps, and its text is set to
            // a translated message before each one.
            Progress f = new Progress();

            f.Show();

            f.ProgressText = usedLanguageTranslation.RibbonText11;
            // -1 matches no segment id unless a segment really has id -1, so the first segment in
            // the list ends up selected.
            RefreshSegments(-1);

            f.ProgressText = usedLanguageTranslation.RibbonText12;
            RefreshMajors(-1);

            f.ProgressText = usedLanguageTranslation.RibbonText13;
            RefreshMinors(-1);

            // Runs after all three dropdowns are refilled, so selectionProperties describes the
            // new selection when GetData reads its MinorVersionId below.
            currentSelectionProperties();

            f.ProgressText = usedLanguageTranslation.RibbonText14;
            ClearWorkbook(true);

            // The form is closed only if it is still shown.
            if(f.Visible)
            {
                f.Close();
            }

            // Data is auto-loaded only if getDataAfterLogin is set, at least one minor version
            // exists, the selected label is not empty and the workbook is still logged on. The
            // short-circuit && means the Count check guards the SelectedItem access.
            bool plzGetData = getDataAfterLogin && 
                              cbMinorVersions.Items.Count > 0 && 
                              cbMinorVersions.SelectedItem.Label != "" && 
                              ThisAddIn.currentWorkbook.IsLoggedOn;

            if(plzGetData)
            {
                GetData(selectionProperties.MinorVersionId, false);

                // Recording the loaded minor id lets SaveBtnShouldBeEnabled compare it with later
                // selections. The updated workbook state is written back into WbDict under the
                // workbook's full name.
                ThisAddIn.currentWorkbook.LastGotMinorId = selectionProperties.MinorVersionId;
                ThisAddIn.WbDict[ThisAddIn.currentWorkbook.WbFullName] = ThisAddIn.currentWorkbook;

                // A submitted minor version is shown with a message and cannot be saved; otherwise
                // saving is enabled.
                if(DBController.MinorIsSubmitted(selectionProperties.MinorVersionId))
                {
                    MessageBox.Show(usedLanguageTranslation.RibbonText8);
                    btnSave.Enabled = false;
                }
                else
                {
                    btnSave.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when the echo reply status is Success. It is the first gate of
        /// TestForInternetAndSQLserver.
        /// </summary>
        private bool CheckForInternetPing()
        {
            try
            {
                // The probe sends one 32-byte echo with a one-second timeout to PingAddress, or
                // 8.8.8.8 when it is not set. Any exception, such as ICMP being unavailable, counts
                // as no connection rather than propagating.
                var ping = new Ping();
                var address = ConfigurationManager.AppSettings["PingAddress"] ?? "8.8.8.8";
                var buffer = new byte[32];
                var timeout = 1000;
                var pingOptions = new PingOptions();

                var pingReply = ping.Send(address, timeout, buffer, pingOptions);
                var hasConnection = pingReply.Status == IPStatus.Success;

                return hasConnection;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Succeeds only if the ping probe passes and a TCP connect to address:port completes
        /// within the timeout. The timeout is 500 ms unless the RemoteTestTimeout app setting
        /// overrides it.
        /// </summary>
        private bool TestForInternetAndSQLserver(string address, int port)
        {
            if (CheckForInternetPing())
            {
                int timeout = 500;

                // The setting is parsed before the try block, so a value that is not an integer
                // raises an exception to the caller instead of giving false.
                if (ConfigurationManager.AppSettings["RemoteTestTimeout"] != null)
                {
                    timeout = Int32.Parse(ConfigurationManager.AppSettings["RemoteTestTimeout"]);
                }

                bool success = false;

                try
                {
                    using (var tcp_client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        // BeginConnect is never completed with EndConnect. The wait handle only
                        // reports whether the connect finished within the timeout, and disposing
                        // the socket abandons any attempt still pending. The result is true only
                        // when the connect succeeds inside the window; a refused one also finishes.
                        success = tcp_client.BeginConnect(address, port, null, null).AsyncWaitHandle.WaitOne(timeout, true) && tcp_client.Connected;
                        tcp_client.Close();
                    }

                    return success;
                }
                catch
                {
                    // Any socket error, such as a host name that cannot be resolved, is reported
                    // as no connection.
                    return false;
                }
            }

            // When the ping fails, no TCP attempt is made.
            return false;
        }

        /// <summary>
        /// Takes the host part of a "host,port" server string. For example, "dbhost,1450" gives
        /// "dbhost", and "dbhost" with no comma is returned whole.
        /// </summary>
        private string GetServer(string serverAndPort)
        {
            if (serverAndPort.IndexOf(",") == -1)
            {
                return serverAndPort;
            }
            else
            {
                return serverAndPort.Substring(0, serverAndPort.IndexOf(","));
            }
        }

        /// <summary>
        /// Takes the port after the first comma. For "dbhost,1450" the comma is at index 6 and the
        /// length is 11, so Substring(7, 11 - 6 - 1 = 4) gives "1450". With no comma the result is
        /// 1433, the usual SQL Server port. A port that is not numeric throws.
        /// </summary>
        private int GetPort(string serverAndPort)
        {
            if (serverAndPort.IndexOf(",") != -1)
            {
                return Int32.Parse(serverAndPort.Substring(serverAndPort.IndexOf(",") + 1, (serverAndPort.Length)- serverAndPort.IndexOf(",") - 1));
            }
            else
                return 1433;
        }

        /// <summary>
        /// Resets a table's filter and sort state. The AutoFilter is touched only when the table
        /// shows filter buttons, and ShowAllData runs only when a filter is active.
        /// </summary>
        private void ClearTableFilterAndSort(Excel.ListObject xlListObject)
        {
            if(xlListObject.ShowAutoFilter)
            {
                Excel.AutoFilter xlAutoFilter = xlListObject.AutoFilter;

                if (xlAutoFilter.FilterMode)
                {
                    xlAutoFilter.ShowAllData();
                }

                HelpClass.COMObjectCleanup(xlAutoFilter);
            }
            
            // Clearing SortFields removes the stored sort criteria but does not put rows back in
            // their earlier order. The Sort and SortFields COM references are released afterwards.
            Excel.Sort xlSort = xlListObject.Sort;
            Excel.SortFields xlSortFields = xlSort.SortFields;

            xlSortFields.Clear();

            HelpClass.COMObjectCleanup(xlSort);
            HelpClass.COMObjectCleanup(xlSortFields);
        }

        private void ClearNamedRangeFilterAndSort(Excel.Worksheet xlSheet)
        {
            // A sheet-level AutoFilter can be present without an active filter, and ShowAllData
            // throws then, so it is called only when a filter is applied, as for a table.
            if (xlSheet.AutoFilter != null && xlSheet.AutoFilter.FilterMode)
            {
                xlSheet.AutoFilter.ShowAllData();
            }

            // Sheet-level sort criteria are cleared even when no AutoFilter exists.
            xlSheet.Sort.SortFields.Clear();
        }
        /// <summary>
        /// Gets the sheet list for the current workbook's watermark, then clears filters and sorts
        /// sheet by sheet. It acts on Excel's active workbook, so that should be the same workbook.
        /// If either connectivity check fails, an error box is shown and nothing is changed.
        /// </summary>
        public void ClearExcelFiltersAndSorting()
        {
            // The database server string is split into host and port so the TCP probe targets the
            // same endpoint.
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                Excel.Workbook xlWorkbook = Globals.ThisAddIn.Application.ActiveWorkbook;
                Excel.Worksheet xlSheet;
                Excel.ListObject xlListObject;

                // Each protocol builds its own binding. The net.tcp branch also allows Windows
                // credential delegation so the service can act as the user downstream. Unknown
                // protocols fall back to plain HTTP. Each factory, with its channel, is closed
                // after the call.
                if (connectionType == "Webservice")
                {
                    IEnumerable<Normevia.NormeviaService.ModelTableAndSheetInfo> modelTableAndSheets;

                    if (webserviceProtocol == "http://")
                    {
                        BasicHttpBinding httpb = new BasicHttpBinding();

                        EndpointAddress httpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<Normevia.NormeviaService.INormeviaService> httpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpb, httpad);

                        Normevia.NormeviaService.INormeviaService normeviaService = httpfactory.CreateChannel(httpad);

                        using (DBController.Closing(httpfactory)) modelTableAndSheets = normeviaService.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                    }
                    else if (webserviceProtocol == "https://")
                    {
                        BasicHttpsBinding httpsb = new BasicHttpsBinding();

                        EndpointAddress httpsad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<Normevia.NormeviaService.INormeviaService> httpsfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpsb, httpsad);

                        Normevia.NormeviaService.INormeviaService normeviaService = httpsfactory.CreateChannel(httpsad);

                        using (DBController.Closing(httpsfactory)) modelTableAndSheets = normeviaService.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                    }
                    else if (webserviceProtocol == "net.tcp://")
                    {
                        NetTcpBinding tpb = new NetTcpBinding();

                        EndpointAddress tpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<Normevia.NormeviaService.INormeviaService> tpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(tpb, tpad);
                        tpfactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;

                        Normevia.NormeviaService.INormeviaService normeviaService = tpfactory.CreateChannel(tpad);

                        using (DBController.Closing(tpfactory)) modelTableAndSheets = normeviaService.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                    }
                    else
                    {
                        BasicHttpBinding httpb = new BasicHttpBinding();

                        EndpointAddress httpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<Normevia.NormeviaService.INormeviaService> httpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpb, httpad);

                        Normevia.NormeviaService.INormeviaService normeviaService = httpfactory.CreateChannel(httpad);

                        using (DBController.Closing(httpfactory)) modelTableAndSheets = normeviaService.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                    }
                    // Each entry is handled in its own try, so a missing sheet or table reports an
                    // error and the loop goes on with the next entry.
                    foreach (var n in modelTableAndSheets)
                    {
                        try
                        {
                            xlSheet = xlWorkbook.Worksheets[n.SheetName];

                            // IsTable == 1 means the sheet holds a ListObject with the same name
                            // as the sheet. Any other value is treated as a named range on a plain
                            // sheet.
                            if (n.IsTable == 1)
                            {
                                xlListObject = xlSheet.ListObjects[n.SheetName];

                                ClearTableFilterAndSort(xlListObject);

                                HelpClass.COMObjectCleanup(xlListObject);
                            }
                            else
                            {
                                ClearNamedRangeFilterAndSort(xlSheet);
                            }

                            HelpClass.COMObjectCleanup(xlSheet);
                        }
                        catch
                        {
                            // Any exception while looking up or clearing this entry, not only a
                            // missing name, leads to this message.
                            MessageBox.Show("Sheet '" + n.SheetName + "' or its corresponding Table/Named Range not found in this Workbook!", "Excel Object not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else
                {
                    // The direct database path returns its own ModelTableAndSheetInfo type but is
                    // processed in the same way.
                    foreach (Normevia.DatabaseOperations.DataCollectionInterface.ModelTableAndSheetInfo n in DataCollection.GetSheetsAndTables(ThisAddIn.currentWorkbook.WbWatermark))
                    {
                        try
                        {
                            xlSheet = xlWorkbook.Worksheets[n.SheetName];

                            if (n.IsTable == 1)
                            {
                                xlListObject = xlSheet.ListObjects[n.SheetName];

                                ClearTableFilterAndSort(xlListObject);

                                HelpClass.COMObjectCleanup(xlListObject);
                            }
                            else
                            {
                                ClearNamedRangeFilterAndSort(xlSheet);
                            }

                            HelpClass.COMObjectCleanup(xlSheet);
                        }
                        catch
                        {
                            MessageBox.Show("Sheet '" + n.SheetName + "' or its corresponding Table/Named Range not found in this Workbook!", "Excel Object not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }

                // The workbook COM reference is released after all entries, whichever path was
                // taken.
                HelpClass.COMObjectCleanup(xlWorkbook);
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// True only when the selected minor version is the one last loaded into this workbook and
        /// it is not submitted. For example, with selected 42 and last loaded 42, the result
        /// depends on the submission check; with selected 43, it is false without querying it. The
        /// minorId argument is not read.
        /// </summary>
        public bool SaveBtnShouldBeEnabled(int minorId)
        {
            bool show = false;

            if (this.selectionProperties.MinorVersionId != ThisAddIn.currentWorkbook.LastGotMinorId)
                show = false;
            else if (DBController.MinorIsSubmitted(this.selectionProperties.MinorVersionId))
                show = false;
            else
                show = true;

            return show;
        }

        /// <summary>
        /// Rebuilds the language dropdown with English always at index 0, followed by the languages
        /// from the source. The item whose label equals the ExcelLanguage registry value is
        /// selected, otherwise English.
        /// </summary>
        public void GetAvailableLanguages()
        {
            cbLanguage.Items.Clear();
            RibbonDropDownItem item0 = this.Factory.CreateRibbonDropDownItem();
            item0.Label = "English";
            item0.Tag = "English";
            cbLanguage.Items.Add(item0);

            int sel = 0;

            // The transport is chosen the same way as in ClearExcelFiltersAndSorting.
            if (connectionType == "Webservice")
            {
                IEnumerable<Normevia.NormeviaService.Language> languages;

                if (webserviceProtocol == "http://")
                {
                    BasicHttpBinding httpb = new BasicHttpBinding();
                    EndpointAddress httpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> httpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpb, httpad);
                    Normevia.NormeviaService.INormeviaService normeviaService = httpfactory.CreateChannel(httpad);
                    using (DBController.Closing(httpfactory)) languages = from g in normeviaService.GetTranslatedLanguages(false)
                                    select g;
                }
                else if (webserviceProtocol == "https://")
                {
                    BasicHttpsBinding httpsb = new BasicHttpsBinding();
                    EndpointAddress httpsad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> httpsfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpsb, httpsad);
                    Normevia.NormeviaService.INormeviaService normeviaService = httpsfactory.CreateChannel(httpsad);
                    using (DBController.Closing(httpsfactory)) languages = from g in normeviaService.GetTranslatedLanguages(false)
                                    select g;
                }
                else if (webserviceProtocol == "net.tcp://")
                {
                    NetTcpBinding tpb = new NetTcpBinding();
                    EndpointAddress tpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> tpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(tpb, tpad);
                    tpfactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                    Normevia.NormeviaService.INormeviaService normeviaService = tpfactory.CreateChannel(tpad);
                    using (DBController.Closing(tpfactory)) languages = from g in normeviaService.GetTranslatedLanguages(false)
                                    select g;
                }
                else
                {
                    BasicHttpBinding httpb = new BasicHttpBinding();
                    EndpointAddress httpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> httpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpb, httpad);
                    Normevia.NormeviaService.INormeviaService normeviaService = httpfactory.CreateChannel(httpad);
                    using (DBController.Closing(httpfactory)) languages = from g in normeviaService.GetTranslatedLanguages(false)
                                    select g;
                }

                foreach (var n in languages)
                {
                    RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                    item.Label = n.Name.ToString();
                    item.Tag = n.Name.ToString();
                    cbLanguage.Items.Add(item);

                    try
                    {
                        // Each new item is compared with the stored value, and the last match wins
                        // because sel is overwritten for every match.
                        if (Registry.ReadKey("ExcelLanguage") == item.Label)
                        {
                            sel = cbLanguage.Items.Count() - 1;
                        }
                    }
                    catch
                    {
                        // A failed registry read resets the choice to English, even if an earlier
                        // item had matched.
                        sel = 0;
                    }

                }
            }
            else
            {
                var c = Normevia.DatabaseOperations.DataCollection.GetTranslatedLanguages();
                var languages = from g in c                                
                                select g;
                foreach (var n in languages)
                {
                    RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                    item.Label = n.Name.ToString();
                    item.Tag = n.Name.ToString();
                    cbLanguage.Items.Add(item);

                    try
                    {
                        if (Normevia.Registry.ReadKey("ExcelLanguage") == item.Label)
                        {
                            sel = cbLanguage.Items.Count() - 1;
                        }
                    }
                    catch
                    {
                        sel = 0;
                    }

                }
            }
            // The list always contains the English item, so index sel is always valid here.
            cbLanguage.SelectedItem = cbLanguage.Items[sel];
        }
               

        /// <summary>
        /// Appends one item per segment the user can access, with the segment name as label and the
        /// id as a string Tag. The item whose id equals SelectedSegmentId is then selected, or the
        /// first one. Existing items are not removed, so callers clear the dropdown first.
        /// </summary>
        public void RefreshSegments(int SelectedSegmentId)
        {
            int sel = 0;

            if (connectionType == "Webservice")
            {
                IEnumerable<Normevia.NormeviaService.AccessibleObject> c;

                if (webserviceProtocol == "http://")
                {
                    BasicHttpBinding httpb = new BasicHttpBinding();
                    EndpointAddress httpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> httpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpb, httpad);
                    Normevia.NormeviaService.INormeviaService normeviaService = httpfactory.CreateChannel(httpad);
                    // The service method runs here, while the factory is still open; only the
                    // grouping is deferred until the foreach below. Grouping by id and name keeps
                    // one row per segment, so rows (1,A), (1,A), (2,B) become items A and B.
                    using (DBController.Closing(httpfactory)) c = from a in normeviaService.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                        group a by new { a.SegmentId, a.SegmentName } into g
                        select g.First();
                }
                else if (webserviceProtocol == "https://")
                {
                    BasicHttpsBinding httpsb = new BasicHttpsBinding();
                    EndpointAddress httpsad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> httpsfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpsb, httpsad);
                    Normevia.NormeviaService.INormeviaService normeviaService = httpsfactory.CreateChannel(httpsad);
                    using (DBController.Closing(httpsfactory)) c = from a in normeviaService.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                        group a by new { a.SegmentId, a.SegmentName } into g
                        select g.First();
                }
                else if (webserviceProtocol == "net.tcp://")
                {
                    NetTcpBinding tpb = new NetTcpBinding();
                    EndpointAddress tpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> tpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(tpb, tpad);
                    tpfactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                    Normevia.NormeviaService.INormeviaService normeviaService = tpfactory.CreateChannel(tpad);
                    using (DBController.Closing(tpfactory)) c = from a in normeviaService.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                        group a by new { a.SegmentId, a.SegmentName } into g
                        select g.First();
                }
                else
                {
                    BasicHttpBinding httpb = new BasicHttpBinding();
                    EndpointAddress httpad = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<Normevia.NormeviaService.INormeviaService> httpfactory = new ChannelFactory<Normevia.NormeviaService.INormeviaService>(httpb, httpad);
                    Normevia.NormeviaService.INormeviaService normeviaService = httpfactory.CreateChannel(httpad);
                    using (DBController.Closing(httpfactory)) c = from a in normeviaService.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                        group a by new { a.SegmentId, a.SegmentName } into g
                        select g.First();
                }

                foreach (var n in c)
                {
                    RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                    item.Label = n.SegmentName.ToString();
                    item.Tag = n.SegmentId.ToString();
                    cbSegments.Items.Add(item);
                    // Items.Count - 1 is the index of the item just added. In the example above,
                    // with SelectedSegmentId 2, sel becomes 1.
                    if (SelectedSegmentId == n.SegmentId)
                        sel = cbSegments.Items.Count - 1;
                }
            }
            else
            {
                // Same access query against the database directly, with the same grouping into one
                // row per segment.
                var c = Normevia.DatabaseOperations.DataCollection.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin);
                var segments = from a in c
                               group a by new { a.SegmentId, a.SegmentName } into g
                               select g.First();
                foreach (var n in segments)
                {
                    RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                    item.Label = n.SegmentName.ToString();
                    item.Tag = n.SegmentId.ToString();
                    cbSegments.Items.Add(item);
                    if (SelectedSegmentId == n.SegmentId)
                        sel = cbSegments.Items.Count - 1;
                }
            }

            // If the user has access to no segment, the dropdown stays empty and nothing is
            // selected.
            if (cbSegments.Items.Count > 0)
            { cbSegments.SelectedItem = cbSegments.Items[sel]; }

        }

        /// <summary>
        /// Appends a blank entry and selects the first item. On an empty dropdown that item is the
        /// blank one, so the selection shows as empty.
        /// </summary>
        public void ClearSegments()
        {
            RibbonDropDownItem b = this.Factory.CreateRibbonDropDownItem();
            b.Label = "";
            b.Tag = "";
            cbSegments.Items.Add(b);
            cbSegments.SelectedItem = cbSegments.Items[0];
        }
    }


}
