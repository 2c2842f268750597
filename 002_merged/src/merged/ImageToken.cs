using System;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Written from its callers: an export's options view as the UI factory builds it
	/// (ConfigEventArgs.PublishResource, 330 by 253). It keeps what the export runs: the walk over
	/// the export's converters, which reports each one found, and the count of the items that one
	/// data tag holds.
	/// </summary>
	public sealed class ImageToken : NSView, MenuTree
	{
		readonly Action<CommandType, Action<OutlineAttribute>> converters;
		readonly Func<CommandType, DVMTagAttribute, int, CancellationToken, Task<int>> counter;

		public ImageToken (CGRect frame, Action<CommandType, Action<OutlineAttribute>> converters, Func<CommandType, DVMTagAttribute, int, CancellationToken, Task<int>> counter) : base (frame)
		{
			this.converters = converters;
			this.counter = counter;
		}
	}
}
