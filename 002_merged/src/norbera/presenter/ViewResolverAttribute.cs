using System;

namespace norbera.presenter
{
    /// <summary>
    /// Marks an export of data models with its four placement values (written from its callers,
    /// the exports under presenter/ViewModels and merged). The values are kept as given; nothing
    /// in the program reads them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ViewResolverAttribute : Attribute
    {
        public ViewResolverAttribute(int level, bool first, bool second, int kind)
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
