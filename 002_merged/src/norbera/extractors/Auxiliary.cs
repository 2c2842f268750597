/*
 * Serializes every selected location item to XML and writes the result as one UTF-8 file under the
 * extract directory, creating the directory first if it is missing. It is registered as a
 * secondary extractor and supports only Location models.
 */
using System.IO;
using System.Text;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, false, false, ExtractorType.Secondary)]
	sealed class Auxiliary : BaseExtractor
	{
        #region Overriden Properties
		public override string Title
		{
			get
			{
				return StringResolver.WindowsPhoneExtractor_AuxiliaryExtractorTitle;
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
				return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(Location)) };
			}
		}

		#endregion Overriden Properties

		#region Ovewriden Methods

		public override void RunExtraction(DataViewModel[] dataViewModels)
		{
			// Models that are not Location become null through the as cast instead of throwing.
			var locations = ArrayUtilities.ConvertAll<Location, DataViewModel>(dataViewModels, dataViewModel => dataViewModel as Location);

			if (!Directory.Exists(ExtractDirectory))
			{
				var directoryInfo = Directory.CreateDirectory(ExtractDirectory);
			}

			// All locations go into a single file whose name comes from the string resources.
			FileUtilities.Save(Path.Combine(ExtractDirectory, StringResolver.WindowsPhoneExtractor_PlaceExtractor_PlaceFileName),
			        XmlUtilities.Serialize(locations), Encoding.UTF8);
		}
		#endregion Ovewriden Methods
    }
}
