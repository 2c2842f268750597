using System;

namespace merged
{
    /// <summary>
    /// A panel that shows a heading and a text, with a callback for the link in the text.
    /// </summary>
    public interface NodeHelper
    {
        void UncheckEditor(string title, string text);

        void UncheckEditor(string title, string text, Action onLinkClicked);
    }
}
