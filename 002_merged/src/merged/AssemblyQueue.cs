namespace merged
{
	/// <summary>
	/// Asks the user for a folder, starting from current, under the prompt title; false when the
	/// user cancels. The path-rename presenter (BuilderManager) is handed the UI host's folder picker
	/// (BuilderDesigner.DisposeOutline) as one.
	/// </summary>
	public delegate bool AssemblyQueue(out string path, string current, string title);
}
