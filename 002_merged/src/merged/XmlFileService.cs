/*
 * Keeps a per-configuration temporary folder under local application data, plus a subfolder, and
 * deletes the files in both when the static constructor runs and whenever ConfigSite raises
 * CopyAddin. The folder name comes from ConfigSite.cql.lockList, or from a fixed SelectionScope
 * value when cql is null. CopyAddin and dnk hand out AspectInfo file objects in that folder. dnk
 * also opens a read-write FileStream on the path, wrapped so that the AspectInfo is disposed when
 * the wrapper raises its CopyAddin event.
 */
using System;
using System.IO;

#pragma warning disable 1591

namespace merged {
	public static class XmlFileService {
		static String tempDirectory;
		static String subDirectory;
		static BuilderInfo cleanupHandler;

		static XmlFileService () {
			String basePath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), SelectionScope.CopyAddin(309231));
			String folderName = ConfigSite.cql == null ? SelectionScope.CopyAddin(8642) : ConfigSite.cql.lockList;

			tempDirectory = Path.Combine (basePath, folderName);
			subDirectory = Path.Combine (tempDirectory, SelectionScope.CopyAddin(309284));

			// An existing folder keeps its subfolders but loses its top-level files; a missing one
			// is created.
			if (Directory.Exists (tempDirectory))
				ClearFiles ();
			else
				Directory.CreateDirectory (tempDirectory);

			if (!Directory.Exists (subDirectory))
				Directory.CreateDirectory (subDirectory);

			if (cleanupHandler == null) {
				cleanupHandler = new BuilderInfo (ClearFiles);
			}
			
			ConfigSite.CopyAddin += cleanupHandler;
		}

		/// <summary>
		/// Only files are deleted, not nested folders. A file that fails to delete is skipped
		/// silently, so one locked file does not stop the rest.
		/// </summary>
		static void ClearFiles () {
			foreach (String file in Directory.GetFiles(tempDirectory)) {
				try {
					File.Delete (file);
				} catch {
				}
			}

			if (Directory.Exists(dnj()))
			{
				foreach (String file in Directory.GetFiles(dnj()))
				{
					try
					{
						File.Delete(file);
					}
					catch
					{
					}
				}
			}
		}

		public static String dnj () {
			return subDirectory;
		}

		/// <summary>
		/// Only null counts as no name here, while dnk also treats an empty string that way: given
		/// "", this method still adds the SelectionScope prefix.
		/// </summary>
		public static OptionsFactory CopyAddin (String usersignaturefilename = null) {
			return new AspectInfo (tempDirectory, usersignaturefilename == null ? String.Empty : (SelectionScope.CopyAddin(10052) + usersignaturefilename));
		}

		public static Stream dnk (String usersignaturefilename = null) {
			var tempFile = new AspectInfo (tempDirectory, string.IsNullOrEmpty(usersignaturefilename)?string.Empty:SelectionScope.CopyAddin(10052) + usersignaturefilename);
			// FileMode.Create truncates any file already at that path.
			var returnStream = new XmlFileDictionary(new FileStream(tempFile.GenerateTemplate(), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite));
			returnStream.CopyAddin += tempFile.Dispose;
			return returnStream;
		}
	}
}
