using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// Something with an author: the sender's name and the contact it is linked to.
    /// </summary>
    public interface IconTree
    {
        string Actor { get; }
        Contact contact { get; set; }
    }
}
