/*
 * Writes an .xlsx report with EPPlus: sheets, rows of text from a given row, column widths, a
 * header style and table borders. Col turns a column letter into its number.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace WelsaTro
{
    /// <summary>
    /// Builds the workbook in an in-memory package and writes it to the path given to the
    /// constructor only when Save is called. Sheet indices are zero-based here and are shifted by
    /// one for the workbook's collection, while rows and columns are one-based. A sheet must be
    /// added with AddSheet before any row, style or border refers to its index.
    /// </summary>
    public class TGMTexcel
    {
        private readonly string m_path;
        private readonly ExcelPackage m_package = new ExcelPackage();

        public TGMTexcel(string path) { m_path = path; }

        /// <summary>"A" is 1, "Z" 26, "AA" 27.</summary>
        public static int Col(string letters) => letters.ToUpperInvariant().Aggregate(0, (n, c) => n * 26 + (c - 'A' + 1));

        public static ExcelWorksheet GetWorksheet(string path, int index)
        {
            var package = new ExcelPackage(new FileInfo(path));
            // Returns null when the index is at or past the number of sheets.
            return package.Workbook.Worksheets.Count > index ? package.Workbook.Worksheets[index + 1] : null;
        }

        private ExcelWorksheet Sheet(int index) => m_package.Workbook.Worksheets[index + 1];

        public void AddSheet(string name) => m_package.Workbook.Worksheets.Add(name);

        public void AddRow(int sheet, int row, object[] values)
        {
            // values[i] goes to column i + 1, so the first value lands in column A.
            for (int i = 0; i < values.Length; i++) Sheet(sheet).Cells[row, i + 1].Value = values[i];
        }

        public void SetAutoFitContent(int sheet, int column) => Sheet(sheet).Column(column).AutoFit();

        public void SetStyle(int sheet, int row, int column, Color foreColor, Color backColor, bool bold)
        {
            var cell = Sheet(sheet).Cells[row, column];
            cell.Style.Font.Color.SetColor(foreColor);
            // The fill pattern is set to solid before the background colour, because EPPlus needs
            // a pattern for a fill colour.
            cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
            cell.Style.Fill.BackgroundColor.SetColor(backColor);
            cell.Style.Font.Bold = bold;
        }

        public void DrawTable(int sheet, int fromRow, int fromCol, int toRow, int toCol)
        {
            var border = Sheet(sheet).Cells[fromRow, fromCol, toRow, toCol].Style.Border;
            // The thin borders are set on every cell of the range, not only on its outline.
            border.Top.Style = border.Bottom.Style = border.Left.Style = border.Right.Style = ExcelBorderStyle.Thin;
        }

        public void Save() => m_package.SaveAs(new FileInfo(m_path));
    }
}
