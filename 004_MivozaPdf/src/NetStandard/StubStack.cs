/*
 * Declares an interface made mostly of int-to-int methods and read-only int properties. It also
 * has two methods taking a RegistryConverter and an int and returning a RegistryConverter, and two
 * mapping one SymbolOptions to another.
 */
namespace Mivoza.Pdf.NetStandard
{
	interface StubStack
	{
		int PrintActivity(int currentAddress);

		int DisposeBookmark(int currentAddress);

		int CloseMenuItem(int currentAddress, int nextLine);

		int AttachBuilder(int currentAddress, int nextLine);

		int AttachSymbol(int currentAddress);

		int SaveMenuItem(int currentAddress);

		int EditSolution(int currentAddress);
		
		int FreeBitmap(int currentAddress);

		int AddBookmark(int currentAddress);

		int ExtractNode(int currentAddress);

		/// <summary>
		/// Attach is overloaded: this parameterless form returns an int, while the other takes and
		/// returns a SymbolOptions.
		/// </summary>
		int Attach();

		RegistryConverter DisconnectDialog(RegistryConverter currentAddress, int nextLine);

		RegistryConverter BuildPartition(RegistryConverter currentAddress, int nextLine);

		void ExtractFile(int currentAddress, int nextLine);

		void AllocateQueue();

		SymbolOptions EditSelection(SymbolOptions currentAddress);

		SymbolOptions Attach(SymbolOptions currentAddress);

		int OrderConfig { get; }

		int CopyMethod { get; }

		int OrderDockingPane { get; }

		int DeployMemory { get; }

		int ShowDrive { get; }

		int DisposePartition { get; }

		int DetachStub { get; }

		int FormatSelection { get; }

		int RebuildQueue { get; }

		int SelectProcess { get; }

		int GenerateStub { get; }

		int ExitDrive { get; }
	}
}
