// Stands in for the spreadsheet component behind 003's IExcelElement: a workbook whose cell
// reads and writes go to the active sheet. The work is handed on to ClosedXML. Lines and columns
// are 0-based (cell line + 1, column + 1); the sizes are the last used row and column numbers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using GemBox.Spreadsheet;
using UnityEngine;
using UniversalPlantDesignerShared.Utils.Excel;

namespace Spreadsheet
{
    public class ClosedXmlExcelElement : IExcelElement
    {
        private readonly XLWorkbook _workbook;
        private IXLWorksheet _activeSheet;

        /// <summary>
        /// A new workbook without sheets; the first sheet added becomes the active one.
        /// </summary>
        public ClosedXmlExcelElement()
        {
            _workbook = new XLWorkbook();
        }

        /// <summary>
        /// The first sheet of the workbook read is active.
        /// </summary>
        public ClosedXmlExcelElement(Stream stream)
        {
            _workbook = new XLWorkbook(stream);
            _activeSheet = _workbook.Worksheets.FirstOrDefault();
        }

        public string ActiveSheet => _activeSheet?.Name;

        public IEnumerable<ExcelWorksheet> Worksheets => Enumerable.Empty<ExcelWorksheet>();

        public bool SetActive(string sheetName)
        {
            if (!_workbook.Worksheets.TryGetWorksheet(sheetName, out var sheet))
            {
                return false;
            }

            _activeSheet = sheet;
            return true;
        }

        public int CellRangeColumns => _activeSheet.LastColumnUsed(XLCellsUsedOptions.All)?.ColumnNumber() ?? 0;

        public int CellRangeRows => _activeSheet.LastRowUsed(XLCellsUsedOptions.All)?.RowNumber() ?? 0;

        /// <summary>
        /// Null outside the used range and for a blank cell.
        /// </summary>
        private IXLCell GetCell(int line, int column)
        {
            if (line < 0 || column < 0 || line >= CellRangeRows || column >= CellRangeColumns)
            {
                return null;
            }

            var cell = _activeSheet.Cell(line + 1, column + 1);
            return cell.Value.IsBlank ? null : cell;
        }

        /// <summary>
        /// The cell's text as shown; null for a blank cell or one outside the used range.
        /// </summary>
        public string GetValue(int line, int column)
        {
            return GetCell(line, column)?.GetFormattedString(CultureInfo.CurrentCulture);
        }

        public double? GetValueDouble(int line, int column)
        {
            var cell = GetCell(line, column);
            if (cell != null && cell.Value.TryConvert(out double value, CultureInfo.InvariantCulture))
            {
                return value;
            }

            return null;
        }

        public DateTime? GetValueDate(int line, int column)
        {
            var cell = GetCell(line, column);
            if (cell != null && cell.Value.TryConvert(out DateTime value))
            {
                return value;
            }

            return null;
        }

        public void SetValue(int line, int column, object value)
        {
            _activeSheet.Cell(line + 1, column + 1).Value = XLCellValue.FromObject(value, CultureInfo.CurrentCulture);
        }

        public void Save(Stream stream)
        {
            _workbook.SaveAs(stream);
        }

        public void SetCellColor(int line, int column, Color color)
        {
            Color32 color32 = color;
            _activeSheet.Cell(line + 1, column + 1).Style.Fill.BackgroundColor = XLColor.FromArgb(color32.a, color32.r, color32.g, color32.b);
        }

        /// <summary>
        /// The cell's fill colour; false when the cell has no fill or lies outside the used range.
        /// </summary>
        public bool TryGetColor(int line, int column, out Color result)
        {
            result = default(Color);
            if (line < 0 || column < 0 || line >= CellRangeRows || column >= CellRangeColumns)
            {
                return false;
            }

            var fill = _activeSheet.Cell(line + 1, column + 1).Style.Fill;
            if (fill.PatternType == XLFillPatternValues.None)
            {
                return false;
            }

            var color = fill.BackgroundColor.Color;
            result = new Color32(color.R, color.G, color.B, color.A);
            return true;
        }

        public void AddWorksheet(string sheetName)
        {
            var sheet = _workbook.Worksheets.Add(sheetName);
            if (_activeSheet == null)
            {
                _activeSheet = sheet;
            }
        }
    }
}
