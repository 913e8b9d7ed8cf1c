/*
 * Direction that IExcelProvider.Find searches in: forward (xlNext) or backward (xlPrevious).
 */
namespace NewMath.Excel
{
    public enum XlSearchDirection
    {
        xlNext = 1,
        xlPrevious = 2
    }
}
