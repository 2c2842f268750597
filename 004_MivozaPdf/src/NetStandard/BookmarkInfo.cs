/*
 * Declares an interface whose members are parameterless methods returning byte, short, int, long
 * or double, two int properties, and void methods. The void methods take a single int, long,
 * double or byte, or a byte array with two ints. Implementers must provide all of them.
 */
namespace Mivoza.Pdf.NetStandard
{
	interface BookmarkInfo
	{
		byte BatchBuildSolution();

		int ReplaceActivity { get; }

		int FreeDisk { get; }

		byte CheckControl();

		short RemoveComponent();

		int DetachImage();

		int AllocateFunction();

		long ChangeRegistry();

		long ExitResource();

		double ToggleServer();

		double ConnectAssembly();

		int SplitQueue(int currentAddress);

		void UnregisterSelection(int currentAddress);

		void UnregisterRegistry(int currentAddress);

		void UnregisterToolbar(int currentAddress);

		void ListMethod(long currentAddress);

		void CloneOptions(double currentAddress);

		void BatchBuildMemory(double currentAddress);

		void LoadSolution();

		void AddPath();

		int RemoveServer();

		void HideNode(int currentAddress);

		byte Deploy();

		void CheckMenuItem(byte[] currentAddress, int nextLine, int userDataSet);

		void AttachImage(byte currentAddress);
	}
}
