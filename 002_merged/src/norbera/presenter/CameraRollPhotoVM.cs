/*
 * A FileVM for a camera roll photo, built from a PartitionService with nothing added.
 */
using merged;

namespace norbera.presenter
{
    [DVMTag("camera roll photo", "camera roll photos", "camera roll photos")]
    public class CameraRollPhotoVM : FileVM
    {
        public CameraRollPhotoVM(PartitionService b) : base(b)
        {
        }
    }
}
