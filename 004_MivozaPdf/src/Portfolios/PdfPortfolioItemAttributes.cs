/*
 * Wraps a collection item COS dictionary as an attribute store keyed by plain strings. A slash is
 * added before each key on the way in and removed again in Keys. Values are raw PdfCosObject
 * instances stored directly in the dictionary, with no separate cache, so reads always reflect the
 * dictionary's current contents.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents PdfPortfolioItemAttributes
    /// </summary>
    public class PdfPortfolioItemAttributes
    {
        private PdfCosDictionary cosDictionary;

        /// <summary>
        /// Creates new instance of PdfPortfolioItemAttributes class.
        /// </summary>
        public PdfPortfolioItemAttributes()
        {
            this.cosDictionary = new PdfCosDictionary();
            // Keys filters out this type entry and the setter refuses "Type", so callers cannot
            // list or overwrite it.
            this.cosDictionary[PdfNames.Type] = PdfNames.CollectionItem;
        }

        internal PdfPortfolioItemAttributes(PdfCosDictionary cosDictionary)
        {
            // A loaded dictionary is used as it is; no type entry is added.
            this.cosDictionary = cosDictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
        }

        /// <summary>
        /// Gets or sets PdfCosObject.
        /// </summary>
        public PdfCosObject this[string attributeKey]
        {
            get
            {
                if (string.IsNullOrEmpty(attributeKey))
                {
                    throw new System.ArgumentNullException("attributeKey", "Attribute key cannot be null or empty.");
                }

                // The getter does not refuse "Type", so this["Type"] returns the stored type
                // entry.
                attributeKey = "/" + attributeKey;

                return this.cosDictionary[attributeKey];
            }
            set
            {
                if (string.IsNullOrEmpty(attributeKey))
                {
                    throw new System.ArgumentNullException("attributeKey", "Attribute key cannot be null or empty.");
                }

                if (attributeKey == "Type")
                {
                    throw new System.ArgumentException("'Type' is a reserved key, it cannot be used as an attribute key.", "attributeKey");
                }

                attributeKey = "/" + attributeKey;

                // Both branches write the same way, so assigning null stores null under the key.
                if (value != null)
                {
                    this.cosDictionary[attributeKey] = value;
                }
                else
                {
                    this.cosDictionary[attributeKey] = null;
                }
            }
        }

        /// <summary>
        /// Gets an array of the attribute keys.
        /// </summary>
        public string[] Keys
        {
            get
            {
                List<string> keys = new List<string>();
                // Each key is expected to start with '/', since the first character is dropped.
                // For example, "/Size" is listed as "Size" and "/Type" is left out.
                string[] dicKeys = this.cosDictionary.Keys;
                for (int i = 0; i < dicKeys.Length; i++)
                {
                    if (dicKeys[i] != "/Type")
                    {
                        string key = dicKeys[i].Substring(1);//remove '/'
                        keys.Add(key);
                    }
                }

                return keys.ToArray();
            }
        }
    }
}
