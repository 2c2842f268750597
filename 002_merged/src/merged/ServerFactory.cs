using System.Collections.Generic;
using System.Threading;

namespace merged
{
    /// <summary>
    /// Stand-in for the connection to a plugged-in phone (its lockdown values, pairing and backup
    /// services), which ComponentEventArgs drives. No device service is here and the program's
    /// device watcher (ToolboxSet) never reports a device, so nothing creates one; every call
    /// answers that the device is not connected.
    /// </summary>
    public sealed class ServerFactory
    {
        /// <summary>The device's identifier.</summary>
        public string ExitGroup => throw new USB.DeviceDisconnectedException();

        /// <summary>How the device is connected.</summary>
        public USB.ConnectionType ViewMenu => throw new USB.DeviceDisconnectedException();

        /// <summary>Reads one value (domain and key; both null: all of them); canDo tells whether the device answered.</summary>
        public object BuildActivator(string domain, string key, out bool canDo, CancellationToken ct)
        {
            canDo = false;
            throw new USB.DeviceDisconnectedException();
        }

        /// <summary>Opens the device's file service.</summary>
        public PluginDesigner OpenServer(CancellationToken ct) => throw new USB.DeviceDisconnectedException();

        /// <summary>The installed apps, each with its values.</summary>
        public Dictionary<string, Dictionary<string, object>> RegisterDisk(CancellationToken ct) => throw new USB.DeviceDisconnectedException();

        public void PublishGroup(CancellationToken ct) => throw new USB.DeviceDisconnectedException();

        public void ResolveProject(CancellationToken ct) => throw new USB.DeviceDisconnectedException();

        public void ListForm(CancellationToken ct) => throw new USB.DeviceDisconnectedException();

        /// <summary>Pairs with the device; true once it trusts this computer.</summary>
        public bool DeleteBuilder(CancellationToken ct) => throw new USB.DeviceDisconnectedException();
    }
}
