/*
 * Declares an interface that yields integer keys paired with object arrays, returns raw bytes for
 * a string and returns an int for two strings. It also declares a contract that checks a string
 * array, a two-value enum, a parameterless callback delegate and a pair of TextWriter outputs.
 */
using System.IO;

namespace merged
{
    public interface EmulatorScope
    {
        System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, object[]>> DisposeOutline(string p0, string p1);
        void PublishResource(string p0);
        int JoinCommand(string p0, string p1);
        byte[] IncreaseFile(string p0);
    }

    public interface FormType
    {
        bool QuoteBookmark(string[] p0);
        void DeleteBitmap();
    }

    public enum Function
    {
        urlInitialized,
        userDataHandle
    }

    /// <summary>
    /// This is the event type of LineInfo.nameList.
    /// </summary>
    public delegate void FunctionAttribute();

    public interface FunctionDesigner
    {
        TextWriter IncreaseFile { get; }
        TextWriter PublishResource { get; }
    }
}
