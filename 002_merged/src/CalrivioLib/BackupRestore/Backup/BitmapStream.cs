/*
 * A backup command that keeps ActivatorEventArgs' option parsing and run logic, passing the Type
 * string and naming itself EnRT_Backup and ExtractBackupFile where the base returns null.
 */
using Mono.Options;
using merged;
namespace CalrivioLib.BackupRestore.Backup
{
    internal sealed class BitmapStream : ActivatorEventArgs
    {
        public BitmapStream(ViewSite site, ResourceCollection console, bool exit) : base(site, console, exit, "EnRT_Backup")
        {
        }

        public override string ToggleRegistry
        {
            get
            {
                return "EnRT_Backup";
            }
        }

        public override string BuildDisk
        {
            get
            {
                return "ExtractBackupFile";
            }
        }
    }
}
