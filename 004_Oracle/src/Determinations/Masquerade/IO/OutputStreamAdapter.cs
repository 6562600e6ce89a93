/*
 * Provides an abstract byte sink over a System.IO.Stream, an adapter that sends writes, flushes
 * and closes to a wrapped Stream, and a reader that decodes big-endian numbers and length-prefixed
 * UTF-8 strings from an InputStream. The adapter keeps its target in the base class's protected
 * stream field, which the Stream property exposes, and Dispose just calls Close. DataInputStream
 * takes single bytes through InputStream.Read but pulls multi-byte values straight from the
 * InputStream's underlying Stream, reversing each block so BitConverter reads it correctly on a
 * little-endian host.
 */
using System;
using System.Text;


#pragma warning disable 1591 // do not require documentation

namespace Oracle.Determinations.Masquerade.IO
{
    public abstract class OutputStream : IDisposable, Closeable, Flushable
    {
	    protected System.IO.Stream stream;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected OutputStream(){}
        public abstract void Close();
        public abstract void Write(int dataByte);
        [CLSCompliant(false)]
		public void Write(sbyte[] b) {
			this.Write(b, 0, b.Length);
		}

		public abstract void Write(sbyte[] buff, int offset, int len);

        public abstract void Flush();

        public void Dispose() 
        { this.Close(); }

        public System.IO.Stream Stream
        { get { return this.stream; } }
    }

    public class OutputStreamAdapter : OutputStream
    {
        public OutputStreamAdapter(System.IO.Stream stream)
        { this.stream = stream; }

        public override void Write(int dataByte)
        { this.stream.WriteByte((byte)dataByte); }

        [CLSCompliant(false)]
		public override void Write(sbyte[] buff, int offset, int len) {
			// The CLR permits this cast through Array between sbyte[] and byte[], so the same
			// array is written with no copy and no change of bits; for example sbyte -1 goes out
			// as byte 0xFF.
			byte[] unsignedBuffer = (byte[])(Array)buff;
			this.stream.Write(unsignedBuffer, offset, len);
		}

        /// <summary>
        /// Flush the stream.  This will write any buffered output bytes  
        /// </summary>
        public override void Flush()
        {
            try
            {
                this.stream.Flush();
            }
            catch(System.IO.IOException ioex)
            {
                // Rewraps the framework exception as this namespace's IOException, keeping the
                // message and passing the original as the inner exception; Close does the same.
                throw new IOException(ioex.Message, ioex);
            }
        }

        public override void Close()
        {
            try
            {
                this.stream.Close();
            }
            catch(System.IO.IOException ioex)
            {
                throw new IOException(ioex.Message, ioex);
            }
        }
    }

    public class DataInputStream
    {
        InputStream stream;
        public DataInputStream(InputStream stream)
        { this.stream = stream; }

        public sbyte ReadByte()
        {
            int ret = this.stream.Read(); 
            // Read returns -1 at end of stream, which becomes an EOFException rather than a value;
            // any byte 0-255 is cast to sbyte, so 200 comes back as -56.
            if(ret == -1)
                throw new EOFException();
            return (sbyte)ret;
        }

        public bool ReadBoolean() { return ReadByte() != 0; }

        public int Read(sbyte[] data)
        { return this.stream.Read(data); }

        public int Read(sbyte[] data, int offset, int len)
        { return this.stream.Read(data, offset, len); }

        /// <summary>
        /// Reads length bytes from the stream into an array providing the array 
        /// into which the data should be placed. 
        /// </summary>
        /// <param name="length">of the data to read</param>
        /// <returns>The byte array containing the bytes read</returns>
	    byte[] ReadBlock(int length)
        {
		    byte[] b = new byte[length];
		    for (int i = 0; i < length; i++) {
                // Bytes come from the underlying System.IO.Stream, not through InputStream.Read,
                // and a stream that ends early throws EOFException before any array is returned.
                int ret = stream.Stream.ReadByte();
                if (ret == -1)
                    throw new EOFException();
                else
                    b[i] = (byte)ret;
		    }
		    return b;
	    }

        /// <summary>
        /// Reads length bytes from the stream into an array providing the array 
        /// into which the data should be placed. 
        /// </summary>
        /// <param name="length">of the data to read</param>
        /// <returns>The byte array containing the bytes read</returns>
	    byte[] ReadFlippedBlock(int length)
        {
		    byte[] b = new byte[length];
		    for (int i = 0; i < length; i++) {
			    int ret = this.stream.Stream.ReadByte(); 
                if(ret == -1)
                    throw new EOFException();
			    // Fills from the end so the first byte read lands last: input 00 00 01 02 becomes
			    // 02 01 00 00, which ToInt32 on a little-endian host reads as 258.
			    b[length - i - 1] = (byte)ret;
		    }
		    return b;
	    }

        public double ReadDouble()
        { 
            byte[] arr = ReadFlippedBlock(8);
		    return BitConverter.ToDouble(arr, 0);
        }

	    public int ReadInt() { 
            byte[] b = ReadFlippedBlock(4);
		    return BitConverter.ToInt32(b, 0);
	    }

	    public int ReadShort() { 
            byte[] b = ReadFlippedBlock(2);
		    // The 16-bit result is sign-extended into the int return, so bytes FF FE give -2.
		    return BitConverter.ToInt16(b, 0);
	    }

	    public long ReadLong() { 
            byte[] b = ReadFlippedBlock(8);
		    return BitConverter.ToInt64(b, 0);
	    }

        public string ReadUTF()
        {
		    // The two-byte prefix counts encoded bytes, not characters, and those bytes are
		    // decoded as UTF-8 in one go.
		    int num = ReadShort();
		    var s = ReadBlock(num);
		    return System.Text.Encoding.UTF8.GetString(s);
	    }

        public void Close() { this.stream.Close(); }
    }
}
