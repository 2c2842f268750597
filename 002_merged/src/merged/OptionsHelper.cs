using System;
using System.Security.Cryptography;

namespace merged
{
    public class OptionsHelper
    {
        public string urlInitialized;
        public string userDataHandle;
        protected OptionsHelper()
        {
        }
        private OptionsHelper(string childOutput, DateTime idHandle, byte[] managerAvailable, int outputEnabled, string rootAddress){
        }
        public bool OpenPlugin { get { return this.rootAddress > 0 && this.outputEnabled != null; } }
        public virtual string ReplacePartition() { return ViewMenu; }

        public int rootAddress;
        public int userDataLength;
        public DateTime parentReason;
        public DateTime queryHandle;
        public DateTime idToken;

        [ThreadStatic]
        private static SHA1Managed optionsInitialized;
        public static SHA1Managed ExitGroup
        {
            get
            {
                if (OptionsHelper.optionsInitialized == null)
                    OptionsHelper.optionsInitialized = new SHA1Managed();
            
                return OptionsHelper.optionsInitialized;
            }
        }
        public string ViewMenu
        {
            get
            {
                lock (this)
                {
                    if (this.logInstance
                        || (this.managerAvailable != null
                            && this.idHandle == this.userDataHandle
                            && this.childOutput == this.urlInitialized))
                        return this.managerAvailable;

                    this.childOutput = this.urlInitialized;
                    this.idHandle = this.userDataHandle;

                    this.managerAvailable = TextFileTree.JoinCommand(this.userDataHandle,
                                                          this.urlInitialized,
                                                          null);

                    return this.managerAvailable;
                }
            }
            set
            {
                this.managerAvailable = value;
                this.logInstance = true;
            }
        }

        internal static void GenerateComponent(OptionsHelper i, ContextStack stack)
        {
            i.urlInitialized = stack.childOutput;
            i.parentReason = ContextStack.UncheckEditor(stack.optionsInitialized);
            i.idToken = ContextStack.UncheckEditor(stack.idToken);
            i.queryHandle = ContextStack.UncheckEditor(stack.logInstance);
            i.userDataHandle = stack.userDataHandle;
            i.outputEnabled = stack.outputEnabled;
            i.rootAddress = stack.valuesLength;
            i.userDataLength = stack.JoinSelection;
        }

        internal static void CloseComponent(OptionsHelper i, DeviceManager stack)
        {
            i.urlInitialized = stack.childOutput;
            i.userDataHandle = stack.userDataHandle;
        }

        public byte[] outputEnabled;
        private bool logInstance = false;
        private string childOutput;
        private string idHandle;
        private string managerAvailable;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != typeof(OptionsHelper))
                return false;

            return this.DisposeFile((OptionsHelper)obj);
        }

        public bool DisposeFile(OptionsHelper input)
        {
            if (input == null)
                return false;

            if (ReferenceEquals(this, input))
                return true;

            return object.Equals(input.GetHashCode(), this.GetHashCode());
        }

        public override int GetHashCode()
        {
            return this.ViewMenu.GetHashCode();
        }
    }
}
