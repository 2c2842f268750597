namespace merged
{
	/// <summary>
	/// Stand-in for the rest of ServerToken, written from its caller AssistantManager: made with its
	/// nib, it lists the trusted devices and waits for the choice.
	/// </summary>
	public sealed partial class ServerToken
	{
		public ServerToken () : base ("iCloudMFACode")
		{
		}

		/// <summary>
		/// Gives the chosen device, or null when the choice was cancelled.
		/// </summary>
		public string ProcessOutline (string[] devices)
		{
			parentAddress = false;
			SelectedDevice = null;
			InvokeOnMainThread (new DeviceListUpdate { owner = this, devices = devices }.ApplyDevices);
			AllocatePackage ();
			return parentAddress ? null : SelectedDevice;
		}
	}
}
