/*
 * Maps attribute names to PdfPortfolioAttributeDefinition objects for a collection schema
 * dictionary and mirrors every change into that dictionary. Entries are held under the
 * slash-prefixed name, so callers pass plain names such as "Size" while both stores use "/Size".
 * The loading constructor fills the map from each child entry that is itself a dictionary. The
 * indexer setter writes the map and the COS dictionary together, and Keys strips the slash back
 * off.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Describes attributes defined within the portfolio schema.
    /// </summary>
    public class PdfPortfolioAttributeDefinitions
    {
        private PdfCosDictionary cosDictionary;
        /// <summary>
        /// Keys in this map always begin with '/', whether they come from the loaded dictionary's
        /// Keys or are added through the indexer; Keys relies on this when it drops the first
        /// character.
        /// </summary>
        private Dictionary<string, PdfPortfolioAttributeDefinition> attributeDefinitions;

        /// <summary>
        /// Creates new PdfPortfolioAttributeDefinitions instance.
        /// </summary>
        public PdfPortfolioAttributeDefinitions()
        {
            this.cosDictionary = new PdfCosDictionary();
            this.cosDictionary[PdfNames.Type] = PdfNames.CollectionSchema;
            this.attributeDefinitions = new Dictionary<string, PdfPortfolioAttributeDefinition>();
        }

        // Used when loading document files
        internal PdfPortfolioAttributeDefinitions(PdfCosDictionary cosDictionary)
        {
            this.cosDictionary = cosDictionary;
            this.attributeDefinitions = new Dictionary<string, PdfPortfolioAttributeDefinition>();

            // Only dictionary-valued entries become definitions, so the "/Type" entry that the
            // public constructor adds never enters the map.
            foreach (string key in cosDictionary.Keys)
            {
                PdfCosDictionary childDictionary = cosDictionary[key] as PdfCosDictionary;
                if (childDictionary != null)
                {
                    PdfPortfolioAttributeDefinition def = new PdfPortfolioAttributeDefinition(childDictionary);
                    this.attributeDefinitions[key] = def;
                }
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
        }

        /// <summary>
        /// Gets or sets PdfPortfolioAttributeDefinition
        /// </summary>
        public PdfPortfolioAttributeDefinition this[string key]
        {
            get
            {
                if (key == null || key.Length == 0)
                {
                    throw new System.ArgumentNullException("key", "key cannot be null or empty.");
                }

                // "Type" is not refused here, but "/Type" never enters the map, so this["Type"]
                // returns null.
                key = '/' + key;

                if (this.attributeDefinitions.ContainsKey(key))
                {
                    return this.attributeDefinitions[key];
                }

                return null;
            }
            set
            {
                if (key == null || key.Length == 0)
                {
                    throw new System.ArgumentNullException("key", "key cannot be null or empty.");
                }

                // The reserved-name check compares the plain name, before the slash is added.
                if (key == "Type")
                {
                    throw new System.ArgumentException("'Type' is a reserved key.", "key");
                }

                key = '/' + key;

                if (value != null)
                {
                    // The definition's CosObject goes into the schema dictionary and the wrapper
                    // goes into the map under the same key, so a later get returns this same
                    // instance.
                    this.cosDictionary[key] = value.CosObject;
                    this.attributeDefinitions[key] = value;
                }
                else
                {
                    // Clearing a key that was never set leaves the map as it is and only writes
                    // null to the COS dictionary.
                    if (this.attributeDefinitions.ContainsKey(key))
                    {
                        //remove attribute definition
                        bool ret = this.attributeDefinitions.Remove(key);
                    }

                    this.cosDictionary[key] = null;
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
                // The array is sized from the map's Count, so it lists only loaded or assigned
                // definitions, never other dictionary entries such as "/Type".
                string[] keys = new string[this.attributeDefinitions.Count];

                this.attributeDefinitions.Keys.CopyTo(keys, 0);

                for (int i = 0; i < keys.Length; i++)
                {
                    // Strips the leading slash (names are kept unescaped; PdfCosName escapes them on save), so Keys returns the same plain
                    // names callers passed in.
                    keys[i] = keys[i].Substring(1);//remove '/'
                }

                return keys;
            }
        }
    }
}
