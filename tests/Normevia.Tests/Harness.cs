using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Normevia.Tests
{
    /// <summary>
    /// Starts the add-in as the host example does, against the service stand-in on the Webservice
    /// path, and answers the dialogs that a job opens.
    /// </summary>
    static class Harness
    {
        public const int Port = 8734;
        public const int TcpPort = 8736;
        private static ServiceHost service;
        private static readonly string Database = Path.Combine(Path.GetDirectoryName(typeof(Harness).Assembly.Location), "Normevia.db");

        public static NormeviaRibbon Ribbon => Globals.Ribbons.NormeviaRibbon;
        public static Excel.Workbook Workbook => Globals.ThisAddIn.Application.ActiveWorkbook;

        /// <summary>
        /// The settings a user enters in Config for the service stand-in: AD (Trusted Domain) goes
        /// through net.tcp, as Config stores it.
        /// </summary>
        public static void WebserviceSettings(string authentication = "UserAndPass", string databaseServer = "localhost,8734")
        {
            bool tcp = authentication == "ADTrustedDomain";
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\Normevia", false);
            foreach (var setting in new Dictionary<string, string>
            {
                ["ExcelConnectionType"] = "Webservice", ["ExcelDBServer"] = databaseServer, ["ExcelDatabase"] = "Normevia",
                ["ExcelDBUser"] = "", ["ExcelDBPWD"] = "", ["WebserviceProtocol"] = tcp ? "net.tcp://" : "http://", ["ExcelServer"] = "localhost",
                ["ExcelPort"] = (tcp ? TcpPort : Port).ToString(), ["AuthenticationType"] = authentication, ["GetDataAfterLogin"] = "1",
                ["GetDataAfterSave"] = "1", ["UseLogFile"] = "0", ["LogFileLocation"] = ""
            })
                Registry.WriteKey(setting.Key, setting.Value);
        }

        /// <summary>Excel with the sample workbook and the add-in, on a freshly seeded database.</summary>
        public static NormeviaRibbon Start(string authentication = "UserAndPass", string databaseServer = "localhost,8734")
        {
            NormeviaRibbon.usedLanguageTranslation = new Normevia.Models.Translation();
            if (service == null)
                service = NormeviaServiceStandIn.Program.Start(Port, TcpPort);
            File.Delete(Database);
            WebserviceSettings(authentication, databaseServer);
            ThisAddIn.WbDict.Clear();
            ExcelHost.Program.Start(ExcelHost.Program.SampleWorkbook);
            return Ribbon;
        }

        /// <summary>
        /// Runs SQL on the stand-in's database with the sqlite3 shell, seeding it first when the
        /// service has not made it yet; gives what the SQL selects.
        /// </summary>
        public static string Sql(string sql)
        {
            if (!File.Exists(Database))
                Shell(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Database), "seed.sql")));
            return Shell(sql);
        }

        private static string Shell(string sql)
        {
            var info = new System.Diagnostics.ProcessStartInfo("sqlite3", Database) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            using (var process = System.Diagnostics.Process.Start(info))
            {
                process.StandardInput.Write(sql);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Runs an action while answering the forms it opens, each answer once and in order: an answer
        /// takes the form and says whether it handled it. Gives the texts of every form answered.
        /// </summary>
        public static List<string> Answering(Action action, params Func<Form, bool>[] answers)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            int next = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !handled.Contains(f)).ToList())
                {
                    if (next < answers.Length && answers[next](form))
                    {
                        handled.Add(form);
                        seen.Add(Texts(form));
                        next++;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            Assert.Equal(answers.Length, next);
            return seen;
        }

        /// <summary>Every text a form shows, a message box's message included.</summary>
        public static string Texts(Form form)
        {
            var field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            string message = field != null ? (string)field.GetValue(form) + " " : "";
            return form.Text + " " + message + string.Join(" ", All(form).Select(c => c.Text));
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        public static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>Closes a form of the given type, clicking the named button when there is one.</summary>
        public static Func<Form, bool> Click<T>(string button = null) where T : Form => form =>
        {
            if (!(form is T))
                return false;
            if (button == null)
                form.Close();
            else
                Find<Button>(form, button).PerformClick();
            return true;
        };

        /// <summary>Answers a message box whose caption or message holds the text, with the button named.</summary>
        public static Func<Form, bool> MessageBox(string text, string button = "OK") => form =>
        {
            if (form.GetType().Name != "MessageBoxForm" || !Texts(form).Contains(text))
                return false;
            All(form).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            return true;
        };

        /// <summary>Fills the Login dialog and presses its Login button; closes it when that was refused.</summary>
        public static Func<Form, bool> LoginWith(string user, string password) => form =>
        {
            if (!(form is Login))
                return false;
            Find<TextBox>(form, "tbUsername").Text = user;
            Find<TextBox>(form, "tbPassword").Text = password;
            Find<Button>(form, "btnOK").PerformClick();
            if (!ThisAddIn.currentWorkbook.IsLoggedOn)
                form.Close();
            return true;
        };

        /// <summary>Logs the demo user on; data is got after login when the setting is on.</summary>
        public static void Login()
        {
            Answering(() => Ribbon.btnLogin.PerformClick(), LoginWith("demo", "normevia"));
            Assert.True(ThisAddIn.currentWorkbook.IsLoggedOn);
        }

        public static object Cell(string sheet, string address) => Workbook.Worksheets[sheet].Range[address].Value2;

        public static int TableRows(string sheet) => Workbook.Worksheets[sheet].ListObjects[sheet].DataBodyRange.Rows.Count;

        public static void Pick(Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDown, string label) => dropDown.Pick(dropDown.Items.First(i => i.Label.StartsWith(label)));
    }
}
