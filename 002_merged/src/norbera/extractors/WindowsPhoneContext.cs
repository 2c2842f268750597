/*
 * Extracts photo stream items by reusing the generic file extraction of FileExtractor. It differs
 * only in its title, its supported model and one extra option flag.
 */
using System.Xml.Serialization;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
    [ExtractorInformation(1, true, false, ExtractorType.Default)]
    sealed class WindowsPhoneContext : FileExtractor
    {
        #region Overriden Properties
        public override string Title
        {
            get
            {
                return StringResolver.WindowsPhoneExtractor_PhotoStreamExtractorTitle;
            }
        }

        protected override DVMTagAttribute[] SupportedDataViewModels
        {
            get
            {
                return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(PhotoStreamItemVM)) };
            }
        }
        #endregion

        #region Overriden Methods

        public override void RunExtraction(DataViewModel[] dataViewModels)
        {
            // The flag is ORed into the inherited options before delegating, so the base
            // extraction runs with it set. Setting it again on later runs changes nothing.
            options |= FlagUtilities.BitFlag1;
            base.RunExtraction(dataViewModels);
        }
        #endregion
    }
}
