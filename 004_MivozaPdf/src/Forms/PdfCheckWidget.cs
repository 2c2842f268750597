// Base of the widgets with an on and an off state (check boxes, radio buttons); missing from the
// tree, written from its callers and subclasses.
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// A widget that is checked or not.
	/// </summary>
	public class PdfCheckWidget : PdfFieldWidget
	{
		private static readonly string[] styleCharacters = { "4", "l", "8", "u", "n", "H" };

		private PdfAnnotationAppearance checkedAppearance;
		private PdfAnnotationAppearance uncheckedAppearance;

		internal PdfCheckWidget() : base()
		{
		}

		internal PdfCheckWidget(PdfCosDictionary dictionary) : base(dictionary)
		{
		}

		/// <summary>
		/// Name of the on state: the key of the normal appearances other than /Off.
		/// </summary>
		public string ExportValue
		{
			get
			{
				PdfCosDictionary appearances = NavigateConfig[PdfNames.AP] as PdfCosDictionary;
				PdfCosDictionary normal = appearances == null ? null : appearances[PdfNames.N] as PdfCosDictionary;
				if (normal != null)
					foreach (string key in normal.Keys)
						if (key != "/Off")
							return key.Substring(1);
				return "Yes";
			}
		}

		/// <summary>
		/// True when the widget shows its on state.
		/// </summary>
		public bool Checked
		{
			get
			{
				PdfCosName state = NavigateConfig[PdfNames.AS] as PdfCosName;
				return state != null && state.Value != "/Off";
			}
			set
			{
				NavigateConfig[PdfNames.AS] = value ? PdfNames.GetMatchingName("/" + ExportValue) : PdfNames.Off;
			}
		}

		/// <summary>
		/// The mark drawn when checked (/MK /CA).
		/// </summary>
		public PdfCheckStyle CheckStyle
		{
			get
			{
				PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;
				PdfCosString caption = mk == null ? null : mk[PdfNames.CA] as PdfCosString;
				int index = caption == null ? -1 : System.Array.IndexOf(styleCharacters, caption.Value);
				return index < 0 ? PdfCheckStyle.Check : (PdfCheckStyle)index;
			}
			set
			{
				PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;
				if (mk == null)
				{
					mk = new PdfCosDictionary();
					NavigateConfig[PdfNames.MK] = mk;
				}
				mk[PdfNames.CA] = new PdfCosString(styleCharacters[(int)value]);
			}
		}

		/// <summary>
		/// Normal appearance of the on state.
		/// </summary>
		public PdfAnnotationAppearance CheckedStateNormalAppearance
		{
			get { return checkedAppearance; }
			set
			{
				checkedAppearance = value;
				SetStateAppearance("/" + ExportValue, value);
			}
		}

		/// <summary>
		/// Normal appearance of the off state.
		/// </summary>
		public PdfAnnotationAppearance UncheckedStateNormalAppearance
		{
			get { return uncheckedAppearance; }
			set
			{
				uncheckedAppearance = value;
				SetStateAppearance("/Off", value);
			}
		}

		private void SetStateAppearance(string state, PdfAnnotationAppearance appearance)
		{
			PdfCosDictionary appearances = NavigateConfig[PdfNames.AP] as PdfCosDictionary;
			if (appearances == null)
			{
				appearances = new PdfCosDictionary();
				NavigateConfig[PdfNames.AP] = appearances;
			}
			PdfCosDictionary normal = appearances[PdfNames.N] as PdfCosDictionary;
			if (normal == null)
			{
				normal = new PdfCosDictionary();
				appearances[PdfNames.N] = normal;
			}
			normal[state] = appearance == null ? null : appearance.ContentStreamContainer;
		}
	}
}
