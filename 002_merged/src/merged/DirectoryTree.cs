using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace merged
{
	/// <summary>
	/// What the script host (PackageSet.AddDomain) offers the backup scripts: picture blocks,
	/// JSON, databases, dates and temporary files. Written from WindowFactory, which implements it.
	/// </summary>
	public interface DirectoryTree
	{
		Task<Stream> QuoteBookmark(Task<Stream> streamTask, int timeout);
		void DeleteBitmap(string path);
		bool UncheckQueue(string jsonText, out dynamic json);
		bool LoadActivity(string jsonText, out dynamic json);
		dynamic NavigateDisk(dynamic obj);
		IDbConnection UpdateMethod(string path);
		DateTime? DisposePackage(dynamic hash, bool ignorePlatform);
		IEnumerable<object[]> TestBuilder(IDbConnection conn, string query);
		string AddDomain(string str);
		IDisposable UncheckEditor(out string path);
	}
}
