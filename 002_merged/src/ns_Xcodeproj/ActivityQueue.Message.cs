using System.Linq;

namespace merged
{
	/// <summary>
	/// ActivityQueue is the message that the program's message view takes as DiskQueue, under
	/// other member names: title, text, detail text, icon kind (QueueAttribute and VectorContext
	/// list the same icons in the same order) and buttons.
	/// </summary>
	public sealed partial class ActivityQueue
	{
		public static implicit operator DiskQueue(ActivityQueue m)
		{
			if (m == null)
				return null;
			return new DiskQueue
			{
				uriList = m.userDataHandle,
				versionInstance = m.idHandle,
				variableHandle = m.urlInitialized,
				duq = (VectorContext)(int)m.childOutput,
				dur = (m.managerAvailable ?? new BitmapEditor[0]).Select(b => new QueueSettings(b.urlInitialized,
					b.childOutput == BitmapEditor.ToolboxContext.userDataHandle ? QueueSettings.DialogDictionary.versionInstance : QueueSettings.DialogDictionary.variableHandle)).ToArray()
			};
		}
	}
}
