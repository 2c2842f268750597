namespace norbera.presenter.DataViewModels {
    public partial class Sms {
        /// <summary>
        /// Written from its callers (AspectEventArgs, ConnectionTree): the message's place in a reply
        /// thread, null outside one. In a file of its own, as ReferenceEventArgs builds later than Sms.
        /// </summary>
        public merged.ReferenceEventArgs ThreadInfo;
    }
}
