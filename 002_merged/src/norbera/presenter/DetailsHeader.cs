using System;
using merged;

namespace norbera.presenter
{
    /// <summary>
    /// The head of a details panel (written from its callers: the backup list's details and the
    /// device panel, which show the title, a lock when encrypted, two lines under the title, and
    /// the initials in place of a missing picture).
    /// </summary>
    public sealed class DetailsHeader
    {
        public string Title { get; private set; }
        public bool Encrypted { get; private set; }
        public string FirstDetailLine { get; private set; }
        public string SecondDetailLine { get; private set; }
        public string Initials { get; private set; }
        /// <summary>The device's product type (e.g. iPhone12,1), for the usage reports.</summary>
        public string DeviceType { get; private set; }
        /// <summary>The device's iOS version, for the usage reports.</summary>
        public string Firmware { get; private set; }

        /// <summary>
        /// The header of a backup: its title, the kind of backup under it, and the date it was
        /// made on the second line. Initials come from the title's first and last words.
        /// </summary>
        public static DetailsHeader CreateBackupHeader(string title, string kind, DateTime date, string name, string version, bool encrypted, bool incomplete)
        {
            return new DetailsHeader
            {
                Title = title,
                Encrypted = encrypted,
                FirstDetailLine = kind,
                SecondDetailLine = date.ToShortDateString(),
                Initials = ActionLoader.IncreaseFile(title ?? ""),
                DeviceType = kind,
                Firmware = version
            };
        }

        /// <summary>
        /// The header of a connected device: its name, the status text under it and its iOS
        /// version on the second line. Encrypted is what the device last answered about its
        /// backups; a device that gave no answer counts as not encrypted.
        /// </summary>
        public static DetailsHeader CreateUSBDetailsHeader(ComponentEventArgs device, string status)
        {
            bool encrypted;
            try
            {
                encrypted = device.ListEditor;
            }
            catch
            {
                encrypted = false;
            }
            var title = device.ToggleActivator;
            return new DetailsHeader
            {
                Title = title,
                Encrypted = encrypted,
                FirstDetailLine = status,
                SecondDetailLine = device.DisableGroup,
                Initials = ActionLoader.IncreaseFile(title ?? ""),
                DeviceType = device.FreeCommand,
                Firmware = device.DisableGroup
            };
        }
    }
}
