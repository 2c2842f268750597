using System.Collections.Generic;
using Newtonsoft.Json.Linq;
namespace merged
{
    /// <summary>
    /// Given a feed name, yields a sequence of JSON objects, which may be lazily produced.
    /// </summary>
    public delegate IEnumerable<JObject> BuilderSerializer(string feedname);
}
