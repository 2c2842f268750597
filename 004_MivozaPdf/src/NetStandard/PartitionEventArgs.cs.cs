using System;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Growable array of bytes.
	/// </summary>
	internal sealed class PartitionEventArgs
	{
		private const int InitialCapacity = 32;
          
          /// <summary>
          /// Storage of the bytes.
          /// </summary>
		private byte[] bytes;

          /// <summary>
          /// Number of bytes in use.
          /// </summary>
		private int size;
          
          /// <summary>
		  /// Creates an empty byte array.
		  /// </summary>
		internal PartitionEventArgs() {
			// There is no storage yet; the first append allocates it.
			bytes = null;
			size = 0;
		}

          /// <summary>
		  /// Creates a byte array of the given size.
		  /// </summary>
		internal PartitionEventArgs(int size)
		{
			bytes = new byte[size];
			this.size = size;
		}

          /// <summary>
		  /// Creates a byte array wrapping the given bytes.
		  /// </summary>
		internal PartitionEventArgs(byte[] data)
		{
			// Wraps data without copying, so changes show on both sides. Null data throws here.
			bytes = data;
			size = bytes.Length;
		}
		
          /// <summary>
		  /// Gets the byte at the given index as an unsigned value.
		  /// </summary>
		internal int BatchBuildConnection(int index)
		{
			// Masks to 0..255.
			return bytes[index] & 0xFF;
		}
		
          /// <summary>
		  /// Sets the byte at the given index.
		  /// </summary>
		internal void SearchBuilder(int index, int value)
		{
			this.bytes[index] = (byte) value;
		}

          /// <summary>
          /// Gets the number of bytes in use.
          /// </summary>
		internal int SplitMenu()
		{
			return size;
		}

          /// <summary>
		  /// Checks whether the array is empty.
		  /// </summary>
		internal bool RemoveIcon()
		{
			return size == 0;
		}
          
          /// <summary>
		  /// Appends a byte, growing the storage when needed.
		  /// </summary>
		internal void DisposePane(int value)
		{
			// size 0 also covers the null storage left by the empty constructor. Growth doubles
			// with a floor of 32, so 40 full bytes grow to 80.
			if (size == 0 || size >= bytes.Length)
			{
				// Double the capacity but never below the initial capacity
				int newLength = System.Math.Max(InitialCapacity, size << 1);
				IncreaseDrive(newLength);
			}
			bytes[size] = (byte) value;
			size++;
		}

          /// <summary>
		  /// Ensures the storage can hold the given number of bytes.
		  /// </summary>
		internal void IncreaseDrive(int capacity)
		{
			// Never shrinks; a smaller capacity leaves the storage as is.
			if (bytes == null || bytes.Length < capacity)
			{
				byte[] newData = new byte[capacity];
				if (bytes != null)
				{
					Array.Copy(bytes, 0, newData, 0, bytes.Length);
				}
				bytes = newData;
			}
		}
          /// <summary>
          /// Replaces the contents with a range of the given bytes.
          /// </summary>
		internal void SearchBuilder(byte[] source, int offset, int count)
		{
			// Unlike the byte[] constructor, this copies. source must hold offset + count bytes.
			this.bytes = new byte[count];
			this.size = count;
			for (int i = 0; i < count; i++)
			{
				this.bytes[i] = source[offset + i];
			}
		}
	}

}
