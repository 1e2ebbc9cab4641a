// Stand-in for the FlexCell grid control. SKELETON: completed by the grid issue.
using System.Drawing;
using System.Windows.Forms;

namespace FlexCell
{
    public enum AlignmentEnum { General, GeneralRight, RightCenter, RightBottom, BottomRight, RightDow, RightIn, RightMiddle, ScaleRight, ccAlignCenter, ALPHA_RIGHT }
    public enum MaskEnum { General, Numeric, Number, Currency, CurrencyMask, Decimal, DecimalMask, Decimal_Mask, Digital, Float, FloatGeneral, Integer, LongReal, TypeNumeric, ccNumberMask, eNumeric, enmNumber }
    public enum CellTypeEnum { TextBox, CheckBox }

    public class Cell
    {
        public string Text { get; set; }
    }

    public class Column
    {
        public MaskEnum Mask { get; set; }
        public AlignmentEnum Alignment { get; set; }
        public int DecimalLength { get; set; }
        public CellTypeEnum CellType { get; set; }
        public void AutoFit() { }
    }

    public class Grid : Control
    {
        public int Rows { get; set; }
        public int Cols { get; set; }
        public bool DisplayRowNumber { get; set; }
        public Color GridColor { get; set; }
        public new Font DefaultFont { get; set; }
        public Image CheckedImage { get; set; }
        public Image UncheckedImage { get; set; }
        public Cell Cell(int row, int col) { return new Cell(); }
        public Column Column(int col) { return new Column(); }
        public bool ExportToExcel(string path, bool a, bool b) { return false; }
    }
}
