/*
 * Builds the module placement map for a Data Matrix data region. For a numRow by numCol grid it
 * returns a row-major array telling, for each module, which codeword and which of its eight bits
 * it carries. SelectReference walks the grid and writes eight-module shapes: the regular shape
 * anchored at a point, or one of four fixed corner shapes. Every write goes through one helper
 * that wraps positions falling off the top or left edge.
 */
namespace Mivoza.Pdf.NetStandard
{
	class AssemblyDictionary
	{
		int numRow;
		int numCol;
		/// <summary>
		/// Each entry is 10 * codeword number + bit number (1 to 8), with codewords numbered from
		/// 1, so entries are at least 11; 0 marks a module not yet assigned.
		/// </summary>
		int[] moduleValue;

		internal AssemblyDictionary ()
		{
		}

		void BatchBuildConnection (int row, int col, int currentModuleIndex, int num)
		{
			// A negative row wraps to the bottom and shifts the column by 4 - ((numRow + 4) % 8);
			// a negative column wraps to the right and shifts the row by the same formula using
			// numCol. For numRow 8, row -1 becomes 7 and the column shifts by 4 - 4 = 0.
			if (row < 0) {
				row += numRow;
				col = col + 4 - ((numRow + 4) % 8);
			}
			if (col < 0) {
				col += numCol;
				row = row + 4 - ((numCol + 4) % 8);
			}
			moduleValue [row * numCol + col] = 10 * currentModuleIndex + num;
		}

		/// <summary>
		/// Places the regular shape with bit 8 at (row, col): bits 1-2 two rows up, bits 3-5 one
		/// row up and bits 6-8 on the row itself, reaching two columns left.
		/// </summary>
		void SearchBuilder (int row, int col, int currentModuleIndex)
		{
			BatchBuildConnection (row - 2, col - 2, currentModuleIndex, 1);
			BatchBuildConnection (row - 2, col - 1, currentModuleIndex, 2);
			BatchBuildConnection (row - 1, col - 2, currentModuleIndex, 3);
			BatchBuildConnection (row - 1, col - 1, currentModuleIndex, 4);
			BatchBuildConnection (row - 1, col, currentModuleIndex, 5);
			BatchBuildConnection (row, col - 2, currentModuleIndex, 6);
			BatchBuildConnection (row, col - 1, currentModuleIndex, 7);
			BatchBuildConnection (row, col, currentModuleIndex, 8);

		}

		/// <summary>
		/// Each corner method splits one codeword between the bottom-left and top-right edges;
		/// SelectReference calls one only at a fixed walk position and for certain grid sizes.
		/// </summary>
		void SplitMenu (int currentModuleIndex)
		{
			BatchBuildConnection (numRow - 1, 0, currentModuleIndex, 1);
			BatchBuildConnection (numRow - 1, 1, currentModuleIndex, 2);
			BatchBuildConnection (numRow - 1, 2, currentModuleIndex, 3);

			BatchBuildConnection (0, numCol - 2, currentModuleIndex, 4);
			BatchBuildConnection (0, numCol - 1, currentModuleIndex, 5);
			BatchBuildConnection (1, numCol - 1, currentModuleIndex, 6);
			BatchBuildConnection (2, numCol - 1, currentModuleIndex, 7);
			BatchBuildConnection (3, numCol - 1, currentModuleIndex, 8);
		}

		void RemoveIcon (int currentModuleIndex)
		{
			BatchBuildConnection (numRow - 3, 0, currentModuleIndex, 1);
			BatchBuildConnection (numRow - 2, 0, currentModuleIndex, 2);
			BatchBuildConnection (numRow - 1, 0, currentModuleIndex, 3);

			BatchBuildConnection (0, numCol - 4, currentModuleIndex, 4);
			BatchBuildConnection (0, numCol - 3, currentModuleIndex, 5);
			BatchBuildConnection (0, numCol - 2, currentModuleIndex, 6);
			BatchBuildConnection (0, numCol - 1, currentModuleIndex, 7);
			BatchBuildConnection (1, numCol - 1, currentModuleIndex, 8);
		}

		void DisposePane (int currentModuleIndex)
		{
			BatchBuildConnection (numRow - 3, 0, currentModuleIndex, 1);
			BatchBuildConnection (numRow - 2, 0, currentModuleIndex, 2);
			BatchBuildConnection (numRow - 1, 0, currentModuleIndex, 3);

			BatchBuildConnection (0, numCol - 2, currentModuleIndex, 4);
			BatchBuildConnection (0, numCol - 1, currentModuleIndex, 5);
			BatchBuildConnection (1, numCol - 1, currentModuleIndex, 6);
			BatchBuildConnection (2, numCol - 1, currentModuleIndex, 7);
			BatchBuildConnection (3, numCol - 1, currentModuleIndex, 8);
		}

		void IncreaseDrive (int currentModuleIndex)
		{
			BatchBuildConnection (numRow - 1, 0, currentModuleIndex, 1);
			BatchBuildConnection (numRow - 1, numCol - 1, currentModuleIndex, 2);

			BatchBuildConnection (0, numCol - 3, currentModuleIndex, 3);
			BatchBuildConnection (0, numCol - 2, currentModuleIndex, 4);
			BatchBuildConnection (0, numCol - 1, currentModuleIndex, 5);

			BatchBuildConnection (1, numCol - 3, currentModuleIndex, 6);
			BatchBuildConnection (1, numCol - 2, currentModuleIndex, 7);
			BatchBuildConnection (1, numCol - 1, currentModuleIndex, 8);
		}

		internal int[] SelectReference (int numRow, int numCol)
		{
			this.numRow = numRow;
			this.numCol = numCol;
			moduleValue = new int[numRow * numCol];

			int row,
			 col;
			int currentModuleIndex = 1;

			//Initialize module array
			for (row = 0; row < numRow; row++) {
				for (col = 0; col < numCol; col++) {
					moduleValue [row * numCol + col] = 0;
				}
			}

			// The walk starts at row 4, column 0 and alternates diagonal sweeps, up-right in steps
			// of two rows and two columns and then down-left. Each sweep places a shape only where
			// its anchor module is still 0.
			row = 4;
			col = 0;
			do {
				//Part 1
				if ((row == numRow) && (col == 0))
					SplitMenu (currentModuleIndex++);
				//Part 2
				if ((row == (numRow - 2)) && (col == 0) && (numCol % 4 != 0))
					RemoveIcon (currentModuleIndex++);
				//Part 3
				if ((row == (numRow - 2)) && (col == 0) && (numCol % 8 == 4))
					DisposePane (currentModuleIndex++);
				//Part 4
				if ((row == (numRow + 4)) && (col == 2) && ((numCol % 8) == 0))
					IncreaseDrive (currentModuleIndex++);

				// Part 5 - up + right
				do {
					if ((row < numRow) && (col >= 0) && (moduleValue [row * numCol + col] == 0))
						SearchBuilder (row, col, currentModuleIndex++);
					row -= 2;
					col += 2;
				} while ((row >= 0) && (col < numCol));
				row++;
				col += 3;

				//Part 6 - down + left
				do {
					if ((row >= 0) && (col < numCol) && (moduleValue [row * numCol + col] == 0))
						SearchBuilder (row, col, currentModuleIndex++);
					row += 2;
					col -= 2;
				} while ((row < numRow) && (col >= 0));
				row += 3;
				col++;
			} while ((row < numRow) || (col < numCol));

			// If the bottom-right module is still unassigned, it and the module one row up and one
			// column left are set to 1, a value no codeword entry can take.
			if (moduleValue [(numRow * numCol) - 1] == 0) {
				moduleValue [(numRow * numCol) - 1] = 1;
				moduleValue [(numRow * numCol) - numCol - 2] = 1;
			}

			return moduleValue;
		}
	}
}
