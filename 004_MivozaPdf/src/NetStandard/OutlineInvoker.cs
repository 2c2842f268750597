/*
 * Reads a table of Component rows for an address and line pair through the base class's
 * CheckMenuItem, then answers questions about it: the first row, the second row, the ChangeToolbar
 * value of the first cell, and whether both rows have ShowGroup set.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class OutlineInvoker
        : DriveQueue
    {
        internal OutlineInvoker(int currentAddress, int nextLine, byte userDataSet)
            : base(currentAddress, nextLine, userDataSet)
        {

        }
        internal virtual int BatchBuildSolution(int currentAddress, int nextLine)
        {
            // An empty first row makes the [0][0] index throw.
            return ((Component[][])CheckMenuItem(currentAddress, nextLine))[0][0].ChangeToolbar;
        }
        internal virtual Component[] RemoveComponent(int currentAddress, int nextLine)
        {
            return ((Component[][])CheckMenuItem(currentAddress, nextLine))[0];
        }
        internal virtual Component[] DetachImage(int currentAddress, int nextLine)
        {
            return ((Component[][])CheckMenuItem(currentAddress, nextLine))[1];
        }
        internal virtual bool AllocateFunction(int currentAddress, int nextLine)
        {
            Component[] components1 = RemoveComponent(currentAddress, nextLine);
            Component[] components2 = DetachImage(currentAddress, nextLine);
            // Returns false at the first index, scanning from the end, where either row lacks
            // ShowGroup; an empty first row yields true.
            for (int i = components1.Length - 1; i >= 0; i--)
            {
                if (components1[i].ShowGroup)
                {
                    if (components2[i].ShowGroup)
                    {
                        continue;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
