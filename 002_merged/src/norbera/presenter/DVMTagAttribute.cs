using System;

namespace norbera.presenter
{
    /// <summary>
    /// Names one kind of data model: singular, plural and the title of its group
    /// (written from its callers). Tags are compared by value (Attribute.Equals) and used as
    /// dictionary keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class DVMTagAttribute : Attribute
    {
        public DVMTagAttribute(string named, string namedPlural, string title)
        {
            Named = named;
            NamedPlural = namedPlural;
            Title = title;
        }

        public DVMTagAttribute(string named, string namedPlural, string title, int order)
            : this(named, namedPlural, title)
        {
            Order = order;
        }

        public string Named { get; }
        public string NamedPlural { get; }
        public string Title { get; }
        public int Order { get; }

        public override string ToString() => Title;

        /// <summary>
        /// Tags read from a type at different times are separate instances: the callers compare
        /// them as values (a tag is the same tag when all its names and its order match).
        /// </summary>
        public static bool operator ==(DVMTagAttribute a, DVMTagAttribute b) => Equals(a, b);
        public static bool operator !=(DVMTagAttribute a, DVMTagAttribute b) => !Equals(a, b);
    }
}
