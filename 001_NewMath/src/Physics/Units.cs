using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Physics
{
    /// <summary>
    /// A unit symbol and the factor that turns a value in it into the base unit (metre, radian).
    /// Factor is an invariant number as text, so it can be put into a formula as is.
    /// </summary>
    public class UnitOfMeasure
    {
        public string Symbol;
        public string Factor;

        public UnitOfMeasure(string symbol, double factor)
        {
            Symbol = symbol;
            Factor = factor.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Units a formula may name after a value, e.g. "5 mm" or "90 °".
    /// </summary>
    public static class Units
    {
        public static IEnumerable<UnitOfMeasure> Items { get; } = new List<UnitOfMeasure>
        {
            new UnitOfMeasure("°", Math.PI / 180),
            new UnitOfMeasure("deg", Math.PI / 180),
            new UnitOfMeasure("rad", 1),
            new UnitOfMeasure("mm", 0.001),
            new UnitOfMeasure("cm", 0.01),
            new UnitOfMeasure("m", 1),
            new UnitOfMeasure("in", 0.0254),
            new UnitOfMeasure("ft", 0.3048)
        };
    }
}
