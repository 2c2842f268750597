namespace elcomtest
{
	/// <summary>
	/// Holds switches as a plain array; it may be null until set.
	/// </summary>
	public sealed class LocationSwitches
	{
		public string[] arg;

		public LocationSwitches ()
		{
		}
	}
}
