namespace merged
{
	/// <summary>
	/// The icon of a DiskQueue message; the first value shows the default icon
	/// (ToolbarAttribute.GetIcon).
	/// </summary>
	public enum VectorContext
	{
		variableHandle,
		uriList,
		versionInstance,
		fontAvailable,
		idAvailable,
		versionSet,
		variableMap,
		syncObjectToken,
		lineID
	}
}
