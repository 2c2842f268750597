// Hidden-string accessor: this part reads its settings strings through it by key. Its table is not in the
// repository and is not rebuilt: the key comes back as text, decoding nothing.
namespace elcomtest
{
	static class LocationWindow
	{
		internal static string GetSettings (int key)
		{
			return key.ToString ();
		}
	}
}
