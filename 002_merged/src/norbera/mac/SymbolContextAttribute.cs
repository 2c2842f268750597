using System;

namespace norbera.mac
{
    /// <summary>
    /// Marks an export's view with the same four placement values as its export's ViewResolver
    /// (written from its callers, the views under mac). The values are kept as given; nothing in
    /// the program reads them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class SymbolContextAttribute : Attribute
    {
        public SymbolContextAttribute(int level, bool first, bool second, int kind)
        {
            Level = level;
            First = first;
            Second = second;
            Kind = kind;
        }

        public int Level { get; }
        public bool First { get; }
        public bool Second { get; }
        public int Kind { get; }
    }
}
