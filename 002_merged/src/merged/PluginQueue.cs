namespace merged
{
	/// <summary>
	/// A piece of work handed to a button, a timer or the main thread, run with no arguments.
	/// </summary>
	public delegate void PluginQueue ();
}
