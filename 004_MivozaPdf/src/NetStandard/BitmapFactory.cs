/*
 * Builds and edits one PDF dictionary through typed properties. HideStream and OpenPane map to
 * string entries /N and /CT, and ExtractDomain links another AssistantFactory's dictionary under
 * /D. The owning NetworkOptions places this dictionary under its own /C.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;

    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    internal class BitmapFactory
    {
        private PdfCosDictionaryContainer container;
        private AssistantFactory delegateLink;

        /// <summary>
        /// Starts the dictionary with /S set to the MCD name and a nested /P dictionary whose /TF
        /// entry is the string "TEMPACCESS".
        /// </summary>
        internal BitmapFactory()
        {
            container = new PdfCosDictionaryContainer();
            container[PdfNames.S] = PdfNames.MCD;
            PdfCosDictionary tempAccess = new PdfCosDictionary();
            tempAccess[PdfNames.TF] = new PdfCosString("TEMPACCESS");
            container[PdfNames.P] = tempAccess;
        }
        
        internal PdfCosDictionaryContainer DeleteQueue
        {
            get 
            {
                return container;
            }
            // Replacing the dictionary does not copy delegateLink's entry. The new dictionary
            // holds /D only after ExtractDomain is assigned again.
            set
            {
                container = value;
            }
        }
        
        internal String HideStream
        {
            get
            {
                return container.ExtractRegistry("/N", "");
            }
            set
            {
                container[PdfNames.N] = new PdfCosString(value);
            }
        }
        
        public String OpenPane
        {
            get 
            {
                return container.ExtractRegistry("/CT", "");
            }
            set
            {
                container[PdfNames.CT] = new PdfCosString(value);
            }
        }
        
        internal AssistantFactory ExtractDomain
        {
            get
            {
                return delegateLink;
            }
            // The field and the /D entry are set together, so the getter returns the object whose
            // dictionary is stored under /D.
            set
            {
                delegateLink = value;
                if(delegateLink != null)
                {
                    container[PdfNames.D] = delegateLink.DeleteQueue;
                }
                else
                {
                    container[PdfNames.D] = null;
                }
            }
        }
    }
}
