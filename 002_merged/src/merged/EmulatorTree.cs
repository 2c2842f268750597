using System;

namespace merged
{
    /// <summary>
    /// Export options of a converter; several can be set at once.
    /// </summary>
    [Flags]
    public enum EmulatorTree
    {
        urlInitialized = 1,
        userDataHandle = 2,
        childOutput = 4,
        idHandle = 8,
        managerAvailable = 16,
        outputEnabled = 32,
        rootAddress = 64,
        userDataLength = 128,
        parentReason = 256,
        queryHandle = 512,
    }
}
