/*
 * Controller whose View is the DiskInfo panel, which it returns from ExitRegistry; every
 * constructor calls the empty ShowOptions hook.
 */
using norbera.presenter.DataViewModels;
using System;
namespace merged
{
	public sealed class ProcessDesigner : OutlineEventArgs<DiskInfo, Call>
	{
		static ProcessDesigner ()
		{
			nextCategory = MemoryDesigner.PublishResource (146595);
		}

		public ProcessDesigner (IntPtr cookie) : base (cookie)
		{
			ShowOptions ();
		}

		[Foundation.Export ("initWithCoder:")]
		public ProcessDesigner (Foundation.NSCoder aDecoder) : base(aDecoder)
		{
			ShowOptions ();
		}
		
		public ProcessDesigner () : base (MemoryDesigner.PublishResource (146562))
		{
			ShowOptions ();
		}

		void ShowOptions ()
		{
		}

		public DiskInfo outputEnabled {
			// The cast throws InvalidCastException if View is not a DiskInfo.
			get { return (DiskInfo) View; }
		}

		protected override DiskInfo ExitRegistry ()
		{
			return outputEnabled;
		}
    }
}
