using System;

namespace merged
{
	/// <summary>
	/// A source of toolbox entries that can be watched: CloseConfig switches the watching on and
	/// off, SelectFile tells whether it is loading (urlInitialized reports each change), and the
	/// three events report entries added (idHandle), removed (managerAvailable) and changed
	/// (childOutput).
	/// </summary>
	public interface BuilderAttribute
	{
		event Action<ToolboxQueue> idHandle;

		event Action<ToolboxQueue> managerAvailable;

		event Action<ToolboxQueue> childOutput;

		event Action<bool> urlInitialized;

		bool CloseConfig { get; set; }

		bool SelectFile { get; }
	}
}
