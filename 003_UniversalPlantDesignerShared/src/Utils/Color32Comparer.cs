/*
 * Provides equality, hashing and ordering for Unity Color32 values and their nullable form through
 * the single Instance. Colors are compared channel by channel in the order r, g, b, a. The
 * nullable overloads settle the null cases first and then delegate to the value overloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniversalPlantDesignerShared.Utils
{
    public class Color32Comparer : IEqualityComparer<Color32>, IEqualityComparer<Color32?>, IComparer<Color32>, IComparer<Color32?>
    {
        private Color32Comparer()
        {
        }

        public static readonly Color32Comparer Instance = new Color32Comparer();

        public bool Equals(Color32 x, Color32 y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        /// <summary>
        /// Two nulls are equal; a null and a value are not.
        /// </summary>
        public bool Equals(Color32? x, Color32? y)
        {
            if (!x.HasValue && !y.HasValue)
            {
                return true;
            }

            if (!x.HasValue || !y.HasValue)
            {
                return false;
            }

            return this.Equals(x.Value, y.Value);
        }

        public int GetHashCode(Color32 obj)
        {
            // Mixes all four channels with the multiplier 397, so colors that differ only in alpha
            // still tend to hash differently. Example: (1,0,0,0) gives 397, then 157609, then
            // 62570773.
            return (((obj.r * 397) ^ obj.g) * 397 ^ obj.b) * 397 ^ obj.a;
        }

        public int GetHashCode(Color32? obj)
        {
            if (obj.HasValue)
            {
                return this.GetHashCode(obj.Value);
            }

            // Null hashes to 0, which is consistent with two nulls being equal.
            return 0;
        }

        /// <summary>
        /// Lexicographic: the first channel that differs decides, so (0,255,255,255) sorts before
        /// (1,0,0,0).
        /// </summary>
        public int Compare(Color32 x, Color32 y)
        {
            var rCompared = x.r.CompareTo(y.r);
            if (rCompared != 0)
            {
                return rCompared;
            }

            var gCompared = x.g.CompareTo(y.g);
            if (gCompared != 0)
            {
                return gCompared;
            }

            var bCompared = x.b.CompareTo(y.b);
            if (bCompared != 0)
            {
                return bCompared;
            }

            var aCompared = x.a.CompareTo(y.a);

            return aCompared == 0 ? 0 : aCompared;
        }

        public int Compare(Color32? x, Color32? y)
        {
            // A value sorts before null, so nulls collect at the end of an ascending sort.
            if (x.HasValue && !y.HasValue)
            {
                return -1;
            }
            else if (!x.HasValue && y.HasValue)
            {
                return 1;
            }
            else if (x.HasValue && y.HasValue)
            {
                return this.Compare(x.Value, y.Value);
            }

            return 0;
        }
    }
}
