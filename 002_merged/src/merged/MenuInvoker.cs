/*
 * Turns change notifications into a task that completes with the position source.CheckPage reports
 * for one item, once that position is settled.
 */
using norbera.presenter;
using System;
using System.Threading.Tasks;

namespace merged
{
    public static class MenuInvoker
    {
        public static Task<int> FormatMenuItem(DriveHelper source, norbera.presenter.DVMTagAttribute itemDVM)
        {
            var locker = new Object();
            norbera.presenter.DVMTagAttribute filter = itemDVM;
            SolutionQueue tempHandler = null;
            var tcs = new TaskCompletionSource<int>();
            tempHandler = new SolutionQueue(Handler);
            source.ConnectLine += tempHandler;

            // Runs the handler once now, so a value that is already available completes the task
            // without waiting for an event.
            tempHandler(false, null);

            return tcs.Task;

            void Handler(bool idle, norbera.presenter.DVMTagAttribute itemCi)
            {
                // The lock stops callbacks from running the check at the same time.
                lock (locker)
                {
                    if (itemCi == filter || itemCi == null)
                    {
                        int index = source.CheckPage(filter);

                        // -2 leaves the handler subscribed to wait for a later notification.
                        if (index == -2)
                            return;

                        source.ConnectLine -= tempHandler;

                        if (index == -1)
                            index = 0; // Default to first element

                        if ((index == -4))
                            tcs.SetException(new Exception(WindowSite.FormatMenuItem(66065)));
                        else
                            tcs.SetResult(index);

                    }
                }
            }
        }
    }
}
