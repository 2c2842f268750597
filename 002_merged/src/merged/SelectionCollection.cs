/*
 * Provides lookup and formatting helpers built on strings fetched by number from
 * MemoryDesigner.PublishResource. A static table of string pairs backs JoinCommand, which falls
 * back to Connection.urlInitialized for unknown keys. The extension method adds a non-null value
 * to a DetailsCategory, and DisposeOutline formats a long; these members don't call one another.
 */
namespace merged
{
    using System.Collections.Generic;
    using norbera.presenter;

    internal static class SelectionCollection
    {
        /// <summary>
        /// Filled once when the type initializes. The collection initializer uses Add, so if two
        /// numbered resources return the same key, the type initializer throws.
        /// </summary>
        private static readonly Dictionary<string, string> knownValues = new Dictionary<string, string>()
        {
            { MemoryDesigner.PublishResource(8572), MemoryDesigner.PublishResource(8645) },
            { MemoryDesigner.PublishResource(8676), MemoryDesigner.PublishResource(8731) },
            { MemoryDesigner.PublishResource(8742), MemoryDesigner.PublishResource(8803) },
            { MemoryDesigner.PublishResource(8822), MemoryDesigner.PublishResource(8889) },
            { MemoryDesigner.PublishResource(8914), MemoryDesigner.PublishResource(8989) },
            { MemoryDesigner.PublishResource(9022), MemoryDesigner.PublishResource(9093) },
            { MemoryDesigner.PublishResource(9122), MemoryDesigner.PublishResource(9207) },
            { MemoryDesigner.PublishResource(9252), MemoryDesigner.PublishResource(9339) },
            { MemoryDesigner.PublishResource(9386), MemoryDesigner.PublishResource(9465) },
            { MemoryDesigner.PublishResource(9498), MemoryDesigner.PublishResource(9579) },
            { MemoryDesigner.PublishResource(9620), MemoryDesigner.PublishResource(9691) },
            { MemoryDesigner.PublishResource(9720), MemoryDesigner.PublishResource(9781) },
            { MemoryDesigner.PublishResource(9798), MemoryDesigner.PublishResource(9861) },
            { MemoryDesigner.PublishResource(9882), MemoryDesigner.PublishResource(9945) },
            { MemoryDesigner.PublishResource(9966), MemoryDesigner.PublishResource(10033) },
            { MemoryDesigner.PublishResource(10056), MemoryDesigner.PublishResource(10137) },
        };

        /// <summary>
        /// Adds a resource to a DetailsCategory if the resource is not null.
        /// </summary>
        /// <param name="details">The DetailsCategory that needs the resource</param>
        /// <param name="label">The label of the resource</param>
        /// <param name="description">The resource</param>
        public static void PublishResource(this DetailsCategory details, string label, object description)
        {
            // A null value adds no entry at all, rather than an empty one.
            if (description is null)
            {
                return;
            }

            details.Add(label, new ObservableDetailVM(description, null, null));
        }

        public static object JoinCommand(string key)
        {
            // The null check must come first, because Dictionary.ContainsKey throws on a null key.
            // The cast to object gives both branches of the conditional a common type. Key
            // matching uses the default case-sensitive string comparer.
            return !(key is null) && knownValues.ContainsKey(key) ? knownValues[key] : (object)Connection.urlInitialized;
        }

        public static string DisposeOutline(long error)
        {
            // Uses long.ToString(format) with the current culture. The format string comes from
            // the same numbered resource source as the table.
            return error.ToString(MemoryDesigner.PublishResource(8569));
        }
    }

}
