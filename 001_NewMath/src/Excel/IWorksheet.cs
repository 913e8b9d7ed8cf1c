namespace NewMath.Excel
{
    public interface IWorksheet
    {
        /// <summary>
        /// The range of all cells of the sheet.
        /// </summary>
        Range GetRange(Worksheet worksheet);
    }
}
