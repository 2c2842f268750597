/*
 * Line is a SelectionStream whose CloseDisk override supplies a fixed list of sixteen
 * PathDictionary entries. Each entry is built from a text returned by DriveTree.CloseDisk, one
 * PaneProvider member and a flag.
 */
using System.Collections.Generic;

namespace merged
{
	public sealed class Line: SelectionStream
	{
        public Line()
        {
        }
        /// <summary>
        /// Builds a new list on each call, so a caller changing the returned list does not affect
        /// later calls. Entries keep the order written here. The blank lines only group them, and
        /// each group starts with an idMap entry.
        /// </summary>
        public override List<PathDictionary> CloseDisk()
        {
            return new List<PathDictionary>
            {
                new PathDictionary(DriveTree.CloseDisk(60191), PaneProvider.idMap, false),
                new PathDictionary(DriveTree.CloseDisk(23839), PaneProvider.nameID, true),
                new PathDictionary(DriveTree.CloseDisk(23830), PaneProvider.idMap, false),
                new PathDictionary(DriveTree.CloseDisk(60206), PaneProvider.keywordsID, true),
                new PathDictionary(DriveTree.CloseDisk(59086), PaneProvider.keywordsID, true),

                new PathDictionary(DriveTree.CloseDisk(60217), PaneProvider.idMap, false),
                new PathDictionary(DriveTree.CloseDisk(60238), PaneProvider.keywordsID, true),
                new PathDictionary(DriveTree.CloseDisk(60255), PaneProvider.keywordsID, true),
                new PathDictionary(DriveTree.CloseDisk(60284), PaneProvider.keywordsID, true),
                new PathDictionary(DriveTree.CloseDisk(60297), PaneProvider.keywordsID, true),
                new PathDictionary(DriveTree.CloseDisk(18511), PaneProvider.keywordsID, true),

                new PathDictionary(DriveTree.CloseDisk(59149), PaneProvider.idMap, false),
                new PathDictionary(DriveTree.CloseDisk(59164), PaneProvider.idMap, true),
                new PathDictionary(DriveTree.CloseDisk(60312), PaneProvider.lastLine, false),
                new PathDictionary(DriveTree.CloseDisk(60327), PaneProvider.managerToken, false),
                new PathDictionary(DriveTree.CloseDisk(25439), PaneProvider.syncObjectHandle, true),
            };
        }
	}
}
