// The host example's window: the ribbon tab and an editable grid per sheet of the active workbook,
// redrawn after each ribbon action.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    public class HostWindow : Form
    {
        private readonly Excel.Application application;
        private readonly TabControl sheets = new TabControl { Dock = DockStyle.Fill };

        public HostWindow(Excel.Application application, RibbonBase ribbon)
        {
            this.application = application;
            Text = "Excel - " + application.ActiveWorkbook.Name;
            Size = new Size(1280, 720);
            Controls.Add(sheets);
            foreach (RibbonTab tab in ribbon.Tabs)
            {
                Controls.Add(tab.Control);
                foreach (RibbonControl control in tab.Groups.SelectMany(g => g.Items))
                {
                    // Unlike Excel, which shows changes at once, the grids are rebuilt only on
                    // ribbon clicks, dropdown changes or direct ShowSheets calls.
                    if (control is RibbonButton button)
                        button.Click += (s, e) => ShowSheets();
                    else if (control is RibbonDropDown dropDown)
                        dropDown.SelectionChanged += (s, e) => ShowSheets();
                }
            }
            ShowSheets();
        }

        /// <summary>Redraws every sheet from the workbook's cells.</summary>
        public void ShowSheets()
        {
            int selected = sheets.SelectedIndex;
            sheets.TabPages.Clear();
            foreach (Excel.Worksheet sheet in application.ActiveWorkbook.Worksheets)
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
                var size = sheet.UsedSize();
                // Unlike Excel's unbounded grid, only the used size plus one blank row and column
                // is shown.
                for (int c = 1; c <= size.columns + 1; c++)
                    grid.Columns.Add(Excel.Worksheet.ColumnLetters(c), Excel.Worksheet.ColumnLetters(c));
                for (int r = 1; r <= size.rows + 1; r++)
                {
                    grid.Rows.Add(Enumerable.Range(1, size.columns + 1).Select(c => sheet.Cells[r, c].Value2).ToArray());
                    grid.Rows[r - 1].HeaderCell.Value = r.ToString();
                }
                grid.CellValueChanged += (s, e) => sheet.Cells[e.RowIndex + 1, e.ColumnIndex + 1].Value2 = grid[e.ColumnIndex, e.RowIndex].Value;
                var page = new TabPage(sheet.Name);
                page.Controls.Add(grid);
                sheets.TabPages.Add(page);
            }
            if (selected >= 0 && selected < sheets.TabCount)
                sheets.SelectedIndex = selected;
        }
    }
}
