using System;
namespace merged
{
    public interface AspectSerializer
    {
        /// <summary>
        /// Returns a TemplateOptions code and also hands back a string through result, filtered by
        /// the predicate.
        /// </summary>
        TemplateOptions FormatMenuItem(string first, string second, out string result, Predicate<string> filter);
    }
}
