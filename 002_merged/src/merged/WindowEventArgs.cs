namespace merged {
	/// <summary>
	/// Has no fields, so every instance is interchangeable.
	/// </summary>
	public sealed class WindowEventArgs {
		public WindowEventArgs () {}
	}
}
