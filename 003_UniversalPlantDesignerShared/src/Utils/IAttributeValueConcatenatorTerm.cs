/*
 * A single term that builds a string from a map of attribute names to values.
 */
using System.Collections.Generic;

namespace UniversalPlantDesignerShared.Utils
{
    public interface IAttributeValueConcatenatorTerm
    {
        string GetValue(IDictionary<string, string> attributeValues);
    }
}
