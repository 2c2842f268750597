/*
 * Exports the Call models found in the given view models as one UTF-8 text file under
 * JoinRegistry. ShowAddin filters the input through a cached cast delegate and makes sure the
 * directory exists. It serializes the calls with MethodSerializer.IncreaseFile and writes them
 * through FormCollection.PublishResource. It carries no ComponentStream attribute, and
 * TestConnection returns the same string as EditOutline.
 */
using System;
using System.IO;
using System.Text;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	internal sealed class ToolbarOptions : ProjectSerializer
	{
		public ToolbarOptions()
		{
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(73939);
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
					ActionLoader.JoinCommand(typeof(Call))
				};
			}
		}

		public override void ShowAddin(DataViewModel[] args)
		{
			DataViewModel[] args2 = args;
			AssemblyConverter.ProjectList<Call, DataViewModel> projectList;

			// The cast delegate is created on first use and cached in a static field for later
			// calls.
			if ((projectList = ToolbarOptions.Lambdas.userDataHandle) == null)
			{
        projectList = new AssemblyConverter.ProjectList<Call, DataViewModel>(ToolbarOptions.Lambdas.urlInitialized.DisposeOutline);
				ToolbarOptions.Lambdas.userDataHandle = projectList;
			}

      Call[] calls = AssemblyConverter.AttachFile<Call, DataViewModel>(args2, projectList);

			// The directory is created first so the combined output path has a parent folder.
			if (!Directory.Exists(this.JoinRegistry))
			{
        Directory.CreateDirectory(this.JoinRegistry);
			}

			FormCollection.PublishResource(Path.Combine(this.JoinRegistry, MemoryDesigner.PublishResource(73964)), MethodSerializer.IncreaseFile(calls), Encoding.UTF8);
		}

		[Serializable]
		private sealed class Lambdas
		{
			public static readonly Lambdas urlInitialized;

			public static AssemblyConverter.ProjectList<Call, DataViewModel> userDataHandle;

			static Lambdas()
			{
        ToolbarOptions.Lambdas.urlInitialized = new ToolbarOptions.Lambdas();
			}

			internal Call DisposeOutline(DataViewModel model)
			{
				return model as Call;
			}
		}
	}
}
