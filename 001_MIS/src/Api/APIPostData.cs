/*
 * Holds the request body that MISServer serializes to JSON for each API call; the calls here set
 * at most DataType and SQL.
 */
namespace MIS.API
{
    class APIPostData
    {
        public string DataType;
        public string Obj;
        public string SQL;
        public int ID;
        public string FieldName;
        public string Prefix;
        public int Places;
        public bool isAutoInsert;
        public string Details;
        public string DataType2;
        public int ParentID;
        public bool isInvalid;
    }
}
