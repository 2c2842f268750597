namespace merged
{
	/// <summary>
	/// The kind of device a backup came from (written from its callers: BackupVM.deviceType, and
	/// the device images keyed by it); activeQuery is the kind not yet known.
	/// </summary>
	public enum FunctionHelper : int
	{
		activeQuery = 0,
	}
}
