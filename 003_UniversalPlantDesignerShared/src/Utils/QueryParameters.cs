/*
 * Ordered list of query key/value pairs that renders itself as an escaped query string. Keys may
 * repeat, and a key can be added without a value. EscapedParams encodes each pair, and QueryString
 * joins them after a '?'.
 */
using System.Collections.Generic;
using System.Linq;

namespace UniversalPlantDesignerShared.Utils
{
    public class QueryParameters : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Insertion order is the output order, and duplicates are kept.
        /// </summary>
        private List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        public void Add(string key)
        {
            this._pairs.Add(new KeyValuePair<string, string>(key, null));
        }

        public void Add(string key, string value)
        {
            this._pairs.Add(new KeyValuePair<string, string>(key, value));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return this._pairs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string QueryString
        {
            get
            {
                // Always starts with '?', so an empty collection gives "?".
                return "?" + string.Join("&", EscapedParams());
            }
        }

        public IEnumerable<string> EscapedParams()
        {
            foreach (var pair in this._pairs)
            {
                // Decoding before encoding prevents double escaping: "a%20b" and "a b" both become
                // "a%20b".
                var key = System.Uri.EscapeDataString(System.Uri.UnescapeDataString(pair.Key));
                // A null or empty value produces a bare key without '='.
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    var value = System.Uri.EscapeDataString(System.Uri.UnescapeDataString(pair.Value));
                    yield return key + "=" + value;
                }
                else
                {
                    yield return key ?? "";
                }
            }
        }
    }
}
