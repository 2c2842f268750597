/*
 * Declares an interface that raises two events carrying an Exception and has several methods that
 * take an AssemblyToken. RemoveDomain is overloaded so that callers can also pass a
 * CancellationToken.
 */
using System;
using System.Threading;

namespace merged
{
    public interface ProjectInvoker
    {
        /// <summary>
        /// Handlers receive only the Exception object.
        /// </summary>
        event Action<Exception> BuildDisk;

        event Action<Exception> ToggleRegistry;

        void RemoveDomain(AssemblyToken p0);

        void RemoveDomain(
            AssemblyToken p0,
            CancellationToken p1
        );

        void EditMenuItem(int p0);

        OutlineDictionary RemoveSelection(
            AssemblyToken p0, int p1
        );

        void ExitDockingPane();

        string GenerateConfig();
    }
}
