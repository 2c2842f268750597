/*
 * Renders the selected message items of type T as PDF documents in the extract directory. Each
 * model is wrapped as a PdfExporter message item through its IMessageSource view. The writer reads
 * the normal, bold and system fonts from the current application state at run time.
 */
using System.IO;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, false, false, ExtractorType.Secondary)]
	sealed class DocumentExtractor<T> : BaseExtractor where T : DataViewModel, IMessage
	{
		private readonly string title;

		/// <summary>
		/// Short message items use the bare tag name. Other message types get the messaging title
		/// suffix appended.
		/// </summary>
		public DocumentExtractor()
		{
			DVMTagAttribute tag = DataViewModelTag.GetFromType(typeof(T));
			title = tag == DataViewModelTag.GetFromType(typeof(Sms))
				? tag.Named
				: tag.Named + StringResolver.WindowsPhoneExtractor_MessagingExtractor_TitleSuffix;
		}

		#region Overriden Properties

		public override string Title
		{
			get
			{
				return title;
			}
		}

		public override string Description
		{
			get
			{
				return FileFormat;
			}
		}

		public override string FileFormat
		{
			get
			{
				return StringResolver.Extractor_DocumentFileFormat;
			}
		}

		protected override DVMTagAttribute[] SupportedDataViewModels
		{
			get
			{
				return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(T)) };
			}
		}

		#endregion Overriden Properties

		#region Overriden Methods

		public override void RunExtraction(DataViewModel[] dataViewModels)
		{
			var messageItems = ArrayUtilities.ConvertAll<PdfExporter.MessageItem, DataViewModel>(dataViewModels,
				dataViewModel => new PdfExporter.MessageItem(dataViewModel as IMessageSource));

			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}

			// The path callback is empty, so this extractor reports nothing per written file.
			new PdfMessageWriter(ApplicationState.Current.resources.NormalFont, ApplicationState.Current.resources.BoldFont, ApplicationState.Current.systemFonts)
				.Write(messageItems, ExtractDirectory, path => { });
		}

		#endregion Overriden Methods
	}
}
