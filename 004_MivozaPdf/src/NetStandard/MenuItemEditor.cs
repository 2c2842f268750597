// The TIFF directory reader (the JPEG reader reads a photo's EXIF orientation through it; VectorList
// keeps it as its reader). Missing from the tree; written from its callers and the TIFF layout:
// "II"/"MM" byte order, 42, then a chain of directories of 12-byte entries (tag, type, count, value).
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class MenuItemEditor
	{
		private List<Directory> directories = new List<Directory>();
		private bool bigEndian;

		/// <summary>
		/// One image file directory: its entries by tag.
		/// </summary>
		internal class Directory
		{
			private Dictionary<DiskCollection, FunctionInvoker> tags = new Dictionary<DiskCollection, FunctionInvoker>();

			internal Dictionary<DiskCollection, FunctionInvoker> ExtractPciture
			{
				get { return this.tags; }
			}
		}

		/// <summary>
		/// The directories read, in file order.
		/// </summary>
		internal List<Directory> LoadAction
		{
			get { return this.directories; }
		}

		/// <summary>
		/// Reads the header at start (offsets in the file count from there) and every directory of
		/// the chain. Only values that fit in the entry (one short or long) are kept as numbers.
		/// </summary>
		internal void DeleteQueue(Stream stream, long start, bool lazyLoad, bool firstOnly)
		{
			if (stream.Length - start < 8)
			{
				return;
			}
			stream.Position = start;
			int order = ReadShort(stream);
			bigEndian = order == 0x4D4D;
			if ((order != 0x4949 && order != 0x4D4D) || ReadShort(stream) != 42)
			{
				return;
			}
			long offset = ReadLong(stream);
			try
			{
				while (offset > 0 && start + offset + 2 <= stream.Length && directories.Count < 64)
				{
					stream.Position = start + offset;
					Directory directory = new Directory();
					int count = ReadShort(stream);
					for (int i = 0; i < count; i++)
					{
						FunctionInvoker entry = new FunctionInvoker();
						entry.OpenPane = (DiskCollection)ReadShort(stream);
						entry.ExtractDomain = (ViewSet)ReadShort(stream);
						entry.ShowControl = (int)ReadLong(stream);
						if (entry.ExtractDomain == ViewSet.nextLine && entry.ShowControl == 1)
						{
							entry.DeployContext = (uint)ReadShort(stream);
							ReadShort(stream);
						}
						else
						{
							entry.DeployContext = ReadLong(stream);
						}
						directory.ExtractPciture[entry.OpenPane] = entry;
					}
					directories.Add(directory);
					if (firstOnly)
					{
						break;
					}
					offset = ReadLong(stream);
				}
			}
			catch (EndOfStreamException)
			{
				// A cut directory ends the chain; what was read stays.
			}
		}

		private int ReadShort(Stream stream)
		{
			int a = stream.ReadByte();
			int b = stream.ReadByte();
			if (a < 0 || b < 0)
			{
				throw new EndOfStreamException();
			}
			return bigEndian ? (a << 8) | b : (b << 8) | a;
		}

		private uint ReadLong(Stream stream)
		{
			uint high = (uint)ReadShort(stream);
			uint low = (uint)ReadShort(stream);
			return bigEndian ? (high << 16) | low : (low << 16) | high;
		}
	}
}
