namespace merged
{
	/// <summary>
	/// Shows a message and returns the index of the button that closed it.
	/// </summary>
	public delegate int LineList(DiskQueue message);
}
