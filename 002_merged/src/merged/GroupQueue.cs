namespace merged
{
	/// <summary>
	/// The options of the command that lists a backup's files, as MethodEditor.LoadActivity reads
	/// them: the backup selection and filters of DiskService, and the long listing switch.
	/// </summary>
	internal interface GroupQueue : DiskService
	{
		bool LongListingFormat { get; }
	}
}
