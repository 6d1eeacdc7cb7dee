/*
 * Shapes a document upload request: uploadDocument wraps an item holding an acl name, an entity
 * name, a list of name and value attributes, and a list of resources, each a file name and a
 * base64 string. No property is initialized, so every nested object and list must be created
 * before it is filled.
 */
using System.Collections.Generic;

namespace eltaVex.Common.Entities
{
    public class uploadDocument
    {
        public uploadDocumentItem item { get; set; }
    }

    public class uploadDocumentAcl
    {
        public string name { get; set; }
    }

    public class uploadDocumentAttr
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class uploadDocumentAttrs
    {
        public List<uploadDocumentAttr> attr { get; set; }
    }


    public class uploadDocumentRe
    {
       
        public string filename { get; set; }
        public string base64 { get; set; }
    }

    public class uploadDocumentResrs
    {
        public List<uploadDocumentRe> res { get; set; }
    }

    public class uploadDocumentItem
    {
        public uploadDocumentAcl acl { get; set; }
        public string entityName { get; set; }
        public uploadDocumentAttrs attrs { get; set; }
        public uploadDocumentResrs resrs { get; set; }
    }
}
