/*
 * Describes one attachment by file name, type and path, held as three public fields that are all
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    [Serializable]
    [DataContract]
    public class FileAttachment
    {
        [DataMember]
        public string filename;
        [DataMember]
        public string filetype;
        [DataMember]
        public string filepath;
    }
}
