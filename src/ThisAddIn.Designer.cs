// The part that the VSTO designer generates beside ThisAddIn.cs. Excel's host (here
// stubs/ExcelHost) sets Globals, starts the add-in and creates its ribbon.
using Excel = Microsoft.Office.Interop.Excel;

namespace Normevia
{
    public sealed partial class ThisAddIn
    {
        internal Excel.Application Application;

        internal ThisAddIn(Excel.Application application)
        {
            Application = application;
        }

        public event System.EventHandler Startup;

        internal void OnStartup()
        {
            InternalStartup();
            Startup?.Invoke(this, System.EventArgs.Empty);
        }
    }

    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory { get; set; }

        internal static ThisRibbonCollection Ribbons { get; } = new ThisRibbonCollection();
    }

    internal sealed partial class ThisRibbonCollection
    {
        internal NormeviaRibbon NormeviaRibbon { get; set; }
    }
}
