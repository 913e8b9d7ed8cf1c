/*
 * Equality comparer for Guid that uses Guid equality and a byte-wise hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UniversalPlantDesignerShared.Utils
{
    public class GuidEqualityComparer : IEqualityComparer<Guid>
    {
        public static readonly GuidEqualityComparer Instance = new GuidEqualityComparer();

        public bool Equals(Guid x, Guid y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(Guid obj)
        {
            const long prime = 2147483647;

            // Folds the 16 bytes starting from seed 173. Each step multiplies by 397 in 64-bit
            // arithmetic, reduces modulo 2147483647 and XORs the byte; the first step is 173*397 =
            // 68681 XOR the first byte.
            return obj.ToByteArray()
                .Aggregate(173, (current, b) => (int)(((current * 397L) % prime) ^ b));
        }
    }
}
