using System;
using Foundation;

namespace merged
{
    /// <summary>
    /// The repeating timer that StubManager, the thread handler, hands out: QuoteBookmark schedules
    /// it on the main run loop every interval milliseconds, DeleteBitmap stops it.
    /// </summary>
    public sealed class ComponentQueue : ToolbarSettings, Form
    {
        private readonly ContextEventArgs action;
        private readonly int interval;
        private NSTimer timer;

        public ComponentQueue(ContextEventArgs action, int interval)
        {
            this.action = action;
            this.interval = interval;
        }

        public void QuoteBookmark()
        {
            DeleteBitmap();
            timer = NSTimer.CreateRepeatingScheduledTimer(TimeSpan.FromMilliseconds(interval), t => action());
        }

        public void DeleteBitmap()
        {
            if (timer != null)
            {
                timer.Invalidate();
                timer = null;
            }
        }

        // The same timer, as the thread handler's fuller form (RegistryScope) hands it out.
        void Form.FormatMenuItem() { QuoteBookmark(); }

        void Form.ConnectLine() { DeleteBitmap(); }
    }
}
