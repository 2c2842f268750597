/*
 * A FileDictionary export that supplies its title from PartitionFactory and declares RecordingVM
 * as its only item type, leaving the rest to the base class.
 */
using merged;

namespace norbera.presenter.ViewModels
{
	using norbera.presenter.DataViewModels;

	[ViewResolver(1, true, false, 0)]
	internal sealed class TemplateFactory : FileDictionary
	{
		public override string BatchBuildPackage {
			get {
				return PartitionFactory.ToggleRegistry(81414);
			}
		}

		protected override DVMTagAttribute[] AttachStore {
			get {
				return new[] {
					merged.ActionLoader.JoinCommand(typeof(RecordingVM))
				};
			}
		}
	}

}
