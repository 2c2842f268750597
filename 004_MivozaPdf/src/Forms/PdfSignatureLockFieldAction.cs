/*
 * Wraps a signature field lock dictionary. The public constructor creates a new dictionary of type
 * /SigFieldLock with Action /All, and the internal constructor wraps a dictionary read from a
 * field's /Lock entry. SignatureLockType maps the /Action name to the enum, and Fields maps the
 * /Fields array to strings. Every read and write goes straight to the wrapped dictionary, so no
 * state is held apart from it.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents the lock action of a signature field.
	/// </summary>
	public class PdfSignatureLockFieldAction
	{
		#region Private Members

		/// <summary>
		/// This dictionary is the only state; the field stores this same instance under /Lock.
		/// </summary>
		private PdfCosDictionary _handler;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs an instance of PdfSignatureLockFieldAction.
		/// </summary>
		public PdfSignatureLockFieldAction()
			: this(new PdfCosDictionaryContainer())
		{
			// A new lock locks all fields by default.
			_handler[PdfNames.Type] = PdfNames.SigFieldLock;
			_handler[PdfNames.Action] = PdfNames.All;
		}

		#endregion

		#region Internal Constructors

		internal PdfSignatureLockFieldAction(PdfCosDictionary handler)
		{
			_handler = handler;
		}

		#endregion

		#region Internal Properties

		internal PdfCosDictionary CheckActivator { get { return _handler; } }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets lock type.
		/// </summary>
		public PdfSignatureLockType SignatureLockType
		{
			get
			{
				// A missing /Action reads as /All, and an unrecognized name also falls back to
				// All.
				PdfSignatureLockType result = PdfSignatureLockType.All;

				string s = _handler.ExtractRegistry("/Action", "/All");
				if (s == "/All")
				{
					result = PdfSignatureLockType.All;
				}
				else if (s == "/Exclude")
				{
					result = PdfSignatureLockType.Exclude;
				}
				else if (s == "/Include")
				{
					result = PdfSignatureLockType.Include;
				}

				return result;
			}
			set
			{
				// Writes the enum member name with a leading slash, so Exclude becomes /Exclude,
				// which the getter reads back as Exclude.
				_handler[PdfNames.Action] = new PdfCosName("/" + value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets fields to lock or to exclude.
		/// </summary>
		public string[] Fields
		{
			get
			{
				List<string> fieldList = new List<string>();

				// A missing or non-array /Fields entry yields an empty array, not null.
				PdfCosArray a = _handler[PdfNames.Fields] as PdfCosArray;
				if (a != null)
				{
					for (int i = 0; i < a.Length; i++)
					{
						fieldList.Add(a.GetElementAsString(i));
					}
				}

				return fieldList.ToArray();
			}
			set
			{
				// Null removes the entry, while an empty array writes an empty /Fields array.
				if (value == null)
				{
					_handler[PdfNames.Fields] = null;
					return;
				}

				PdfCosArray a = new PdfCosArray();
				for (int i = 0; i < value.Length; i++)
				{
					a.Add(new PdfCosString(value[i]));
				}

				_handler[PdfNames.Fields] = a;
			}
		}

		#endregion
	}
}
