namespace norbera.services {
	/// <summary>
	/// Every handler has to assign shouldSelect before returning, as C# requires for out
	/// parameters.
	/// </summary>
	public delegate void RegistryFactory(merged.BitmapConverter willSelect, out bool shouldSelect);
}
