using System;

using Foundation;
using AppKit;
using EVDANOR;

namespace merged
{
    public sealed class MemoryQueue : EVDANORCollectionViewCell
	{
		/// <summary>
		/// Field initializers run before the base constructor, so this is set when PublishResource
		/// runs.
		/// </summary>
		public readonly MemoryCollection urlInitialized = new MemoryCollection();

		// Called when created from unmanaged code
		public MemoryQueue (IntPtr handle) : base (handle)
		{
			PublishResource ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MemoryQueue (NSCoder coder) : base(coder)
		{
			PublishResource ();
		}

		public MemoryQueue ()
		{
		}

		// Shared initialization code
		void PublishResource ()
		{
			// The cell shows whatever view the MemoryCollection builds.
			ContentView = urlInitialized.get_TestBuilder ();
		}
	}
}
