using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace elcomtest
{
	/// <summary>
	/// Sends each line as one UDP datagram to a fixed port on the address read from settings.
	/// </summary>
	internal sealed class LocationNetwork : LocationInterface, IDisposable
	{
		readonly Socket sock;

		static int nPort = 7979;

		public LocationNetwork ()
		{
			sock = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPEndPoint sendTo = new IPEndPoint(IPAddress.Parse(LocationWindow.GetSettings (3010)), nPort);
			// Connecting the datagram socket fixes the destination, so Send needs no address.
			sock.Connect (sendTo);
		}

		public void Dispose ()
		{
			sock.Close ();
		}

		public void Send (string line)
		{
			// One call sends one datagram; the byte count is not checked.
			int count = sock.Send (Encoding.UTF8.GetBytes (line));
		}

	}
}
