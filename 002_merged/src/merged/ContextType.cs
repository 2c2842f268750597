namespace merged
{
	/// <summary>
	/// The callback of an export step (written from its callers: PathSet builds one over
	/// ResourceStream.DisposeOutline and calls it with no sender and the step's options;
	/// DialogCollection raises it as rootWrapper).
	/// </summary>
	public delegate void ContextType (object sender, SelectionList options);
}
