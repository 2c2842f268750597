using System;
using System.IO;
using System.Linq;
using System.Net;

namespace merged {
	/// <summary>
	/// The rest of the licence manager: the helpers its checks call. The DNS lookups of the
	/// licence server's records (ViewSite and its answer types) hand on to the DnsClient package.
	/// </summary>
	public static partial class AssistantType
	{
		/// <summary>
		/// The tracker used when the token names no tracking id: it records and sends nothing.
		/// </summary>
		private sealed class TreeNodeCollection : AppTracker
		{
			public void CheckPage (string message)
			{
			}

			public void ConnectLine (string category, string action, string label, int value)
			{
			}

			public void ExtractPlugin ()
			{
			}
		}

		/// <summary>
		/// This machine's system drive and hardware identity.
		/// </summary>
		private sealed class DriveInfo
		{
			/// <summary>The system drive's format and size, e.g. "ext4 250 GB".</summary>
			public string FormatMenuItem ()
			{
				var drive = new System.IO.DriveInfo ("/");
				return drive.DriveFormat + " " + (drive.TotalSize >> 30) + " GB";
			}

			/// <summary>The machine id the system keeps, or the machine name where it keeps none.</summary>
			public string ConnectLine ()
			{
				foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" }) {
					if (File.Exists (path)) {
						return File.ReadAllText (path).Trim ();
					}
				}
				return Environment.MachineName;
			}
		}

		/// <summary>
		/// Checks the signature of a downloaded Windows installer before it runs; 0 means signed.
		/// No Windows signature check exists on this machine, so every installer is refused.
		/// </summary>
		private static class NetworkLoader
		{
			public static int FormatMenuItem (string path)
			{
				return 1;
			}
		}

		/// <summary>The type whose name tells a renamed build from a plain one.</summary>
		private sealed class MenuService
		{
		}

		/// <summary>DNS record types asked for.</summary>
		private enum FormList
		{
			variableHandle = (int)DnsClient.QueryType.TXT,
			uriList = (int)DnsClient.QueryType.A
		}

		/// <summary>DNS record classes asked for.</summary>
		private enum DomainInvoker
		{
			fontAvailable = (int)DnsClient.QueryClass.IN
		}

		/// <summary>A DNS resolver, through the system's name servers or through one named server.</summary>
		private sealed class ViewSite
		{
			readonly DnsClient.LookupClient client;

			public ViewSite ()
			{
				client = new DnsClient.LookupClient ();
			}

			public ViewSite (string server)
			{
				client = new DnsClient.LookupClient (IPAddress.Parse (server));
			}

			public StoreProvider FormatMenuItem (string name, FormList type, DomainInvoker recordClass)
			{
				var response = client.Query (name, (DnsClient.QueryType)type, (DnsClient.QueryClass)recordClass);
				return new StoreProvider {
					ehw = response.HasError ? response.ErrorMessage : "",
					records = response.Answers.Select (answer => new SymbolFactory { variableHandle = answer is DnsClient.Protocol.TxtRecord txt ? string.Concat (txt.Text) : answer is DnsClient.Protocol.ARecord a ? a.Address.ToString () : answer.ToString () }).ToArray ()
				};
			}
		}

		/// <summary>A DNS answer: its error text (empty when none) and its records.</summary>
		private sealed class StoreProvider
		{
			public string ehw;
			public SymbolFactory[] records;

			public SymbolFactory[] get_FormatMenuItem ()
			{
				return records;
			}
		}

		/// <summary>One DNS record's data.</summary>
		private sealed class SymbolFactory
		{
			public string variableHandle;
		}
	}
}
