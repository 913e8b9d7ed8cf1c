using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model
{

    /// <summary>
    /// Top-level request object, serialized to JSON through its data contract.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ApiCommand
    {

        /// <summary>
        /// request-id to identify the triggering request for answers
        /// </summary>
        [DataMember]
        public int RequestId = -1;

        /// <summary>
        /// Name of the target UPV (ThreeD | IntelliPid | CustomAttributes)
        /// </summary>
        [DataMember]
        public ApiTarget Target = ApiTarget.ThreeD;

        /// <summary>
        /// Name of the model to be targeted by the command
        /// </summary>
        [DataMember]
        public string Model;

        /// <summary>
        /// Query condition, provided as SQL Query String e.g. Size = 250
        /// </summary>
        [DataMember]
        public string Condition;

        /// <summary>
        /// Sent as a plain string and not validated on this side.
        /// </summary>
        [DataMember]
        public string ConditionCombineMode;

        /// <summary>
        /// Command to be executed, e.g Colorize
        /// </summary>
        [DataMember]
        public string Command;

        /// <summary>
        /// Parameter collection for chosen command, e.g. #FF80AA
        /// </summary>
        [DataMember]
        public string[] CommandParameters;

        /// <summary>
        /// additional request specific parameters
        /// </summary>
        [DataMember]
        public ParameterBase AdditionalParameters;

        /// <summary>
        /// Only [DataMember] fields are emitted; a subclass's extra members are not written,
        /// because the serializer is built for ApiCommand.
        /// </summary>
        public virtual string Serialize()
        {
            // A new serializer is created on each call.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ApiCommand));

            using (MemoryStream stream = new MemoryStream())
            using (StreamReader reader = new StreamReader(stream))
            {
                serializer.WriteObject(stream, this);
                // The stream has to be rewound before reading, or ReadToEnd returns an empty
                // string.
                stream.Position = 0;

                // DataContractJsonSerializer writes UTF-8, which matches the reader's default
                // encoding.
                return reader.ReadToEnd();
            }
        }

    }

    /// <summary>
    /// RGBA colour with each channel in the range 0 to 255.
    /// </summary>
    [Serializable]
    [DataContract]
    public struct Color
    {

        public Color(byte r, byte g, byte b, byte alpha)
        {
            R = r;
            G = g;
            B = b;
            Alpha = alpha;
        }

        [DataMember]
        public byte R;

        [DataMember]
        public byte G;

        [DataMember]
        public byte B;

        [DataMember]
        public byte Alpha;

    }

}
