namespace elcomtest
{
	/// <summary>
	/// Where the formatted lines go: LocationNetwork sends each as a datagram, LocationOutput drops it.
	/// </summary>
	public interface LocationInterface
	{
		void Send (string line);
	}
}
