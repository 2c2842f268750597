/*
 * Parses the header of a TrueType-style font stream. It reads the signature, an optional
 * collection header that picks one font by NavigateMenu, the offset table and the table directory.
 * The directory is stored by tag so that BatchBuildComponent can look entries up. NavigateMenu
 * must be set before FindPath runs on a collection. Once the header is accepted, FindPath calls
 * BatchBuildSolution and releases the reader, but an unrecognized signature skips both steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.TrueType;

namespace Mivoza.Pdf.NetStandard
{
	#region .Net Core

	internal class DriveManager : PackageLoader
	{
		#region Внутренние поля

		/// <summary>
		/// This is the zero-based index of the font to open inside a collection, and it is ignored
		/// for single-font streams.
		/// </summary>
		private int fontIndex;

		#endregion

		#region Конструктор

		internal DriveManager(Stream stream)
		{
			nextLine = stream;
		}

		#endregion

		#region Внутренние свойства

		internal int NavigateMenu
		{
			get { return fontIndex; }
			set { fontIndex = value; }
		}

		#endregion

		#region Безопасные методы

		protected override void FindPath()
		{
			var valid = true;
			if (nextLine != null)
			{
				userDataSet = new BinaryReader(nextLine);
				uint trueType = 0x74727565;
				uint openType = 0x4F54544F;
				uint ttCollection = 0x74746366;

				var sfntVersion = JoinDrive(userDataSet);

				if (sfntVersion == ttCollection)
				{
					// collection header
					var version = JoinDrive(userDataSet);
					var numFonts = JoinDrive(userDataSet);

					// The range check uses the count just read, so a collection of 3 fonts accepts
					// indexes 0 to 2.
					if ((fontIndex < 0) || (fontIndex >= numFonts))
						throw
							new ArgumentOutOfRangeException("fontIndex",
								"Font index cannot be less than zero or greater than number of fonts in the collection.");

					// The offsets are consecutive, so only those up to the requested index are
					// read; for example, index 2 reads three offsets and uses the last one.
					var offsetTables = new uint[fontIndex + 1];
					for (var i = 0; i <= fontIndex; i++)
						offsetTables[i] = JoinDrive(userDataSet);

					// open font at specified offset
					userDataSet.BaseStream.Seek(offsetTables[fontIndex], SeekOrigin.Begin);
					// The signature is read again at the chosen font's offset, so the check below
					// applies to that font and not to the collection.
					sfntVersion = JoinDrive(userDataSet);
				}

				// read offset table
				syncObjectToken = new OffsetTable();
				// Dividing by 65536 turns the 16.16 fixed value into a number, so 0x00010000
				// becomes 1.0.
				syncObjectToken.SfntVersion = sfntVersion/65536f;
				if ((syncObjectToken.SfntVersion == 1) || (sfntVersion == openType) || (sfntVersion == trueType))
				{
					// true type
					syncObjectToken.NumTables = UncheckAssistant(userDataSet);
					syncObjectToken.SearchRange = UncheckAssistant(userDataSet);
					syncObjectToken.EntryRange = UncheckAssistant(userDataSet);
					syncObjectToken.RangeShift = UncheckAssistant(userDataSet);

					// read table directory
					wrapperAvailable = new Dictionary<string, DirectoryEntry>();
					// Each entry takes four consecutive 32-bit reads, and a repeated tag
					// overwrites the earlier entry.
					for (var i = 0; i < syncObjectToken.NumTables; i++)
					{
						var entry = new DirectoryEntry();
						entry.Tag = JoinDrive(userDataSet);
						entry.CheckSum = JoinDrive(userDataSet);
						entry.Offset = JoinDrive(userDataSet);
						entry.Length = JoinDrive(userDataSet);

						RebuildProcess[entry.TagName] = entry;
					}
				}
				else
					valid = false;
			}

			if (valid)
			{
				BatchBuildSolution();
				userDataSet = null;
			}
		}

		/// <summary>
		/// A missing tag returns null instead of throwing.
		/// </summary>
		protected override DirectoryEntry BatchBuildComponent(string tag)
		{
			DirectoryEntry entry = null;
			if (RebuildProcess.ContainsKey(tag))
				entry = RebuildProcess[tag];
			return entry;
		}

		#endregion
	}

	#endregion
}
