// Hidden-string accessor: the program reads its strings through it by key. Its table is not in the
// repository and is not rebuilt: the key comes back as text, decoding nothing.
namespace merged
{
	static class SelectionScope
	{
		internal static string CopyAddin (int key)
		{
			return key.ToString ();
		}
	}
}
