/*
 * Implements a signature form field whose dictionary holds /FT /Sig together with the widget
 * annotation entries. The public constructor builds a new dictionary with a border style. The
 * internal constructor wraps an existing dictionary, turns /Lock into a lock action, and turns /V
 * into a computed signature only for three known SubFilter values. The Signature and
 * LockFieldAction setters write the wrapped dictionaries back into /V and /Lock, and the Signature
 * setter also rebuilds the first widget's appearance.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents PdfSignatureField.
	/// </summary>
	public class PdfSignatureField : PdfField
	{
		#region Private Members

		/// <summary>
		/// These are cached wrappers for the /V and /Lock entries, and the property setters keep
		/// them in step with the dictionary.
		/// </summary>
		private PdfBaseDigitalSignature _signature;
		private PdfSignatureLockFieldAction _lockAction;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs an instance of PdfSignatureField with a specified name.
		/// </summary>
		/// <param name="name"></param>
		public PdfSignatureField(string name)
			: base(name)
		{
			EnableToolbox(name);

			Type = PdfFieldType.Signature;

			CopyResource[PdfNames.FT] = PdfNames.Sig;
			CopyResource[PdfNames.T] = new PdfCosString(name);
			CopyResource[PdfNames.Type] = PdfNames.Annot;
			CopyResource[PdfNames.Subtype] = PdfNames.Widget;
			// A 1x1 placeholder rectangle at the origin, with flags value 4.
			CopyResource[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			CopyResource[PdfNames.F] = new PdfCosNumber(4);

			// create border style.
			PdfCosDictionary border = new PdfCosDictionary();
			// The border style dictionary uses style /S and width 1.
			border[PdfNames.S] = PdfNames.S;
			border[PdfNames.W] = new PdfCosNumber(1);

			CopyResource[PdfNames.BS] = border;
			// This runs after every entry is written, so SaveStore is derived from the complete
			// dictionary.
			SaveStore = PluginInfo.RemoveIcon(CopyResource);

			QuoteNode();
		}

		#endregion

		#region Internal Constructors

		/// <summary>
		/// handler is the field name, syncObjectLength is the existing dictionary, and firstName
		/// decides whether SaveStore is derived from it.
		/// </summary>
		internal PdfSignatureField(string handler, PdfCosDictionary syncObjectLength, bool firstName)
			: base(handler)
		{
			Type = PdfFieldType.Signature;

			// reset field dictionary.
			CopyResource = syncObjectLength;

			// extract signature lock dictionary.
			PdfCosDictionary l = CopyResource[PdfNames.Lock] as PdfCosDictionary;
			// The lock wrapper is created only when /Lock is a dictionary; otherwise
			// LockFieldAction stays null.
			if (l != null)
			{
				_lockAction = new PdfSignatureLockFieldAction(l);
			}

			if (firstName)
			{
				SaveStore = PluginInfo.RemoveIcon(CopyResource);
			}

			// extract signature dictionary.
			PdfCosDictionary s = CopyResource[PdfNames.V] as PdfCosDictionary;
			if (s != null)
			{
				// A missing SubFilter reads as an empty string, and the comparisons below include
				// the leading slash.
				string subFilter = s.GetKeyValueAsString(PdfNames.SubFilter, "");

				// Any other SubFilter, or a missing /V, leaves Signature null, and
				// CreateAppearance then clears the widget's appearance.
				if (subFilter == "/adbe.pkcs7.detached" || subFilter == "/adbe.pkcs7.sha1" || subFilter == "/ETSI.CAdES.detached")
				{
					_signature = new PdfComputedDigitalSignature(s);
				}
			}

			QuoteNode();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets signature associated with form field.
		/// </summary>
		public PdfBaseDigitalSignature Signature
		{
			get { return _signature; }
			set
			{
				_signature = value;
				// Assigning null writes null to /V.
				if (_signature == null)
				{
					CopyResource[PdfNames.V] = null;
				}
				else
				{
					CopyResource[PdfNames.V] = _signature.RemoveIcon;
				}

				// Every assignment, including null, rebuilds the appearance of the first widget.
				CreateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets signature lock field action.
		/// </summary>
		public PdfSignatureLockFieldAction LockFieldAction
		{
			get
			{
				return _lockAction;
			}
			set
			{
				_lockAction = value;
				if (_lockAction == null)
				{
					CopyResource[PdfNames.Lock] = null;
					return;
				}

				// The action's own dictionary is stored, so later changes to the action object
				// appear in this field's /Lock entry.
				CopyResource[PdfNames.Lock] = _lockAction.CheckActivator;
			}
		}

		#endregion

		#region Internal Methods

		protected internal override void CreateAppearance()
		{
			// Only the first widget is used, and it is taken through an as-cast.
			PdfSignatureWidget widget = Widgets[0] as PdfSignatureWidget;
			if (_signature == null)
			{
				// With no signature, the normal appearance is cleared and nothing is drawn.
				widget.NormalAppearance = null;
				return;
			}

			// Otherwise the widget draws the signature text block.
			widget.ConnectDevice();
		}

		#endregion
	}
}
