using norbera.presenter;

namespace merged
{
    /// <summary>
    /// One export of one data type: the type, its options, the solutions and dialogs found for it
    /// and the command type that reads it.
    /// </summary>
    public sealed class OutlineInvoker
    {
        public DVMTagAttribute userDataHandle;

        public EmulatorTree urlInitialized;

        public string outputEnabled;

        public SolutionHelper[] childOutput;

        public DialogCollection[] idHandle;

        public CommandType managerAvailable;

        /// <summary>
        /// A copy whose arrays are shared until the caller replaces them.
        /// </summary>
        public OutlineInvoker UncheckEditor()
        {
            return (OutlineInvoker)MemberwiseClone();
        }
    }
}
