using System;
using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// One export view: its title, the formatter of its item names, the data kinds it takes and
    /// its flags.
    /// </summary>
    public sealed class EditorSite
    {
        public string aac;
        public Func<string, string, string> lockCollection;
        public List<DVMTagAttribute> aae;
        public List<DVMTagAttribute> aaf;
        public bool cancelHandle;
        public bool aad;
        public bool activeColor;
        public ClientAttribute aah;
        public string aai;
    }
}
