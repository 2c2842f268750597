/*
 * Declares a contract that takes a sequence of add-in items with a boolean flag and accepts a
 * write-only list of strings.
 */
namespace merged
{
    public interface ConnectionAttribute
    {
        void AddDomain(System.Collections.Generic.IEnumerable<Reincubate.Presenter.Presenter.Views.Collections.AddinCollection> p0, bool p1);
        System.Collections.Generic.List<string> UncheckEditor { set; }
    }
}
