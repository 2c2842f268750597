namespace merged
{
	/// <summary>
	/// Moved here from merged/merged.5.cs, unchanged, so that merged/ActivatorDictionary.2.cs,
	/// which sizes its rows through it, builds while the rest of that file cannot yet.
	/// </summary>
	public interface ContextScope<T, T1>
	{
		void CopyAddin(T p0, T1 p1);
		System.nfloat GenerateTemplate(T p0, System.nfloat p1);
		bool OrderImage { get; }
		System.nfloat DisconnectTreeNode { get; }
		AppKit.NSView DisconnectComponent(AppKit.NSTableView p0, AppKit.NSTableColumn p1, Foundation.NSObject p2);
	}
}
