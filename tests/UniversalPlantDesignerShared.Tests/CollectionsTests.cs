/*
 * Tests the shared collection helpers. These are dictionaries that take a null key alongside
 * ordinary keys, read-only live views over several collections read largest first, and comparers
 * for Color32 and Guid. Each test builds a small instance and checks lookups, ordering, copying
 * and which operations throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniversalPlantDesignerShared.Collections;
using UniversalPlantDesignerShared.Utils;
using Xunit;

namespace UniversalPlantDesignerShared.Tests
{
    public class CollectionsTests
    {
        [Fact]
        public void NullKeyDictionaryHoldsTheNullKeyFirst()
        {
            // The comparer reaches the ordinary keys, so "A" finds the entry stored as "a".
            var d = new NullKeyDictionary<string, int>(StringComparer.OrdinalIgnoreCase) { ["a"] = 1, [null] = 0 };

            Assert.Equal(2, d.Count);
            Assert.Equal(1, d["A"]);
            // Enumeration yields the null key first, while Keys and Values list it last.
            Assert.Equal(new string[] { null, "a" }, d.Select(p => p.Key));
            Assert.Equal(new string[] { "a", null }, d.Keys);
            Assert.Equal(new[] { 1, 0 }, d.Values);
            // As with Dictionary, adding a key that is present throws, and that includes null.
            Assert.Throws<ArgumentException>(() => d.Add(null, 5));
            Assert.True(d.Remove(null));
            Assert.False(d.Remove(null));
            // After the null key is removed, TryGetValue misses and the indexer throws
            // KeyNotFoundException.
            Assert.False(d.TryGetValue(null, out _));
            Assert.Throws<KeyNotFoundException>(() => d[null]);
        }

        [Fact]
        public void NullStructKeyDictionaryHoldsTheNullKeyFirst()
        {
            // Keys are int?, and here Keys and Values both list the null key first, unlike
            // NullKeyDictionary.
            var d = new NullStructKeyDictionary<int, string> { { 3, "three" }, { null, "none" } };

            Assert.Equal(2, d.Count);
            Assert.Equal(new int?[] { null, 3 }, d.Keys);
            Assert.Equal(new[] { "none", "three" }, d.Values);
            Assert.Contains(new KeyValuePair<int?, string>(null, "none"), d);
            Assert.Throws<ArgumentException>(() => d.Add(null, "again"));
            Assert.True(d.Remove(null));
            Assert.False(d.Remove(null));
            Assert.Throws<KeyNotFoundException>(() => d[null]);
        }

        [Fact]
        public void CombinedListReadsThroughItsListsLargestFirst()
        {
            var small = new List<int> { 1, 2 };
            var large = new List<int> { 3, 4, 5 };
            var combined = new CombinedList<int>();
            combined.AddCollection(small);
            combined.AddCollection(large);

            // The three-item list is read before the two-item one although it was added second.
            // combined[4] is small[1], which is 2. IndexOf(1) is offset 3 plus index 0, which is
            // 3.
            Assert.Equal(new[] { 3, 4, 5, 1, 2 }, combined);
            Assert.Equal(2, combined[4]);
            Assert.Equal(3, combined.IndexOf(1));
            Assert.Equal(-1, combined.IndexOf(9));
            // Out-of-range reads throw IndexOutOfRangeException, and adding through the view is
            // not supported.
            Assert.Throws<IndexOutOfRangeException>(() => combined[5]);
            Assert.Throws<NotSupportedException>(() => combined.Add(6));

            // The view reads the lists live, so an item added to a member list shows up in Count
            // and Contains.
            small.Add(6);
            Assert.Equal(6, combined.Count);
            Assert.True(combined.Contains(6));
        }

        [Fact]
        public void CombinedCollectionCopiesItsPartsInOrder()
        {
            var combined = new CombinedCollection<string>();
            combined.AddCollection(new HashSet<string> { "a" });
            combined.AddCollection(new List<string> { "b", "c" });
            var array = new string[4];

            // The two-item list comes before the one-item set, so copying from index 1 fills "b",
            // "c", "a" and leaves index 0 null.
            combined.CopyTo(array, 1);

            Assert.Equal(new[] { null, "b", "c", "a" }, array);
            Assert.Equal("a", combined[2]);
            Assert.Throws<NotSupportedException>(() => combined.Remove("a"));
        }

        [Fact]
        public void ComparersOrderColoursWithNullsLastAndHashGuids()
        {
            var colours = new Color32?[] { null, new Color32(1, 0, 0, 0), new Color32(0, 9, 9, 9), new Color32(0, 9, 9, 1) };
            // Red is compared first, so (0,9,9,x) sorts before (1,0,0,0). The two colours that tie
            // on red, green and blue are ordered by alpha, 1 before 9, and null goes last.
            var sorted = colours.OrderBy(c => c, Color32Comparer.Instance).ToList();
            var guid = Guid.NewGuid();

            Assert.Equal(new Color32?[] { colours[3], colours[2], colours[1], null }, sorted, Color32Comparer.Instance);
            // A Guid rebuilt from its own bytes counts as equal, so the set keeps one entry.
            Assert.Single(new HashSet<Guid>(GuidEqualityComparer.Instance) { guid, new Guid(guid.ToByteArray()) });
        }
    }
}
