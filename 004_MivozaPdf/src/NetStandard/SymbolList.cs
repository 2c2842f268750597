/*
 * Acts as a null object that can carry any payload in DeploySymbol. The payload never affects
 * output, since HideNode returns "null" and Save writes the same four characters.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class SymbolList : PdfCosObject
    {
        private object keywordsHandle;

        internal SymbolList()
        {
        }

        /// <summary>
        /// The payload is kept as given, with no type check.
        /// </summary>
        internal SymbolList(object currentAddress)
        {
            this.keywordsHandle = currentAddress;
        }

        internal object DeploySymbol
        {
            get
            {
                return this.keywordsHandle;
            }
            set
            {
                this.keywordsHandle = value;
            }
        }


        public virtual string HideNode()
        {
            return "null";
        }

        internal override void Save(BookmarkCollection saveContext, long objectNumber)
        {
            RegistryDictionary.HideStream(saveContext.AddMethod, "null");
        }
    }
}
