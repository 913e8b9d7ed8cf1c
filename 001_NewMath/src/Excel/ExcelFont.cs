/*
 * Write-only bold flag for the font of one Range, handed straight to the provider.
 */
namespace NewMath.Excel
{
	public sealed class ExcelFont: ExcelSubType<Range>
	{
		internal ExcelFont(IExcelProvider excelProvider, Range range):
            base(excelProvider, range)
        { }

		public bool Bold
        {
            set => ExcelProvider.SetFontBold(Parent, value);
        }
    }
}
