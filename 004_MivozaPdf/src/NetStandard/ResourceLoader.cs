/*
 * Declares an internal contract made of twelve read-only integer properties and a set of
 * operations. Most operations map one or two integers to an integer result. Others return nothing,
 * or pass StubProvider values through, or combine a ControlEditor with an integer to produce a
 * ControlEditor. The contract itself sets no order of calls.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal interface ResourceLoader
	{
		int AddWindow { get; }
		int DeployDialog { get; }
		int JoinContext { get; }
		int OpenForm { get; }
		int SortPane { get; }
		int SelectControl { get; }
		int DisableAction { get; }
		int DetachPane { get; }
		int BatchBuildContext { get; }
		int QuoteGroup { get; }
		int CleanMenu { get; }
		int ChangeToolbox { get; }
		int CopyBookmark(int handler);
		int UncheckForm(int handler);
		int DisableSymbol(int handler, int syncObjectLength);
		int EnableOutline(int handler, int syncObjectLength);
		int PublishDrive(int handler);
		int EnablePartition(int handler);
		int AddSelection(int handler);
		void AllocateNode(int handler, int syncObjectLength);
		void DetachWindow();
		StubProvider GeneratePartition(StubProvider handler);
		int BatchBuildDrive(int handler);
		int LoadCommand(int handler);
		StubProvider DisconnectCondition(StubProvider handler);
		/// <summary>
		/// This is an overload of the StubProvider form above. It takes no argument and returns an
		/// integer.
		/// </summary>
		int DisconnectCondition();
		int CopyActivator(int handler);
		ControlEditor SelectFunction(ControlEditor handler, int syncObjectLength);
		ControlEditor DisconnectClient(ControlEditor handler, int syncObjectLength);
	}
}
