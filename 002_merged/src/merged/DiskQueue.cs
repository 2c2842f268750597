/*
 * Holds delegates returning an object's items or count for a flag.
 */
using System;
using System.Collections.Generic;

namespace merged
{
	sealed partial class DiskQueue{
		public Func<object, bool, System.Collections.IEnumerable> urlInitialized;
		public Func<object, bool, long> userDataHandle;
	}
}
