/*
 * Plain data holders: one describes a member by integer ids, name, parameters and generic type
 * ids; the other a single parameter.
 */
using System.Collections.Generic;

namespace merged {
	internal sealed class BitmapEventArgs
	{
		public int id { get; set; }

		public int declaringType { get; set; }

		public int returnType { get; set; }

		public string name { get; set; }

		public List<ViewTree> parameters { get; set; }

		public List<int> genericTypes { get; set; }
	}

	internal sealed class ViewTree
	{
		public int type { get; set; }

		public string name { get; set; }
	}
}
