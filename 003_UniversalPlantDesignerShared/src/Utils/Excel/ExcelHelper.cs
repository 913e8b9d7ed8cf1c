using System;
using System.Linq;

namespace UniversalPlantDesignerShared.Utils.Excel
{
    /// <summary>
    /// Finds columns by their header text in row 0 of the active sheet. The header is read again
    /// at each call, so a sheet made active after construction is searched.
    /// </summary>
    public class ExcelHelper
    {
        private readonly IExcelElement _content;

        public ExcelHelper(IExcelElement content)
        {
            _content = content;
        }

        /// <summary>
        /// Header cells are trimmed and compared ignoring case; -1 when no column has the name.
        /// </summary>
        public int GetColumnIndex(string columnName)
        {
            for (int column = 0; column < _content.CellRangeColumns; column++)
            {
                var header = _content.GetValue(0, column);
                if (header != null && string.Equals(header.Trim(), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }

            return -1;
        }

        public bool HasColumn(string columnName)
        {
            return GetColumnIndex(columnName) != -1;
        }

        public bool HasColumns(string[] columnNames)
        {
            return columnNames.All(HasColumn);
        }
    }
}
