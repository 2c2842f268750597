/*
 * Writes the Location models found in the given view models to a UTF-8 file under JoinRegistry.
 * ShowAddin filters the input through a cached cast delegate and creates the directory when it is
 * missing. It serializes the locations with DeviceLayout.IncreaseFile and writes them through
 * FormCollection.PublishResource under a resource-named file. TestConnection returns the same
 * string as EditOutline, and the ComponentStream attribute carries 1 as its last argument.
 */
using System;
using System.IO;
using System.Text;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;

namespace merged
{
	[ComponentStream(1, false, false, 1)]
	internal sealed class PartitionHelper : ProjectSerializer
	{
		public PartitionHelper()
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
				return MemoryDesigner.PublishResource(18628);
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

			// The cast delegate is created only on the first call and cached in a static field for
			// every later call.
			if ((projectList = PartitionHelper.Lambdas.userDataHandle) == null)
			{
        projectList = new AssemblyConverter.ProjectList<Location, DataViewModel>(PartitionHelper.Lambdas.urlInitialized.DisposeOutline);
				PartitionHelper.Lambdas.userDataHandle = projectList;
			}

      Location[] locations = AssemblyConverter.AttachFile<Location, DataViewModel>(args2, projectList);

			// Directory.CreateDirectory also creates any missing parent folders of JoinRegistry.
			if (!Directory.Exists(this.JoinRegistry))
			{
        Directory.CreateDirectory(this.JoinRegistry);
			}

			FormCollection.PublishResource(Path.Combine(this.JoinRegistry, MemoryDesigner.PublishResource(73912)), DeviceLayout.IncreaseFile(locations), Encoding.UTF8);
		}

		[Serializable]
		private sealed class Lambdas
		{
			public static readonly Lambdas urlInitialized;

			public static AssemblyConverter.ProjectList<Location, DataViewModel> userDataHandle;

			static Lambdas()
			{
				PartitionHelper.Lambdas.urlInitialized = new PartitionHelper.Lambdas();
			}

			internal Location DisposeOutline(DataViewModel model)
			{
				return model as Location;
			}
		}
	}
}
