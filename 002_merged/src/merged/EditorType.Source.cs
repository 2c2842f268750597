using norbera.presenter;

namespace merged
{
	/// <summary>
	/// An opened backup as a source of items (the backup entries of the sources list hand it on as
	/// their source; ProcessStream's records belong to it).
	/// </summary>
	public sealed partial class EditorType : CommandType
	{
		/// <summary>The device's display name, else its name.</summary>
		public string sourceName => lastTimer.optionsInitialized ?? lastTimer.userDataLength;

		public AspectDesigner ListTextFile => new XmlFileProvider();

		/// <summary>
		/// Whether this source reads items of the kind (ReduceEmulator).
		/// </summary>
		public bool OrderReference(DVMTagAttribute tag)
		{
			return System.Linq.Enumerable.Contains(ReduceEmulator(), tag);
		}

		public void ListEditor(DVMTagAttribute tag)
		{
		}
	}
}
