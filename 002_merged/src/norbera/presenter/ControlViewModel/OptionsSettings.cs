using System.Threading.Tasks;

namespace norbera.presenter.ControlViewModel
{
    public static class OptionsSettings
    {
        /// <summary>
        /// Returns a task that has already completed with the given result, so awaiting it never
        /// waits.
        /// </summary>
        public static Task<TResult> ResolveTextFile<TResult>(TResult result)
        {
            var s_result = new TaskCompletionSource<TResult>();
            s_result.SetResult(result);
            return s_result.Task;
        }
    }
}
