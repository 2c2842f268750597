using System;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// The rest of the preview pane base: the constructor that loads the pane's nib by name, and
	/// the pane's view, which each subclass hands in.
	/// </summary>
	public abstract partial class OutlineEventArgs<A, T1>
	{
		// Call to load from the XIB/NIB file
		public OutlineEventArgs(string nibName) : base(nibName, NSBundle.MainBundle) { nextSession = delegate { }; tag = ActionLoader.JoinCommand(typeof(T1)); }

		protected abstract A ExitRegistry();
	}
}
