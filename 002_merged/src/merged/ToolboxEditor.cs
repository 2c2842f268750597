/*
 * Lets a plist file be shown and edited as text in a SelectionTable editor, then saved back. The
 * editor's events are wired to the save, revert and confirmation handlers. A file is then opened
 * through the PlistVM overload, which loads its text and records the source path, the copy flag
 * and an optional EmulatorSet that later calls rely on. Edited text is parsed back into a
 * dictionary before it is saved or reverted. Saving writes the file in the format found in the
 * original, then reloads the text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using norbera.presenter.DataViewModels;

namespace merged {
	public sealed class ToolboxEditor {
		private SelectionTable editor;
		private PlistVM plist;
		private bool mustCopy;
		private bool isUnsupported;
		private string sourcePath;
		private EmulatorSet emulatorSet;
		private bool editConfirmed;
		private string loadedText;

		public void ToggleRegistry (SelectionTable a)
		{
			editor = a;
			// Events that carry text go to the save handler and the revert handler.
			a.add_DeleteToolbar (new Action<string> (ToggleRegistry));
			a.add_ListSelection (new Action<string> (BuildDisk));
			a.add_UncheckTemplate (new ContextAttribute (BuildDisk));
		}

		public void ToggleRegistry (PlistVM a, EmulatorSet b = null)
		{
			AssistantType.eih.CheckPage (PartitionFactory.ToggleRegistry (24678));
			// Confirmation is asked again for each file that is opened.
			editConfirmed = false;
			PackageResolver d = null;
			try {
				sourcePath = a.native.PathOnDisk;
				// Both flags come from the file's attributes; mustCopy later blocks editing in
				// BuildDisk().
				mustCopy = a.native.Attributes.HasFlag (ComponentTable.userDataList);
				isUnsupported = a.native.Attributes.HasFlag (ComponentTable.previousMessage);
				if (isUnsupported) {
					ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (PartitionFactory.ToggleRegistry (24703), PartitionFactory.ToggleRegistry (24770), new DeploymentOptions?(DeploymentOptions.addressHeader)));
					return;
				} else {
					if (mustCopy) {
						// A copy is made at the path of a new PackageResolver, and the plist is
						// read from there. The resolver is disposed in the finally block once
						// loading is done.
						d = ImageCollection.ToggleRegistry (null);
						a.native.CopyPage (PackageResolver.BuildDisk (d), CancellationToken.None).Wait ();
						plist = new PlistVM (new PcitureLayout (PackageResolver.BuildDisk (d)));
					} else {
						plist = a;
					}
					if (LoadText ()) {
						editor.ToggleRegistry ();
					}
					plist = null;
				}
			} catch (Exception e) {
				ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (PartitionFactory.ToggleRegistry (24932), e.Message, new DeploymentOptions?(DeploymentOptions.addressHeader)));
				BookmarkCollection.ToggleRegistry (e, BookmarkCollection.ActivityDictionary.cancelHandle);
				return;
			} finally {
				if (d != null) {
					d.Dispose ();
				}
			}
			// This line is reached only when opening succeeds. The unsupported and error paths
			// return first and leave the previous EmulatorSet in place.
			emulatorSet = b;
		}

		public void ToggleRegistry ()
		{
			AssistantType.eih.CheckPage (PartitionFactory.ToggleRegistry (24981));
			string a;
			// Returns if the file prompt is cancelled.
			if (!DeviceToken.aku.uiFactory.EditMenuItem (out a, PartitionFactory.ToggleRegistry (25020), PartitionFactory.ToggleRegistry (25047))) {
				return;
			}
			PlistVM b = new PlistVM (new PcitureLayout (a));
			// Opens without an EmulatorSet, so later saves take the direct file path.
			ToggleRegistry (b);
		}

		public void BuildDisk ()
		{
			AssistantType.eih.ConnectLine (PartitionFactory.ToggleRegistry (21318), PartitionFactory.ToggleRegistry (25092), "", -1);
			// Copied files cannot be edited, so only the message is shown.
			if (mustCopy) {
				ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (PartitionFactory.ToggleRegistry (24703), PartitionFactory.ToggleRegistry (25113), new DeploymentOptions?(DeploymentOptions.addressHeader)));
				return;
			}
			if (!editConfirmed) {
				// Any choice other than the first button cancels. The answer is kept in
				// editConfirmed until the next file is opened.
				if (ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (PartitionFactory.ToggleRegistry (25440), PartitionFactory.ToggleRegistry (25182), new DeploymentOptions?(DeploymentOptions.previousMessage), new string[] {
					PartitionFactory.ToggleRegistry (25455),
					PartitionFactory.ToggleRegistry (25462)
				}, new AspectEditor.AssistantProvider[] {
					AspectEditor.AssistantProvider.lockCollection,
					AspectEditor.AssistantProvider.cancelHandle
				})) != 0) {
					return;
				}
				editConfirmed = true;
			}
			editor.DetachResource (true);
		}

		private bool TryParseJson (string a, out Exception b)
		{
			b = null;
			bool d = false;
			try {
				// Parsing succeeds only when the text decodes to a dictionary; a failed cast is
				// caught the same way as a parse error.
				Dictionary<string, object> parsed = (Dictionary<string, object>)NodeAttribute.ToggleRegistry (System.Text.Encoding.UTF8.GetBytes (a), 0);
				d = true;
			} catch (Exception e) {
				b = e;
			}
			return d;
		}

		private bool LoadText ()
		{
			// Reads from the plist's path, which for copied files is the temporary copy.
			// sourcePath only supplies the title.
			object o = NodeAttribute.ToggleRegistry (plist.native.PathOnDisk);
			editor.set_ClearOptions (loadedText = NodeAttribute.RemoveDomain (o));
			editor.set_NavigateLine (PartitionFactory.ToggleRegistry (25467) + Path.GetFileName (sourcePath));
			editor.DetachResource (false);
			return true;
		}

		public void ToggleRegistry (string a)
		{
			AssistantType.eih.ConnectLine (PartitionFactory.ToggleRegistry (21318), PartitionFactory.ToggleRegistry (25504), "", -1);
			Exception b;
			// Invalid text is reported with the parser's message, and nothing is written.
			if (!TryParseJson (a, out b)) {
				ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (PartitionFactory.ToggleRegistry (25539), b.Message, new DeploymentOptions?(DeploymentOptions.addressHeader)));
				return;
			}
			string d;
			if (!DeviceToken.aku.uiFactory.ExitDockingPane (out d, PartitionFactory.ToggleRegistry (25574), PartitionFactory.ToggleRegistry (25601), sourcePath)) {
				return;
			}
			string i;
			// Saving over the source while an EmulatorSet is set goes through a temporary file
			// handed to that set. Any other destination is written directly.
			if (emulatorSet != null && sourcePath == d) {
				using (PackageResolver e = ImageCollection.ToggleRegistry (null)) {
					WritePlist (a, PackageResolver.BuildDisk (e));
					if (!emulatorSet.ToggleRegistry.ExitDockingPane (plist.native, PackageResolver.BuildDisk (e), out i)) {
						ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (string.Format (PartitionFactory.ToggleRegistry (25650), i), i, new DeploymentOptions?(DeploymentOptions.addressHeader)));
						return;
					}
				}
			} else {
				string s = d;
				if (File.Exists (s)) {
					// A backup is made only once. An existing backup is never replaced, so it
					// keeps the content from before the first save.
					string h = s + PartitionFactory.ToggleRegistry (25824);
					if (!File.Exists (h)) {
						File.Copy (s, h);
					}
				}
				WritePlist (a, s);
			}
			// Reloads so that loadedText and the editor match what was just written.
			bool h2 = LoadText ();
		}

		private void WritePlist (string a, string b)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)NodeAttribute.ToggleRegistry (System.Text.Encoding.UTF8.GetBytes (a), 0);
			// The original file's contents decide the format: a result equal to
			// SymbolLoader.userDataList sets isBinary and selects the BuildDisk writer.
			plist.isBinary = NodeAttribute.ToggleRegistry (plist.native.InsertProject (CancellationToken.None).Result) == SymbolLoader.userDataList;
			if (!plist.isBinary) {
				NodeAttribute.ToggleRegistry (dictionary, b);
				return;
			}
			NodeAttribute.BuildDisk (dictionary, b);
		}

		public void BuildDisk (string a)
		{
			// Unchanged text needs no prompt.
			if (a != loadedText) {
				Exception b;
				// Text that does not parse returns without any prompt or DetachResource call.
				if (!TryParseJson (a, out b)) {
					return;
				}
				if (ImageCollection.get_ToggleRegistry ().Invoke (new DeviceScope (PartitionFactory.ToggleRegistry (25833), PartitionFactory.ToggleRegistry (25864), new DeploymentOptions?(DeploymentOptions.cancelHandle), new string[] {
					PartitionFactory.ToggleRegistry (25455),
					PartitionFactory.ToggleRegistry (25462)
				}, new AspectEditor.AssistantProvider[] {
					AspectEditor.AssistantProvider.lockCollection,
					AspectEditor.AssistantProvider.cancelHandle
				})) != 0) {
					return;
				}
				// Agreeing discards the edits by putting back the last loaded text.
				editor.set_ClearOptions (loadedText);
			}
			editor.DetachResource (false);
		}
	}
}
