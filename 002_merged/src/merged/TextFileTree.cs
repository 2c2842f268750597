using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Claunia.PropertyList;

namespace merged
{
	/// <summary>
	/// One device backup folder as iTunes and Finder write it: Info.plist (the device), Manifest.plist
	/// (encryption and lockdown), Status.plist (state of the last run), Manifest.db (the file list) and
	/// the files themselves stored under &lt;first two hex digits&gt;/&lt;fileID&gt;.
	/// </summary>
	public sealed partial class TextFileTree
	{
		/// <summary>
		/// The files at the top of a backup folder that describe it.
		/// </summary>
		public static readonly string[] managerAvailable = { "Info.plist", "Manifest.plist", "Manifest.db", "Status.plist" };

		// The iCloud client (OutlineLoader) that the folder was found with, handed on when it is read again.
		private readonly object outputDocument;
		private string password;
		private List<(string fileID, string domain, string relativePath, int flags)> files;

		/// <summary>The backup folder.</summary>
		public readonly string previousWindow;
		/// <summary>The device's unique identifier.</summary>
		public readonly string lineSet;
		/// <summary>The device name.</summary>
		public readonly string userDataLength;
		/// <summary>The product type, e.g. iPhone10,3.</summary>
		public readonly string parentReason;
		/// <summary>The iOS version, e.g. 16.1.</summary>
		public readonly string logInstance;
		/// <summary>The iOS build.</summary>
		public readonly string dataList;
		/// <summary>The serial number.</summary>
		public readonly string queryHandle;
		/// <summary>The display name.</summary>
		public readonly string optionsInitialized;
		/// <summary>The iTunes version that wrote the backup.</summary>
		public readonly string activeLog;
		/// <summary>The IMEI and the second IMEI.</summary>
		public readonly string fontAvailable, valuesLength;
		/// <summary>The ICCID and the phone number.</summary>
		public readonly string currentId, lockMap;
		/// <summary>The date of the last backup, if recorded.</summary>
		public readonly DateTime? rootAddress;
		/// <summary>The date in Status.plist; null when the folder has no status.</summary>
		public readonly DateTime? rootKeywords;
		/// <summary>True when the last run was a full backup.</summary>
		public readonly bool lastTimer;
		/// <summary>True while the backup is still being written.</summary>
		public readonly bool activeWindow;
		/// <summary>True when the backup is encrypted.</summary>
		public readonly bool pathToken;
		/// <summary>True when the last backup run did not finish (no status, or a snapshot not finished).</summary>
		public readonly bool propStoreDisposed;

		public TextFileTree(string path, object outputDocument)
		{
			this.outputDocument = outputDocument;
			previousWindow = path;
			var info = Read(Path.Combine(path, "Info.plist"));
			var manifest = Read(Path.Combine(path, "Manifest.plist"));
			var status = File.Exists(Path.Combine(path, "Status.plist")) ? Read(Path.Combine(path, "Status.plist")) : null;
			lineSet = Text(info, "Unique Identifier") ?? Text(info, "Target Identifier");
			userDataLength = Text(info, "Device Name");
			parentReason = Text(info, "Product Type");
			logInstance = Text(info, "Product Version");
			dataList = Text(info, "Build Version");
			queryHandle = Text(info, "Serial Number");
			optionsInitialized = Text(info, "Display Name");
			activeLog = Text(info, "iTunes Version");
			fontAvailable = Text(info, "IMEI");
			valuesLength = Text(info, "IMEI 2");
			currentId = Text(info, "ICCID");
			lockMap = Text(info, "Phone Number");
			rootAddress = (info.ObjectForKey("Last Backup Date") as NSDate)?.Date;
			pathToken = (manifest.ObjectForKey("IsEncrypted") as NSNumber)?.ToBool() ?? false;
			if (status != null)
			{
				rootKeywords = (status.ObjectForKey("Date") as NSDate)?.Date;
				lastTimer = (status.ObjectForKey("IsFullBackup") as NSNumber)?.ToBool() ?? false;
				activeWindow = Text(status, "SnapshotState") is string state && state != "finished";
			}
			propStoreDisposed = status == null || activeWindow;
		}

		/// <summary>
		/// True when the folder holds a backup's Info.plist and Manifest.plist.
		/// </summary>
		public static bool DisposeMemory(string path)
		{
			return Directory.Exists(path) && File.Exists(Path.Combine(path, "Info.plist")) && File.Exists(Path.Combine(path, "Manifest.plist"));
		}

		/// <summary>
		/// The manifest hash of a file, the name the backup stores it under: the SHA-1 of
		/// "domain-path" in lower-case hex, or of the path alone when there is no domain. The iOS
		/// version does not change it for the backups read here.
		/// </summary>
		public static string JoinCommand(string domain, string path, string version)
		{
			return Convert.ToHexString(PublishResource(domain, path, version)).ToLowerInvariant();
		}

		/// <summary>
		/// The manifest hash of a file as bytes.
		/// </summary>
		public static byte[] PublishResource(string domain, string path, string version)
		{
			var text = string.IsNullOrEmpty(domain) ? path : domain + "-" + path;
			return System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Reads the backup's folder again, after a backup run has changed it.
		/// </summary>
		public static TextFileTree Sort(TextFileTree backup)
		{
			return new TextFileTree(backup.previousWindow, backup.outputDocument);
		}

		/// <summary>
		/// True once the password of an encrypted backup has been given.
		/// </summary>
		public bool syncObjectInstance => password != null;

		/// <summary>
		/// Checks a password of an encrypted backup. Unlocking the backup's keybag isn't available
		/// here, so no password is taken.
		/// </summary>
		public iTunesBackupAPI.iTunesSetPasswordState IncreaseAssistant(string password, out string message)
		{
			message = pathToken ? "This backup is encrypted; decryption is not available." : null;
			return pathToken ? iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword : iTunesBackupAPI.iTunesSetPasswordState.NoError;
		}

		/// <summary>
		/// The password that opens this encrypted backup, once given; recovering it from the
		/// backup's keybag isn't available here.
		/// </summary>
		public string NavigatePane()
		{
			if (password == null)
				throw new NotImplementedException("Recovering the backup password is not available.");
			return password;
		}

		/// <summary>
		/// Keeps the password that opens the backup.
		/// </summary>
		public void ListEditor(string password)
		{
			this.password = password;
		}

		/// <summary>
		/// Reads (again) the file list of the backup from Manifest.db.
		/// </summary>
		public void ClearOutline(CancellationToken ct)
		{
			var list = new List<(string, string, string, int)>();
			var builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = Path.Combine(previousWindow, "Manifest.db"), Mode = Microsoft.Data.Sqlite.SqliteOpenMode.ReadOnly };
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection(builder.ToString()))
			{
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "SELECT fileID, domain, relativePath, flags FROM Files";
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						ct.ThrowIfCancellationRequested();
						list.Add((reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetInt32(3)));
					}
				}
			}
			files = list;
			// The file index is built again from the list just read.
			index = null;
		}

		private string StoredPath(string fileID)
		{
			return Path.Combine(previousWindow, fileID.Substring(0, 2), fileID);
		}

		private static NSDictionary Read(string path)
		{
			try
			{
				return (NSDictionary)PropertyListParser.Parse(new System.IO.FileInfo(path));
			}
			catch (Exception ex) when (!(ex is IOException || ex is UnauthorizedAccessException))
			{
				throw new ClientAttribute(Path.GetFileName(path) + ": " + ex.Message);
			}
		}

		private static string Text(NSDictionary dictionary, string key)
		{
			return dictionary.ObjectForKey(key)?.ToString();
		}
	}
}
