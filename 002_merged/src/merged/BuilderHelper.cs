/*
 * Extends ConfigLoader with two flags: IsDefault is set only when the constructor gets no title,
 * and IsAll starts from the optional argument and can be changed later.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class BuilderHelper : ConfigLoader
	{
		bool isDefault;
		bool isAll;
		public BuilderHelper(int index, string title, bool all = false) : base (index, title)
		{
			// A null or empty title is swapped for a registry lookup; any other title leaves
			// IsDefault false.
			if (string.IsNullOrEmpty(title)) {
				Title = PartitionFactory.ToggleRegistry(74125);
				IsDefault = true;
			}
			IsAll = all;
		}

		public bool IsDefault {
			get {
				return isDefault;
			}
			private set {
				isDefault = value;
			}
		}

		public bool IsAll {
			get{ return isAll;}
			set{ isAll = value;}
		}
	}
}
