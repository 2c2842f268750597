namespace merged
{
	using System;
	using System.Linq;

	using AppKit;
	using Foundation;


	/// <summary>
	/// <para>A data source for an <see cref="T:AppKit.NSTableView"/></para>
	/// <para>This data source holds the item and a <see cref="T:merged.DriveAttribute"/> for every row</para>
	/// </summary>
	/// <remarks>
	/// <para>None of the <see cref="T:merged.PathTable`1"/> instance methods are safe for use from multiple threads.</para>
	/// </remarks>
	public sealed class PathTable<A> : NSTableViewDataSource where A : class
	{
		private DriveAttribute[] rowStates;

		private A[] items;

		private A fallbackItem;

		/// <summary>Constructs the object</summary>
		public PathTable()
		{
			this.rowStates = new DriveAttribute[0];
			this.items = new A[0];
		}

		public void ResolveTextFile(A[] newItems, A fallback)
		{
			this.fallbackItem = fallback;
			this.items = newItems;
			// Every row gets a fresh state, so cached views and heights from the previous items
			// are dropped.
			this.rowStates = new DriveAttribute[newItems.Length];
			for (var index = 0; index < newItems.Length; ++index)
			{
				this.rowStates[index] = new DriveAttribute();
			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return this.rowStates.Length;
		}

		/// <summary>
		/// A row past the end gets a new, unstored state, so anything cached in it is lost.
		/// </summary>
		public DriveAttribute ResolveTextFile(nint row)
		{
			return row < this.rowStates.Length
				? this.rowStates[(long)row]
				: new DriveAttribute();
		}

		public A dzk(nint row)
		{
			// A row past the end returns the fallback item given with the items.
			return row < this.items.Length
				? this.items[(long)row]
				: this.fallbackItem;
		}
	}
}
