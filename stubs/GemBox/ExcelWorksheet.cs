// Stands in for the spreadsheet component's worksheet type (GemBox.Spreadsheet.ExcelWorksheet),
// which is not served: IExcelElement names it as the element type of Worksheets, and no member
// of it is called.
namespace GemBox.Spreadsheet
{
    public class ExcelWorksheet
    {
    }
}
