using System;
using System.Collections.Generic;
using System.IO;
using HappyFridayClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace merged
{
	/// <summary>
	/// The program's preferences store (EditorOptions.Preferences), in the member order of the other
	/// version's norbera.services.StoreStack: text values (ReduceGroup = AddDomain), records
	/// (JoinMemory = TestBuilder, CloseProcess = DisposePackage) and removal (BuildControl = LoadActivity).
	/// The last two arguments name whether the value is kept for the machine and under which section.
	/// </summary>
	public interface DeviceInvoker
	{
		string ReduceGroup (string key, bool global = false, string section = null);
		bool BuildControl (string key, string section = null);
		bool JoinMemory (string key, ActivitySettings value, bool global = false, string section = null);
		ActivitySettings CloseProcess (string key, bool global = false, string section = null);
	}

	/// <summary>
	/// The preferences of one application (by its long name), kept as a JSON file in the user's
	/// application-data folder; values saved for the machine go to the common application-data folder.
	/// </summary>
	public sealed class PreferencesStore : DeviceInvoker
	{
		private readonly string appName;

		public PreferencesStore (string appName)
		{
			this.appName = appName;
		}

		private string FilePath (bool global)
		{
			var root = Environment.GetFolderPath (global ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
			return Path.Combine (root, appName, "preferences.json");
		}

		private JObject Load (bool global)
		{
			var path = FilePath (global);
			return File.Exists (path) ? JObject.Parse (File.ReadAllText (path)) : new JObject ();
		}

		private void Save (bool global, JObject values)
		{
			var path = FilePath (global);
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllText (path, values.ToString (Formatting.Indented));
		}

		private static string Name (string key, string section)
		{
			return section == null ? key : section + "/" + key;
		}

		public string ReduceGroup (string key, bool global = false, string section = null)
		{
			return (string)Load (global) [Name (key, section)];
		}

		public bool BuildControl (string key, string section = null)
		{
			bool removed = false;
			foreach (var global in new[] { false, true }) {
				var values = Load (global);
				if (values.Remove (Name (key, section))) {
					Save (global, values);
					removed = true;
				}
			}
			return removed;
		}

		public bool JoinMemory (string key, ActivitySettings value, bool global = false, string section = null)
		{
			try {
				var values = Load (global);
				values [Name (key, section)] = JObject.FromObject (value);
				Save (global, values);
				return true;
			} catch (IOException) {
				return false;
			} catch (UnauthorizedAccessException) {
				return false;
			}
		}

		public ActivitySettings CloseProcess (string key, bool global = false, string section = null)
		{
			var value = Load (global) [Name (key, section)] as JObject;
			return value == null ? null : value.ToObject<ActivitySettings> ();
		}
	}
}
