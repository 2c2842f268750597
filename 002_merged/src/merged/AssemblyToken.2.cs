namespace merged
{
	/// <summary>
	/// Work handed to another thread or run when something ends; it takes nothing and returns
	/// nothing. (AssemblyToken.cs holds another version's window delegate of the same name, left
	/// out of the build.)
	/// </summary>
	public delegate void AssemblyToken();
}
