/*
 * Makes a new page-like dictionary from an existing one and gives it fresh Annots and Contents
 * arrays. GenerateEmulator runs three steps in order. CheckActivator builds a new dictionary of
 * the same container kind holding the same entries. ReduceTreeNode rebuilds Annots, and
 * BatchBuildConnection rebuilds Contents, both on that new dictionary.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	class EditorOptions
	{
		internal static PdfCosDictionary GenerateEmulator(PdfCosDictionary handler)
		{
			// The new dictionary is taken first so that the two array replacements below are
			// written to it rather than to the dictionary passed in.
			handler = CheckActivator(handler);

			ReduceTreeNode(handler);

            BatchBuildConnection(handler);

			return handler;
		}

		internal static PdfCosDictionary CheckActivator(PdfCosDictionary handler)
		{
			// A container input yields a container result; any other dictionary yields a plain
			// PdfCosDictionary.
			PdfCosDictionary clone = (handler is PdfCosDictionaryContainer) ? new PdfCosDictionaryContainer() : new PdfCosDictionary();

			foreach (System.Collections.Generic.KeyValuePair<PdfCosName, PdfCosObject> pair in handler.RebuildMenuItem)
			{
				clone[pair.Key] = pair.Value;
			}

			return clone;
		}

		/// <summary>
		/// Replaces the annotations array with a new one holding copies of the annotation dictionaries and the indirect references.
		/// </summary>
		/// <param name="handler">Dictionary holding the annotations.</param>
		internal static void ReduceTreeNode(PdfCosDictionary handler)
		{
			PdfCosArray annots = handler[PdfNames.Annots] as PdfCosArray;

            if (annots != null)
            {
                PdfCosArray cleanedAnnots = new PdfCosArray();

			    int i = 0;

			    while (i < annots.Length)
			    {
				    // Inline annotation dictionaries are rebuilt through CheckActivator, and
				    // indirect references are kept as they are.
				    PdfCosDictionary annot = annots[i] as PdfCosDictionary;

				    if (annot != null)
				    {
                        annot = EditorOptions.CheckActivator(annot);

					    cleanedAnnots.Add(annot);
				    }
				    else
				    {
                        // Any entry that is neither a dictionary nor an indirect reference is
                        // dropped, so the new array can be shorter than the old one.
                        PdfCosIndirectReference annotRef = annots[i] as PdfCosIndirectReference;

                        if (annotRef != null)
                        {
                            cleanedAnnots.Add(annotRef);
                        }
				    }

				    i++;
			    }

                handler[PdfNames.Annots] = cleanedAnnots;
            }
		}

		/// <summary>
		/// Replaces the contents array with a new array holding the same entries.
		/// </summary>
		/// <param name="handler">Dictionary holding the contents.</param>
		internal static void BatchBuildConnection(PdfCosDictionary handler)
		{
			// A Contents entry that is missing, or is a single reference instead of an array, is
			// left untouched.
			PdfCosArray contents = handler[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                PdfCosArray bufferRefs = new PdfCosArray();

			    int i = 0;

			    while (i < contents.Length)
			    {
				    bufferRefs.Add(contents[i]);

				    i++;
			    }

                handler[PdfNames.Contents] = bufferRefs;
			}
		}
	}
}
