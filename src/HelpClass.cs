/*
 * Static helpers for the Excel add-in. They build the web service address from registry settings,
 * detect and leave cell edit mode, release COM references, and switch Excel's recalculation,
 * screen updates and events off and back on as a pair. The rest reads SQL text by string position
 * to count and locate columns, and reshapes data into Excel-ready arrays and runs of consecutive
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Microsoft.Office.Interop.Excel;
using System.Text.RegularExpressions;
using System.Windows.Forms;


namespace Normevia
{
    class HelpClass
    {
        [DllImport("User32.dll")]
        public static extern int SetForegroundWindow(int hWnd);
        
        public static string GetEndpointAddress()
        {
            try
            {
                // Only server and protocol are checked, so an empty ExcelPort still produces an
                // address ending in ":/NormeviaService".
                if (Registry.ReadKey("ExcelServer") == "" || Registry.ReadKey("WebserviceProtocol") == "")
                {
                    return "http://example.externaladdress.com:80/NormeviaService"; //dummy address
                }
                else
                {
                    return Registry.ReadKey("WebserviceProtocol") + Registry.ReadKey("ExcelServer") + ":" + Registry.ReadKey("ExcelPort") + "/NormeviaService";
                   
                    
                }
            }
            catch
            {
                return "http://example.externaladdress.com:80/NormeviaService";
            }
         }

        public static void xlBringToFront()
        {
            SetForegroundWindow(Globals.ThisAddIn.Application.Hwnd);
        }

        /// <summary>
        /// Writing ReferenceStyle back to itself changes nothing, but a COMException from that
        /// write is taken to mean a cell is being edited.
        /// </summary>
        public static bool ApplicationIsInEditMode(Microsoft.Office.Interop.Excel.Application exApp)
        {
            try
            {
                exApp.ReferenceStyle = exApp.ReferenceStyle;
            }
            catch (COMException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Excel is brought to the front and activated so the Enter keystroke reaches it and
        /// commits the edit; the range is then selected again because Enter moves the selection.
        /// </summary>
        public static void ExitExcelEditMode(Microsoft.Office.Interop.Excel.Application exApp, Microsoft.Office.Interop.Excel.Range selectedRange)
        {

            if (HelpClass.ApplicationIsInEditMode(exApp) == true)
            {
                xlBringToFront();
                Globals.ThisAddIn.Application.ActiveWindow.Activate();
                System.Windows.Forms.SendKeys.Flush();
                System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                selectedRange.Select();
            }
        }

        /// <summary>
        /// Null and non-COM objects are ignored; otherwise one runtime-callable wrapper reference
        /// is released.
        /// </summary>
        public static void COMObjectCleanup(object comObject)
        {

            if (comObject != null && Marshal.IsComObject(comObject))
            {

                Marshal.ReleaseComObject(comObject);

                comObject = null;
            }
        }

       
        /// <summary>
        /// Must be paired with EnableExcelAutoupdate afterwards, or Excel stays in manual
        /// calculation with events, alerts and screen updates off.
        /// </summary>
        public static void DisableExcelAutoupdate(Microsoft.Office.Interop.Excel.Application xlApp)
        {
            xlApp.Calculation = Microsoft.Office.Interop.Excel.XlCalculation.xlCalculationManual;
            xlApp.ScreenUpdating = false;
            xlApp.EnableEvents = false;
            xlApp.DisplayAlerts = false;
            xlApp.DisplayStatusBar = false;
            xlApp.PrintCommunication = false;
        }

        public static void EnableExcelAutoupdate(Microsoft.Office.Interop.Excel.Application xlApp)
        {
            xlApp.Calculation = Microsoft.Office.Interop.Excel.XlCalculation.xlCalculationAutomatic;
            xlApp.ScreenUpdating = true;
            xlApp.EnableEvents = true;
            xlApp.DisplayAlerts = true;
            xlApp.DisplayStatusBar = true;
            xlApp.PrintCommunication = true;
        }

        /// <summary>
        /// Counts the comma-separated pieces before the first occurrence of columnName, giving a
        /// 1-based position: for "SELECT A, B, C FROM T" and "C" the prefix "SELECT A, B, " splits
        /// into 3. If columnName is absent, IndexOf returns -1 and Substring throws.
        /// </summary>
        public static int ColumnIndex(string columnName, string selectCommand)
        {
            int index = selectCommand.IndexOf(columnName, 0);
            return selectCommand.Substring(0, index).Split(',').Length;
        }

        /// <summary>
        /// Produces a [row, column] array of the cell values; an empty table yields a zero-sized
        /// array.
        /// </summary>
        public static object[,] DataTableToArray(System.Data.DataTable dt)
        {
            var arr = new object[dt.Rows.Count, dt.Columns.Count];
            for (var c = 0; c < dt.Columns.Count; c++)
            {
                for (var r = 0; r < dt.Rows.Count; r++)
                {
                    arr[r, c] = dt.Rows[r].ItemArray[c];
                }
            }

            return arr;

        }

        /// <summary>
        /// Combines two IndexOf results so the earliest real match wins, returning -1 only when
        /// neither was found.
        /// </summary>
        private static int GetSmallestNonNegative(int a, int b)
        {
            if (a >= 0 && b >= 0) return Math.Min(a,b);
            if (a >= 0 && b < 0) return a;
            if (a < 0 && b >= 0) return b;
            return -1;
        }

        /// <summary>
        /// Only "from" and "FROM" are matched, not mixed case. For "SELECT A, B FROM T", FROM is at
        /// 12, so Substring(0, 11) is "SELECT A, B" and the result is 2.
        /// </summary>
        public static int NumberOfColumnsFromStatement(string selectCommand)
        {
            int indexFromSmall = selectCommand.IndexOf("from");
            int indexFromBig = selectCommand.IndexOf("FROM");

            int indexFrom = GetSmallestNonNegative(indexFromSmall, indexFromBig);
            if (indexFrom < 0)
            {
                indexFrom = selectCommand.Length-1;
            }
            return selectCommand.Substring(0, indexFrom - 1).Split(',').Length;
        }

        /// <summary>
        /// Groups an ascending list into runs of consecutive values, yielding (first, last) for
        /// each: [1,2,3,7,8,10] gives (1,3), (7,8), (10,10). Equal neighbours stay in one run, and
        /// nothing runs until the result is enumerated.
        /// </summary>
        public static IEnumerable<Tuple<int, int>> Partition(List<int> values)
        {
            if (values == null || values.Count == 0) yield break;
            int g_start = 0;
            for (int i = 1; i < values.Count; i++)
            {
                if (values[i] > values[i - 1] + 1)
                {
                    yield return Tuple.Create(values[g_start], values[i - 1]);
                    g_start = i;
                }
            }
            yield return Tuple.Create(values[g_start], values.Last());
        }

        /// <summary>
        /// For "INSERT INTO T ([A], [B], [MinorId]) ..." the text becomes "A,B,MinorId", then
        /// "A,B", returning ["A","B"]. It throws if there is no ')' after the '(' or no ",MinorId",
        /// including when MinorId is the first column.
        /// </summary>
        public static List<string> MiddleColumnNames(string insertCommand)
        {

            string substringBetweenParentheses = insertCommand;

            //Remove special cases first
            if (substringBetweenParentheses.Contains("[") || substringBetweenParentheses.Contains("]"))
            {
                substringBetweenParentheses = substringBetweenParentheses.Replace("[", "").Replace("]", "");
            }

            substringBetweenParentheses = substringBetweenParentheses.Substring(substringBetweenParentheses.IndexOf('(') + 1, substringBetweenParentheses.Length - substringBetweenParentheses.IndexOf('(') - 1);
            substringBetweenParentheses = substringBetweenParentheses.Substring(0, substringBetweenParentheses.IndexOf(')'));
            // Whitespace is removed first so "A, MinorId" still matches ",MinorId".
            substringBetweenParentheses = Regex.Replace(substringBetweenParentheses, @"\s+", "");

            //Remove last items from insert SQL-comman that exist, MinorId, MinorVersion, Major...
            substringBetweenParentheses = substringBetweenParentheses.Substring(0, substringBetweenParentheses.IndexOf(",MinorId"));
            IEnumerable<string> splits = substringBetweenParentheses.Split(',');
            return splits.ToList();
        }

    }
    
        
}
