/*
 * Downloads the image bytes for an id through a lazily created Api and shares one result per id
 * among callers. The first caller for an id registers a completion source and downloads; later
 * callers block on that source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Reincubate.DeviceIdentifier;

namespace merged
{
    static class PageProvider
    {
        /// <summary>
        /// Creates the Api once, on first use.
        /// </summary>
        static readonly Lazy<Api> nextLine = new Lazy<Api>(() => new Api(MenuScope.ResolveTextFile(6201)));

        public static Api get_ResolveTextFile() { return nextLine.Value; }

        /// <summary>
        /// Entries are never removed, so a finished id keeps returning the same bytes or the same
        /// failure.
        /// </summary>
        static Dictionary<string, TaskCompletionSource<byte[]>> pending = new Dictionary<string, TaskCompletionSource<byte[]>>();

        public static Stream ResolveTextFile(string id)
        {
            TaskCompletionSource<byte[]> existing = null;
            lock (pending)
            {
                if (pending.ContainsKey(id))
                {
                    existing = pending[id];
                }
                else pending[id] = new TaskCompletionSource<byte[]>();
            }
            if (existing != null)
                return new MemoryStream(existing.Task.Result);
            Exception lastError = null;
            // Tries up to three times and sleeps 200 ms after each failure.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    var identifier = get_ResolveTextFile().Lookup<AppleIdentifier>(id);
                    using (var client = new WebClient())
                    {
                        var data = client.DownloadData(identifier.image.url);
                        pending[id].SetResult(data);
                        return new MemoryStream(data);
                    }
                }
                catch (Exception ex)
                {
                    Thread.Sleep(200);
                    lastError = ex;
                    continue;
                }
            }
            // Passes the last error to callers that are waiting; their Task.Result throws it
            // wrapped in an AggregateException.
            pending[id].SetException(lastError);
            throw lastError;
        }
    }
}
