/*
 * Registers defined names on one Worksheet. Add hands the worksheet, the name and the target cell
 * to the provider.
 */
namespace NewMath.Excel
{
    public sealed class Names : ExcelSubType<Worksheet>
    {
        internal Names(IExcelProvider excelProvider, Worksheet worksheet) :
            base(excelProvider, worksheet)
        { }

        public void Add(string name, Range cell)
        {
            ExcelProvider.AddName(Parent, name, cell);
        }
    }
}
