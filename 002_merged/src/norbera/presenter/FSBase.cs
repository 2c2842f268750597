namespace norbera.presenter.DataViewModels
{
    /// <summary>
    /// Base of the file-system item view models; subclasses set the name, path and domain only in
    /// their constructors.
    /// </summary>
    public class FSBase : DataViewModel
    {
        protected FSBase()
        {

        }

        /// <summary>
        /// Takes the name, path and domain of a backup record.
        /// </summary>
        protected FSBase(merged.ConditionSet source)
        {
            name = source.name;
            itemPath = source.itemPath;
            domain = source.domain;
        }
        public string name { get; protected set; }
        public string itemPath { get; protected set; }
        public string domain { get; protected set; }
    }
}
