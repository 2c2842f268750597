/*
 * Holds one named form-data entry with a single string value, an array of values, or a list of
 * child entries. ActivityContext is a plain list of such entries.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    class TreeNodeAttribute
    {
        string literalName;

        string xmlContent;

        string[] array;

        /// <summary>
        /// Child entries; when set and non-empty, flattening treats this entry as a branch rather
        /// than a value.
        /// </summary>
        ActivityContext values;

        internal TreeNodeAttribute(string literalName, string xmlContent, string[] array)
        {
            this.literalName = literalName;

            this.xmlContent = xmlContent;

            this.array = array;
        }

        internal string SearchBuilder
        {
            get
            {
                return this.literalName;
            }

            set
            {
                this.literalName = value;
            }
        }

        internal string SplitMenu
        {
            get
            {
                return this.xmlContent;
            }

            set
            {
                this.xmlContent = value;
            }
        }

        internal string[] RemoveIcon
        {
            get
            {
                return this.array;
            }

            set
            {
                this.array = value;
            }
        }

        internal ActivityContext DisposePane
        {
            get
            {
                return this.values;
            }

            set
            {
                this.values = value;
            }
        }
    }

    sealed class ActivityContext : List<TreeNodeAttribute>
    {
        /// <summary>
        /// The owner argument is ignored and nothing is stored.
        /// </summary>
        internal ActivityContext(VectorSet owner)
        {

        }


    }
}
