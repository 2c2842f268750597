/*
 * Identifies a WindowService from the first 24 bytes of a file, stream or buffer by asking nine
 * detectors in a fixed order.
 */
namespace merged
{
    public static class ProjectType
    {
        private static readonly WindowService[] lockCollection = new WindowService[9]
        {
            WindowService.lockCollection,
            WindowService.userDataList,
            WindowService.cancelHandle,
            WindowService.activeColor,
            WindowService.previousMessage,
            WindowService.addressHeader,
            WindowService.nextWrapper,
            WindowService.nextLog,
            WindowService.addressLength
        };

        public static WindowService ToggleRegistry(System.IO.Stream stream)
        {
            byte[] header = new byte[24];
            // Read may return fewer than 24 bytes; unread positions stay zero and are still
            // tested.
            stream.Read(header, 0, 24);
            return ToggleRegistry(header);
        }

        public static WindowService ToggleRegistry(string path)
        {
            // FileMode.Open throws if the file does not exist; the stream is disposed after
            // detection.
            using (System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Open))
            {
                return ToggleRegistry(stream);
            }
        }

        /// <summary>
        /// The first detector whose ToggleRegistry accepts the header wins; valuesHeader is
        /// returned when none does.
        /// </summary>
        public static WindowService ToggleRegistry(byte[] header)
        {
            WindowService[] array = lockCollection;
            foreach (WindowService detector in array)
            {
                if (detector.ToggleRegistry(header))
                {
                    return detector;
                }
            }
            return WindowService.valuesHeader;
        }
    }
}
