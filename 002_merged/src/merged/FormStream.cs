/*
 * An entry with a title, a detail text, an enabled flag and two further bool flags, plus one
 * action.
 */
using AppKit;
using Foundation;

namespace merged
{
    public interface FormStream
    {
        string Title { get; }
        string Detail { get; }
        bool Enabled { get; }
        bool ToggleRegistry { get; }
        bool BuildDisk { get; }
        void RemoveDomain();
    }
}
