/*
 * Declares an interface extending MethodEventArgs. It has two RegistryConverter-returning methods
 * of identical signature, one returning a ControlContext for two ints, and two int properties.
 */
namespace Mivoza.Pdf.NetStandard
{
	interface DomainStream : MethodEventArgs
	{
		RegistryConverter FreeEmulator(int currentAddress, int nextLine, int userDataSet, ControlContext messageHeader, RegistryConverter valuesInstance);

		RegistryConverter ProcessControl(int currentAddress, int nextLine, int userDataSet, ControlContext messageHeader, RegistryConverter valuesInstance);
		
		ControlContext DeleteBitmap(int currentAddress, int nextLine);

		int IncreaseDirectory { get; }

		int RegisterPane { get; }
	}
}
