/*
 * Maps a document search reply. SearchDocumentResponse wraps Items, which carries the query text,
 * a hit count and a list of Item entries, each with a pid and a filename. Attr and Attrs describe
 * named, typed, qualified attribute values. Re and Resrs describe stored resources with size, mime
 * type, file name, url and sha256 hash, and Acl carries a name. Lowercase member names are the
 * serialized keys, as DataMember sets no Name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    [DataContract]
    public class SearchDocumentResponse
    {
        [DataMember]
        public Items items { get; set; }
    }

    [DataContract]
    public class Items
    {
        [DataMember]
        public string searchXQuery { get; set; }
        /// <summary>
        /// searchCount is a string, so parse it before comparing it with item.Count.
        /// </summary>
        [DataMember]
        public string searchCount { get; set; }
        [DataMember]
        public List<Item> item { get; set; }
    }


    [DataContract]
    public class Item
    {
        [DataMember]
        public string pid { get; set; }
        [DataMember]
        public string filename { get; set; }
    }

    [DataContract]
    public class Attr
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string type { get; set; }
        [DataMember]
        public string qual { get; set; }
        [DataMember]
        public string value { get; set; }
    }
      [DataContract]
    public class Attrs
    {
        [DataMember]
        public List<Attr> attr { get; set; }
    }

     [DataContract]
    public class Re
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string size { get; set; }
        [DataMember]
        public string mimetype { get; set; }
        [DataMember]
        public string filename { get; set; }
        [DataMember]
        public string url { get; set; }
        [DataMember]
        public string sha256 { get; set; }
    }

     [DataContract]
    public class Resrs
    {
        [DataMember]
        public List<Re> res { get; set; }
    }

    [DataContract]
    public class Acl
    {
        [DataMember]
        public string name { get; set; }
    }
}
