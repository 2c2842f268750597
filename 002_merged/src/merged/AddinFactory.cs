using System;
using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// The files of an opened backup: a file is found by its path, or by its domain and path,
	/// and back_resolve, when set, is asked first for a replacement stream.
	/// </summary>
	public interface AddinFactory
	{
		Func<string, object> back_resolve { get; set; }

		byte[] GenerateDockingPane(string domain, string path);

		FunctionStream BuildControl(string path);

		FunctionStream BuildControl(string domain, string path);

		IEnumerable<FunctionStream> ExtractDeployment();
	}
}
