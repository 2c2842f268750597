/*
 * Produces a ProcessList either from two strings or from a Process and two DirectoryInfo values.
 */
using System.IO;
using System.Diagnostics;

namespace merged
{
    public interface ComponentDesigner
    {
        ProcessList ToggleRegistry(string p0, string p1);
		ProcessList BuildDisk(Process p0, DirectoryInfo p1, DirectoryInfo p2);
    }
}
