// Stand-in for the FlexCell grid control: holds the cells, hands the drawing to a DataGridView docked inside it
// (row 0 = its column headers, column 0 = row numbers when DisplayRowNumber), and exports the cells through NPOI.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace FlexCell
{
    public enum AlignmentEnum { General, GeneralRight, RightCenter, RightBottom, BottomRight, RightDow, RightIn, RightMiddle, ScaleRight, ccAlignCenter, ALPHA_RIGHT }
    public enum MaskEnum { General, Numeric, Number, Currency, CurrencyMask, Decimal, DecimalMask, Decimal_Mask, Digital, Float, FloatGeneral, Integer, LongReal, TypeNumeric, ccNumberMask, eNumeric, enmNumber }
    public enum CellTypeEnum { TextBox, CheckBox }

    public class Cell
    {
        private readonly Grid grid;
        private readonly int row, col;
        internal Cell(Grid grid, int row, int col) { this.grid = grid; this.row = row; this.col = col; }
        // A CheckBox cell reads "2" when ticked (Frmdataupdate tests for "2") and "1" once unticked.
        public string Text { get { return grid.GetText(row, col); } set { grid.SetText(row, col, value); } }
    }

    public class Column
    {
        private readonly Grid grid;
        private readonly int col;
        private MaskEnum mask;
        private AlignmentEnum alignment;
        private int decimalLength;
        private CellTypeEnum cellType;
        internal Column(Grid grid, int col) { this.grid = grid; this.col = col; }
        public MaskEnum Mask { get { return mask; } set { mask = value; grid.UpdateColumn(col); } }
        public AlignmentEnum Alignment { get { return alignment; } set { alignment = value; grid.UpdateColumn(col); } }
        public int DecimalLength { get { return decimalLength; } set { decimalLength = value; grid.UpdateColumn(col); } }
        public CellTypeEnum CellType { get { return cellType; } set { cellType = value; grid.UpdateColumn(col); } }
        public void AutoFit() { grid.AutoFit(col); }
    }

    public class Grid : Control
    {
        private readonly DataGridView view = new DataGridView();
        private readonly Dictionary<(int, int), string> cells = new Dictionary<(int, int), string>();
        private readonly Dictionary<int, Column> columns = new Dictionary<int, Column>();
        private int rows = 1, cols = 1;
        private bool displayRowNumber;

        public Grid()
        {
            view.Dock = DockStyle.Fill;
            view.VirtualMode = true;
            view.AllowUserToAddRows = false;
            view.AllowUserToDeleteRows = false;
            view.RowHeadersVisible = false;
            view.CellValueNeeded += (s, e) => e.Value = view.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn ? (object)(GetText(e.RowIndex + 1, e.ColumnIndex) == "2") : Display(e.RowIndex + 1, e.ColumnIndex);
            view.CellValuePushed += (s, e) => SetText(e.RowIndex + 1, e.ColumnIndex, e.Value is bool ? ((bool)e.Value ? "2" : "1") : System.Convert.ToString(e.Value));
            view.CellContentClick += (s, e) => { if (view.CurrentCell is DataGridViewCheckBoxCell) view.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Controls.Add(view);
            Sync(true);
        }

        public int Rows { get { return rows; } set { rows = value; Sync(true); } }
        public int Cols { get { return cols; } set { cols = value; Sync(false); } }
        public bool DisplayRowNumber { get { return displayRowNumber; } set { displayRowNumber = value; view.Invalidate(); } }
        public Color GridColor { get { return view.GridColor; } set { view.GridColor = value; } }
        public new Font DefaultFont { get { return view.DefaultCellStyle.Font ?? Font; } set { view.DefaultCellStyle.Font = value; } }
        public Image CheckedImage { get; set; }
        public Image UncheckedImage { get; set; }

        public Cell Cell(int row, int col) { return new Cell(this, row, col); }

        public Column Column(int col)
        {
            Column c;
            if (!columns.TryGetValue(col, out c)) columns[col] = c = new Column(this, col);
            return c;
        }

        internal string GetText(int row, int col)
        {
            string text;
            return cells.TryGetValue((row, col), out text) ? text : "";
        }

        internal void SetText(int row, int col, string text)
        {
            cells[(row, col)] = text ?? "";
            if (col >= view.ColumnCount) return;
            if (row == 0) view.Columns[col].HeaderText = text;
            else view.Invalidate();
        }

        // The text shown and exported: row numbers in column 0, numeric-masked text with DecimalLength decimals.
        private string Display(int row, int col)
        {
            if (col == 0 && row > 0 && displayRowNumber) return row.ToString();
            string text = GetText(row, col);
            if (row == 0 || !columns.ContainsKey(col)) return text;
            decimal d;
            if (columns[col].Mask != MaskEnum.General && decimal.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d))
                return d.ToString("F" + columns[col].DecimalLength);
            return text;
        }

        // Fits the view to Rows/Cols. Setting one of them drops the cells (and column settings) past it;
        // all others are kept, also those written before Rows/Cols were set.
        private void Sync(bool byRow)
        {
            foreach (var key in new List<(int, int)>(cells.Keys))
                if (byRow ? key.Item1 >= rows : key.Item2 >= cols) cells.Remove(key);
            foreach (int key in new List<int>(columns.Keys))
                if (!byRow && key >= cols) columns.Remove(key);
            while (view.ColumnCount > cols) view.Columns.RemoveAt(view.ColumnCount - 1);
            view.RowCount = 0;
            while (view.ColumnCount < cols) view.Columns.Add(MakeColumn(view.ColumnCount));
            view.RowCount = rows > 1 ? rows - 1 : 0;
        }

        private DataGridViewColumn MakeColumn(int col)
        {
            bool check = columns.ContainsKey(col) && columns[col].CellType == CellTypeEnum.CheckBox;
            DataGridViewColumn c = check ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
            c.HeaderText = GetText(0, col);
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            if (col == 0) { c.ReadOnly = true; c.Frozen = true; c.Width = 40; c.DefaultCellStyle.BackColor = SystemColors.Control; }
            if (columns.ContainsKey(col)) c.DefaultCellStyle.Alignment = Align(columns[col].Alignment);
            return c;
        }

        internal void UpdateColumn(int col)
        {
            if (col >= view.ColumnCount) return;
            view.Columns[col].DefaultCellStyle.Alignment = Align(columns[col].Alignment);
            view.InvalidateColumn(col);
            if (view.Columns[col] is DataGridViewCheckBoxColumn == (columns[col].CellType == CellTypeEnum.CheckBox)) return;
            int count = view.RowCount;
            view.RowCount = 0;
            view.Columns.RemoveAt(col);
            view.Columns.Insert(col, MakeColumn(col));
            view.RowCount = count;
        }

        internal void AutoFit(int col)
        {
            if (col < view.ColumnCount) view.AutoResizeColumn(col, DataGridViewAutoSizeColumnMode.AllCells);
        }

        private static DataGridViewContentAlignment Align(AlignmentEnum a)
        {
            if (a == AlignmentEnum.General) return DataGridViewContentAlignment.MiddleLeft;
            if (a == AlignmentEnum.ccAlignCenter) return DataGridViewContentAlignment.MiddleCenter;
            if (a == AlignmentEnum.RightBottom || a == AlignmentEnum.BottomRight) return DataGridViewContentAlignment.BottomRight;
            return DataGridViewContentAlignment.MiddleRight;
        }

        // Writes every cell as shown (header row and row numbers included) to an .xls (HSSF) or .xlsx (XSSF) workbook;
        // numeric-masked cells go in as numbers. An empty path asks for one. Returns whether it wrote.
        public bool ExportToExcel(string path, bool a, bool b)
        {
            if (string.IsNullOrEmpty(path))
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.Filter = "Excel (*.xls)|*.xls|Excel (*.xlsx)|*.xlsx";
                    if (dialog.ShowDialog() != DialogResult.OK) return false;
                    path = dialog.FileName;
                }
            }
            IWorkbook book = path.EndsWith(".xlsx", System.StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            var styles = new Dictionary<int, ICellStyle>();
            for (int r = 0; r < rows; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < cols; c++)
                {
                    string text = Display(r, c);
                    if (text == "") continue;
                    ICell cell = row.CreateCell(c);
                    double d;
                    if (r > 0 && c > 0 && columns.ContainsKey(c) && columns[c].Mask != MaskEnum.General && columns[c].CellType != CellTypeEnum.CheckBox
                        && double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d))
                    {
                        cell.SetCellValue(d);
                        if (!styles.ContainsKey(c))
                        {
                            styles[c] = book.CreateCellStyle();
                            styles[c].DataFormat = book.CreateDataFormat().GetFormat(columns[c].DecimalLength > 0 ? "0." + new string('0', columns[c].DecimalLength) : "0");
                        }
                        cell.CellStyle = styles[c];
                    }
                    else cell.SetCellValue(text);
                }
            }
            using (var file = new FileStream(path, FileMode.Create, FileAccess.Write)) book.Write(file);
            return true;
        }
    }
}
