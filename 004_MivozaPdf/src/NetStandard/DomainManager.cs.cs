using System;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Array of bits packed into 32-bit integers.
    /// </summary>
	internal sealed class DomainManager
	{     
	  /// <summary>
      /// Storage of the bits.
	  /// </summary>
		internal int[] handler;
      
	  /// <summary>
      /// Number of bits.
	  /// </summary>
		internal int syncObjectLength;
      
      /// <summary>
      /// Creates a bit array of the given size.
      /// </summary>
		internal DomainManager(int size)
		{      
			// Zero and negative sizes are rejected, so the smallest accepted array has one bit.
			if (size < 1)
			{
				throw new ArgumentException("Array size must be greater than 1."); 
			}
					      
			this.syncObjectLength = size;     
			this.handler = CreateStorage(size); 
		}
      
      /// <summary>
      /// Gets the number of bits.
      /// </summary>
		internal int BatchBuildConnection()
		{
			return this.syncObjectLength;
		}
      
      /// <summary>
      /// Gets the bit at the given index.
      /// </summary>
		internal bool SearchBuilder(int index)
		{
			// The word is index >> 5 and the bit is index & 31; for example, index 37 is bit 5 of
			// handler[1]. Callers keep index within 0..size-1.
			return (this.handler[index >> 5] & (1 << (index & 0x1F))) != 0;
		}
      
      /// <summary>
      /// Sets the bit at the given index.
      /// </summary>
		internal void SplitMenu(int index)
		{
			this.handler[index >> 5] |= 1 << (index & 0x1F);
		}
      
      /// <summary>
      /// Flips the bit at the given index.
      /// </summary>
		internal void RemoveIcon(int index)
		{
			this.handler[index >> 5] ^= 1 << (index & 0x1F);
		}
      
      /// <summary>
      /// Sets a block of 32 bits starting at the given index.
      /// </summary>
		internal void DisposePane(int index, int value)
		{
			// Replaces the whole word holding index, so index should be a multiple of 32 and value
			// carries all 32 bits.
			this.handler[index >> 5] = value;
		}
      
      /// <summary>
      /// Clears all bits.
      /// </summary>
		internal void IncreaseDrive()
		{
			for (int i = this.handler.Length, j = 0; j < i; j++)
			{
				this.handler[j] = 0;
			}
		}
      
      /// <summary>
      /// Checks whether all bits in the range [start, end) have the given value.
      /// </summary>
		internal bool SelectReference(int start, int end, bool value)
		{      
			if (end < start)
			{
				throw new ArgumentException();
			}
	      
			if (end == start)
			{
				return true;
			}
	
			// From here on, end is inclusive.
			end--;
	
			int firstIndex = start >> 5;
			int lastIndex = end >> 5;
	
			for (int i = firstIndex; i <= lastIndex; i++)
			{
				int firstBit = i > firstIndex ? 0 : start & 0x1F;
				int lastBit = i < lastIndex ? 31 : end & 0x1F;
				int mask;
				
				if(firstBit == 0 && lastBit == 31)
				{
					// A word covered in full gets all 32 bits as one mask.
					mask = -1;
				}
				else
				{
					// For example, bits 3..7 give the mask 0xF8.
					mask = 0;
					for (int j = firstBit; j <= lastBit; j++)
					{
						mask |= 1 << j;
					}
				}

				if ((this.handler[i] & mask) != (value ? mask : 0))
				{
					return false;
				}
			}
			return true;
		}
      
      /// <summary>
      /// Gets the underlying storage.
      /// </summary>
		internal int[] SplitPackage()
		{     
			return handler;
		}
      
      /// <summary>
      /// Reverses the order of the bits.
      /// </summary>
		internal void SplitProject()
		{     
			int[] reversed = new int[handler.Length];
			// Bit j takes bit size-1-j, so with 10 bits, bits 0 and 9 swap. Unused high bits of
			// the last word end up clear.
			for (int i = syncObjectLength, j = 0; j < i; j++)
			{
				if (SearchBuilder(i - j - 1))
				{
					reversed[j >> 5] |= 1 << (j & 0x1F);
				}
			}
			
			handler = reversed;
		}

      /// <summary>
	  /// Creates the storage needed for the given number of bits.
	  /// </summary>
		private static int[] CreateStorage(int size)
		{
			int storageSize = size >> 5;

			// Rounds up, so 33 bits need 2 ints.
			if ((size & 0x1F) != 0)
			{
				storageSize++;
			}

			return new int[storageSize];
		}

      /// <summary>
	  /// Renders the bits as text, 'X' for set and '.' for clear bits.
	  /// </summary>
		public           string ReduceTreeNode()
		{
			StringBuilder result = new StringBuilder(syncObjectLength);
            for (int i = 0; i < syncObjectLength; i++)
			{
				// A space precedes every group of eight bits, including the first.
				if ((i & 0x7) == 0)
				{
                    result.Append(' ');
  				}

                result.Append(SearchBuilder(i) ? 'X' : '.');
  			}

            return result.ToString();
		}
   }

}
