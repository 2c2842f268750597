// The ScriptList of an OpenType GSUB table: the script records (tag and offset). Missing from
// the tree; written from its caller (ProjectResolver.BatchBuildNode).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class AddinEventArgs : OtfTable
	{
		private string[] scriptTags;
		private ushort[] scriptOffsets;

		internal string[] ScriptTags
		{
			get { return scriptTags; }
		}

		internal ushort[] ScriptOffsets
		{
			get { return scriptOffsets; }
		}

		internal static AddinEventArgs BatchBuildNode(Stream stream, int length)
		{
			AddinEventArgs table = new AddinEventArgs();
			if (length > 0)
				table.IsValid = stream.Position + length <= stream.Length;
			ushort scriptCount = Attach(stream, ref table.isValid);
			table.scriptTags = new string[scriptCount];
			table.scriptOffsets = new ushort[scriptCount];
			for (int i = 0; i < scriptCount && table.isValid; i++)
			{
				char[] tag = new char[4];
				for (int c = 0; c < 4; c++)
					tag[c] = (char)FormatPackage(stream, ref table.isValid);
				table.scriptTags[i] = new string(tag);
				table.scriptOffsets[i] = Attach(stream, ref table.isValid);
			}
			return table;
		}
	}
}
