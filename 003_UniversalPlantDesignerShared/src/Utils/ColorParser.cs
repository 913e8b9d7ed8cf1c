/*
 * Reads a color from a color name, a hex string or a spreadsheet cell. The static TryParseColor
 * handles text. An instance binds to one IExcelElement and one column, which ExcelHelper finds
 * once by header name, and TryParseColorFromExcel reads that column for a given row.
 */
using System;
using System.Collections.Generic;
using UniversalPlantDesignerShared.Utils.Excel;
using UnityEngine;

namespace UniversalPlantDesignerShared.Utils
{
    public class ColorParser
    {
        public ColorParser(IExcelElement content, string colorColumnName)
        {
            _content = content;
            var helper = new ExcelHelper(_content);
            // A value of -1 means the column wasn't found; TryParseColorFromExcel checks for it
            // before reading any cell.
            _colorColumnIndex = helper.GetColumnIndex(colorColumnName);
        }

        public static bool TryParseColor(string colorString, out Color color)
        {
            if (colorString != null)
            {
                // Named colors are tried before hex, and names match regardless of case, so "Red"
                // and "RED" both work.
                return _presetColors.TryGetValue(colorString, out color) ||
                       ColorHelper.TryGetColorFromHex(colorString, out color);
            }

            color = Color.black;

            return false;
        }

        public bool TryParseColorFromExcel(int row, out Color color)
        {
            if (_colorColumnIndex == -1)
            {
                color = new Color();

                return false;
            }

            // The cell text is tried first. Only when it is neither a known name nor a hex value
            // does the code fall back to the element's TryGetColor for the same cell.
            return TryParseColor(_content.GetValue(row, _colorColumnIndex), out color)
                    || _content.TryGetColor(row, _colorColumnIndex, out color);
        }

        private readonly int _colorColumnIndex;
        private readonly IExcelElement _content;

        /// <summary>
        /// Contains both the "gray" and the "grey" spelling.
        /// </summary>
        private static readonly Dictionary<string, Color> _presetColors =
            new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
            {
                { "black", Color.black },
                { "blue", Color.blue },
                { "cyan", Color.cyan },
                { "gray", Color.gray },
                { "green", Color.green },
                { "grey", Color.grey },
                { "magenta", Color.magenta },
                { "red", Color.red },
                { "white", Color.white },
                { "yellow", Color.yellow },
            };
    }
}
