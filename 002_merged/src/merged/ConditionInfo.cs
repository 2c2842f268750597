/*
 * Serves streams as a LineService by calling a supplied stream factory. AddDomain ignores its
 * value.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace merged {
    public sealed class ConditionInfo : LineService {
        private readonly Func<Stream> childOutput;

        public ConditionInfo(Func<Stream> childOutput) {
            this.childOutput = childOutput;
        }

        /// <summary>
        /// Calls the factory on every call and returns a task that has already completed. If the
        /// factory throws, the exception reaches the caller directly instead of a faulted task.
        /// </summary>
        public Task<Stream> DeleteBitmap() {
            var parentTask = new TaskCompletionSource<Stream>();
            parentTask.SetResult(this.childOutput());
            return parentTask.Task;
        }

        public void AddDomain(ulong value) { }
    }
}
