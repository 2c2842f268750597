using System.Threading.Tasks;

namespace merged
{
    public static partial class MenuItemSet
    {
        /// <summary>
        /// The task is already completed when it is returned, so awaiting it never suspends.
        /// </summary>
        public static Task<T> IncreaseFile<T>(T source)
        {
            var a = new TaskCompletionSource<T>();
            a.SetResult(source);
            return a.Task;
        }		
    }
}
