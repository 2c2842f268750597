using System.IO;

namespace merged
{
	/// <summary>
	/// An image that a view reads as a stream when it shows it: the application icon, which
	/// EditorOptions holds as a ContextList (another version hands the same icon on as FormResolver).
	/// </summary>
	public interface FormResolver
	{
		Stream PublishResource();
	}
}
