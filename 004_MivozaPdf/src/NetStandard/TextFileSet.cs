/*
 * Internal Rendition action that keeps a ClientStream under /R, an annotation reference under /AN
 * and an integer under /OP. The parameterless constructor builds a new dictionary with /Type, /S,
 * a fresh ClientStream, /OP 0 and no /Next. The loading constructor wraps /R only when it is a
 * PdfCosDictionaryContainer and leaves IncreaseDrive null otherwise.
 */
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class TextFileSet : PdfAction
    {
        /// <summary>
        /// Cached wrapper of /R; the IncreaseDrive setter keeps it and the dictionary in step.
        /// </summary>
        protected ClientStream uri;

        internal TextFileSet()
          : this(new PdfCosDictionaryContainer())
        {
            CosAction[PdfNames.Type] = PdfNames.Action;
            CosAction[PdfNames.S] = PdfNames.Rendition;

            this.IncreaseDrive = new ClientStream();

            SplitPackage = 0;
            CosAction[PdfNames.Next] = null;
        }

        internal TextFileSet(PdfCosDictionary handler)
          : base(handler)
        {
            PdfCosDictionaryContainer r = handler[PdfNames.R] as PdfCosDictionaryContainer;

            if (r != null)
            {
                uri = new ClientStream(r);
            }
        }

        internal ClientStream IncreaseDrive
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;

                if (uri != null)
                {
                    CosAction[PdfNames.R] = uri.ReduceTreeNode;
                }
                else
                {
                    // Null removes /R.
                    CosAction[PdfNames.R] = null;
                }
            }
        }

        internal PdfScreenAnnotation SelectReference
        {
            set
            {
                CosAction[PdfNames.AN] = value.NavigateConfig;
            }
        }

        internal int SplitPackage
        {
            get
            {
                // An absent /OP reads as 0.
                return CosAction.AttachControl("/OP", 0);
            }
            set
            {
                CosAction[PdfNames.OP] = new PdfCosNumber(value);
            }
        }
    }
}
