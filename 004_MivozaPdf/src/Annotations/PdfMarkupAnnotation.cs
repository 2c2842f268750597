namespace Mivoza.Pdf.Annotations
{
	using System;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.NetStandard;

	/// <summary>
	/// Represents base class for all markup annotations.
	/// Annotations of this type must not be created directly.
	/// </summary>
	public class PdfMarkupAnnotation : PdfAnnotation
	{
		PdfAnnotation _inReplyTo;

		/// <summary>
		/// Initializes a new instance of the PdfMarkupAnnotation class.
		/// </summary>
		protected PdfMarkupAnnotation()
		{
			// New markup annotations are stamped with the current local time and default their
			// subject to the runtime class name.
			NavigateConfig[PdfNames.CreationDate] = new PdfCosString(EditorTable.SplitMenu(DateTime.Now));
			Subject = GetType().Name;
		}

		internal PdfMarkupAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
		}

		/// <summary>
		/// Gets or sets a opacity value associated with this annotation.
		/// 0.0 mean transparent, 1.0 mean opaque.
		/// </summary>
		public virtual double Opacity
		{
			// Values outside 0..1 stored in /CA are clamped when read, and a missing /CA reads as
			// fully opaque.
			get
			{
				double result = NavigateConfig.OpenMemory("/CA", 1.0);

				if (result > 1.0)
				{
					result = 1.0;
				}
				if (result < 0.0)
				{
					result = 0.0;
				}

				return result;
			}
			set
			{
				// Compares against the clamped current value, so the appearance is only
				// regenerated on an actual change.
				if (Opacity != value)
				{
					if (value > 1.0)
					{
						value = 1.0;
					}
					if (value < 0.0)
					{
						value = 0.0;
					}

					NavigateConfig[PdfNames.CA] = new PdfCosNumber(value);
					ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text label that will be displayed as title in the annotation's popup window.
		/// </summary>
		public string Author
		{
			get
			{
				// A missing /T reads as an empty string.
				return NavigateConfig.ExtractRegistry("/T", "");
			}
			set
			{
				if (value != Author)
				{
					NavigateConfig[PdfNames.T] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets value that will be displayed together with annotation's contents in the annotation's popup window.
		/// </summary>
		public string Subject
		{
			get
			{
				return NavigateConfig.ExtractRegistry("/Subj", "");
			}
			set
			{
				if (value != Subject)
				{
					NavigateConfig[PdfNames.Subj] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets an annotation that this annotation is in reply to.
		/// </summary>
		public PdfAnnotation InReplyTo
		{
			get { return _inReplyTo; }
			set
			{
				if (_inReplyTo != value)
				{
					_inReplyTo = value;

					if (_inReplyTo == null)
					{
						NavigateConfig[PdfNames.IRT] = null;
						NavigateConfig[PdfNames.RT] = null;
					}
					else
					{
						// A reply links to the parent dictionary through /IRT and is hidden; the
						// reply type defaults to R only if /RT is not already set.
						NavigateConfig[PdfNames.IRT] = _inReplyTo.NavigateConfig;
						Hidden = true;

						if (NavigateConfig[PdfNames.RT] == null)
						{
							NavigateConfig[PdfNames.RT] = PdfNames.R;
						}
						// Copies the parent's /Rect only when this annotation has none of its own.
						if (NavigateConfig[PdfNames.Rect] == null)
						{
							NavigateConfig[PdfNames.Rect] = _inReplyTo.NavigateConfig[PdfNames.Rect];
						}
					}
				}
			}
		}
	}
}
