using merged;

namespace norbera.presenter.DataViewModels
{
    // The part of ImageVM that an older version built from its backup-file record (PartitionService);
    // it stays out of the build with that record (see Excluded.props).
    public partial class ImageVM
    {
        /// <summary>
        /// The path checks run in order and the first match wins, so a path that matches more than
        /// one marker takes the earliest type.
        /// </summary>
        public ImageVM(PartitionService b) : base(b)
        {
            if (itemPath.Contains(SelectionScope.CopyAddin(58538)))
            {
                Type = ImageType.Thumbnails;
            }
            else if (itemPath.Contains(SelectionScope.CopyAddin(58559)))
            {
                Type = ImageType.Metadata;
            }
            else if (itemPath.Contains(SelectionScope.CopyAddin(58576)))
            {
                Type = ImageType.Mutations;
            }
            else if (itemPath.Contains(SelectionScope.CopyAddin(58595)))
            {
                Type = ImageType.SMS;
            }
            else
            {
                Type = ImageType.Normal;
            }
        }
    }
}
