/*
 * Handles recording items purely through the inherited FileExtractor behaviour. It supplies only
 * the title, taken from the place extractor string, and the supported model type.
 */
using System.Xml.Serialization;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
    [ExtractorInformation(1, true, false, ExtractorType.Default)]
    sealed class WindowsPhoneSummary : FileExtractor
    {
        #region Overriden Properties
        public override string Title
        {
            get
            {
                return StringResolver.WindowsPhoneExtractor_PlaceExtractorTitle;
            }
        }

        protected override DVMTagAttribute[] SupportedDataViewModels
        {
            get
            {
                return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(RecordingVM)) };
            }
        }
        #endregion
    }
}
