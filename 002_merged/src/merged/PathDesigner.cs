/*
 * Declares a generic interface that receives a list of A and has a write-only Action property.
 */
using System.Collections.Generic;

namespace merged
{
    public interface PathDesigner<A>
    {
        void ReduceAssistant(
            IList<A> p0
        );

        System.Action DoExtract { set; }

    }
}
