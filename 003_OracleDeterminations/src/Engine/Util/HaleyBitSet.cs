/*
 * Stores a fixed number of boolean flags packed eight to a signed byte, with bit i kept in byte i
 * >> 3 at position i & 7. It keeps a running count of set bits, so Count and IsEmpty need no scan.
 * Set, Unset and Get reject indexes outside 0 to size - 1, and Fill masks the last byte, so bits
 * at or past the size stay zero. BitIterator walks the set bits in ascending order, skipping zero
 * bytes whole, and its Remove clears a bit through the owning set so the count stays right.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
namespace Oracle.Determinations.Engine.Util
{
	public sealed class HaleyBitSet : Serializable
	{
		/// <summary>
		/// Yields the indexes of set bits, lowest first. HasNext advances to the next set bit and
		/// caches it in index, and Next or NextIndex then return it without moving again.
		/// </summary>
		public sealed class BitIterator : Oracle.Determinations.Masquerade.Util.Iterator
		{
			private static int Offset(int index)
			{
				return index >> 3;
			}
			
			private static sbyte Mask(int index)
			{
				return (sbyte) (1 << (index & 7));
			}
			
			public BitIterator(HaleyBitSet bitSet)
			{
				this.bitSet = bitSet;
			}
			
			public bool HasNext()
			{
				if (!nextFound)
				{
					nextFound = true;
					return GetNextIndex();
				}
				else
				{
					return index < bitSet.m_Size;
				}
			}
			
			public object Next()
			{
				bool moreAvailable;
				if (!nextFound)
				{
					moreAvailable = GetNextIndex();
				}
				else
				{
					moreAvailable = index < bitSet.m_Size;
				}
				if (!moreAvailable)
				{
					throw new NoSuchElementException("Bit set exhausted, size is " + bitSet.m_Size);
				}
				else
				{
					nextFound = false;
					return new Integer(index);
				}
			}
			
			public int NextIndex()
			{
				bool moreAvailable;
				if (!nextFound)
				{
					moreAvailable = GetNextIndex();
				}
				else
				{
					moreAvailable = index < bitSet.m_Size;
				}
				if (!moreAvailable)
				{
					throw new NoSuchElementException("Bit set exhausted, size is " + bitSet.m_Size);
				}
				else
				{
					nextFound = false;
					return index;
				}
			}
			
			public void Remove()
			{
				if (index < 0 || index >= bitSet.m_Size)
				{
					throw new IllegalStateException("Iterator is not in a valid location");
				}
				bitSet.Unset(index);
			}
			
			private bool GetNextIndex()
			{
				index++;
				while (index < bitSet.m_Size)
				{
					if (bitSet.m_Bits[index >> 3] == 0)
					{
						// Rounds index down to the start of its byte and jumps to the next byte:
						// for index 13, (13 & ~7) + 8 = 16.
						index = (index & ~(8 - 1)) + 8;
					}
					else
					{
						// Scans the rest of the current byte. Bits beyond the size are always
						// zero, so running index past the size in the last byte only ends the
						// outer loop.
						for (int offset = index & 7; offset < 8; offset++)
						{
							if ((bitSet.m_Bits[Offset(index)] & Mask(index)) != 0)
							{
								return true;
							}
							else
							{
								index++;
							}
						}
					}
				}
				return false;
			}
			private int index = - 1;
			private bool nextFound = false;
			private readonly HaleyBitSet bitSet;
		}
		
		private static int Offset(int index)
		{
			return index >> 3;
		}
		
		private static sbyte Mask(int index)
		{
			return (sbyte) (1 << (index & 7));
		}
		
		public HaleyBitSet(int size)
		{
			m_Size = size;
			// One spare byte is always allocated, so size 16 gives 3 bytes and size 0 gives 1.
			m_Bits = new sbyte[(size >> 3) + 1];
			m_NumSet = 0;
		}
		
		public bool Get(int index)
		{
			if (index < 0 || index >= m_Size)
			{
				throw new IndexOutOfBoundsException("Index cannot be interpreted in bit set: " + index);
			}
			else
			{
				return (m_Bits[Offset(index)] & Mask(index)) != 0;
			}
		}
		
		public void Set(int index)
		{
			if (index < 0 || index >= m_Size)
			{
				throw new IndexOutOfBoundsException("Index cannot be interpreted in bit set: " + index);
			}
			else if ((m_Bits[Offset(index)] & Mask(index)) == 0)
			{
				m_Bits[Offset(index)] |= Mask(index);
				m_NumSet++;
			}
		}
		
		public void SetValue(int index, bool value)
		{
			if (value)
			{
				Set(index);
			}
			else
			{
				Unset(index);
			}
		}
		
		public void Unset(int index)
		{
			if (index < 0 || index >= m_Size)
			{
				throw new IndexOutOfBoundsException("Index cannot be interpreted in bit set: " + index);
			}
			else if ((m_Bits[Offset(index)] & Mask(index)) != 0)
			{
				m_Bits[Offset(index)] &= (sbyte) ~ Mask(index);
				m_NumSet--;
			}
		}
		
		public void  Clear()
		{
			if (m_NumSet > 0)
			{
				for (int i = 0; i < m_Bits.Length; i++)
				{
					m_Bits[i] = 0;
				}
				m_NumSet = 0;
			}
		}
		
		public void  Fill()
		{
			int i;
			// Fills every byte but the last. The last byte gets only its low size & 7 bits, so
			// size 10 gives mask 3 and size 16 leaves it 0.
			for (i = 0; i < m_Bits.Length - 1; i++)
			{
				m_Bits[i] = unchecked((sbyte) 0xFF);
			}
			int numEnd = m_Size & 7;
			int mask = (1 << numEnd) - 1;
			m_Bits[m_Bits.Length - 1] = (sbyte) mask;
			m_NumSet = m_Size;
		}
		
		public bool IsEmpty()
		{
			return m_NumSet == 0;
		}
		
		public int Size()
		{
			return m_Size;
		}
		
		public BitIterator Iterator()
		{
			return new BitIterator(this);
		}
		
		/// <returns> The number of bits set. </returns>
		public int Count()
		{
			return m_NumSet;
		}
		
		#region Fields
		private readonly sbyte[] m_Bits;
		private readonly int m_Size;
		private int m_NumSet;
		#endregion
	}
}
