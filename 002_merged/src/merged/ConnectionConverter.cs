/*
 * Tracks devices reported by a ToolboxSet, wrapping each added device in an AspectLoader keyed by
 * its AddDomain and raising idHandle or managerAvailable when a device is added or removed.
 * Switching CloseConfig on calls ExitGroup, which passes ReduceEmulator to
 * DeviceToken.aku.threadHandler.DisposeOutline. ReduceEmulator then subscribes to the set's events
 * and calls FreeDevice. Every event starts with an empty handler, so it can be raised without a
 * null check.
 */
using System;
using ExifLib;
using System.Collections.Generic;

namespace merged
{
	public sealed class ConnectionConverter : BuilderAttribute
	{
		public event Action<ToolboxQueue> idHandle;

		public event Action<ToolboxQueue> managerAvailable;

		public event Action<ToolboxQueue> childOutput;

		private bool optionsInitialized;

		public event Action<bool> urlInitialized;

		private bool userDataHandle;

		private readonly Dictionary<string,AspectLoader> previousFont;

		private readonly ToolboxSet previousWindow;

		public ConnectionConverter ()
		{
			idHandle = queue => { };
			managerAvailable = queue => { };
			childOutput = queue => { };
			urlInitialized = loading => { };
			previousFont = new Dictionary<string,AspectLoader> ();
			previousWindow = new ToolboxSet ();
		}

		/// <summary>
		/// Only a real change acts: true runs ExitGroup, and false runs ViewMenu, which has an
		/// empty body.
		/// </summary>
		public bool CloseConfig {
			get {
				return optionsInitialized;
			}
			set {
				if (value != optionsInitialized) {
					optionsInitialized = value;
					if (optionsInitialized)
					{
						ExitGroup ();
					}
					else
					{
						ViewMenu ();
					}
				}
			}
		}

		public bool SelectFile {
			get {
				return userDataHandle;
			}
			// The setter raises urlInitialized on every assignment, even when the value is
			// unchanged.
			private set {
				userDataHandle = value;
				urlInitialized (value);
			}
		}

		/// <summary>
		/// The callbacks are added alongside earlier handlers, and none are replaced.
		/// </summary>
		public void DisposeMemory (Action<ToolboxQueue> added, Action<ToolboxQueue> removed)
		{
			idHandle += added;
			managerAvailable += removed;
		}

		private void ExitGroup ()
		{
			DeviceToken.aku.threadHandler.DisposeOutline (new ContextEventArgs (ReduceEmulator));
		}

		private void ViewMenu ()
		{
		}

		private void OrderReference (object sender, OptionsStack args)
		{
			ComponentEventArgs device = args.Device;
			AspectLoader loader = new AspectLoader (new PathSettings (device, DiskSet.urlInitialized));
			// Dictionary.Add throws ArgumentException if the same AddDomain arrives twice without
			// a removal in between.
			previousFont.Add (device.AddDomain, loader);
			idHandle (loader);
		}

		private void BatchBuildStream (object sender, OptionsStack args)
		{
			ComponentEventArgs device = args.Device;
			// A removal for a key that was never added is ignored.
			if (((previousFont.ContainsKey(device.AddDomain))))
			{
				AspectLoader loader = previousFont [args.Device.AddDomain];
				// ListEditor runs before the entry leaves the dictionary and before
				// managerAvailable listeners see the loader.
				loader.ListEditor ();
				bool removed = (previousFont.Remove(device.AddDomain));
				managerAvailable (loader);
			}
		}

		private void ReduceEmulator ()
		{
			try {
				// Each run adds these handlers again, so turning CloseConfig off and back on
				// subscribes them a second time.
				previousWindow.userDataHandle += OrderReference;
				previousWindow.childOutput += BatchBuildStream;
				previousWindow.FreeDevice (DiskStack.userDataHandle, (string path) =>
				{
				});
			} catch(TextFileProvider ex) {
				// A TextFileProvider failure goes to DialogQueue.FormatMenuItem instead of leaving
				// ReduceEmulator.
				DialogQueue.FormatMenuItem (ex, DialogQueue.MenuItemList.versionInstance);
			}
		}
	}
}
