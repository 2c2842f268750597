namespace merged
{
	/// <summary>
	/// A parameterless callback: click handlers, timers and work handed to the main thread.
	/// </summary>
	public delegate void ContextEventArgs();
}
