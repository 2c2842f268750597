using System;
namespace merged
{
    /// <summary>
    /// Disposable; FormatMenuItem can be called before disposal.
    /// </summary>
    public interface DialogAttribute : IDisposable
    {
        void FormatMenuItem();
    }
}
