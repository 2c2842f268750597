using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AppKit;
using norbera.services;

namespace merged
{
	/// <summary>
	/// The Mac platform of the window mode (AddinLayout.platform, DeviceToken.Platform), written from
	/// its callers: the application's name, version label and backup folders come from Settings.plist
	/// (through DialogInvoker, as in the console mode), the system fonts from ActivityInvoker, the
	/// picture scaling from MenuItem. The bundle holds no resource files, so each resource is empty.
	/// It is also the user interface injected into EditorOptions (DialogContext.cau): the clipboard,
	/// the message view (ToolbarAttribute), the SQLite opener, and the platform services there
	/// (the thread handler, the screens).
	/// </summary>
	public sealed class MacPlatform : ServerSerializer, AssistantToken, MenuItemLoader, Assistant, LineSite, EditorInvoker, AppClipboard
	{
		readonly AssistantToken settings;
		readonly OutlineList bundleResources = new BundleResources();
		readonly ResourceOptions imageProcessing = new MenuItem();
		readonly OptionsInvoker messages = new ToolbarAttribute();

		public MacPlatform(RegistryScope threadHandler)
		{
			this.threadHandler = threadHandler;
			// A key missing from Settings.plist throws KeyNotFoundException when it is read.
			var values = SolutionDesigner.FormatMenuItem(Path.Combine(DriveQueue.ApplicationRootFolder, "Resources/Library/LogMate.app/Contents/Settings.plist")) as Dictionary<string, object>;
			settings = new DialogInvoker(key => values[key].ToString());
		}

		public string FormatMenuItem
		{
			get { return settings.FormatMenuItem; }
		}

		public string ConnectLine
		{
			get { return settings.ConnectLine; }
		}

		public IEnumerable<string> NavigateDisk
		{
			get { return settings.NavigateDisk; }
		}

		/// <summary>
		/// The application's long name.
		/// </summary>
		public string ToggleRegistry
		{
			get { return settings.FormatMenuItem; }
		}

		/// <summary>
		/// The Mac's own text for a key: the key itself (the hidden-string tables are not here).
		/// </summary>
		public string FreeDevice(string key)
		{
			return key;
		}

		/// <summary>
		/// The Restore PIN menu item is enabled (DirectoryList).
		/// </summary>
		public bool BuildDisk
		{
			get { return true; }
		}

		/// <summary>
		/// The menu item CommandDesigner.idHandle is enabled (DirectoryList).
		/// </summary>
		public bool RemoveOptions
		{
			get { return true; }
		}

		/// <summary>
		/// False: ConnectionLoader asks AssemblyConverter.
		/// </summary>
		public bool SelectFile
		{
			get { return false; }
		}

		public bool BatchBuildPackage
		{
			get { return false; }
		}

		public bool JoinSelection
		{
			get { return false; }
		}

		public bool CloseConfig
		{
			get { return false; }
		}

		public bool SearchToolbar
		{
			get { return false; }
		}

		public string UpdateFunction
		{
			get { return null; }
		}

		public MenuItemLoader nativeIO
		{
			get { return this; }
		}

		public TextFileEventArgs[] systemFonts
		{
			get { return ActivityInvoker.PublishResource(); }
		}

		public ResourceOptions image_processing
		{
			get { return imageProcessing; }
		}

		public OutlineList resources
		{
			get { return bundleResources; }
		}

		/// <summary>
		/// A folder as a details row shows it: its full path.
		/// </summary>
		public object IncreaseFile(DirectoryInfo folder)
		{
			return folder.FullName;
		}

		/// <summary>
		/// Restarts the application: opens a new instance of the bundle and ends this one.
		/// </summary>
		public void FreeBitmap()
		{
			Process.Start("open", string.Format("-n \"{0}\"", Directory.GetParent(DriveQueue.ApplicationRootFolder).FullName));
			NSApplication.SharedApplication.Terminate(null);
		}

		/// <summary>
		/// Adds the command line to the PATH: a symbolic link in /usr/local/bin to the bundle's
		/// executable. apply when made, return_ when it is already there, rerender when it can't be
		/// made (a file of that name that is no link is left alone); each with the link's path.
		/// </summary>
		public ValueTuple<BuilderQueue, string> AttachClient()
		{
			string link = "/usr/local/bin/logmate";
			string target = Path.Combine(AppContext.BaseDirectory, "LogMate");
			try
			{
				var existing = new System.IO.FileInfo(link);
				if (existing.LinkTarget == target)
					return (BuilderQueue.return_, link);
				if (existing.LinkTarget != null)
					existing.Delete();
				File.CreateSymbolicLink(link, target);
				return (BuilderQueue.apply, link);
			}
			catch (Exception)
			{
				return (BuilderQueue.rerender, link);
			}
		}

		public AppClipboard clipboard
		{
			get { return this; }
		}

		/// <summary>
		/// Puts the text on the clipboard (TextFileConverter, the program's pasteboard access).
		/// </summary>
		void AppClipboard.ConnectLine(string text)
		{
			new TextFileConverter().JoinCommand(text);
		}

		public OptionsInvoker messageView
		{
			get { return messages; }
		}

		LineSite Assistant.platform
		{
			get { return this; }
		}

		public Func<string, System.Data.IDbConnection> openSqliteDatabase
		{
			get { return ResourceQueue.FormatMenuItem; }
		}

		public RegistryScope threadHandler { get; private set; }

		EditorInvoker LineSite.FormatMenuItem
		{
			get { return this; }
		}

		/// <summary>
		/// No symbolic-link helper and no map for positions here: EditorOptions keeps its own.
		/// </summary>
		public SymbolToken symbolicHandling
		{
			get { return null; }
		}

		public GroupManager positionAttachmentExecutor
		{
			get { return null; }
		}

		public int NumberOfScreens
		{
			get { return NSScreen.Screens.Length; }
		}

		public IEnumerable<string> ScreensResolution
		{
			get { return NSScreen.Screens.Select(screen => screen.Frame.Width + "x" + screen.Frame.Height); }
		}

		/// <summary>
		/// The main screen's horizontal and vertical DPI: 72 points an inch, times its backing scale.
		/// </summary>
		public double[] currentScreenDPI
		{
			get { double dpi = 72 * (double)NSScreen.MainScreen.BackingScaleFactor; return new[] { dpi, dpi }; }
		}

		public bool CloneToolbox(System.ComponentModel.Win32Exception p0)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The bundle's resource files. The repo holds none, so each is empty.
		/// </summary>
		private sealed class BundleResources : OutlineList
		{
			public byte[] DeleteBuilder { get { return Array.Empty<byte>(); } }
			public byte[] RebuildBuilder { get { return Array.Empty<byte>(); } }
			public byte[] DeployProcess { get { return Array.Empty<byte>(); } }
			public byte[] BuildActivator { get { return Array.Empty<byte>(); } }
			public byte[] ToggleActivator { get { return Array.Empty<byte>(); } }
			public byte[] RebuildPath { get { return Array.Empty<byte>(); } }
			public byte[] ExitGroup { get { return Array.Empty<byte>(); } }
			public byte[] FreeCommand { get { return Array.Empty<byte>(); } }
			public byte[] ToggleRegistry { get { return Array.Empty<byte>(); } }
			public byte[] JoinCommand { get { return Array.Empty<byte>(); } }
			public byte[] QuoteBookmark { get { return Array.Empty<byte>(); } }
			public byte[] DeleteBitmap { get { return Array.Empty<byte>(); } }
			public byte[] AddDomain { get { return Array.Empty<byte>(); } }
			public byte[] UncheckEditor { get { return Array.Empty<byte>(); } }
			public byte[] LoadActivity { get { return Array.Empty<byte>(); } }
			public byte[] UncheckQueue { get { return Array.Empty<byte>(); } }
			public byte[] UpdateMethod { get { return Array.Empty<byte>(); } }
			public byte[] TestBuilder { get { return Array.Empty<byte>(); } }
			public byte[] DisposePackage { get { return Array.Empty<byte>(); } }
			public byte[] NavigateDisk { get { return Array.Empty<byte>(); } }
			public byte[] FreeDevice { get { return Array.Empty<byte>(); } }
			public byte[] FreeBitmap { get { return Array.Empty<byte>(); } }
			public byte[] AttachClient { get { return Array.Empty<byte>(); } }
			public byte[] CloneToolbox { get { return Array.Empty<byte>(); } }
			public byte[] UpdateFunction { get { return Array.Empty<byte>(); } }
			public byte[] JoinSelection { get { return Array.Empty<byte>(); } }
			public byte[] CloseConfig { get { return Array.Empty<byte>(); } }
			public byte[] SelectFile { get { return Array.Empty<byte>(); } }
			public byte[] SearchToolbar { get { return Array.Empty<byte>(); } }
			public byte[] CloseEditor { get { return Array.Empty<byte>(); } }
			public byte[] UncheckSelection { get { return Array.Empty<byte>(); } }
			public byte[] JoinWindow { get { return Array.Empty<byte>(); } }
			public byte[] ReplacePartition { get { return Array.Empty<byte>(); } }
			public byte[] OpenPlugin { get { return Array.Empty<byte>(); } }
			public byte[] DisableGroup { get { return Array.Empty<byte>(); } }
			public byte[] DisposeOutline { get { return Array.Empty<byte>(); } }

			public Stream CleanConnection()
			{
				return new MemoryStream(Array.Empty<byte>(), false);
			}
		}
	}
}
