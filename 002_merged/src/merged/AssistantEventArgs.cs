namespace merged
{
	/// <summary>
	/// The options of the export command as MethodEditor.UpdateMethod and
	/// TemplateResolver.DeleteBitmap read them: the kind of items (Tag), the destination folder,
	/// whether files there may be overwritten, and the backup selection and filters of DiskService.
	/// </summary>
	internal interface AssistantEventArgs : DiskService
	{
		norbera.presenter.DVMTagAttribute Tag { get; }

		string BuildActivator { get; }

		bool Force { get; }
	}
}
