/*
 * Data contract whose only member is a list of feature types used to filter requested files tree
 * content.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class GetFilesTreeContentParameter
    {
        [DataMember]
        public List<FeatureTypes> FeatureTypeFilter;
    }
}
