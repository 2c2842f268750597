using System;

namespace MemInspect.NETCore
{
    internal sealed class ImageHelper : ActivityList, IComparable
    {
        public ushort lockCollection;
        public string description;
        public ImageHelper(ComponentStream header)
        {
            this.lockCollection = header.fqs();
            this.description = header.fqu();
        }
        public override string ToString()
        {
            string text = string.Format("tw",
                this.lockCollection, this.description);

            return text;
        }
        /// <summary>
        /// Orders by the numeric lockCollection first, then by description ignoring case.
        /// </summary>
        public int CompareTo(object objA)
        {
            ImageHelper exifTagDescriptionA = objA as ImageHelper;
            if (exifTagDescriptionA == null)
            {
                // A null object, or one that is not an ImageHelper, makes this instance sort
                // first.
                return -1;
            }
            else if (this.lockCollection > exifTagDescriptionA.lockCollection)
            {
                return 1;
            }
            else if (this.lockCollection < exifTagDescriptionA.lockCollection)
            {
                return -1;
            }
            else
            {
                return String.Compare(this.description, exifTagDescriptionA.description, true);
            }
        }
    }
}
