/*
 * Holds a descriptor, a name, a string, a count and two public references as a mutable record
 * whose properties pass values straight to private fields.
 */
namespace merged
{
    using norbera.presenter;

    public sealed class XmlFileType
    {
        private norbera.presenter.DVMTagAttribute variableHandle;
        private string nameValue;
        private string uriList;
        private int exCountValue;

        public ControlTree zz;

        public MenuContext aaa;

        /// <summary>
        /// Sets nothing, so the descriptor, strings, zz and aaa start null and exCount starts at
        /// zero.
        /// </summary>
        public XmlFileType()
        {

        }

        public DVMTagAttribute descriptor
        {
            get
            {
                return variableHandle;
            }
            set
            {
                variableHandle = value;
            }
        }
        public string name
        {
            get
            {
                return nameValue;
            }
            set
            {
                nameValue = value;
            }
        }

        /// <summary>
        /// Backed by the uriList field; any string, null included, is stored unchanged.
        /// </summary>
        public string extractOutputType
        {
            get
            {
                return uriList;
            }
            set
            {
                uriList = value;
            }
        }
        /// <summary>
        /// Has no range check, so negative counts are kept as given.
        /// </summary>
        public int exCount
        {
            get
            {
                return exCountValue;
            }
            set
            {
                exCountValue = value;
            }
        }
    }
}
