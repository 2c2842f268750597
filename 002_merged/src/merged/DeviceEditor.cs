namespace merged
{
	/// <summary>
	/// A notice with no arguments: the upload screen's Rebuild and Completed events
	/// (EmulatorContext) and the view set's managerAvailable event (norbera.services.PluginOptions).
	/// </summary>
	public delegate void DeviceEditor();
}
