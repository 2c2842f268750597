using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using HappyFridayClient;
using Newtonsoft.Json.Linq;

namespace merged
{
	/// <summary>
	/// The rest of the store: the typed entries of StoreStack, as AssemblyConverter and
	/// PageDictionary call them, and the account secrets (secure texts under their account name).
	/// Written from its callers.
	/// </summary>
	public sealed partial class StreamToken
	{
		const string accountGroup = "accounts";

		bool Put (string key, JToken value, bool secure, string group)
		{
			lock (gate) {
				JObject all = Load ();
				all [Name (key, secure, group)] = value;
				System.IO.Directory.CreateDirectory (System.IO.Path.GetDirectoryName (path));
				System.IO.File.WriteAllText (path, all.ToString ());
				return true;
			}
		}

		JToken Get (string key, bool secure, string group)
		{
			lock (gate) {
				JToken value = Load () [Name (key, secure, group)];
				return value == null || value.Type == JTokenType.Null ? null : value;
			}
		}

		public string AddDomain (string key, bool secure = false, string group = null) => ReduceGroup (key, secure, group);

		public bool UncheckEditor (string key, string value, bool secure = false, string group = null) => Put (key, value, secure, group);

		public bool LoadActivity (string key, string group = null) => BuildControl (key, group);

		public byte[] CloneToolbox (string key, bool secure = false, string group = null)
		{
			string text = (string)Get (key, secure, group);
			return text == null ? null : Convert.FromBase64String (text);
		}

		public bool UpdateFunction (string key, byte[] data, bool secure = false, string group = null) => Put (key, data == null ? null : Convert.ToBase64String (data), secure, group);

		public bool UncheckQueue (string key, float value, bool secure = false, string group = null) => Put (key, value, secure, group);

		public float? UpdateMethod (string key, bool secure = false, string group = null) => (float?)Get (key, secure, group);

		public List<string> NavigateDisk (string key, bool secure = false, string group = null) => (Get (key, secure, group) as JArray)?.Select (item => (string)item).ToList ();

		public bool FreeDevice (string key, List<string> values, bool secure = false, string group = null) => Put (key, values == null ? null : new JArray (values), secure, group);

		public bool? AttachClient (string key, bool secure = false, string group = null) => (bool?)Get (key, secure, group);

		public bool FreeBitmap (string key, bool value, bool secure = false, string group = null) => Put (key, value, secure, group);

		public bool TestBuilder (string key, ActivitySettings value, bool secure = false, string group = null) => JoinMemory (key, value, secure, group);

		public ActivitySettings DisposePackage (string key, bool secure = false, string group = null) => CloseProcess (key, secure, group);

		/// <summary>
		/// Keeps the account's secret; the account then appears in DeleteBitmap.
		/// </summary>
		public MenuItemHelper PublishResource (string account, SecureString secret)
		{
			string text = secret == null ? null : new System.Net.NetworkCredential ("", secret).Password;
			return new MenuItemHelper { urlInitialized = Put (account, text, true, accountGroup) };
		}

		public SecureString DisposeOutline (string account)
		{
			string text = (string)Get (account, true, accountGroup);
			return text == null ? null : new System.Net.NetworkCredential ("", text).SecurePassword;
		}

		/// <summary>
		/// Forgets a known account's secret (the caller checks it is known), as QuoteBookmark does.
		/// </summary>
		public MenuItemHelper JoinCommand (string account) => QuoteBookmark (account);

		/// <summary>
		/// Forgets the account's secret; fails when none was kept.
		/// </summary>
		public MenuItemHelper QuoteBookmark (string account) => new MenuItemHelper { urlInitialized = BuildControl (account, accountGroup) };

		/// <summary>
		/// The accounts with a kept secret.
		/// </summary>
		public string[] DeleteBitmap ()
		{
			string prefix = Name ("", true, accountGroup);
			lock (gate)
				return Load ().Properties ().Where (p => p.Name.StartsWith (prefix, StringComparison.Ordinal) && p.Value.Type != JTokenType.Null).Select (p => p.Name.Substring (prefix.Length)).ToArray ();
		}
	}
}
