// Missing from the tree; written from its callers (PdfRichMediaSettings, PdfRichMediaAnnotation).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// The rich media activation dictionary: when the content begins playing.
	/// </summary>
	public class PdfRichMediaActivation
	{
		private PdfCosDictionary handler;

		public PdfRichMediaActivation()
		{
			this.handler = new PdfCosDictionaryContainer();
			this.handler[PdfNames.Type] = PdfNames.GetMatchingName("/RichMediaActivation");
		}

		internal PdfRichMediaActivation(PdfCosDictionary handler)
		{
			this.handler = handler;
		}

		internal PdfCosDictionary ReduceTreeNode
		{
			get { return (this.handler); }
		}

		/// <summary>
		/// Gets or sets the condition; a missing /Condition means explicit activation.
		/// </summary>
		public PdfRichMediaActivationCondition ActivationCondition
		{
			get
			{
				switch (this.handler.GetKeyValueAsString(PdfNames.GetMatchingName("/Condition"), "/XA"))
				{
					case "/PO": return PdfRichMediaActivationCondition.PageOpen;
					case "/PV": return PdfRichMediaActivationCondition.PageVisible;
					default: return PdfRichMediaActivationCondition.ExplicitActivation;
				}
			}
			set
			{
				string name = "/XA";
				if (value == PdfRichMediaActivationCondition.PageOpen)
				{
					name = "/PO";
				}
				else if (value == PdfRichMediaActivationCondition.PageVisible)
				{
					name = "/PV";
				}

				this.handler[PdfNames.GetMatchingName("/Condition")] = PdfNames.GetMatchingName(name);
			}
		}
	}
}
