/*
 * Creates files and directories under a base path on request and records each path it creates in
 * two dictionaries. One dictionary is kept until RemoveDomain() and the other is reset by the
 * parameterless BuildDisk(). UncheckQueue() and RemoveSelection() delete whatever the recent
 * dictionaries hold, so calling BuildDisk() first limits those deletions to entries made
 * afterwards. Handlers added through add_BuildDisk receive the bool passed to AddDomain. Only the
 * handler list is updated atomically; the dictionaries have no locking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;

namespace merged
{
	public sealed class SymbolDesigner
	{
		/// <summary>
		/// Paths created since construction or the last RemoveDomain(); the values are always true,
		/// so only the keys carry information.
		/// </summary>
		private IDictionary<string, bool> createdFiles;

		private IDictionary<string, bool> createdDirectories;

		/// <summary>
		/// Paths created since the last BuildDisk() or RemoveDomain(); these are the ones
		/// UncheckQueue() and RemoveSelection() delete.
		/// </summary>
		private IDictionary<string, bool> recentFiles;

		private IDictionary<string, bool> recentDirectories;

		private Action<bool> changedHandlers;

		public SymbolDesigner()
		{
			createdFiles = new Dictionary<string, bool>();
			createdDirectories = new Dictionary<string, bool>();
			recentFiles = new Dictionary<string, bool>();
			recentDirectories = new Dictionary<string, bool>();
			// Starts as a no-op so AddDomain can invoke it without a null check.
			changedHandlers = (bool changed) => { };
		}

		public void BuildDisk()
		{
			recentDirectories?.Clear();
			recentFiles?.Clear();
		}

		public void RemoveDomain()
		{
			createdDirectories?.Clear();
			createdFiles?.Clear();
			BuildDisk();
		}

		/// <summary>
		/// Deletes the files recorded since the last BuildDisk(); the records are kept.
		/// </summary>
		public void UncheckQueue()
		{
			DeleteFiles(recentFiles.Keys);
		}

		/// <summary>
		/// Tells the BuildDisk handlers the given result.
		/// </summary>
		public void AddDomain(bool changed)
		{
			changedHandlers(changed);
		}

		public void RemoveSelection()
		{
			// Keys are not ordered parent-first, so if a parent is removed recursively before its
			// child, the child's delete throws and is swallowed.
			DeleteDirectories(recentDirectories.Keys);
		}

		private static void DeleteFiles(ICollection<string> paths)
		{
			if (paths != null)
			{
				foreach (string item in paths)
				{
					// Each failure is swallowed so that one path that cannot be deleted does not
					// stop the rest.
					try
					{
						File.Delete(item);
					}
					catch
					{
					}
				}
			}
		}

		private static void DeleteDirectories(ICollection<string> paths)
		{
			if (paths != null)
			{
				foreach (string item in paths)
				{
					try
					{
						Directory.Delete(item, recursive: true);
					}
					catch
					{
					}
				}
			}
		}

		public void add_BuildDisk(Action<bool> handler)
		{
			// This compare-and-swap loop retries if another thread replaced the delegate between
			// the read and the swap, so concurrent subscriptions are not lost.
			Action<bool> current = changedHandlers;
			Action<bool> previous;
			do
			{
				previous = current;
				Action<bool> value = (Action<bool>)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref changedHandlers, value, previous);
			}
			while (current != previous);
		}

		public void remove_BuildDisk(Action<bool> handler)
		{
			Action<bool> current = changedHandlers;
			Action<bool> previous;
			do
			{
				previous = current;
				Action<bool> value = (Action<bool>)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref changedHandlers, value, previous);
			}
			while (current != previous);
		}

		private void CreateDirectory(string path)
		{
			// Recurses up to the topmost missing ancestor first, so each new level is recorded;
			// with only /a existing, creating /a/b/c records /a/b and then /a/b/c.
			if (!Directory.Exists(path))
			{
				DirectoryInfo parent = Directory.GetParent(path);
				if (parent != null)
				{
					CreateDirectory(parent.FullName);
				}
				Directory.CreateDirectory(path);
				createdDirectories[path] = true;
				recentDirectories[path] = true;
			}
		}

		private void CreateFile(string path)
		{
			// File.Create overwrites an existing file and the stream is closed at once; the path
			// is recorded even if the file already existed.
			using (File.Create(path))
			{
				createdFiles[path] = true;
				recentFiles[path] = true;
			}
		}

		private void Create(string path, bool isDirectory)
		{
			if (isDirectory)
			{
				CreateDirectory(path);
				return;
			}
			// Missing parent directories are created and recorded before the file itself.
			CreateDirectory(Path.GetDirectoryName(path));
			CreateFile(path);
		}

		public bool BuildDisk(string basePath, string name, bool isDirectory)
		{
			string msg;
			return BuildDisk(basePath, name, isDirectory, out msg);
		}

		public bool BuildDisk(string basePath, string name, bool isDirectory, out string error)
		{
			bool result = false;
			// Starts with a default message, which is what a successful call returns in error.
			error = PartitionFactory.ToggleRegistry(156114);
			try
			{
				string path = basePath + Path.DirectorySeparatorChar + name;
				if (isDirectory)
				{
					Create(path, isDirectory);
					result = true;
				}
				else if (string.IsNullOrEmpty(new System.IO.FileInfo(path).Name))
				{
					// Reached when the combined path ends in a separator; for example, an empty
					// name yields the base path plus a separator, whose file name is empty.
					error = PartitionFactory.ToggleRegistry(156147);
				}
				else
				{
					Create(path, isDirectory);
					result = true;
				}
			}
			catch (UnauthorizedAccessException)
			{
				error = PartitionFactory.ToggleRegistry(156236);
			}
			catch (SecurityException)
			{
				error = PartitionFactory.ToggleRegistry(156236);
			}
			catch (ArgumentException)
			{
				error = PartitionFactory.ToggleRegistry(156315);
			}
			catch (NotSupportedException)
			{
				error = PartitionFactory.ToggleRegistry(156315);
			}
			catch (PathTooLongException)
			{
				// PathTooLongException is the only IOException handled here; any other IOException
				// propagates to the caller.
				error = PartitionFactory.ToggleRegistry(156388);
			}
			if (!result)
			{
				// On any failure, the chosen message is wrapped between two fixed pieces.
				error = PartitionFactory.ToggleRegistry(156429) + error + PartitionFactory.ToggleRegistry(156444);
			}
			return result;
		}
	}
}
