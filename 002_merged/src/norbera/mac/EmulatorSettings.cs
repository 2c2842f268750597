using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[SymbolContext(1, false, false, 1)]
	sealed class EmulatorSettings<A> : MethodService where A : DataViewModel, ComponentTree
	{
		private readonly string fName;

		public EmulatorSettings()
		{
			var a = AspectSite.ResolveTextFile(typeof(A));
			// Only the Sms type uses the bare name; other types get a suffix added.
			fName = a == AspectSite.ResolveTextFile(typeof(Sms)) ? a.Named : a.Named + MenuScope.ResolveTextFile(45791);
		}

		public override string FormatView
		{
			get { return fName; }
		}

		public override string CheckOutline
		{
			get { return ResolveTextFile; }
		}

		public override string ResolveTextFile
		{
			get { return MenuScope.ResolveTextFile(45911); }
		}

		protected override DataVM[] SaveDisk { get { return new[] { AspectSite.ResolveTextFile(typeof(A)) }; } }

		public override void ExtractDirectory(DataViewModel[] fileVMs)
		{
			var models = norbera.presenter.AssemblyConverter.AttachFile<ComponentTree, DataViewModel>(fileVMs, vm => vm as ComponentTree);
			if (!Directory.Exists(CloneResource))
			{
				var dir = Directory.CreateDirectory(CloneResource);
			}

			// The printer takes its resources and fonts from the shared DialogEventArgs instance.
			var printer = new IconStack(DialogEventArgs.ResolveTextFile.resources.SearchActivator, DialogEventArgs.ResolveTextFile.resources.RegisterEmulator, DialogEventArgs.ResolveTextFile.systemFonts);
			printer.ResolveTextFile(models, CloneResource, e => { });
		}
	}
}
