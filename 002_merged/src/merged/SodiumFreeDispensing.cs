/*
 * Declares four enumerations with implicit values starting at zero: MenuItemList and MenuItemTable
 * have four members each, MenuItemSettings has five, and MenuSerializer has eleven.
 */
namespace merged
{
    public enum MenuItemList
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle
    }

    /// <summary>
    /// This is the argument type of the FunctionOptions.Action callback.
    /// </summary>
    public enum MenuItemSettings
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle,
        managerAvailable
    }

    public enum MenuItemTable
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle
    }

    public enum MenuSerializer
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
        idToken
    }
}
