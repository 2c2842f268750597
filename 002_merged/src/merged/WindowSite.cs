// Hidden-string accessor: the program reads its strings through it by key. Its table is not in the
// repository and is not rebuilt: the key comes back as text, decoding nothing.
namespace merged
{
	static class WindowSite
	{
		internal static string FormatMenuItem (int key)
		{
			return key.ToString ();
		}
	}
}
