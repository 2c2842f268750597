/*
 * Wraps another DockingPaneTree and post-processes the stream it produces, passing BuildDisk
 * straight through. ToggleRegistry first awaits the wrapped tree's stream. A StubService result is
 * resolved through an entry in its PythonDictionary rather than read. Any other stream is rewound,
 * handed with deviceId to ConfigSite, then unpacked with MsgPack. Awaits use
 * ConfigureAwait(false), so continuations don't resume on the caller's context.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Serialization;

namespace merged {
    internal sealed class ConfigList : DockingPaneTree {

	    public readonly DockingPaneTree lockCollection;
	    private string deviceId;

        public ConfigList (DockingPaneTree timeElapsedCollection, string deviceId) {
            lockCollection = timeElapsedCollection;
            this.deviceId = deviceId;
        }

        public async Task<System.IO.Stream> ToggleRegistry (CancellationToken cancellationToken) {
            var stream = await lockCollection.ToggleRegistry (cancellationToken).ConfigureAwait (false);
            // A StubService short-circuits: its DeploymentHelper entry's awaited stream is
            // returned as-is, skipping the rewind, ConfigSite and unpack below; any other entry
            // type throws.
            if (stream is StubService) {
                var computedServiceFile = (stream as StubService).file as IronPython.Runtime.PythonDictionary;
                var metaSpecimenComputedFile = computedServiceFile [PartitionFactory.ToggleRegistry(48302)];
                if (metaSpecimenComputedFile is DeploymentHelper) {
                    return await (metaSpecimenComputedFile as DeploymentHelper).lockCollection.ConfigureAwait (false);
                } else {
                    throw new InvalidOperationException (PartitionFactory.ToggleRegistry(126541));
                }
            } else {
                // Rewinds to the start so later reads see the whole stream; this needs a seekable
                // stream.
                stream.Seek (0, System.IO.SeekOrigin.Begin);
            }
            // Runs before unpacking on the same stream object, so the unpacker sees the stream as
            // ConfigSite leaves it.
            ConfigSite.ToggleRegistry (stream, deviceId);
            return MsgPack.Unpacking.UnpackByteStream (stream);
        }

	    /// <summary>
	    /// Forwards the value unchanged to the wrapped tree.
	    /// </summary>
	    public void BuildDisk (ulong addendCollection)
	    {
	    	lockCollection.BuildDisk (addendCollection);
	    }
    }
}
