/*
 * Picks one of the given values using a fraction persisted in a registry, so repeated calls with
 * the same list return the same element.
 */
using System;

#pragma warning disable 1591

namespace merged
{
    public static class Emulator
    {
        private static Random random;

        static Emulator()
        {
            Emulator.random = new Random();
        }

        public static A CopyAddin<A>(params A[] values)
        {
            TreeNodeDesigner registry = ConfigSite.cql.css.platform.registry;
            float? fraction = registry.DisconnectTreeNode(SelectionScope.CopyAddin(306973), true, null);
            if (!fraction.HasValue)
            {
                fraction = (float)Emulator.random.NextDouble();
                bool stored = registry.OrderImage(SelectionScope.CopyAddin(306973), fraction.Value, true, null);
            }
            float? scaled = fraction.HasValue
                ? (float?)(values.Length * fraction.GetValueOrDefault())
                : null;
            // Example: three values and a fraction of 0.5 give 1.5, truncated to index 1. A
            // fraction of exactly 1 gives index 3, which is pulled back to 2 below. Such a
            // fraction can come from the float cast of NextDouble or from a stored value. An empty
            // array ends at index -1 and throws.
            int index = (int)scaled.Value;
            if (index == values.Length)
            {
                index--;
            }
            return values[index];
        }
    }
}
