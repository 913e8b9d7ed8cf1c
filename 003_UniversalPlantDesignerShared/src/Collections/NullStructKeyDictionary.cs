/*
 * Maps nullable struct keys to values by keeping every non-null key in an inner dictionary and the
 * single null-key entry in its own field, guarded by a flag. Each member checks whether the key
 * has a value, then delegates either to the inner dictionary or to the flag and field pair.
 * Enumeration and Values yield the null entry first, then the inner entries. Count, Clear and the
 * removal members keep the flag and the inner dictionary in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UniversalPlantDesignerShared.Collections {

    public class NullStructKeyDictionary<TKey, TValue> : IDictionary<TKey?, TValue>
        where TKey : struct
    {
        readonly Dictionary<TKey, TValue> _dictionary;
        /// <summary>
        /// True only while a value is stored for the null key; every null-key read checks this
        /// rather than the stored value, since default(TValue) can be a real entry.
        /// </summary>
        bool _nullValueSet;
        TValue _nullKeyValue;

        public NullStructKeyDictionary() {
            _dictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// The comparer applies only to non-null keys; the null key is handled separately and never
        /// reaches it.
        /// </summary>
        public NullStructKeyDictionary(IEqualityComparer<TKey> comparer) {
            _dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        ICollection<TKey?> IDictionary<TKey?, TValue>.Keys => throw new NotSupportedException();

        /// <summary>
        /// Builds a new combined collection on each call, adding the inner values and then, if set,
        /// a one-item list with the null-key value.
        /// </summary>
        ICollection<TValue> IDictionary<TKey?, TValue>.Values {
            get {
                var combined = new CombinedCollection<TValue>();
                combined.AddCollection(_dictionary.Values);
                if (_nullValueSet) {
                    combined.AddCollection(new List<TValue>() { _nullKeyValue });
                }
                return combined;
            }
        }

        public IEnumerable<TKey?> Keys {
            get {
                if (_nullValueSet) {
                    yield return null;
                }
                foreach (var key in _dictionary.Keys) {
                    yield return key;
                }
            }
        }

        public IEnumerable<TValue> Values {
            get {
                if (_nullValueSet) {
                    yield return _nullKeyValue;
                }
                foreach (var value in _dictionary.Values) {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// Removing the null key also resets the stored value to default, and returns whether an
        /// entry existed beforehand.
        /// </summary>
        public bool Remove(TKey? key) {
            if (!key.HasValue) {
                bool wasSet = _nullValueSet;
                _nullKeyValue = default(TValue);
                _nullValueSet = false;
                return wasSet;
            }
            return _dictionary.Remove(key.Value);
        }

        public bool TryGetValue(TKey? key, out TValue value) {
            if (!key.HasValue) {
                if (_nullValueSet) {
                    value = _nullKeyValue;
                    return true;
                }
                value = default(TValue);
                return false;
            }
            return _dictionary.TryGetValue(key.Value, out value);
        }

        public TValue this[TKey? key] {
            get {
                if (!key.HasValue) {
                    if (_nullValueSet) {
                        return _nullKeyValue;
                    }
                    // Reading an unset null key throws the same exception type as a missing
                    // non-null key.
                    throw new KeyNotFoundException();
                }
                return _dictionary[key.Value];
            }
            // Setting the null key overwrites any earlier value without error, unlike Add.
            set {
                if (!key.HasValue) {
                    _nullKeyValue = value;
                    _nullValueSet = true;
                    return;
                }
                _dictionary[key.Value] = value;
            }
        }

        public void Add(TKey? key, TValue value) {
            if (!key.HasValue) {
                if (_nullValueSet) {
                    // A second Add with a null key throws, just as the inner dictionary's Add does
                    // for a duplicate key.
                    throw new ArgumentException();
                }
                _nullValueSet = true;
                _nullKeyValue = value;
                return;
            }
            _dictionary.Add(key.Value, value);
        }

        public bool ContainsKey(TKey? key) {
            if (key.HasValue) {
                return _dictionary.ContainsKey(key.Value);
            }
            return _nullValueSet;
        }

        public IEnumerator<KeyValuePair<TKey?, TValue>> GetEnumerator() {
            if (_nullValueSet) {
                yield return new KeyValuePair<TKey?, TValue>(null, _nullKeyValue);
            }

            foreach (var item in _dictionary) {
                yield return new KeyValuePair<TKey?, TValue>(item.Key, item.Value);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void Add(KeyValuePair<TKey?, TValue> item) {
            Add(item.Key, item.Value);
        }

        public void Clear() {
            _nullKeyValue = default(TValue);
            _nullValueSet = false;
            _dictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey?, TValue> item) {
            if (item.Key.HasValue) {
                return _dictionary.Contains(new KeyValuePair<TKey, TValue>(item.Key.Value, item.Value));
            }
            // The null entry matches only when it is set and its value equals the item's value
            // under the default comparer.
            return _nullValueSet && EqualityComparer<TValue>.Default.Equals(_nullKeyValue, item.Value);
        }

        public void CopyTo(KeyValuePair<TKey?, TValue>[] array, int arrayIndex) {
            throw new NotSupportedException();
        }

        public bool Remove(KeyValuePair<TKey?, TValue> item) {
            // Removes only when both key and value match; for example, with null mapped to 5,
            // removing (null, 6) returns false and leaves the entry.
            return Contains(item) && Remove(item.Key);
        }
        /// <summary>
        /// The null entry adds one, so two non-null keys plus a null key give a count of 3.
        /// </summary>
        public int Count => _nullValueSet ? _dictionary.Count + 1 : _dictionary.Count;
        public bool IsReadOnly { get; private set; }
    }
}
