using System;
using System.Collections.Generic;
using HappyFridayClient;

namespace merged
{
	/// <summary>
	/// The licence data that the licence server hands back for a user (AssistantType.connection):
	/// for each licence key the machine it was issued to and its owner, the number of keys and
	/// the date the licence runs out. It is kept in the preferences as one ActivitySettings record.
	/// </summary>
	public sealed class ConnectionHelper
	{
		public string variableHandle;
		public List<string> elf = new List<string> ();
		public List<string> uriList = new List<string> ();
		public List<string> versionInstance = new List<string> ();
		public int elh;
		public DateTime elg;

		public ConnectionHelper ()
		{
		}

		/// <summary>One key of this machine for the user.</summary>
		public ConnectionHelper (string user, string key)
		{
			variableHandle = user;
			elf.Add (AssistantType.IncreaseServer ());
			uriList.Add (key);
			versionInstance.Add (user);
		}

		public ConnectionHelper (ActivitySettings stored)
		{
			variableHandle = stored.S1;
			elf = stored.L1 ?? new List<string> ();
			uriList = stored.L2 ?? new List<string> ();
			versionInstance = stored.L3;
			elh = stored.I1;
			elg = stored.D1;
		}

		public ActivitySettings flt ()
		{
			return new ActivitySettings { S1 = variableHandle, L1 = elf, L2 = uriList, L3 = versionInstance, I1 = elh, D1 = elg };
		}
	}
}
