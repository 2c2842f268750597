// Missing from the tree; written from its callers (PdfRichMediaSettings, PdfRichMediaAnnotation).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// The rich media deactivation dictionary: when the content stops playing.
	/// </summary>
	public class PdfRichMediaDeactivation
	{
		private PdfCosDictionary handler;

		public PdfRichMediaDeactivation()
		{
			this.handler = new PdfCosDictionaryContainer();
			this.handler[PdfNames.Type] = PdfNames.GetMatchingName("/RichMediaDeactivation");
		}

		internal PdfRichMediaDeactivation(PdfCosDictionary handler)
		{
			this.handler = handler;
		}

		internal PdfCosDictionary CheckActivator
		{
			get { return (this.handler); }
		}

		/// <summary>
		/// Gets or sets the condition; a missing /Condition means explicit deactivation.
		/// </summary>
		public PdfRichMediaDeactivationCondition DeactivationCondition
		{
			get
			{
				switch (this.handler.GetKeyValueAsString(PdfNames.GetMatchingName("/Condition"), "/XD"))
				{
					case "/PC": return PdfRichMediaDeactivationCondition.PageClose;
					case "/PI": return PdfRichMediaDeactivationCondition.PageInvisible;
					default: return PdfRichMediaDeactivationCondition.ExplicitDeactivation;
				}
			}
			set
			{
				string name = "/XD";
				if (value == PdfRichMediaDeactivationCondition.PageClose)
				{
					name = "/PC";
				}
				else if (value == PdfRichMediaDeactivationCondition.PageInvisible)
				{
					name = "/PI";
				}

				this.handler[PdfNames.GetMatchingName("/Condition")] = PdfNames.GetMatchingName(name);
			}
		}
	}
}
