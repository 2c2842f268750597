using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Represents PDF structure role map.
	/// </summary>
	public class PdfRoleMap
	{
		#region Private fields
		private PdfCosDictionary _cosDictionary;
		#endregion

		#region Public constructors
		/// <summary>
		/// Initializes a new instance of <see cref="PdfRoleMap"/> class.
		/// </summary>
		public PdfRoleMap()
		{
			_cosDictionary = new PdfCosDictionaryContainer();
		}
		#endregion

		#region Internal constructors
		internal PdfRoleMap(PdfCosDictionary cosDictionary)
		{
			_cosDictionary = cosDictionary;
		}
		#endregion

		#region Internal properties
		internal PdfCosDictionary CosDictionary
		{
			get { return _cosDictionary; }
		}
		#endregion

		#region Public indexers
		/// <summary>
		/// Gets the source structure type or sets structure type to which the specified structure type is mapped.
		/// </summary>
		/// <param name="structureType">The target structure type.</param>
		/// <returns>The source structure type, i.e. the structure type that was specified when set.</returns>
		public string this[string structureType]
		{
			get
			{
				if (structureType == null)
				{
					// The argument is passed as the parameter name, so the exception message reads
					// oddly.
					throw new ArgumentNullException("structureType cannot be null.");
				}

				// Lookup always adds a leading slash, so the getter expects a bare type name,
				// while the setter accepts it with or without the slash.
				string value = _cosDictionary.ExtractRegistry("/" + structureType, null);
				if (value != null)
				{
					// Stored names keep their leading slash, which is cut off before the value is
					// returned.
					value = OutlineResolver.SplitMenu(value.Substring(1));
				}

				return value;
			}
			set
			{
				if (structureType == null)
				{
					throw new ArgumentNullException("structureType cannot be null.");
				}
				if (!structureType.StartsWith("/"))
				{
					structureType = "/" + structureType;
				}

				string prefix = "/";
				bool escaped = false;
				// A value that already starts with a slash is taken as written and gets no second
				// prefix.
				if (value != null && value.StartsWith("/"))
				{
					prefix = "";
					escaped = true;
				}

				if (value != null)
				{
					_cosDictionary[structureType] =  new PdfCosName(prefix + OutlineResolver.SearchBuilder(value, escaped));
				}
				else
				{
					// Setting null clears the mapping for this structure type.
					_cosDictionary[structureType] = null;
				}
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets an array of source structure types.
		/// </summary>
		public string[] Keys
		{
			get
			{
				string[] result = _cosDictionary.Keys;
				for (int i = 0; i < result.Length; i++)
				{
					// Each key loses its first character, assumed to be the name slash; the array
					// is changed in place before it is returned.
					result[i] = result[i].Substring(1);
				}
				return result;
			}
		}
		#endregion
	}
}
