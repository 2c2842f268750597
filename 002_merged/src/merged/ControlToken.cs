/*
 * A ClientLayout component marked with ComponentStream whose DisableComponent is a resource string
 * and whose UnregisterPane holds one tag built from SqliteDatabaseVM.
 */
using CoreGraphics;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;

namespace merged
{
	[ComponentStream(1, true, false, 0)]
	internal sealed class ControlToken : ClientLayout
	{
		public ControlToken()
		{
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(73703);
			}
		}

		protected override DVMTagAttribute[] UnregisterPane
		{
			get
			{
				return new DVMTagAttribute[]
				{
					ActionLoader.JoinCommand(typeof(SqliteDatabaseVM))
				};
			}
		}
	}
}
