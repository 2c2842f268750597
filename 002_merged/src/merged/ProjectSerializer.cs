/*
 * Base for exporters that report UnregisterOutline as false and expose the protected timerDisposed
 * field, starting at 1, as SelectMemory.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public abstract class ProjectSerializer : NetworkProvider
	{
		protected int timerDisposed = 1;

		protected ProjectSerializer()
		{
		}

		public override bool UnregisterOutline
		{
			get
			{
				return false;
			}
		}

		public override int SelectMemory
		{
			get
			{
				return this.timerDisposed;
			}
		}
	}
}
