/*
 * Holds options as public mutable fields; the lists and the dictionary keyed by DVMTagAttribute
 * start empty rather than null.
 */
using norbera.presenter;
using System.Collections.Generic;

namespace merged
{
    public sealed class WindowOptions
    {
        public DirectorySettings urlInitialized;

        public string userDataHandle = "";

        public bool childOutput;

        public bool idHandle;

        public bool managerAvailable;

        public bool outputEnabled;

        public List<DVMTagAttribute> rootAddress = new List<DVMTagAttribute>();

        public List<DVMTagAttribute> userDataLength = new List<DVMTagAttribute>();

        public Dictionary<DVMTagAttribute, object> parentReason = new Dictionary<DVMTagAttribute, object>();

        public EmulatorTree queryHandle;

        public string idToken;

        public WindowOptions()
        {
            // The default DirectorySettings gets a callback that ignores both arguments and
            // returns an empty string.
            this.urlInitialized = new DirectorySettings((first, second) => "");
        }

        public override string ToString()
        {
            // userDataHandle defaults to an empty string, so an unchanged instance prints as
            // empty.
            return userDataHandle;
        }
    }
}
