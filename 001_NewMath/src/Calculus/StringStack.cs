/*
 * A last-in, first-out stack of strings: values are pushed as invariant-culture text and popped
 * back as strings, doubles, ints or bools, with "true" and "false" in any letter case read back as
 * "-1" and "0".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NewMath.Calculus
{
    public class StringStack
    {
        private readonly List<string> _items = new List<string>();

        public long Count => _items.Count;

        public StringStack()
        {
            _items.Clear();
        }

        public void Push(object o)
        {
            // Invariant culture keeps a double such as 1.5 as "1.5" whatever the current culture;
            // bool is not IFormattable, so true is stored as "True" and later pops as "-1".
            _items.Add(o is IFormattable formattable ? Convert.ToString(formattable, CultureInfo.InvariantCulture) : o.ToString());
        }

        public string Pop()
        {
            // Last throws InvalidOperationException on an empty stack.
            var item = _items.Last();
            _items.RemoveAt(_items.Count - 1);

            if (item.ToLowerInvariant() == "true")
                return "-1";

            if (item.ToLowerInvariant() == "false")
                return "0";

            return item;
        }

        public double PopDouble()
        {
            return Helper.ToDouble(Pop());
        }

        public int PopInt()
        {
            return Helper.ToInt(Pop());
        }

        public bool PopBool()
        {
            // Any text other than "0" counts as true.
            return Pop() != "0";
        }
    }
}
