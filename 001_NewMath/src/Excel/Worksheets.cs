/*
 * Looks up and adds the worksheets of one Workbook. Indexes are 1-based: the number indexer
 * accepts 1 to Count and throws ArgumentOutOfRangeException outside that range, and the name
 * indexer walks those indexes.
 */
using System;

namespace NewMath.Excel
{
	public sealed class Worksheets: ExcelSubType<Workbook>
	{
		public Worksheets(IExcelProvider excelProvider, Workbook workbook):
            base(excelProvider, workbook)
        { }

		public int Count => ExcelProvider.GetWorksheetsCount(Parent);

		public Worksheet this[int index]
        {
            get
            {
                // Count is fetched from the provider on each check, so it follows sheets added or
                // deleted in the meantime.
                if (index < 1 || index > Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return ExcelProvider.GetWorksheet(Parent, index);
            }
        }

		public Worksheet this[string name]
        {
            get
            {
                // A linear search with an exact, case-sensitive name match. The first match wins,
                // and null means no sheet has that name. Count and each sheet name are read from
                // the provider on every pass.
                for (int i = 1; i <= Count; i++)
                {
                    Worksheet worksheet = this[i];
                    if (worksheet.Name == name)
                    {
                        return worksheet;
                    }
                }

                return null;
            }
        }

		public Worksheet Add()
        {
            return ExcelProvider.AddWorksheet(Parent);
        }
    }
}
