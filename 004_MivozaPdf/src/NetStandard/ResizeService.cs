/*
 * Three data holders with internal fields and no behaviour. DeploymentAttribute keeps three
 * parallel four-entry arrays. AddinResolver keeps three 17-entry arrays and one 256-entry int
 * array.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class IconService
    {
        internal int handler;
        internal int syncObjectLength;
        internal int firstName;
        internal int uriCollection;
        internal int containerAvailable;
    }

    internal class DeploymentAttribute
    {
        internal bool[] handler = new bool[4];
        internal int[] firstName = new int[4];
        internal int[] uriCollection = new int[4];
        internal int syncObjectLength;
        internal int containerAvailable;
        internal int nextAddress;
        internal int uri;
        internal int lastName;
    }

    internal class AddinResolver
    {
        /// <summary>
        /// All arrays are allocated at full size when the object is created.
        /// </summary>
        internal int[] handler = new int[17];
        internal short[] syncObjectLength = new short[17];
        internal short[] firstName = new short[17];
        internal int[] uriCollection = new int[256];
    }
}
