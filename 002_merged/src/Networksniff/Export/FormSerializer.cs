namespace Networksniff.Export
{
	public sealed class FormSerializer
	{
		public string variableHandle;
		public string uriList;
		public string versionInstance;
	}
}
