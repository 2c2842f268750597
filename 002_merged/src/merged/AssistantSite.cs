/*
 * Immutable generic pair that compares and hashes by both stored values, so two instances with
 * equal items behave as the same dictionary key or set member. ToString formats both items through
 * a resource-supplied format string.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace merged {
    sealed class AssistantSite<A, T1> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly A item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly T1 item2;

        [DebuggerHidden]
        public AssistantSite (A a, T1 b)
        {
            item1 = a;
            item2 = b;
        }

        public A property {
            get {
                return item1;
            }
        }

        public T1 propertyName {
            get {
                return item2;
            }
        }

        [DebuggerHidden]
        public override bool Equals (object value)
        {
            // The as cast yields null for a null argument or any other type, including a pair with
            // different type arguments, so Equals returns false in those cases.
            AssistantSite<A, T1> s = value as AssistantSite<A, T1>;
            return 
                s != null &&
                EqualityComparer<A>.Default.Equals (item1, s.item1) && 
                EqualityComparer<T1>.Default.Equals (item2, s.item2);
        }

        [DebuggerHidden]
        public override int GetHashCode ()
        {
            unchecked {
                // Seed-then-multiply-add combine over both items; unchecked lets the products wrap
                // on overflow instead of throwing, and the default comparers hash a null item as
                // 0.
                var hashCode = -1465896595;
                hashCode = hashCode * -1521134295 + EqualityComparer<A>.Default.GetHashCode (item1);
                return hashCode * -1521134295 + EqualityComparer<T1>.Default.GetHashCode (item2);
            }
        }

        [DebuggerHidden]
        public override string ToString ()
        {
            return string.Format (MemoryDesigner.PublishResource (192845), item1, item2);
        }
    }
}
