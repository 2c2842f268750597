namespace merged
{
	/// <summary>
	/// The writer of a backup source (EmulatorSet.ToggleRegistry), as the plist editor calls it:
	/// ExitDockingPane puts the file at the given local path back in the source in place of the
	/// entry at the source path, and reports whether it could, with the error text otherwise.
	/// </summary>
	public interface StubEditor
	{
		bool ExitDockingPane(string p0, string p1, out string p2);
	}
}
