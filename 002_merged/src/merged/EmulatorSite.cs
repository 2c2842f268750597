using System;
using System.Collections.Generic;
using System.Threading;

namespace merged
{
    /// <summary>
    /// Stand-in for a session with a plugged-in phone's backup service (backing up, restoring
    /// files, setting the backup password), which ComponentEventArgs opens over a ServerFactory.
    /// No device service is here: opening a session answers that the device is not connected.
    /// </summary>
    public sealed class EmulatorSite : IDisposable
    {
        public EmulatorSite(ServerFactory device, bool backup, Action<string> logStatus, CancellationToken ct)
        {
            throw new USB.DeviceDisconnectedException();
        }

        /// <summary>Sends one file (its device path and a getter for its data) to the device.</summary>
        public bool DisposePackage(Action<double> progressChanged, string input, Func<string, byte[]> dataGetter) => throw new USB.DeviceDisconnectedException();

        /// <summary>Backs the device up into directory (only the filter's files, when one is given).</summary>
        public bool TestBuilder(string directory, Action<double> progressChanged, Action sendHelloMessage, HashSet<string> filter, Func<List<string>> attemptBackup) => throw new USB.DeviceDisconnectedException();

        /// <summary>Sets or clears the backup password.</summary>
        public USB.SetEncryptionResult UpdateMethod(string username, string password) => throw new USB.DeviceDisconnectedException();

        public void Dispose()
        {
        }
    }
}
