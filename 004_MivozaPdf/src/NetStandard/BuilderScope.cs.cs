using System.Text;

namespace Mivoza.Pdf.NetStandard
{
  /// <summary>
  /// Two-dimensional matrix of signed bytes.
  /// </summary>
  internal sealed class BuilderScope
  {
          /// <summary>
          /// Storage of the values, indexed by row then column.
          /// </summary>
	private sbyte[][] bytes;

          /// <summary>
          /// Width of the matrix.
          /// </summary>
	private int width;

          /// <summary>
          /// Height of the matrix.
          /// </summary>
	private int height;

          /// <summary>
		  /// Creates a matrix of the given width and height.
		  /// </summary>
		internal BuilderScope(int width, int height)
		{
			// Rows are separate arrays indexed [y][x], so accessors take x then y but index y
			// first.
			this.bytes = new sbyte[height][];
			for (int i = 0; i < height; i++)
			{
				this.bytes[i] = new sbyte[width];
			}
			this.width = width;
			this.height = height;
		}

          /// <summary>
		  /// Gets the height of the matrix.
		  /// </summary>
		internal int SearchBuilder()
		{
			return height;
		}

          /// <summary>
          /// Gets the width of the matrix.
          /// </summary>
        internal int SplitMenu()
		{
			return width;
		}

          /// <summary>
          /// Gets the value at the given position.
          /// </summary>
		internal sbyte RemoveIcon(int x, int y)
		{
			return this.bytes[y][x];
		}

          /// <summary>
          /// Gets the underlying storage.
          /// </summary>
		internal sbyte[][] DisposePane()
		{
			// The live storage is returned, not a copy, so writes through it change the matrix.
			return bytes;
		}

          /// <summary>
          /// Sets the value at the given position.
          /// </summary>
		internal void IncreaseDrive(int x, int y, sbyte value)
		{
			this.bytes[y][x] = value;
		}

          /// <summary>
          /// Sets the value at the given position.
          /// </summary>
		internal void IncreaseDrive(int x, int y, int value)
		{
			// The cast wraps values outside -128..127, so 200 is stored as -56.
			this.bytes[y][x] = (sbyte) value;
		}

          /// <summary>
		  /// Sets every value of the matrix.
		  /// </summary>
		internal void SelectReference(sbyte value)
		{
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					this.bytes[y][x] = value;
				}
			}
		}

          /// <summary>
		  /// Renders the matrix as text.
		  /// </summary>
		public string BatchBuildConnection()
		{
			// Two characters per cell plus the line breaks, used only as a starting capacity.
			StringBuilder buffer = new StringBuilder(2 * width * height + 2);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
                    switch (bytes[y][x])
                    {
                        case 0:
                            buffer.Append(" 0");
                            break;
                        case 1:
                            buffer.Append(" 1");
                            break;
                        // Any value other than 0 or 1, such as -1, prints as blank.
                        default:
                            buffer.Append("  ");
                            break;
                    }
				}
				buffer.Append('\n');
			}
			return buffer.ToString();
		}
  }

}
