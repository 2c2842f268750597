/*
 * Cancellable delegate that yields JSON objects for a feed name and a recoverDeleted flag.
 */
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace merged
{
	public delegate IEnumerable<JObject> BitmapResolver
	(
		string feedname,
		bool recoverDeleted,
		CancellationToken cancellationToken
	);
}
