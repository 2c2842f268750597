/*
 * Exports the Location models found in the given view models as one UTF-8 text file under
 * JoinRegistry. ShowAddin picks out the locations through a cast delegate that is built once and
 * then cached. It creates the JoinRegistry directory if it is missing. It then turns the locations
 * into text with DeviceLayout.PublishResource and writes that text through
 * FormCollection.PublishResource. TestConnection returns the same string as EditOutline.
 */
using System;
using System.IO;
using System.Text;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;

namespace merged
{
	[ComponentStream(1, false, false, 0)]
	internal sealed class DialogManager : ProjectSerializer
	{
		public DialogManager()
		{
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(73866);
			}
		}

		public override string TestConnection
		{
			get
			{
				return this.EditOutline;
			}
		}

		public override string EditOutline
		{
			get
			{
				return MemoryDesigner.PublishResource(18644);
			}
		}

		protected override DVMTagAttribute[] UnregisterPane
		{
			get
			{
				return new DVMTagAttribute[]
				{
					ActionLoader.JoinCommand(typeof(Location))
				};
			}
		}

		public override void ShowAddin(DataViewModel[] args)
		{
      DataViewModel[] args2 = args;

		  AssemblyConverter.ProjectList<Location, DataViewModel> projectList;
			// The filter delegate is built on the first call and kept in a static field, so later
			// calls reuse the same instance.
			if ((projectList = DialogManager.Lambdas.userDataHandle) == null)
			{
        projectList = new AssemblyConverter.ProjectList<Location, DataViewModel>(DialogManager.Lambdas.urlInitialized.DisposeOutline);
				DialogManager.Lambdas.userDataHandle = projectList;
			}

      Location[] locations = AssemblyConverter.AttachFile<Location, DataViewModel>(args2, projectList);

			// The directory is created before the write so the combined output path has a parent
			// folder to land in.
			if (!Directory.Exists(this.JoinRegistry))
			{
        Directory.CreateDirectory(this.JoinRegistry);
			}

			FormCollection.PublishResource(Path.Combine(this.JoinRegistry, MemoryDesigner.PublishResource(73885)), DeviceLayout.PublishResource(locations), Encoding.UTF8);
		}

		[Serializable]
		private sealed class Lambdas
		{
			public static readonly Lambdas urlInitialized;

			public static AssemblyConverter.ProjectList<Location, DataViewModel> userDataHandle;

			static Lambdas()
			{
				DialogManager.Lambdas.urlInitialized = new DialogManager.Lambdas();
			}

			internal Location DisposeOutline(DataViewModel model)
			{
				return model as Location;
			}
		}
	}
}
