/*
 * Runs one program in two roles, chosen by whether its command line contains a marker argument. In
 * the ordinary role, AttachClient deletes this app's earlier files from a folder under the user
 * profile and, inside an app bundle, launches the bundle's copy of the program with the marker,
 * its own process id, a context string and the paths it could not delete. In the watcher role,
 * FreeBitmap reads those values back and polls the folder once a second until a new matching file
 * appears or the launching process has been gone for over timeoutSeconds. One of two events
 * reports which outcome happened, and CloneToolbox kills the launched watcher.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System;
using System.Runtime;

namespace merged
{
	public sealed class SolutionList
	{

		/// <summary>
		/// Handlers get either a file's full text or a formatted message as the first argument, and
		/// the current context as the second.
		/// </summary>
		public delegate void PageContext(string crashdata, string context);

		/// <summary>
		/// Full paths the watcher must ignore: files the first role failed to delete, handed over
		/// as arguments from position 4 onward.
		/// </summary>
		HashSet<string> knownReports;
		readonly string reportDirectory;
		readonly string appName;
		readonly string watcherArgument;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string contextValue;

		int parentProcessId;

		readonly string[] commandLineArgs;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isWatcherProcess;

		Process watcherProcess;

		public event PageContext queryHandle;

		public event PageContext idToken;


		DateTime startTime;
		/// <summary>
		/// Stays null until the watcher first finds the launching process gone; after that the
		/// process id is never checked again.
		/// </summary>
		DateTime? parentExitTime;

		int timeoutSeconds;

		public SolutionList(string applicationName)
		{
			watcherArgument = MemoryDesigner.PublishResource(509963);
			// No-op handlers let WatchForReport raise either event even when nobody has
			// subscribed.
			queryHandle = new PageContext((string crashdata, string context) => { });
			idToken = new PageContext((string crashdata, string context) => { });

			parentExitTime = null;
			timeoutSeconds = 5;

			reportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + MemoryDesigner.PublishResource(509998);

			appName = applicationName;
			commandLineArgs = Environment.GetCommandLineArgs();

			IsWatcherProcess = commandLineArgs.Contains(watcherArgument);
		}

		public string context
		{
			get
			{
				return contextValue;
			}

			private set
			{
				contextValue = value;
			}
		}

		public bool IsWatcherProcess
		{
			get
			{
				return isWatcherProcess;
			}

			private set
			{
				isWatcherProcess = value;
			}
		}

		public void FreeBitmap()
		{
			// Positions follow the argument string AttachClient builds: the launching process id
			// at 2, the context at 3, known paths after that. Missing or non-numeric values throw
			// here. The call then blocks inside WatchForReport.
			parentProcessId = Int32.Parse(commandLineArgs.Skip(2).First());
			context = commandLineArgs.Skip(3).First();

			knownReports = new HashSet<string>(commandLineArgs.Skip(4).ToArray());

			Console.WriteLine(MemoryDesigner.PublishResource(509527), Process.GetCurrentProcess().Id, parentProcessId, context);
			startTime = DateTime.Now;
			WatchForReport();
		}

		public void AttachClient(string reportContext)
		{
			context = reportContext;

			// Undeleted files are kept as known so the watcher never mistakes an old file for a
			// new one.
			knownReports = new HashSet<string>(DeleteExistingReports());

			// Outside an app bundle there is no watcher to start.
			string bundleDirectory = GetBundleDirectory();
			if (bundleDirectory == null)
				return;
			string watcherPath = Path.Combine(bundleDirectory, MemoryDesigner.PublishResource(509634), MemoryDesigner.PublishResource(137013), appName);

			// Each known path is wrapped in the same resource string on both sides, so a path
			// containing separators stays one argument.
			watcherProcess = Process.Start(watcherPath, watcherArgument + MemoryDesigner.PublishResource(2564) + Process.GetCurrentProcess().Id.ToString() + MemoryDesigner.PublishResource(509651) + reportContext + MemoryDesigner.PublishResource(509656)
										 + String.Join(MemoryDesigner.PublishResource(2564), knownReports.Select(urlSource => MemoryDesigner.PublishResource(78242) + urlSource + MemoryDesigner.PublishResource(78242))));
		}

		public void CloneToolbox()
		{
			// Only AttachClient sets watcherProcess, and only inside an app bundle.
			watcherProcess?.Kill();
		}

		string GetBundleDirectory()
		{
			var entryLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
			var directory = Path.GetDirectoryName(entryLocation);

			// Walks up from the entry assembly's folder until a folder name ends with the marker,
			// ignoring case; null when none does.
			while (directory != null && !directory.EndsWith(MemoryDesigner.PublishResource(68140), StringComparison.OrdinalIgnoreCase))
			{
				directory = Path.GetDirectoryName(directory);
			}
			return directory;
		}

		string[] DeleteExistingReports()
		{
			IEnumerable<string> files = Enumerable.Empty<string>();
			try
			{
				files = Directory.EnumerateFiles(reportDirectory);
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}

			List<string> fileDeletionFailures = new List<string>();
			// A missing or inaccessible folder leaves files empty, so nothing is deleted and the
			// known set is empty.
			foreach (string file in files.Where(IsOwnReport))
			{
				try
				{
					File.Delete(file);
				}
				catch
				{
					fileDeletionFailures.Add(file);
				}
			}
			return fileDeletionFailures.ToArray();
		}

		void WatchForReport()
		{
			while (true)
			{

				IEnumerable<string> files = Enumerable.Empty<string>();
				try
				{
					files = Directory.EnumerateFiles(reportDirectory);
				}
				catch (DirectoryNotFoundException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
				IEnumerable<string> settingFiles = Enumerable.Empty<string>();
				settingFiles = files.Where(IsMatchingReport).Where(IsNewReport);

				// The folder is checked before the timeout, so a file that appears during the
				// grace period still wins.
				if (settingFiles.Count() > 0)
				{
					string settingFile = settingFiles.First();
					using (StreamReader reader = File.OpenText(settingFile))
					{
						queryHandle(reader.ReadToEnd(), context);
					}

					Console.WriteLine(MemoryDesigner.PublishResource(509661));
					return;
				}

				if (parentExitTime.HasValue)
				{
					// For example, if the process is seen gone at 10:00:00, a pass at 10:00:05.4
					// gives 5.4 seconds, above 5, and idToken fires.
					if ((DateTime.Now - parentExitTime.Value).TotalSeconds > timeoutSeconds)
					{
						idToken(string.Format(MemoryDesigner.PublishResource(509736), startTime, parentExitTime.Value), context);
						Console.WriteLine(MemoryDesigner.PublishResource(509775));
						return;
					}
				}
				else
				{

					try
					{
						// GetProcessById throws when no such process exists, and an exited one is
						// turned into a throw too, so both cases reach the same catch.
						Process validProc = Process.GetProcessById(parentProcessId);
						if (validProc.HasExited)
						{
							throw new ArgumentException();
						}
					}
					catch
					{
						parentExitTime = DateTime.Now;
						Console.WriteLine(MemoryDesigner.PublishResource(509850), timeoutSeconds);
					}
				}

				Thread.Sleep(1000);
			}
		}

		bool IsOwnReport(string file)
		{
			return Path.GetFileName(file).StartsWith(appName, StringComparison.OrdinalIgnoreCase);
		}

		bool IsMatchingReport(string file)
		{
			return Path.GetFileName(file).StartsWith(appName, StringComparison.OrdinalIgnoreCase);
		}

		bool IsNewReport(string file)
		{
			// Compares full paths, which matches because both sides come from
			// Directory.EnumerateFiles on the same folder.
			return !knownReports.Contains(file);
		}
	}
}
