using System;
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
	/// The rest of the store under the names of norbera.services.StoreStack, which AssemblyConverter
	/// and PageDictionary call: texts, data, numbers, lists, flags and records in the same file, and
	/// the secure items (a name and its SecureString). Written from its callers.
	/// </summary>
	public sealed partial class StreamToken
	{
		public string AddDomain (string key, bool secure = false, string group = null) => ReduceGroup (key, secure, group);
		public bool UncheckEditor (string key, string value, bool secure = false, string group = null) => Put (Name (key, secure, group), value);
		public bool LoadActivity (string key, string group = null) => BuildControl (key, group);
		public byte[] CloneToolbox (string key, bool secure = false, string group = null) => Get<byte[]> (Name (key, secure, group));
		public bool UpdateFunction (string key, byte[] value, bool secure = false, string group = null) => Put (Name (key, secure, group), value);
		public bool UncheckQueue (string key, float value, bool secure = false, string group = null) => Put (Name (key, secure, group), value);
		public float? UpdateMethod (string key, bool secure = false, string group = null) => Get<float?> (Name (key, secure, group));
		public List<string> NavigateDisk (string key, bool secure = false, string group = null) => Get<List<string>> (Name (key, secure, group));
		public bool FreeDevice (string key, List<string> value, bool secure = false, string group = null) => Put (Name (key, secure, group), value);
		public bool? AttachClient (string key, bool secure = false, string group = null) => Get<bool?> (Name (key, secure, group));
		public bool FreeBitmap (string key, bool value, bool secure = false, string group = null) => Put (Name (key, secure, group), value);
		public bool TestBuilder (string key, ActivitySettings value, bool secure = false, string group = null) => JoinMemory (key, value, secure, group);
		public ActivitySettings DisposePackage (string key, bool secure = false, string group = null) => CloseProcess (key, secure, group);

		/// <summary>
		/// Stores the secure item under its name, replacing what was there.
		/// </summary>
		public MenuItemHelper PublishResource (string name, SecureString value)
		{
			string text = null;
			if (value != null) {
				IntPtr bstr = Marshal.SecureStringToBSTR (value);
				try { text = Marshal.PtrToStringBSTR (bstr); } finally { Marshal.ZeroFreeBSTR (bstr); }
			}
			return new MenuItemHelper { urlInitialized = Put (Item (name), text) };
		}

		/// <summary>
		/// Removes the secure item; the flag tells whether it was there.
		/// </summary>
		public MenuItemHelper QuoteBookmark (string name)
		{
			lock (gate) {
				JObject all = Load ();
				bool removed = all.Remove (Item (name));
				if (removed)
					File.WriteAllText (path, all.ToString ());
				return new MenuItemHelper { urlInitialized = removed };
			}
		}

		/// <summary>
		/// Hands back the secure item's text; the flag is false when there is none.
		/// </summary>
		public MenuItemHelper JoinCommand (string name)
		{
			string text = Get<string> (Item (name));
			return new MenuItemHelper { urlInitialized = text != null, userDataHandle = text };
		}

		public SecureString DisposeOutline (string name)
		{
			string text = Get<string> (Item (name));
			if (text == null)
				return null;
			var secure = new SecureString ();
			foreach (char c in text)
				secure.AppendChar (c);
			secure.MakeReadOnly ();
			return secure;
		}

		/// <summary>
		/// The names of the secure items.
		/// </summary>
		public string[] DeleteBitmap ()
		{
			lock (gate) {
				return Load ().Properties ().Where (p => p.Name.StartsWith ("item/", StringComparison.Ordinal)).Select (p => p.Name.Substring (5)).ToArray ();
			}
		}

		static string Item (string name)
		{
			return "item/" + name;
		}

		T Get<T> (string name)
		{
			lock (gate) {
				JToken value = Load () [name];
				return value == null || value.Type == JTokenType.Null ? default (T) : value.ToObject<T> ();
			}
		}

		bool Put (string name, object value)
		{
			lock (gate) {
				JObject all = Load ();
				all [name] = value == null ? JValue.CreateNull () : JToken.FromObject (value);
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.WriteAllText (path, all.ToString ());
				return true;
			}
		}
	}
}
