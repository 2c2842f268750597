namespace merged
{
	/// <summary>
	/// The kind of copy or move that the backup editor's CloneToolbox and UpdateFunction are asked
	/// for (norbera.services.TemplateCollection); no caller names a value.
	/// </summary>
	public enum DialogType
	{
	}
}
