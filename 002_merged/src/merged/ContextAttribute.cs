namespace merged
{
	/// <summary>
	/// A parameterless callback: a clear or reload request, and the events raised when a view's
	/// content changes.
	/// </summary>
	public delegate void ContextAttribute();
}
