/*
 * Immutable generic pair with value equality, exposing its first item through the ld() method and
 * its second through the value property. Equality and hashing use both items with the default
 * comparers, and ToString fills a resource-supplied format string with them.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace merged {
    sealed class ContextService<A, T1> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly A item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly T1 item2;

        [DebuggerHidden]
        public ContextService (A a, T1 b)
        {
            item1 = a;
            item2 = b;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public A ld() {
            return item1;
        }

        public T1 value {
            get {
                return item2;
            }
        }

        [DebuggerHidden]
        public override bool Equals (object value)
        {
            // An AssistantSite holding the same items is never equal to this type, because the as
            // cast fails across the two classes.
            ContextService<A, T1> s = value as ContextService<A, T1>;
            return 
                s != null &&
                EqualityComparer<A>.Default.Equals (item1, s.item1) && 
                EqualityComparer<T1>.Default.Equals (item2, s.item2);
        }

        [DebuggerHidden]
        public override int GetHashCode ()
        {
            unchecked {
                // Same combine as the other pair class but with its own seed; unchecked arithmetic
                // wraps on overflow.
                var hashCode = -1626737112;
                hashCode = hashCode * -1521134295 + EqualityComparer<A>.Default.GetHashCode (item1);
                return hashCode * -1521134295 + EqualityComparer<T1>.Default.GetHashCode (item2);
            }
        }

        [DebuggerHidden]
        public override string ToString ()
        {
            return string.Format (MemoryDesigner.PublishResource (192926), item1, item2);
        }
    }
}
