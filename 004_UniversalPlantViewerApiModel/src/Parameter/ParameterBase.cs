/*
 * Groups every per-command payload in one data contract, each as its own member; an ApiCommand
 * carries an instance in AdditionalParameters, and its Serialize writes it along with the rest of
 * the command. Because every member sets EmitDefaultValue to false, members left null are dropped
 * from the JSON, so a command that fills only DrawLine sends an object with just that one key.
 * Nothing here checks how many members are set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UniversalPlantViewerApi.Model.Parameter.Packages;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ParameterBase
    {
        /// <summary>
        /// A null member is left out on write; on read, a missing key leaves the member null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DrawLineParameter DrawLine;

        [DataMember(EmitDefaultValue = false)]
        public PlaceTextParameter PlaceText;

        [DataMember(EmitDefaultValue = false)]
        public PlaceArcParameter PlaceArc;

        [DataMember(EmitDefaultValue = false)]
        public PlacePlyParameter PlacePly;

        [DataMember(EmitDefaultValue = false)]
        public PlaceObjParameter PlaceObj;

        [DataMember(EmitDefaultValue = false)]
        public ImportCustomAttributeChangeSetParameter ImportCustomAttributeChangeSet;

        [DataMember(EmitDefaultValue = false)]
        public SetCustomAttributeConfigParameter SetCustomAttributeConfiguration;

        [DataMember(EmitDefaultValue = false)]
        public LoadCustomAttributeConfigurationFileParameter LoadCustomAttributeConfiguration;

        [DataMember(EmitDefaultValue = false)]
        public LoadCustomAttributeDataFileParameter LoadCustomAttributeDataFile;

        /// <summary>
        /// Unlike its neighbours this is a plain list of strings rather than a parameter class; an
        /// empty list is not null, so it is still written as an empty array.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<string> IntelliPidDrawingFilter;

        [DataMember(EmitDefaultValue = false)]
        public ClippingDescriptor ClippingFilter;

        [DataMember(EmitDefaultValue = false)]
        public ExportCustomAttributesParameter ExportCustomAttributes;

        [DataMember(EmitDefaultValue = false)]
        public GetMessageCallback GetMessageCallback;

        [DataMember(EmitDefaultValue = false)]
        public ProcessFileParameter ProcessFile;

        [DataMember(EmitDefaultValue = false)]
        public PlacePoiParameter PlacePoi;

        /// <summary>
        /// Typed as the subclass that adds text and offset, and kept apart from PlacePoi, so the
        /// two payloads travel under different keys.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public PoIWithCommentParameter PlacePoIWithComment;

        [DataMember(EmitDefaultValue = false)]
        public PackageFilterParameter PackageFilter;

        [DataMember(EmitDefaultValue = false)]
        public FilesTreeImportContainerParameter FilesTreeImportContainer;

        [DataMember(EmitDefaultValue = false)]
        public GetFilesTreeContentParameter GetFilesTreeContent;

        [DataMember(EmitDefaultValue = false)]
        public CommentParameter CommentParameter;
    }
}
