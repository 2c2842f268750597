using System;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Growable vector of bits stored most significant bit first.
	/// </summary>
	internal sealed class ConditionTree
	{
		private int sizeInBits;

		private byte[] array;

		/// Default initial capacity.
		private const int DefaultSizeInBytes = 32;
		
		/// <summary>
        /// Creates an empty bit vector.
		/// </summary>
		internal ConditionTree()
		{
			sizeInBits = 0;
			array = new byte[DefaultSizeInBytes];
		}
		
		/// <summary>
        /// Gets the bit at the given index.
		/// </summary>
		internal int SearchBuilder(int index)
		{
			if (index < 0 || index >= sizeInBits)
			{
				throw new IndexOutOfRangeException("index");
			}
			// Bit 0 is the 0x80 bit of the first byte.
			return ((((array[index >> 3] & 0xFF))) >> (7-(index&0x7))) & 1;
		}
		
		/// <summary>
        /// Gets the number of bits.
		/// </summary>
		internal int SplitMenu()
		{
			return sizeInBits;
		}
		
		/// <summary>
        /// Gets the number of bytes needed to hold the bits.
        /// </summary>
		internal int RemoveIcon()
		{
			return (sizeInBits+7)>>3;
		}
		
		/// <summary>
        /// Appends a single bit.
		/// </summary>
		internal void DisposePane(int bit)
		{
			if (bit != 0 && bit != 1) 
			{
				throw new ArgumentOutOfRangeException("bit");
			}
			int numBitsInLastByte = sizeInBits & 0x7;
			// The last byte is full. AppendByte adds a zero byte, growing the storage if needed,
			// and raises the size by 8. The size is then lowered again so the bit lands at bit 7
			// of the new byte.
			if (numBitsInLastByte == 0) 
			{
				AppendByte(0);
				sizeInBits -= 8;
			}
		    array[(sizeInBits >> 3)] |= (byte) (bit << (7 - numBitsInLastByte));
		    sizeInBits++;
		}
		
		/// <summary>
        /// Appends the lowest bits of the value, most significant first.
        /// </summary>
		internal void IncreaseDrive(int value, int numberOfBits)
		{
			// At most 32 bits are allowed, the width of an int.
			if (numberOfBits < 0 || numberOfBits > DefaultSizeInBytes) 
			{
				throw new ArgumentOutOfRangeException("numberOfBits");
			}
			int nextValue = numberOfBits;
		  
			while (nextValue > 0) 
			{
				// Whole bytes are copied while the vector is byte-aligned. For example, value
				// 0x1A5 with 9 bits appends 0xD2, then a single 1 bit.
				if ((sizeInBits & 0x7) == 0 && nextValue >= 8) 
				{
					int rewind = (value >> (nextValue - 8)) & 255;
					AppendByte(rewind);
					nextValue -= 8;
				} 
				else
				{
					int newBit = (value >> (nextValue-1)) & 1;
					DisposePane(newBit);
					nextValue--;
				}
			}	
		}
		
		/// <summary>
        /// Appends all bits of another bit vector.
		/// </summary>
		internal void SelectReference(ConditionTree bits)
		{
			for (int max = bits.SplitMenu(), x = 0; x < max; x++) 
			{
				DisposePane(bits.SearchBuilder(x));
			}
		}
		
		/// <summary>
        /// Combines this bit vector with another one using exclusive or.
		/// </summary>
		internal void SplitPackage(ConditionTree other)
		{
			// Only the bytes covering this vector's bits are combined, so other must hold at least
			// that many bytes.
			for (int arrayLength = (sizeInBits + 7)>>3, byteOffset = 0; byteOffset < arrayLength; byteOffset++) 
			{
				array[byteOffset] ^= other.array[byteOffset];
			}
		}
		
		/// <summary>Renders the bits as a human readable binary string,
		/// e.g. "1100" for a BitMap containing the first and second bits.</summary>
		/// <returns> string representation of this instance
		/// </returns>
		public string BatchBuildConnection()
		{
			StringBuilder result = new StringBuilder(sizeInBits);
			
			for (int i = 0; i < sizeInBits; i++)
			{
				if (SearchBuilder(i) == 0)
				{
                    result.Append('0');
                }
				else if (SearchBuilder(i) == 1)
                    result.Append('1');
			}
			return result.ToString();
		}
		
		/// <returns> array of bytes held by this object, holding the specified bits.
		/// </returns>
		internal byte[] SplitProject()
		{
			// The backing array is returned as is. It may be longer than RemoveIcon() bytes, and
			// the extra bytes are zero.
			return array;
		}
		
		/// <summary>
		/// Internal helper method to extend the buffer with the given bits
		/// </summary>
		private void AppendByte(int value)
		{
			// Capacity doubles when full, so 32 bytes become 64.
			if ((sizeInBits >> 3) == array.Length)
			{
				// Ensure capacity
				byte[] newBuffer = new byte[array.Length << 1];
				Array.Copy(array, 0, newBuffer, 0, array.Length);
				array = newBuffer;
			}
			array[(sizeInBits >> 3)] = (byte) value;
			sizeInBits += 8;
		}
	}

}
