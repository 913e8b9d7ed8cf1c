namespace NewMath.Excel
{
    /// <summary>
    /// Sub-ranges of a range; rows and columns count from 1 at the range's first cell.
    /// </summary>
    public interface IRange
    {
        Range GetRange(Range range, int row, int column);

        Range GetRange(Range range, int upperRow, int leftCell, int lowerRow, int rightCell);
    }
}
