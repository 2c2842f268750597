/*
 * Wraps the /Group dictionary of a form XObject. ReduceTreeNode chooses the wrapper type from the
 * /S entry, and CheckActivator returns the dictionary that PdfFormXObject.TransparencyGroup writes
 * under /Group.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public class PdfGroupXObject
    {
        internal PdfGroupXObject()
        {
            cosGroup = new PdfCosDictionaryContainer();
            cosGroup[PdfNames.Type] = PdfNames.Group;
        }

        internal PdfGroupXObject(PdfCosDictionary cosGroupDictionary)
        {
            cosGroup = cosGroupDictionary;
        }

        internal PdfCosDictionary CheckActivator
        {
            get { return this.cosGroup; }

        }

        /// <summary>
        /// Only an /S value of /Transparency yields a PdfTransparencyGroup. A missing /S reads as
        /// "" and gives the base type.
        /// </summary>
        internal static PdfGroupXObject ReduceTreeNode(PdfCosDictionary cosGroupDictionary)
        {
            PdfGroupXObject group = null;
            if (cosGroupDictionary.GetKeyValueAsString(PdfNames.S, "") == "/Transparency")
            {
                group = new PdfTransparencyGroup(cosGroupDictionary);
            }
            else
            {
                group = new PdfGroupXObject(cosGroupDictionary);
            }
            return group;
        }
        protected PdfCosDictionary cosGroup;
    }
}
