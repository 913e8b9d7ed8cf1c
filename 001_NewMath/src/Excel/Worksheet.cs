/*
 * Wraps one worksheet. Its name, cells, used range and deletion are forwarded to the provider, and
 * its Names collection is created once with this sheet as parent.
 */
namespace NewMath.Excel
{
	public sealed class Worksheet: ExcelType
	{
		public string Name
        {
            get => ExcelProvider.GetName(this);
            set => ExcelProvider.SetName(this, value);
        }

		public Range this[int rowIndex, int columnIndex] => 
            ExcelProvider.GetCell(this, rowIndex, columnIndex);

		public readonly Names Names;

		/// <summary>
		/// Needs the provider to implement IWorksheet as well; otherwise the cast throws
		/// InvalidCastException.
		/// </summary>
		public Range Range => ((IWorksheet)ExcelProvider).GetRange(this);

		public Range UsedRange => ExcelProvider.GetUsedRange(this);

		public Worksheet(IExcelProvider excelProvider, object referencedObject):
            base(excelProvider, referencedObject)
		{
            Names = new Names(excelProvider, this);
        }

		public void Delete()
        {
            ExcelProvider.Delete(this);
        }
    }
}
