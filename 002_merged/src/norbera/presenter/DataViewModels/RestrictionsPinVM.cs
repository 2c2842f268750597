namespace norbera.presenter.DataViewModels
{
    /// <summary>
    /// Written from its callers (AspectEventArgs, ProcessStream, AssistantList): the restrictions
    /// (Screen Time) PIN a backup gives up, or the reason it could not be read.
    /// </summary>
    [DVMTag("rpin", "rpin", "rpin")]
    public class RestrictionsPinVM : DataViewModel
    {
        public string Pin { get; set; }
        public string Error { get; set; }
    }
}
