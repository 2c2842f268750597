/*
 * A ClientLayout component whose DisableComponent is a resource string and whose UnregisterPane
 * holds one tag built from PlistVM.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;

namespace merged
{
	[ComponentStream(1, true, false, 0)]
	internal sealed class DeviceQueue : ClientLayout
	{
		public DeviceQueue()
		{
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(73690);
			}
		}

		protected override DVMTagAttribute[] UnregisterPane
		{
			get
			{
				return new DVMTagAttribute[]
				{
					ActionLoader.JoinCommand(typeof(PlistVM))
				};
			}
		}
	}
}
