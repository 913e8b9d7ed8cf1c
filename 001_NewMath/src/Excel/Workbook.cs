/*
 * Wraps one open workbook. Its Worksheets collection is created once and tied to this workbook,
 * while Close and SaveAs go straight to the provider.
 */
namespace NewMath.Excel
{
	public sealed class Workbook: ExcelType
	{
        public readonly Worksheets Worksheets;

		public Workbook(IExcelProvider excelProvider, object referencedObject):
            base(excelProvider, referencedObject)
        {
            Worksheets = new Worksheets(excelProvider, this);
        }

		public void Close()
        {
            ExcelProvider.Close(this);
        }

		public void SaveAs(string filename)
        {
            ExcelProvider.SaveAs(this, filename);
        }
    }
}
