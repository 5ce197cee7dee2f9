/*
 * Tests that drive the add-in's ribbon buttons end to end against the sample workbook, a local
 * database and the settings stored in the current user's registry. Each test starts the host
 * through the shared harness, with or without a login, and then clicks ribbon buttons. The
 * harness's Answering runs an action and hands each form that opens to the given handlers, and its
 * result holds the texts those forms showed. The tests then check ribbon state, sheet cells,
 * registry values and rows queried from the database. Tests that break the database do it near
 * their end, after the main checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Windows.Forms;
using Xunit;
using static Normevia.Tests.Harness;

namespace Normevia.Tests
{
    /// <summary>One test a job, through the ribbon as the host example joins it.</summary>
    public class JobTests
    {
        [Fact]
        public void Start_WritesDefaultsIntoAnEmptyRegistry_AndReadsStoredSettingsBack()
        {
            // Passing false lets the delete go through when the key is absent, so Start always
            // meets an empty settings key and must write its defaults.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\Normevia", false);
            ExcelHost.Program.Start(ExcelHost.Program.SampleWorkbook);

            Assert.Equal("SQL", Registry.ReadKey("ExcelConnectionType"));
            Assert.Equal("1", Registry.ReadKey("GetDataAfterLogin"));
            Assert.Equal("ADTrustedDomain", Registry.ReadKey("AuthenticationType"));
            Assert.Equal("SQL", NormeviaRibbon.connectionType);
            Assert.True(Ribbon.btnLogin.Enabled);
            // The watermark and template version come from the sample workbook, not from the
            // registry.
            Assert.Equal("NRM-PLAN-2026", ThisAddIn.currentWorkbook.WbWatermark);
            Assert.Equal("3.1.0", ThisAddIn.currentWorkbook.WbTemplateVersion);

            // The second Start reads the stored webservice settings back into the ribbon's static
            // fields, so settings are read again on every start.
            WebserviceSettings("ADCrossDomain");
            Registry.WriteKey("UseLogFile", "1");
            ExcelHost.Program.Start(ExcelHost.Program.SampleWorkbook);

            Assert.Equal("Webservice", NormeviaRibbon.connectionType);
            Assert.Equal("ADCrossDomain", NormeviaRibbon.authenticationType);
            Assert.True(NormeviaRibbon.useADlogin);
            Assert.True(NormeviaRibbon.useLogFile);
        }

        [Fact]
        public void Settings_RoundTripEncryptedThroughTheRegistry()
        {
            // WriteKey stores the value encrypted and ReadKey decrypts it; the raw stored text
            // read below must differ from the plain value.
            Registry.WriteKey("ExcelDBPWD", "s3cret");

            Assert.Equal("s3cret", Registry.ReadKey("ExcelDBPWD"));
            Assert.NotEqual("s3cret", Registry.ReadUnencryptedKey("ExcelDBPWD"));
            // A setting that was never written reads as an empty string, not null.
            Assert.Equal("", Registry.ReadKey("NoSuchSetting"));
        }

        [Fact]
        public void LoginWithUserAndPassword_RefusesAWrongPassword_ThenLogsOnAndGetsData()
        {
            Start();
            string refusal = null;
            // The handler answers only the Login form and returns false for any other form. It
            // tries the wrong password first and then the right one in the same open form.
            Answering(() => Ribbon.btnLogin.PerformClick(), form =>
            {
                if (!(form is Login))
                    return false;
                Find<TextBox>(form, "tbUsername").Text = "demo";
                Find<TextBox>(form, "tbPassword").Text = "wrong";
                Find<Button>(form, "btnOK").PerformClick();
                // The refusal is read from the form's info label while the form is still open
                // after the failed OK.
                refusal = Find<Label>(form, "lblInfo").Text;
                Assert.False(ThisAddIn.currentWorkbook.IsLoggedOn);
                Find<TextBox>(form, "tbPassword").Text = "normevia";
                Find<Button>(form, "btnOK").PerformClick();
                return true;
            });

            Assert.Equal("The password is not correct.", refusal);
            Assert.Equal("demo", ThisAddIn.currentWorkbook.LoggedOnUsername);
            // Data is fetched right after login because the default GetDataAfterLogin is "1";
            // majors are listed with the highest number first.
            Assert.Equal(new[] { "North", "South" }, Ribbon.cbSegments.Items.Select(i => i.Label));
            Assert.Equal(new[] { "2 - Forecast", "1 - Budget" }, Ribbon.cbMajorVersions.Items.Select(i => i.Label));
            Assert.Equal("1 - 03.11.2026 08:00 by Demo User", Ribbon.cbMinorVersions.SelectedItem.Label);
            Assert.Equal("Logout", Ribbon.btnLogin.Label);
            // Configuration is locked while a user is logged on.
            Assert.False(Ribbon.btnConfig.Enabled);
            Assert.Equal("Bikes", Cell("Sales", "A2"));
            // A successful login adds one row to LoginHistory, so dropping that table below makes
            // the login routine fail.
            Assert.Equal("1", Sql("SELECT COUNT(*) FROM LoginHistory;"));

            // The login routine fails on the database: the error is shown and Excel updates again.
            Start();
            Sql("DROP TABLE LoginHistory;");
            Answering(() => Ribbon.btnLogin.PerformClick(), LoginWith("demo", "normevia"), MessageBox("User&Pass Login code error"));
            // Even after the failure, screen updating is switched back on.
            Assert.True(Globals.ThisAddIn.Application.ScreenUpdating);
        }

        [Fact]
        public void LoginWithAD_LogsOnTheWindowsUser_OrSaysThatTheUserHasNoAccess()
        {
            string windowsName = WindowsIdentity.GetCurrent().Name;
            // Keeps the part after the backslash, so "DOMAIN\name" gives "name"; with no
            // backslash, IndexOf gives -1 and the whole name is kept.
            string user = windowsName.Substring(windowsName.IndexOf(@"\") + 1);
            Start("ADTrustedDomain");
            // No user row matches the Windows login, so the AD login must refuse.
            Sql("UPDATE Users SET UserADLogin = 'somebody else';");
            var seen = Answering(() => Ribbon.btnLogin.PerformClick(), Click<ADlogin>("btnOK"));
            // The refusal names both the short user name and the full Windows identity.
            Assert.Contains("There is no Normevia access for the user '" + Environment.UserName + "' (" + windowsName + ").", seen[0]);
            Assert.False(ThisAddIn.currentWorkbook.IsLoggedOn);

            Start("ADTrustedDomain");
            // The sqlite shell binds the account name to @user before the UPDATE uses it.
            Sql(".parameter set @user '" + user + "'\nUPDATE Users SET UserADLogin = @user;");
            // With a matching user row, the click logs on without any dialog being answered.
            Ribbon.btnLogin.PerformClick();
            Assert.True(ThisAddIn.currentWorkbook.IsLoggedOn);
            Assert.Equal(user, ThisAddIn.currentWorkbook.LoggedOnUsername);
            Assert.Equal(2, Ribbon.cbSegments.Items.Count);

            // Two Get calls in a row, each of which opens its own connection to the service.
            Ribbon.btnGetData.PerformClick();
            Ribbon.btnGetData.PerformClick();
            Assert.Equal("Bikes", Cell("Sales", "A2"));
            // Every call closed the net.tcp connection it opened.
            Assert.DoesNotContain(File.ReadAllLines("/proc/net/tcp").Concat(File.ReadAllLines("/proc/net/tcp6"))
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)),
                fields => fields[2].EndsWith(":" + TcpPort.ToString("X4")) && fields[3] == "01");

            // The login routine fails on the database: the error is shown and Excel updates again.
            Start("ADTrustedDomain");
            // The user row matches, so login reaches the login routine and fails there on the
            // dropped table.
            Sql(".parameter set @user '" + user + "'\nUPDATE Users SET UserADLogin = @user;\nDROP TABLE LoginHistory;");
            Answering(() => Ribbon.btnLogin.PerformClick(), MessageBox("AD Login code error"));
            Assert.True(Globals.ThisAddIn.Application.ScreenUpdating);
        }

        [Fact]
        public void Logout_Declined_ChangesNothing_Confirmed_ClearsTheSheetsAndLogsOff()
        {
            Start();
            Login();

            // Declining the logout keeps the session and the fetched sheet data.
            Answering(() => Ribbon.btnLogin.PerformClick(), Click<Logout>("btnNo"));
            Assert.True(ThisAddIn.currentWorkbook.IsLoggedOn);
            Assert.Equal("Bikes", Cell("Sales", "A2"));

            // Confirming clears both sheets, resets the ribbon to its logged-off state and enables
            // configuration again.
            Answering(() => Ribbon.btnLogin.PerformClick(), Click<Logout>("btnYes"));
            Assert.False(ThisAddIn.currentWorkbook.IsLoggedOn);
            Assert.Equal("", ThisAddIn.currentWorkbook.LoggedOnUsername);
            Assert.Null(Cell("Sales", "A2"));
            Assert.Null(Cell("Assumptions", "B2"));
            Assert.Equal("Login", Ribbon.btnLogin.Label);
            Assert.True(Ribbon.btnConfig.Enabled);
            Assert.False(Ribbon.cbSegments.Enabled);
            Assert.False(Ribbon.btnGetData.Enabled);
            Assert.False(Ribbon.btnSave.Enabled);
        }

        [Fact]
        public void Selection_Cascades_AndSaveIsEnabledOnlyForTheMinorLastGotAndNotSubmitted()
        {
            Start();
            Login();
            Assert.True(Ribbon.btnSave.Enabled);

            // Choosing a segment reloads the majors and minors below it. The South minor is not
            // the one last fetched, so Save turns off.
            Pick(Ribbon.cbSegments, "South");
            Assert.Equal(new[] { "1 - Budget" }, Ribbon.cbMajorVersions.Items.Select(i => i.Label));
            Assert.Equal("1 - 02.10.2026 10:00 by Demo User", Ribbon.cbMinorVersions.SelectedItem.Label);
            Assert.False(Ribbon.btnSave.Enabled);

            Pick(Ribbon.cbSegments, "North");
            // Back on North, minor 3 is selected again, which is the one fetched at login, so Save
            // turns on.
            Assert.Equal(3, Ribbon.selectionProperties.MinorVersionId);
            Assert.True(Ribbon.btnSave.Enabled);

            Pick(Ribbon.cbMajorVersions, "1 - Budget");
            // Minor tags are listed with the highest number first.
            Assert.Equal(new[] { "2", "1" }, Ribbon.cbMinorVersions.Items.Select(i => (string)i.Tag));
            Assert.False(Ribbon.btnSave.Enabled);

            // Marks minor 1 as the last one fetched, so only its submitted state can be what keeps
            // Save off.
            ThisAddIn.currentWorkbook.LastGotMinorId = 1;
            Pick(Ribbon.cbMinorVersions, "1 -");
            Assert.False(Ribbon.btnSave.Enabled);
        }

        [Fact]
        public void Get_FillsTheTableAndNamedRangeWithTheSelectedMinor_AndAnotherMinorReplacesThem()
        {
            Start();
            Login();
            Pick(Ribbon.cbMajorVersions, "1 - Budget");

            // Get fills the Sales table and the Assumptions range from the selected minor. The
            // formula column keeps its structured formula on every row.
            Ribbon.btnGetData.PerformClick();
            Assert.Equal(3, TableRows("Sales"));
            Assert.Equal(new object[] { "Bikes", "North", 120.0, 250.0, "=[@Quantity]*[@Price]" }, Enumerable.Range(1, 5).Select(c => Workbook.Worksheets["Sales"].Cells[2, c].Value2));
            Assert.Equal("Locks", Cell("Sales", "A4"));
            Assert.Equal("=[@Quantity]*[@Price]", Cell("Sales", "E4"));
            Assert.Equal("Discount", Cell("Assumptions", "B4"));
            Assert.True(Workbook.Worksheets["Assumptions"].ProtectContents);
            // The fetched minor is now the last one got and is not submitted, so Save is enabled.
            Assert.True(Ribbon.btnSave.Enabled);

            Pick(Ribbon.cbMinorVersions, "1 -");
            // Minor 1 is submitted, so Get shows a message about that and still loads its data.
            Answering(() => Ribbon.btnGetData.PerformClick(), MessageBox("submitted"));
            // The older minor has two rows, so the third table row and the extra range rows are
            // cleared, not left behind.
            Assert.Equal(2, TableRows("Sales"));
            Assert.Equal(100.0, Cell("Sales", "C2"));
            Assert.Null(Cell("Sales", "A4"));
            Assert.Null(Cell("Assumptions", "B4"));
            Assert.Equal(0.03, Cell("Assumptions", "C2"));
            Assert.False(Ribbon.btnSave.Enabled);

            // A database error on the way: the progress form closes and Excel updates again.
            Sql("DROP TABLE Assumptions;");
            // The service fault escapes the click, yet the progress form is closed and screen
            // updating is switched back on.
            Assert.ThrowsAny<System.ServiceModel.FaultException>(() => Ribbon.btnGetData.PerformClick());
            Assert.Empty(Application.OpenForms.OfType<Progress>());
            Assert.True(Globals.ThisAddIn.Application.ScreenUpdating);
        }

        [Fact]
        public void Save_RecordsANewMinorWithTheSheetsRows_BasedOnTheSelectedOne()
        {
            Start();
            Login();
            // The edited quantity must reach the saved minor.
            Workbook.Worksheets["Sales"].Range["C2"].Value2 = 111;
            // Answers whichever form holds a tbComment box by filling it and pressing its accept
            // button; any other form is left to the harness.
            Func<Form, bool> comment = form =>
            {
                var box = form.Controls.Find("tbComment", true).SingleOrDefault();
                if (box == null)
                    return false;
                box.Text = "More bikes";
                form.AcceptButton.PerformClick();
                return true;
            };

            Answering(() => Ribbon.btnSave.PerformClick(), comment);

            // Five minors exist beforehand, so the new one gets id 6. It is based on minor 3 and
            // is number 2 within its major.
            Assert.Equal("6", Sql("SELECT MinorId FROM VersionMinor WHERE Comment = 'More bikes' AND BasedOnMinorId = 3 AND MinorVersionNumber = 2 AND PublishedByUserId = 1;"));
            Assert.Equal("111.0", Sql("SELECT Quantity FROM Sales WHERE MinorId = 6;"));
            // Assumption rows are copied into the new minor along with the Sales rows.
            Assert.Equal("0.04", Sql("SELECT Year1 FROM Assumptions WHERE MinorId = 6 AND Driver = 'Growth';"));
            // After the save, the new minor is selected and counts as last fetched, so Save stays
            // enabled.
            Assert.Equal("6", Ribbon.cbMinorVersions.SelectedItem.Tag);
            Assert.Equal(6, ThisAddIn.currentWorkbook.LastGotMinorId);
            Assert.Equal(111.0, Cell("Sales", "C2"));
            Assert.True(Ribbon.btnSave.Enabled);

            // The version cannot be recorded: the progress form closes and Excel updates again.
            Sql("CREATE TRIGGER Refuse BEFORE INSERT ON VersionMinor BEGIN SELECT RAISE(FAIL, 'refused'); END;");
            Assert.ThrowsAny<System.ServiceModel.FaultException>(() => Answering(() => Ribbon.btnSave.PerformClick(), comment));
            Assert.Empty(Application.OpenForms.OfType<Progress>());
            Assert.True(Globals.ThisAddIn.Application.ScreenUpdating);
        }

        [Fact]
        public void ClearWorkbook_KeepsOneEmptyTableRowAndEmptiesTheNamedRange_OnlyWhenLoggedOn()
        {
            Start();
            // Before login, clearing is refused with a message instead of touching the sheets.
            var seen = Answering(() => Ribbon.btnClearWb.PerformClick(), MessageBox("Login needed"));
            Assert.Contains("You need to log in before you can use this function.", seen[0]);

            Login();
            Pick(Ribbon.cbMajorVersions, "1 - Budget");
            Ribbon.btnGetData.PerformClick();
            Ribbon.btnClearWb.PerformClick();

            // Clearing leaves one empty table row that keeps the formula column, and empties the
            // whole named range.
            Assert.Equal(1, TableRows("Sales"));
            Assert.Null(Cell("Sales", "A2"));
            Assert.Null(Cell("Sales", "A3"));
            Assert.Equal("=[@Quantity]*[@Price]", Cell("Sales", "E2"));
            Assert.Null(Cell("Assumptions", "B2"));
            Assert.Null(Cell("Assumptions", "D4"));
            // With the sheets emptied, Save is disabled.
            Assert.False(Ribbon.btnSave.Enabled);
        }

        [Fact]
        public void Refresh_ReloadsTheDropDownsKeepingTheSelection()
        {
            Start();
            // Adds minor 3 of the first major, which becomes minor id 6.
            Sql("INSERT INTO VersionMinor (ModelId, MajorId, MinorVersionNumber, PublishDate, PublishedByUserId, SegmentId, Comment) VALUES (1, 1, 3, '2026-12-01 10:00:00', 1, 1, 'By a colleague');");
            Login();
            Pick(Ribbon.cbMajorVersions, "1 - Budget");
            Pick(Ribbon.cbMinorVersions, "2 -");

            // Refresh reloads all three lists and reselects segment, major and minor.
            Ribbon.btnRefresh.PerformClick();

            Assert.Equal("North", Ribbon.cbSegments.SelectedItem.Label);
            Assert.Equal("1 - Budget", Ribbon.cbMajorVersions.SelectedItem.Label);
            // The added minor is listed first because minors are listed with the highest number
            // first.
            Assert.Equal(new[] { "6", "2", "1" }, Ribbon.cbMinorVersions.Items.Select(i => (string)i.Tag));
            Assert.Equal("2", Ribbon.cbMinorVersions.SelectedItem.Tag);
        }

        [Fact]
        public void Properties_ShowTheSelectedVersion()
        {
            Start();
            Login();
            Pick(Ribbon.cbMajorVersions, "1 - Budget");

            // The properties dialog's text is captured as it is dismissed.
            var seen = Answering(() => Ribbon.btnProperties.PerformClick(), Click<SelectionProperties>());

            Assert.Contains("Revised budget", seen[0]);
            Assert.Contains("Demo User", seen[0]);
            // The based-on line gives the minor number, its publish time and its publisher.
            Assert.Contains("1 (01.10.2026 09:30:00, Demo User)", seen[0]);
            Assert.Contains("15.10.2026 14:05", seen[0]);
        }

        [Fact]
        public void Language_PutsItsTextsOnTheRibbon_AndTheNextLoginPreselectsIt()
        {
            Start();
            Login();
            Assert.Equal(new[] { "English", "Deutsch" }, Ribbon.cbLanguage.Items.Select(i => i.Label));

            // Choosing a language relabels the ribbon at once and stores the choice in the
            // registry.
            Pick(Ribbon.cbLanguage, "Deutsch");
            Assert.Equal("Laden", Ribbon.btnGetData.Label);
            Assert.Equal("Abmelden", Ribbon.btnLogin.Label);
            Assert.Equal("Deutsch", Registry.ReadKey("ExcelLanguage"));

            // Log out and back in; the stored language is preselected and applied again.
            Answering(() => Ribbon.btnLogin.PerformClick(), Click<Logout>("btnYes"));
            Answering(() => Ribbon.btnLogin.PerformClick(), LoginWith("demo", "normevia"));
            Assert.Equal("Deutsch", Ribbon.cbLanguage.SelectedItem.Label);
            Assert.Equal("Speichern", Ribbon.btnSave.Label);
        }

        [Fact]
        public void Config_ShowsAndSavesTheSettings_WhichTakeEffectWithoutARestart()
        {
            // Starts with cross-domain AD settings, which the Config form must show.
            Start("ADCrossDomain");
            string shown = null, tested = null;
            Answering(() => Ribbon.btnConfig.PerformClick(), form =>
            {
                // The shown check makes the handler answer the Config form once only.
                if (!(form is Config) || shown != null)
                    return false;
                shown = Find<ComboBox>(form, "cbAuthentication").Text + "|" + Find<ComboBox>(form, "cbConnectionType").Text + "|" + Find<TextBox>(form, "tbDBServer").Text;
                // Port 1 refuses, so the Test button must report a failed connection in a message
                // box.
                Find<TextBox>(form, "tbDBServer").Text = "127.0.0.1,1";
                tested = Answering(() => Find<Button>(form, "btnTest").PerformClick(), MessageBox("Error"))[0];
                Find<TextBox>(form, "tbDBServer").Text = "127.0.0.1,8734";
                Find<ComboBox>(form, "cbAuthentication").Text = "User & Password";
                Find<CheckBox>(form, "ckbGetDataAfterSave").Checked = false;
                // Saving writes the registry and updates the ribbon's static settings, so the
                // following login uses user and password without a restart.
                Find<Button>(form, "btnSave").PerformClick();
                return true;
            });

            // The combo boxes show display texts, not the stored key values.
            Assert.Equal("AD (Cross-domain/VPN)|Webservice|localhost,8734", shown);
            Assert.Contains("Could not connect to database", tested);
            Assert.Equal("127.0.0.1,8734", Registry.ReadKey("ExcelDBServer"));
            Assert.Equal("127.0.0.1,8734", NormeviaRibbon.databaseServer);
            Assert.Equal("0", Registry.ReadKey("GetDataAfterSave"));
            Assert.False(NormeviaRibbon.getDataAfterSave);
            Assert.Equal("UserAndPass", Registry.ReadKey("AuthenticationType"));
            Login();
            Assert.Equal("demo", ThisAddIn.currentWorkbook.LoggedOnUsername);
        }

        [Fact]
        public void About_ShowsTheVersion_AndAboutTemplateTellsOfTheModelsLatestTemplate()
        {
            Start();
            // The About dialog text holds the ribbon's version.
            Assert.Contains("Version 1.1.1", Answering(() => Ribbon.btnAboutRibbon.PerformClick(), Click<About>())[0]);
            Login();

            Assert.Contains("This workbook is the latest template.", Answering(() => Ribbon.btnAboutTemplate.PerformClick(), Click<TemplateInformation>())[0]);
            // An older template version makes the template info offer the newer one together with
            // its version and date.
            ThisAddIn.currentWorkbook.WbTemplateVersion = "3.0.0";
            var newer = Answering(() => Ribbon.btnAboutTemplate.PerformClick(), Click<TemplateInformation>())[0];
            Assert.Contains("A newer template is available.", newer);
            Assert.Contains("3.1.0", newer);
            Assert.Contains("02.11.2026", newer);
            ThisAddIn.currentWorkbook.WbWatermark = "NRM-FCST-2026";
            // A known watermark without template information gives a model-specific message, and
            // an empty watermark is rejected.
            Answering(() => Ribbon.btnAboutTemplate.PerformClick(), MessageBox("This feature is not enabled for that particular Model yet."));
            ThisAddIn.currentWorkbook.WbWatermark = "";
            Answering(() => Ribbon.btnAboutTemplate.PerformClick(), MessageBox("This is not a valid Normevia Template."));
        }

        [Fact]
        public void LogFile_AFailingCallAppendsALineToTheDaysFile()
        {
            // A fresh folder name for each run keeps old log files out of the check.
            string folder = Path.Combine(Path.GetTempPath(), "normevia-logs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            WebserviceSettings();
            Registry.WriteKey("UseLogFile", "1");
            Registry.WriteKey("LogFileLocation", folder);
            // Pointing the webservice at port 8799 makes the login call fail, which the log file
            // must record.
            Registry.WriteKey("ExcelPort", "8799");
            ExcelHost.Program.Start(ExcelHost.Program.SampleWorkbook);

            Answering(() => Ribbon.btnLogin.PerformClick(), MessageBox("Unable to connect"));

            // The log file is named by the current day as yyyyMMdd.
            string log = File.ReadAllText(Path.Combine(folder, "NormeviaRibbon_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.Contains("Could not Login : ", log);
            // The failing call's line ends with the error level.
            Assert.EndsWith(" - Error" + Environment.NewLine, log);
        }

        [Fact]
        public void LostConnection_GetSaveAndClearOnlySayConnectionLost()
        {
            Start();
            Login();
            Workbook.Worksheets["Sales"].Range["C2"].Value2 = 111;
            // The row count and the edited cell are captured so that failed calls can be shown to
            // change nothing.
            int rows = TableRows("Sales");
            // A database server that answers no connect: a listener whose one place in the queue is taken.
            using (var listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            using (var queued = new TcpClient())
            {
                // Port 0 lets the system choose a free port.
                listener.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                // A backlog of 0 leaves room for one pending connect, and the queued client below
                // fills it, so later connects are never accepted.
                listener.Listen(0);
                var endPoint = (IPEndPoint)listener.LocalEndPoint;
                queued.Connect(endPoint);
                // The database server field is set directly, so no settings need to be saved.
                NormeviaRibbon.databaseServer = "127.0.0.1," + endPoint.Port;

                // Get, Save and Clear each report only the lost connection.
                foreach (var button in new[] { Ribbon.btnGetData, Ribbon.btnSave, Ribbon.btnClearWb })
                    Answering(() => button.PerformClick(), MessageBox("Connection Lost"));
            }
            // A stopped database server: its port refuses the connect.
            var stopped = new TcpListener(IPAddress.Loopback, 0);
            // Starting and stopping the listener yields a free port on which nothing listens any
            // more.
            stopped.Start();
            NormeviaRibbon.databaseServer = "127.0.0.1," + ((IPEndPoint)stopped.LocalEndpoint).Port;
            stopped.Stop();
            Answering(() => Ribbon.btnGetData.PerformClick(), MessageBox("Connection Lost"));

            // None of the failed calls touched the sheets, the database, the Save state or the
            // login.
            Assert.Equal(rows, TableRows("Sales"));
            Assert.Equal(111.0, Cell("Sales", "C2"));
            Assert.NotNull(Cell("Assumptions", "B2"));
            Assert.Equal("5", Sql("SELECT COUNT(*) FROM VersionMinor;"));
            Assert.True(Ribbon.btnSave.Enabled);
            Assert.True(ThisAddIn.currentWorkbook.IsLoggedOn);
        }
    }
}
