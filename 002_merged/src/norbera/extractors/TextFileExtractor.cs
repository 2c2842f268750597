/*
 * Writes all selected messages of type T into one UTF-8 text file in the extract directory,
 * formatted by MessageFormatter. The constructor derives both the title and the file name from the
 * type's tag once. RunExtraction then uses that stored file name for the output.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, false, false, ExtractorType.Communication)]
	sealed class TextFileExtractor<T> : BaseExtractor where T : DataViewModel, IMessage
	{
		private readonly string fileName;
		private readonly string title;

		/// <summary>
		/// Short messages get an empty prefix, so their file name is the bare suffix and their
		/// title is the dedicated messaging title. Any other type with tag name N gets N plus the
		/// suffix for both its title and its file name.
		/// </summary>
		public TextFileExtractor()
		{
			DVMTagAttribute tag = DataViewModelTag.GetFromType(typeof(T));
			string prefix = tag == DataViewModelTag.GetFromType(typeof(Sms)) ? "" : tag.Named;
			title = tag == DataViewModelTag.GetFromType(typeof(Sms))
				? StringResolver.WindowsPhoneExtractor_MessagingExtractorTitle
				: prefix + StringResolver.WindowsPhoneExtractor_MessagingExtractor_TitleSuffix;
			fileName = prefix + StringResolver.WindowsPhoneExtractor_MessagingExtractor_FileNameSuffix;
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
				return StringResolver.Extractor_DefaultFileFormat;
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
			var messages = ArrayUtilities.ConvertAll<IMessage, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as IMessage);

			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}

			// FileMode.Create truncates an existing file of the same name. Disposing the writer
			// flushes and closes the stream before the outer using disposes it again.
			using (var fileStream = File.Open(Path.Combine(ExtractDirectory, fileName), FileMode.Create, FileAccess.ReadWrite))
			{
				using (var writer = new StreamWriter(fileStream, Encoding.UTF8))
				{
					MessageFormatter.WriteMessages(messages, writer);
				}
			}
		}

		#endregion Overriden Methods
	}
}
