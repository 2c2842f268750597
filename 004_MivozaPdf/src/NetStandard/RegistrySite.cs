/*
 * Wraps one 512-byte array, allocated with the object.
 */
namespace Mivoza.Pdf.NetStandard {
	
	internal class RegistrySite {
		public RegistrySite() {
		}
		
		internal byte[] handler = new byte[512];
		
	}
}
