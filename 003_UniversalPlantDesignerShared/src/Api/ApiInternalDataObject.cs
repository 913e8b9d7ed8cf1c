/*
 * Extends ApiCommand with a DataMember Source that records where a command came from, and
 * serializes the command through DataContractJsonSerializer.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantDesignerShared.Api
{
    [Serializable]
    [DataContract]
    public class InternalApiCommand: ApiCommand
    {
        [DataMember]
        public CommandSource Source;

        /// <summary>
        /// Writes the JSON into a memory stream, rewinds it and reads it back as a string.
        /// </summary>
        public override string Serialize()
        {
            var ser = new DataContractJsonSerializer(typeof(InternalApiCommand));
            using (var ms = new MemoryStream())
            {
                var sr = new StreamReader(ms);
                ser.WriteObject(ms, this);
                ms.Position = 0;
                return sr.ReadToEnd();
            }
        }
    }

    public enum CommandSource
    {
        Unknown = 0,
        Other = 1,
        Tcp = 2,
        Query = 3
    }
}
