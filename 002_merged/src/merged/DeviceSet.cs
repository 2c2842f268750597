using System.IO;
using System.Drawing;

namespace merged
{
    public static class DeviceSet
    {
        public static Image IncreaseFile(Stream item)
        {
            // The stream must stay open for as long as the image is used.
            return Image.FromStream(item);
        }
    }
}
