namespace merged
{
    /// <summary>
    /// The UI host's dialog factory (AddinLayout.uiFactory), as the program's factory
    /// (ConfigEventArgs) offers it: pickers for a folder, several files, one file and a save
    /// destination, each answering whether the user chose; the data pages it builds; and an
    /// export's options view (PublishResource).
    /// </summary>
    public interface BuilderDesigner
    {
        MenuTree PublishResource(QueueInfo queue, string text);

        SolutionHelper[] JoinCommand();

        bool DisposeOutline(out string folders, string text, string prompt);

        bool DeleteBitmap(out string[] files, string filter, string dialogTitle);

        bool QuoteBookmark(out string output, string filter, string dialogTitle);

        bool AddDomain(out string ret, string filter, string saveDialogTitle, string stateFile);

        void UncheckEditor(bool state);
    }
}
