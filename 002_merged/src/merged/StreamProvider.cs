using System;
using System.Collections.Generic;
using Networksniff.Export;

namespace merged
{
	/// <summary>
	/// The application's token for the licence manager (AssistantType.eig): the product's names,
	/// the setting values, the licence key list and the callbacks into the views. DeviceToken
	/// fills it at start; AssistantType reads it and reports each licence change through it.
	/// </summary>
	public sealed class StreamProvider
	{
		/// <summary>Client id that replaces the one derived from the disk, when set.</summary>
		public string variableHandle;
		public string uriList;
		public string versionInstance;
		/// <summary>The application's long name.</summary>
		public string fontAvailable;
		/// <summary>The application's version.</summary>
		public string idAvailable;
		public string versionSet;
		public string variableMap;
		public string syncObjectToken;
		/// <summary>Usage-tracking id; null leaves tracking off.</summary>
		public string lineID;

		public EditorDictionary ekk;
		public QueueSite ekl;
		/// <summary>The licence key kinds, each with its public key.</summary>
		public List<KeyValuePair<string, string>> ekm;
		public bool ekn;
		public bool ekp;
		public bool ekq;
		public bool ekr;
		/// <summary>The stored registration, or null.</summary>
		public FormSerializer eks;
		public AssemblyToken ekt;
		public AssemblyToken eku;

		/// <summary>Raised with the registered user, the licence level and whether it is paid.</summary>
		public event RegistrySite<string, int, bool> ToggleRegistry;

		public void FormatMenuItem (string user, int level, bool paid)
		{
			var handler = ToggleRegistry;
			if (handler != null) {
				handler (user, level, paid);
			}
		}

		public void FormatMenuItem ()
		{
			eku ();
		}
	}
}
