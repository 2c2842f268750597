/*
 * Passes the selected models of type A, together with the JoinRegistry directory, to an IconStack
 * built from shared resources and system fonts. The component name depends on A.
 */
using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[ComponentStream(1, false, false, 1)]
	sealed class EmulatorSettings<A> : MethodService where A : DataViewModel, OptionsResolver
	{
		private readonly string fName;

		public EmulatorSettings()
		{
			var a = AspectSite.ResolveTextFile(typeof(A));
			// Sms keeps its Named text as the component name; every other type gets the MenuScope
			// suffix.
			fName = a == AspectSite.ResolveTextFile(typeof(Sms)) ? a.Named : a.Named + MenuScope.ResolveTextFile(45791);
		}

		public override string DisableComponent
		{
			get { return fName; }
		}

		public override string TestConnection
		{
			get { return EditOutline; }
		}

		public override string EditOutline
		{
			get { return MenuScope.ResolveTextFile(45911); }
		}

		protected override DataVM[] UnregisterPane { get { return new[] { AspectSite.ResolveTextFile(typeof(A)) }; } }

		public override void ShowAddin(DataViewModel[] fileVMs)
		{
			var models = norbera.presenter.AssemblyConverter.AttachFile<OptionsResolver, DataViewModel>(fileVMs, vm => vm as OptionsResolver);
			// The output directory is created first when it is missing; CreateDirectory also
			// creates any missing parent directories.
			if (!Directory.Exists(JoinRegistry))
			{
				var dir = Directory.CreateDirectory(JoinRegistry);
			}

			var printer = new IconStack(DialogEventArgs.ResolveTextFile.resources.SearchActivator, DialogEventArgs.ResolveTextFile.resources.RegisterEmulator, DialogEventArgs.ResolveTextFile.systemFonts);
			// The empty lambda passed here ignores whatever it receives.
			printer.ResolveTextFile(models, JoinRegistry, e => { });
		}
	}
}
