/*
 * Wraps one Excel range and forwards each read and write to the provider, passing itself along.
 * Its four helper objects are built once in the constructor with this range as their parent. So
 * range.Font.Bold = true reaches the provider as a call on this range. Several properties are
 * write-only, and Row, Column, Count and the derived ranges are fetched from the provider on every
 * read.
 */
namespace NewMath.Excel
{
	public sealed class Range: ExcelType
	{
        public readonly Borders Borders;
		/// <summary>
		/// The indexers cast the provider to IRange, so they work only when the provider also
		/// implements that interface; otherwise the cast throws InvalidCastException. The
		/// four-argument form takes its bounds in the order upper row, left, lower row, right.
		/// </summary>
		public Range this[int rowIndex, int columnIndex] => ((IRange)ExcelProvider).GetRange(this, rowIndex, columnIndex);

		public Range this[int upperRow, int leftCell, int lowerRow, int rightCell] => ((IRange)ExcelProvider).GetRange(this, upperRow, leftCell, lowerRow, rightCell);

		public readonly Interior Interior;
		
		public readonly ExcelFont Font;

		public readonly Hyperlinks Hyperlinks;

		public Range(IExcelProvider excelProvider, object referencedObject): 
            base(excelProvider, referencedObject)
        {
            Borders = new Borders(excelProvider, this);
            Interior = new Interior(excelProvider, this);
            Font = new ExcelFont(excelProvider, this);
            Hyperlinks = new Hyperlinks(excelProvider, this);
        }

		/// <summary>
		/// Searches within this range; the provider decides what comes back when nothing is found.
		/// </summary>
		public Range Find(string what, XlSearchOrder searchOrder, XlSearchDirection searchDirection)
        {
            return ExcelProvider.Find(this, what, searchOrder, searchDirection);
        }

		/// <summary>
		/// AutoFit needs the sheet that holds the range, and the provider receives the sheet first.
		/// </summary>
		public void AutoFit(Worksheet sheet)
        {
            ExcelProvider.AutoFit(sheet, this);
        }

		public void AddComment(string comment)
        {
            ExcelProvider.AddComment(this, comment);
        }

		/// <summary>
		/// Value and Value2 are separate provider calls; how they differ is up to the provider.
		/// </summary>
		public object Value
        {
            get => ExcelProvider.GetValue(this);
            set => ExcelProvider.SetValue(this, value);
        }

		public object Value2
        {
            get => ExcelProvider.GetValue2(this);
            set => ExcelProvider.SetValue2(this, value);
        }

		public string Formula
        {
            set => ExcelProvider.SetFormula(this, value);
        }

		public string NumberFormat
        {
            set => ExcelProvider.SetNumberFormat(this, value);
        }

		public int Orientation
        {
            set => ExcelProvider.SetOrientation(this, value);
        }

		public int Row => ExcelProvider.GetRow(this);

		public int Column => ExcelProvider.GetColumn(this);

		public Range EntireColumn => ExcelProvider.GetEntireColumn(this);

		public Range EntireRow => ExcelProvider.GetEntireRow(this);

		public Range Rows => ExcelProvider.GetRows(this);

		public Range Columns => ExcelProvider.GetColumns(this);

		public int Count => ExcelProvider.GetCount(this);
    }
}
