/*
 * Whether IExcelProvider.Find walks the range row by row or column by column.
 */
namespace NewMath.Excel
{
    public enum XlSearchOrder
    {
        xlByRows = 1,
        xlByColumns = 2
    }
}
