/*
 * Base for the codeword encoders; the default GenerateEmulator returns null.
 */
namespace Mivoza.Pdf.NetStandard
{
	class NodeSite
	{
		public NodeSite ()
		{
		}

		internal virtual byte[] GenerateEmulator (byte[] data){
			return null;
		}
	}
}
