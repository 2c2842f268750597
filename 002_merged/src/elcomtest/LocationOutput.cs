using Foundation;

namespace elcomtest
{
	/// <summary>
	/// A sender that drops every line, for use when nothing should go out.
	/// </summary>
	public sealed class LocationOutput : LocationInterface
	{
		public LocationOutput() {
		}


		public void Send (string line)
		{
		}
	}
}
