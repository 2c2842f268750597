namespace merged
{
	/// <summary>
	/// A parameterless callback (shutting down, work handed to the thread handler); the generic
	/// LineLayout of LineLayout.cs is another class.
	/// </summary>
	public delegate void LineLayout();
}
