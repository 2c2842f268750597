using System;

namespace norbera.presenter.DataViewModels
{
    /// <summary>
    /// Base of the attributes that attach a text to a member (Alias, Keyword); written from its
    /// subclasses.
    /// </summary>
    internal abstract class TextAttribute : Attribute
    {
        protected TextAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
