/*
 * Root wrapper over an IExcelProvider. Its visibility and alert flags read and write straight
 * through to the provider, and each read of Workbooks builds a new Workbooks object over the same
 * provider.
 */
namespace NewMath.Excel
{
	public class Excel
	{
        /// <summary>
        /// Shared instance slot; nothing in this class assigns it.
        /// </summary>
        public static Excel GlobalExcel;
        readonly IExcelProvider _excelProvider;

		public Excel(IExcelProvider excelProvider)
        {
            _excelProvider = excelProvider;
        }

		public bool Visible {
            get => _excelProvider.Visible; set => _excelProvider.Visible = value;
        }
        
		public bool DisplayAlerts {
            get => _excelProvider.DisplayAlerts; set => _excelProvider.DisplayAlerts = value;
        }

		public Workbooks Workbooks => 
            new Workbooks(_excelProvider);
    }
}
