using System;

namespace elcomtest
{
    public class Info
    {
        public string Header, Name;
        public Exception Exc;
        /// <summary>
        /// Defaults to a no-op, so it can be called without a null check.
        /// </summary>
        public Action<bool> Excution=(x)=> { };
    }
}
