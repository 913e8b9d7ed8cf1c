/*
 * Reads and writes the fill colour of one Range through the provider; a null colour is passed as
 * given in both directions.
 */
using System;
using System.Drawing;

namespace NewMath.Excel
{
	public sealed class Interior: ExcelSubType<Range>
	{
		internal Interior(IExcelProvider excelProvider, Range range):
            base(excelProvider, range)
        {}

		public Color? Color
        {
            get => ExcelProvider.GetInteriorColor(Parent);
            set => ExcelProvider.SetInteriorColor(Parent, value);
        }
    }
}
