/*
 * Fixed settings: a retry timeout that passes the given timeout through only for
 * TreeNodeContext.cancelHandle and otherwise returns five minutes, plus three constant values.
 */
namespace merged
{
    internal sealed class EmulatorOptions : XmlFileScope
    {
        public int ToggleRegistry(TreeNodeContext retryContext, int timeout, int nextTimeout)
        {
            if (retryContext == TreeNodeContext.cancelHandle)
            {
                return timeout;
            }
            return 300000;   // five minutes
        }

        public int BuildDisk => 3;

        public int RemoveDomain => 60000;

        /// <summary>
        /// A new array is allocated on every read, so a caller that changes it affects no other
        /// caller.
        /// </summary>
        public int[] EditMenuItem => new int[]{ 100, 1000, 5000 };
    }
}
