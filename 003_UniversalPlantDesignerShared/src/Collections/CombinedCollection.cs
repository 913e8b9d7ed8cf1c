/*
 * Presents several collections as one read-only collection without copying their items.
 * Enumeration, Contains, CopyTo, Count and the indexer all walk the added collections in their
 * stored order. AddCollection keeps that order sorted by each collection's Count at the time of
 * the add, largest first. Every member that would change the contents throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UniversalPlantDesignerShared.Collections
{
	public class CombinedCollection<T> : ICollection<T>
	{
		private readonly List<ICollection<T>> _collections = new List<ICollection<T>>();

		public void AddCollection(ICollection<T> list)
		{
			_collections.Add(list);
			// The list is re-sorted on each add, so the order follows counts at add time. A
			// collection that later grows or shrinks keeps its place until the next add.
			_collections.Sort(SortListByCountDescending);
		}

		private static int SortListByCountDescending(ICollection<T> a, ICollection<T> b)
		{
			return b.Count.CompareTo(a.Count);
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (var collection in _collections)
			{
				foreach (var item in collection)
				{
					yield return item;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(T item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Contains(T item)
		{
			foreach (var linkedCollection in _collections)
			{
				if (linkedCollection.Contains(item))
					return true;
			}
			return false;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			foreach (var linkedCollection in _collections)
			{
				linkedCollection.CopyTo(array, arrayIndex);
				arrayIndex += linkedCollection.Count;
			}
		}

		public bool Remove(T item)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get
			{
				int count = 0;
				foreach (var linkedCollection in _collections)
				{
					count += linkedCollection.Count;
				}
				return count;
			}
		}

		public bool IsReadOnly => true;

		/// <summary>
		/// Walks the collections, subtracting counts: with counts 3 and 2, index 4 skips the first
		/// (4 becomes 1) and returns element 1 of the second. Each step uses ElementAt, which may
		/// have to enumerate the collection.
		/// </summary>
		public T this[int index]
		{
			get
			{
				foreach (var linkedCollection in _collections)
				{
					if (index < linkedCollection.Count)
					{
						return linkedCollection.ElementAt(index);
					}

					index -= linkedCollection.Count;
				}
				throw new IndexOutOfRangeException();
			}
			set => throw new NotSupportedException();
		}
	}
}
