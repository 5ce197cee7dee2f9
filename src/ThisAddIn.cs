using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Normevia.Models.Excel;

namespace Normevia
{
    public partial class ThisAddIn
    {
        /// <summary>The state of the active workbook, which is also its entry in WbDict.</summary>
        public static WorkbookInfo currentWorkbook = new WorkbookInfo();

        /// <summary>The state of every workbook seen, keyed by its full name.</summary>
        public static Dictionary<string, WorkbookInfo> WbDict = new Dictionary<string, WorkbookInfo>();

        /// <summary>The answer of the last Logout dialog.</summary>
        public static bool LogoutYes = false;

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            Application.WorkbookActivate += Application_WorkbookActivate;
        }

        /// <summary>
        /// A workbook seen for the first time gets its entry, with the watermark and template
        /// version of its workbook-level names "Watermark" and "TemplateVersion".
        /// </summary>
        private void Application_WorkbookActivate(Excel.Workbook Wb)
        {
            if (!WbDict.ContainsKey(Wb.FullName))
            {
                WbDict[Wb.FullName] = new WorkbookInfo
                {
                    WbFullName = Wb.FullName,
                    WbWatermark = ReadWorkbookName(Wb, "Watermark"),
                    WbTemplateVersion = ReadWorkbookName(Wb, "TemplateVersion")
                };
            }
            currentWorkbook = WbDict[Wb.FullName];
        }

        private static string ReadWorkbookName(Excel.Workbook workbook, string name)
        {
            try
            {
                return Convert.ToString(workbook.Names.Item(name).RefersToRange.Value2, CultureInfo.InvariantCulture) ?? "";
            }
            catch (COMException)
            {
                return "";
            }
        }

        #region VSTO generated code

        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
        }

        #endregion
    }
}
