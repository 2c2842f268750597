/*
 * Declares an internal contract made of six read-only integer properties and a set of operations.
 * Most operations map one to three integers to an integer result. Others return nothing, or take
 * and return StubProvider values, or build a PartitionList from two integers. The contract sets no
 * order of calls; any such order belongs to the implementing types.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal interface PathDictionary
	{
		int AllocateDrive { get; }
		int ReduceDockingPane { get; }
		int ChangeMethod { get; }
		int FindStub { get; }
		int ReduceXmlFile { get; }
		int ConnectActivity { get; }

		int OrderDomain(int handler);
		int TestComponent(int handler);
		int AllocateGroup(int handler);
		int SplitAddin(int handler);
		int ReduceToolbox(int handler);
		int DeleteView(int handler);
		int AttachConnection(int handler, int syncObjectLength, int firstName);
		int InsertProcess(int handler, int syncObjectLength, int firstName);
		int SaveVector(int handler, int syncObjectLength);
		int PrintContext(int handler, int syncObjectLength);
		void DeployToolbar(int handler, int syncObjectLength);
		void RebuildMenu();
		StubProvider ExitTextFile(StubProvider handler);
		int ExtractAddin(int handler, int syncObjectLength);
		int SaveTemplate(int handler, int syncObjectLength);
		int ChangeOptions(int handler);
		int AllocateBitmap(int handler);
		StubProvider BatchBuildIcon(StubProvider handler);
		/// <summary>
		/// This is an overload of the StubProvider form above. It takes no argument and returns an
		/// integer, so callers choose a form by the arguments they pass.
		/// </summary>
		int BatchBuildIcon();
		PartitionList CloneToolbar(int handler, int syncObjectLength);
	}
}
