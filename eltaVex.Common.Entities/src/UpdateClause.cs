/*
 * Describes one field assignment as a name, a value and a data type, all strings; the constructor
 * sets all three, and the setters stay public.
 */
namespace eltaVex.Common.Entities
{
    public class UpdateClause
    {
        public UpdateClause(string fieldName, string fieldvalue, string datatype)
        {
            FieldName = fieldName;
            FieldValue = fieldvalue;
            DataType = datatype;
        }

        public string FieldName { get; set; }

        public string FieldValue { get; set; }

        public string DataType { get; set; }
    }
}
