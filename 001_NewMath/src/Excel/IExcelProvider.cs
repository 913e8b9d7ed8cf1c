using System.Drawing;
using System.IO;

namespace NewMath.Excel
{
    /// <summary>
    /// The spreadsheet host behind the facade. It builds the wrappers itself (new Workbook,
    /// Worksheet and Range around its native objects) and acts on their ReferencedObject.
    /// Worksheet indexes and cell coordinates are 1-based.
    /// </summary>
    public interface IExcelProvider
    {
        bool Visible { get; set; }

        bool DisplayAlerts { get; set; }

        Workbook AddWorkbook();

        Workbook Open(string fileName);

        Workbook Open(byte[] fileData);

        Workbook Open(Stream fileStream);

        void Close(Workbook workbook);

        void SaveAs(Workbook workbook, string fileName);

        int GetWorksheetsCount(Workbook workbook);

        Worksheet GetWorksheet(Workbook workbook, int index);

        Worksheet AddWorksheet(Workbook workbook);

        string GetName(Worksheet worksheet);

        void SetName(Worksheet worksheet, string name);

        Range GetCell(Worksheet worksheet, int row, int column);

        Range GetUsedRange(Worksheet worksheet);

        void Delete(Worksheet worksheet);

        void AddName(Worksheet worksheet, string name, Range cell);

        void AutoFit(Worksheet worksheet, Range range);

        void SetBordersColor(Range range, Color? color);

        /// <summary>
        /// Null when the range has no fill.
        /// </summary>
        Color? GetInteriorColor(Range range);

        void SetInteriorColor(Range range, Color? color);

        void SetFontBold(Range range, bool bold);

        void AddHyperlink(Range parent, Range anchor, string address, string subAddress, string screenTip, string textToDisplay);

        /// <summary>
        /// Returns null when the value is not found.
        /// </summary>
        Range Find(Range range, string what, XlSearchOrder searchOrder, XlSearchDirection searchDirection);

        void AddComment(Range range, string comment);

        object GetValue(Range range);

        void SetValue(Range range, object value);

        object GetValue2(Range range);

        void SetValue2(Range range, object value);

        void SetFormula(Range range, string formula);

        void SetNumberFormat(Range range, string numberFormat);

        void SetOrientation(Range range, int orientation);

        int GetRow(Range range);

        int GetColumn(Range range);

        int GetCount(Range range);

        Range GetEntireColumn(Range range);

        Range GetEntireRow(Range range);

        Range GetRows(Range range);

        Range GetColumns(Range range);
    }
}
