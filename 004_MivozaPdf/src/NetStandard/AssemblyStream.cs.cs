using System;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Two-dimensional matrix of bits packed into 32-bit integers.
	/// </summary>
	internal sealed class AssemblyStream
	{
          /// <summary>
         /// Width of the matrix.
          /// </summary>
		internal int handler; 

          /// <summary>
         /// Height of the matrix.
          /// </summary>
		internal int syncObjectLength;

          /// <summary>
         /// Number of integers in a row.
          /// </summary>
		internal int firstName;

          /// <summary>
         /// Storage of the bits.
          /// </summary>
		internal int[] uriCollection;
          
          /// <summary>
		  /// Creates a square matrix.
		  /// </summary>
		internal AssemblyStream(int dimension) : this(dimension, dimension)
		{
		}
          
          /// <summary>
		  /// Creates a matrix of the given width and height.
		  /// </summary>
		internal AssemblyStream(int width, int height)
		{      
			// Zero or negative sizes throw.
			if (width < 1 || height < 1)
			{
				throw new ArgumentException("Width and Height cannot be less than zero.");
			}

			this.handler = width;
			this.syncObjectLength = height;

			// Each row starts on a new int, so width 40 needs 2 ints per row.
			int rowSize = width >> 5;
			if ((width & 0x1f) != 0)
			{
				rowSize++;
			}
			firstName = rowSize;
			uriCollection = new int[rowSize * height];
		}
          
          /// <summary>
		  /// Gets the bit at the given position.
		  /// </summary>
		internal bool SplitMenu(int x, int y)
		{     
			// Row offset plus the word within the row. With width 40, (33, 3) is bit 1 of
			// uriCollection[7].
			int offset = y * firstName + (x >> 5);
			return ((uriCollection[offset] >> (x & 0x1f)) & 1) != 0;
		}

          /// <summary>
		  /// Sets the bit at the given position.
		  /// </summary>
		internal void RemoveIcon(int x, int y)
		{     
			int offset = y * firstName + (x >> 5);
			uriCollection[offset] |= 1 << (x & 0x1f);
		}

          /// <summary>
		  /// Flips the bit at the given position.
		  /// </summary>
		internal void DisposePane(int x, int y)
		{    
			int offset = y * firstName + (x >> 5);
			uriCollection[offset] ^= 1 << (x & 0x1f);
		}
          
          /// <summary>
		  /// Clears all bits.
		  /// </summary>
		internal void IncreaseDrive()
		{
			for (int i = uriCollection.Length, x = 0; x < i; x++)
			{
				uriCollection[x] = 0;
			}
		}
          
          /// <summary>
		  /// Sets all bits in the given rectangular region.
		  /// </summary>
		internal void SelectReference(int left, int top, int width, int height)
		{      
			if (top < 0 || left < 0)
			{
				throw new ArgumentException("Left and top must be greater than 0.");
			}

			if (height < 1 || width < 1)
			{
				throw new ArgumentException("Height and Width must greater than 1");
			}

			// right and bottom are exclusive.
			int right = left + width;
			int bottom = top + height;

			// The whole region must fit, because nothing is clipped.
			if (bottom > this.syncObjectLength || right > this.handler)
			{
				throw new ArgumentException("Region does not fit the matrix");
			}

			for (int y = top; y < bottom; y++)
			{
				int qIndex = y * this.firstName;
				for (int x = left; x < right; x++)
				{
					this.uriCollection[qIndex + (x >> 5)] |= 1 << (x & 0x1f);
				}
			}
		}
          
          /// <summary>
		  /// Copies a row of the matrix into a bit array, creating it when needed.
		  /// </summary>
		internal DomainManager SplitPackage(int y, DomainManager row)
		{     
			// A passed row is reused only when it holds at least width bits. Otherwise a new one
			// is returned, so callers must use the return value.
			if (row == null || row.BatchBuildConnection() < this.handler)
			{
				row = new DomainManager(this.handler);
			}

			int offset = y * this.firstName;

			for (int x = 0; x < this.firstName; x++)
			{
				// Whole words are copied, so the row also receives the padding bits past width.
				row.DisposePane(x << 5, uriCollection[offset + x]);
			}

			return row;
		}

          /// <summary>
          /// Gets the width of the matrix.
          /// </summary>
		internal int SplitProject()
		{     
			return handler;
		}
          

          /// <summary>
          /// Gets the height of the matrix.
          /// </summary>
		internal int IncreasePath()
		{     
			return syncObjectLength;
		}
          
          /// <summary>
          /// Gets the dimension of the matrix.
          /// </summary>
		internal int ShowReference()
		{     
			// Returns the width, the same value as SplitProject.
			return handler;
		}

          /// <summary>
          /// Renders the matrix as text, "X " for set and two spaces for clear bits.
          /// </summary>
		public string SearchBuilder()
		{     
			// The capacity is only a starting size, since each column takes two characters.
			StringBuilder result = new StringBuilder(syncObjectLength * (handler + 1));
			for (int y = 0; y < syncObjectLength; y++)
			{
				for (int x = 0;x < handler; x++)
				{
                    result.Append(SplitMenu(x, y) ? "X " : "  ");
				}
                result.Append('\n');
			}

			return result.ToString();
		}

	}
}
