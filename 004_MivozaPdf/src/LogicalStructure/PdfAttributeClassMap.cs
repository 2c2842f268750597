using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Specifies attribute class map.
    /// </summary>
    public class PdfAttributeClassMap
    {
        /// <summary>
        /// Keys are stored as slash-prefixed, encoded names.
        /// </summary>
        PdfCosDictionary handler;

        /// <summary>
        /// Initializes a new instance of the PdfAttributeClassMap class.
        /// </summary>
        public PdfAttributeClassMap()
        {
            this.handler = new PdfCosDictionaryContainer();
        }

        internal PdfAttributeClassMap(PdfCosDictionary handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Gets underlying cos dictionary object.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return this.handler;
            }
        }

        /// <summary>
        /// Creates mapping between attribute class name and attribute object.
        /// </summary>
        /// <param name="name">Attribute class name.</param>
        /// <param name="attribute">Attribute object.</param>
        public void CreateMapping(string name, PdfStructureElementAttribute attribute)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            // Trimming, the slash prefix and encoding here must match RemoveMapping so that the
            // same name finds the same key.
            name = name.Trim();
            if (!name.StartsWith("/"))
            {
                name = "/" + name;
            }

            name = OutlineResolver.SearchBuilder(name, true);
            // An existing mapping under the same name is replaced.
            this.handler[name] = attribute.CosDictionary;
        }

        /// <summary>
        /// Creates mapping between attribute class name and attribute array.
        /// </summary>
        /// <param name="name">Attribute class name.</param>
        /// <param name="attributes">Attribute array.</param>
        public void CreateMapping(string name, PdfStructureElementAttributeCollection attributes)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attribute");
            }

            name = name.Trim();
            if (!name.StartsWith("/"))
            {
                name = "/" + name;
            }

            name = OutlineResolver.SearchBuilder(name, true);
            this.handler[name] = attributes.CheckActivator;
        }

        /// <summary>
        /// Removes attribute mapping.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        public void RemoveMapping(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            name = name.Trim();
            if (!name.StartsWith("/"))
            {
                name = "/" + name;
            }

            name = OutlineResolver.SearchBuilder(name, true);
            // Removing a name that is not mapped is passed to ExtractCommand as is.
            this.handler.ExtractCommand(name);
        }

        /// <summary>
        /// Gets string array for attribute class names in a map.
        /// </summary>
        /// <returns>Array of attribute class names.</returns>
        public string[] GetNames()
        {
            // The leading slash is stripped in place on the array that Keys returns; the names are
            // not decoded back.
            var keys = this.handler.Keys;
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = keys[i].Substring(1);
            }

            return keys;
        }
    }
}
