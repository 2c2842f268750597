/*
 * Forwards a stream-producing task and an id to PcitureFactory.QuoteBookmark and awaits the stream
 * it returns.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using norbera.services;

namespace merged
{
    internal sealed class MenuItem : ResourceOptions
    {
        public MenuItem() { }

        public async Task<Stream> IncreaseFile(Task<Stream> childOutput, int idHandle)
        {
            return await PcitureFactory.QuoteBookmark(childOutput,idHandle);
        }
    }
}
