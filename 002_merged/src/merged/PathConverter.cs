/*
 * Supplies the table with its row count and gives per-row access to items and ProjectInfo entries.
 * The row count equals the number of entries, and rows at or past the end get a fresh unstored
 * entry or the error item.
 */
using System;
using Foundation;
using AppKit;

namespace merged
{
	public sealed class PathConverter<A> : NSTableViewDataSource where A :class
	{
		public PathConverter ()
		{
			rowWidths = new ProjectInfo[] { };
			wrappedElementsHolder = new A[] { };
		}
		ProjectInfo[] rowWidths;
		A[] wrappedElementsHolder;
		A errorMessage;
		/// <summary>
		/// Replacing the items also creates one fresh entry per item, so every cached measurement
		/// is discarded.
		/// </summary>
		public void CopyAddin(A[] listRows ,A error) { 
			errorMessage = error;
			wrappedElementsHolder = listRows;
			this.rowWidths = new ProjectInfo[listRows.Length];
			for (int i = 0; i < listRows.Length; i++) {
				this.rowWidths [i] = new ProjectInfo();
			}
			 
		}
	
	
		public override nint GetRowCount (NSTableView tableView) {
			var length = this.rowWidths.Length;
			return (nint)length;
		}

		
		public ProjectInfo CopyAddin(nint row) => row < this.rowWidths.Length ? this.rowWidths [row] : new ProjectInfo();


		
            public A dal(nint row) => row < this.wrappedElementsHolder.Length ? this.wrappedElementsHolder [row] : errorMessage;
		
		}
	}
