/*
 * Wraps one structure element dictionary and keeps typed fields such as parent, children, page and
 * the three collections in step with its entries. The public constructors build a new dictionary
 * typed StructElem. The internal constructor reads an existing dictionary and recursively builds
 * the whole subtree below it through LoadChildren and DetachDockingPane. Setters write both the
 * field and the matching dictionary entry, and linking children also points each child's Parent
 * back at this element. AppendChild grows the content from nothing to a single child, and then to
 * a PdfStructureElementContentCollection.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
	public class PdfStructureElement : IPdfStructureElement, IPdfStructureElementContent
	{
		private PdfCosDictionary dictionary;

		private PdfStructureElement parent;

		private IPdfStructureElementContent children;

		private PdfPage page;

		private PdfStructureElementCollection references;

		private PdfStructureElementAttributeCollection attributes;

		private PdfAttributeClassCollection classNames;

		private bool generateMarkedContentSequence;

		public PdfStructureElement()
		{
			dictionary = new PdfCosDictionaryContainer();
			dictionary[PdfNames.Type] = PdfNames.StructElem;
			// Only this path sets it to true; elements loaded through the internal constructor
			// keep the default false. No dictionary entry is written for it.
			generateMarkedContentSequence = true;
		}

		public PdfStructureElement(string type)
			: this()
		{
			Type = type;
		}

		internal PdfStructureElement(PdfCosDictionary dictionary, PdfFixedDocument document)
		{
			this.dictionary = dictionary;
			// Registers the wrapper in document.JoinPackage, keyed by its dictionary, before any
			// children are built.
			document.JoinPackage[dictionary] = this;
			PdfCosDictionary pdfCosDictionary = dictionary[PdfNames.Pg] as PdfCosDictionary;
			// For a result of -1 page stays null; any other result is used as an index into
			// document.Pages.
			int num = document.Pages.ReduceTreeNode(pdfCosDictionary);
			if (num != -1)
			{
				page = document.Pages[num];
			}
			LoadChildren(dictionary, document);
			PdfCosArray pdfCosArray = dictionary[PdfNames.Ref] as PdfCosArray;
			if (pdfCosArray != null)
			{
				references = new PdfStructureElementCollection(pdfCosArray, document);
			}
			PdfCosArray pdfCosArray2 = dictionary[PdfNames.A] as PdfCosArray;
			if (pdfCosArray2 != null)
			{
				attributes = new PdfStructureElementAttributeCollection(pdfCosArray2);
			}
			// C may be an array or a single name. The array form is checked first and returns
			// early, and any other type leaves classNames null.
			PdfCosArray pdfCosArray3 = dictionary[PdfNames.C] as PdfCosArray;
			if (pdfCosArray3 != null)
			{
				classNames = new PdfAttributeClassCollection(pdfCosArray3);
				return;
			}
			PdfCosName pdfCosName = dictionary[PdfNames.C] as PdfCosName;
			if (pdfCosName != null)
			{
				classNames = new PdfAttributeClassCollection(pdfCosName);
			}
		}

		public PdfCosDictionary CosDictionary
		{
			get
			{
				return dictionary;
			}
		}

		public PdfStructureElement Parent
		{
			get
			{
				return parent;
			}
			internal set
			{
				parent = value;
				// Writes the parent's dictionary under P, or null when parent is null, so the
				// field and the entry agree.
				dictionary[PdfNames.P] = ((parent?.CosDictionary));
			}
		}

		internal PdfCosObject CopyResource
		{
			get
			{
				return dictionary[PdfNames.P];
			}
			set
			{
				// Clears the typed parent while writing the raw object under P, so afterwards
				// Parent reads null even though P holds a value.
				parent = null;
				dictionary[PdfNames.P] = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosObject CosContent
		{
			get
			{
				return dictionary;
			}
		}

		public IPdfStructureElementContent Children
		{
			get
			{
				return children;
			}
			set
			{
				children = value;
				dictionary[PdfNames.K] = children?.CosContent;
				// Only element children get a Parent link; a single marked-content or object
				// reference is stored without one.
				PdfStructureElement pdfStructureElement = children as PdfStructureElement;
				if (pdfStructureElement != null)
				{
					pdfStructureElement.Parent = this;
					return;
				}
				PdfStructureElementContentCollection pdfStructureElementContentCollection = value as PdfStructureElementContentCollection;
				if (pdfStructureElementContentCollection != null)
				{
					// The collection is given its owner through ShowBitmap. Every
					// PdfStructureElement item already in it is then linked back here, and other
					// item kinds are skipped.
					pdfStructureElementContentCollection.ShowBitmap = this;
					for (int i = 0; i < pdfStructureElementContentCollection.Count; i++)
					{
						pdfStructureElement = (pdfStructureElementContentCollection[i] as PdfStructureElement);
						if (pdfStructureElement != null)
						{
							pdfStructureElement.Parent = this;
						}
					}
				}
			}
		}

		public PdfPage Page
		{
			get
			{
				return page;
			}
			set
			{
				page = value;
				dictionary[PdfNames.Pg] = ((page?.CosDictionary));
			}
		}

		public string Type
		{
			get
			{
				// With no S entry, the value "/" is stripped to an empty string before
				// OutlineResolver.SplitMenu.
				string text = dictionary.GetKeyValueAsString(PdfNames.S, "/");
				if (text.StartsWith("/"))
				{
					text = text.Substring(1);
				}
				text = OutlineResolver.SplitMenu(text);
				return text;
			}
			set
			{
				// Null or empty assigns null to S. A whitespace-only value passes this check and,
				// after Trim and the prefix, becomes "/" before SearchBuilder.
				if (string.IsNullOrEmpty(value))
				{
					dictionary[PdfNames.S] = null;
					return;
				}
				value = value.Trim();
				if (!value.StartsWith("/"))
				{
					// E.g. " P " is trimmed to "P" and prefixed to "/P" before
					// OutlineResolver.SearchBuilder.
					value = "/" + value;
				}
				value = OutlineResolver.SearchBuilder(value, true);
				dictionary[PdfNames.S] = new PdfCosName(value);
			}
		}

		public string ID
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.ID, null);
			}
			set
			{
				// Empty and null both assign null; Title, Language, AlternateDescription and
				// ExpandedForm follow the same rule.
				dictionary[PdfNames.ID] = (string.IsNullOrEmpty(value) ? null : new PdfCosString(value));
			}
		}

		public PdfStructureElementCollection References
		{
			get
			{
				return references;
			}
			set
			{
				references = value;
				dictionary[PdfNames.Ref] = ((references?.BatchBuildEmulator));
			}
		}

		public PdfStructureElementAttributeCollection Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
				dictionary[PdfNames.A] = (attributes?.CheckActivator);
			}
		}

		public PdfAttributeClassCollection ClassNames
		{
			get
			{
				return classNames;
			}
			set
			{
				classNames = value;
				dictionary[PdfNames.C] = (classNames?.ReduceTreeNode);
			}
		}

		public int Revision
		{
			get
			{
				return dictionary.AttachControl(PdfNames.R, 0);
			}
			set
			{
				// Only negative values assign null, so 0 is written as a number while -1 removes
				// the value.
				dictionary[PdfNames.R] = ((value < 0) ? null : new PdfCosNumber(value));
			}
		}

		public string Title
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.T, null);
			}
			set
			{
				dictionary[PdfNames.T] = (string.IsNullOrEmpty(value) ? null : new PdfCosString(value));
			}
		}

		public string Language
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.Lang, null);
			}
			set
			{
				dictionary[PdfNames.Lang] = (string.IsNullOrEmpty(value) ? null : new PdfCosString(value));
			}
		}

		public string AlternateDescription
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.Alt, null);
			}
			set
			{
				dictionary[PdfNames.Alt] = (string.IsNullOrEmpty(value) ? null : new PdfCosString(value));
			}
		}

		public string ExpandedForm
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.E, null);
			}
			set
			{
				dictionary[PdfNames.E] = (string.IsNullOrEmpty(value) ? null : new PdfCosString(value));
			}
		}

		public string ActualText
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.ActualText, null);
			}
			set
			{
				// Only null assigns null here, so an empty string is written as is;
				// PhoneticAlphabet and Phoneme do the same.
				dictionary[PdfNames.ActualText] = ((value == null) ? null : new PdfCosString(value));
			}
		}

		public string PhoneticAlphabet
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.PhoneticAlphabet, null);
			}
			set
			{
				dictionary[PdfNames.PhoneticAlphabet] = ((value != null) ? new PdfCosString(value) : null);
			}
		}

		public string Phoneme
		{
			get
			{
				return dictionary.GetKeyValueAsString(PdfNames.Phoneme, null);
			}
			set
			{
				dictionary[PdfNames.Phoneme] = ((value != null) ? new PdfCosString(value) : null);
			}
		}

		public bool GenerateMarkedContentSequence
		{
			get
			{
				return generateMarkedContentSequence;
			}
			set
			{
				generateMarkedContentSequence = value;
			}
		}

		public void AppendChild(IPdfStructureElementContent child)
		{
			// With no content yet, the child becomes Children itself, not a one-item collection.
			if (Children == null)
			{
				Children = child;
				return;
			}
			PdfStructureElementContentCollection pdfStructureElementContentCollection = children as PdfStructureElementContentCollection;
			// A single existing child is moved into a new collection first. Assigning that
			// collection through Children relinks the child and swaps K to the collection's
			// content before the new child is added.
			if (pdfStructureElementContentCollection == null)
			{
				pdfStructureElementContentCollection = new PdfStructureElementContentCollection();
				pdfStructureElementContentCollection.Add(Children);
				Children = pdfStructureElementContentCollection;
			}
			pdfStructureElementContentCollection.Add(child);
		}

		private void LoadChildren(PdfCosDictionary dictionary, PdfFixedDocument document)
		{
			PdfCosArray pdfCosArray = dictionary[PdfNames.K] as PdfCosArray;
			// An array under K becomes a content collection built with this element as owner;
			// anything else goes through DetachDockingPane.
			if (pdfCosArray != null)
			{
				children = new PdfStructureElementContentCollection(this, pdfCosArray, document);
			}
			else
			{
				children = DetachDockingPane(this, dictionary[PdfNames.K], document);
			}
		}

		internal static IPdfStructureElementContent DetachDockingPane(PdfStructureElement parent, PdfCosObject content, PdfFixedDocument document)
		{
			// Stays null for content that is neither a number nor a dictionary, including a null
			// K.
			IPdfStructureElementContent pdfStructureElementContent = null;
            if (content is PdfCosNumber pdfCosNumber)
            {
                pdfStructureElementContent = new PdfMarkedContentSequenceIdentifier(pdfCosNumber);
            }
            else
            {
                if (content is PdfCosDictionary pdfCosDictionary)
				{
					string keyValueAsString = pdfCosDictionary.GetKeyValueAsString(PdfNames.Type, "");
					// The Type is compared with its slash, /MCR and /OBJR; any other dictionary is
					// treated as a nested structure element.
					if (keyValueAsString == "/MCR")
					{
						pdfStructureElementContent = new PdfMarkedContentReference(pdfCosDictionary);
					}
					else if (keyValueAsString == "/OBJR")
					{
						pdfStructureElementContent = new PdfObjectReference(pdfCosDictionary);
					}
					else
					{
						// The nested constructor loads its own K in turn, so the subtree is built
						// depth-first.
						pdfStructureElementContent = new PdfStructureElement(pdfCosDictionary, document);
						(pdfStructureElementContent as PdfStructureElement).Parent = parent;
					}
				}
			}
			return pdfStructureElementContent;
		}
	}
}
