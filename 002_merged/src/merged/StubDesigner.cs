using System;
using System.Globalization;
using System.Net;

namespace merged
{
	static class StubDesigner
	{
		/// <summary>
		/// Accepts three date layouts and rejects any zone other than GMT or +0:00. The third
		/// layout assumes GMT without checking.
		/// </summary>
		private static DateTime ResolveTextFile(string a)
		{
			// Skips the comma and the space after it, e.g. "Sun, 06 ..." starts at index 5.
			var inputs = a.IndexOf(',') + 2;
			var AddChar = a.LastIndexOf(' ');

			string format;
			string endPath;
			string windowStop;

			if (a.Contains("HH"))
			{
				format = a.Substring(inputs, AddChar - inputs);
				endPath = a.Substring(AddChar + 1).Trim();
				windowStop = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'";
			}
			else if (a.Contains("h"))
			{
				format = a.Substring(inputs, AddChar - inputs);
				endPath = a.Substring(AddChar + 1).Trim();
				windowStop = "ddd, dd MMM yyyy hh':'mm':'ss tt 'GMT'";
			}
			else
			{
				// Collapses the double space that pads single-digit days, since the format uses d.
				format = a.Substring(a.IndexOf(' ') + 1).Replace("  ", " ");
				endPath = "GMT";
				windowStop = "ddd MMM d HH':'mm':'ss yyyy";
			}

			if (endPath != "GMT" && endPath != "+0:00")
				throw new System.ArgumentException("Not in GMT");

			return DateTime.ParseExact(format, windowStop, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Headers with dedicated request properties are set through those properties. The other
		/// headers go through the collection under a lowercased name.
		/// </summary>
		public static void ResolveTextFile(this HttpWebRequest a, string b, string d)
		{
			var isCoordinate = b.ToLower();

			switch (isCoordinate)
			{
				case "accept":
					a.Accept = d;
					break;
				case "connection":
				case string name when name == MenuScope.ResolveTextFile(336674) || name == MenuScope.ResolveTextFile(336695):
					switch (d)
					{
						// Case-sensitive: "keep-alive" throws.
						case "Keep-Alive":
							a.KeepAlive = true;
							break;
						case "close":
							a.KeepAlive = false;
							break;
						default:
							throw new System.ArgumentException("Keep-Alive or close" + d);
					}

					break;
				case "content-length":
					// Parsed as int, so bodies of 2 GB or more throw OverflowException.
					a.ContentLength = int.Parse(d);
					break;
				case "content-type":
					a.ContentType = d;
					break;
				case "date":
					a.Date = ResolveTextFile(d);
					break;
				case "expect":
					a.Expect = d;
					break;
				case "host":
					a.Host = d;
					break;
				case "if-modified-since":
					a.IfModifiedSince = ResolveTextFile(d);
					break;
				case "referer":
					a.Referer = d;
					break;
				case "transfer-encoding":
					// Only the exact value "Chunked" turns chunking on; any other value turns it
					// off.
					a.SendChunked = (d == "Chunked");
					break;
				case "user-agent":
					a.UserAgent = d;
					break;
				default:
					a.Headers[b.ToLower()] = d;
					break;
			}
		}
	}
}
