/*
 * Handles SQLite database items purely through the inherited FileExtractor behaviour. Only the
 * title, taken from the media extractor string, and the supported model type are defined here.
 */
using System.Xml.Serialization;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
	[ExtractorInformation(1, true, false, ExtractorType.Default)]
	sealed class WindowsPhoneDrive : FileExtractor
	{
        #region Overriden Properties
        public override string Title
        {
            get
            {
                return StringResolver.WindowsPhoneExtractor_MediaExtractorTitle;
            }
        }

        protected override DVMTagAttribute[] SupportedDataViewModels
        {
            get
            {
                return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(SqliteDatabaseVM))};
            }
        }
        #endregion
    }
}
