namespace norbera.presenter
{
    /// <summary>
    /// Base of every data model that a backup yields (written from its callers: the tree held only
    /// its subclasses). The viewers read and set the two flags on any model.
    /// </summary>
    public abstract class DataViewModel
    {
        /// <summary>
        /// The record was recovered from deleted data.
        /// </summary>
        public bool deleted;

        /// <summary>
        /// The record is ticked for export.
        /// </summary>
        public bool selected;
    }
}
