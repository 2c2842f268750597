/*
 * Serializes the selected contacts through ContactUtilities into one UTF-8 file with a fixed name
 * in the extract directory. It is registered as a communication extractor. The only step before
 * writing is making sure the directory exists.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, true, false, ExtractorType.Communication)]
	sealed class WindowsPhoneContactExtractor : BaseExtractor
	{
		#region Overriden Properties

		public override string Title
		{
			get
			{
				return StringResolver.WindowsPhoneExtractor_ContactExtractorTitle;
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
				return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(Contact)) };
			}
		}

		#endregion Overriden Properties

		#region Ovewriden Methods

		public override void RunExtraction(DataViewModel[] dataViewModels)
		{
			// Models that are not Contact become null through the as cast rather than throwing.
			var contacts = ArrayUtilities.ConvertAll<Contact, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as Contact);
			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}
			// The whole contact list is serialized in one call and written under a file name taken
			// from the string resources.
			FileUtilities.Save(Path.Combine(ExtractDirectory, StringResolver.WindowsPhoneExtractor_ContactExtractor_ContactFileName),
			        ContactUtilities.Serialize(contacts), Encoding.UTF8);
        }
        #endregion Ovewriden Methods
    }
}
