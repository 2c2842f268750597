namespace merged
{
	/// <summary>
	/// The application's bundled images and names, as the platform hands them out.
	/// </summary>
	public interface ConditionCollection
	{
		byte[] ToggleRegistry { get; }

		string BuildDisk { get; }

		byte[] ShowConfig { get; }
	}
}
