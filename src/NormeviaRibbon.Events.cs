/*
 * Handles the ribbon's events for the add-in. On load it reads connection, authentication and
 * behaviour settings from the registry into the class's fields, and writes defaults for any that
 * are missing. The login button either logs the current workbook on or, after a confirmation, logs
 * it off. Log-on state is kept on ThisAddIn.currentWorkbook and copied back into ThisAddIn.WbDict
 * under the workbook's full name after each change. The segment, major and minor combos form a
 * cascade that decides whether Save is enabled. Get Data, Save, Clear and logoff change the sheet
 * only between HelpClass.DisableExcelAutoupdate and EnableExcelAutoupdate, and most handlers first
 * call TestForInternetAndSQLserver on the host and port parsed from databaseServer.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Drawing;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using Normevia.Models;
using Normevia.Properties;

namespace Normevia
{
    public partial class NormeviaRibbon
    {
        #region Local Functions

        /// <summary>
        /// Sets seventeen ribbon labels from a freshly constructed Translation, so the ribbon shows
        /// that class's default texts instead of whatever language was applied last.
        /// </summary>
        public void resetTranslationWhenOffline()
        {
            // A new instance is used rather than usedLanguageTranslation, so this works even when
            // no language has been loaded.
            var defaultTranslation = new Translation();
            btnLogin.Label = defaultTranslation.Login;
            grpStatus.Label = defaultTranslation.Status;
            cbSegments.Label = defaultTranslation.Segment;
            cbMajorVersions.Label = defaultTranslation.Major;
            cbMinorVersions.Label = defaultTranslation.Minor;
            btnProperties.Label = defaultTranslation.Properties;
            grpSelection.Label = defaultTranslation.Selection;
            btnRefresh.Label = defaultTranslation.Refresh;
            btnGetData.Label = defaultTranslation.Get;
            btnSave.Label = defaultTranslation.Save;
            btnClearWb.Label = defaultTranslation.ClearWb;
            grpConfiguration.Label = defaultTranslation.Configuration;
            grpData.Label = defaultTranslation.Data;
            cbLanguage.Label = defaultTranslation.Language;
            btnConnCheck.Label = defaultTranslation.Connection;
            btnConfig.Label = defaultTranslation.Config;
            rddModel.Label = defaultTranslation.Model;
        }

        /// <summary>
        /// Asks for a line of text; gives what was typed, possibly "", or null when cancelled.
        /// </summary>
        public static string ShowDialog(string text, string caption)
        {
            // The form has a fixed size, is centred and cannot be resized, maximised or minimised.
            // The using block disposes it only after the return expression has read textBox.Text.
            using (var prompt = new Form { Width = 420, Height = 160, Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, MaximizeBox = false, MinimizeBox = false })
            {
                var label = new Label { Left = 12, Top = 12, Width = 380, Text = text };
                var textBox = new TextBox { Left = 12, Top = 40, Width = 380, Name = "tbComment" };
                var ok = new Button { Text = "OK", Left = 210, Top = 76, Width = 90, DialogResult = DialogResult.OK };
                // Only the Cancel caption is translated, so usedLanguageTranslation must already
                // be non-null when this is called, or the property access throws.
                var cancel = new Button { Text = usedLanguageTranslation.LoginText4, Left = 302, Top = 76, Width = 90, DialogResult = DialogResult.Cancel };
                prompt.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                // With AcceptButton set, Enter clicks OK. With CancelButton set, Escape clicks
                // Cancel, and closing with the title-bar X also returns Cancel.
                prompt.AcceptButton = ok;
                prompt.CancelButton = cancel;
                // Typing "totals" and pressing Enter returns "totals". Pressing OK with an empty
                // box returns "". Escape returns null. btnSave_Click relies on telling null apart
                // from "".
                return prompt.ShowDialog() == DialogResult.OK ? textBox.Text : null;
            }
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Runs when the ribbon loads. Any exception in the settings block is logged and reported,
        /// and the handler then still sets the connection icon and the language item below.
        /// </summary>
        private void NormeviaRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                //Normevia Version
                NormeviaRibbonVersion = Normevia.Registry.ReadUnencryptedKey("ProductVersion");
                // An empty ProductVersion falls back to the literal "1.1.1".
                if (NormeviaRibbonVersion == "")
                {
                    NormeviaRibbonVersion = "1.1.1";
                }

                //Connections
                connectionType = Normevia.Registry.ReadKey("ExcelConnectionType");

                // The connection type decides which keys are read. "SQL" reads the four database
                // keys, and "Webservice" also reads the protocol, address and port.
                if (connectionType == "SQL")
                {
                    databaseServer = Normevia.Registry.ReadKey("ExcelDBServer");
                    databaseConnection = Normevia.Registry.ReadKey("ExcelDatabase");
                    databaseUser = Normevia.Registry.ReadKey("ExcelDBUser");
                    databasePwd = Normevia.Registry.ReadKey("ExcelDBPWD");
                }
                else if (connectionType == "Webservice")
                {
                    databaseServer = Normevia.Registry.ReadKey("ExcelDBServer");
                    databaseConnection = Normevia.Registry.ReadKey("ExcelDatabase");
                    databaseUser = Normevia.Registry.ReadKey("ExcelDBUser");
                    databasePwd = Normevia.Registry.ReadKey("ExcelDBPWD");
                    webserviceProtocol = Normevia.Registry.ReadKey("WebserviceProtocol");
                    webserviceAddress = Normevia.Registry.ReadKey("ExcelServer");
                    webservicePort = Normevia.Registry.ReadKey("ExcelPort");
                }
                else
                {
                    // Any other value, including an empty one, writes a full default SQL
                    // configuration with the behaviour flags and empty webservice keys. Only the
                    // connection type and the four database fields are read back afterwards, so
                    // the webservice fields keep their previous values.
                    Normevia.Registry.WriteKey("ExcelConnectionType", "SQL");
                    Normevia.Registry.WriteKey("ExcelDBServer", "NormeviaServer");
                    Normevia.Registry.WriteKey("ExcelDatabase", "Normevia");
                    Normevia.Registry.WriteKey("ExcelDBUser", "");
                    Normevia.Registry.WriteKey("ExcelDBPWD", "");

                    Normevia.Registry.WriteKey("GetDataAfterLogin", "1");
                    Normevia.Registry.WriteKey("GetDataAfterSave", "1");
                    Normevia.Registry.WriteKey("UseLogFile", "0");
                    Normevia.Registry.WriteKey("LogFileLocation", "");

                    Normevia.Registry.WriteKey("WebserviceProtocol", "http://");
                    Normevia.Registry.WriteKey("ExcelServer", "");
                    Normevia.Registry.WriteKey("ExcelPort", "");

                    // The fields are re-read through ReadKey rather than assigned from the
                    // literals, so they hold exactly what ReadKey returns for the values just
                    // stored.
                    connectionType = Normevia.Registry.ReadKey("ExcelConnectionType");
                    databaseServer = Normevia.Registry.ReadKey("ExcelDBServer");
                    databaseConnection = Normevia.Registry.ReadKey("ExcelDatabase");
                    databaseUser = Normevia.Registry.ReadKey("ExcelDBUser");
                    databasePwd = Normevia.Registry.ReadKey("ExcelDBPWD");
                }

                // This migration runs only when AuthenticationType is empty. An ExcelAD value of
                // "No" maps to "UserAndPass", and any other value, empty included, maps to
                // "ADTrustedDomain".
                if (Normevia.Registry.ReadKey("AuthenticationType") == "")
                {
                    //This is to create backwards compatibility with 1.1.0 versions which didn't have the 3rd authentication type
                    if (Normevia.Registry.ReadKey("ExcelAD") == "No")
                    {
                        Normevia.Registry.WriteKey("AuthenticationType", "UserAndPass");
                    }
                    else
                    {
                        Normevia.Registry.WriteKey("AuthenticationType", "ADTrustedDomain");
                    }
                }
                authenticationType = Normevia.Registry.ReadKey("AuthenticationType");
                // Only the exact string "UserAndPass" turns AD login off. Any other stored value,
                // including an unknown one, sets useADlogin to true.
                if (authenticationType == "UserAndPass")
                {
                    useADlogin = false;
                }
                else
                {
                    useADlogin = true;
                }

                // Each flag follows the same pattern: an empty key is first given its default,
                // then the key is read again and compared with "1". For example, a missing
                // GetDataAfterLogin becomes "1" and so true, while a stored "0" or "yes" gives
                // false.
                if (Normevia.Registry.ReadKey("GetDataAfterLogin") == "")
                {
                    Normevia.Registry.WriteKey("GetDataAfterLogin", "1");
                }
                if (Normevia.Registry.ReadKey("GetDataAfterLogin") == "1")
                {
                    getDataAfterLogin = true;
                }
                else
                {
                    getDataAfterLogin = false;
                }
                if (Normevia.Registry.ReadKey("GetDataAfterSave") == "")
                {
                    Normevia.Registry.WriteKey("GetDataAfterSave", "1");
                }
                if (Normevia.Registry.ReadKey("GetDataAfterSave") == "1")
                {
                    getDataAfterSave = true;
                }
                else
                {
                    getDataAfterSave = false;
                }
                // UseLogFile defaults to "0", so logging stays off unless the key is exactly "1".
                if (Normevia.Registry.ReadKey("UseLogFile") == "")
                {
                    Normevia.Registry.WriteKey("UseLogFile", "0");
                }
                if (Normevia.Registry.ReadKey("UseLogFile") == "1")
                {
                    useLogFile = true;
                }
                else
                {
                    useLogFile = false;
                }
                // The location is taken as it is, and may be empty.
                logFileLocation = Normevia.Registry.ReadKey("LogFileLocation");
            }
            catch (Exception ex)
            {
                // The message is logged first, then the connection error dialog is shown. Fields
                // that were not reached before the exception keep their earlier values.
                EventLogs.WriteEvent("Could load Normevia Excel add-in : " + ex.Message, "Error");
                var connErr = new GenericErrorMessageDialog()
                {
                    TopMost = true,
                    TitleText = usedLanguageTranslation.ConnectionErrorTitle,
                    ErrDescription = usedLanguageTranslation.ConnectionErrorDesc
                };
                connErr.ShowDialog();
            }

            // The connection icon always starts in the error image. Logoff in btnLogin_Click sets
            // the same image again.
            btnConnCheck.Image = Resources.Db_ERROR;

            // The language combo is seeded with a single "English" item. Login calls
            // GetAvailableLanguages later.
            var defaultDropDownItem = Factory.CreateRibbonDropDownItem();
            defaultDropDownItem.Label = "English";
            defaultDropDownItem.Tag = "English";
            cbLanguage.Items.Add(defaultDropDownItem);
        }

        /// <summary>
        /// Toggles the session of the current workbook. When logged off, it connects and tries to
        /// log on; when logged on, it asks to log off. The wait cursor set here is reset on every
        /// path that does not throw.
        /// </summary>
        private void btnLogin_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;
            var excelInstance = Globals.ThisAddIn.Application;
            var selectedRange = excelInstance.Selection as Range;
            // Leaves cell edit mode before any workbook work starts, then releases the COM
            // reference to the selection.
            HelpClass.ExitExcelEditMode(excelInstance, selectedRange);
            HelpClass.COMObjectCleanup(selectedRange);

            if (!ThisAddIn.currentWorkbook.IsLoggedOn)
            {
                try
                {
                    // The connection string is set before any DBController query in this block.
                    DatabaseOperations.DBController.SetDatabaseConnectionString();
                    // The model combo is rebuilt with exactly one item, the description of the
                    // model linked to the workbook's watermark, and that item is selected.
                    rddModel.Items.Clear();
                    var defaultDropDownItem = Factory.CreateRibbonDropDownItem();
                    defaultDropDownItem.Label =
                        DatabaseOperations.DBController.GetActiveModelDesc(ThisAddIn.currentWorkbook.WbWatermark);
                    rddModel.Items.Add(defaultDropDownItem);
                    rddModel.SelectedItemIndex = 0;
                    // Languages are fetched and applied before the dialogs below read texts from
                    // usedLanguageTranslation.
                    GetAvailableLanguages();
                    updateLanguage();

                    // Three outcomes follow. An invalid watermark shows an error and the workbook
                    // stays logged off. An outdated template shows the template information form
                    // and also stays logged off. Only otherwise is a login attempted.
                    if (!DatabaseOperations.DBController.IsWbWatermarkValid(ThisAddIn.currentWorkbook.WbWatermark))
                    {
                        var invalidWbError = new GenericErrorMessageDialog()
                        {
                            TopMost = true,
                            ErrDescription = usedLanguageTranslation.InvalidModelError,
                            TitleText = usedLanguageTranslation.InvalidModelErrorTitle
                        };
                        invalidWbError.ShowDialog();
                    }
                    else if (DatabaseOperations.DBController.GetLatestTemplateVersion(ThisAddIn.currentWorkbook
                                 .WbWatermark) != "" &&
                             ThisAddIn.currentWorkbook.WbTemplateVersion !=
                             DatabaseOperations.DBController.GetLatestTemplateVersion(ThisAddIn.currentWorkbook
                                 .WbWatermark))
                    {
                        // Reached only when the server's latest template version is non-empty and
                        // differs from the workbook's. For example, workbook "2.0" against server
                        // "2.1" shows the form, while an empty server version skips straight to
                        // login. GetLatestTemplateVersion is queried twice in the condition.
                        var latestTemplate =
                            DatabaseOperations.DBController.GetLatestExcelTemplate(ThisAddIn.currentWorkbook
                                .WbWatermark);
                        var frm = new TemplateInformation(latestTemplate.Version, latestTemplate.ReleaseDate, latestTemplate.WhatsNew, false);
                        frm.ShowDialog();
                    }
                    else
                    {
                        // In the user-and-password path the Login form runs modally. The log-on
                        // flags are checked only after it closes, so the form's own handling must
                        // have set them for LoginRoutine to run.
                        if (authenticationType == "UserAndPass")
                        {
                            try
                            {
                                var login = new Login();
                                login.ShowDialog();
                                // All three conditions must hold: the workbook is marked logged
                                // on, the username is non-empty, and the form is hidden.
                                if (ThisAddIn.currentWorkbook.IsLoggedOn
                                    & ThisAddIn.currentWorkbook.LoggedOnUsername != ""
                                    & login.Visible == false)
                                {
                                    // Auto-update is off while LoginRoutine runs. If it throws,
                                    // the catch below turns auto-update back on.
                                    HelpClass.DisableExcelAutoupdate(excelInstance);
                                    LoginRoutine();
                                    HelpClass.EnableExcelAutoupdate(excelInstance);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The catch restores the cursor and auto-update, logs the error,
                                // and shows the message together with the inner exception.
                                Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                                HelpClass.EnableExcelAutoupdate(excelInstance);
                                EventLogs.WriteEvent("Could not perform User & Password login : " + ex.Message,
                                    "Error");
                                MessageBox.Show("User&Pass Login code error:" + "\r\n" + "\r\n" +
                                                ex.Message + "\r\n" + "\r\n" + "Inner Exception is:" + "\r\n" + "\r\n" +
                                                ex.InnerException);
                            }
                        }
                        else
                        {
                            try
                            {
                                //Get username and windows login
                                var usernameWithDomain = WindowsIdentity.GetCurrent().Name;
                                var username = usernameWithDomain.Substring(usernameWithDomain.IndexOf(@"\") + 1);
                                // The display name is used only in the status text for a user who
                                // is not allowed in.
                                var ADuserName = UserPrincipal.Current.DisplayName;

                                //Open another form with username details, forcing UserLoggedIn to true since Users managed via AD
                                var login = new ADlogin();
                                login.TopMost = true;
                                // No password is asked for in this path. The Windows account must
                                // exist as a user and have some access to the workbook's model,
                                // and the workbook is then marked logged on directly.
                                if (DatabaseOperations.DBController.DoesUserExist(username) &&
                                    DatabaseOperations.DBController.LoggedInUserHasAnyAccess(username,
                                        ThisAddIn.currentWorkbook.WbWatermark))
                                {
                                    if (ThisAddIn.currentWorkbook.IsLoggedOn == false)
                                    {
                                        ThisAddIn.currentWorkbook.LoggedOnUsername = username;
                                        ThisAddIn.currentWorkbook.IsLoggedOn = true;
                                        // The changed currentWorkbook is written back under its
                                        // full name, so WbDict, which btnConfig_Click scans, shows
                                        // the new state.
                                        ThisAddIn.WbDict[ThisAddIn.currentWorkbook.WbFullName] = ThisAddIn.currentWorkbook;
                                    }

                                    HelpClass.DisableExcelAutoupdate(excelInstance);
                                    LoginRoutine();
                                    HelpClass.EnableExcelAutoupdate(excelInstance);
                                }
                                else
                                {
                                    // A refused user sees the ADlogin form with the display name
                                    // and full account name, and the workbook stays logged off.
                                    login.StatusLabelText = usedLanguageTranslation.RibbonText6 + " '" +
                                                            ADuserName + "' (" + usernameWithDomain + ").";
                                    login.ShowDialog();
                                }
                            }
                            catch (Exception ex)
                            {
                                Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                                HelpClass.EnableExcelAutoupdate(excelInstance);
                                EventLogs.WriteEvent("Could not perform AD Trusted Domain login : " + ex.Message,
                                    "Error");
                                MessageBox.Show("AD Login code error:" + "\r\n" + "\r\n" +
                                                ex.Message + "\r\n" + "\r\n" + "Inner Exception is:" + "\r\n" + "\r\n" +
                                                ex.InnerException);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The outer catch sorts the failure by substrings of the exception message
                    // into four help texts, and the first match wins. For example, a message
                    // containing "Could not open database" shows the database dialog. Any message
                    // with no match gets the generic text with the details.
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                    EventLogs.WriteEvent("Could not Login : " + ex.Message, "Error");
                    // The single | operator evaluates every Contains call, but the outcome is the
                    // same as with ||.
                    if (ex.Message.ToString().Contains("Login failed. The login is from an untrusted domain") |
                        ex.Message.ToString().Contains("A network-related or instance-specific error") |
                        ex.Message.ToString().Contains("No DNS entries exist for host"))
                    {
                        MessageBox.Show(
                            "Make sure You have a working Internet connection. Alternatively, the server could be incorrect or, if using AD authentication, You may be trying to access it from an untrusted domain. Please go to 'Config' and check your settings",
                            "Unable to connect to server", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (ex.Message.ToString().Contains("Login failed for user") |
                             ex.Message.ToString().Contains("Could not open database"))
                    {
                        MessageBox.Show(
                            "The database could be incorrect or Your database credentials may be invalid. Please go to 'Config' and check your settings. If you are using AD authentication make sure Your user has been granted access to the database",
                            "Unable to connect to database", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (ex.Message.ToString().Contains("A connection attempt failed because the connected party"))
                    {
                        MessageBox.Show(
                            "The webservice may have stopped or is running on a port which is blocked by the server. Please contact Your system administrator and check the webservice status and firewall settings on the server",
                            "Unable to connect to webservice", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (ex.Message.ToString().Contains("The socket connection was aborted") |
                             ex.Message.ToString().Contains("The server rejected the upgrade request"))
                    {
                        MessageBox.Show(
                            "You may have entered an incorrect port or the port could be blocked by Your firewall. Please go to 'Config'. Alternatively, check Your firewall settings",
                            "Unable to connect to port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(
                            "Unable to connect. Please provide the below details to Your technical support for further assistance: " + "\r\n" +
                            ex.Message + "\r\n" + "Inner exception: " + "\r\n" +
                            ex.InnerException);
                    }
                }
            }
            else
            {
                // ThisAddIn.LogoutYes is read after the Logout form closes, so the form is what
                // sets it.
                var logout = new Logout();
                logout.ShowDialog();
                if (ThisAddIn.LogoutYes && logout.Visible == false)
                {
                    // Combo items and the stored segment, major and minor data are cleared before
                    // the workbook is cleared.
                    ClearDropdowns();
                    ClearSegments();
                    ClearMajors();
                    ClearMinors();

                    // The finally block turns auto-update back on even if ClearWorkbook(false)
                    // throws. In that case the logged-on state below is not reset.
                    HelpClass.DisableExcelAutoupdate(excelInstance);
                    try
                    {
                        ClearWorkbook(false);
                    }
                    finally
                    {
                        HelpClass.EnableExcelAutoupdate(excelInstance);
                    }

                    // The state is reset first and then copied into WbDict, so the dictionary
                    // shows this workbook as logged off.
                    ThisAddIn.currentWorkbook.IsLoggedOn = false;
                    ThisAddIn.currentWorkbook.LoggedOnUsername = "";
                    ThisAddIn.WbDict[ThisAddIn.currentWorkbook.WbFullName] = ThisAddIn.currentWorkbook;

                    // Puts the ribbon back into its logged-off state. Of the controls listed here,
                    // only Config stays enabled.
                    btnLogin.Image = Resources.log_in;
                    btnConnCheck.Image = Resources.Db_ERROR;
                    btnLogin.Label = usedLanguageTranslation.Login.ToString();
                    cbSegments.Enabled = false;
                    cbMajorVersions.Enabled = false;
                    cbMinorVersions.Enabled = false;
                    btnGetData.Enabled = false;
                    btnProperties.Enabled = false;
                    btnRefresh.Enabled = false;
                    btnSave.Enabled = false;
                    btnClearWb.Enabled = false;
                    btnAboutTemplate.Enabled = false;
                    btnConfig.Enabled = true;
                }
            }

            // The single cursor reset for paths that did not throw earlier.
            Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
        }

        /// <summary>
        /// Removes only the items of the three combos. selectionProperties is left unchanged.
        /// </summary>
        public void ClearDropdowns()
        {
            cbSegments.Items.Clear();
            cbMajorVersions.Items.Clear();
            cbMinorVersions.Items.Clear();
        }

        /// <summary>
        /// Reloads the three lists while keeping the current selection ids, but only when the
        /// server answers and the workbook is logged on.
        /// </summary>
        private void btnRefresh_Click(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                if (ThisAddIn.currentWorkbook.IsLoggedOn)
                {
                    try
                    {
                        Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;
                        ClearDropdowns();
                        // Also requires a non-empty username, on top of the IsLoggedOn check
                        // above.
                        if (ThisAddIn.currentWorkbook.LoggedOnUsername != "" && ThisAddIn.currentWorkbook.IsLoggedOn)
                        {
                            // The current segment, major and minor ids are passed in that order,
                            // and currentSelectionProperties then reads back what ended up
                            // selected.
                            RefreshSegments(selectionProperties.SegmentId);
                            RefreshMajors(selectionProperties.MajorVersionId);
                            RefreshMinors(selectionProperties.MinorVersionId);
                            currentSelectionProperties();
                        }

                        Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                    }
                    catch
                    {
                        Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                    }
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnProperties_Click(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                // Requires at least one loaded segment and a logged-on workbook. Otherwise the
                // click does nothing.
                if (cbSegments.Items.Count > 0 & ThisAddIn.currentWorkbook.IsLoggedOn)
                {
                    try
                    {
                        Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;
                        if (ThisAddIn.currentWorkbook.IsLoggedOn)
                        {
                            // selectionProperties is filled before the form opens, so the form
                            // sees the current selection.
                            currentSelectionProperties();
                            var frm = new SelectionProperties();
                            frm.ShowDialog();
                        }

                        Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                    }
                    catch
                    {
                        Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                    }
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnGetData_Click(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                // A minor must be loaded and its selected label must be non-empty before data is
                // fetched.
                if (cbMinorVersions.Items.Count > 0 && cbMinorVersions.SelectedItem.Label != "" &&
                    ThisAddIn.currentWorkbook.IsLoggedOn)
                {
                    var excelInstance = Globals.ThisAddIn.Application;
                    var selectedRange = excelInstance.Selection as Range;
                    HelpClass.ExitExcelEditMode(excelInstance, selectedRange);
                    HelpClass.COMObjectCleanup(selectedRange);

                    HelpClass.DisableExcelAutoupdate(excelInstance);
                    try
                    {
                        // The workbook is cleared with true and then filled from the selected
                        // minor, with auto-update re-enabled in finally even on failure.
                        ClearWorkbook(true);
                        GetData(selectionProperties.MinorVersionId, false);
                    }
                    finally
                    {
                        HelpClass.EnableExcelAutoupdate(excelInstance);
                    }

                    // Records which minor was last loaded. The SelectionChanged handlers compare
                    // against it to decide whether Save is allowed.
                    ThisAddIn.currentWorkbook.LastGotMinorId = selectionProperties.MinorVersionId;
                    ThisAddIn.WbDict[ThisAddIn.currentWorkbook.WbFullName] = ThisAddIn.currentWorkbook;

                    // A submitted minor can be viewed but not saved, so a message is shown and
                    // Save is disabled.
                    if (DatabaseOperations.DBController.MinorIsSubmitted(selectionProperties.MinorVersionId))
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
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A segment change reloads majors and minors with -1 instead of a current id. Save is then
        /// enabled only if the resulting minor is the one last loaded and is not submitted. For
        /// example, if minor 42 was loaded and the cascade now lands on 57, Save is off; landing
        /// back on an unsubmitted 42 turns it on.
        /// </summary>
        private void cbSegments_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                try
                {
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;
                    RefreshMajors(-1);
                    RefreshMinors(-1);
                    currentSelectionProperties();

                    if (selectionProperties.MinorVersionId != ThisAddIn.currentWorkbook.LastGotMinorId)
                    {
                        btnSave.Enabled = false;
                    }
                    else
                    {
                        if (DatabaseOperations.DBController.MinorIsSubmitted(selectionProperties.MinorVersionId))
                        {
                            btnSave.Enabled = false;
                        }
                        else
                        {
                            btnSave.Enabled = true;
                        }
                    }

                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                }
                catch
                {
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The same rule as for segments, but only the minors are reloaded.
        /// </summary>
        private void cbMajorVersions_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                try
                {
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;
                    RefreshMinors(-1);
                    currentSelectionProperties();

                    if (selectionProperties.MinorVersionId != ThisAddIn.currentWorkbook.LastGotMinorId)
                    {
                        btnSave.Enabled = false;
                    }
                    else
                    {
                        if (DatabaseOperations.DBController.MinorIsSubmitted(selectionProperties.MinorVersionId))
                        {
                            btnSave.Enabled = false;
                        }
                        else
                        {
                            btnSave.Enabled = true;
                        }
                    }

                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                }
                catch
                {
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A minor change only re-reads the selection and applies the Save rule. There is no wait
        /// cursor or try/catch, so a DBController exception propagates from here.
        /// </summary>
        private void cbMinorVersions_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                currentSelectionProperties();

                if (selectionProperties.MinorVersionId != ThisAddIn.currentWorkbook.LastGotMinorId)
                {
                    btnSave.Enabled = false;
                }
                else
                {
                    if (DatabaseOperations.DBController.MinorIsSubmitted(selectionProperties.MinorVersionId))
                    {
                        btnSave.Enabled = false;
                    }
                    else
                    {
                        btnSave.Enabled = true;
                    }
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Applies the selected language, then stores its label under ExcelLanguage. Both steps are
        /// skipped when the connectivity check fails.
        /// </summary>
        private void cbLanguage_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                updateLanguage();
                Normevia.Registry.WriteKey("ExcelLanguage", cbLanguage.SelectedItem.Label.ToString());
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clears the workbook with false between exiting edit mode and the auto-update guard, with
        /// no log-on check.
        /// </summary>
        private void btnClearWb_Click(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                var excelInstance = Globals.ThisAddIn.Application;
                var selectedRange = excelInstance.Selection as Range;
                HelpClass.ExitExcelEditMode(excelInstance, selectedRange);
                HelpClass.COMObjectCleanup(selectedRange);
                HelpClass.DisableExcelAutoupdate(excelInstance);
                try
                {
                    ClearWorkbook(false);
                }
                finally
                {
                    HelpClass.EnableExcelAutoupdate(excelInstance);
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Save runs in this order: check the conditions, confirm if the minor is higher, ask for a
        /// comment, clear filters and sorting, then save the whole table.
        /// </summary>
        private void btnSave_Click(object sender, RibbonControlEventArgs e)
        {
            if (TestForInternetAndSQLserver(GetServer(databaseServer), GetPort(databaseServer)))
            {
                // Starts as true, so without a higher minor the save goes ahead without a
                // question.
                var saveData = true;
                if (cbMinorVersions.Items.Count > 0 && cbMinorVersions.SelectedItem.Label != "" &&
                    ThisAddIn.currentWorkbook.IsLoggedOn && cbSegments.Items.Count > 0)
                {
                    // A YesNo box returns only Yes or No, so the switch covers every result.
                    if (DatabaseOperations.DBController.MinorIsHigher(selectionProperties.MinorVersionId))
                    {
                        switch (MessageBox.Show(usedLanguageTranslation.HigherVersion,
                                    usedLanguageTranslation.Save, MessageBoxButtons.YesNo))
                        {
                            case DialogResult.Yes:
                                saveData = true;
                                break;
                            case DialogResult.No:
                                saveData = false;
                                break;
                        }
                    }

                    if (saveData)
                    {
                        var commentToAdd = ShowDialog(usedLanguageTranslation.RibbonText9,
                            usedLanguageTranslation.Comment);

                        // Only a cancelled prompt (null) stops the save. An empty comment "" still
                        // saves.
                        if (commentToAdd != null)
                        {
                            var excelInstance = Globals.ThisAddIn.Application;
                            var selectedRange = excelInstance.Selection as Range;
                            HelpClass.ExitExcelEditMode(excelInstance, selectedRange);
                            HelpClass.COMObjectCleanup(selectedRange);
                            HelpClass.DisableExcelAutoupdate(excelInstance);
                            try
                            {
                                // Filters and sorting are cleared before SaveDataEntireTable runs.
                                ClearExcelFiltersAndSorting();
                                SaveDataEntireTable(commentToAdd);
                            }
                            finally
                            {
                                HelpClass.EnableExcelAutoupdate(excelInstance);
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("Make sure You have a working Internet connection and that the server is running.",
                    "Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens Config only when no workbook in WbDict is logged on.
        /// </summary>
        private void btnConfig_Click(object sender, RibbonControlEventArgs e)
        {
            var countOfLoggedOnWb = 0;

            // Every entry is counted, not just the current workbook, so a single logged-on
            // workbook blocks Config for all.
            foreach (var item in ThisAddIn.WbDict)
            {
                if (item.Value.IsLoggedOn)
                {
                    countOfLoggedOnWb++;
                }
            }

            if (countOfLoggedOnWb > 0)
            {
                MessageBox.Show("Please logout of ALL Normevia Templates first.",
                    "Cannot change Config while there are logged-in workbooks", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            else
            {
                try
                {
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;
                    // The Config form runs modally. Any exception is swallowed, and only the
                    // cursor is reset.
                    var frm = new Config();
                    frm.ShowDialog();
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                }
                catch
                {
                    Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
                }
            }
        }

        private void btnAbout_Click(object sender, RibbonControlEventArgs e)
        {
            // Shows the About form modally.
            var frm = new About();
            frm.ShowDialog();
        }

        #endregion
    }
}
