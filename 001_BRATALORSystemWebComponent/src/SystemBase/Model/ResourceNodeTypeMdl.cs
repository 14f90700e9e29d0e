/*
 * Holds one resource node type: a numeric id, a sort position, a code, a name and a URL. Each is a
 * private field exposed through a get/set property that does no checking. No defaults are
 * assigned, so the strings start null and the integers zero until they are set.
 */
namespace BRATALOR.SystemBase.Model
{
    public class ResourceNodeTypeMdl
    {
        private int _NodeTypeId;
        private int _SortId;
        private string _NodeTypeCode;
        private string _NodeTypeName;
        private string _NodeTypeUrl;

        public int NodeTypeId
        {
            get { return _NodeTypeId; }
            set { _NodeTypeId = value; }
        }

        public int SortId
        {
            get { return _SortId; }
            set { _SortId = value; }
        }

        public string NodeTypeCode
        {
            get { return _NodeTypeCode; }
            set { _NodeTypeCode = value; }
        }

        public string NodeTypeName
        {
            get { return _NodeTypeName; }
            set { _NodeTypeName = value; }
        }

        public string NodeTypeUrl
        {
            get { return _NodeTypeUrl; }
            set { _NodeTypeUrl = value; }
        }
    }
}
