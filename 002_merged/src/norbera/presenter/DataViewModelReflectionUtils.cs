using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace norbera.presenter
{
    /// <summary>
    /// Reads a data model's tag (written from its callers). Only the tag declared on the class
    /// itself counts; each type's tag is read once, so the same instance comes back on every call.
    /// </summary>
    public static class DataViewModelReflectionUtils
    {
        static readonly ConcurrentDictionary<Type, DVMTagAttribute> tags = new ConcurrentDictionary<Type, DVMTagAttribute>();

        public static DVMTagAttribute GetDVMTag(Type type)
        {
            return tags.GetOrAdd(type, t => t.GetCustomAttribute<DVMTagAttribute>(false));
        }

        /// <summary>
        /// The default dialog text: the type's name, then the detail when there is one.
        /// </summary>
        public static string GetDialogText(string typeName, string detail)
        {
            return string.IsNullOrEmpty(detail) ? typeName : typeName + " " + detail;
        }
    }
}
