using System;
using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// One row of the browser history list (written from its callers, DiskType and the history
    /// table's EditorResolver): its place in the list and the visit it shows, with the visit's
    /// time, title and address as text for the table's columns.
    /// </summary>
    public sealed class MethodContext
    {
        public MethodContext(int index, BrowserHistory source)
        {
            Index = index;
            Source = source;
        }

        public int Index { get; }

        public BrowserHistory Source { get; }

        public string Time
        {
            get { return Source.VisitDateTime.ToString(); }
        }

        public string Title
        {
            get { return Source.Url == null ? null : Source.Url.urlInitialized; }
        }

        public string Url
        {
            get { return Source.Url == null ? null : Source.Url.userDataHandle; }
        }
    }
}
