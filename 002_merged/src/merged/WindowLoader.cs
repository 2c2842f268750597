/*
 * Selection delegate for DeploymentSite rows. A row's selection lives in Source.IsSelected, and
 * each selected row maps to its Source.Source call array, so urlInitialized carries one Call array
 * per selected site.
 */
using Call = norbera.presenter.DataViewModels.Call;
using System.Collections.Generic;
using AppKit;
using System.Linq;

namespace merged
{
	public sealed class WindowLoader : PartitionEventArgs<DeploymentSite, Call []>
	{
		public WindowLoader () : base (MemoryDesigner.PublishResource (146622))
		{
		}

		protected override bool DeleteBitmap (Builder<DeploymentSite> a)
		{
			return a.Source.IsSelected;
		}

		protected override void AddDomain (Builder<DeploymentSite> a, bool b)
		{
			a.Source.IsSelected = b;
		}

		protected override IList<Call []> UncheckEditor (IList<Builder<DeploymentSite>> a)
		{
			return a.Select (x => x.Source.Source).ToList ();
		}
	}
}
