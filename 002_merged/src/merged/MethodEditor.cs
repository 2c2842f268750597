/*
 * Implements the commands of a device command-line tool. Each public method returning an int takes
 * parsed options, gets devices or files through the BuilderList, writes results to the
 * FunctionDesigner output and returns 0 for success or 1 for failure as the process exit code.
 * Listing commands turn data into rows of cells and pass them to CloneToolbox, which pads the
 * cells into aligned text lines. Commands that need a live connection create a ProcessInfo that
 * watches a listener for a limited time. Their per-device callback prints results or starts a
 * prepared task, and the command waits on that task after the watch ends. Results go to
 * output.IncreaseFile, and failure or skip messages go to output.PublishResource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using norbera.services;
using Newtonsoft.Json;
using XamarinComponentManager;

namespace merged
{
	/// <summary>
	/// Commands which can be executed.
	/// </summary>
	internal sealed class MethodEditor : ConnectionStream
	{
		/// <summary>
		/// Base directory for relative paths in DeleteBitmap. It is set once in the constructor
		/// through the private setter.
		/// </summary>
		private string workingDirectory;
		private readonly BuilderList deviceManager;
		/// <summary>
		/// Has two writers: IncreaseFile takes command results, and PublishResource takes the
		/// messages written when something fails or is skipped.
		/// </summary>
		private readonly FunctionDesigner output;
		/// <summary>
		/// Loaded once per instance. UncheckQueue prints it first, and UpdateMethod puts it as the
		/// first outline in its JSON.
		/// </summary>
		private readonly string aboutText = MemoryDesigner.PublishResource(129264);

		public MethodEditor(FunctionDesigner output, string workingDirectory, BuilderList deviceManager)
		{
			this.output = output;
			WorkingDirectory = workingDirectory;
			this.deviceManager = deviceManager;
		}

		public string WorkingDirectory
		{
			get { return workingDirectory; }
			private set { workingDirectory = value; }
		}

		/// <summary>
		/// Resolves a path given on the command line to an existing directory on the host.
		/// </summary>
		public string DeleteBitmap(string path)
		{
			// Checked first because the Directory.Exists, Equals and StartsWith calls below need a
			// non-null path.
			if (path == null)
			{
				throw new ArgumentNullException(MemoryDesigner.PublishResource(126435));
			}
			// A path that already names an existing directory is returned unchanged, unless it
			// equals one resource string or begins with another resource string followed by the
			// separator; those fall through to the rules below.
			if (Directory.Exists(path) && !path.Equals(MemoryDesigner.PublishResource(2222)) && !path.StartsWith(MemoryDesigner.PublishResource(43169) + Path.DirectorySeparatorChar))
			{
				return path;
			}
			if (path.StartsWith(MemoryDesigner.PublishResource(126444)))
			{
				// Drops the first two characters of the path and resolves the rest against the
				// user profile folder. If that directory does not exist, the working directory is
				// not tried, and the method ends in the throw below.
				var homeRelativePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), path.Substring(2));
				if (Directory.Exists(homeRelativePath))
				{
					return homeRelativePath;
				}
			}
			else
			{
				string absolutePath = null;
				// Path.Combine can throw ArgumentException for some characters. The exception is
				// swallowed here, so such a path leaves absolutePath null and ends in
				// DirectoryNotFoundException instead.
				try
				{
					absolutePath = Path.Combine(WorkingDirectory, path);
				}
				catch (ArgumentException)
				{
					// illegal characters in the path
				}
				if (absolutePath != null)
				{
					if (Directory.Exists(absolutePath))
					{
						return absolutePath;
					}
				}
			}
			// Every path that fails to resolve, whatever the reason, ends here with the original
			// input echoed in the message.
			throw new DirectoryNotFoundException(MemoryDesigner.PublishResource(126447) + path + MemoryDesigner.PublishResource(126450));
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int AddDomain(GroupLoader commandLineOptions)
		{
			// A null result is treated as a failure of the lookup itself and gives exit code 1
			// with no further output from this method.
			var devices = deviceManager.LoadActivity(null, commandLineOptions.DeleteBuilder);
			if (devices == null)
			{
				return 1;
			}
			var lines = FormatDeviceRows(devices, commandLineOptions.IncludeFullPath);
			// FormatDeviceRows is a lazy iterator, so Any() runs it once and the foreach below
			// runs it again, rebuilding every row both times.
			if (!lines.Any())
			{
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(3017));
				return 1;
			}
			foreach (var line in lines)
			{
				output.IncreaseFile.WriteLine(line);
			}
			return 0;
		}

		private static IEnumerable<string> FormatDeviceRows(IEnumerable<TextFileTree> devices, bool includeFullPath)
		{
			// Returning early keeps an empty device list away from CloneToolbox, which calls
			// First() on its rows.
			if (!devices.Any())
			{
				yield break;
			}
			var rows = devices.Select(device =>
			{
				// Column order is fixed at five cells, with a sixth appended when the full path is
				// wanted. Every row therefore has the same count, which CloneToolbox relies on.
				var row = new List<string>
				{
					device.lineSet,
					device.rootAddress?.ToString(),
					device.logInstance,
					device.userDataLength,
					device.activeWindow ? MemoryDesigner.PublishResource(129577) : MemoryDesigner.PublishResource(129572)
				};
				if (includeFullPath)
				{
					row.Add(device.previousWindow);
				}
				// Null cells become empty strings because CloneToolbox reads Length and calls
				// PadRight on every cell.
				return row.Select(cell => cell ?? "").ToList();
			});
			foreach (var line in CloneToolbox(rows))
			{
				yield return line;
			}
		}

		/// <summary>
		/// Pads the cells of each row so that the columns line up.
		/// </summary>
		public static IEnumerable<string> CloneToolbox(IEnumerable<List<string>> rows)
		{
			// The first row fixes the column count, so the input must hold at least one row (First
			// throws on an empty sequence), and no row may be shorter than the first.
			var widths = new int[rows.First().Count];

			for (var idx = 0; idx < widths.Length; ++idx)
			{
				// Each column width is the longest cell in that column. For rows ["ab","c"] and
				// ["d","efg"], the widths are [2,3]. Aggregate runs at once inside each pass of
				// the loop, so the lambda sees the current idx. The rows sequence is enumerated
				// again for every column and once more below.
				widths[idx] = rows.Select(row => row[idx]).Aggregate(0, (acc, cur) => cur.Length > acc ? cur.Length : acc);
			}

			foreach (var row in rows)
			{
				// Zip pairs each cell with its column width and stops at the shorter of the two,
				// so extra cells beyond the first row's count are dropped.
				var paddedCells = row.Zip(widths, (cell, width) => cell.PadRight(width));

				// TrimEnd removes the padding of the last column. With the widths above, the row
				// ["ab","c"] becomes "ab", the separator and "c", with no trailing spaces.
				yield return string.Join(MemoryDesigner.PublishResource(2564), paddedCells).TrimEnd();
			}
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int UncheckEditor(TextFileSettings commandLineOptions)
		{
			IEnumerable<TextFileTree> devices;
			// Without All, exactly one device must match. FindSingleDevice writes its own message
			// and returns null when zero or several devices match.
			if (!commandLineOptions.All)
			{
				var device = FindSingleDevice(commandLineOptions);
				if (device == null)
				{
					return 1;
				}
				devices = new List<TextFileTree> { device };
			}
			else
			{
				devices = deviceManager.LoadActivity(commandLineOptions.Udid, ((ProjectResolver)commandLineOptions).DeleteBuilder);
				if (devices == null)
				{
					return 1;
				}
			}

			// Puts a blank line between device blocks, but not before the first one or after the
			// last.
			var isFirst = true;
			foreach (var device in devices)
			{
				if (!isFirst)
				{
					output.IncreaseFile.WriteLine(); // Spacer.
				}
				PrintDeviceInfo(device);
				isFirst = false;
			}
			return 0;
		}

		private void PrintDeviceInfo(TextFileTree device)
		{
			// Computed before any line is written, so an exception from RebuildPath leaves no
			// partial block for this device.
			ulong capacity = IconSettings.RebuildPath(device);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126483) + device.lineSet);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126496) + device.previousWindow);
			output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(126509), device.activeWindow));
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126556) + device.queryHandle);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126583) + device.optionsInitialized);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126626) + device.rootAddress?.ToString());
			output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(126653), capacity));
			output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(126698), device.pathToken));
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126741) + device.logInstance);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126776) + device.userDataLength);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126805) + device.parentReason);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126836) + device.lockMap);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126865) + device.currentId);
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126880) + device.activeLog);
			// NavigatePane is called only when pathToken is set. A NotImplementedException from it
			// prints a message on the failure writer and does not stop the command.
			if (device.pathToken)
			{
				try
				{
					output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(126893) + device.NavigatePane());
				}
				catch (NotImplementedException)
				{
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(126924));
				}
			}
			else
			{
				output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(127009));
			}
		}

		private static void PrintDeviceDetails(PathSettings device, FunctionDesigner output)
		{
			// Two fixed sections of labelled fields. Their keys and titles are stored, but the
			// call below passes showTitle false, so only the unindented field lines appear.
			var sections = new InfoSection[]
			{
				new InfoSection(MemoryDesigner.PublishResource(127066), MemoryDesigner.PublishResource(127077), new InfoField[]
				{
					new InfoField(MemoryDesigner.PublishResource(10783), device.outputHandle.AddDomain),
					new InfoField(MemoryDesigner.PublishResource(127112), device.outputHandle.ToggleActivator),
					new InfoField(MemoryDesigner.PublishResource(127135), device.outputHandle.DisableGroup),
					new InfoField(MemoryDesigner.PublishResource(127166), device.outputHandle.FreeCommand),
					new InfoField(MemoryDesigner.PublishResource(127191), device.outputHandle.CleanConnection)
				}),
				new InfoSection(MemoryDesigner.PublishResource(127218), MemoryDesigner.PublishResource(127233), new InfoField[]
				{
					new InfoField(MemoryDesigner.PublishResource(127264), device.outputHandle.BatteryCurrentCapacity.ToString())
				})
			};
			output.IncreaseFile.WriteLine("");
			foreach (var section in sections)
			{
				section.Print(output, false);
			}
		}

		private static void PrintDeviceTable(List<PathSettings> devices, FunctionDesigner output)
		{
			// Four columns per device, with nulls replaced as in FormatDeviceRows. DisposePackage
			// passes one device at a time, so each table is aligned on its own.
			var rows = devices.Select(device => new List<string>
			{
				device.outputHandle.AddDomain,
				device.outputHandle.DisableGroup,
				device.outputHandle.FreeCommand,
				device.outputHandle.ToggleActivator
			}.Select(cell => cell ?? "").ToList());

			foreach (var line in CloneToolbox(rows))
			{
				output.IncreaseFile.WriteLine(line);
			}
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int LoadActivity(GroupQueue commandLineOptions)
		{
			// The device found here, which may be null, is passed on together with the options. A
			// null file map means the lookup failed and gives exit code 1.
			var files = deviceManager.UncheckEditor(FindSingleDevice(commandLineOptions), commandLineOptions);
			if (files == null)
			{
				return 1;
			}

			IEnumerable<List<string>> rows;
			if (commandLineOptions.LongListingFormat)
			{
				// The long format gives permissions, size, time and then the name, so names stay
				// in the last column, where TrimEnd removes their padding.
				rows = files.Select(file => new List<string>
				{
					FormatPermissions(file.Value.native.Mode),
					file.Value.fileSize.ToString(),
					file.Value.fileTime.ToString(),
					file.Key
				});
			}
			else
			{
				rows = files.Select(file => new List<string> { file.Key });
			}

			foreach (var line in CloneToolbox(rows))
			{
				output.IncreaseFile.WriteLine(line);
			}
			return 0;
		}

		private static string FormatPermissions(int mode)
		{
			var symbols = new Dictionary<char, string>
			{
				{ '0', MemoryDesigner.PublishResource(127317) },
				{ '1', MemoryDesigner.PublishResource(127324) },
				{ '2', MemoryDesigner.PublishResource(127331) },
				{ '3', MemoryDesigner.PublishResource(127338) },
				{ '4', MemoryDesigner.PublishResource(127345) },
				{ '5', MemoryDesigner.PublishResource(127352) },
				{ '6', MemoryDesigner.PublishResource(127359) },
				{ '7', MemoryDesigner.PublishResource(127366) }
			};
			// Keeps the low twelve bits (4095 is octal 7777), writes them in octal and maps each
			// digit to its symbol text. For example, 33188 & 4095 = 420, which is octal "644" and
			// gives three symbols. No zero padding is added, so 36 gives "44" and only two
			// symbols.
			return string.Concat(Convert.ToString(mode & 4095, 8).Select(digit => symbols[digit]));
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int UncheckQueue(ProcessProvider commandLineOptions)
		{
			var files = deviceManager.UncheckEditor(FindSingleDevice(commandLineOptions), commandLineOptions);
			if (files == null)
			{
				return 1;
			}

			output.IncreaseFile.WriteLine(aboutText);
			// Only the first four entries, in the map's enumeration order, are copied.
			files = files.Take(4).ToDictionary(file => file.Key, file => file.Value);
			var cancellationToken = default(CancellationToken);

			foreach (var file in files)
			{
				output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(127373) + file.Key);
				// An empty or null destination option falls back to the current directory for the
				// containment check.
				var destinationRoot = string.IsNullOrEmpty(commandLineOptions.BuildActivator) ? "." : commandLineOptions.BuildActivator;
				var destination = Path.Combine(commandLineOptions.BuildActivator, file.Key);
				// Entries whose combined path resolves outside the destination root are reported
				// and skipped, and the loop continues with the next file.
				if (!IsWithinDirectory(destinationRoot, destination))
				{
					output.PublishResource.WriteLine("Skipping file outside the destination folder: " + file.Key);
					continue;
				}
				try
				{
					// The parent directory is created first so the copy has a folder to write
					// into. The copy is then waited on synchronously, one file at a time.
					Directory.CreateDirectory(Directory.GetParent(destination).FullName);
					file.Value.native.RegisterDisk(destination, cancellationToken).Wait();
				}
				catch (PathTooLongException e)
				{
					// Only PathTooLongException is caught, so the current file is reported and the
					// rest are still tried. Any other exception ends the command.
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(127396) + e.Message);
				}
			}
			// Skipped or failed files do not change the exit code.
			return 0;
		}

		private static bool IsWithinDirectory(string baseDirectory, string path)
		{
			// The full base path gets exactly one trailing separator before the ordinal prefix
			// test. With base "/out", "/out/a/b" is inside, "/out2/x" is not, and "/out" itself is
			// not, because it lacks the trailing separator.
			var root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int UpdateMethod(AssistantEventArgs commandLineOptions)
		{
			Regex filter = null;

			// The pattern is compiled before any device is queried, so an invalid regular
			// expression fails fast with exit code 1. No pattern means no filtering.
			try
			{
				if (commandLineOptions.Pattern != null)
				{
					filter = new Regex(commandLineOptions.Pattern, RegexOptions.IgnoreCase);
				}
			}
			catch (ArgumentException)
			{
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(125012) + commandLineOptions.Pattern + MemoryDesigner.PublishResource(125029));
				return 1;
			}

			var items = deviceManager.DeleteBitmap(FindSingleDevice(commandLineOptions), commandLineOptions);
			if (items == null)
			{
				return 1;
			}

			var outlines = new List<OutlineType>
			{
				new AboutMessage(aboutText),
			};

			// Each item is converted to an outline. The filter is tested against the outline's
			// JSON serialization, and at most four matches are kept. The AboutMessage added above
			// is neither filtered nor counted in the four.
			outlines.AddRange(items.Select<DataViewModel, OutlineType>(NetworkManager.PublishResource)
									.Where(outline => filter == null || filter.IsMatch(JsonConvert.SerializeObject(outline)))
									.Take(4));

			// Runs before any file is written, so two outlines cannot target the same destination
			// path.
			MakeDestinationsUnique(outlines);

			var hadConflicts = false;

			// Every file is written even after a conflict. A false result from Write only marks
			// the run as failed.
			foreach (var file in outlines.SelectMany(outline => outline.Files()))
			{
				if (!file.Write(commandLineOptions.BuildActivator, commandLineOptions.Force))
				{
					hadConflicts = true;
				}
			}

			// All outlines, including the about message, are printed as indented JSON after the
			// files are written. Exit code 1 is returned when any write conflicted.
			var serializer = new JsonSerializer { Formatting = Formatting.Indented };
			using (var jsonWriter = new JsonTextWriter(output.IncreaseFile))
			{
				serializer.Serialize(jsonWriter, outlines);
			}
			output.IncreaseFile.WriteLine();

			if (hadConflicts)
			{
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(127413));
				return 1;
			}

			return 0;
		}

		private void MakeDestinationsUnique(List<OutlineType> outlines)
		{
			var destinationPaths = new HashSet<string>();
			// Files without a destination are ignored. The first file to claim a path keeps it,
			// and each later duplicate is rewritten until its path has not been seen. The change
			// is visible to later callers only if Files() returns the same file objects on each
			// call.
			foreach (var file in outlines.SelectMany(outline => outline.Files()).Where(file => file.Destination != null))
			{
				while (destinationPaths.Contains(file.Destination))
				{
					// Which rewrite is used depends on whether the file name contains a given
					// resource string: a regex replacement if it does, or an appended suffix if it
					// does not.
					if (new System.IO.FileInfo(file.Destination).Name.Contains(MemoryDesigner.PublishResource(2222)))
					{
						file.Destination = Regex.Replace(file.Destination, MemoryDesigner.PublishResource(127673), MemoryDesigner.PublishResource(127696));
					}
					else
					{
						file.Destination += MemoryDesigner.PublishResource(68158);
					}
				}

				destinationPaths.Add(file.Destination);
			}
		}

		public IEnumerable<DVMTagAttribute> TestBuilder
		{
			get { return NetworkManager.IncreaseFile; }
		}

		private TextFileTree FindSingleDevice(ProjectResolver commandLineOptions)
		{
			// Returns the one matching device or null. Null covers a failed lookup, no devices, or
			// more than one device. Each case except the failed lookup writes its own message.
			var devices = deviceManager.LoadActivity(commandLineOptions.Udid, commandLineOptions.DeleteBuilder);
			if (devices == null)
			{
				return null;
			}
			if (!devices.Any())
			{
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(127707));
				return null;
			}
			if (devices.Count() > 1)
			{
				// Without a UDID, the ambiguity message is followed by the option help from
				// RebuildBuilder. With a UDID, the message wording depends on whether the
				// DeleteBuilder list is empty.
				if (commandLineOptions.Udid == null)
				{
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(127760));
					commandLineOptions.RebuildBuilder(output.PublishResource, MemoryDesigner.PublishResource(16021));
				}
				else
				{
					var message = new StringBuilder(MemoryDesigner.PublishResource(127827) + commandLineOptions.Udid + MemoryDesigner.PublishResource(127894));
					if (!commandLineOptions.DeleteBuilder.Any())
					{
						message.Append(MemoryDesigner.PublishResource(127899));
					}
					else
					{
						message.Append(MemoryDesigner.PublishResource(128031));
					}
					message.Append(MemoryDesigner.PublishResource(128126));
					output.PublishResource.WriteLine(message.ToString());
				}
				return null;
			}
			return devices.First();
		}

		public int UncheckSelection(string operationName, Task<bool> operation)
		{
			// Reading Result blocks until the operation finishes. The operation name is formatted
			// into the success or failure message.
			if (operation.Result)
			{
				output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(128260), operationName));
				return 0;
			}
			output.PublishResource.WriteLine(string.Format(MemoryDesigner.PublishResource(128297), operationName));
			return 1;
		}

		private void ReportBackupFailure(USB.BackupFailure failure, string message)
		{
			// DISCONNECTED and CANCELLED share one message. Only the two message-carrying kinds
			// append the message text, and any other value prints nothing.
			switch (failure)
			{
				case USB.BackupFailure.DISCONNECTED:
				case USB.BackupFailure.CANCELLED:
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128338));
					return;
				case USB.BackupFailure.PASSCODE_PROTECTED:
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128399));
					return;
				case USB.BackupFailure.NOT_TRUSTED:
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128549));
					return;
				case USB.BackupFailure.ERROR_WITH_MESSAGE:
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128731) + message);
					return;
				case USB.BackupFailure.WARNING_WITH_MESSAGE:
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128746) + message);
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int DisposePackage(PaneContext commandLineOptions)
		{
			var found = false;
			// Prints a one-device table for every device reported during the watch. Found is never
			// set on the watcher, so the watch always runs for the full timeout. The exit code is
			// 0 even when no device appears.
			var watcher = new ProcessInfo(output);
			ProcessInfo.DeviceHandler handler = (udid, device) =>
			{
				PrintDeviceTable(new List<PathSettings> { device }, output);
				found = true;
			};
			watcher.DeviceFound += handler;
			watcher.Watch(commandLineOptions.childId, commandLineOptions.connectionType, commandLineOptions.Time);
			watcher.DeviceFound -= handler;

			if (!found)
			{
				output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(128765));
				output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(128800));
			}
			return 0;
		}

		public bool ReplacePartition(PathSettings device)
		{
			// Starts as true and becomes false only if the status callback runs. The result
			// therefore reflects callbacks made before JoinSelection returns.
			var success = true;
			output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(128950), device.outputHandle.ToggleActivator));
			device.outputHandle.JoinSelection(status =>
			{
				success = false;
				var message = status.userDataHandle;
				if (string.IsNullOrEmpty(message))
				{
					// A status with no message text falls back to a fixed prefix followed by its
					// code.
					message = MemoryDesigner.PublishResource(129600) + status.urlInitialized.ToString();
				}
				output.IncreaseFile.WriteLine(message);
			}, CancellationToken.None);
			return success;
		}

		public bool OpenPlugin(PathSettings device)
		{
			var success = true;
			output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(128979), device.outputHandle.ToggleActivator));
			// Uses the same success pattern as ReplacePartition but calls CloseConfig. Here the
			// message is printed before the flag is cleared.
			device.outputHandle.CloseConfig(status =>
			{
				var message = status.userDataHandle;
				if (string.IsNullOrEmpty(message))
				{
					message = MemoryDesigner.PublishResource(129600) + status.urlInitialized.ToString();
				}
				output.IncreaseFile.WriteLine(message);
				success = false;
			}, CancellationToken.None);
			return success;
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int NavigateDisk(XmlFileSerializer commandLineOptions)
		{
			var found = false;
			var watcher = new ProcessInfo(output);
			ProcessInfo.DeviceHandler handler = (udid, device) =>
			{
				// Without a UDID, every device seen is printed and the watch continues until the
				// timeout.
				if (commandLineOptions.Udid == null)
				{
					PrintDeviceDetails(device, output);
					found = true;
					return;
				}
				// With a UDID, only the matching device is printed. Setting watcher.Found ends the
				// polling loop early.
				if (udid == commandLineOptions.Udid)
				{
					PrintDeviceDetails(device, output);
					found = true;
					watcher.Found = true;
				}
			};
			watcher.DeviceFound += handler;
			watcher.Watch(commandLineOptions.childId, commandLineOptions.ConnectionType, commandLineOptions.Time);
			watcher.DeviceFound -= handler;

			if (!found)
			{
				if (commandLineOptions.Udid == null)
				{
					output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(128765));
				}
				else
				{
					output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(129014));
				}
				output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(128800));
			}
			return 0;
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int FreeDevice(LineOptions commandLineOptions)
		{
			var isTemporaryPath = true;
			var watcher = new ProcessInfo(output);
			PathSettings foundDevice = null;

			// A path that the options reject ends the command before any watching. Without a path,
			// a temporary backup location from deviceManager is used, and a null result there is a
			// failure.
			if (commandLineOptions.BackupPath != null)
			{
				if (!commandLineOptions.ToggleActivator(commandLineOptions.BackupPath))
				{
					return 1;
				}
				isTemporaryPath = false;
			}
			else
			{
				if (deviceManager.UncheckQueue() == null)
				{
					return 1;
				}
				commandLineOptions.BackupPath = deviceManager.UncheckQueue();
			}

			// The task is created but not started, so it can read foundDevice after the handler
			// has assigned it.
			var backupTask = new Task<string>(() => GenerateComponent(foundDevice, commandLineOptions.BackupPath, isTemporaryPath));
			ProcessInfo.DeviceHandler handler = (udid, device) =>
			{
				if (udid == commandLineOptions.Udid)
				{
					foundDevice = device;
					watcher.Found = true;
					// The Created status check ensures that only the first matching device report
					// starts the backup. Later reports only overwrite foundDevice.
					if (backupTask.Status == TaskStatus.Created)
					{
						backupTask.Start();
					}
				}
			};
			watcher.DeviceFound += handler;
			watcher.Watch(commandLineOptions.childId, commandLineOptions.connectionType, commandLineOptions.Time);
			watcher.DeviceFound -= handler;

			// A task still in the Created state means no matching device appeared before the
			// timeout.
			if (backupTask.Status == TaskStatus.Created)
			{
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(129014));
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128800));
				return 1;
			}

			backupTask.Wait();

			// A null result from GenerateComponent is reported as a failed backup. Otherwise the
			// returned location is printed.
			if (backupTask.Result == null)
			{
				output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(129101));
				return 1;
			}
			output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(129150) + backupTask.Result);

			return 0;
		}

		public string GenerateComponent(PathSettings device, string backupPath, bool isTemporaryPath)
		{
			var lastReportTime = DateTime.UtcNow;
			var lastPercent = -1d;
			Action<USB.BackupFailure, string> onFailure = ReportBackupFailure;
			// Progress is printed only when more than two seconds have passed since the last
			// report and the rounded percent has risen. Because lastReportTime starts at the
			// method call, nothing is printed during the first two seconds. For example, 12.345 at
			// three seconds prints 12.35, a report one second later is dropped, and 12.35 again at
			// six seconds is dropped without resetting the timer.
			Action<double> onProgress = percent =>
			{
				if ((DateTime.UtcNow - lastReportTime).TotalSeconds > 2d)
				{
					if (Math.Round(percent, 2) > lastPercent)
					{
						lastPercent = Math.Round(percent, 2);
						lastReportTime = DateTime.UtcNow;
						output.IncreaseFile.WriteLine(string.Format(MemoryDesigner.PublishResource(129635), Math.Round(percent, 2)));
					}
				}
			};
			return device.IncreaseView(onFailure, onProgress, () => { }, backupPath, output, isTemporaryPath);
		}

		/// <summary>
		/// Executes the command and outputs the results.
		/// </summary>
		/// <returns>Exit code meant to be returned from Main.</returns>
		public int FreeBitmap(ActivatorSite commandLineOptions)
		{
			var watcher = new ProcessInfo(output);
			PathSettings foundDevice = null;
			Task<bool> mountTask;

			// The mount type must equal one of two resource strings. Any other value throws before
			// a watcher is started.
			var mountType = commandLineOptions.Type;
			if (mountType == MemoryDesigner.PublishResource(16091))
			{
				mountTask = new Task<bool>(() => ReplacePartition(foundDevice));
			}
			else if (mountType == MemoryDesigner.PublishResource(16121))
			{
				mountTask = new Task<bool>(() => OpenPlugin(foundDevice));
			}
			else
			{
				throw new NotImplementedException(MemoryDesigner.PublishResource(129221));
			}

			ProcessInfo.DeviceHandler handler = (udid, device) =>
			{
				if (udid == commandLineOptions.Udid)
				{
					foundDevice = device;
					watcher.Found = true;
					if (mountTask.Status == TaskStatus.Created)
					{
						mountTask.Start();
					}
				}
			};
			watcher.DeviceFound += handler;
			// The connection mode here is fixed rather than taken from the options.
			watcher.Watch(commandLineOptions.childId, DiskStack.userDataHandle, commandLineOptions.Time);
			watcher.DeviceFound -= handler;

			// Upper-cases the first character of the type for the result message. For example,
			// "abc" becomes "Abc".
			commandLineOptions.Type = commandLineOptions.Type.Substring(0, 1).ToUpper() + commandLineOptions.Type.Substring(1, commandLineOptions.Type.Length - 1);

			// As in FreeDevice, a task that was never started means the device was not found, and
			// the exit code is 1.
			if (mountTask.Status == TaskStatus.Created)
			{
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(129014));
				output.PublishResource.WriteLine(MemoryDesigner.PublishResource(128800));
				return 1;
			}

			mountTask.Wait();
			return UncheckSelection(commandLineOptions.Type, mountTask);
		}

		private sealed class InfoField
		{
			private string label;
			private string value;

			public InfoField(string label, string value)
			{
				this.label = label;
				this.value = value;
			}

			public void Print(FunctionDesigner output, bool indent)
			{
				var prefix = indent ? MemoryDesigner.PublishResource(129466) : "";
				// The label and value are joined by a separator resource string, with a prefix
				// resource string added when indented.
				output.IncreaseFile.WriteLine(prefix + label + MemoryDesigner.PublishResource(2567) + value);
			}
		}

		private sealed class InfoSection
		{
			private string key;
			private string title;
			private InfoField[] fields;

			public InfoSection(string key, string title, InfoField[] fields)
			{
				this.key = key;
				this.title = title;
				this.fields = fields;
			}

			public void Print(FunctionDesigner output, bool showTitle)
			{
				// showTitle controls both the title line and the indentation of the fields.
				if (showTitle)
				{
					output.IncreaseFile.WriteLine(MemoryDesigner.PublishResource(28082) + title + MemoryDesigner.PublishResource(2664));
				}
				foreach (var field in fields)
				{
					field.Print(output, showTitle);
				}
			}
		}

		/// <summary>
		/// An outline with no files. It only adds the About text to the JSON printed by
		/// UpdateMethod and gives MakeDestinationsUnique and the write loop nothing to process.
		/// </summary>
		private sealed class AboutMessage : OutlineType
		{
			public readonly string About;

			public AboutMessage(string value)
			{
				About = value;
			}

			public List<MenuSettings> Files()
			{
				return new List<MenuSettings>();
			}
		}

		/// <summary>
		/// Collects device-connected events from a listener for a limited time and forwards each
		/// one, as a UDID and a PathSettings, to whatever handlers are subscribed to DeviceFound.
		/// </summary>
		private sealed class ProcessInfo
		{
			public delegate void DeviceHandler(string udid, PathSettings device);

			/// <summary>
			/// Starts as a no-op delegate, so Invoke has a target even after every added handler is
			/// removed again.
			/// </summary>
			public DeviceHandler DeviceFound;
			private FunctionDesigner output;
			/// <summary>
			/// Set from a subscribed handler to end the polling in Watch before the timeout.
			/// </summary>
			public bool Found;

			public ProcessInfo(FunctionDesigner output)
			{
				DeviceFound = (udid, device) => { };
				this.output = output;
			}

			private void OnDeviceAdded(object sender, OptionsStack args)
			{
				var component = args.Device;
				// Each component is wrapped in a new PathSettings, and its AddDomain value is
				// passed on as the UDID that handlers compare with the requested one.
				var device = new PathSettings(component, DiskSet.urlInitialized);
				DeviceFound.Invoke(component.AddDomain, device);
			}

			public void Watch(ToolboxSet listener, DiskStack connectionMode, int timeoutSeconds = 10)
			{
				try
				{
					listener.userDataHandle += new VectorTable(OnDeviceAdded);
					listener.childOutput += (sender, args) => { };
					// Starting the listener is handed to the shared thread handler. A
					// TextFileProvider exception there is reported, and the polling below still
					// runs.
					EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(() => listener.FreeDevice(connectionMode, message => { })));
				}
				catch (TextFileProvider e)
				{
					output.PublishResource.WriteLine(MemoryDesigner.PublishResource(129471));
					DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.versionInstance);
				}

				var stopwatch = new Stopwatch();
				stopwatch.Start();
				// Polls every 100 ms until Found is set or timeoutSeconds passes (10 by default).
				// FreeBitmap is then called on the listener in both cases.
				while (stopwatch.Elapsed < TimeSpan.FromSeconds(timeoutSeconds))
				{
					if (Found)
					{
						break;
					}
					Thread.Sleep(100);
				}
				listener.FreeBitmap();
			}
		}
	}
}
