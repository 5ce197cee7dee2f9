/*
 * Shows a settings dialog that loads connection, authentication, data-refresh and log-file
 * settings from NormeviaRibbon's static fields into the controls. It keeps which controls are
 * enabled in step with the chosen connection type and authentication, and on Save writes each
 * value to the registry and back into NormeviaRibbon. The webservice protocol list is rebuilt by
 * RefreshCbWebserviceProtocol, which remembers the last requested protocol in staticProtocol so
 * the connection-type handler can restore it. The selection-change handlers fire during
 * Config_Load itself when it sets the combo boxes, so Load applies the stored protocol after them.
 * Test checks the database with the values currently typed, without saving them.
 */
using System;
using System.Windows.Forms;
using Normevia.DatabaseOperations;
using Normevia.Extensions;

namespace Normevia
{
    public partial class Config : Form
    {
        /// <summary>
        /// Static, so it is shared by every Config instance and kept between openings of the
        /// dialog. It holds the protocol last passed to RefreshCbWebserviceProtocol, which is not
        /// necessarily the one the user later picks or saves.
        /// </summary>
        public static string staticProtocol = "";

        public Config()
        {
            InitializeComponent();
        }

        private void RefreshCbWebserviceProtocol(string protocol)
        {
            staticProtocol = protocol;
            cbWebserviceProtocol.Items.Clear();

            if (protocol != "")
            {
                // actual protocol is tcpip
                if (protocol == "net.tcp://")
                {
                    cbWebserviceProtocol.Items.Add("net.tcp://");
                    // The tcp list has one item, so setting Text to the same string selects it.
                    cbWebserviceProtocol.Text = protocol;
                }
                // actual protocol is http
                else if (protocol == "http://")
                {
                    cbWebserviceProtocol.Items.Add("http://");
                    cbWebserviceProtocol.Items.Add("https://");
                    cbWebserviceProtocol.SelectedIndex = 0;
                }
                // actual protocol is https
                else if (protocol == "https://")
                {
                    cbWebserviceProtocol.Items.Add("http://");
                    cbWebserviceProtocol.Items.Add("https://");
                    cbWebserviceProtocol.SelectedIndex = 1;
                }
                else
                {
                    // protocol is an undefined interface, will not happen
                    cbWebserviceProtocol.Items.Add("http://");
                    cbWebserviceProtocol.Items.Add("https://");
                    cbWebserviceProtocol.SelectedIndex = 0;
                }
            }
            // protocol is an undefined interface, will not happen
            else
            {
                cbWebserviceProtocol.Items.Add("http://");
                cbWebserviceProtocol.Items.Add("https://");
                cbWebserviceProtocol.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Order matters here. Setting cbConnectionType.SelectedIndex and cbAuthentication.Text
        /// raises their SelectedIndexChanged handlers, which rebuild the protocol list with default
        /// values. The stored protocol is therefore applied afterwards, and the enable states are
        /// set again at the end without touching the list.
        /// </summary>
        private void Config_Load(object sender, EventArgs e)
        {
            // Any connection type other than "SQL", including an empty one, selects index 0,
            // "Webservice".
            if (NormeviaRibbon.connectionType == "SQL")
            {
                cbConnectionType.SelectedIndex = 1;
            }
            else
            {
                cbConnectionType.SelectedIndex = 0;
            }
            tbDBServer.Text = NormeviaRibbon.databaseServer;
            tbDatabase.Text = NormeviaRibbon.databaseConnection;
            tbDBUser.Text = NormeviaRibbon.databaseUser;
            tbDBPWD.Text = NormeviaRibbon.databasePwd;
            tbServer.Text = NormeviaRibbon.webserviceAddress;
            tbPort.Text = NormeviaRibbon.webservicePort;
            // GetEnumMemberFromValue turns the stored authentication value into item text. Because
            // cbAuthentication is a DropDownList, assigning Text selects the item with that text.
            cbAuthentication.Text = NormeviaRibbon.authenticationType.GetEnumMemberFromValue<Models.AuthenticationType>();

            if (NormeviaRibbon.getDataAfterLogin)
            {
                ckbGetDataOnLogin.Checked = true;
            }
            else
            {
                ckbGetDataOnLogin.Checked = false;
            }
            if(NormeviaRibbon.getDataAfterSave)
            {
                ckbGetDataAfterSave.Checked = true;
            }
            else
            {
                ckbGetDataAfterSave.Checked = false;
            }

            if(NormeviaRibbon.useLogFile)
            {
                cbLogs.Checked = true;
                tbLogLocation.Enabled = true;
                btnLogFile.Enabled = true;
            }
            else
            {
                cbLogs.Checked = false;
                tbLogLocation.Enabled = false;
                btnLogFile.Enabled = false;
            }
            tbLogLocation.Text = NormeviaRibbon.logFileLocation;

            // Runs after the handlers above have fired, so the protocol read from settings
            // replaces whatever default they put in the list.
            RefreshCbWebserviceProtocol(NormeviaRibbon.webserviceProtocol);

            // Same enable rules as cbConnectionType_SelectedIndexChanged, minus the protocol
            // refresh, so the list just loaded is kept. Index 0 of cbAuthentication is the
            // trusted-domain AD item; both other items take the user logon branch.
            if (cbConnectionType.SelectedIndex == 0)
            {
                // ad integrated
                if (cbAuthentication.SelectedIndex == 0)
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = false;
                    tbDBPWD.Enabled = false;
                    tbServer.Enabled = true;
                    tbPort.Enabled = true;
                    cbWebserviceProtocol.Enabled = false;
                }
                // user logon
                else
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = true;
                    tbDBPWD.Enabled = true;
                    tbServer.Enabled = true;
                    tbPort.Enabled = true;
                    cbWebserviceProtocol.Enabled = true;

                }
            }
            else
            {
                // ad integrated
                if (cbAuthentication.SelectedIndex == 0)
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = false;
                    tbDBPWD.Enabled = false;
                    // Under SQL the webservice server, port and protocol are disabled whatever the
                    // authentication.
                    tbServer.Enabled = false;
                    tbPort.Enabled = false;
                    cbWebserviceProtocol.Enabled = false;
                }
                // user logon
                else
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = true;
                    tbDBPWD.Enabled = true;
                    tbServer.Enabled = false;
                    tbPort.Enabled = false;
                    cbWebserviceProtocol.Enabled = false;

                }
            }
        }

        /// <summary>
        /// Each setting is written to the registry and then applied to NormeviaRibbon, one at a time.
        /// If a write throws, the earlier settings stay saved and applied, the later ones do not,
        /// and the dialog stays open. Close is reached only when every write succeeds.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Values are saved whether or not their controls are enabled, so fields greyed out
                // for the current connection type still overwrite their stored values.
                Registry.WriteKey("ExcelConnectionType", cbConnectionType.Text);
                NormeviaRibbon.connectionType = cbConnectionType.Text;

                Registry.WriteKey("ExcelDBServer", tbDBServer.Text);
                NormeviaRibbon.databaseServer = tbDBServer.Text;

                Registry.WriteKey("ExcelDatabase", tbDatabase.Text);
                NormeviaRibbon.databaseConnection = tbDatabase.Text;

                Registry.WriteKey("ExcelDBUser", tbDBUser.Text);
                NormeviaRibbon.databaseUser = tbDBUser.Text;

                Registry.WriteKey("ExcelDBPWD", tbDBPWD.Text);
                NormeviaRibbon.databasePwd = tbDBPWD.Text;


                Registry.WriteKey("ExcelServer", tbServer.Text);
                NormeviaRibbon.webserviceAddress = tbServer.Text;

                // Converts the selected item text back to the enum value's name, the same
                // conversion btnTest_Click uses.
                string value = cbAuthentication.Text.GetValueFromEnumMember<Models.AuthenticationType>().ToString();
                Registry.WriteKey("AuthenticationType", value);
                NormeviaRibbon.authenticationType = value;
                // Both AD items count as AD login; only the value "UserAndPass" turns it off.
                NormeviaRibbon.useADlogin = value != "UserAndPass";

                Registry.WriteKey("ExcelPort", tbPort.Text);
                NormeviaRibbon.webservicePort = tbPort.Text;

                Registry.WriteKey("WebserviceProtocol", cbWebserviceProtocol.Text);
                NormeviaRibbon.webserviceProtocol = cbWebserviceProtocol.Text;

                // Check boxes are stored as the strings "1" and "0".
                if(ckbGetDataOnLogin.Checked)
                {
                    Registry.WriteKey("GetDataAfterLogin", "1");
                    NormeviaRibbon.getDataAfterLogin = true;
                }
                else
                {
                    Registry.WriteKey("GetDataAfterLogin", "0");
                    NormeviaRibbon.getDataAfterLogin = false;
                }

                if (ckbGetDataAfterSave.Checked)
                {
                    Registry.WriteKey("GetDataAfterSave", "1");
                    NormeviaRibbon.getDataAfterSave = true;
                }
                else
                {
                    Registry.WriteKey("GetDataAfterSave", "0");
                    NormeviaRibbon.getDataAfterSave = false;
                }

                if (cbLogs.Checked)
                {
                    Registry.WriteKey("UseLogFile", "1");
                    NormeviaRibbon.useLogFile = true;
                }
                else
                {
                    Registry.WriteKey("UseLogFile", "0");
                    NormeviaRibbon.useLogFile = false;
                }

                // Written even when logging is off, so unchecking the box keeps the folder chosen
                // earlier.
                Registry.WriteKey("LogFileLocation", tbLogLocation.Text);
                NormeviaRibbon.logFileLocation = tbLogLocation.Text;
                Close();
            }
            catch (Exception ex)
            {
                // The English text goes to the event log while the user sees the translated
                // ConfigText2 text, both followed by the exception message.
                EventLogs.WriteEvent("Could not save Settings (Config) : " + ex.Message, "Error");
                MessageBox.Show(NormeviaRibbon.usedLanguageTranslation.ConfigText2 + " -> " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on every activation, not only the first, so the labels follow
        /// NormeviaRibbon.usedLanguageTranslation as it is at that moment. Only these seven labels
        /// and the Save button are translated; the rest keep their designer text.
        /// </summary>
        private void Config_Activated(object sender, EventArgs e)
        {
            lblConnectionType.Text = NormeviaRibbon.usedLanguageTranslation.ConnectionType.ToString();
            lblDBServer.Text = NormeviaRibbon.usedLanguageTranslation.DBServer.ToString();
            lblDatabase.Text = NormeviaRibbon.usedLanguageTranslation.Database2.ToString();
            lblDBUser.Text = NormeviaRibbon.usedLanguageTranslation.DBUser.ToString();
            lblDBPwd.Text = NormeviaRibbon.usedLanguageTranslation.DBPwd.ToString();
            lblServer.Text = NormeviaRibbon.usedLanguageTranslation.Server.ToString();
            lblPort.Text = NormeviaRibbon.usedLanguageTranslation.Port.ToString();
            btnSave.Text = NormeviaRibbon.usedLanguageTranslation.Save.ToString();
        }

        private void cbConnectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbConnectionType.SelectedIndex == 0)
            {
                // ad integrated
                if (cbAuthentication.SelectedIndex == 0)
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = false;
                    tbDBPWD.Enabled = false;
                    tbServer.Enabled = true;
                    tbPort.Enabled = true;
                    RefreshCbWebserviceProtocol("net.tcp://");
                    cbWebserviceProtocol.Enabled = false;
                }
                // user logon
                else
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = true;
                    tbDBPWD.Enabled = true;
                    tbServer.Enabled = true;
                    tbPort.Enabled = true;
                    RefreshCbWebserviceProtocol(staticProtocol);
                    cbWebserviceProtocol.Enabled = true;
                }
            }
            else
            {
                // ad integrated
                if (cbAuthentication.SelectedIndex == 0)
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = false;
                    tbDBPWD.Enabled = false;
                    tbServer.Enabled = false;
                    tbPort.Enabled = false;
                    RefreshCbWebserviceProtocol(staticProtocol);
                    cbWebserviceProtocol.Enabled = false;
                }
                // user logon
                else
                {
                    tbDBServer.Enabled = true;
                    tbDatabase.Enabled = true;
                    tbDBUser.Enabled = true;
                    tbDBPWD.Enabled = true;
                    tbServer.Enabled = false;
                    tbPort.Enabled = false;
                    RefreshCbWebserviceProtocol(staticProtocol);
                    cbWebserviceProtocol.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Cancelling the folder dialog leaves the current path unchanged. The same
        /// folderBrowserDialog is shared with cbLogs_Click.
        /// </summary>
        private void btnLogFile_Click(object sender, EventArgs e)
        {
            if(folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                tbLogLocation.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// A CheckBox toggles Checked before raising Click, so the branches see the new state.
        /// Checking with no folder prompts for one, and the fields are enabled even if the dialog
        /// is cancelled, leaving the path empty. Unchecking disables the fields but keeps their
        /// text.
        /// </summary>
        private void cbLogs_Click(object sender, EventArgs e)
        {
            if (cbLogs.Checked && tbLogLocation.Text == "")
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    tbLogLocation.Text = folderBrowserDialog.SelectedPath;
                }
                tbLogLocation.Enabled = true;
                btnLogFile.Enabled = true;
            }
            else if (cbLogs.Checked && tbLogLocation.Text != "")
            {
                tbLogLocation.Enabled = true;
                btnLogFile.Enabled = true;
            }
            else
            {
                tbLogLocation.Enabled = false;
                btnLogFile.Enabled = false;
            }
        }

        /// <summary>
        /// Tests the database with the values currently in the form, not the saved ones; nothing is
        /// written to the registry or NormeviaRibbon. The connection type and the webservice
        /// server, port and protocol are not passed.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string logEvent;
                // Same text-to-enum conversion as btnSave_Click, so the test uses the
                // authentication value that Save would store.
                string value = cbAuthentication.Text.GetValueFromEnumMember<Models.AuthenticationType>().ToString();

                if (DataCollection.TestConnection(tbDBServer.Text, tbDatabase.Text, tbDBUser.Text, tbDBPWD.Text, value, out logEvent))
                {
                    MessageBox.Show("Connection is working", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Could not connect to database -> " + logEvent, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Runs after both success and failure. logEvent is reused here and its new value
                // is not shown.
                DataCollection.Disconnect(out logEvent);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                // The cursor is reset here too, because an exception skips the reset in the try
                // block.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Could not test connection. Check logs.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
                EventLogs.WriteEvent("Could not test connection : " + ex.Message, "Error");
            }
        }

        private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbAuthentication.SelectedIndex == 0)
            {
                tbDBUser.Enabled = false;
                tbDBPWD.Enabled = false;
                // Both connection types rebuild the list the same way and differ only in whether
                // it is enabled.
                if (cbConnectionType.SelectedIndex == 0)
                {
                    RefreshCbWebserviceProtocol("net.tcp://");
                    cbWebserviceProtocol.Enabled = false;
                }
                else
                {
                    RefreshCbWebserviceProtocol("net.tcp://");
                    cbWebserviceProtocol.Enabled = false;
                }
            }
            else
            {
                tbDBUser.Enabled = true;
                tbDBPWD.Enabled = true;
                if (cbConnectionType.SelectedIndex == 0)
                {
                    // Enabled only under Webservice, matching the rules in Config_Load.
                    RefreshCbWebserviceProtocol("http://");
                    cbWebserviceProtocol.Enabled = true;
                }
                else
                {
                    RefreshCbWebserviceProtocol("http://");
                    cbWebserviceProtocol.Enabled = false;
                }
            }
        }


    }
}
