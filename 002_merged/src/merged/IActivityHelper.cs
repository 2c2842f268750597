/*
 * A generic callback that takes one A argument and returns nothing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace merged
{
    public delegate void ActivityHelper<A>(A a1);
}
