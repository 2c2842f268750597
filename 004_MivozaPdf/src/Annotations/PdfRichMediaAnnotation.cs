/*
 * Models a rich media annotation whose settings and content are kept as wrapper objects alongside
 * the dictionaries they store under /RichMediaSettings and /RichMediaContent. FlashPayload and
 * FlashFile work on a single asset at index 0 of the content, and FlashPayload also links that
 * asset into the first configuration's first instance. The appearance is either generated from a
 * placeholder form stored in /MK /I, or, for an annotation loaded with an appearance, kept and
 * only given a new Matrix by ConnectDevice. Setting Placeholder switches to the generated mode.
 */
using System;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents rich media annotation.
	/// </summary>
	public class PdfRichMediaAnnotation : PdfAnnotation
	{
		#region Private fields

		private PdfRichMediaSettings settings;
		private PdfRichMediaContent content;
		/// <summary>
		/// Form XObject drawn as the normal appearance; read from and written to /MK /I.
		/// </summary>
		private PdfFormXObject placeholder;

		#endregion

		#region Public properties

		/// <summary>
		/// Constructor.
		/// </summary>
		public PdfRichMediaAnnotation()
		{
			NavigateConfig[PdfNames.Subtype] = PdfNames.RichMedia;
			annotationType = PdfAnnotationType.RichMedia;

			// A new annotation gets content and settings at once, so the properties below find
			// both non-null.
			content = new PdfRichMediaContent();
			NavigateConfig[PdfNames.RichMediaContent] = content.BatchBuildConnection;

			settings = new PdfRichMediaSettings();
			NavigateConfig[PdfNames.RichMediaSettings] = settings.BatchBuildConnection;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="handler">Annotation dictionary.</param>
		internal PdfRichMediaAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			annotationType = PdfAnnotationType.RichMedia;
			PdfCosDictionary RichMediaSettings;
			// Loaded settings are wrapped, or new settings are created and stored when absent;
			// content is only wrapped when present, so it can stay null until FlashPayload creates
			// it.
			RichMediaSettings = NavigateConfig[PdfNames.RichMediaSettings] as PdfCosDictionary;
			if (RichMediaSettings != null)
			{
				settings = new PdfRichMediaSettings(RichMediaSettings);
			}
			else
			{
				settings = new PdfRichMediaSettings();
				NavigateConfig[PdfNames.RichMediaSettings] = settings.BatchBuildConnection;
			}

			PdfCosDictionary RichMediaContent;
			RichMediaContent = NavigateConfig[PdfNames.RichMediaContent] as PdfCosDictionary;
			if (RichMediaContent != null)
			{
				content = new PdfRichMediaContent(RichMediaContent);
			}

			PdfCosDictionary MK;
			MK = NavigateConfig[PdfNames.MK] as PdfCosDictionary;
			if (MK != null)
			{
				PdfCosStream pI;
				// Only a stream-valued /MK /I entry becomes the placeholder.
				pI = MK[PdfNames.I] as PdfCosStream;
				if (pI != null)
				{
					placeholder = new PdfFormXObject(pI);
				}
			}

			// An appearance loaded with the dictionary is kept: isStandardAppearance false makes
			// ConnectDevice only update its Matrix instead of regenerating it.
			if (appearance != null)
			{
				isStandardAppearance = false;
			}
		}

		/// <summary>
		/// Gets settings for rich media.
		/// </summary>
		public PdfRichMediaSettings Settings
		{
			get
			{
				return settings;
			}
			internal set
			{
				settings = value;
				// Keeps the dictionary entry in step with the wrapper; null writes null to
				// /RichMediaSettings.
				NavigateConfig[PdfNames.RichMediaSettings] = (settings != null) ? settings.BatchBuildConnection : null;
			}
		}

		/// <summary>
		/// Gets content of rich media.
		/// </summary>
		public PdfRichMediaContent RichMediaContent
		{
			get
			{
				return content;
			}
			internal set
			{
				// Only the field changes; the /RichMediaContent entry is left as it was.
				content = value;
			}
		}

		/// <summary>
		/// Gets or sets flash media. Implementation targets only one media content per annotation.
		/// </summary>
		public byte[] FlashPayload
		{
			get
			{
				byte[] data = null;
				// Returns null when there is no content, no asset, or no data on the first asset.
				if ((content != null) && (content.Assets != null) && (content.Assets.Count > 0) &&
					(content.Assets[0].CheckActivator.SplitMenu != null))
				{
					data = content.Assets[0].CheckActivator.SplitMenu.BatchBuildConnection.ReduceTreeNode;
				}
				return data;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("FlashPayload", "FlashPayload data cannot be null.");
				}

				if (content == null)
				{
					content = new PdfRichMediaContent();
					NavigateConfig[PdfNames.RichMediaContent] = content.BatchBuildConnection ;
				}

				PdfRichMediaAsset data;
				data = new PdfRichMediaAsset(@"FlashData", value);

				// A missing or empty asset list gets a new collection holding the asset; otherwise
				// asset 0 is replaced and any later assets stay.
				if ((content.Assets == null) || (content.Assets.Count == 0))
				{
					content.Assets = new PdfRichMediaAssetCollection();
					content.Assets.Add(data);
				}
				else
				{
					content.Assets[0] = new PdfRichMediaAsset(@"FlashData", value);
				}

				// Each call appends one configuration and adds one instance to configuration 0,
				// then points that configuration's first instance at asset 0; a second call
				// therefore leaves configuration 0 with two instances and one extra configuration.
				content.Configurations.Add(new PdfRichMediaConfiguration());
				content.Configurations[0].Instances.Add(new PdfRichMediaInstance());
				content.Configurations[0].Instances[0].Asset = content.Assets[0];
			}
		}

		/// <summary>
		/// Gets or sets the condition under which video is to begin playing.
		/// </summary>
		public PdfRichMediaActivationCondition ActivationCondition
		{
			get
			{
				// ExplicitActivation is returned when there are no settings or no activation
				// entry.
				PdfRichMediaActivationCondition val = PdfRichMediaActivationCondition.ExplicitActivation;
				if ((settings != null) && (settings.MediaActivation != null))
				{
					val = settings.MediaActivation.ActivationCondition;
				}

				return val;
			}
			set
			{
				// Settings are recreated only if null; the value is then written straight into
				// MediaActivation.
				if (settings == null)
				{
					settings = new PdfRichMediaSettings();
					NavigateConfig[PdfNames.RichMediaSettings] = settings.BatchBuildConnection;
				}

				settings.MediaActivation.ActivationCondition = value;
			}
		}

		/// <summary>
		/// Gets or sets the condition under which video is to stop playing.
		/// </summary>
		public PdfRichMediaDeactivationCondition DeactivationCondition
		{
			get
			{
				PdfRichMediaDeactivationCondition val = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
				if (settings != null)
				{
					val = settings.MediaDeactivation.DeactivationCondition;
				}

				return val;
			}
			set
			{
				if (settings == null)
				{
					settings = new PdfRichMediaSettings();
					NavigateConfig[PdfNames.RichMediaSettings] = settings.BatchBuildConnection;
				}

				settings.MediaDeactivation.DeactivationCondition = value;
			}
		}

		/// <summary>
		/// Gets or sets object which becomes visible when rich media is not active.
		/// </summary>
		public PdfFormXObject Placeholder
		{
			get
			{
				return placeholder;
			}
			set
			{
				// Nothing happens if the same object is assigned again. Any change, including
				// null, switches to the generated appearance and rebuilds it, replacing an
				// appearance that came with a loaded dictionary.
				if (placeholder != value)
				{
					placeholder = value;
					if (placeholder != null)
					{
						PdfCosDictionary MK;
						MK = NavigateConfig[PdfNames.MK] as PdfCosDictionary;
						if (MK == null)
						{
							MK = new PdfCosDictionary();
							NavigateConfig[PdfNames.MK] = MK;
						}

						MK[PdfNames.I] = placeholder.ContentStreamContainer;
					}
					else
					{
						PdfCosDictionary MK;
						MK = NavigateConfig[PdfNames.MK] as PdfCosDictionary;
						if (MK != null)
						{
							MK[PdfNames.I] = null;
							// An /MK left empty after removing /I is dropped as well.
							if (MK.Count == 0)
							{
								NavigateConfig[PdfNames.MK] = null;
							}
						}
					}
					isStandardAppearance = true;
					ConnectDevice();
				}
			}
		}

		#endregion

		#region Internal methods and properties

		internal override void ConnectDevice()
		{
			// In generated mode the placeholder is stretched over the whole appearance box, sized
			// from CloneNode, or VisualRectangle when that is null, or 0 x 0 when both are;
			// without a placeholder NormalAppearance is cleared.
			if (isStandardAppearance)
			{
				if (placeholder != null)
				{
					double width = 0;
					double height = 0;
					if (CloneNode != null)
					{
						width = CloneNode.Width;
						height = CloneNode.Height;
					}
					else if (VisualRectangle != null)
					{
						width = VisualRectangle.Width;
						height = VisualRectangle.Height;
					}

					PdfAnnotationAppearance generator;
					generator = new PdfAnnotationAppearance(width, height);
					generator.Graphics.DrawFormXObject(placeholder, 0, 0, generator.Width, generator.Height);
					NormalAppearance = generator;
				}
				else
				{
					NormalAppearance = null;
				}
			}
			else
			{
				PdfCosArray matrix;
				// A kept appearance is not redrawn; only its Matrix is replaced with the array
				// from QuoteStream.
				matrix = QuoteStream();

				appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
			}
		}

		/// <summary>
		/// Gets or sets flash from as file path. Implementation targets only one media content per annotation.
		/// </summary>
		public string FlashFile
		{
			get
			{
				// Returns an empty string, not null, when there is no asset or no data on the
				// first asset.
				string filePath = "";
				if ((content != null) && (content.Assets != null) && (content.Assets.Count > 0) &&
					(content.Assets[0].CheckActivator != null) && (content.Assets[0].CheckActivator.SplitMenu != null))
				{
					filePath = content.Assets[0].CheckActivator.BatchBuildConnection;
				}
				return filePath;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("FlashFile", "FlashFile cannot be null or empty.");
				}

				// Asset 0 must already exist, from FlashPayload or a loaded dictionary; the path
				// becomes both the file entry and the asset name.
				content.Assets[0].CheckActivator.BatchBuildConnection = value;
				content.Assets[0].AssetName = value;
			}
		}

		#endregion
	}
}
