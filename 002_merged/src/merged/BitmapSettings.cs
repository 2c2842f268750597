namespace merged
{
	/// <summary>
	/// Bitmap settings delegate.
	/// </summary>
	/// <param name="param">Param.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public delegate void BitmapSettings<T> (T param);
}
