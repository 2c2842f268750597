using System;
using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// What an export hands its toolbox UI through ControlInfo (written from its caller,
	/// PathSet.BitmapEventArgs): the items to show as they come, the confirm action, the answer
	/// for a requested key, and the close action.
	/// </summary>
	public sealed class SelectionLayout
	{
		public IEnumerable<string> urlInitialized;
		public Action userDataHandle;
		public Func<string, string> childOutput;
		public Action idHandle;
	}
}
