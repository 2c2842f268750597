using System.IO;

namespace merged
{
    /// <summary>
    /// A font family for the PDF export: its files as streams (DirectoryToken.IncreaseFile picks one by style),
    /// listed by ActivityInvoker.PublishResource. Each read opens a new stream, which the caller disposes.
    /// </summary>
    public interface TextFileEventArgs
    {
        Stream DeleteBitmap { get; }

        Stream AddDomain { get; }

        Stream UncheckEditor { get; }
    }
}
