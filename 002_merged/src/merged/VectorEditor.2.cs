/*
 * Declares a generic interface that takes a sequence of ProcessToken<A> and works on an AppKit
 * NSTableView.
 */
using System.Collections.Generic;
using System.Security;
using System.Xml.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;

namespace merged
{
    public interface VectorEditor<A>
    {
        void EditMenuItem(
            IEnumerable<ProcessToken<A>> p0
        );

        void RemoveSelection(
            AppKit.NSTableView p0
        );
    }
}
