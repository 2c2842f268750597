/*
 * Writes text to files after IncreaseFile turns certain looked-up sequences into
 * Environment.NewLine. JoinCommand builds a file path with a capped name length. DisposeOutline
 * streams DeploymentStack sources into files, switching output when a source's name changes, and
 * copies each source's attached files beside the current output. A BookmarkInfo shared with a
 * delegate holds the open stream, the path and the callback, so closing and reporting happen in
 * one place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace merged
{
	internal static class FormCollection
	{
		/// <summary>
		/// Null stays null. The first two Replace calls map their sequences to the string for
		/// 28082, and the last turns every copy of that string into Environment.NewLine, so the
		/// calls must run in this order.
		/// </summary>
		public static string IncreaseFile(string text)
		{
			string result;
			if (text == null)
			{
				result = null;
			}
			else
			{
				result = text.Replace(MemoryDesigner.PublishResource(17203), MemoryDesigner.PublishResource(28082)).Replace(MemoryDesigner.PublishResource(1551), MemoryDesigner.PublishResource(28082)).Replace(MemoryDesigner.PublishResource(28082), Environment.NewLine);
			}
			return result;
		}

		/// <summary>
		/// Overwrites the file and returns true whenever WriteAllText does not throw.
		/// </summary>
		public static bool PublishResource(string path, string contents, Encoding encoding)
		{
			contents = IncreaseFile(contents);
			File.WriteAllText(path, contents, encoding);
			return true;
		}

		/// <summary>
		/// A 60-character name keeps its first 50 characters. The suffix is added after the cut, so
		/// the result may be longer than 50.
		/// </summary>
		public static string JoinCommand(string folder, string name, string extension, bool addSuffix)
		{
			if (name.Length > 50)
			{
				name = name.Substring(0, 50);
			}
			if (addSuffix)
			{
				name += MemoryDesigner.PublishResource(118531);
			}
			return ContextManager.ToggleRegistry(Path.Combine(ContextManager.ToggleRegistry(folder, ContextManager.ToolbarInvoker.lockCollection, false), ContextManager.ToggleRegistry(name + MemoryDesigner.PublishResource(2222) + extension, ContextManager.ToolbarInvoker.lockCollection, true).Replace('#', '_')), ContextManager.ToolbarInvoker.lockCollection, false);
		}

		public static bool DisposeOutline(string folder, IEnumerable<DeploymentStack> sources, Encoding encoding, Action<string> onFileWritten)
		{
			FormCollection.BookmarkInfo state = new FormCollection.BookmarkInfo();
			state.userDataHandle = onFileWritten;
			state.urlInitialized = null;
			string text;
			string currentName = null;
			string directory = null;
			state.childOutput = null;
			// closeCurrent runs before each new file and once at the end. The callback receives
			// the previous path, which is null before any file is opened, including when sources
			// is empty.
			Action closeCurrent = new Action(state.QuoteBookmark);
			foreach (DeploymentStack source in sources)
			{
				// Only a change from the previous source's name opens a new file. Sources flagged
				// urlInitialized keep writing to the current one.
				if (source.childOutput != currentName && !source.urlInitialized)
				{
					closeCurrent();
					state.childOutput = JoinCommand(folder, source.childOutput, MemoryDesigner.PublishResource(118586), source.userDataHandle);
					directory = Path.GetDirectoryName(state.childOutput);
					state.urlInitialized = File.Open(state.childOutput, FileMode.Create);
					currentName = source.childOutput;
				}
				text = IncreaseFile(source.idHandle);
				byte[] bytes = encoding.GetBytes(text);
				state.urlInitialized.Write(bytes, 0, bytes.Length);
				state.urlInitialized.Flush();
				foreach (KeyValuePair<string, OutlineTable> entry in source.managerAvailable)
				{
					string target = Path.Combine(directory, entry.Key);
					DirectoryInfo createdDirectory = Directory.CreateDirectory(Path.GetDirectoryName(target));
					// Attached files are copied, overwriting, to their key's relative path under
					// the current output's directory, then disposed and reported through the
					// callback.
					System.IO.FileInfo copiedFile = ((System.IO.FileInfo)entry.Value).CopyTo(target, true);
					entry.Value.Dispose();
					state.userDataHandle(target);
				}
			}
			closeCurrent();
			return true;
		}

		public static bool QuoteBookmark(string path, IEnumerable<string> lines, Encoding encoding)
		{
			string text;
			System.IO.FileStream stream = File.Open(path, FileMode.Create);
			foreach (string line in lines)
			{
				text = IncreaseFile(line);
				byte[] bytes = encoding.GetBytes(text);
				stream.Write(bytes, 0, bytes.Length);
			}
			stream.Close();
			return true;
		}

		private sealed class BookmarkInfo
		{
			internal void QuoteBookmark()
			{
				if (this.urlInitialized != null)
				{
					this.urlInitialized.Close();
				}
				this.userDataHandle(this.childOutput);
			}

			public System.IO.FileStream urlInitialized;

			public Action<string> userDataHandle;

			public string childOutput;
		}
	}
}
