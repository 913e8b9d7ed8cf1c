/*
 * Data contract describing a message dialog: the message, a title type with an optional custom
 * title, a button type, and up to three custom button texts.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class GetMessageCallback
    {
        [DataMember]
        public string Message;
        [DataMember]
        public TitleTypes TitleType;
        [DataMember]
        public string CustomTitle;
        [DataMember]
        public ButtonTypes ButtonType;
        [DataMember]
        public string CustomTextButton1;
        [DataMember]
        public string CustomTextButton2;
        [DataMember]
        public string CustomTextButton3;
    }
}
