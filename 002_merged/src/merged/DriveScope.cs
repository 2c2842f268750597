using Foundation;
using AppKit;

namespace merged
{
    internal sealed class DriveScope : AssistantManager
    {
        private ConditionInvoker session;
        public DriveScope(ConditionInvoker invoker) {
            session = invoker; 
        }

        /// <summary>
        /// Closes the held session first, so the base publish always runs with it already closed.
        /// </summary>
        public override string PublishXmlFile(bool a = false)
        {
            session.Close();
            return base.PublishXmlFile(a);
        }
    }
}
