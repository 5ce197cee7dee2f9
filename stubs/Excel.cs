// Stand-in for the Excel object model (Microsoft.Office.Interop.Excel), which exists only inside
// Excel. An in-memory workbook with the members the add-in calls, behaving as Excel does. A cell
// whose text starts with "=" is a formula: it is kept as text and not calculated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlMousePointer { xlDefault = -4143, xlWait = 2 }
    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135 }
    public enum XlCellType { xlCellTypeConstants = 2 }
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; private set; }
        public object Selection { get; internal set; }
        public Window ActiveWindow { get; } = new Window();
        /// <summary>
        /// Hwnd can be set here, and these settings are only stored. In Excel, Hwnd is read-only,
        /// and setting calculation, screen updating, alerts or events changes how Excel behaves;
        /// here nothing acts on them.
        /// </summary>
        public int Hwnd { get; set; }
        public XlReferenceStyle ReferenceStyle { get; set; } = XlReferenceStyle.xlA1;
        public XlMousePointer Cursor { get; set; } = XlMousePointer.xlDefault;
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public bool ScreenUpdating { get; set; } = true;
        public bool EnableEvents { get; set; } = true;
        public bool DisplayAlerts { get; set; } = true;
        public bool DisplayStatusBar { get; set; } = true;
        public bool PrintCommunication { get; set; } = true;

        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;

        /// <summary>There is no VBA here, so every macro is missing, as Excel reports it.</summary>
        public object Run(object Macro)
        {
            throw new COMException("Cannot run the macro '" + Macro + "'.", unchecked((int)0x800A03EC));
        }

        internal void Activate(Workbook workbook)
        {
            ActiveWorkbook = workbook;
            // The event is raised even when EnableEvents is false, unlike Excel, which raises no
            // application events while it is off.
            WorkbookActivate?.Invoke(workbook);
        }
    }

    public class Window
    {
        public object Activate()
        {
            // Nothing is done here, unlike Excel, which brings the window to the front.
            return true;
        }
    }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Reads a workbook description, one statement a line: "sheet NAME", "cell A1 VALUE",
        /// "table NAME A1 Header1|Header2|..." (a table with one empty data row) and
        /// "name NAME A1:B2" (a workbook-level name on the current sheet). "#" starts a comment.
        /// </summary>
        public Workbook Open(string Filename)
        {
            var workbook = new Workbook(application, Path.GetFullPath(Filename));
            Worksheet sheet = null;
            foreach (string line in File.ReadAllLines(Filename).Select(l => l.Trim()))
            {
                if (line == "" || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(new[] { ' ' }, 4);
                switch (parts[0])
                {
                    case "sheet":
                        sheet = workbook.Worksheets.Add(line.Substring(6).Trim());
                        break;
                    case "cell":
                        sheet.Range[parts[1]].Value2 = ParseValue(line.Substring(line.IndexOf(parts[1]) + parts[1].Length).Trim());
                        break;
                    case "table":
                        sheet.ListObjects.Add(parts[1], sheet.Range[parts[2]], parts[3].Split('|'));
                        break;
                    case "name":
                        workbook.Names.Add(parts[1], sheet.Range[parts[2]]);
                        break;
                    default:
                        throw new COMException("Unknown workbook statement: " + line);
                }
            }
            workbook.Activate();
            return workbook;
        }

        private static object ParseValue(string text)
        {
            double number;
            if (text == "")
                return null;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return text;
        }
    }

    public class Workbook
    {
        internal Workbook(Application application, string fullName)
        {
            Application = application;
            FullName = fullName;
            Name = Path.GetFileName(fullName);
            Worksheets = new Sheets(this);
            Names = new Names();
        }

        public Application Application { get; }
        public string FullName { get; }
        public string Name { get; }
        public Sheets Worksheets { get; }
        public Names Names { get; }
        public bool ProtectStructure { get; private set; }

        public void Activate()
        {
            Application.Activate(this);
        }

        /// <summary>
        /// The password and Windows arguments are ignored here, unlike Excel, which stores the
        /// password and can protect the windows.
        /// </summary>
        public void Protect(object Password = null, object Structure = null, object Windows = null)
        {
            ProtectStructure = Structure == null || Equals(Structure, true);
        }

        /// <summary>
        /// The password is not checked here, unlike Excel, which fails when it is wrong.
        /// </summary>
        public void Unprotect(object Password = null)
        {
            ProtectStructure = false;
        }
    }

    public class Sheets : IEnumerable<Worksheet>
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Only a name is accepted, and it must match exactly. Excel also takes a numeric index and
        /// matches sheet names regardless of case.
        /// </summary>
        public Worksheet this[string name]
        {
            get
            {
                Worksheet sheet = sheets.FirstOrDefault(s => s.Name == name);
                if (sheet == null)
                    throw new COMException("Invalid index.", unchecked((int)0x8002000B));
                return sheet;
            }
        }

        public Worksheet Add(string name)
        {
            var sheet = new Worksheet(workbook, name);
            sheets.Add(sheet);
            return sheet;
        }

        public IEnumerator<Worksheet> GetEnumerator() => sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Names
    {
        private readonly List<Name> names = new List<Name>();

        /// <summary>
        /// The index must be a string and must match exactly. Excel also takes a number and matches
        /// names regardless of case.
        /// </summary>
        public Name Item(object Index)
        {
            Name name = names.FirstOrDefault(n => n.Key == (string)Index);
            if (name == null)
                throw new COMException("Invalid name: " + Index, unchecked((int)0x800A03EC));
            return name;
        }

        public Name Add(string name, Range refersTo)
        {
            var item = new Name { Key = name, RefersToRange = refersTo };
            names.Add(item);
            return item;
        }

        internal IEnumerable<Name> All => names;
    }

    public class Name
    {
        internal string Key { get; set; }
        public Range RefersToRange { get; internal set; }
    }

    public class Worksheet
    {
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        internal readonly Dictionary<(int, int), object> cells = new Dictionary<(int, int), object>();
        internal readonly List<(int row, int column, int rows, int columns, bool locked)> lockedAreas = new List<(int, int, int, int, bool)>();

        internal Worksheet(Workbook parent, string name)
        {
            Parent = parent;
            Name = name;
            ListObjects = new ListObjects(this);
            Range = new RangeByName(this);
        }

        public Workbook Parent { get; }
        public string Name { get; }
        public ListObjects ListObjects { get; }
        /// <summary>A table's name gives its data body; otherwise an A1 address such as "B2:D4".</summary>
        public RangeByName Range { get; }
        public Range Cells => new Range(this, 1, 1, MaxRows, MaxColumns);
        public AutoFilter AutoFilter { get; internal set; }
        public Sort Sort { get; } = new Sort();
        public bool ProtectContents { get; private set; }

        /// <summary>
        /// Only the flag is set here. Value2 still writes to locked cells, where Excel fails on a
        /// protected sheet.
        /// </summary>
        public void Protect(object Password = null)
        {
            ProtectContents = true;
        }

        public void Unprotect(object Password = null)
        {
            ProtectContents = false;
        }

        /// <summary>The last row and column that hold a value or a table.</summary>
        public (int rows, int columns) UsedSize()
        {
            int rows = cells.Keys.Select(k => k.Item1).DefaultIfEmpty(0).Max();
            int columns = cells.Keys.Select(k => k.Item2).DefaultIfEmpty(0).Max();
            foreach (ListObject table in ListObjects)
            {
                rows = Math.Max(rows, table.Range.Row + table.Range.Rows.Count - 1);
                columns = Math.Max(columns, table.Range.Column + table.Range.Columns.Count - 1);
            }
            return (rows, columns);
        }

        /// <summary>Removes rows of a column span: the cells below move up, tables and names follow.</summary>
        internal void DeleteRows(int row, int count, int column, int columns)
        {
            foreach (var key in cells.Keys.Where(k => k.Item1 >= row && k.Item2 >= column && k.Item2 < column + columns).OrderBy(k => k.Item1).ToList())
            {
                object value = cells[key];
                cells.Remove(key);
                if (key.Item1 >= row + count)
                    cells[(key.Item1 - count, key.Item2)] = value;
            }
            foreach (ListObject table in ListObjects)
                table.RowsDeleted(row, count);
            foreach (Name name in Parent.Names.All.Where(n => n.RefersToRange.Worksheet == this && n.RefersToRange.Row >= row + count))
                name.RefersToRange = name.RefersToRange.Offset[-count, 0];
        }

        internal static (int row, int column) ParseCell(string address)
        {
            int i = 0, column = 0;
            address = address.Replace("$", "").ToUpperInvariant();
            while (i < address.Length && char.IsLetter(address[i]))
                column = column * 26 + (address[i++] - 'A' + 1);
            return (int.Parse(address.Substring(i), CultureInfo.InvariantCulture), column);
        }

        public static string ColumnLetters(int column)
        {
            string letters = "";
            for (; column > 0; column = (column - 1) / 26)
                letters = (char)('A' + (column - 1) % 26) + letters;
            return letters;
        }
    }

    public class RangeByName
    {
        private readonly Worksheet sheet;

        internal RangeByName(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[string name]
        {
            get
            {
                ListObject table = sheet.ListObjects.Find(name);
                if (table != null)
                    return table.DataBodyRange;
                try
                {
                    string[] corners = name.Split(':');
                    var first = Worksheet.ParseCell(corners[0]);
                    var last = Worksheet.ParseCell(corners[corners.Length - 1]);
                    return new Range(sheet, first.row, first.column, last.row - first.row + 1, last.column - first.column + 1);
                }
                catch (FormatException)
                {
                    throw new COMException("Method 'Range' of object '_Worksheet' failed: " + name, unchecked((int)0x800A03EC));
                }
            }
        }
    }

    public class RangeIndexer
    {
        private readonly Func<int, int, Range> get;

        internal RangeIndexer(Func<int, int, Range> get)
        {
            this.get = get;
        }

        public Range this[int first, int second] => get(first, second);
    }

    public class Range
    {
        private enum Kind { Cells, Rows, Columns, Constants }

        private readonly Kind kind;

        internal Range(Worksheet sheet, int row, int column, int rows, int columns)
            : this(sheet, row, column, rows, columns, Kind.Cells)
        {
        }

        private Range(Worksheet sheet, int row, int column, int rows, int columns, Kind kind)
        {
            Worksheet = sheet;
            Row = row;
            Column = column;
            RowCount = rows;
            ColumnCount = columns;
            this.kind = kind;
        }

        public Worksheet Worksheet { get; }
        public int Row { get; }
        public int Column { get; }
        private int RowCount { get; }
        private int ColumnCount { get; }

        public Range Rows => new Range(Worksheet, Row, Column, RowCount, ColumnCount, Kind.Rows);
        public Range Columns => new Range(Worksheet, Row, Column, RowCount, ColumnCount, Kind.Columns);
        public Range Cells => new Range(Worksheet, Row, Column, RowCount, ColumnCount);

        public int Count => kind == Kind.Rows ? RowCount : kind == Kind.Columns ? ColumnCount : RowCount * ColumnCount;

        /// <summary>Of Rows the index-th row, of Columns the index-th column, else the index-th cell.</summary>
        public Range this[int index]
        {
            get
            {
                if (kind == Kind.Rows)
                    return new Range(Worksheet, Row + index - 1, Column, 1, ColumnCount);
                if (kind == Kind.Columns)
                    return new Range(Worksheet, Row, Column + index - 1, RowCount, 1);
                return this[(index - 1) / ColumnCount + 1, (index - 1) % ColumnCount + 1];
            }
        }

        public Range this[int row, int column] => new Range(Worksheet, Row + row - 1, Column + column - 1, 1, 1);

        public RangeIndexer Offset => new RangeIndexer((rows, columns) => new Range(Worksheet, Row + rows, Column + columns, RowCount, ColumnCount));

        public RangeIndexer Resize => new RangeIndexer((rows, columns) => new Range(Worksheet, Row, Column, rows, columns));

        private IEnumerable<(int, int)> Addresses()
        {
            for (int r = Row; r < Row + RowCount; r++)
                for (int c = Column; c < Column + ColumnCount; c++)
                    yield return (r, c);
        }

        private IEnumerable<(int, int)> Filled()
        {
            if ((long)RowCount * ColumnCount > Worksheet.cells.Count)
                return Worksheet.cells.Keys.Where(Contains).ToList();
            return Addresses().Where(a => Worksheet.cells.ContainsKey(a)).ToList();
        }

        private bool Contains((int, int) a)
        {
            return a.Item1 >= Row && a.Item1 < Row + RowCount && a.Item2 >= Column && a.Item2 < Column + ColumnCount;
        }

        private static bool IsFormula(object value)
        {
            return value is string text && text.StartsWith("=");
        }

        /// <summary>One cell gives its value; more give a 1-based object[,] block, as Excel does.</summary>
        public object Value2
        {
            get
            {
                if (RowCount == 1 && ColumnCount == 1)
                    return Worksheet.cells.TryGetValue((Row, Column), out object value) ? value : null;
                var block = (object[,])Array.CreateInstance(typeof(object), new[] { RowCount, ColumnCount }, new[] { 1, 1 });
                foreach (var a in Filled())
                    block[a.Item1 - Row + 1, a.Item2 - Column + 1] = Worksheet.cells[a];
                return block;
            }
            set
            {
                if (value is object[,] block)
                {
                    int rowBase = block.GetLowerBound(0), columnBase = block.GetLowerBound(1);
                    foreach (var a in Addresses())
                    {
                        int r = a.Item1 - Row + rowBase, c = a.Item2 - Column + columnBase;
                        Store(a, r <= block.GetUpperBound(0) && c <= block.GetUpperBound(1) ? block[r, c] : null);
                    }
                }
                else
                {
                    foreach (var a in Addresses())
                        Store(a, value);
                }
            }
        }

        /// <summary>
        /// A DateTime is kept as it is, so Value2 returns a DateTime, where Excel returns the
        /// date's serial number as a double.
        /// </summary>
        private void Store((int, int) address, object value)
        {
            if (value == null || value is DBNull || (value is string text && text == ""))
                Worksheet.cells.Remove(address);
            else if (value is IConvertible && !(value is string) && !(value is bool) && !(value is DateTime))
                Worksheet.cells[address] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            else
                Worksheet.cells[address] = value;
        }

        public object ClearContents()
        {
            foreach (var a in Filled())
                if (kind != Kind.Constants || !IsFormula(Worksheet.cells[a]))
                    Worksheet.cells.Remove(a);
            return true;
        }

        /// <summary>The cells holding a constant; none found throws, as Excel does.</summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            // Type and Value are ignored here. The range returned spans the whole original range,
            // so its Count includes every cell, where Excel returns only the cells that hold
            // constants.
            if (!Filled().Any(a => !IsFormula(Worksheet.cells[a])))
                throw new COMException("No cells were found.", -2146827284);
            return new Range(Worksheet, Row, Column, RowCount, ColumnCount, Kind.Constants);
        }

        /// <summary>Deletes the rows of this range within its columns; the cells below move up.</summary>
        public object Delete(object Shift = null)
        {
            // Shift is ignored and the cells below always move up. Excel can shift cells left
            // instead, depending on the argument or the range's shape.
            Worksheet.DeleteRows(Row, RowCount, Column, ColumnCount);
            return true;
        }

        public object Locked
        {
            get
            {
                // Only the top-left cell is checked here. Excel returns null when the cells of a
                // range differ.
                var area = Worksheet.lockedAreas.LastOrDefault(l => Row >= l.row && Row < l.row + l.rows && Column >= l.column && Column < l.column + l.columns);
                return area.rows == 0 || area.locked;
            }
            set
            {
                if (RowCount == Worksheet.MaxRows && ColumnCount == Worksheet.MaxColumns)
                    Worksheet.lockedAreas.Clear();
                Worksheet.lockedAreas.Add((Row, Column, RowCount, ColumnCount, (bool)value));
            }
        }

        public object Select()
        {
            Worksheet.Parent.Application.Selection = this;
            return true;
        }
    }

    public class ListObjects : IEnumerable<ListObject>
    {
        private readonly Worksheet sheet;
        private readonly List<ListObject> tables = new List<ListObject>();

        internal ListObjects(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public ListObject this[string name]
        {
            get
            {
                ListObject table = Find(name);
                if (table == null)
                    throw new COMException("Invalid index.", unchecked((int)0x8002000B));
                return table;
            }
        }

        internal ListObject Find(string name) => tables.FirstOrDefault(t => t.Name == name);

        internal ListObject Add(string name, Range headerStart, string[] headers)
        {
            var table = new ListObject(sheet, name, headerStart.Row, headerStart.Column, headers.Length);
            for (int c = 0; c < headers.Length; c++)
                sheet.cells[(headerStart.Row, headerStart.Column + c)] = headers[c];
            tables.Add(table);
            return table;
        }

        public IEnumerator<ListObject> GetEnumerator() => tables.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ListObject
    {
        private readonly Worksheet sheet;
        private int headerRow;
        private readonly int column;
        private int columns;
        private int bodyRows = 1;

        internal ListObject(Worksheet sheet, string name, int headerRow, int column, int columns)
        {
            this.sheet = sheet;
            Name = name;
            this.headerRow = headerRow;
            this.column = column;
            this.columns = columns;
            AutoFilter = new AutoFilter();
        }

        public string Name { get; }
        public bool ShowAutoFilter { get; set; } = true;
        public AutoFilter AutoFilter { get; }
        public Sort Sort { get; } = new Sort();
        public bool ShowTotals { get; set; }

        /// <summary>The header row and the data body.</summary>
        public Range Range => new Range(sheet, headerRow, column, bodyRows + 1, columns);
        public Range DataBodyRange => new Range(sheet, headerRow + 1, column, bodyRows, columns);

        /// <summary>
        /// The table takes the new range, which keeps its header row. New rows get the formulas of
        /// the first data row, as Excel fills a calculated column.
        /// </summary>
        public void Resize(Range Range)
        {
            // Only the size of the new range is used here and its position is not checked. Excel
            // rejects a range whose header row moves.
            int oldRows = bodyRows;
            bodyRows = Math.Max(Range.Rows.Count - 1, 1);
            columns = Range.Columns.Count;
            for (int c = column; c < column + columns; c++)
            {
                if (sheet.cells.TryGetValue((headerRow + 1, c), out object first) && first is string text && text.StartsWith("="))
                    for (int r = headerRow + 1 + oldRows; r <= headerRow + bodyRows; r++)
                        sheet.cells[(r, c)] = first;
            }
        }

        internal void RowsDeleted(int row, int count)
        {
            int first = headerRow + 1, last = headerRow + bodyRows;
            int overlap = Math.Max(0, Math.Min(last, row + count - 1) - Math.Max(first, row) + 1);
            if (headerRow > row + count - 1)
                headerRow -= count;
            else
                bodyRows = Math.Max(bodyRows - overlap, 1);
        }
    }

    public class AutoFilter
    {
        public bool FilterMode { get; internal set; }

        public void ShowAllData()
        {
            if (!FilterMode)
                throw new COMException("ShowAllData method of Worksheet class failed", unchecked((int)0x800A03EC));
            FilterMode = false;
        }
    }

    public class Sort
    {
        public SortFields SortFields { get; } = new SortFields();
    }

    /// <summary>No sort is ever set here, so there is nothing to clear.</summary>
    public class SortFields
    {
        public void Clear()
        {
        }
    }
}
