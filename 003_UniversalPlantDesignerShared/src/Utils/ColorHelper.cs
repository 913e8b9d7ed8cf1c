/*
 * Converts between hex color strings and Unity colors. Parsing accepts "RRGGBB" or "RRGGBBAA" with
 * an optional leading '#'. Formatting writes the same layout in uppercase.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace UniversalPlantDesignerShared.Utils
{
    public class ColorHelper
    {
        /// <summary>
        /// Returns black when the text can't be parsed, which is the same value "#000000" produces.
        /// </summary>
        public static Color GetColorFromHex(string hex)
        {
            TryGetColorFromHex(hex, out var color);

            return color;
        }

        public static bool TryGetColorFromHex(string hex, out Color color)
        {
            // Set first, so every false return leaves color black.
            color = Color.black;

            if (hex.StartsWith("#", StringComparison.Ordinal))
            {
                hex = hex.Substring(1);
            }

            // The length is checked after the '#' is removed, so three-digit shorthand such as
            // "#FFF" is rejected.
            if (hex.Length != 6 && hex.Length != 8)
            {
                return false;
            }

            // Six-digit input is fully opaque.
            int valueA = 255;

            if (!int.TryParse(hex.Substring(0, 2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out var valueR) ||
                !int.TryParse(hex.Substring(2, 2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out var valueG) ||
                !int.TryParse(hex.Substring(4, 2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out var valueB))
            {
                return false;
            }

            if (hex.Length == 8 && !int.TryParse(hex.Substring(6, 2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out valueA))
            {
                return false;
            }

            // Channels are scaled to the range 0..1. For example, "#FF8000" gives r 1, g about
            // 0.502, b 0 and a 1.
            color.r = valueR / 255.0f;
            color.g = valueG / 255.0f;
            color.b = valueB / 255.0f;
            color.a = valueA / 255.0f;

            return true;
        }

        /// <summary>
        /// Example: Color32(255,128,0,64) gives "#FF8000", or "#FF800040" with withAlpha.
        /// </summary>
        public static string GetHexFromColor(Color32 color, bool withAlpha = false)
        {
            if (!withAlpha)
            {
                return $"#{color.r:X2}{color.g:X2}{color.b:X2}";
            }

            return $"#{color.r:X2}{color.g:X2}{color.b:X2}{color.a:X2}";
        }
    }
}
