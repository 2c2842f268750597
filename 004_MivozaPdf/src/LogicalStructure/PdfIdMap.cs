/*
 * Maps string identifiers to structure elements. It keeps a local dictionary for lookups and
 * mirrors every set or removal into a DriveSet that holds the cos form, which ReduceTreeNode
 * returns. Reads use only the local dictionary, so an instance built from an existing cos
 * dictionary returns null for its identifiers until they are assigned here.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Specifies id to element dictionary.
    /// </summary>
    public class PdfIdMap
    {
        Dictionary<string, PdfStructureElement> handler;
        DriveSet metrics;

        /// <summary>
        /// Initializes a new instance of the PdfIdMap class.
        /// </summary>
        public PdfIdMap()
        {
            this.metrics = new DriveSet();
            this.handler = new Dictionary<string, PdfStructureElement>();
        }

        internal PdfIdMap(PdfCosDictionary handler)
        {
            this.metrics = new DriveSet(handler);
            this.handler = new Dictionary<string, PdfStructureElement>();
        }

        internal PdfCosObject ReduceTreeNode
        {
            get
            {
                return this.metrics.CheckActivator;
            }
        }

        /// <summary>
        /// Gets or sets structure element for specified identifier.
        /// </summary>
        /// <param name="identifier">String identifier.</param>
        /// <returns>Structure element.</returns>
        public PdfStructureElement this[string identifier]
        {
            get
            {
                if (identifier == null)
                {
                    throw new ArgumentNullException("identifier cannot be null.");
                }

                // A missing identifier yields null rather than a KeyNotFoundException.
                PdfStructureElement result = null;
                if (this.handler.ContainsKey(identifier))
                {
                    result = this.handler[identifier];
                }

                return result;
            }
            set
            {
                if (identifier == null)
                {
                    throw new ArgumentNullException("identifier cannot be null.");
                }

                // Assigning null removes the identifier from both the local dictionary and the
                // DriveSet instead of storing a null element.
                if (value != null)
                {
                    this.handler[identifier] = value;
                    this.metrics.ReduceTreeNode(identifier, value.CosDictionary);
                }
                else
                {
                    this.handler.Remove(identifier);
                    this.metrics.BatchBuildConnection(identifier);
                }
            }
        }
    }
}
