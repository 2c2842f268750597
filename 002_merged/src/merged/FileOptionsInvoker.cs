using System.IO;
using System.Threading.Tasks;

namespace merged {
    internal sealed class FileOptionsInvoker : LineService {
        private readonly string userDataHandle;

        public FileOptionsInvoker(string filename) {
            this.userDataHandle = filename;
        }

        public Task<Stream> DeleteBitmap() {
            var parentTask = new TaskCompletionSource<Stream>();
            // Opens a new stream on each call, which the caller must dispose. A missing file
            // throws here, not through the returned task.
            parentTask.SetResult(File.Open(this.userDataHandle, FileMode.Open));
            return parentTask.Task;
        }

        public void AddDomain(ulong value) { }
    }
}
