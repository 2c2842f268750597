using System;

namespace merged
{
	/// <summary>
	/// The menu's licence actions as a purchase handler takes them: the handler sets action to
	/// be told which command ran, and hands on the item to show.
	/// </summary>
	public interface SolutionStack
	{
		Action<DeploymentCollection> action { get; set; }

		void DisposeOutline (ToolboxStack a);
	}
}
