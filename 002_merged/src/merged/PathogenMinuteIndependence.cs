/*
 * Declares a contract that takes a PathManager callback and an IconService, a twenty-three-value
 * internal enum, and a generic two-argument void delegate.
 */
namespace merged
{
    public interface PathDictionary
    {
        void AddDomain(System.Action<PathManager> p0);
        void LoadActivity(IconService p0);
        void UncheckEditor();
    }

    /// <summary>
    /// Values are implicit and run from urlInitialized at 0 to lockMap at 22.
    /// </summary>
    internal enum PathList
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle,
        managerAvailable,
        outputEnabled,
        rootAddress,
        userDataLength,
        parentReason,
        queryHandle,
        idToken,
        optionsInitialized,
        logInstance,
        dataList,
        fontAvailable,
        valuesLength,
        previousFont,
        previousWindow,
        propStoreDisposed,
        currentId,
        childId,
        activeLog,
        lockMap
    }

    public delegate void PcitureConverter<A, T1>(A a1, T1 a2);
}
