/*
 * Gives the same combined, read-only view as the collection version but over IList<T> sources, so
 * the indexer can use each list's own indexer. IndexOf reports a position in the combined
 * sequence. Lists are kept in descending order of Count as of each AddCollection call. Every
 * member that would change the contents throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniversalPlantDesignerShared.Collections
{
	public class CombinedList<T> : IList<T>
	{
		private readonly List<IList<T>> _lists = new List<IList<T>>();

		public void AddCollection(IList<T> list)
		{
			_lists.Add(list);
			_lists.Sort(SortListByCountDescending);
		}

		private static int SortListByCountDescending(IList<T> a , IList<T> b)
		{
			return b.Count.CompareTo(a.Count);
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (var collection in _lists)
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
			foreach (var linkedCollection in _lists)
			{
				if (linkedCollection.Contains(item))
					return true;
			}
			return false;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			foreach (var linkedCollection in _lists)
			{
				linkedCollection.CopyTo(array, arrayIndex);
				// Advancing by each list's Count places the next list directly after the previous
				// one in the target array.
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
				foreach (var linkedCollection in _lists)
				{
					count += linkedCollection.Count;
				}
				return count;
			}
		}

		public bool IsReadOnly => true;

		/// <summary>
		/// Returns the first match in combined order: the total count of the earlier lists plus the
		/// index inside the matching list. For example, an item at index 1 of the second list,
		/// after a 3-item list, gives 4; the result is -1 when no list holds the item.
		/// </summary>
		public int IndexOf(T item)
		{
			var count = 0;
			foreach (var linkedCollection in _lists)
			{
				var index = linkedCollection.IndexOf(item);
				if (index != -1)
				{
					return count + index;
				}
				count += linkedCollection.Count;
			}
			return -1;
		}

		public void Insert(int index, T item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public T this[int index]
		{
			get
			{
				foreach (var linkedCollection in _lists)
				{
					if (index < linkedCollection.Count)
					{
						return linkedCollection[index];
					}

					index -= linkedCollection.Count;
				}
				// Also reached when there are no lists, or when the index equals or exceeds the
				// total Count.
				throw new IndexOutOfRangeException();
			}
			set => throw new NotSupportedException();
		}
	}
}
