/*
 * Declares a delegate that takes a feed name and a cancellation token and returns a sequence of
 * Json.NET JObject values.
 */
namespace merged
{
    public delegate System.Collections.Generic.IEnumerable<
        Newtonsoft.Json.Linq.JObject
    > OutlineSite(
        string feedname,
        System.Threading.CancellationToken cancellationToken
    );
}
