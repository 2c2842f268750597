using System.Collections.Generic;
namespace merged
{
    public interface SymbolCollection
    {
        /// <summary>
        /// Try-pattern: true with match set when a candidate fits name.
        /// </summary>
        bool ShowToolbar(IEnumerable<ConditionSite> candidates, string name, out ConditionSite match);
    }
}
