/*
 * Mutable data holder with four properties over private fields: a descriptor, a name, an output
 * type string and a count. It also has two public fields, a PcitureList and a callback that takes
 * a string and an IconHelper. No logic ties these together, and each property only reads or writes
 * its backing field.
 */
using norbera.presenter;
using norbera.services;

namespace merged
{
    public sealed class OutlineAttribute
    {
        private DVMTagAttribute urlInitialized;

        private string userDataHandle;

        private string childOutput;

        private int idHandle;

        public PcitureList managerAvailable;

        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        public System.Action<string, IconHelper> outputEnabled;

        public OutlineAttribute()
        {
        }

        public DVMTagAttribute descriptor
        {
            get
            {
                return urlInitialized;
            }
            set
            {
                urlInitialized = value;
            }
        }

        public string name
        {
            get
            {
                return userDataHandle;
            }
            set
            {
                userDataHandle = value;
            }
        }

        public string extractOutputType
        {
            get
            {
                return childOutput;
            }
            set
            {
                childOutput = value;
            }
        }

        /// <summary>
        /// Backed by idHandle with no range check, so any int is accepted.
        /// </summary>
        public int exCount
        {
            get
            {
                return idHandle;
            }
            set
            {
                idHandle = value;
            }
        }
    }
}
