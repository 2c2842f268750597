namespace norbera.presenter.DataViewModels {
    /// <summary>
    /// Written from its caller (ConnectionTree, whose message list wraps an Sms as a DialogList):
    /// a message is in a group chat when its conversation has more than one other member, as
    /// merged/ToolboxLoader.cs decides it for another version's messages.
    /// </summary>
    public partial class Sms : merged.DialogList {
        public bool IsGroupChat => queryHandle != null && queryHandle.Length > 1;

        /// <summary>The message is masked in the previewer.</summary>
        public bool maskedInPreviewer;

        bool merged.OptionsType.selected { get { return selected; } set { selected = value; } }

        bool merged.OptionsType.maskedInPreviewer { get { return maskedInPreviewer; } set { maskedInPreviewer = value; } }

        merged.ReferenceEventArgs merged.DialogList.ThreadInfo { get { return ThreadInfo; } set { ThreadInfo = value; } }
    }
}
