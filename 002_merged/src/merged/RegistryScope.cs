using System;

namespace merged
{
	/// <summary>
	/// The platform's thread handler: raises the exceptions of other threads, runs work on the
	/// main thread, repeats work on a timer, writes a crash dump and crashes on request. It is the
	/// fuller form of TextFileFactory, whose DisposeOutline runs work in the background.
	/// </summary>
	public interface RegistryScope : TextFileFactory
	{
		event Action<Exception> FormatMenuItem;
		event Action<Exception> ConnectLine;

		void CheckPage(LineLayout action);

		Form SelectXmlFile(LineLayout action, int milliseconds);

		string GenerateDockingPane();

		void ReduceGroup();
	}
}
