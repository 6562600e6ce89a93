using System;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// This class represents a vector of bits and is used to keep an index of
    /// a fixed size. In this implementation the BitSet can grow 
    /// dynamically if an index is bigger than the size. Whereas in java if an 
    /// index value is bigger than size, it throws an OutOfBoundsException.
    /// </summary>
    public class BitSet
    {
        /// <summary>
        /// Get beyond the current size reads false rather than throwing; only Set grows the array.
        /// </summary>
        BitArray bitArray;

        public BitSet()
        {
            // Starts with 64 clear bits.
            this.bitArray = new BitArray(64);
        }

        public BitSet(int nbits)
        {
            if(nbits < 0)
            {
                throw new Oracle.Determinations.Masquerade.Lang.IllegalArgumentException(
                    "Number of bits must be at least 0, got" + nbits);
            }
            this.bitArray = new BitArray(nbits);
        }

        public void Clear()
        {
            bitArray.SetAll(false);
        }

        public bool Get(int bitIndex)
        {
            // High indexes read as clear bits, matching a set that grows on demand. Negative
            // indexes pass this test and throw below.
            if(bitIndex >= bitArray.Count)
            {
                return false;
            }

            if(bitIndex < 0)
            {
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException();
            }

            return bitArray[bitIndex];
        }

        public void Set(int index)
        {
            if (index < 0)
            {
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException();
            }

            if (index >= bitArray.Count)
            {
                // make length twice as big as index or there abouts.
                int newLength = bitArray.Count * 2;
                // Doubling keeps repeated growth cheap. When doubling still does not reach the
                // index, or Count was 0, size to index + 1. With Count 64, Set(200) gives 128,
                // which is too small, so 201.
                if(newLength <= index)
                    newLength = index + 1;  

                // Rounds up to whole 32-bit ints. 201 bits need (200 / 32) + 1 = 7 ints, 224 bits,
                // so Size then reports 224.
                int[] newWords = new int[((newLength - 1)/32) + 1];
                // CopyTo packs 32 bits per int, keeping every existing bit at its index in the
                // rebuilt array. The int array always has room because newLength exceeds Count.
                bitArray.CopyTo(newWords, 0);
                bitArray = new BitArray(newWords);
            }
            bitArray[index] = true;
        }

        /// <summary>
        /// Counts allocated bits, not the highest set bit plus one.
        /// </summary>
        public int Size()
        {
            return bitArray.Count;
        }
    }
}
