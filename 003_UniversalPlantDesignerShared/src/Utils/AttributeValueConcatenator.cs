/*
 * Builds display strings from templates in which attribute names sit between '%' signs.
 * ParseAttributeDefinition cuts the template into Delimiter terms (literal text) and Attribute
 * terms (lookups), kept in template order. GetValue evaluates each term against one attribute
 * dictionary and joins the results. A template with no %...% marker is read as a single attribute
 * name when fullAttributesPossible is true, and otherwise as literal text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UniversalPlantDesignerShared.Utils
{
    public class AttributeValueConcatenator : IAttributeValueConcatenatorTerm
    {
        /// <summary>
        /// True only when the whole definition was taken as one attribute name.
        /// </summary>
        public bool IsAttributeOnly { get; set; }

        public static AttributeValueConcatenator ParseAttributeDefinition(string definition,
                                                                          bool fullAttributesPossible = true)
        {
            var terms = new List<IAttributeValueConcatenatorTerm>();
            var rx = new Regex("%(?!25|26)(.*?)%(?!25|26)"); // take everything between % - that is not %25 or %26, which is an escaped % char!

            var matches = rx.Matches(definition);
            if (matches.Count == 0 && fullAttributesPossible)
            {
                // attribute only!
                terms.Add(new Attribute(definition));

                return new AttributeValueConcatenator(terms.ToArray())
                {
                    IsAttributeOnly = true
                };
            }

            int lastIndex = 0;
            // Example: "%Name% - %Id%" gives Attribute "Name", Delimiter " - ", Attribute "Id".
            // The match is lazy, and the lookaheads skip any '%' followed by 25 or 26, so
            // "%A%25B%" captures "A%25B", which Attribute decodes to "A%B".
            foreach (Match match in matches)
            {
                string delimiter = definition.Substring(lastIndex, match.Index - lastIndex);
                if (delimiter.Length > 0)
                {
                    terms.Add(new Delimiter(delimiter));
                }

                var attributeKey = match.Groups[1].Value;
                terms.Add(new Attribute(attributeKey));

                lastIndex = match.Index + match.Length;
            }
            if (lastIndex < definition.Length)
            {
                // remainder/full string content to 'Delimiter'
                terms.Add(new Delimiter(definition.Substring(lastIndex)));
            }

            // With fullAttributesPossible false, only an empty definition reaches this point with
            // no terms. It gets one empty Delimiter, so GetValue returns "".
            if (terms.Count == 0)
            {
                terms.Add(new Delimiter(definition));
            }

            return new AttributeValueConcatenator(terms.ToArray());
        }

        public AttributeValueConcatenator(IAttributeValueConcatenatorTerm[] terms)
        {
            _terms = terms;
        }

        private readonly IAttributeValueConcatenatorTerm[] _terms;

        public string GetValue(IDictionary<string, string> attributeValues)
        {
            // Terms are concatenated in order; an attribute missing from the dictionary
            // contributes an empty string.
            return _terms.Select(t => t.GetValue(attributeValues)).Aggregate("", (joined, part) => joined + part);
        }

        /// <summary>
        /// Names come in template order and repeat when an attribute appears more than once.
        /// </summary>
        public IEnumerable<string> RelevantAttributes => _terms.Select(t => t as Attribute).Where(a => a != null).Select(a => a.AttributeName);
    }

    public class Delimiter : IAttributeValueConcatenatorTerm
    {
        private readonly string _value;

        public Delimiter(string value)
        {
            _value = value;
        }

        public string GetValue(IDictionary<string, string> attributeValues)
        {
            return _value;
        }
    }

    public class Attribute : IAttributeValueConcatenatorTerm
    {
        public string AttributeName { get; }

        public Attribute(string attributeName)
        {
            // Percent-escapes in the name are decoded, so lookups use the decoded text.
            AttributeName = System.Uri.UnescapeDataString(attributeName);
        }

        public string GetValue(IDictionary<string, string> attributeValues)
        {
            // Key matching follows the comparer of the dictionary that is passed in.
            if (attributeValues.TryGetValue(AttributeName, out var value))
            {
                return value;
            }

            return string.Empty;
        }
    }
}
