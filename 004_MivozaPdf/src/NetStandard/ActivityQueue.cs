/*
 * Provides one shared DialogSite whose character table is the string set in the constructor, with
 * byte value i mapped to the character at index i of that string.
 */
namespace Mivoza.Pdf.NetStandard
{

    internal class ActivityQueue : DialogSite
    {
        internal ActivityQueue()
        {
            this.messageHeader = "\0\x0001\x0002\x0003\x0004\x0005\x0006\x0007\b\t\n\v\f\r\x000E\x000F\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001A\x001B\x001C\x001D\x001E\x001F !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007F•†‡…—–ƒ⁄‹›−‰„“”‘’‚™ﬁﬂŁŒŠŸŽıłœšž\xFFFD€¡¢£¤¥¦§¨©ª«¬\x00AD®¯°±²³´µ¶·¸¹º»¼½¾¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖ×ØÙÚÛÜÝÞßàáâãäåæçèéêëìíîïðñòóôõö÷øùúûüýþÿ";
            // Identity byte table, valuesInstance[i] = i, so a byte value and a string index are
            // the same number; byte 65 picks messageHeader[65].
            for (int i = 0; i < this.valuesInstance.Length; i++)
            {
                this.valuesInstance[i] = (byte)i;
            }
        }

        /// <summary>
        /// Created on first use of the type; DeleteSolution always returns this same object.
        /// </summary>
        private static ActivityQueue currentAddress = new ActivityQueue();

        internal static ActivityQueue DeleteSolution
        {
            get
            {
                return ActivityQueue.currentAddress;
            }
        }
    }
}
