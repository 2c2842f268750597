using System;
using System.IO;
using HappyFridayClient;
using Newtonsoft.Json.Linq;

namespace merged
{
	/// <summary>
	/// The preference store of one application (DeviceInvoker): a JSON file in the user's
	/// application-data folder, in a folder named for the application. Secure entries are kept in
	/// it apart from plain ones under their own names, as there is no keychain here. Written from
	/// its callers.
	/// </summary>
	public sealed partial class StreamToken : DeviceInvoker
	{
		readonly string path;
		readonly object gate = new object ();

		public StreamToken (string applicationName)
		{
			path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), applicationName, "Preferences.json");
		}

		public bool JoinMemory (string key, ActivitySettings value, bool secure = false, string group = null)
		{
			lock (gate) {
				JObject all = Load ();
				all [Name (key, secure, group)] = value == null ? JValue.CreateNull () : JObject.FromObject (value);
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.WriteAllText (path, all.ToString ());
				return true;
			}
		}

		public ActivitySettings CloseProcess (string key, bool secure = false, string group = null)
		{
			lock (gate) {
				var record = Load () [Name (key, secure, group)] as JObject;
				return record == null ? null : record.ToObject<ActivitySettings> ();
			}
		}

		public bool BuildControl (string key, string group = null)
		{
			lock (gate) {
				JObject all = Load ();
				bool plain = all.Remove (Name (key, false, group));
				bool secure = all.Remove (Name (key, true, group));
				if (plain || secure)
					File.WriteAllText (path, all.ToString ());
				return plain || secure;
			}
		}

		public string ReduceGroup (string key, bool secure = false, string group = null)
		{
			lock (gate) {
				var text = Load () [Name (key, secure, group)] as JValue;
				return text == null ? null : text.Value as string;
			}
		}

		static string Name (string key, bool secure, string group)
		{
			return (secure ? "secure/" : "plain/") + (group ?? "") + "/" + key;
		}

		JObject Load ()
		{
			return File.Exists (path) ? JObject.Parse (File.ReadAllText (path)) : new JObject ();
		}
	}
}
