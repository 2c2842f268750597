/*
 * Serves as a LineService that always hands out one stream fixed at construction. AddDomain
 * discards its value.
 */
using System.IO;
using System.Threading.Tasks;

namespace merged {
    public sealed class DiskDictionary : LineService {
        private readonly Stream childOutput;

        public DiskDictionary(Stream childOutput) {
            this.childOutput = childOutput;
        }

        /// <summary>
        /// Returns a task that has already completed. Every call yields the same stream instance,
        /// so callers share its position and lifetime.
        /// </summary>
        public Task<Stream> DeleteBitmap() {
            var parentTask = new TaskCompletionSource<Stream>();
            parentTask.SetResult(this.childOutput);
            return parentTask.Task;
        }

        public void AddDomain(ulong value) { }
    }
}
