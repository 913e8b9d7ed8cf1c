// Stands in for the spreadsheet application that the NewMath.Excel facade drives: the host behind
// IExcelProvider, IRange and IWorksheet. The work is handed on to ClosedXML; the native objects in
// ReferencedObject are an XLWorkbook, an IXLWorksheet and an IXLRange (Rows and Columns hold
// IXLRangeRows and IXLRangeColumns, which only Count reads). Cell coordinates and worksheet
// indexes are 1-based. Visible and DisplayAlerts are kept but have no effect.
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using NewMath.Excel;
using Range = NewMath.Excel.Range;

namespace Spreadsheet
{
    public class ClosedXmlExcelProvider : IExcelProvider, IRange, IWorksheet
    {
        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        private static XLWorkbook Xl(Workbook workbook) => (XLWorkbook)workbook.ReferencedObject;

        private static IXLWorksheet Xl(Worksheet worksheet) => (IXLWorksheet)worksheet.ReferencedObject;

        private static IXLRange Xl(Range range) => (IXLRange)range.ReferencedObject;

        private Range Wrap(IXLRange range) => new Range(this, range);

        private Worksheet Wrap(IXLWorksheet worksheet) => new Worksheet(this, worksheet);

        /// <summary>
        /// Like the application, a new workbook starts with one sheet.
        /// </summary>
        public Workbook AddWorkbook()
        {
            var workbook = new XLWorkbook();
            workbook.Worksheets.Add();
            return new Workbook(this, workbook);
        }

        public Workbook Open(string fileName)
        {
            // ClosedXML reads only Open XML workbooks such as .xlsx, while the application's Open
            // also takes older formats such as .xls.
            return new Workbook(this, new XLWorkbook(fileName));
        }

        public Workbook Open(byte[] fileData)
        {
            return new Workbook(this, new XLWorkbook(new MemoryStream(fileData)));
        }

        public Workbook Open(Stream fileStream)
        {
            return new Workbook(this, new XLWorkbook(fileStream));
        }

        public void Close(Workbook workbook)
        {
            Xl(workbook).Dispose();
        }

        public void SaveAs(Workbook workbook, string fileName)
        {
            Xl(workbook).SaveAs(fileName);
        }

        public int GetWorksheetsCount(Workbook workbook)
        {
            return Xl(workbook).Worksheets.Count;
        }

        public Worksheet GetWorksheet(Workbook workbook, int index)
        {
            return Wrap(Xl(workbook).Worksheet(index));
        }

        public Worksheet AddWorksheet(Workbook workbook)
        {
            // The application inserts a sheet added without arguments before the active sheet;
            // here the new sheet always goes after the last one.
            return Wrap(Xl(workbook).Worksheets.Add());
        }

        public string GetName(Worksheet worksheet)
        {
            return Xl(worksheet).Name;
        }

        public void SetName(Worksheet worksheet, string name)
        {
            Xl(worksheet).Name = name;
        }

        public Range GetCell(Worksheet worksheet, int row, int column)
        {
            return Wrap(Xl(worksheet).Range(row, column, row, column));
        }

        /// <summary>
        /// An empty sheet gives A1, as in the application.
        /// </summary>
        public Range GetUsedRange(Worksheet worksheet)
        {
            var sheet = Xl(worksheet);
            return Wrap(sheet.RangeUsed(XLCellsUsedOptions.All) ?? sheet.Range(1, 1, 1, 1));
        }

        public Range GetRange(Worksheet worksheet)
        {
            return Wrap(Xl(worksheet).Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));
        }

        public void Delete(Worksheet worksheet)
        {
            Xl(worksheet).Delete();
        }

        public void AddName(Worksheet worksheet, string name, Range cell)
        {
            Xl(worksheet).DefinedNames.Add(name, Xl(cell));
        }

        public void AutoFit(Worksheet worksheet, Range range)
        {
            var address = Xl(range).RangeAddress;
            Xl(worksheet).Columns(address.FirstAddress.ColumnNumber, address.LastAddress.ColumnNumber).AdjustToContents();
        }

        /// <summary>
        /// A colour draws thin borders around and inside the range in that colour; null removes
        /// them.
        /// </summary>
        public void SetBordersColor(Range range, Color? color)
        {
            var border = Xl(range).Style.Border;
            if (color == null)
            {
                border.OutsideBorder = XLBorderStyleValues.None;
                border.InsideBorder = XLBorderStyleValues.None;
                return;
            }

            border.OutsideBorder = XLBorderStyleValues.Thin;
            border.InsideBorder = XLBorderStyleValues.Thin;
            border.OutsideBorderColor = XLColor.FromColor(color.Value);
            border.InsideBorderColor = XLColor.FromColor(color.Value);
        }

        public Color? GetInteriorColor(Range range)
        {
            var fill = Xl(range).FirstCell().Style.Fill;
            if (fill.PatternType == XLFillPatternValues.None)
            {
                return null;
            }

            return fill.BackgroundColor.Color;
        }

        public void SetInteriorColor(Range range, Color? color)
        {
            var fill = Xl(range).Style.Fill;
            if (color == null)
            {
                fill.PatternType = XLFillPatternValues.None;
                return;
            }

            fill.BackgroundColor = XLColor.FromColor(color.Value);
        }

        public void SetFontBold(Range range, bool bold)
        {
            Xl(range).Style.Font.Bold = bold;
        }

        /// <summary>
        /// The link goes on the anchor's first cell: to address (with subAddress as its location)
        /// or, without an address, to the place subAddress names in the workbook.
        /// </summary>
        public void AddHyperlink(Range parent, Range anchor, string address, string subAddress, string screenTip, string textToDisplay)
        {
            var cell = Xl(anchor).FirstCell();
            var target = string.IsNullOrEmpty(address)
                ? subAddress
                : string.IsNullOrEmpty(subAddress) ? address : address + "#" + subAddress;
            cell.SetHyperlink(new XLHyperlink(target, screenTip));
            if (textToDisplay != null)
            {
                cell.Value = textToDisplay;
            }
        }

        /// <summary>
        /// Finds the first cell whose text contains what, ignoring case, in the given order and
        /// direction; null when none does.
        /// </summary>
        public Range Find(Range range, string what, XlSearchOrder searchOrder, XlSearchDirection searchDirection)
        {
            var cells = Xl(range).CellsUsed()
                .Where(c => c.GetFormattedString(CultureInfo.CurrentCulture).IndexOf(what, System.StringComparison.CurrentCultureIgnoreCase) >= 0);
            var ordered = searchOrder == XlSearchOrder.xlByColumns
                ? cells.OrderBy(c => c.Address.ColumnNumber).ThenBy(c => c.Address.RowNumber)
                : cells.OrderBy(c => c.Address.RowNumber).ThenBy(c => c.Address.ColumnNumber);
            var found = searchDirection == XlSearchDirection.xlPrevious ? ordered.LastOrDefault() : ordered.FirstOrDefault();
            return found == null ? null : Wrap(found.AsRange());
        }

        public void AddComment(Range range, string comment)
        {
            Xl(range).FirstCell().CreateComment().AddText(comment);
        }

        /// <summary>
        /// The value of the range's first cell: null when blank, else a bool, double, string,
        /// DateTime or TimeSpan.
        /// </summary>
        public object GetValue(Range range)
        {
            // For a range of more than one cell the application gives a two-dimensional array of
            // values; this stub reads only the first cell and gives a single value.
            var value = Xl(range).FirstCell().Value;
            switch (value.Type)
            {
                case XLDataType.Blank:
                    return null;
                case XLDataType.Boolean:
                    return value.GetBoolean();
                case XLDataType.Number:
                    return value.GetNumber();
                case XLDataType.DateTime:
                    return value.GetDateTime();
                case XLDataType.TimeSpan:
                    return value.GetTimeSpan();
                default:
                    // An error cell also ends up here and comes back as text, whereas the
                    // application gives an Int32 error code for it.
                    return value.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Like GetValue, but dates and times come as their serial numbers.
        /// </summary>
        public object GetValue2(Range range)
        {
            var value = Xl(range).FirstCell().Value;
            if (value.IsDateTime || value.IsTimeSpan)
            {
                return value.GetUnifiedNumber();
            }

            return GetValue(range);
        }

        public void SetValue(Range range, object value)
        {
            Xl(range).Value = XLCellValue.FromObject(value, CultureInfo.CurrentCulture);
        }

        public void SetValue2(Range range, object value)
        {
            SetValue(range, value);
        }

        public void SetFormula(Range range, string formula)
        {
            Xl(range).FormulaA1 = formula;
        }

        public void SetNumberFormat(Range range, string numberFormat)
        {
            Xl(range).Style.NumberFormat.Format = numberFormat;
        }

        public void SetOrientation(Range range, int orientation)
        {
            Xl(range).Style.Alignment.TextRotation = orientation;
        }

        public int GetRow(Range range)
        {
            return Xl(range).RangeAddress.FirstAddress.RowNumber;
        }

        public int GetColumn(Range range)
        {
            return Xl(range).RangeAddress.FirstAddress.ColumnNumber;
        }

        /// <summary>
        /// Cells of a range; rows of Rows, columns of Columns.
        /// </summary>
        public int GetCount(Range range)
        {
            switch (range.ReferencedObject)
            {
                case IXLRangeRows rows:
                    return rows.Count();
                case IXLRangeColumns columns:
                    return columns.Count();
                default:
                    return Xl(range).RowCount() * Xl(range).ColumnCount();
            }
        }

        public Range GetEntireColumn(Range range)
        {
            var xlRange = Xl(range);
            var address = xlRange.RangeAddress;
            return Wrap(xlRange.Worksheet.Range(1, address.FirstAddress.ColumnNumber, XLHelper.MaxRowNumber, address.LastAddress.ColumnNumber));
        }

        public Range GetEntireRow(Range range)
        {
            var xlRange = Xl(range);
            var address = xlRange.RangeAddress;
            return Wrap(xlRange.Worksheet.Range(address.FirstAddress.RowNumber, 1, address.LastAddress.RowNumber, XLHelper.MaxColumnNumber));
        }

        public Range GetRows(Range range)
        {
            return new Range(this, Xl(range).Rows());
        }

        public Range GetColumns(Range range)
        {
            return new Range(this, Xl(range).Columns());
        }

        public Range GetRange(Range range, int row, int column)
        {
            return Wrap(Xl(range).Range(row, column, row, column));
        }

        public Range GetRange(Range range, int upperRow, int leftCell, int lowerRow, int rightCell)
        {
            return Wrap(Xl(range).Range(upperRow, leftCell, lowerRow, rightCell));
        }
    }
}
