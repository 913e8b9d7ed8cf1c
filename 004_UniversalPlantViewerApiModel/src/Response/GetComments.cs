/*
 * Data contract listing comments, each in the same CommentParameter shape that is used to send
 * one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model.Response
{
    [Serializable]
    [DataContract]
    public class GetComments
    {
        [DataMember]
        public List<CommentParameter> CommentObjects { get; set; }
    }
}
