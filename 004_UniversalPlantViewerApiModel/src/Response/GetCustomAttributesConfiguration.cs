/*
 * Configuration result holding a list of custom attribute definitions under a property named
 * GetCustomAttributeConfiguration.
 */
using UniversalPlantViewerApi.Model.CustomAttributes;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetCustomAttributesConfiguration
    {
        public List<Definition> GetCustomAttributeConfiguration { get; set; }
    }
}
