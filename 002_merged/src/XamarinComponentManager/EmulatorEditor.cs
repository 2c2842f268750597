/*
 * Specializes ActivatorSite by passing one resource string as Type and returning the same string
 * from ViewMenu, with a separate resource for DisposeFile.
 */
using Mono.Options;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace XamarinComponentManager
{
	sealed class EmulatorEditor : ActivatorSite
	{
		public EmulatorEditor(ConnectionStream progress, FunctionDesigner logs, bool openlog) : base(progress, logs, openlog, MemoryDesigner.PublishResource(16091))
		{
		}

		public override string ViewMenu { get { return MemoryDesigner.PublishResource(16091); } }
		public override string DisposeFile => MemoryDesigner.PublishResource(132793);
	}
}
