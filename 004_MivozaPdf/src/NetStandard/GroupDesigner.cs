// MacRomanEncoding as a single-byte table; missing from the tree, written from its callers. The
// table comes from .NET's Macintosh code page (10000).
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal class GroupDesigner : ActivityFactory
	{
		private static GroupDesigner saveStore;

		internal GroupDesigner()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			Encoding mac = Encoding.GetEncoding(10000);
			byte[] codes = new byte[256];
			for (int code = 0; code < 256; code++)
			{
				codes[code] = (byte)code;
				lastName[code] = (byte)code;
			}
			uri = mac.GetString(codes);
		}

		/// <summary>
		/// The shared instance.
		/// </summary>
		internal static GroupDesigner SaveStore
		{
			get
			{
				if (saveStore == null)
					saveStore = new GroupDesigner();
				return saveStore;
			}
		}
	}
}
