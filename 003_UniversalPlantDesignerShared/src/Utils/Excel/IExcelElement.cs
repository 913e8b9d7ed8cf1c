/*
 * Spreadsheet access over GemBox worksheets: a sheet is chosen by name through SetActive, and
 * cells are read as text, number or date, written, colored and tested for color, with the workbook
 * saved to a stream.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniversalPlantDesignerShared.Utils.Excel
{
    public interface IExcelElement
	{
		string ActiveSheet { get;  }
		IEnumerable<ExcelWorksheet> Worksheets { get; }
		bool SetActive(string sheetName);

        int CellRangeColumns { get; }
		int CellRangeRows { get; }

		string GetValue(int line, int column);

        double? GetValueDouble(int line, int column);

        DateTime? GetValueDate(int line, int column);

        void SetValue(int line, int column, object value);

		void Save(System.IO.Stream stream);

		void SetCellColor(int line, int column, Color color);

		/// <summary>
		/// Follows the Try pattern: result is meaningful only when true is returned.
		/// </summary>
		bool TryGetColor(int line, int column, out Color result);

        void AddWorksheet(string sheetName);
	}
}
