namespace Mivoza.Pdf.NetStandard
{
	using System.IO;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Reads a forms data file and collects its leaf fields, their values and flags, and the target
	/// file reference.
	/// </summary>
	internal class MenuHelper
	{
		private string fileName;
		private ProcessQueue fields; // Stores the fields
		private string filePath; // Holds the path to the PDF file

		#region Constructor
		protected MenuHelper()
		{
			this.fileName = "";
			this.fields = new ProcessQueue();
		}
		#endregion Constructor

		/// <summary>
		/// Holds the name of the file
		/// </summary>
		internal string BatchBuildConnection
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		/// <summary>
		/// Gets collection of form fields.
		/// </summary>
		public ProcessQueue SearchBuilder
		{
			get
			{
				return this.fields;
			}
		}

		/// <summary>
		/// Holds the path to the PDF file
		/// </summary>
		internal string SplitMenu
		{
			get
			{
				return this.filePath;
			}
		}

		// Opens an FDF document from a stream
		internal static MenuHelper RemoveIcon(Stream stream)
		{
			return RemoveIcon("", stream);
		}

		// Opens an FDF document from a stream
		internal static MenuHelper RemoveIcon(string fileName, Stream stream)
		{
			MenuHelper thisFDFProcessor = new MenuHelper();
			thisFDFProcessor.BatchBuildConnection = fileName;

			// Use the parsing management object to parse the file structure			
			try
			{

				// Use the low-level stream methods to read the document stream and store
				// the file structure.
				thisFDFProcessor.ParseStream(stream);
			}
			catch
			{

				// Throw whatever error was encountered to the caller
				throw;
			}
			finally
			{

				// Make sure we Close the file we opened after processing the fields
				if (fileName != null)
				{
					thisFDFProcessor.DisposePane();
				}
			}

			// Return the processor
			return thisFDFProcessor;
		}

		// Properly dispose of the object
		internal void DisposePane()
		{
		}

		// Loads a data stream and pulls out the field names and values
		private void ParseStream(Stream stream)
		{
			// Remember the start position of the FDF data
			long startPosition = stream.Position;

			// Create a parser to tokenize the input
			BitmapSite thisParser = new BitmapSite(stream);

			// Parse the header from the FDF file
			bool result = thisParser.SaveMethod(startPosition);

			// Get a cross reference message for the position of all the objects
			thisParser.RebuildPane();

			// Read in all the PDF objects from the PDF file
			thisParser.RebuildAssistant();

			// Process the PDF objects so that we can pull out the document catalog references
			thisParser.FindAction();

			// Obtain the key-value pair object that we just got back from the parser
			PdfCosDictionary fdfDictionary = thisParser.BuildSymbol[PdfNames.FDF] as PdfCosDictionary;

			// If this is a full FDF document, extract the fields
			if (fdfDictionary != null)
			{

				// Get a catalog of all the fields and their values
				PdfCosArray fieldsCatalog = fdfDictionary[PdfNames.Fields] as PdfCosArray;

				// If there are actually fields
				if (fieldsCatalog != null)
				{

					// Kick off the recursive parser for the catalog of defined fields
					this.SelectReference(fieldsCatalog, "", this.fields);
				}
			}
			// Extract the name of the file that is being associated with the FDF document
			if (fdfDictionary != null)
			{
				// /F names the document that the data belongs to; it is empty when absent.
				this.filePath = fdfDictionary.ExtractRegistry("/F", "");
			}

			if (this.fileName != "")
			{
				stream.Dispose();
			}
		}

		/// <summary>
		/// Walks the field tree depth-first and joins names with dots. For example, parent "a" with
		/// child "b" gives "a.b". Only leaves are added.
		/// </summary>
		internal void SelectReference(PdfCosArray fieldArray, string parentName, ProcessQueue fieldList)
		{
			// Step through the collection of acrobat fields that were passed in
			for (int i = 0; i < fieldArray.Length; i++)
			{

				// Get the field off the array
				PdfCosDictionary syncObject = fieldArray[i] as PdfCosDictionary;

				// Get the field name
				string fieldName = syncObject.ExtractRegistry("/T", "");
				if (parentName != "")
				{
					fieldName = parentName + "." + fieldName;
				}

				// Get the kids of the field
				PdfCosArray kids = syncObject[PdfNames.Kids] as PdfCosArray;

				// It has children, so we need to walk those too
				if (kids != null && kids.Length > 0)
				{
					// Recursively walk the tree of acrobat form fields
					this.SelectReference(kids, fieldName, fieldList);
				}
				// Otherwise it is just a single named field
				else
				{
					// Create a new FdfField to start tracking this particular form field
					DeviceDictionary thisField = new DeviceDictionary();
					thisField.SplitPackage = fieldName;

					// Get an array of values back from the field (usually the case for multi-select)
					PdfCosArray valueArray = syncObject[PdfNames.V] as PdfCosArray;

					// If we got an array, then there were multiple values
					if (valueArray != null)
					{
						// An array value fills IncreasePath; SplitProject then stays null.
						thisField.IncreasePath = new string[valueArray.Length];

						// Go through every value in the list of values
						for (int j = 0; j < valueArray.Length; j++)
						{
							thisField.IncreasePath[j] = valueArray[j].ToString();
						}
					}
					// Otherwise just take the single value directly
					else
					{
						thisField.SplitProject = syncObject.GetKeyValueAsString(PdfNames.V, "");
					}

					thisField.ShowReference = (long)syncObject.OpenMemory("/Ff", long.MaxValue);
					thisField.SelectMenuItem = (long)syncObject.OpenMemory("/SetFf", long.MaxValue);
					thisField.CopyResource = (long)syncObject.OpenMemory("/ClrFf", long.MaxValue);
					thisField.SaveStore = (long)syncObject.OpenMemory("/F", long.MaxValue);
					thisField.DetachDockingPane = (long)syncObject.OpenMemory("/SetF", long.MaxValue);
					thisField.BatchBuildEmulator = (long)syncObject.OpenMemory("/ClrF", long.MaxValue);

					fieldList.Add(thisField); // Add this field to the collection
				}
			}
		}
	}
}
