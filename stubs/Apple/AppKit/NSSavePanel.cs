// Stand-in for AppKit.NSSavePanel and NSOpenPanel: nobody picks a file here. Run, a panel prints
// "[panel] Title: message" and answers Cancel, choosing nothing.
using System;
using Foundation;

namespace AppKit
{
	[Register ("NSSavePanel", true)]
	public partial class NSSavePanel : NSPanel
	{
		public NSSavePanel () { }
		protected NSSavePanel (NSObjectFlag t) : base (t) { }
		protected internal NSSavePanel (IntPtr handle) : base (handle) { }

		public static NSSavePanel SavePanel => new NSSavePanel ();

		public virtual string Message { get; set; }
		public virtual string Prompt { get; set; }
		public virtual NSUrl DirectoryUrl { get; set; }
		public virtual string Directory { get => DirectoryUrl?.Path; set => DirectoryUrl = value == null ? null : NSUrl.FromFilename (value); }
		public virtual bool CanCreateDirectories { get; set; } = true;
		public virtual NSView AccessoryView { get; set; }
		public virtual NSUrl Url { get; protected set; }
		public virtual string Filename => Url?.Path;

		internal virtual string Kind => "save panel";

		protected void Print ()
		{
			var text = string.IsNullOrEmpty (Title) ? Kind : Title;
			if (!string.IsNullOrEmpty (Message))
				text += ": " + Message;
			StandIn.Show ("panel", text);
		}

		/// <summary>Prints the panel; answers Cancel (0).</summary>
		public virtual nint RunModal ()
		{
			Print ();
			return (nint) (long) NSModalResponse.Cancel;
		}

		public virtual nint RunModal (string directory, string fileName) => RunModal ();

		public virtual void Begin (Action<nint> onComplete) => onComplete?.Invoke (RunModal ());

		public virtual void BeginSheet (NSWindow window, Action<nint> onComplete) => onComplete?.Invoke (RunModal ());

		public virtual void Cancel (NSObject sender) { }
	}

	[Register ("NSOpenPanel", true)]
	public partial class NSOpenPanel : NSSavePanel
	{
		public NSOpenPanel () { }
		protected NSOpenPanel (NSObjectFlag t) : base (t) { }
		protected internal NSOpenPanel (IntPtr handle) : base (handle) { }

		public static NSOpenPanel OpenPanel => new NSOpenPanel ();

		public virtual bool CanChooseFiles { get; set; } = true;
		public virtual bool CanChooseDirectories { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual NSUrl [] Urls { get; protected set; } = Array.Empty<NSUrl> ();

		internal override string Kind => "open panel";
	}
}
