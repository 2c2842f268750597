using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using HappyFridayClient;
using Newtonsoft.Json.Linq;

namespace merged
{
	/// <summary>
	/// The typed members of the store (StoreStack, the norbera version's name), kept in the same
	/// JSON file. Written from its callers (AssemblyConverter, PageDictionary).
	/// </summary>
	public sealed partial class StreamToken
	{
		JToken Read (string key, bool secure, string group)
		{
			lock (gate)
				return Load () [Name (key, secure, group)];
		}

		bool Write (string key, JToken value, bool secure, string group)
		{
			lock (gate) {
				JObject all = Load ();
				all [Name (key, secure, group)] = value ?? JValue.CreateNull ();
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.WriteAllText (path, all.ToString ());
				return true;
			}
		}

		public string AddDomain (string key, bool secure = false, string group = null) => ReduceGroup (key, secure, group);

		public bool UncheckEditor (string key, string value, bool secure = false, string group = null) => Write (key, value, secure, group);

		public bool LoadActivity (string key, string group = null) => BuildControl (key, group);

		public byte[] CloneToolbox (string key, bool secure = false, string group = null)
		{
			var text = Read (key, secure, group) as JValue;
			return text == null || text.Value == null ? null : System.Convert.FromBase64String ((string) text.Value);
		}

		public bool UpdateFunction (string key, byte[] value, bool secure = false, string group = null) => Write (key, value == null ? null : System.Convert.ToBase64String (value), secure, group);

		public bool UncheckQueue (string key, float value, bool secure = false, string group = null) => Write (key, value, secure, group);

		public float? UpdateMethod (string key, bool secure = false, string group = null) => Read (key, secure, group)?.ToObject<float?> ();

		public List<string> NavigateDisk (string key, bool secure = false, string group = null) => (Read (key, secure, group) as JArray)?.ToObject<List<string>> ();

		public bool FreeDevice (string key, List<string> value, bool secure = false, string group = null) => Write (key, value == null ? null : new JArray (value), secure, group);

		public bool? AttachClient (string key, bool secure = false, string group = null) => Read (key, secure, group)?.ToObject<bool?> ();

		public bool FreeBitmap (string key, bool value, bool secure = false, string group = null) => Write (key, value, secure, group);

		public bool TestBuilder (string key, ActivitySettings value, bool secure = false, string group = null) => JoinMemory (key, value, secure, group);

		public ActivitySettings DisposePackage (string key, bool secure = false, string group = null) => CloseProcess (key, secure, group);

		/// <summary>
		/// Keeps the secret under the key among the secure entries.
		/// </summary>
		public MenuItemHelper PublishResource (string key, SecureString value)
		{
			string text = null;
			if (value != null) {
				System.IntPtr p = Marshal.SecureStringToGlobalAllocUnicode (value);
				try { text = Marshal.PtrToStringUni (p); } finally { Marshal.ZeroFreeGlobalAllocUnicode (p); }
			}
			return new MenuItemHelper { urlInitialized = Write (key, text, true, null) };
		}

		/// <summary>
		/// The secret kept under the key, or null.
		/// </summary>
		public SecureString DisposeOutline (string key)
		{
			string text = ReduceGroup (key, true, null);
			if (text == null)
				return null;
			var secret = new SecureString ();
			foreach (char c in text)
				secret.AppendChar (c);
			secret.MakeReadOnly ();
			return secret;
		}

		/// <summary>
		/// Reads the secret kept under the key: whether there is one, and its text.
		/// </summary>
		public MenuItemHelper JoinCommand (string key)
		{
			string text = ReduceGroup (key, true, null);
			return new MenuItemHelper { urlInitialized = text != null, userDataHandle = text };
		}

		/// <summary>
		/// Reads the plain text kept under the key: whether there is one, and its text.
		/// </summary>
		public MenuItemHelper QuoteBookmark (string key)
		{
			string text = ReduceGroup (key, false, null);
			return new MenuItemHelper { urlInitialized = text != null, userDataHandle = text };
		}

		/// <summary>
		/// The keys of the secure entries kept without a group.
		/// </summary>
		public string[] DeleteBitmap ()
		{
			lock (gate)
				return Load ().Properties ().Select (p => p.Name).Where (n => n.StartsWith ("secure//")).Select (n => n.Substring ("secure//".Length)).ToArray ();
		}
	}
}
