/*
 * Declares an interface with a string query, two ContextAttribute events and two further
 * operations. It also has a nine-argument EditMenuItem that takes a ContextList, six strings, an
 * Action and an ActivityTable.
 */
namespace merged
{
    public interface ResourceManager
    {
        string ToggleRegistry();

        event ContextAttribute BuildDisk;

        event ContextAttribute RemoveDomain;

        void EditMenuItem(
            ContextList p0,
            string p1, string p2, string p3, string p4, string p5,
              string p6, System.Action p7, ActivityTable p8
        );

        void RemoveSelection(double p0);

        void ExitDockingPane();
    }
}
