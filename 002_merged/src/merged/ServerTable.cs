using System;
using System.Collections.Generic;
namespace merged
{
    /// <summary>
    /// Fills a list view with items; DoExtract is the extract trigger.
    /// </summary>
    public interface ServerTable<A>
    {
        void SplitImage(IList<A> items);
        Action DoExtract { set; }
    }
}
