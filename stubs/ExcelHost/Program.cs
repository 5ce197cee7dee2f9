// The host example: it plays Excel's part, which cannot be had here. It opens a workbook through
// the Excel stand-in, starts the add-in as the VSTO runtime does, creates its ribbon, raises its
// Load and shows one window: the Normevia tab on top, the active workbook's sheets below.
using System;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Normevia;

namespace ExcelHost
{
    public static class Program
    {
        public static readonly string SampleWorkbook = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "Sample.nwb");

        /// <summary>Excel's start with the add-in loaded, up to the window.</summary>
        public static HostWindow Start(string workbookPath)
        {
            // As in Excel, the UI thread has no WinForms synchronization context: under Mono a WCF call
            // made under one now and then never completes, its continuation posted to the blocked thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var application = new Excel.Application();
            Globals.Factory = new Microsoft.Office.Tools.Excel.ApplicationFactory();
            Globals.ThisAddIn = new ThisAddIn(application);
            Globals.ThisAddIn.OnStartup();
            application.Workbooks.Open(workbookPath);
            var ribbon = new NormeviaRibbon();
            Globals.Ribbons.NormeviaRibbon = ribbon;
            ribbon.PerformLoad();
            return new HostWindow(application, ribbon);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(Start(args.Length > 0 ? args[0] : SampleWorkbook));
        }
    }
}
