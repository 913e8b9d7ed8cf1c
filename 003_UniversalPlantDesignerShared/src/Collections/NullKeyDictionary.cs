/*
 * Wraps a Dictionary and keeps the entry for a null key in two fields outside it, because the
 * wrapped dictionary cannot hold that key. Every member first checks for null, then either uses
 * those fields or forwards to the dictionary. _nullValueSet marks whether a null entry exists, so
 * a stored default value still counts as present. Count, Keys, Values and enumeration merge both
 * parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UniversalPlantDesignerShared.Collections
{
	// adds the ability to insert nulls to a dictionary
	public class NullKeyDictionary<TKey, TValue> : IDictionary<TKey, TValue> where TKey : class
	{
		private readonly IDictionary<TKey, TValue> _dictionary;
		/// <summary>
		/// True only while a null-key entry exists; Remove(null) and Clear reset it.
		/// </summary>
		private bool _nullValueSet;
		private TValue _nullKeyValue;

		public NullKeyDictionary()
		{
			_dictionary = new Dictionary<TKey, TValue>();
		}

		public NullKeyDictionary(IEqualityComparer<TKey> comparer)
		{
			_dictionary = new Dictionary<TKey, TValue>(comparer);
		}

		/// <summary>
		/// A new combined view is built on each call. The null key comes after the other keys, in
		/// the order of Values.
		/// </summary>
		public ICollection<TKey> Keys
		{
			get
			{
				var collectionList = new CombinedCollection<TKey>();
				collectionList.AddCollection(_dictionary.Keys);

				if (_nullValueSet)
				{
					collectionList.AddCollection(new[] { (TKey)null });
				}

				return collectionList;
			}
		}

		ICollection<TValue> IDictionary<TKey, TValue>.Values
		{
			get
			{
				var collectionList = new CombinedCollection<TValue>();
				collectionList.AddCollection(_dictionary.Values);

				if (_nullValueSet)
				{
					collectionList.AddCollection(new[] { _nullKeyValue });
				}

				return collectionList;
			}
		}

		/// <summary>
		/// This enumeration yields the null key's value last, in the order of Keys.
		/// </summary>
		public IEnumerable<TValue> Values
		{
			get
			{
				foreach (var value in _dictionary.Values)
				{
					yield return value;
				}

				if (_nullValueSet)
				{
					yield return _nullKeyValue;
				}
			}
		}

		public bool Remove(TKey key)
		{
			if (key == null)
			{
				bool wasSet = _nullValueSet;
				// The stored value is reset to default as well as the flag, so the removed value
				// is no longer held here.
				_nullKeyValue = default(TValue);
				_nullValueSet = false;
				// Returns false when no null entry existed, just as Dictionary.Remove does for a
				// missing key.
				return wasSet;
			}

			return _dictionary.Remove(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			if (key == null)
			{
				if (_nullValueSet)
				{
					value = _nullKeyValue;
					return true;
				}

				value = default(TValue);
				return false;
			}

			return _dictionary.TryGetValue(key, out value);
		}

		public TValue this[TKey key]
		{
			get
			{
				if (key == null)
				{
					if (_nullValueSet)
					{
						return _nullKeyValue;
					}
					throw new KeyNotFoundException();
				}

				return _dictionary[key];
			}
			set
			{
				if (key == null)
				{
					// Unlike Add, the setter overwrites an existing null entry without error.
					_nullKeyValue = value;
					_nullValueSet = true;
				}
				else
				{
					_dictionary[key] = value;
				}
			}
		}

		public void Add(TKey key, TValue value)
		{
			if (key == null)
			{
				if (_nullValueSet)
				{
					// A second Add with a null key fails, just as a duplicate non-null key fails
					// in the wrapped dictionary.
					throw new ArgumentException();
				}
				_nullValueSet = true;
				_nullKeyValue = value;
			}
			else
			{
				_dictionary.Add(key, value);
			}
		}

		public bool ContainsKey(TKey key)
		{
			return key == null ? _nullValueSet : _dictionary.ContainsKey(key);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// Unlike Keys and Values, enumeration yields the null-key pair first and then the
			// wrapped dictionary's pairs.
			if (_nullValueSet)
				yield return new KeyValuePair<TKey, TValue>(null, _nullKeyValue);

			foreach (var pair in _dictionary)
				yield return pair;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			_nullKeyValue = default(TValue);
			_nullValueSet = false;
			_dictionary.Clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			// For the null key, the entry must exist and its value must be equal under the default
			// comparer. Other pairs go to the wrapped dictionary's own pair check.
			return item.Key == null ? 
				_nullValueSet && EqualityComparer<TValue>.Default.Equals(_nullKeyValue, item.Value) : 
				_dictionary.Contains(item);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			throw new NotSupportedException();
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes the entry only when both the key and the value match.
			return Contains(item) && Remove(item.Key);
		}

		public int Count => _nullValueSet ? _dictionary.Count + 1 : _dictionary.Count;

		/// <summary>
		/// Stays false, as nothing in this class assigns it.
		/// </summary>
		public bool IsReadOnly { get; private set; }
	}
}
