/*
 * Converts colours between System.Drawing.Color and the OLE integer form. -4142 stands for no
 * colour in both directions: it maps to null, and null maps back to it.
 */
using System.Drawing;

namespace NewMath.Excel
{
	public static class ExcelColorHelper
	{
        const int _emptyColor = -4142;

		public static Color? ConvertFromExcel(int color)
        {
            if (color == _emptyColor)
            {
                return null;
            }
            return ColorTranslator.FromOle(color);
        }

		/// <summary>
		/// For boxed values, int and long are converted (long is cast to int first); anything else,
		/// null included, gives null.
		/// </summary>
		public static Color? ConvertFromExcel(object color)
        {
            switch (color)
            {
            case int intColor:
                return ConvertFromExcel(intColor);
            case long longColor:
                return ConvertFromExcel((int)longColor);
            default:
                return null;
            }
        }

		public static int ConvertToExcel(Color? color)
        {
            if (color != null)
            {
                return ColorTranslator.ToOle((Color)color);
            }
            return _emptyColor;
        }
    }
}
