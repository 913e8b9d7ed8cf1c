/*
 * Entry points for obtaining a Workbook. Add creates one, and the three Open overloads load from a
 * file name, raw bytes or a stream; in every case the provider builds and returns the wrapper.
 */
using System.IO;

namespace NewMath.Excel
{
	public sealed class Workbooks
	{
        readonly IExcelProvider _excelProvider;

        public Workbooks(IExcelProvider excelProvider)
        {
            _excelProvider = excelProvider;
        }

		public Workbook Add()
        {
            return _excelProvider.AddWorkbook();
        }

		public Workbook Open(string fileName)
        {
            return _excelProvider.Open(fileName);
        }

		public Workbook Open(byte[] fileData)
        {
            return _excelProvider.Open(fileData);
        }

		public Workbook Open(Stream fileStream)
        {
            return _excelProvider.Open(fileStream);
        }
    }
}
