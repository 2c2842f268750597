/*
 * Two attributes that pass their text unchanged to TextAttribute; each may be applied several
 * times to any kind of target.
 */
using System;

namespace norbera.presenter.DataViewModels
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal sealed class AliasAttribute : TextAttribute
    {
        public AliasAttribute(string text) : base(text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal sealed class KeywordAttribute : TextAttribute
    {
        public KeywordAttribute(string text) : base(text)
        {
        }
    }
}
