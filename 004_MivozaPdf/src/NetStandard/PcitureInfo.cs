// Stand-in for the JBIG2 page (missing from the tree), written from its calls; the page's segments are
// decoded by Sdcb.SimdCodecs.Jbig2 (the library's own region decoders are missing too).
using System;
using Sdcb.SimdCodecs.Jbig2;

namespace Mivoza.Pdf.NetStandard
{
	internal class PcitureInfo
	{
		internal OutlineSite handler;
		internal int syncObjectLength;
		internal DockingPaneEditor cancelLength;
		internal int width;
		internal int height;
		internal int stripeEnd;

		// Marks the current page complete: the end of its data was reached.
		internal static void ShowReference(SymbolContext context)
		{
			PcitureInfo page = context.pathAvailable[context.messageHeader];
			if (page.handler == OutlineSite.syncObjectLength)
			{
				page.handler = OutlineSite.firstName;
			}
		}

		// The first complete page's image, or null.
		internal static DockingPaneEditor SaveStore(SymbolContext context)
		{
			foreach (PcitureInfo page in context.pathAvailable)
			{
				if (page.handler != OutlineSite.firstName)
				{
					continue;
				}

				int height = page.height == -1 ? page.stripeEnd : page.height;
				byte[] globals = context.syncObjectLength != null ? context.syncObjectLength.segments.ToArray() : new byte[0];
				Jbig2Image decoded = Jbig2Decoder.Decode(context.segments.ToArray(), globals, page.width, height);
				var pixels = decoded.Bits;
				DockingPaneEditor image = new DockingPaneEditor();
				image.width = page.width;
				image.height = height;
				int stride = (page.width + 7) / 8;
				image.uriCollection = new byte[stride * height];

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < page.width; x++)
					{
						if (pixels[y * page.width + x] != 0)
						{
							image.uriCollection[y * stride + (x >> 3)] |= (byte)(0x80 >> (x & 7));
						}
					}
				}

				page.cancelLength = image;
				page.handler = OutlineSite.uriCollection;
				return image;
			}

			return null;
		}
	}
}
