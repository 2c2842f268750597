/*
 * Fixes the activator type to one resource string, passed to the base constructor and returned by
 * ViewMenu, and supplies its own DisposeFile text.
 */
using Mono.Options;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace XamarinComponentManager
{
	sealed class ActivatorProvider : ActivatorSite
	{
		public ActivatorProvider(ConnectionStream progress, FunctionDesigner logs, bool openlog) : base(progress, logs, openlog ,MemoryDesigner.PublishResource(16121))
		{
		}

		public override string ViewMenu { get { return MemoryDesigner.PublishResource(16121); } }
		public override string DisposeFile => MemoryDesigner.PublishResource(132738);
	}
}
