/*
 * Declares three interfaces with no implementation: one with three operations and two read-only
 * views, one exposing a handler, a list, an action and string-returning delegates, and one with
 * three string-in, string-out methods.
 */
using System;

namespace merged
{
    public interface GroupInfo
    {
        bool LoadActivity();
        void UncheckQueue();
        void UpdateMethod();
        ResourceQueue updateView { get; }
        AssemblyService activationView { get; }
    }

    public interface GroupSettings
    {
        TextFileFactory threadHandler { get; }
        LineList messageFallback { get; }
        Action AddDomain { get; }
        /// <summary>
        /// These members hand out delegates rather than strings, so a caller gets a fresh value
        /// each time it invokes one.
        /// </summary>
        Func<string> errorUrl { get; }
        Func<string> dumpUrl { get; }
        Func<string> userAgent { get; }
    }

    public interface GroupStack
    {
        /// <summary>
        /// Because of params, callers may pass any number of separate strings, or one array.
        /// </summary>
        string path_join(params string[] args);
        string dirname(string path);
        string realpath(string path);
    }
}
