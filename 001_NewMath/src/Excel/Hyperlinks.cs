/*
 * Adds hyperlinks for one Range. Add passes the parent range, the anchor range and the link
 * details to the provider unchanged.
 */
namespace NewMath.Excel
{
	public sealed class Hyperlinks: ExcelSubType<Range>
	{
		internal Hyperlinks(IExcelProvider excelProvider, Range range):
            base(excelProvider, range)
        { }

		public void Add(Range anchor, string address, string subAddress,
                         string screenTip, string textToDisplay)
        {
            ExcelProvider.AddHyperlink(Parent, anchor, address, subAddress, screenTip, textToDisplay);
        }
	}
}
