/*
 * Write-only border colour of one Range, passed to the provider together with that range; a null
 * value is passed on as given.
 */
using System;
using System.Drawing;

namespace NewMath.Excel
{
	public sealed class Borders:ExcelSubType<Range>
	{
		internal Borders(IExcelProvider excelProvider, Range range):
            base(excelProvider, range)
        { }

		public Color? Color
        {
            set => ExcelProvider.SetBordersColor(Parent, value);
        }
    }
}
